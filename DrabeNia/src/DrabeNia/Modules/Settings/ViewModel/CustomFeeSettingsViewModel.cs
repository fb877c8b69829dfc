/*
 * Edits the custom fee list and the settings of three fee buttons. The constructor copies every
 * stored fee into Fees and puts a placeholder with ID -1 at index 0, then resolves each button's
 * saved fee ID to an entry in that list. Add stores a new fee product and fee at once. Remove
 * deletes them at once unless the product appears on a sale or purchase line. Edit applies its
 * changes only to the in-memory entry and flags it; Save writes the flagged fees and copies the
 * button fields back into the settings object. The commands read SelectedItem, and Edit and Remove
 * are disabled for the placeholder.
 */
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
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
    public class CustomFeeSettingsViewModel : BaseDialogViewModel, ISettingsSave
    {
        #region Fields

        private IConfigurationSettings settings;
        private IRepository _repository;
        private IDialogService dialogService;
        private IViewModelLocator locator;
        private IMessageService messageService;
        private IProductCollection _productsCollection;
        private IMapper _mapper;

        /// <summary>
        /// These hold references into Fees itself, so a button's selection and the list entry it
        /// shows are the same object.
        /// </summary>
        private CustomFeeDisplayModel button1SelectedFee;
        private CustomFeeDisplayModel button2SelectedFee;
        private CustomFeeDisplayModel button3SelectedFee;

        #endregion Fields

        #region Constructors

        public CustomFeeSettingsViewModel(IViewModelLocator locator,
                                          IConfigurationSettings settings,
                                          IRepository repository,
                                          IDialogService dialogService,
                                          IMessageService messageService,
                                          IProductCollection productsCollection,
                                          IMapper mapper)
        {
            this.locator = locator;
            _repository = repository;
            this.settings = settings;
            this.dialogService = dialogService;
            this.messageService = messageService;
            this._productsCollection = productsCollection;
            _mapper = mapper;

            // Built from the repository only once, here; later changes reach it only through the
            // Add and Remove commands.
            Fees = new ObservableCollection<CustomFeeDisplayModel>();

            foreach (CustomFeeModel fee in _repository.CustomFeeRepository.Collection)
            {
                Fees.Add(new CustomFeeDisplayModel
                {
                    ID = fee.Id,
                    ProductID = fee.ProductId,
                    Name = fee.Name,
                    Type = (FeeType)fee.TypeId,
                    Placement = (FeePlacementType)fee.PlacementId,
                    Value = fee.Value,
                    ApplyAuto = fee.ApplyAuto,
                    IsActive = fee.IsActive,
                    ApplyInSalesModule = fee.ApplyInSales,
                    ApplyInPurchaseModule = fee.ApplyInPurchases,
                    IsModelChanged = false
                });
            }

            // The placeholder lets a button be set to no fee. Its ID of -1 is skipped by Edit,
            // Remove and Save and is stored as null.
            Fees.Insert(0, new CustomFeeDisplayModel { ID = -1, Name = "-- " + Resources.Empty + " --" });
            SetButtonSettings();
        }

        /// <summary>
        /// Runs once from the constructor after Fees is filled, because the button lookups search
        /// that list.
        /// </summary>
        private void SetButtonSettings()
        {
            // Creates default button settings on first use so the reads below and the writes in
            // Save never hit null.
            if (settings.CustomFeeButtonSettings == null)
            {
                settings.CustomFeeButtonSettings = new CustomFeeButtonSettings();
            }

            CustomFeeButton1Name = settings.CustomFeeButtonSettings.CustomFeeButton1Name;
            CustomFeeButton2Name = settings.CustomFeeButtonSettings.CustomFeeButton2Name;
            CustomFeeButton3Name = settings.CustomFeeButtonSettings.CustomFeeButton3Name;
            Button1Editable = settings.CustomFeeButtonSettings.Button1Editable;
            Button2Editable = settings.CustomFeeButtonSettings.Button2Editable;
            Button3Editable = settings.CustomFeeButtonSettings.Button3Editable;

            // assign button selected fees
            if (settings.CustomFeeButtonSettings.Button1FeeID.HasValue)
            {
                // FirstOrDefault leaves the button at null if its saved fee was removed. For
                // example, a saved Button1FeeID of 7 with no fee 7 in Fees gives no selection.
                // Save then stores null for that button.
                button1SelectedFee = Fees.Where(s => s.ID == settings.CustomFeeButtonSettings.Button1FeeID.GetValueOrDefault())
                                                           .FirstOrDefault();
            }
            if (settings.CustomFeeButtonSettings.Button2FeeID.HasValue)
            {
                button2SelectedFee = Fees.Where(s => s.ID == settings.CustomFeeButtonSettings.Button2FeeID.GetValueOrDefault())
                                                           .FirstOrDefault();
            }
            if (settings.CustomFeeButtonSettings.Button3FeeID.HasValue)
            {
                button3SelectedFee = Fees.Where(s => s.ID == settings.CustomFeeButtonSettings.Button3FeeID.GetValueOrDefault())
                                                           .FirstOrDefault();
            }
        }

        #endregion Constructors

        #region Properties

        public override string DialogTitle { get; set; }

        public ObservableCollection<CustomFeeDisplayModel> Fees { get; set; }

        public CustomFeeDisplayModel SelectedItem { get; set; }

        public CustomFeeDisplayModel Button1SelectedFee
        {
            get { return button1SelectedFee; }
            set { button1SelectedFee = value; }
        }

        public CustomFeeDisplayModel Button2SelectedFee
        {
            get { return button2SelectedFee; }
            set { button2SelectedFee = value; }
        }

        public CustomFeeDisplayModel Button3SelectedFee
        {
            get { return button3SelectedFee; }
            set { button3SelectedFee = value; }
        }

        public string CustomFeeButton1Name { get; set; }
        public string CustomFeeButton2Name { get; set; }
        public string CustomFeeButton3Name { get; set; }

        public bool Button1Editable { get; set; }
        public bool Button2Editable { get; set; }
        public bool Button3Editable { get; set; }

        #endregion Properties

        #region Commands

        private ICommand addCommand;

        public ICommand AddCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding shares one
                // instance.
                return addCommand ?? (addCommand = new RelayCommand(param =>
                {
                    var feeViewModel = locator.Get<CustomFeeEditViewModel>();
                    var result = dialogService.ShowDialog(feeViewModel, param, ResizeMode.NoResize).GetValueOrDefault();

                    if (result)
                    {
                        // Each fee is backed by its own product record with fixed type and tax
                        // rate IDs; the dialog's SetAsDiscount flag is kept in the product's
                        // StockControl field.
                        var product = new ProductModel() { Name = feeViewModel.Name, TypeId = 3, TaxRateId = 1, TaxRate2Id = 1, TaxRate3Id = 1, StockControl = feeViewModel.SetAsDiscount };
                        _repository.ProductRepository.Add(product);
                        // The product is saved before the fee is built because the fee's ProductId
                        // is read from product after this call.
                        _repository.ProductRepository.SaveChanges();

                        // Keeps the shared product list in step with the repository without
                        // reloading it.
                        _productsCollection.Products.Add(_mapper.Map<ProductDisplayModel>(product));

                        var viewModel = new CustomFeeModel()
                        {
                            ProductId = product.Id,
                            Name = feeViewModel.Name,
                            TypeId = (int)feeViewModel.SelectedType.Type,
                            PlacementId = (int)feeViewModel.SelectedPlacement.Type,
                            Value = feeViewModel.Value,
                            ApplyAuto = feeViewModel.ApplyAuto,
                            ApplyInSales = feeViewModel.ApplyInSalesModule,
                            ApplyInPurchases = feeViewModel.ApplyInPurchaseModule,
                            IsActive = true
                        };

                        _repository.CustomFeeRepository.Add(viewModel);
                        _repository.CustomFeeRepository.SaveChanges();

                        // The new list entry is built from the dialog values and the saved fee's
                        // Id. IsModelChanged is false because the record was just saved, so Save
                        // will not write it again.
                        var feeDisplayModel = new CustomFeeDisplayModel()
                        {
                            ID = viewModel.Id,
                            ProductID = product.Id,
                            Name = feeViewModel.Name,
                            Type = feeViewModel.SelectedType.Type,
                            Placement = feeViewModel.SelectedPlacement.Type,
                            Value = feeViewModel.Value,
                            ApplyAuto = feeViewModel.ApplyAuto,
                            IsActive = true,
                            ApplyInSalesModule = feeViewModel.ApplyInSalesModule,
                            ApplyInPurchaseModule = feeViewModel.ApplyInPurchaseModule,
                            IsModelChanged = false
                        };

                        Fees.Add(feeDisplayModel);
                    }
                }));
            }
        }

        private ICommand editCommand;

        public ICommand EditCommand
        {
            get
            {
                return editCommand ?? (editCommand = new RelayCommand(param =>
                {
                    var feeViewModel = locator.Get<CustomFeeEditViewModel>();
                    // The fee's product is loaded so the dialog can show its SetAsDiscount state,
                    // which lives on the product rather than on the fee.
                    var product = _repository.ProductRepository.Collection.Where(x => x.Id == this.SelectedItem.ProductID).First();

                    feeViewModel.SetAsDiscount = product.StockControl.GetValueOrDefault();
                    feeViewModel.Name = this.SelectedItem.Name;
                    feeViewModel.Value = this.SelectedItem.Value;
                    feeViewModel.SelectedType = feeViewModel.FeeTypes.Where(s => s.Type == this.SelectedItem.Type).First();
                    feeViewModel.SelectedPlacement = feeViewModel.Placements.Where(s => s.Type == this.SelectedItem.Placement).First();
                    feeViewModel.ApplyAuto = this.SelectedItem.ApplyAuto;
                    feeViewModel.ApplyInSalesModule = this.SelectedItem.ApplyInSalesModule;
                    feeViewModel.ApplyInPurchaseModule = this.SelectedItem.ApplyInPurchaseModule;

                    var result = dialogService.ShowDialog(feeViewModel, param, ResizeMode.NoResize).GetValueOrDefault();

                    if (result)
                    {
                        // The product is written only when the flag changed, and it is written at
                        // once, not through Save. The matching entry in the shared product list
                        // gets the same value.
                        if (product.StockControl != feeViewModel.SetAsDiscount)
                        {
                            product.StockControl = feeViewModel.SetAsDiscount;

                            _repository.ProductRepository.Update(product);
                            _repository.ProductRepository.SaveChanges();

                            _productsCollection.Products
                                .Where(s => s.Id == product.Id).First().StockControl = product.StockControl;
                        }

                        // Fee fields change only on the list entry here. IsModelChanged marks it
                        // for Save, which writes it to the repository; until then the stored fee
                        // keeps its old values.
                        this.SelectedItem.Name = feeViewModel.Name;
                        this.SelectedItem.Value = feeViewModel.Value;
                        this.SelectedItem.Type = feeViewModel.SelectedType.Type;
                        this.SelectedItem.Placement = feeViewModel.SelectedPlacement.Type;
                        this.SelectedItem.ApplyAuto = feeViewModel.ApplyAuto;
                        this.SelectedItem.ApplyInSalesModule = feeViewModel.ApplyInSalesModule;
                        this.SelectedItem.ApplyInPurchaseModule = feeViewModel.ApplyInPurchaseModule;
                        this.SelectedItem.IsModelChanged = true;
                    }
                },
                canExecute => SelectedItem != null && SelectedItem.ID != -1));
            }
        }

        private ICommand removeCommand;

        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new RelayCommand(param =>
                {
                    if (messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_remove_selected_fee))
                    {
                        var product = _repository.ProductRepository.Collection.Where(s => s.Id == SelectedItem.ProductID).First();
                        // A fee product that appears on any sale or purchase line cannot be
                        // deleted. The check runs before anything is changed, so a refusal leaves
                        // the repository and the lists as they were.
                        var saleDetails = _repository.SaleDetailRepository.Collection.Where(s => s.ProductId == product.Id);
                        var purchaseDetails = _repository.PurchaseDetailRepository.Collection.Where(s => s.ProductId == product.Id);

                        if (saleDetails.Any() || purchaseDetails.Any())
                        {
                            messageService.ShowStopMessage(MessageResources.This_fee_is_in_use_by_one_or_more_invoices_and_so_cannot_be_deleted);
                            return;
                        }

                        // The product goes first, then the fee. The fee is deleted through a new
                        // model that carries only its Id, without loading the stored record.
                        _repository.ProductRepository.Delete(product);
                        _repository.ProductRepository.SaveChanges();
                        _productsCollection.Products.Remove(_productsCollection.GetFeeProduct(product.Id));

                        // ID.Value cannot fail here: the command runs only when ID is not -1, and
                        // every entry apart from the placeholder gets its ID from a stored fee.
                        _repository.CustomFeeRepository.Delete(new CustomFeeModel { Id = this.SelectedItem.ID.Value });
                        _repository.CustomFeeRepository.SaveChanges();

                        Fees.Remove(this.SelectedItem);
                    }
                },
                canExecute => SelectedItem != null && SelectedItem.ID != -1));
            }
        }

        #endregion Commands

        #region Methods
        /// <summary>
        /// Entry point for the settings dialog's save: it writes the edited fees, copies the button
        /// fields back into the shared settings object and then saves the fee repository.
        /// </summary>
        public void Save()
        {
            // The placeholder is excluded, and entries added by AddCommand start unflagged because
            // they were saved when created.
            foreach (var model in Fees.Where(s => s.ID != -1 && s.IsModelChanged))
            {
                this.Update(model, save: true);
            }

            // save button settings
            settings.CustomFeeButtonSettings.CustomFeeButton1Name = CustomFeeButton1Name;
            settings.CustomFeeButtonSettings.CustomFeeButton2Name = CustomFeeButton2Name;
            settings.CustomFeeButtonSettings.CustomFeeButton3Name = CustomFeeButton3Name;

            settings.CustomFeeButtonSettings.Button1Editable = Button1Editable;
            settings.CustomFeeButtonSettings.Button2Editable = Button2Editable;
            settings.CustomFeeButtonSettings.Button3Editable = Button3Editable;
            
            // A button left on the placeholder or with no selection is stored as null. For
            // example, choosing "-- Empty --" (ID -1) for button 1 stores null, so
            // SetButtonSettings will leave it unselected.
            settings.CustomFeeButtonSettings.Button1FeeID = (Button1SelectedFee == null || Button1SelectedFee.ID==-1) ?
                (int?)null : Button1SelectedFee.ID;
            settings.CustomFeeButtonSettings.Button2FeeID = (Button2SelectedFee == null || Button2SelectedFee.ID == -1) ?
                (int?)null : Button2SelectedFee.ID;
            settings.CustomFeeButtonSettings.Button3FeeID = (Button3SelectedFee == null || Button3SelectedFee.ID == -1) ?
                (int?)null : Button3SelectedFee.ID;
            _repository.CustomFeeRepository.SaveChanges();
        }
        
        /// <summary>
        /// Builds a new CustomFeeModel from the list entry, reversing the constructor's enum casts,
        /// and passes it to the repository's Update and SaveChanges, so each flagged fee is saved
        /// on its own.
        /// </summary>
        private void Update(CustomFeeDisplayModel viewModel, bool save = false)
        {
            var fee = new CustomFeeModel
                    {
                        Id = viewModel.ID.GetValueOrDefault(),
                        ProductId = viewModel.ProductID,
                        Name = viewModel.Name,
                        TypeId = (int)viewModel.Type,
                        PlacementId = (int)viewModel.Placement,
                        Value = viewModel.Value,
                        ApplyAuto = viewModel.ApplyAuto,
                        IsActive = viewModel.IsActive,
                        ApplyInSales = viewModel.ApplyInSalesModule,
                        ApplyInPurchases = viewModel.ApplyInPurchaseModule
                    };
            _repository.CustomFeeRepository.Update(fee);
            _repository.CustomFeeRepository.SaveChanges();
        }
        #endregion Methods
    }
}
