/*
 * Code-behind for the proforma settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class ProformaSettingsView : UserControl
    {
        public ProformaSettingsView()
        {
            InitializeComponent();
        }
    }
}
