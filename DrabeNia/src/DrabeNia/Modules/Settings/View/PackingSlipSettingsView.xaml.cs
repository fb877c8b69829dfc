/*
 * Code-behind for the packing slip settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class PackingSlipSettingsView : UserControl
    {
        public PackingSlipSettingsView()
        {
            InitializeComponent();
        }
    }
}
