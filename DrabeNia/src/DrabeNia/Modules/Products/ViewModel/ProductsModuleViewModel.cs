/*
 * Backs the products list screen by filtering a shared in-memory product collection into the bound
 * Products list and keeping cost, price and profit totals for what is shown. Each filter property
 * setter (name text, type, category, low stock) stores its value and reloads the list on a
 * background task, and every reload ends by recomputing the totals. The add, edit and delete
 * commands check the logged-in user's rights, show a dialog, write changes through the repository,
 * and update the shared collection and the visible list together. Supplier cost rows are written
 * only when the product dialog is the stock-control variant.
 */
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.Modules.Products.ViewModel
{
    public class ProductsModuleViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Index into Types, where -1 means no type filter; Filter matches against Type + 1.
        /// </summary>
        private int type = -1;
        private string productNameFilter;
        protected IDialogService dialogService;
        protected IRepository repository;
        protected IMessageService messageService;
        protected IViewModelLocator locator;
        protected IProductCollection productsCollection;
        protected ISettings settings;
        protected ISession session;
        protected IColumnsSettings columnsSettings;
        protected IMapper mapper;
        private ProductDisplayModel selectedProduct;
        private ObservableCollection<ProductDisplayModel> products;
        private List<CategoryModel> categories;
        /// <summary>
        /// Starts as null; in Filter both null and -1 fail the "&gt; -1" test, so either value
        /// means no category filter.
        /// </summary>
        private int? categoryID;
        private bool showStockLowLevel;
        private bool stockControlColumnVisible;
        /// <summary>
        /// The three totals stay at their last values, zero at first, while stock control is off,
        /// because CalculateSummary returns before setting them.
        /// </summary>
        private decimal totalCost;
        private decimal totalPrice;
        private decimal totalProfit;
        private ICommand addProductCommand;
        private ICommand columnsVisibleCommand;
        private ICommand editProdutCommand;
        protected ICommand mouseDoubleClickCommand;
        private ICommand deleteCommand;
        private ICommand removeFilterCommand;

        /// <summary>
        /// Every dependency is stored before LoadData runs, because LoadData and CalculateSummary
        /// read productsCollection, settings and Products; with no filters set, the first load
        /// holds every product and service.
        /// </summary>
        public ProductsModuleViewModel(
            IViewModelLocator locator,
            IDialogService dialogService,
            IMessageService messageService,
            IRepository repository, 
            IProductCollection productsCollection,
            ISettings settings,
            ISession session,
            IColumnsSettings columnsSettings,
            IMapper mapper)
        {
            this.Name = Resources.Products;
            this.locator = locator;
            this.dialogService = dialogService;
            this.repository = repository;
            this.messageService = messageService;
            this.productsCollection = productsCollection;
            this.settings = settings;
            this.session = session;
            this.columnsSettings = columnsSettings;
            this.mapper = mapper;

            this.LoadData();
        }   

        #region Properties
        public ProductDisplayModel SelectedProduct
        {
            get { return selectedProduct; }
            set { selectedProduct = value; }
        }

        public ObservableCollection<ProductDisplayModel> Products
        {
            get { return products; }
            set
            {
                products = value;
                OnPropertyChanged("Products");
            }
        }

        /// <summary>
        /// Queries the category repository again on every read, so each binding of this property
        /// gets a fresh list rather than the cached field.
        /// </summary>
        public List<CategoryModel> Categories
        {
            get
            {
                categories = repository.CategoryRepository.Collection.ToList();
                return categories;
            }
        }

        /// <summary>
        /// Setting a category reloads the list at once, without the delay the name filter uses.
        /// </summary>
        public int? CategoryID
        {
            get { return categoryID; }
            set
            {
                categoryID = value;
                OnPropertyChanged("CategoryID");
                this.LoadData();
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// Each change reloads after a 1000 ms wait on the background task. Every keystroke starts
        /// its own delayed reload, and whichever finishes last sets Products.
        /// </summary>
        public string ProductNameFilter
        {
            get { return productNameFilter; }
            set
            {
                productNameFilter = value;
                OnPropertyChanged("ProductNameFilter");
                this.LoadData(1000);
            }
        }

        /// <summary>
        /// The position in this list is the value stored in Type: 0 for the first entry and 1 for
        /// the second.
        /// </summary>
        public List<string> Types
        {
            get { return new List<string> { Resources.Product, Resources.Service }; }
        }

        public int Type
        {
            get { return type; }
            set
            {
                type = value;
                OnPropertyChanged("Type");
                this.LoadData();
            }
        }

        public bool ShowStockLowLevel
        {
            get { return showStockLowLevel; }
            set
            {
                showStockLowLevel = value;
                OnPropertyChanged("ShowStockLowLevel");
                this.LoadData();                
            }
        }

        /// <summary>
        /// The getter overwrites the field from the stock-control setting on every read, so a value
        /// assigned through the setter lasts only until the next read; the setter mainly raises the
        /// change notification.
        /// </summary>
        public bool StockControlColumnVisible
        {
            get {
                if (this.settings.Configuration.UseStockControl)
                {
                    stockControlColumnVisible = true;
                }
                else
                {
                    stockControlColumnVisible = false;
                }

                return stockControlColumnVisible; 
            }
            set
            {
                stockControlColumnVisible = value;
                OnPropertyChanged("StockControlColumnVisible");
            }
        }

        public decimal TotalCost
        {
            get { return totalCost; }
            set
            {
                totalCost = value;
                OnPropertyChanged("TotalCost");
            }
        }

        public decimal TotalPrice
        {
            get { return totalPrice; }
            set
            {
                totalPrice = value;
                OnPropertyChanged("TotalPrice");
            }
        }

        public decimal TotalProfit
        {
            get { return totalProfit; }
            set
            {
                totalProfit = value;
                OnPropertyChanged("TotalProfit");
            }
        }
        #endregion

        #region Commands
        public ICommand AddProductCommand
        {
            get
            {
                if (addProductCommand == null)
                {
                    // Created once on first access and reused after that.
                    addProductCommand = new RelayCommand(param =>
                    {
                        // Permissions apply only when login is enabled. Administrators always
                        // pass; other users need CanAddProducts or they get a stop message and
                        // nothing is created.
                        if (this.settings.GlobalSettings.UseLogin && !this.session.CurrentUser.IsAdministrator && !this.session.CurrentUser.CanAddProducts)
                        {
                            this.messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                            return;
                        }

                        // The locator supplies the dialog view model, which may be the
                        // stock-control subclass; the dialog's nullable result is read with
                        // .Value.
                        ProductViewModel viewModel = locator.Get<ProductViewModel>();

                        if (this.dialogService.ShowDialog(viewModel, Application.Current.MainWindow).Value)
                        {
                            // The product is saved before the supplier block, which reads
                            // viewModel.Product.Id for the supplier row.
                            this.repository.ProductRepository.Add(viewModel.Product.Product);
                            this.repository.ProductRepository.SaveChanges();

                            //If it's a sub-class, we need to add the supplier data if needed.
                            if (viewModel is ProductStockControlViewModel)
                            {
                                ProductStockControlViewModel tmp = (ProductStockControlViewModel)viewModel;

                                decimal cost = 0;
                                // The parse uses the configured culture and allows only a decimal
                                // point, so with a '.' culture "12.50" gives 12.50. Text with a
                                // sign or thousands separator fails and leaves cost at 0.
                                decimal.TryParse(tmp.CostPrice, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out cost);

                                // A supplier row is added only for non-empty text that parsed to a
                                // non-zero cost, so "0" or unparsable text adds nothing.
                                if (!string.IsNullOrEmpty(tmp.CostPrice) && cost != 0.0M)                                
                                {
                                    this.repository.SupplierRepository.Add(new SupplierModel
                                    {
                                        CustomerId = tmp.Contractor.Id,
                                        Cost = cost,
                                        ProductId = viewModel.Product.Id
                                    });
                                }

                                // Called even when no supplier row was added.
                                this.repository.SupplierRepository.SaveChanges();
                            }

                            // The new item is shown at the top and also added to the shared
                            // collection, so later filter reloads still include it. The mapper
                            // gives it its tax rates, cost, tax method and settings.
                            var product = mapper.Map<ProductDisplayModel>(viewModel.Product.Product);
                            // The new item is inserted at index 0 whether or not it matches the
                            // current filters; the next reload applies them.
                            Products.Insert(0, product);
                            productsCollection.Products.Add(product);
                            SelectedProduct = product;
                            this.CalculateSummary();
                        }
                    });
                }

                return addProductCommand;
            }
        }

        public ICommand ColumnsVisibleCommand
        {
            get
            {
                if (columnsVisibleCommand == null)
                {
                    columnsVisibleCommand = new RelayCommand(param =>
                    {
                        // The column list is rebuilt into a fresh dialog view model each time the
                        // command runs.
                        ColumnsSettingsViewModel viewModel = locator.Get<ColumnsSettingsViewModel>();
                        for (int i = 0; i < ColumnsSettings.Instance.Products.Count(); i++)
                        {
                            // With stock control off, only ids up to 7, id 10 and ids from 15
                            // upward are offered, so for example id 8 is left out while id 10 is
                            // kept. Leaving a column out of the dialog leaves its stored
                            // visibility unchanged.
                            if(settings.Configuration.UseStockControl || (columnsSettings.Products[i].Id <= 7 || columnsSettings.Products[i].Id >= 15 || columnsSettings.Products[i].Id == 10))//hide stock control columns
                            {
                                viewModel.Columns.Add(new Column
                                {
                                    Id = columnsSettings.Products[i].Id,
                                    Name = columnsSettings.Products[i].Name,
                                    Visible = columnsSettings.Products[i].Visible
                                });
                            }
                            
                        }

                        // The fixed numbers and ResizeMode are passed straight to the dialog
                        // service.
                        bool? result = this.dialogService.ShowDialog(viewModel, 296, 300, ResizeMode.CanResize);

                        if (result.Value)
                        {
                            // The write-back maps a column Id to list position Id - 1, for example
                            // Id 3 to index 2, so the stored Ids must be 1-based positions in
                            // columnsSettings.Products.
                            foreach (Column column in viewModel.Columns)
                                columnsSettings.Products[column.Id - 1].Visible = column.Visible;
                            // Save columns settings
                            columnsSettings.Save();
                        }
                    });
                }

                return columnsVisibleCommand;
            }
        }

        public ICommand EditProductCommand
        {
            get
            {
                if (editProdutCommand == null)
                {
                    editProdutCommand = new RelayCommand(
                        param =>
                        {
                            if (this.settings.GlobalSettings.UseLogin && !this.session.CurrentUser.IsAdministrator && !this.session.CurrentUser.CanEditProducts)
                            {
                                this.messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                                return;
                            }

                            // The dialog view model is built around the currently selected
                            // product, passed under the "productViewModel" key.
                            ProductViewModel viewModel = locator.Get<ProductViewModel>("productViewModel", selectedProduct);

                            if (this.dialogService.ShowDialog(viewModel, Application.Current.MainWindow).Value)
                            {
                                // Persists the Product object reached through selectedProduct, the
                                // same one handed to the dialog's view model.
                                this.repository.ProductRepository.Update(selectedProduct.Product);
                                this.repository.ProductRepository.SaveChanges();

                                //If it's a sub-class, we need to add the supplier data if needed.
                                if (viewModel is ProductStockControlViewModel)
                                {
                                    ProductStockControlViewModel tmp = (viewModel as ProductStockControlViewModel);

                                    decimal cost = 0;
                                    decimal.TryParse(tmp.CostPrice, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out cost);

                                    // An existing supplier row is updated with the parsed cost
                                    // even when the cost is 0. Without one, a new row is added
                                    // only for a non-empty, non-zero cost.
                                    if (tmp.Supplier != null)
                                    {
                                        this.repository.SupplierRepository.Update(new SupplierModel
                                        {
                                            Id = tmp.Supplier.Id,
                                            CustomerId = tmp.Contractor.Id,
                                            Cost = cost,
                                            ProductId = selectedProduct.Id
                                        });

                                        // The displayed cost price is refreshed only in the update
                                        // branch.
                                        selectedProduct.CostPrice = cost;
                                    }
                                    else if (!string.IsNullOrEmpty(tmp.CostPrice) && cost != 0.0M)                                     
                                    {
                                        this.repository.SupplierRepository.Add(new SupplierModel
                                        {
                                            CustomerId = tmp.Contractor.Id,
                                            ProductId = selectedProduct.Id,
                                            Cost = cost
                                        });
                                    }

                                    this.repository.SupplierRepository.SaveChanges();
                                }

                                // Totals are recomputed because the edit may have changed prices,
                                // cost or stock.
                                this.CalculateSummary();
                            }
                        },
                        param =>
                        {
                            // Edit is available only while a row is selected.
                            return SelectedProduct != null;
                        });
                }

                return editProdutCommand;
            }
        }

        public virtual ICommand MouseDoubleClickCommand
        {
            get
            {
                if (mouseDoubleClickCommand == null)
                {
                    mouseDoubleClickCommand = new RelayCommand(
                        param =>
                        {
                            // Double-click reuses the edit command, including its permission check
                            // and selection guard.
                            if (EditProductCommand.CanExecute(null))
                                EditProductCommand.Execute(null);
                        },
                        param =>
                        {
                            // A null parameter, such as a double-click that reaches no row,
                            // disables the command.
                            return param != null;
                        });
                }

                return mouseDoubleClickCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(param =>
                    {
                        if (this.settings.GlobalSettings.UseLogin && !this.session.CurrentUser.IsAdministrator && !this.session.CurrentUser.CanDeleteProducts)
                        {
                            this.messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                            return;
                        }

                        // Deletion is refused if any sale or purchase detail line references the
                        // product's Id; the check happens before the confirmation prompt.
                        if (this.repository.SaleDetailRepository.Collection.Where(c => c.ProductId == this.selectedProduct.Id).Any()
                            || this.repository.PurchaseDetailRepository.Collection.Where(c => c.ProductId == this.selectedProduct.Id).Any())
                        {
                            this.messageService.ShowInformationMessage(MessageResources.This_Product_is_in_use_by_one_or_more_Invoices_and_so_cannot_be_deleted);
                            return;
                        }

                        if (this.messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Product))
                        {
                            // The row is deleted and saved first, then removed from the shared
                            // collection so later reloads drop it, and then from the visible list.
                            this.repository.ProductRepository.Delete(selectedProduct.Product);
                            this.repository.ProductRepository.SaveChanges();
                            productsCollection.Products.Remove(selectedProduct);
                            Products.Remove(selectedProduct);

                            this.CalculateSummary();
                        }
                    },
                    select =>
                    {
                        return SelectedProduct != null;
                    });
                }

                return deleteCommand;
            }
        }

        public ICommand RemoveFilterCommand
        {
            get
            {
                // Created lazily on first access, like the other commands.
                return removeFilterCommand ??
                       (removeFilterCommand = new RelayCommand(param =>
                       {
                           // The parameter must be a string: "Type" or "Category" clears that
                           // filter, and any other text does nothing.
                           string item = (string)param;
                           if (item == "Type")
                           {
                               this.Type = -1;
                               return;
                           }

                           if (item == "Category")
                           {
                               // Assigning through the property, rather than the field, triggers
                               // the reload; -1 fails Filter's "> -1" test just as null does.
                               this.CategoryID = -1;
                           }
                       }));
            }
        }
        #endregion

        /// <summary>
        /// The title always comes from resources, and assigned values are ignored.
        /// </summary>
        public override string DialogTitle
        {
            get { return Resources.Products; }
            set { }
        }

        #region Methods
        /// <summary>
        /// This is async void, so callers do not wait for it. The delay blocks a thread-pool thread
        /// rather than the UI thread, then the shared collection is filtered into a new observable
        /// collection that replaces Products.
        /// </summary>
        private async void LoadData(int delay = 0)
        {
            this.Products = await Task.Factory.StartNew(() =>
            {
                Task.Delay(delay).Wait();
                // Only items whose TypeId is the product or service type are kept, and each must
                // also pass Filter.
                return this.productsCollection.Products.Where(s =>
                {
                    //Load only products and service.
                    return (s.TypeId == (int)ProductType.Product || s.TypeId == (int)ProductType.Service) && this.Filter(s);
                }).ToObservableCollection();
            });

            // Runs after Products is replaced, so the totals describe the newly filtered list.
            this.CalculateSummary();
        }

        /// <summary>
        /// This is async void and sums the current Products list on background tasks, one total at
        /// a time.
        /// </summary>
        private async void CalculateSummary()
        {
            //If StockControl is not on, no point on displaying Cost, Profit & Total.
            if (!this.settings.Configuration.UseStockControl)
            {
                return;
            }

            // Rows with a null total are skipped, and an empty list gives 0.
            TotalCost = await Task.Run(() => { return Products.Where(s => s.TotalCost.HasValue).Sum(s => s.TotalCost.Value); });
            TotalPrice = await Task.Run(() => { return Products.Where(s => s.TotalPrice.HasValue).Sum(s => s.TotalPrice.Value); });
            TotalProfit = await Task.Run(() => { return Products.Where(s => s.TotalProfit.HasValue).Sum(s => s.TotalProfit.Value); });
        }

        /// <summary>
        /// Combines four independent tests, and an unset filter passes its test. An item is shown
        /// only when all four pass.
        /// </summary>
        private bool Filter(ProductDisplayModel item)
        {
            bool success = true;
            bool successProductTypeID = true;
            bool successCategoryID = true;
            bool successStockLowLevel = true;

            // The name is matched as a case-insensitive substring; if that fails and the code is
            // not null, the code is tried the same way, so "ab" matches the name "Cable" or the
            // code "AB-1".
            if (!string.IsNullOrEmpty(ProductNameFilter))
            {
                success = (item.Name.IndexOf(ProductNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0);

                //If name no success, try index.
                if (!success && item.Code != null)
                {
                    success = (item.Code.IndexOf(ProductNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }
            }
            // The type filter checks whether the text of TypeId contains the text of Type + 1. For
            // example, Type 1 looks for "2", so TypeId 2 passes and TypeId 1 does not.
            if (Type > -1)
                successProductTypeID = (item.TypeId.ToString().IndexOf((Type+1).ToString(), StringComparison.InvariantCultureIgnoreCase) >= 0);
            // A null CategoryID makes the lifted "> -1" comparison false, so the category test is
            // skipped.
            if (this.CategoryID > -1)
                successCategoryID = this.categoryID == item.CategoryId;
            // The low-stock filter keeps only goods (never services) whose stock is null or at or
            // below the low-stock level.
            if (ShowStockLowLevel)
            {
                successStockLowLevel = (item.Product.Type == ProductType.Product && (item.Stock <= item.StockLowLevel || item.Stock == null));
            }

            // All four tests must hold for the item to be kept.
            if (success && successProductTypeID && successCategoryID && successStockLowLevel)
                return true;

            return false;
        }
        #endregion
    }
}
