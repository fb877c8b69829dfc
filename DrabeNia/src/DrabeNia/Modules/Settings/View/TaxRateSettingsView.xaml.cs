/*
 * Code-behind for the tax rate settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class TaxRateSettingsView : UserControl
    {
        public TaxRateSettingsView()
        {
            InitializeComponent();
        }
    }
}
