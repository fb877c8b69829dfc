/*
 * Dialog for picking the quantity and price of a product being added to a sale. The constructor
 * sets the starting quantity from stock rules. It also lists the product's prices that are set,
 * adds this customer's last price for the product when there is one, and preselects a price. The
 * Quantity setter refuses amounts above stock under the configured rules. OK only closes the
 * window, leaving the chosen values on the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Properties;
using DrabeNia.Services;

namespace DrabeNia.ViewModel
{
    public class QuantityViewModel : BaseDialogViewModel
    {
        #region Data

        private readonly IMessageService messageService;
        private readonly IQuerryRepository _querryRepository;
        private readonly ISettings _settings;
        private readonly ProductDisplayModel product;
        private readonly SaleModel _saleModel;

        #endregion

        #region Property

        private decimal quantity;
        private List<Price> priceList;
        private Price price;

        #endregion

        #region Construtor

        public QuantityViewModel(ISettings settings, IMessageService messageService, IQuerryRepository querryRepository, ProductDisplayModel product, SaleModel saleModel)
        {
            this._settings = settings;
            this.messageService = messageService;
            this._querryRepository = querryRepository;
            this.product = product;
            _saleModel = saleModel;

            // Stock control off gives 1, and stock control on with a stock of 5 also gives 1. With
            // stock 0 it gives 0, and a null Stock gives 0 as well because it fails the >= 1 test.
            // This assignment bypasses the Quantity setter's check.
            quantity = !settings.Configuration.UseStockControl || product.Stock >= 1 ? 1 : product.Stock ?? 0;
            PriceList = new List<Price>();

            // The format is "C" (currency) or "N" (plain number) followed by the entry at index 1
            // of NumberFormat as the decimal count. An entry of 2 gives "C2" or "N2".
            var format = settings.Configuration.ShowCurrency ?
                                    string.Format("C{0}", settings.Configuration.NumberFormat[1])
                                    : string.Format("N{0}", settings.Configuration.NumberFormat[1]);

            // Only prices that are set are listed. Each is labelled with its slot number and its
            // value formatted in the configured culture.
            if (product.Price1 != null)
                PriceList.Add(new Price { Name = string.Format("{0} 1: {1}", Resources.Price, product.Price1.Value.ToString(format, settings.CultureInfo)), Value = product.Price1.Value });
            if (product.Price2 != null)
            {
                PriceList.Add(new Price { Name = string.Format("{0} 2: {1}", Resources.Price, product.Price2.Value.ToString(format, settings.CultureInfo)), Value = product.Price2.Value });
            }

            if (product.Price3 != null)
            {
                PriceList.Add(new Price { Name = string.Format("{0} 3: {1}", Resources.Price, product.Price3.Value.ToString(format, settings.CultureInfo)), Value = product.Price3.Value });
            }
            if (product.Price4 != null)
            {
                PriceList.Add(new Price { Name = string.Format("{0} 4: {1}", Resources.Price, product.Price4.Value.ToString(format, settings.CultureInfo)), Value = product.Price4.Value });
            }
            // The last price this sale's customer paid for the product is added at the end and
            // preselected.
            var lastPrice = querryRepository.GetLastProductPriceForCustomer(product.Id, saleModel.CustomerId);
            if (lastPrice != null)
            {
                var priceModel = new Price { Name = string.Format("{0}: {1}", Resources.LastPrice, lastPrice.Value.ToString(format, settings.CultureInfo)), Value = lastPrice.Value };
                PriceList.Add(priceModel);
                SelectedPrice = priceModel;
            }
            else if (PriceList.Any())
                SelectedPrice = PriceList.First();
        }

        #endregion

        #region Property

        public List<Price> PriceList
        {
            get { return priceList; }
            set
            {
                priceList = value;
                OnPropertyChanged("PriceList");
            }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                // The limit applies only to stockable products on invoices and receipts, and only
                // while negative inventory is not allowed.
                if (_settings.Configuration.UseStockControl && product.TypeId == (int)DrabeNia.Data.ProductType.Product)
                {
                    if ((_saleModel.Type == DrabeNia.Data.DocumentType.Invoice || _saleModel.Type == DrabeNia.Data.DocumentType.Receipt) && !_settings.Configuration.AllowInventoryNegative)
                    {
                        // The product's own StockControl flag must also be on, and a null Stock
                        // counts as 0. For example, a stock of 3 with a requested 5 shows the stop
                        // message.
                        if (product.StockControl.Value && product.Stock.GetValueOrDefault() < value)
                        {
                            messageService.ShowStopMessage(string.Format("{0} {1}:{2}", MessageResources.There_is_not_enough_items_in_stock, Resources.StockLevel, product.Stock.GetValueOrDefault()));
                            // Rejected input keeps the previous quantity. This setter never raises
                            // PropertyChanged.
                            return;
                        }
                    }
                }
                quantity = value;
            }
        }

        public Price SelectedPrice
        {
            get { return price; }
            set
            {
                price = value;
                OnPropertyChanged("SelectedPrice");
            }

        }

        #endregion

        #region Command

        private ICommand oKCommand;

        /// <summary>
        /// Only closes the window; quantity and price are neither checked nor saved here.
        /// CurrentWindowService must be assigned before the command runs.
        /// </summary>
        public ICommand OK_Command
        {
            get
            {
                if (oKCommand == null)
                {
                    oKCommand = new RelayCommand(
                        param => { CurrentWindowService.CloseWindow(); }
                    );
                }
                return oKCommand;
            }
        }

        #endregion

        public override string DialogTitle
        {
            get { return Resources.AddItem; }
            set { }
        }

        /// <summary>
        /// Value type, so a copy is taken on each assignment. Name is the label shown in the list
        /// and Value is the amount.
        /// </summary>
        public struct Price
        {
            public string Name { get; set; }
            public decimal Value { get; set; }
        }
    }
}
