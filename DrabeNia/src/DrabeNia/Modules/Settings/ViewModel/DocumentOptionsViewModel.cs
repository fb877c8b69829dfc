/*
 * Backs a settings screen with one bool property for each document display option: which header
 * details, table columns and summary lines appear. Each property caches its value in a nullable
 * field and loads it from documentOptions on first read. Most setters raise PropertyChanged for
 * bound views. Edits stay in the fields until Save copies every property into documentOptions.
 * That call also loads any option never read, so untouched options are written back with their
 * loaded values.
 */
using DrabeNia.Core;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class DocumentOptionsViewModel : BaseViewModel, ISettingsSave
    {
        /// <summary>
        /// Nothing in this class assigns this field. It must be set before any getter or Save runs,
        /// because the first read of an unloaded property dereferences it.
        /// </summary>
        protected IDocumentOptions documentOptions;

        /// <summary>
        /// Each nullable field uses null to mean "not loaded yet". Once a getter loads it or a
        /// setter writes it, it keeps that value, and documentOptions is not read again for that
        /// option.
        /// </summary>
        private bool? displayTaxTotal;

        /// <summary>
        /// Public, so outside code can write it without raising PropertyChanged. Setting it back to
        /// null makes the next DisplayDueDate read reload from documentOptions.
        /// </summary>
        public bool? displayDueDate;

        private bool? deliveryAddress;

        private bool? showBillingAddressOnTheRight;

        private bool? displayProductDescription;

        private bool? showTotalDue;

        private bool? showCompanyDetails;

        private bool? showRowNumberColumn;

        private bool? showQuantityColumn;

        private bool? showCodeColumn;

        private bool? showUnitsColumn;

        private bool? showUnitPriceColumn;

        /// <summary>
        /// Public like displayDueDate; the same reload-on-null behaviour applies to this field and
        /// to showTaxAmountColumn.
        /// </summary>
        public bool? showDiscountColumn;

        public bool? showTaxAmountColumn;

        private bool? showTaxRateColumn;

        private bool? showTaxAmount2Column;

        private bool? showTaxRate2Column;

        private bool? showTaxAmount3Column;

        private bool? showTaxRate3Column;

        /// <summary>
        /// Backs ShowSubtotalColumn despite the extra "s" in its name.
        /// </summary>
        private bool? showsSubtotalColumn;

        private bool? showTotalColumn;

        private bool? displayPaymentMethod;

        private bool? showCurrencyName;
        private bool? showSubtotal;
        /// <summary>
        /// Backs the ShowTotal property.
        /// </summary>
        private bool? showTotalAmount;
        private bool? showPaid;
        private bool? showBalanceDue;

        private bool? showCurrencyInSummary;

        private bool? showSalesman;

        /// <summary>
        /// Does no setup; documentOptions is still null here.
        /// </summary>
        public DocumentOptionsViewModel()
        {
        }

        /// <summary>
        /// Worked case: on the first read displayTaxTotal is null, so it is loaded from
        /// documentOptions.ShowTaxTotal, for example true. Later reads return true without touching
        /// documentOptions.
        /// </summary>
        public bool DisplayTaxTotal
        {
            get
            {
                if (!displayTaxTotal.HasValue)
                {
                    displayTaxTotal = documentOptions.ShowTaxTotal;
                }
                return displayTaxTotal.Value;
            }
            // Changes only the cached field; documentOptions keeps its old value until Save copies
            // this property.
            set
            {
                displayTaxTotal = value;
                OnPropertyChanged("DisplayTaxTotal");
            }
        }

        public bool DisplayDueDate
        {
            get
            {
                if (!displayDueDate.HasValue)
                {
                    displayDueDate = documentOptions.ShowDueDate;
                }
                return displayDueDate.Value;
            }
            set
            {
                displayDueDate = value;
                OnPropertyChanged("DisplayDueDate");
            }
        }

        /// <summary>
        /// Loads from and saves to documentOptions.ShowShipingAddress through the field
        /// deliveryAddress.
        /// </summary>
        public bool ShowDeliveryAddress
        {
            get
            {
                if (!deliveryAddress.HasValue)
                {
                    deliveryAddress = documentOptions.ShowShipingAddress;
                }
                return deliveryAddress.Value;
            }
            set
            {
                deliveryAddress = value;
                OnPropertyChanged("ShowDeliveryAddress");
            }
        }

        public bool ShowBillingAddressOnTheRight
        {
            get
            {
                if(!showBillingAddressOnTheRight.HasValue)
                {
                    showBillingAddressOnTheRight = documentOptions.ShowBillingAddressOnTheRight;
                }
                return showBillingAddressOnTheRight.Value;
            }
            set 
            {
                showBillingAddressOnTheRight = value;
                OnPropertyChanged("ShowBillingAddressOnTheRight");
            }
        }

        /// <summary>
        /// The property name and the string passed to OnPropertyChanged both use the spelling
        /// "Desription". Every notifying setter passes its own property name, and the two must stay
        /// identical for listeners to match them.
        /// </summary>
        public bool DisplayProductDesription
        {
            get
            {
                if (!displayProductDescription.HasValue)
                {
                    displayProductDescription = documentOptions.ShowProductDesription;
                }
                return displayProductDescription.Value;
            }
            set
            {
                displayProductDescription = value;
                OnPropertyChanged("DisplayProductDesription");
            }
        }

        public bool ShowTotalDue
        {
            get
            {
                if (!showTotalDue.HasValue)
                {
                    showTotalDue = documentOptions.ShowTotalDue;
                }
                return showTotalDue.Value;
            }
            set
            {
                showTotalDue = value;
                OnPropertyChanged("ShowTotalDue");
            }
        }

        /// <summary>
        /// Its setter raises no PropertyChanged event, so listeners are not notified when it
        /// changes.
        /// </summary>
        public bool ShowCompanyDetails
        {
            get
            {
                if(!showCompanyDetails.HasValue)
                {
                    showCompanyDetails = documentOptions.ShowCompanyDetails;
                }
                return showCompanyDetails.Value;
            }
            set
            {
                showCompanyDetails = value;
            }
        }

        /// <summary>
        /// This setter, and those of ShowQuantityColumn and ShowCodeColumn below, also raise no
        /// PropertyChanged.
        /// </summary>
        public bool ShowRowNumberColumn
        {
            get
            {
                if (!showRowNumberColumn.HasValue)
                {
                    showRowNumberColumn = documentOptions.ShowRowNumberColumn;
                }
                return showRowNumberColumn.Value;
            }
            set
            {
                showRowNumberColumn = value;
            }
        }

        public bool ShowQuantityColumn
        {
            get
            {
                if (!showQuantityColumn.HasValue)
                {
                    showQuantityColumn = documentOptions.ShowQuantityColumn;
                }
                return showQuantityColumn.Value;
            }
            set
            {
                showQuantityColumn = value;
            }
        }

        public bool ShowCodeColumn
        {
            get
            {
                if (!showCodeColumn.HasValue)
                {
                    showCodeColumn = documentOptions.ShowCodeColumn;
                }
                return showCodeColumn.Value;
            }
            set
            {
                showCodeColumn = value;
            }
        }

        public bool ShowUnitsColumn
        {
            get
            {
                if (!showUnitsColumn.HasValue)
                {
                    showUnitsColumn = documentOptions.ShowUnitsColumn;
                }
                return showUnitsColumn.Value;
            }
            set
            {
                showUnitsColumn = value;
                OnPropertyChanged("ShowUnitsColumn");
            }
        }

        public bool ShowUnitPriceColumn
        {
            get
            {
                if (!showUnitPriceColumn.HasValue)
                {
                    showUnitPriceColumn = documentOptions.ShowUnitPriceColumn;
                }
                return showUnitPriceColumn.Value;
            }
            set
            {
                showUnitPriceColumn = value;
                OnPropertyChanged("ShowUnitPriceColumn");
            }
        }

        /// <summary>
        /// Its backing field is public, so the value can also change without this setter and
        /// without a notification.
        /// </summary>
        public bool ShowDiscountColumn
        {
            get
            {
                if (!showDiscountColumn.HasValue)
                {
                    showDiscountColumn = documentOptions.ShowDiscountColumn;
                }
                return showDiscountColumn.Value;
            }
            set
            {
                showDiscountColumn = value;
                OnPropertyChanged("ShowDiscountColumn");
            }
        }

        public bool ShowTaxAmountColumn
        {
            get
            {
                if (!showTaxAmountColumn.HasValue)
                {
                    showTaxAmountColumn = documentOptions.ShowTaxAmountColumn;
                }
                return showTaxAmountColumn.Value;
            }
            set
            {
                showTaxAmountColumn = value;
                OnPropertyChanged("ShowTaxAmountColumn");
            }
        }

        public bool ShowTaxRateColumn
        {
            get
            {
                if (!showTaxRateColumn.HasValue)
                {
                    showTaxRateColumn = documentOptions.ShowTaxRateColumn;
                }
                return showTaxRateColumn.Value;
            }
            set
            {
                showTaxRateColumn = value;
                OnPropertyChanged("ShowTaxRateColumn");
            }
        }

        /// <summary>
        /// Maps to documentOptions.ShowTax2AmountColumn, with "2" placed differently in the name.
        /// This property and the other second- and third-tax column setters raise no
        /// PropertyChanged.
        /// </summary>
        public bool ShowTaxAmount2Column
        {
            get
            {
                if (!showTaxAmount2Column.HasValue)
                {
                    showTaxAmount2Column = documentOptions.ShowTax2AmountColumn;
                }
                return showTaxAmount2Column.Value;
            }
            set
            {
                showTaxAmount2Column = value;
            }
        }

        public bool ShowTaxRate2Column
        {
            get
            {
                if (!showTaxRate2Column.HasValue)
                {
                    showTaxRate2Column = documentOptions.ShowTaxRate2Column;
                }
                return showTaxRate2Column.Value;
            }
            set
            {
                showTaxRate2Column = value;
            }
        }

        /// <summary>
        /// Maps to documentOptions.ShowTax3AmountColumn.
        /// </summary>
        public bool ShowTaxAmount3Column
        {
            get
            {
                if (!showTaxAmount3Column.HasValue)
                {
                    showTaxAmount3Column = documentOptions.ShowTax3AmountColumn;
                }
                return showTaxAmount3Column.Value;
            }
            set
            {
                showTaxAmount3Column = value;
            }
        }

        public bool ShowTaxRate3Column
        {
            get
            {
                if (!showTaxRate3Column.HasValue)
                {
                    showTaxRate3Column = documentOptions.ShowTaxRate3Column;
                }
                return showTaxRate3Column.Value;
            }
            set
            {
                showTaxRate3Column = value;
            }
        }

        /// <summary>
        /// Reads and writes the field showsSubtotalColumn.
        /// </summary>
        public bool ShowSubtotalColumn
        {
            get
            {
                if (!showsSubtotalColumn.HasValue)
                {
                    showsSubtotalColumn = documentOptions.ShowSubtotalColumn;
                }
                return showsSubtotalColumn.Value;
            }
            set
            {
                showsSubtotalColumn = value;
                OnPropertyChanged("ShowSubtotalColumn");
            }
        }

        public bool ShowTotalColumn
        {
            get
            {
                if (!showTotalColumn.HasValue)
                {
                    showTotalColumn = documentOptions.ShowTotalColumn;
                }
                return showTotalColumn.Value;
            }
            set
            {
                showTotalColumn = value;
                OnPropertyChanged("ShowTotalColumn");
            }
        }

        public bool DisplayPaymentMethod
        {
            get
            {
                if (!displayPaymentMethod.HasValue)
                {
                    displayPaymentMethod = documentOptions.ShowPaymentMethod;
                }
                return displayPaymentMethod.Value;
            }
            set
            {
                displayPaymentMethod = value;
                OnPropertyChanged("DisplayPaymentMethod");
            }
        }

        public bool ShowCurrencyName
        {
            get
            {
                if (!showCurrencyName.HasValue)
                {
                    showCurrencyName = documentOptions.ShowCurrencyName;
                }
                return showCurrencyName.Value;
            }
            set
            {
                showCurrencyName = value;
                OnPropertyChanged("ShowCurrencyName");
            }
        }

        public bool ShowSubtotal
        {
            get
            {
                if (!showSubtotal.HasValue)
                {
                    showSubtotal = documentOptions.ShowSubtotal;
                }
                return showSubtotal.Value;
            }
            set
            {
                showSubtotal = value;
                OnPropertyChanged("ShowSubtotal");
            }
        }

        /// <summary>
        /// Cached in showTotalAmount and mapped to documentOptions.ShowTotal.
        /// </summary>
        public bool ShowTotal
        {
            get
            {
                if (!showTotalAmount.HasValue)
                {
                    showTotalAmount = documentOptions.ShowTotal;
                }
                return showTotalAmount.Value;
            }
            set
            {
                showTotalAmount = value;
                OnPropertyChanged("ShowTotal");
            }
        }

        public bool ShowPaid
        {
            get
            {
                if (!showPaid.HasValue)
                {
                    showPaid = documentOptions.ShowPaid;
                }
                return showPaid.Value;
            }
            set
            {
                showPaid = value;
                OnPropertyChanged("ShowPaid");
            }
        }

        public bool ShowBalanceDue
        {
            get
            {
                if (!showBalanceDue.HasValue)
                {
                    showBalanceDue = documentOptions.ShowBalanceDue;
                }
                return showBalanceDue.Value;
            }
            set
            {
                showBalanceDue = value;
                OnPropertyChanged("ShowBalanceDue");
            }
        }

        /// <summary>
        /// Maps to documentOptions.ShowCurrencySymbolInSummary.
        /// </summary>
        public bool ShowCurrencyInSummary
        {
            get
            {
                if (!showCurrencyInSummary.HasValue)
                {
                    showCurrencyInSummary = documentOptions.ShowCurrencySymbolInSummary;
                }
                return showCurrencyInSummary.Value;
            }
            set
            {
                showCurrencyInSummary = value;
                OnPropertyChanged("ShowCurrencyInSummary");
            }
        }

        public bool ShowSalesman
        {
            get
            {
                if (!showSalesman.HasValue)
                {
                    showSalesman = documentOptions.ShowSalesman;
                }
                return showSalesman.Value;
            }
            set
            {
                showSalesman = value;
                OnPropertyChanged("ShowSalesman");
            }
        }

        /// <summary>
        /// Writes all 29 properties into documentOptions. Because it reads them through their
        /// getters, any option not yet loaded is fetched and written back unchanged, and only
        /// options changed through setters or public fields end with new values. It only assigns,
        /// and it is virtual so derived classes can extend it.
        /// </summary>
        public virtual void Save()
        {
            // Worked case: if only ShowSalesman was set to false, every other getter loads its
            // current option here, and the assignments leave those options as they were.
            documentOptions.ShowCompanyDetails = ShowCompanyDetails;
            documentOptions.ShowShipingAddress = ShowDeliveryAddress;
            documentOptions.ShowBillingAddressOnTheRight = ShowBillingAddressOnTheRight;
            documentOptions.ShowDueDate = DisplayDueDate;
            documentOptions.ShowPaymentMethod = DisplayPaymentMethod;
            documentOptions.ShowSalesman = ShowSalesman;

            documentOptions.ShowRowNumberColumn = ShowRowNumberColumn;
            documentOptions.ShowQuantityColumn = ShowQuantityColumn;
            documentOptions.ShowCodeColumn = ShowCodeColumn;
            documentOptions.ShowUnitsColumn = ShowUnitsColumn;
            documentOptions.ShowUnitPriceColumn = ShowUnitPriceColumn;
            documentOptions.ShowDiscountColumn = ShowDiscountColumn;
            documentOptions.ShowTaxAmountColumn = ShowTaxAmountColumn;
            documentOptions.ShowTaxRateColumn = ShowTaxRateColumn;

            // The tax 2 and tax 3 assignments use the documentOptions names ShowTax2AmountColumn
            // and ShowTax3AmountColumn.
            documentOptions.ShowTax2AmountColumn = ShowTaxAmount2Column;
            documentOptions.ShowTaxRate2Column = ShowTaxRate2Column;

            documentOptions.ShowTax3AmountColumn = ShowTaxAmount3Column;
            documentOptions.ShowTaxRate3Column = ShowTaxRate3Column;
            documentOptions.ShowSubtotalColumn = ShowSubtotalColumn;
            documentOptions.ShowTotalColumn = ShowTotalColumn;

            documentOptions.ShowProductDesription = DisplayProductDesription;
            documentOptions.ShowTaxTotal = DisplayTaxTotal;

            documentOptions.ShowTotal = ShowTotal;
            documentOptions.ShowTotalDue = ShowTotalDue;

            documentOptions.ShowCurrencyName = ShowCurrencyName;
            documentOptions.ShowSubtotal = ShowSubtotal;
            documentOptions.ShowPaid = ShowPaid;
            documentOptions.ShowBalanceDue = ShowBalanceDue;
            // The last assignment maps ShowCurrencyInSummary onto
            // documentOptions.ShowCurrencySymbolInSummary.
            documentOptions.ShowCurrencySymbolInSummary = ShowCurrencyInSummary;
        }
    }
}
