/*
 * Adds fee lines to a sale in two ways: the user presses one of four configurable fee buttons, or
 * every active fee flagged for automatic use in sales is applied. Each button finds its fee lazily
 * in the repository, by the ID in the button settings. An editable button first opens a selection
 * dialog seeded with that fee. Manual fees are priced from the current SaleItems and appended to
 * that collection. Automatic fees are built into the separate FeeItems list and taxed there, so
 * SaleItems must be assigned before either path runs.
 */
using DrabeNia.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Sales.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Services;

namespace DrabeNia.Modules.Sales.ViewModel
{
    public class CustomFeesViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// The constructor supplies these services: the repository backs fee lookups, the locator
        /// supplies the fee picker and the tax method, and the product collection maps a fee to its
        /// product.
        /// </summary>
        protected IRepository repository;
        protected ISettings settings;
        protected IViewModelLocator locator;
        protected DrabeNia.Modules.Products.IProductCollection _productsCollection;
        protected IDialogService dialogService;
        protected IMessageService messageService;

        public CustomFeesViewModel(ISettings settings, IRepository repository, IViewModelLocator locator, DrabeNia.Modules.Products.IProductCollection productsCollection, IDialogService dialogService, IMessageService messageService) : base()
        {
            this.settings = settings;
            this.repository = repository;
            this.locator = locator;
            this._productsCollection = productsCollection;
            this.dialogService = dialogService;
            this.messageService = messageService;

            // The button settings are read once here; the Fee getters and button commands use
            // CustomFeeSettings from then on.
            this.CustomFeeSettings = settings.CustomFeeButtonSettings;
        }

        public override string DialogTitle { get; set; }
        public DocumentType DocumentType { get; set; }
        public ICustomFeeButtonSettings CustomFeeSettings { get; set; }
        public ObservableCollection<SaleItemDisplayModel> SaleItems { get; set; }

        List<SaleItemDisplayModel> feeItems;
        /// <summary>
        /// Never returns null: a missing list, including one set to null, is replaced by a new
        /// empty list on first read.
        /// </summary>
        public List<SaleItemDisplayModel> FeeItems 
        { 
            get 
            {
                if(feeItems == null)
                    feeItems = new List<SaleItemDisplayModel>();
                return feeItems;
            }
            set
            {
                feeItems = value;
            }
        }

        /// <summary>
        /// A button is visible only when its Fee property finds a fee, so a button with no
        /// configured ID, or an ID missing from the repository, stays hidden.
        /// </summary>
        public bool CustomFeeButton1Visible { get { return Fee1 != null; } }
        public bool CustomFeeButton2Visible { get { return Fee2 != null; } }
        public bool CustomFeeButton3Visible { get { return Fee3 != null; } }
        public bool CustomFeeButton4Visible { get { return Fee4 != null; } }

        CustomFeeModel fee1;
        /// <summary>
        /// Looks the fee up by Button1FeeID on first read and caches it. A failed lookup leaves the
        /// field null, so the repository is queried again on each later read until a match turns
        /// up. Fee2 to Fee4 follow the same pattern.
        /// </summary>
        public CustomFeeModel Fee1
        {
            get
            {
                if (fee1 == null)
                {
                    if (CustomFeeSettings.Button1FeeID.HasValue)
                    {
                        fee1 = repository.CustomFeeRepository.Collection
                            .Where(s => s.Id == CustomFeeSettings.Button1FeeID.Value).FirstOrDefault();
                    }
                }
                return fee1;
            }
            set
            {
                fee1 = value;
            }
        }

        CustomFeeModel fee2;
        public CustomFeeModel Fee2
        {
            get
            {
                if (fee2 == null)
                {
                    if (CustomFeeSettings.Button2FeeID.HasValue)
                    {
                        fee2 = repository.CustomFeeRepository.Collection
                            .Where(s => s.Id == CustomFeeSettings.Button2FeeID.Value).FirstOrDefault();
                    }
                }
                return fee2;
            }
            set
            {
                fee2 = value;
            }
        }

        CustomFeeModel fee3;
        public CustomFeeModel Fee3
        {
            get
            {
                if (fee3 == null)
                {
                    if (CustomFeeSettings.Button3FeeID.HasValue)
                    {
                        fee3 = repository.CustomFeeRepository.Collection
                            .Where(s => s.Id == CustomFeeSettings.Button3FeeID.Value).FirstOrDefault();
                    }
                }
                return fee3;
            }
            set
            {
                fee3 = value;
            }
        }

        CustomFeeModel fee4;
        public CustomFeeModel Fee4
        {
            get
            {
                if (fee4 == null)
                {
                    if (CustomFeeSettings.Button4FeeID.HasValue)
                    {
                        fee4 = repository.CustomFeeRepository.Collection
                            .Where(s => s.Id == CustomFeeSettings.Button4FeeID.Value).FirstOrDefault();
                    }
                }
                return fee4;
            }
            set
            {
                fee4 = value;
            }
        }

        ICommand customFeeButton1Command;
        public ICommand CustomFeeButton1Command
        {
            get
            {
                return customFeeButton1Command ?? 
                    (customFeeButton1Command = new RelayCommand((param) =>
                    {

                        // For an editable button the user picks a fee in a dialog. The choice
                        // replaces fee1, so Fee1 reports it from then on, and cancelling returns
                        // null and adds nothing. A non-editable button adds the cached fee as it
                        // is.
                        if (CustomFeeSettings.Button1Editable)
                        {
                            fee1 = GetSelectedCustomFee(CustomFeeSettings.Button1FeeID.Value, param);
                            if (fee1 == null)
                                return;
                        }

                        AddFee(fee1);
                    }));
            }
        }

        ICommand customFeeButton2Command;
        /// <summary>
        /// Same flow as button 1, using the button 2 settings and the fee2 field; buttons 3 and 4
        /// repeat it with their own settings and fields.
        /// </summary>
        public ICommand CustomFeeButton2Command
        {
            get
            {
                return customFeeButton2Command ?? 
                    (customFeeButton2Command = new RelayCommand((param) =>
                    {
                        if (CustomFeeSettings.Button2Editable)
                        {
                            fee2 = GetSelectedCustomFee(CustomFeeSettings.Button2FeeID.Value, param);
                            if (fee2 == null)
                                return;
                        }       
                        AddFee(fee2);
                    }));
            }
        }

        ICommand customFeeButton3Command;
        public ICommand CustomFeeButton3Command
        {
            get
            {
                return customFeeButton3Command ??
                    (customFeeButton3Command = new RelayCommand((param) =>
                    {
                        if (CustomFeeSettings.Button3Editable)
                        {
                            fee3 = GetSelectedCustomFee(CustomFeeSettings.Button3FeeID.Value, param);
                            if (fee3 == null)
                                return;
                        }
                        AddFee(fee3);
                    }));
            }
        }

        ICommand customFeeButton4Command;
        public ICommand CustomFeeButton4Command
        {
            get
            {
                return customFeeButton4Command ?? 
                    (customFeeButton4Command = new RelayCommand((param) =>
                    {
                        if (CustomFeeSettings.Button4Editable)
                        {
                            fee4 = GetSelectedCustomFee(CustomFeeSettings.Button4FeeID.Value, param);
                            if (fee4 == null)
                                return;
                        }
                        AddFee(fee4);
                    }));
            }
        }

        /// <summary>
        /// Builds a one-unit sale line for the fee, priced at unitPrice and tied to the fee's
        /// product. Cost holds the price only for Include placement and is null for every other
        /// placement.
        /// </summary>
        private SaleItemDisplayModel GetFeeItem(CustomFeeModel fee, decimal unitPrice)
        {
            SaleItemDisplayModel result = new SaleItemDisplayModel
            {
                DocumentType = this.DocumentType,
                MessageService = messageService,
                Settings = settings,
                Product = _productsCollection.GetFeeProduct(fee.ProductId),
                Quantity = 1M,
                ProductName = fee.Name,
                UnitPrice = unitPrice,
                Placement = (FeePlacementType)fee.PlacementId,
                Cost = fee.PlacementId == (int)FeePlacementType.Include ? (decimal?)unitPrice : null
            };

            return result;
        }

        /// <summary>
        /// Rounds to the number of decimals written after the first character of the configured
        /// number format. For N2 that is 2, so 10% of 55.55 is 5.555, which Math.Round's default
        /// to-even rounding turns into 5.56. A format without an integer after its first character
        /// makes int.Parse throw.
        /// </summary>
        protected decimal GetPercentageAmountOfTheTotal(decimal percentage, decimal amount)
        {
            return Math.Round((percentage / 100m) * amount, int.Parse(settings.Configuration.NumberFormat.Substring(1)));
        }

        protected virtual void AddFee(CustomFeeModel fee)
        {
            SaleItemDisplayModel item = null;
            decimal unitPrice = 0m;

            // Percentage fees are taken from the sum of SubTotal or Total over the lines already
            // in SaleItems, including fee lines this method added earlier. Any other type uses the
            // fee value as a fixed price. For example, a 5% of subtotal fee on lines with
            // subtotals 40 and 60 gives 5.00.
            if (fee.TypeId == (int)FeeType.PercentageOfTheSubtotal)
                unitPrice = GetPercentageAmountOfTheTotal(fee.Value, SaleItems.Sum(s => s.SubTotal));
            else if (fee.TypeId == (int)FeeType.PercentageOfTheTotal)
                unitPrice = GetPercentageAmountOfTheTotal(fee.Value, SaleItems.Sum(s => s.Total));
            else
                unitPrice = fee.Value;

            item = GetFeeItem(fee, unitPrice);

            SaleItems.Add(item);
            item?.ItemChanged(item);
        }

        /// <summary>
        /// Opens the fee picker, preselecting feeId when that ID is among its fees. The window
        /// argument is the command parameter, passed on to the dialog service. Returns the user's
        /// selection only when the dialog result is true, and null otherwise.
        /// </summary>
        private CustomFeeModel GetSelectedCustomFee(int feeId, object window)
        {
            var vm = locator.Get<CustomFeeAddViewModel>();
            var fee = vm.Fees.Where(s => s.Id == feeId).FirstOrDefault();
            if (fee != null)
            {
                vm.SelectedFee = fee;
            }

            if (dialogService.ShowDialog(vm, window, ResizeMode.NoResize).Value)
            {
                return vm.SelectedFee;
            }

            return null;
        }

        public virtual void AddFeeAppliedAutomatically()
        {
            // Ordering by TypeId groups fees by kind, and because OrderBy is stable, fees of one
            // kind keep their repository order.
            var fees = repository.CustomFeeRepository.Collection
                .Where(s => s.IsActive && s.ApplyAuto && s.ApplyInSales)
                .OrderBy(s => s.TypeId);
            foreach (var fee in fees)
            {
                SaleItemDisplayModel item = null;

                // The percentage base adds FeeItems to SaleItems, so each automatic percentage fee
                // also counts the automatic fee lines built before it in this loop. With a sale
                // subtotal of 100 and an earlier fee line of subtotal 10, a 5% fee is taken from
                // 110 and gives 5.50.
                if (fee.TypeId == (int)FeeType.PercentageOfTheSubtotal)
                    item = GetFeeItem(fee, GetPercentageAmountOfTheTotal(fee.Value, SaleItems.Concat(FeeItems).Sum(s => s.SubTotal)));
                else if (fee.TypeId == (int)FeeType.PercentageOfTheTotal)
                    item = GetFeeItem(fee, GetPercentageAmountOfTheTotal(fee.Value, SaleItems.Concat(FeeItems).Sum(s => s.Total)));
                else
                    item = GetFeeItem(fee, fee.Value);

                FeeItems.Add(item);
                // The fee line is not in SaleItems, so it gets its taxes and totals here.
                locator.Get<ITaxMethod>().CalculateTaxes(item);
            }
        }

        /// <summary>
        /// Clearing first means repeated calls rebuild the automatic fees from the current
        /// SaleItems instead of appending a second set.
        /// </summary>
        public virtual void RefreshAuotFees()
        {
            FeeItems.Clear();

            AddFeeAppliedAutomatically();
        }
    }
}
