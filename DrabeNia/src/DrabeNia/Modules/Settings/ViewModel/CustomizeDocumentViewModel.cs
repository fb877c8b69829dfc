/*
 * Holds an editable copy of the show and hide switches for the fields, columns and totals on a
 * printed document. Each property loads its value from the supplied ICustomizeDocument the first
 * time it is read and keeps later edits only in its own nullable field. Save copies every property
 * back to that same object, and the source object changes only then. Because Save reads through
 * the getters, a switch the view never read is loaded and written back unchanged. Save is virtual,
 * so derived view models can add further settings.
 */
using DrabeNia.Abstract;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class CustomizeDocumentViewModel
    {
        #region Fields
        /// <summary>
        /// Protected, so derived classes can read and write the same document settings that this
        /// class loads from and saves to.
        /// </summary>
        protected ICustomizeDocument customizeDocument;

        /// <summary>
        /// Each field is null until its property is first read, which marks it as not yet loaded
        /// from customizeDocument; after that, edits are kept here until Save.
        /// </summary>
        private bool? displayTaxTotal = null;
        /// <summary>
        /// Public, so outside code can set it directly; setting it back to null makes the next
        /// property read reload the value from customizeDocument.
        /// </summary>
        public bool? displayDueDate = null;
        private bool? deliveryAddress = null;
        private bool? showBillingAddressOnTheRight = null;
        private bool? displayProductDescription = null;
        private bool? showTotalDue = null;
        private bool? showCompanyDetails = null;
        private bool? showRowNumberColumn = null;
        private bool? showQuantityColumn = null;
        private bool? showCodeColumn = null;
        private bool? showUnitsColumn = null;
        private bool? showUnitPriceColumn = null;
        /// <summary>
        /// These two fields are public as well and follow the same null-means-reload rule.
        /// </summary>
        public bool? showDiscountColumn = null;
        public bool? showTaxAmountColumn = null;
        private bool? showTaxRateColumn = null;
        private bool? showTaxAmount2Column = null;
        private bool? showTaxRate2Column = null;
        private bool? showTaxAmount3Column = null;
        private bool? showTaxRate3Column = null;
        private bool? showsSubtotalColumn = null;
        private bool? showTotalColumn = null;
        private bool? displayPaymentMethod = null;
        private bool? showSubtotal = null;
        private bool? showTotalAmount = null;
        private bool? showPaid = null;
        private bool? showBalanceDue = null;
        private bool? showCurrencyInSummary = null;
        private bool? showSalesman = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the reference; no value is read until a property getter runs.
        /// </summary>
        public CustomizeDocumentViewModel(ICustomizeDocument customizeDocument)
        {
            this.customizeDocument = customizeDocument;
        }
        #endregion

        #region Properties
        public bool DisplayTaxTotal
        {
            get
            {
                // First read copies the source value; later reads return the cached or edited
                // value even if customizeDocument changes meanwhile.
                if (!displayTaxTotal.HasValue)
                {
                    displayTaxTotal = customizeDocument.ShowTaxTotal;
                }

                return displayTaxTotal.Value;
            }
            // Stores the edit only; nothing is written to customizeDocument until Save.
            set
            {
                displayTaxTotal = value;
            }
        }

        public bool DisplayDueDate
        {
            get
            {
                if (!displayDueDate.HasValue)
                {
                    displayDueDate = customizeDocument.ShowDueDate;
                }

                return displayDueDate.Value;
            }
            set
            {
                displayDueDate = value;
            }
        }

        public bool ShowDeliveryAddress
        {
            get
            {
                // Backed by the field deliveryAddress and loaded from the source's
                // ShowShipingAddress.
                if (!deliveryAddress.HasValue)
                {
                    deliveryAddress = customizeDocument.ShowShipingAddress;
                }

                return deliveryAddress.Value;
            }
            set
            {
                deliveryAddress = value;
            }
        }

        public bool ShowBillingAddressOnTheRight
        {
            get
            {
                if (!showBillingAddressOnTheRight.HasValue)
                {
                    showBillingAddressOnTheRight = customizeDocument.ShowBillingAddressOnTheRight;
                }

                return showBillingAddressOnTheRight.Value;
            }
            set
            {
                showBillingAddressOnTheRight = value;
            }
        }

        /// <summary>
        /// The property name is spelled DisplayProductDesription, and Save writes it back to
        /// ShowProductDesription.
        /// </summary>
        public bool DisplayProductDesription
        {
            get
            {
                if (!displayProductDescription.HasValue)
                {
                    displayProductDescription = customizeDocument.ShowProductDesription;
                }

                return displayProductDescription.Value;
            }
            set
            {
                displayProductDescription = value;
            }
        }

        public bool ShowTotalDue
        {
            get
            {
                if (!showTotalDue.HasValue)
                {
                    // Loaded and saved under the same name on both sides, like most of these
                    // switches.
                    showTotalDue = customizeDocument.ShowTotalDue;
                }

                return showTotalDue.Value;
            }
            set
            {
                showTotalDue = value;
            }
        }

        public bool ShowCompanyDetails
        {
            get
            {
                if (!showCompanyDetails.HasValue)
                {
                    showCompanyDetails = customizeDocument.ShowCompanyDetails;
                }

                return showCompanyDetails.Value;
            }
            set
            {
                showCompanyDetails = value;
            }
        }

        /// <summary>
        /// The column switches that follow all use the same lazy load and cached edit.
        /// </summary>
        public bool ShowRowNumberColumn
        {
            get
            {
                if (!showRowNumberColumn.HasValue)
                {
                    showRowNumberColumn = customizeDocument.ShowRowNumberColumn;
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
                    showQuantityColumn = customizeDocument.ShowQuantityColumn;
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
                    showCodeColumn = customizeDocument.ShowCodeColumn;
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
                    showUnitsColumn = customizeDocument.ShowUnitsColumn;
                }

                return showUnitsColumn.Value;
            }
            set
            {
                showUnitsColumn = value;
            }
        }

        public bool ShowUnitPriceColumn
        {
            get
            {
                if (!showUnitPriceColumn.HasValue)
                {
                    showUnitPriceColumn = customizeDocument.ShowUnitPriceColumn;
                }

                return showUnitPriceColumn.Value;
            }
            set
            {
                showUnitPriceColumn = value;
            }
        }

        public bool ShowDiscountColumn
        {
            get
            {
                if (!showDiscountColumn.HasValue)
                {
                    showDiscountColumn = customizeDocument.ShowDiscountColumn;
                }

                return showDiscountColumn.Value;
            }
            set
            {
                showDiscountColumn = value;
            }
        }

        public bool ShowTaxAmountColumn
        {
            get
            {
                if (!showTaxAmountColumn.HasValue)
                {
                    showTaxAmountColumn = customizeDocument.ShowTaxAmountColumn;
                }

                return showTaxAmountColumn.Value;
            }
            set
            {
                showTaxAmountColumn = value;
            }
        }

        public bool ShowTaxRateColumn
        {
            get
            {
                if (!showTaxRateColumn.HasValue)
                {
                    showTaxRateColumn = customizeDocument.ShowTaxRateColumn;
                }

                return showTaxRateColumn.Value;
            }
            set
            {
                showTaxRateColumn = value;
            }
        }

        public bool ShowTaxAmount2Column
        {
            get
            {
                // Loaded from ShowTax2AmountColumn, where the number comes before "Amount" in the
                // source's name but after it in this property's name.
                if (!showTaxAmount2Column.HasValue)
                {
                    showTaxAmount2Column = customizeDocument.ShowTax2AmountColumn;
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
                    showTaxRate2Column = customizeDocument.ShowTaxRate2Column;
                }

                return showTaxRate2Column.Value;
            }
            set
            {
                showTaxRate2Column = value;
            }
        }

        public bool ShowTaxAmount3Column
        {
            get
            {
                if (!showTaxAmount3Column.HasValue)
                {
                    // Loaded from ShowTax3AmountColumn, the third tax level, with the same name
                    // order as the second.
                    showTaxAmount3Column = customizeDocument.ShowTax3AmountColumn;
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
                    showTaxRate3Column = customizeDocument.ShowTaxRate3Column;
                }

                return showTaxRate3Column.Value;
            }
            set
            {
                showTaxRate3Column = value;
            }
        }

        public bool ShowSubtotalColumn
        {
            get
            {
                // Backed by the field showsSubtotalColumn.
                if (!showsSubtotalColumn.HasValue)
                {
                    showsSubtotalColumn = customizeDocument.ShowSubtotalColumn;
                }

                return showsSubtotalColumn.Value;
            }
            set
            {
                showsSubtotalColumn = value;
            }
        }

        public bool ShowTotalColumn
        {
            get
            {
                if (!showTotalColumn.HasValue)
                {
                    showTotalColumn = customizeDocument.ShowTotalColumn;
                }

                return showTotalColumn.Value;
            }
            set
            {
                showTotalColumn = value;
            }
        }

        public bool DisplayPaymentMethod
        {
            get
            {
                if (!displayPaymentMethod.HasValue)
                {
                    displayPaymentMethod = customizeDocument.ShowPaymentMethod;
                }

                return displayPaymentMethod.Value;
            }
            set
            {
                displayPaymentMethod = value;
            }
        }

        public bool ShowSubtotal
        {
            get
            {
                if (!showSubtotal.HasValue)
                {
                    showSubtotal = customizeDocument.ShowSubtotal;
                }

                return showSubtotal.Value;
            }
            set
            {
                showSubtotal = value;
            }
        }

        public bool ShowTotal
        {
            get
            {
                // Backed by the field showTotalAmount, though both the property and the source
                // member are named ShowTotal.
                if (!showTotalAmount.HasValue)
                {
                    showTotalAmount = customizeDocument.ShowTotal;
                }

                return showTotalAmount.Value;
            }
            set
            {
                showTotalAmount = value;
            }
        }

        public bool ShowPaid
        {
            get
            {
                if (!showPaid.HasValue)
                {
                    showPaid = customizeDocument.ShowPaid;
                }

                return showPaid.Value;
            }
            set
            {
                showPaid = value;
            }
        }

        public bool ShowBalanceDue
        {
            get
            {
                if (!showBalanceDue.HasValue)
                {
                    showBalanceDue = customizeDocument.ShowBalanceDue;
                }

                return showBalanceDue.Value;
            }
            set
            {
                showBalanceDue = value;
            }
        }

        public bool ShowCurrencyInSummary
        {
            get
            {
                // Loaded from the source's ShowCurrencySymbolInSummary, so the property name
                // differs from the stored one.
                if (!showCurrencyInSummary.HasValue)
                {
                    showCurrencyInSummary = customizeDocument.ShowCurrencySymbolInSummary;
                }

                return showCurrencyInSummary.Value;
            }
            set
            {
                showCurrencyInSummary = value;
            }
        }

        public bool ShowSalesman
        {
            get
            {
                if (!showSalesman.HasValue)
                {
                    // Loaded from ShowSalesman on first read, like the other switches.
                    showSalesman = customizeDocument.ShowSalesman;
                }

                return showSalesman.Value;
            }
            set
            {
                showSalesman = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes all 28 switches back in one pass. Reading each one through its getter means an
        /// untouched switch is loaded and then written back with the same value. Derived classes
        /// can override Save to add more settings.
        /// </summary>
        public virtual void Save()
        {
            // Properties are read one by one, so the first read of any still unloaded switch also
            // fills its cache as a side effect.
            customizeDocument.ShowCompanyDetails = this.ShowCompanyDetails;
            customizeDocument.ShowShipingAddress = this.ShowDeliveryAddress;
            customizeDocument.ShowBillingAddressOnTheRight = this.ShowBillingAddressOnTheRight;
            customizeDocument.ShowDueDate = this.DisplayDueDate;
            customizeDocument.ShowPaymentMethod = this.DisplayPaymentMethod;
            customizeDocument.ShowSalesman = this.ShowSalesman;
            customizeDocument.ShowRowNumberColumn = this.ShowRowNumberColumn;
            customizeDocument.ShowQuantityColumn = this.ShowQuantityColumn;
            customizeDocument.ShowCodeColumn = this.ShowCodeColumn;
            customizeDocument.ShowUnitsColumn = this.ShowUnitsColumn;
            customizeDocument.ShowUnitPriceColumn = this.ShowUnitPriceColumn;
            customizeDocument.ShowDiscountColumn = this.ShowDiscountColumn;
            customizeDocument.ShowTaxAmountColumn = this.ShowTaxAmountColumn;
            customizeDocument.ShowTaxRateColumn = this.ShowTaxRateColumn;
            customizeDocument.ShowTax2AmountColumn = this.ShowTaxAmount2Column;
            customizeDocument.ShowTaxRate2Column = this.ShowTaxRate2Column;
            customizeDocument.ShowTax3AmountColumn = this.ShowTaxAmount3Column;
            customizeDocument.ShowTaxRate3Column = this.ShowTaxRate3Column;
            customizeDocument.ShowSubtotalColumn = this.ShowSubtotalColumn;
            customizeDocument.ShowTotalColumn = this.ShowTotalColumn;
            customizeDocument.ShowProductDesription = this.DisplayProductDesription;
            customizeDocument.ShowTaxTotal = this.DisplayTaxTotal;
            customizeDocument.ShowTotal = this.ShowTotal;
            customizeDocument.ShowTotalDue = this.ShowTotalDue;
            customizeDocument.ShowSubtotal = this.ShowSubtotal;
            customizeDocument.ShowPaid = this.ShowPaid;
            customizeDocument.ShowBalanceDue = this.ShowBalanceDue;
            // Last of the 28 assignments; the summary currency switch is stored under
            // ShowCurrencySymbolInSummary.
            customizeDocument.ShowCurrencySymbolInSummary = this.ShowCurrencyInSummary;
        } 
        #endregion
    }
}
