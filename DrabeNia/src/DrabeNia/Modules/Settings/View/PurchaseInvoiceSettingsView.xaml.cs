/*
 * Code-behind for the purchase invoice settings view; its constructor only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class PurchaseInvoiceSettingsView : UserControl
    {
        public PurchaseInvoiceSettingsView()
        {
            InitializeComponent();
        }
    }
}
