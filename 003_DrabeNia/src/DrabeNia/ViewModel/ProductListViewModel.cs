using DrabeNia.Abstract;
using DrabeNia.Abstract.Collections;
using DrabeNia.Domain.Abstract;
using DrabeNia.ViewModel.Pages;
using System.Windows.Input;
using DrabeNia.Configuration;
using DrabeNia.Domain.Entities;

namespace DrabeNia.ViewModel
{
    /// <summary>
    /// Product picker opened from a document; after selection it exposes the chosen quantity and
    /// price for the caller to read.
    /// </summary>
    public class ProductListViewModel : ProductsPageViewModel
    {
        DocumentViewModel documentViewModel;

        decimal quantity;
        public decimal Quantity
        {
            get
            {
                return quantity;
            }
        }

        decimal price;
        public decimal Price
        {
            get
            {
                // For credit notes a positive price is negated, and the field is overwritten, so
                // every later read returns the negative value.
                if (documentViewModel.TypeID == (int)DocumentType.CREDIT_NOTE && price > 0M)
                {
                    price = price * -1;
                }

                return price;
            }
        }


        public ProductListViewModel(DocumentViewModel documentViewModel,
                                    IViewModelLocator locator,
                                    IDialogService dialogService,
                                    IMessageService messageServcie,
                                    IRepository repository,
                                    IProductsCollection productsCollection,
                                    ISettings setting,
                                    ISession session,
                                    IColumnsSettings columnsSettings
            ) : base(locator,dialogService,messageServcie,repository,productsCollection, setting, session, columnsSettings)
        {
           this.documentViewModel = documentViewModel;
        }
        
        public override ICommand MouseDoubleClickCommand
        {
            get
            {
                if (mouseDoubleClickCommand == null)
                {
                    // The base getter returns this same field, so the double-click runs
                    // SelectCommand with the parent window.
                    mouseDoubleClickCommand = new RelayCommand(param =>
                    {
                        SelectCommand.Execute(CurrentWindowService.GetParent());

                    }, null);
                }

                return base.MouseDoubleClickCommand;
            }
        }

        ICommand selectCommand;
        public ICommand SelectCommand
        {
            get
            {
                if (selectCommand == null)
                {
                    selectCommand = new RelayCommand(param =>
                    {
                        // The stock check applies only to goods, with global stock control on, on
                        // documents of type 1.
                        if (DrabeNia.Configuration.Configuration.Settings.UseStockControl && SelectedProduct.TypeID == (int)ProductType.Goods && documentViewModel.TypeID == 1)
                        {
                            // A product with StockControl null would throw on .Value here; null
                            // stock counts as out of stock.
                            if (SelectedProduct.StockControl.Value == true && (SelectedProduct.Stock <= 0 || SelectedProduct.Stock == null))
                            {
                                messageService.ShowStopMessage(Properties.MessageResources.There_is_no_more_items_in_stock);
                                return;
                            }
                        }

                        QuantityViewModel vm = new QuantityViewModel(messageService, SelectedProduct.Product, documentViewModel);

                        bool? result = dialogService.ShowDialog(vm, param, System.Windows.ResizeMode.NoResize);

                        // A dialog result of false or null leaves quantity and price unchanged and
                        // keeps the picker open.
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
