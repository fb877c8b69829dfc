/*
 * Code-behind for the keyboard settings page; the constructor only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class KeyboardSettingsView : UserControl
    {
        public KeyboardSettingsView()
        {
            InitializeComponent();
        }
    }
}
