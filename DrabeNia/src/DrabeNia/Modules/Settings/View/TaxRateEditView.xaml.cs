/*
 * Code-behind for the tax rate edit view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class TaxRateEditView : UserControl
    {
        public TaxRateEditView()
        {
            InitializeComponent();
        }
    }
}
