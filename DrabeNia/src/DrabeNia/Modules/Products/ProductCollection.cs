/*
 * Keeps a cached list of product display models built from repository data, and adjusts stock on
 * those models as sale and purchase lines are processed. Reading Products the first time calls
 * LoadProducts, which joins each product with its three tax rates, its category, one supplier's
 * cost and its latest sale date. UpdateStock and UpdateStockFromDocumentItems change only the
 * in-memory models. SaveUpdateStock writes pending products back through the mapper and the
 * repository. Every stock method except UpdateStockFromPurchaseItems does nothing unless the
 * configuration's UseStockControl flag is set.
 */
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Modules.Purchases.ViewModel;
using DrabeNia.Modules.Sales.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DrabeNia.Modules.Products
{
    public class ProductCollection : IProductCollection
    {
        private readonly IRepository _repository;
        private readonly IMapper _mapper;
        private readonly ITaxMethod _taxMethod;
        private readonly ISettings _settings;
        /// <summary>
        /// Stays null until the first read of Products or a call to LoadProducts. Each load assigns
        /// a new collection, so a caller still holding the old one will not see the reloaded
        /// products.
        /// </summary>
        private ObservableCollection<ProductDisplayModel> products;
        public ProductCollection(IMapper mapper, IRepository repository, ITaxMethod taxMethod, ISettings setting)
        {
            _mapper = mapper;
            _repository = repository;
            _taxMethod = taxMethod;
            _settings = setting;
        }

        /// <summary>
        /// Loads on the first read only. Later reads return the same cached collection until
        /// LoadProducts is called again.
        /// </summary>
        public ObservableCollection<ProductDisplayModel> Products
        {
            get
            {
                if (products == null)
                {
                    LoadProducts();
                }
                return products;
            }
        }

        /// <summary>
        /// Moves each pending ReturnToStock amount into Stock for product-type items under stock
        /// control, and then clears it. For example, Stock 5 and ReturnToStock 3 become Stock 8 and
        /// ReturnToStock 0. Nothing is saved here.
        /// </summary>
        public void UpdateStock()
        {
            if (_settings.Configuration.UseStockControl)
            {
                foreach (var p in this.Products.Where(p => p.TypeId == (int)ProductType.Product && p.StockControl.Value && p.ReturnToStock != 0))
                {
                    p.Stock += p.ReturnToStock;
                    p.ReturnToStock = 0;
                }
            }
        }

        /// <summary>
        /// Sale headers are joined to their detail lines and ordered newest first before grouping
        /// by product, so the first date in each group is the one used as LastUsed. That list is
        /// materialised with ToList before the product query runs. Category uses a left join, so a
        /// missing category gives an empty CategoryName. Only the first matching supplier row is
        /// taken, and a product with no supplier gets a CostPrice of 0. A product that was never
        /// sold gets a null LastUsed. All models share the same TaxMethod and Settings instances.
        /// </summary>
        public void LoadProducts()
        {
            // Load the last used date of each product from the sales.
            var items = _repository.SaleRepository.Collection
                                   .Join(_repository.SaleDetailRepository.Collection,
                                      d => d.Id,
                                      i => i.SaleId,
                                      (d, i) => new { d, i })
                                   .OrderByDescending(c => c.d.SaleDate)
                                   .GroupBy(c => new { ProductID = c.i.ProductId },
                                       (c) => new { i = c.i, d = c.d })
                                   .Select(g => new
                                       {
                                           ProductID = g.Key.ProductID,
                                           IssueDate = g.Select((s) => s.d.SaleDate).FirstOrDefault()
                                       }).ToList();

            // The three tax rate joins are inner joins, so a product whose TaxRateId, TaxRate2Id
            // or TaxRate3Id has no matching rate is left out of the list. An unused TaxRate2Id or
            // TaxRate3Id of 0 stands for the rate with Id 1, as in the product mapping.
            products = _repository.ProductRepository.Collection
                                  .Join(_repository.TaxRateRepository.Collection, p => p.TaxRateId, t => t.Id, (p, t) => new { p, t })
                                  .Join(_repository.TaxRateRepository.Collection, c => c.p.TaxRate2Id == 0 ? 1 : c.p.TaxRate2Id, t2 => t2.Id, (c, t2) => new { c, t2 })
                                  .Join(_repository.TaxRateRepository.Collection, c => c.c.p.TaxRate3Id == 0 ? 1 : c.c.p.TaxRate3Id, t3 => t3.Id, (c, t3) => new { c, t3 })
                                  .GroupJoin(_repository.CategoryRepository.Collection,
                                                    c => c.c.c.p.CategoryId,
                                                    c => (int?)c.Id,
                                                    (c, categoryTemp) => new { c, categoryTemp })
                                                    .SelectMany(c => c.categoryTemp.DefaultIfEmpty(), (c, cat) => new { c, cat })

                                                    .GroupJoin(_repository.SupplierRepository.Collection,
                                                    c => c.c.c.c.c.p.Id,
                                                    s => s.ProductId,
                                                    (c, supplierTemp) => new { c, supplierTemp })
                                                    .SelectMany(c => c.supplierTemp.Take(1).DefaultIfEmpty(), (c, s) => new { c, s })
                                  .Select(s => new ProductDisplayModel()
                                  {
                                      // Add tax managers
                                      TaxMethod = _taxMethod,
                                      Settings = _settings,

                                      Id = s.c.c.c.c.c.c.p.Id,
                                      Name = s.c.c.c.c.c.c.p.Name,
                                      TypeId = s.c.c.c.c.c.c.p.TypeId,
                                      CategoryId = s.c.c.c.c.c.c.p.CategoryId,
                                      CategoryName = s.c.c.cat != null ? s.c.c.cat.Name : "",
                                      TaxRateId = s.c.c.c.c.c.c.p.TaxRateId,
                                      TaxRate2Id = s.c.c.c.c.c.c.p.TaxRate2Id,
                                      TaxRate3Id = s.c.c.c.c.c.c.p.TaxRate3Id,
                                      TaxRate = s.c.c.c.c.c.c.t,
                                      TaxRate2 = s.c.c.c.c.c.t2,
                                      TaxRate3 = s.c.c.c.c.t3,
                                      CostPrice = s.s != null ? s.s.Cost : 0,
                                      Price1 = s.c.c.c.c.c.c.p.Price1,
                                      Price2 = s.c.c.c.c.c.c.p.Price2,
                                      Price3 = s.c.c.c.c.c.c.p.Price3,
                                      Price4 = s.c.c.c.c.c.c.p.Price4,
                                      SalesItem = s.c.c.c.c.c.c.p.SalesItem,
                                      PurchaseItem = s.c.c.c.c.c.c.p.PurchaseItem,
                                      Inactive = s.c.c.c.c.c.c.p.Inactive,
                                      ExpiryDate = s.c.c.c.c.c.c.p.ExpiryDate,
                                      Description = s.c.c.c.c.c.c.p.Description,
                                      Code = s.c.c.c.c.c.c.p.Code,
                                      Stock = s.c.c.c.c.c.c.p.Stock,
                                      LastUsed = items.Where(x => x.ProductID == s.c.c.c.c.c.c.p.Id).Select(x => (System.DateTime?)x.IssueDate).FirstOrDefault(),
                                      StockControl = s.c.c.c.c.c.c.p.StockControl,
                                      StockLowLevel = s.c.c.c.c.c.c.p.StockLowLevel,
                                      Units = s.c.c.c.c.c.c.p.Units,
                                      BatchNo = s.c.c.c.c.c.c.p.BatchNo
                                  }).ToObservableCollection();
        }

        /// <summary>
        /// Selects the same products as UpdateStock, but it clears ReturnToStock without adding it
        /// to Stock. The mapped model therefore saves the current in-memory Stock with no pending
        /// amount. SaveChanges runs once after the loop, even when no product matched, and only
        /// when stock control is on.
        /// </summary>
        public void SaveUpdateStock()
        {
            if (_settings.Configuration.UseStockControl)
            {
                foreach (var p in this.Products.Where(p => p.TypeId == (int)ProductType.Product && p.StockControl.Value && p.ReturnToStock != 0))
                {
                    p.ReturnToStock = 0;

                    var pm = _mapper.Map<ProductModel>(p);
                    _repository.ProductRepository.Update(pm);
                }

                _repository.ProductRepository.SaveChanges();
            }
        }

        /// <summary>
        /// Reading Products may trigger the first load. Returns null when no cached product has the
        /// given id.
        /// </summary>
        public ProductDisplayModel GetFeeProduct(int productID)
        {
            return Products.Where(s => s.Id == productID).FirstOrDefault();
        }

        /// <summary>
        /// Adjusts each product-type sale line whose product is under stock control. Credit and
        /// return invoices add stock back. Other documents deduct the quantity, or handle a
        /// shortage according to AllowInventoryNegative.
        /// </summary>
        public void UpdateStockFromDocumentItems(IEnumerable<SaleItemDisplayModel> saleItems, DocumentType documentType)
        {
            if (_settings.Configuration.UseStockControl)
            {
                foreach (var p in saleItems.Where(p => p.Product.TypeId == (int)ProductType.Product))
                {
                    decimal currentStock;
                    if (p.Product.StockControl.Value)
                    {
                        // A null Stock counts as 0, so a product with no recorded stock is treated
                        // as a shortage for any positive quantity.
                        currentStock = p.Product.Stock ?? 0;
                        if (documentType == DocumentType.CreditInvoice || documentType == DocumentType.ReturnInvoice)
                        {
                            // A credit or return invoice adds its quantity back to stock instead
                            // of deducting it, and it skips the shortage check.
                            p.Product.StockChanged(p.Quantity);
                        }
                        else
                        // Quantity sold is larger than what we have in stock.
                        if (currentStock < p.Quantity)
                        {
                            // In this branch currentStock is already below the quantity, so the
                            // difference is always negative, and only AllowInventoryNegative
                            // decides the path. With Stock 2, quantity 5 and negatives allowed,
                            // ReturnToStock grows by 5 and Stock becomes -3.
                            if ((currentStock - p.Quantity) < 0 && _settings.Configuration.AllowInventoryNegative)
                            {
                                // Only keep track of what was sold from the parent stock.
                                p.Product.ReturnToStock += p.Quantity;
                                // Sets Stock directly instead of calling StockChanged, so the full
                                // shortage shows as a negative level.
                                p.Product.Stock = currentStock - p.Quantity;
                            }
                            else
                            {
                                // Before setting the stock to zero, we need to return what we sold from parent stock only.
                                // The pending amount is kept aside, because the line's quantity
                                // setter moves stock by the change it sees.
                                var returnToStock = p.Product.ReturnToStock;
                                // Trims the line to what is available. With Stock 2 and quantity
                                // 5, the line quantity becomes 2.
                                p.Quantity = currentStock;
                                // Restores the saved pending amount and then adds the units taken.
                                // This undoes whatever the quantity setter did to ReturnToStock.
                                p.Product.ReturnToStock = returnToStock + currentStock;
                                // Stock is set to zero only after the line quantity has been
                                // trimmed, so the setter's own stock change is overwritten.
                                p.Product.Stock = 0;
                            }
                        }
                        else
                        {
                            // There is enough stock here, so the quantity is passed as a negative
                            // change. For example, a line of 4 passes -4.
                            p.Product.StockChanged(p.Quantity * -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes each line's quantity as a positive stock change for product-type items under
        /// stock control. This path does not check UseStockControl.
        /// </summary>
        public void UpdateStockFromPurchaseItems(IEnumerable<PurchaseItemDisplayModel> purchaseItems)
        {
            foreach (var p in purchaseItems.Where(p => p.Product.TypeId == (int)ProductType.Product))
            {
                if (p.Product.StockControl.Value)
                {
                    p.Product.StockChanged(p.Quantity);
                }
            }
        }
    }
}
