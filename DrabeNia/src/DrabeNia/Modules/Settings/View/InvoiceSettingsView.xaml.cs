/*
 * Code-behind for the invoice settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class InvoiceSettingsView : UserControl
    {
        public InvoiceSettingsView()
        {
            InitializeComponent();
        }
    }
}
