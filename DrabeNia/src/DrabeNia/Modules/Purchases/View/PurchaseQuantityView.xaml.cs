/*
 * Puts keyboard focus on the quantity box as soon as the view is built.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Purchases.View
{
    /// <summary>
    /// Interaction logic for PurchaseQuantityView.xaml
    /// </summary>
    public partial class PurchaseQuantityView : UserControl
    {
        public PurchaseQuantityView()
        {
            this.InitializeComponent();

            this.quantityTextBox.Focus();
        }
    }
}
