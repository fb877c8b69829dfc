/*
 * Lets the user pick a product for a sale or purchase document and records the quantity and unit
 * price that were confirmed. Which constructor ran decides the flow. With a purchase,
 * SelectCommand opens PurchaseQuantityViewModel and takes its cost price. With a sale, it first
 * stops out-of-stock products on invoices and then opens QuantityViewModel. Double-clicking a row
 * runs the same SelectCommand. Quantity and Price change only when the quantity dialog is
 * confirmed, and the picker window closes at that point; cancelling leaves both at their previous
 * values, which are zero for a fresh picker.
 */
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Purchases.ViewModel;
using DrabeNia.Services;
using DrabeNia.ViewModel;
using System.Windows.Input;

namespace DrabeNia.Modules.Products.ViewModel
{
    /// <summary>
    /// Product picker opened from a document; after selection it exposes the chosen quantity and
    /// price for the caller to read. A sale gives its SaleModel, a purchase its PurchaseModel.
    /// </summary>
    public class ProductListViewModel : ProductsModuleViewModel
    {
        /// <summary>
        /// Only one of these two is set, by whichever constructor ran. SelectCommand tests purchase
        /// for null to choose its branch, and the sale branch reads documentViewModel.TypeId.
        /// </summary>
        SaleModel documentViewModel;
        PurchaseModel purchase;

        decimal quantity;
        public decimal Quantity
        {
            get
            {
                return quantity;
            }
        }

        decimal price;
        /// <summary>
        /// For a credit invoice, the first read after a positive price is set negates the stored
        /// value in place, e.g. 12.50 becomes -12.50. Later reads see a non-positive value and
        /// leave it as is, so the sign is flipped only once per selection.
        /// </summary>
        public decimal Price
        {
            get
            {
                if (documentViewModel != null && documentViewModel.TypeId == (int)DocumentType.CreditInvoice && price > 0M)
                {
                    price = price * -1;
                }

                return price;
            }
        }


        public ProductListViewModel(SaleModel documentViewModel,
                                    IViewModelLocator locator,
                                    IDialogService dialogService,
                                    IMessageService messageServcie,
                                    IRepository repository,
                                    IProductCollection productsCollection,
                                    ISettings setting,
                                    ISession session,
                                    IColumnsSettings columnsSettings,
                                    IMapper mapper
            ) : base(locator,dialogService,messageServcie,repository,productsCollection, setting, session, columnsSettings, mapper)
        {
           this.documentViewModel = documentViewModel;
        }

        public ProductListViewModel(PurchaseModel purchaseViewModel,
                                    IViewModelLocator locator,
                                    IDialogService dialogService,
                                    IMessageService messageServcie,
                                    IRepository repository,
                                    IProductCollection productsCollection,
                                    ISettings setting,
                                    ISession session,
                                    IColumnsSettings columnsSettings,
                                    IMapper mapper
            ) : base(locator,dialogService,messageServcie,repository,productsCollection, setting, session, columnsSettings, mapper)
        {
           this.purchase = purchaseViewModel;
        }
        
        /// <summary>
        /// Stores a double-click action in the inherited mouseDoubleClickCommand field and then
        /// returns whatever the base getter returns. The action runs SelectCommand only when it can
        /// execute, that is when a product row is selected, and passes the parent window as the
        /// dialog owner.
        /// </summary>
        public override ICommand MouseDoubleClickCommand
        {
            get
            {
                if (mouseDoubleClickCommand == null)
                {
                    mouseDoubleClickCommand = new RelayCommand(param =>
                    {
                        if (SelectCommand.CanExecute(null))
                            SelectCommand.Execute(CurrentWindowService.GetParent());

                    }, null);
                }

                return base.MouseDoubleClickCommand;
            }
        }

        ICommand selectCommand;

        /// <summary>
        /// Enabled only while a product is selected. The param received is passed on as the owner
        /// of the quantity dialog.
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                if (selectCommand == null)
                {
                    selectCommand = new RelayCommand(param =>
                    {
                        // A purchase asks for the quantity and the cost price it is bought at.
                        if (purchase != null)
                        {
                            PurchaseQuantityViewModel purchaseQuantity = new PurchaseQuantityViewModel(SelectedProduct);

                            // Quantity and cost price are copied only when the dialog returns
                            // true; a null CostPrice becomes 0.
                            if (dialogService.ShowDialog(purchaseQuantity, param, System.Windows.ResizeMode.NoResize) == true)
                            {
                                this.quantity = purchaseQuantity.Quantity;
                                this.price = purchaseQuantity.CostPrice.GetValueOrDefault();
                                CurrentWindowService.CloseWindow();
                            }
                            return;
                        }

                        // The stock check applies only when stock control is switched on in the
                        // configuration, the selected item is of type Product rather than a
                        // service, and the document is a plain Invoice. Other sale document types
                        // skip it.
                        if (settings.Configuration.UseStockControl && SelectedProduct.TypeId == (int)ProductType.Product && documentViewModel.TypeId == (int)DocumentType.Invoice)
                        {
                            // A product with StockControl null is treated as uncontrolled; null
                            // stock counts as out of stock.
                            if (SelectedProduct.StockControl == true && (SelectedProduct.Stock <= 0 || SelectedProduct.Stock == null))
                            {
                                messageService.ShowStopMessage(Properties.MessageResources.There_is_no_more_items_in_stock);
                                return;
                            }
                        }

                        // QuantityViewModel also receives the sale document, together with a query
                        // repository obtained from the locator.
                        QuantityViewModel vm = new QuantityViewModel(settings, messageService, locator.Get<IQuerryRepository>(), SelectedProduct, documentViewModel);

                        bool? result = dialogService.ShowDialog(vm, param, System.Windows.ResizeMode.NoResize);

                        // On confirmation the chosen quantity and price are kept and the picker
                        // closes. SelectedPrice.Value is read without a check, so a null
                        // SelectedPrice would throw here.
                        if (result.Value)
                        {
                            this.quantity = vm.Quantity;
                            this.price = vm.SelectedPrice.Value;
                            CurrentWindowService.CloseWindow();
                        }
                    }, select =>
                    {
                        return SelectedProduct != null;
                    });
                }
                return selectCommand;
            }
        }
    }
}
