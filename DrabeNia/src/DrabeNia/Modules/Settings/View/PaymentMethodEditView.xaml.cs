/*
 * Code-behind for the payment method edit view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class PaymentMethodEditView : UserControl
    {
        public PaymentMethodEditView()
        {
            InitializeComponent();
        }
    }
}
