/*
 * Code-behind for the custom fields settings page; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class CustomFieldsSettingsView : UserControl
    {
        public CustomFieldsSettingsView()
        {
            InitializeComponent();
        }
    }
}
