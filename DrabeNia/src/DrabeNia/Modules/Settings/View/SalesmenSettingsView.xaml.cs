/*
 * Code-behind for the salesmen settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class SalesmenSettingsView : UserControl
    {
        public SalesmenSettingsView()
        {
            InitializeComponent();
        }
    }
}
