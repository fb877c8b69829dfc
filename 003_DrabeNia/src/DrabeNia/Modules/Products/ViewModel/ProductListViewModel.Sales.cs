using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Services;
using DrabeNia.ViewModel;

namespace DrabeNia.Modules.Products.ViewModel
{
    /// <summary>
    /// The picker opened from a sale; it is built with the sales module, which owns
    /// QuantityViewModel.
    /// </summary>
    public partial class ProductListViewModel
    {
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

        partial void SelectSaleItem(object param)
        {
            // The stock check applies only to goods, with global stock control on, on
            // documents of type 1.
            if (settings.Configuration.UseStockControl && SelectedProduct.TypeId == (int)ProductType.Product && documentViewModel.TypeId == 1)
            {
                // A product with StockControl null would throw on .Value here; null
                // stock counts as out of stock.
                if (SelectedProduct.StockControl.Value == true && (SelectedProduct.Stock <= 0 || SelectedProduct.Stock == null))
                {
                    messageService.ShowStopMessage(Properties.MessageResources.There_is_no_more_items_in_stock);
                    return;
                }
            }

            QuantityViewModel vm = new QuantityViewModel(settings, messageService, locator.Get<IQuerryRepository>(), SelectedProduct, documentViewModel);

            bool? result = dialogService.ShowDialog(vm, param, System.Windows.ResizeMode.NoResize);

            // A dialog result of false or null leaves quantity and price unchanged and
            // keeps the picker open.
            if (result.Value)
            {
                this.quantity = vm.Quantity;
                this.price = vm.SelectedPrice.Value;
                CurrentWindowService.CloseWindow();
            }
        }
    }
}
