/*
 * Code-behind for the payment method settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class PaymentMethodSettingsView : UserControl
    {
        public PaymentMethodSettingsView()
        {
            InitializeComponent();
        }
    }
}
