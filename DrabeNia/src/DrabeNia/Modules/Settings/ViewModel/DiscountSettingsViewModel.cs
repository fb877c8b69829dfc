/*
 * Lets a settings dialog manage custom fee records and the four fee buttons. The constructor
 * builds the Fees list from the fee repository and the product each fee points to, then puts an
 * empty placeholder first. It then copies the saved button names, editable flags and chosen fees
 * from the settings. Add and Remove write products and fees to the repository at once. Edits to a
 * fee row only set its IsModelChanged flag. Save then writes those flagged rows and the button
 * settings. CustomFeeDisplayModel is the row type shared by the list and the button choices.
 */
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Properties;
using DrabeNia.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class DiscountSettingsViewModel : DrabeNia.Core.BaseDialogViewModel, ISettingsSave
    {
        private readonly ISettings _settings;
        private readonly IRepository _repository;
        private readonly IDialogService dialogService;
        private readonly IViewModelLocator locator;
        private readonly IMessageService messageService;
        /// <summary>
        /// Shared product list shown elsewhere; Add and Remove keep it in step with the product
        /// rows they create and delete.
        /// </summary>
        private readonly IProductCollection _productsCollection;
        private readonly IMapper _mapper;
        /// <summary>
        /// Backing fields for the four button choices, written directly by SetButtonSettings and
        /// through the properties by the view; null means no fee chosen.
        /// </summary>
        private CustomFeeDisplayModel button1SelectedFee;
        private CustomFeeDisplayModel button2SelectedFee;
        private CustomFeeDisplayModel button3SelectedFee;
        private CustomFeeDisplayModel button4SelectedFee;

        public DiscountSettingsViewModel(IViewModelLocator locator, ISettings settings, IRepository repository, IDialogService dialogService, IMessageService messageService, IProductCollection productsCollection, IMapper mapper)
        {
            this.locator = locator;
            _settings = settings;
            _repository = repository;
            this.dialogService = dialogService;
            this.messageService = messageService;
            _productsCollection = productsCollection;
            _mapper = mapper;
            Fees = new ObservableCollection<CustomFeeDisplayModel>();

            // Each stored fee needs a matching product: First throws if the product is missing.
            // TypeID is 1 when the product has StockControl true, and 2 when it is false or null.
            // For example, a product with StockControl null gives TypeID 2, which FeeType shows as
            // Fee. IsModelChanged = false is set after IsActive in the initializer, so it clears
            // the flag the IsActive setter has just raised.
            foreach (var item in repository.CustomFeeRepository.Collection)
            {
                var relatedProduct = _repository.ProductRepository.Collection.Where(x => x.Id == item.ProductId).First();  

                Fees.Add(new CustomFeeDisplayModel
                {
                    ID = item.Id,
                    ProductID = item.ProductId,
                    Name = item.Name,
                    Method = (FeeType)item.TypeId,
                    Placement = (FeePlacementType)item.PlacementId,
                    Value = item.Value,
                    ApplyAuto = item.ApplyAuto,
                    IsActive = item.IsActive,
                    ApplyInSalesModule = item.ApplyInSales,
                    ApplyInPurchaseModule = item.ApplyInPurchases,
                    IsModelChanged = false,
                    TypeID  = relatedProduct.StockControl.GetValueOrDefault() ? 1: 2
                });
            }
            // Placeholder with ID -1 at index 0 gives the buttons a "no fee" choice. Save turns it
            // into null, Save's fee loop skips it, and Edit and Remove are disabled while it is
            // selected.
            Fees.Insert(0, new CustomFeeDisplayModel { ID = -1, Name = "-- " + Properties.Resources.Empty + " --" });
            // Must run after Fees is filled, because it finds each button's fee by searching Fees.
            SetButtonSettings();
        }

        /// <summary>
        /// Copies button names and editable flags from the settings. A fee choice is set only when
        /// a fee ID is stored. An ID with no match in Fees gives null through FirstOrDefault, as if
        /// no fee were chosen.
        /// </summary>
        private void SetButtonSettings()
        {
            CustomFeeButton1Name = _settings.CustomFeeButtonSettings.CustomFeeButton1Name;
            CustomFeeButton2Name = _settings.CustomFeeButtonSettings.CustomFeeButton2Name;
            CustomFeeButton3Name = _settings.CustomFeeButtonSettings.CustomFeeButton3Name;
            CustomFeeButton4Name = _settings.CustomFeeButtonSettings.CustomFeeButton4Name;
            Button1Editable = _settings.CustomFeeButtonSettings.Button1Editable;
            Button2Editable = _settings.CustomFeeButtonSettings.Button2Editable;
            Button3Editable = _settings.CustomFeeButtonSettings.Button3Editable;
            Button4Editable = _settings.CustomFeeButtonSettings.Button4Editable;

            if (_settings.CustomFeeButtonSettings.Button1FeeID.HasValue)
            {
                button1SelectedFee = Fees.Where(s => s.ID == _settings.CustomFeeButtonSettings.Button1FeeID.GetValueOrDefault()).FirstOrDefault();
            }

            if (_settings.CustomFeeButtonSettings.Button2FeeID.HasValue)
            {
                button2SelectedFee = Fees.Where(s => s.ID == _settings.CustomFeeButtonSettings.Button2FeeID.GetValueOrDefault()).FirstOrDefault();
            }

            if (_settings.CustomFeeButtonSettings.Button3FeeID.HasValue)
            {
                button3SelectedFee = Fees.Where(s => s.ID == _settings.CustomFeeButtonSettings.Button3FeeID.GetValueOrDefault()).FirstOrDefault();
            }

            if (_settings.CustomFeeButtonSettings.Button4FeeID.HasValue)
            {
                button4SelectedFee = Fees.Where(s => s.ID == _settings.CustomFeeButtonSettings.Button4FeeID.GetValueOrDefault()).FirstOrDefault();
            }
        }

        #region SettingsSave Members
        /// <summary>
        /// Writes every flagged row except the placeholder through Update, which saves each row by
        /// itself. Then it copies the button state into the settings and saves both stores.
        /// </summary>
        public void Save()
        {
            foreach (var f in Fees.Where(s => s.ID.GetValueOrDefault() != -1 && s.IsModelChanged == true))
            {
                Update(f, true);
            }

            _settings.CustomFeeButtonSettings.CustomFeeButton1Name = CustomFeeButton1Name;
            _settings.CustomFeeButtonSettings.CustomFeeButton2Name = CustomFeeButton2Name;
            _settings.CustomFeeButtonSettings.CustomFeeButton3Name = CustomFeeButton3Name;
            _settings.CustomFeeButtonSettings.CustomFeeButton4Name = CustomFeeButton4Name;
            _settings.CustomFeeButtonSettings.Button1Editable = Button1Editable;
            _settings.CustomFeeButtonSettings.Button2Editable = Button2Editable;
            _settings.CustomFeeButtonSettings.Button3Editable = Button3Editable;
            _settings.CustomFeeButtonSettings.Button4Editable = Button4Editable;
            // Maps a button's choice to a stored ID: no choice or the placeholder gives null, and
            // a fee with ID 7 stores 7.
            _settings.CustomFeeButtonSettings.Button1FeeID = Button1SelectedFee != null ? button1SelectedFee.ID == -1 ? null : Button1SelectedFee.ID : null;
            _settings.CustomFeeButtonSettings.Button2FeeID = Button2SelectedFee != null ? button2SelectedFee.ID == -1 ? null : Button2SelectedFee.ID : null;
            _settings.CustomFeeButtonSettings.Button3FeeID = Button3SelectedFee != null ? button3SelectedFee.ID == -1 ? null : Button3SelectedFee.ID : null;
            _settings.CustomFeeButtonSettings.Button4FeeID = Button4SelectedFee != null ? button4SelectedFee.ID == -1 ? null : Button4SelectedFee.ID : null;
            _repository.CustomFeeRepository.SaveChanges();
            _settings.CustomFeeButtonSettings.Save();
        }
        #endregion
        public override string DialogTitle { get; set; }

        public ObservableCollection<CustomFeeDisplayModel> Fees { get; set; }

        public CustomFeeDisplayModel SelectedItem { get; set; }


        public CustomFeeDisplayModel Button1SelectedFee
        {
            get
            {
                return button1SelectedFee;
            }
            set
            {
                button1SelectedFee = value;
            }
        }
        public CustomFeeDisplayModel Button2SelectedFee
        {
            get
            {
                return button2SelectedFee;
            }
            set
            {
                button2SelectedFee = value;
            }
        }
        public CustomFeeDisplayModel Button3SelectedFee
        {
            get
            {
                return button3SelectedFee;
            }
            set
            {
                button3SelectedFee = value;
            }
        }
        public CustomFeeDisplayModel Button4SelectedFee
        {
            get
            {
                return button4SelectedFee;
            }
            set
            {
                button4SelectedFee = value;
            }
        }

        public string CustomFeeButton1Name { get; set; }
        public string CustomFeeButton2Name { get; set; }
        public string CustomFeeButton3Name { get; set; }
        public string CustomFeeButton4Name { get; set; }
        public bool Button1Editable { get; set; }
        public bool Button2Editable { get; set; }
        public bool Button3Editable { get; set; }
        public bool Button4Editable { get; set; }

        /// <summary>
        /// Each command is built on first read and cached in its field, so the view binds to the
        /// same instance every time.
        /// </summary>
        private ICommand addCommand;
        public ICommand AddCommand
        {
            get
            {
                // Shows a fresh DiscountEditViewModel from the locator as a dialog; nothing is
                // written unless the dialog returns true.
                return addCommand ?? (addCommand = new RelayCommand(param =>
                {
                    var fee = locator.Get<DiscountEditViewModel>();
                    bool? dialogResult = dialogService.ShowDialog(fee, param, ResizeMode.NoResize);

                    if (dialogResult.Value == true)
                    {
                        // Each fee is backed by a product of type Discount with tax rate IDs 1.
                        // StockControl is true only when the chosen fee type has TypeId 1.
                        var product = new ProductModel
                        {
                            Name = fee.Name,
                            TypeId = (int)ProductType.Discount,
                            TaxRateId = 1,
                            TaxRate2Id = 1,
                            TaxRate3Id = 1,
                            StockControl = fee.SelectedFeeType.TypeId == 1,
                        };
                        // The product is added and saved before the fee is built, because the fee
                        // row stores product.Id as its ProductId.
                        _repository.ProductRepository.Add(product);
                        _repository.ProductRepository.SaveChanges();
                        // Adds a mapped copy to the shared product list so other views show the
                        // new fee product without reloading.
                        _productsCollection.Products.Add(_mapper.Map<ProductDisplayModel>(product));

                        var customFee = new CustomFeeModel
                        {
                            ProductId = product.Id,
                            Name = fee.Name,
                            TypeId = (int)fee.SelectedCalculationMethod.CalculationMethod,
                            PlacementId = (int)fee.SelectedPlacement.Type,
                            Value = fee.Value,
                            ApplyAuto = fee.ApplyAuto,
                            ApplyInSales = fee.ApplyInSalesModule,
                            ApplyInPurchases = fee.ApplyInPurchaseModule,
                            IsActive = true
                        };
                        _repository.CustomFeeRepository.Add(customFee);
                        _repository.CustomFeeRepository.SaveChanges();

                        // The row mirrors what was just saved, including the new fee Id.
                        // IsModelChanged is reset after IsActive is set, so Save will not write
                        // this row again.
                        var newSetting = new CustomFeeDisplayModel
                        {
                            ID = customFee.Id,
                            ProductID = product.Id,
                            Name = fee.Name,
                            Method = fee.SelectedCalculationMethod.CalculationMethod,
                            Placement = fee.SelectedPlacement.Type,
                            Value = fee.Value,
                            ApplyAuto = fee.ApplyAuto,
                            IsActive = true,
                            ApplyInSalesModule = fee.ApplyInSalesModule,
                            ApplyInPurchaseModule = fee.ApplyInPurchaseModule,
                            IsModelChanged = false,
                            TypeID = fee.SelectedFeeType.TypeId
                        };
                        Fees.Add(newSetting);
                    }
                }, null));
            }
        }

        private ICommand editCommand;
        public ICommand EditCommand
        {
            get
            {
                // Can run only when a real row is selected, not nothing and not the placeholder,
                // so SelectedItem and its product can be read without a null check here.
                return editCommand ?? (editCommand = new RelayCommand(param =>
                {
                    var fee = locator.Get<DiscountEditViewModel>();

                    // The product holds the fee type as its StockControl flag. True selects
                    // FeeTypes[0] and false selects FeeTypes[1]. A null flag leaves the dialog's
                    // own default in place.
                    var product = _repository.ProductRepository.Collection.Where(x => x.Id == SelectedItem.ProductID).First();

                    if (product.StockControl.HasValue)
                    {
                        fee.SelectedFeeType = product.StockControl.Value == true ? fee.FeeTypes[0] : fee.FeeTypes[1];
                    }

                    fee.Name = SelectedItem.Name;
                    fee.Value = SelectedItem.Value;
                    // First requires the row's Method and Placement to exist in the dialog's
                    // lists; otherwise it throws before the dialog opens.
                    fee.SelectedCalculationMethod = fee.CalculationMethods.Where(s => s.CalculationMethod == SelectedItem.Method).First();
                    fee.SelectedPlacement = fee.Placements.Where(s => s.Type == SelectedItem.Placement).First();
                    fee.ApplyAuto = SelectedItem.ApplyAuto;
                    fee.ApplyInSalesModule = SelectedItem.ApplyInSalesModule;
                    fee.ApplyInPurchaseModule = SelectedItem.ApplyInPurchaseModule;
                    bool? dialogResult = dialogService.ShowDialog(fee, param, ResizeMode.NoResize);

                    if (dialogResult.Value == true)
                    {
                        // The product's name and stock flag are saved to the repository at once,
                        // on dialog OK.
                        product.StockControl = fee.SelectedFeeType.TypeId == 1;
                        product.Name = fee.Name;
                        _repository.ProductRepository.Update(product);
                        _repository.ProductRepository.SaveChanges();

                        // The fee's own fields change only on the row. IsModelChanged marks the
                        // row so Save writes it later; closing the settings without Save keeps the
                        // product change but not the fee change.
                        SelectedItem.TypeID = fee.SelectedFeeType.TypeId;
                        SelectedItem.Name = fee.Name;
                        SelectedItem.Value = fee.Value;
                        SelectedItem.Method = fee.SelectedCalculationMethod.CalculationMethod;
                        SelectedItem.Placement = fee.SelectedPlacement.Type;
                        SelectedItem.ApplyAuto = fee.ApplyAuto;
                        SelectedItem.ApplyInSalesModule = fee.ApplyInSalesModule;
                        SelectedItem.ApplyInPurchaseModule = fee.ApplyInPurchaseModule;
                        SelectedItem.IsModelChanged = true;
                    }
                }, canExecute => SelectedItem != null && SelectedItem.ID != -1));
            }
        }

        private ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new RelayCommand(param =>
                {
                    // Asks for confirmation first. A No answer leaves everything unchanged.
                    bool dialogResult = messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_remove_selected_fee);

                    if (dialogResult)
                    {
                        var product = _repository.ProductRepository.Collection.Where(s => s.Id == SelectedItem.ProductID).First();
                        // A fee whose product appears on any sale or purchase detail line is kept.
                        // The user gets a stop message and nothing is deleted.
                        if (_repository.SaleDetailRepository.Collection.Where(s => s.ProductId == product.Id).Any() ||
                            _repository.PurchaseDetailRepository.Collection.Where(s => s.ProductId == product.Id).Any())
                        {
                            messageService.ShowStopMessage(MessageResources.This_fee_is_in_use_by_one_or_more_invoices_and_so_cannot_be_deleted);
                            return;
                        }

                        // Deletes the product, then the fee, each with its own SaveChanges, before
                        // removing the row from Fees. Unlike edits, a removal takes effect without
                        // Save.
                        _repository.ProductRepository.Delete(product);
                        _repository.ProductRepository.SaveChanges();
                        _productsCollection.Products.Remove(_productsCollection.GetFeeProduct(product.Id));

                        // Only the Id is set on this CustomFeeModel; it names which fee record the
                        // repository should delete.
                        _repository.CustomFeeRepository.Delete(new CustomFeeModel { Id = SelectedItem.ID.Value });
                        _repository.CustomFeeRepository.SaveChanges();

                        Fees.Remove(SelectedItem);
                    }
                }, canExecute => SelectedItem != null && SelectedItem.ID != -1));
            }
        }


        /// <summary>
        /// Turns a row back into a CustomFeeModel with the same ID and saves it at once. A null ID
        /// becomes 0 through GetValueOrDefault. Save calls it for each flagged row.
        /// </summary>
        private void Update(CustomFeeDisplayModel viewModel, bool save = false)
        {
            var repository = new CustomFeeModel
            {
                Id = viewModel.ID.GetValueOrDefault(),
                ProductId = viewModel.ProductID,
                Name = viewModel.Name,
                TypeId = (int)viewModel.Method,
                PlacementId = (int)viewModel.Placement,
                Value = viewModel.Value,
                ApplyAuto = viewModel.ApplyAuto,
                IsActive = viewModel.IsActive,
                ApplyInSales = viewModel.ApplyInSalesModule,
                ApplyInPurchases = viewModel.ApplyInPurchaseModule,
            };
            _repository.CustomFeeRepository.Update(repository);
            _repository.CustomFeeRepository.SaveChanges();
        }
    }

    /// <summary>
    /// Row model for one fee, used in the fee list and as the value of each button choice. Only
    /// Name, TypeID, Method, Value and IsActive raise change notifications; the other setters store
    /// silently.
    /// </summary>
    public class CustomFeeDisplayModel : DrabeNia.Core.BaseViewModel
    {
        private int? id;
        private int productId;
        private string name;
        private int typeId;
        private DrabeNia.Data.FeeType method;
        private FeePlacementType placement;
        private decimal value;
        private bool applyAuto;
        private bool isActive;
        private bool applyInSalesModule;
        private bool applyInPurchaseModule;
        private string feeType;

        /// <summary>
        /// Set when a row has edits that Save must still write. IsActive sets it from its setter,
        /// and EditCommand sets it after a dialog. Plain setters such as Name or Value do not set
        /// it.
        /// </summary>
        public bool IsModelChanged { get; set; }
        /// <summary>
        /// Repository Id of the fee row, or -1 for the placeholder.
        /// </summary>
        public int? ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Id of the product that backs this fee; Edit and Remove look the product up with it.
        /// </summary>
        public int ProductID
        {
            get
            {
                return productId;
            }
            set
            {
                productId = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 1 means the backing product has StockControl true and 2 means false or unset; FeeType
        /// derives its label from it.
        /// </summary>
        public int  TypeID
        {
            get
            {
                return typeId;
            }
            set
            {
                typeId = value;
                OnPropertyChanged("TypeID");
            }
        }

        public DrabeNia.Data.FeeType Method
        {
            get
            {
                return method;
            }
            set
            {
                method = value;
                // Announces the change under the name "FeeType", not "Method".
                OnPropertyChanged("FeeType");
            }
        }

        public FeePlacementType Placement
        {
            get
            {
                return placement;
            }
            set
            {
                placement = value;
            }
        }

        public decimal Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        public bool ApplyAuto
        {
            get
            {
                return applyAuto;
            }
            set
            {
                applyAuto = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            // Changing the active flag marks the row for Save, so toggling it in the list persists
            // without the edit dialog.
            set
            {
                isActive = value;
                IsModelChanged = true;
                OnPropertyChanged("IsActive");
            }
        }

        public bool ApplyInSalesModule
        {
            get
            {
                return applyInSalesModule;
            }
            set
            {
                applyInSalesModule = value;
            }
        }

        public bool ApplyInPurchaseModule
        {
            get
            {
                return applyInPurchaseModule;
            }
            set
            {
                applyInPurchaseModule = value;
            }
        }

        /// <summary>
        /// Read-only label worked out from TypeID: 1 gives the Discount resource text and any other
        /// value gives the Fee text.
        /// </summary>
        public string FeeType
        {
            get
            {
                return TypeID == 1 ? Properties.Resources.Discount : Properties.Resources.Fee;
            }
        }

        /// <summary>
        /// Lets a list or combo box without a template show the fee by name, including the
        /// placeholder's "-- Empty --" style text.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
