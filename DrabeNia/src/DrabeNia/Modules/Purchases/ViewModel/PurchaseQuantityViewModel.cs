/*
 * Backs a dialog that asks for a quantity and cost price for one product. It starts with the
 * product's cost price and a quantity of 0. The OK command only closes the window, and the entered
 * values stay on the Quantity and CostPrice properties afterwards. Neither property raises a
 * change notification.
 */
using System.Windows.Input;

using DrabeNia.Core;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Purchases.ViewModel
{
	public class PurchaseQuantityViewModel : BaseDialogViewModel
	{
		public override string DialogTitle { get; set; } = Resources.Quantity;

        private ProductDisplayModel product;
        private decimal quantity;
        private decimal? costPrice;
        private ICommand oKCommand;

        public PurchaseQuantityViewModel(ProductDisplayModel product)
        {
            this.product = product;
            // Copies the cost price once, so later edits to CostPrice do not write back to the
            // product.
            costPrice = product.CostPrice;
        }

        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
            }
        }
        public decimal? CostPrice
        {
            get
            {
                return costPrice;
            }
            set
            {
                costPrice = value;
            }
        }

        public ICommand OK_Command
        {
            get
            {
                // Created once and reused. It closes the window without checking the quantity, so
                // 0 or a negative value is accepted.
                if (oKCommand == null)
                {
                    oKCommand = new RelayCommand(param =>
                    {
                        CurrentWindowService.CloseWindow();
                    }, null);
                }
                return oKCommand;
            }
        }
	}
}
