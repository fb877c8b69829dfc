/*
 * Holds editable copies of the document layout flags and the date format kept in
 * IDocumentSettings, for a settings view to bind to. Each flag property loads its value from
 * documentSettings on its first read and caches it in a nullable field, where null means not
 * loaded yet. A setter replaces only the cached value and raises a change notification, leaving
 * documentSettings untouched. Save reads every property, so values never shown or edited are
 * loaded and written back unchanged, then copies them all to documentSettings. The date format
 * follows the same pattern with a null reference as the not-loaded marker, and is chosen from a
 * fixed list built on first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;

namespace DrabeNia.Config.ViewModel
{
    public class DocumentSettingsViewModel : BaseViewModel, ISettingsSave
    {
        /// <summary>
        /// Source and destination of every value, set once by the constructor and read lazily by
        /// the getters, so it must be non-null before any property is read.
        /// </summary>
        IDocumentSettings documentSettings;
        /// <summary>
        /// Each nullable flag below caches one documentSettings value; once a get or set has filled
        /// it, later changes made directly to documentSettings are not seen by this view model.
        /// </summary>
        bool? displayTaxTotal;
        public bool? displayDueDate;
        bool? deliveryAddress;
        bool? showBillingAddressOnTheRight;
        bool? displayProductDescription;
        bool? discountInSummary;
        bool? displayBankDetails;
        bool? showCompanyDetails;

        bool? showRowNumberColumn;
        bool? showUnitsColumn;
        bool? showUnitPriceColumn;
        public bool? showDiscountColumn;
        public bool? showTaxAmountColumn;
        bool? showTaxRateColumn;
        bool? showAmountColumn;

        bool? displayPaymentMethod;
        public bool? showPaymentTerm;
        bool? showCurrencyName;
        bool? showSubtotal;
        bool? showTotalAmount;
        bool? showPaid;
        bool? showBalanceDue;
        bool? showCurrencyInSummary;
        bool? showSalesman;
        bool? showPurchaseOrder;
        /// <summary>
        /// Null until first read or set; when filled by the getter it holds the very instance from
        /// DateFormats whose pattern matches the stored one.
        /// </summary>
        DateFormat selectedDateFormat;
        /// <summary>
        /// Built once on the first read of DateFormats and never rebuilt.
        /// </summary>
        List<DateFormat> dateFormats;

        public bool DisplayTaxTotal
        {
            get
            {
                // First read only: copy the stored ShowTaxTotal. For example, stored true makes
                // this return true; a later set to false is kept here until Save writes it back to
                // ShowTaxTotal.
                if (!displayTaxTotal.HasValue)
                {
                    displayTaxTotal = documentSettings.ShowTaxTotal;
                }

                // Value cannot throw here, because the branch above has filled the field if it was
                // empty.
                return displayTaxTotal.Value;
            }
            set
            {
                // Only the cached copy changes; documentSettings keeps the old value until Save
                // runs.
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
                    // Backed by the stored ShowDueDate setting, which Save writes from this
                    // property.
                    displayDueDate = documentSettings.ShowDueDate;
                }

                return displayDueDate.Value;
            }
            set
            {
                displayDueDate = value;
                OnPropertyChanged("DisplayDueDate");
            }
        }

        public bool ShowDeliveryAddress
        {
            get
            {
                if (!deliveryAddress.HasValue)
                {
                    // Backed by the stored ShowShipingAddress setting; Save writes this property
                    // back to that same setting.
                    deliveryAddress = documentSettings.ShowShipingAddress;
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
                if (!showBillingAddressOnTheRight.HasValue)
                {
                    showBillingAddressOnTheRight = documentSettings.ShowBillingAddressOnTheRight;
                }

                return showBillingAddressOnTheRight.Value;
            }
            set
            {
                showBillingAddressOnTheRight = value;
                OnPropertyChanged("ShowBillingAddressOnTheRight");
            }
        }

        public bool DisplayProductDesription
        {
            get
            {
                if (!displayProductDescription.HasValue)
                {
                    // Reads the stored ShowProductDesription; the property name
                    // DisplayProductDesription is also the string passed to OnPropertyChanged, so
                    // bindings must use that exact name.
                    displayProductDescription = documentSettings.ShowProductDesription;
                }

                return displayProductDescription.Value;
            }
            set
            {
                displayProductDescription = value;
                OnPropertyChanged("DisplayProductDesription");
            }
        }

        public bool DiscountInSummary
        {
            get
            {
                if (!discountInSummary.HasValue)
                {
                    discountInSummary = documentSettings.DiscountInSummary;
                }

                return discountInSummary.Value;
            }
            set
            {
                discountInSummary = value;
                OnPropertyChanged("DiscountInSummary");
            }
        }

        public bool DisplayBankDetails
        {
            get
            {
                if (!displayBankDetails.HasValue)
                {
                    // Backed by the stored ShowBankOnInvoice setting, written back by Save.
                    displayBankDetails = documentSettings.ShowBankOnInvoice;
                }

                return displayBankDetails.Value;
            }
            set
            {
                displayBankDetails = value;
                OnPropertyChanged("DisplayBankDetails");
            }
        }

        public bool ShowCompanyDetails
        {
            get
            {
                if (!showCompanyDetails.HasValue)
                {
                    showCompanyDetails = documentSettings.ShowCompanyDetails;
                }

                return showCompanyDetails.Value;
            }
            set
            {
                showCompanyDetails = value;
                OnPropertyChanged("ShowCompanyDetails");
            }
        }

        /// <summary>
        /// The column flags from here through ShowAmountColumn each map to the documentSettings
        /// member of the same name, in both the getter and Save.
        /// </summary>
        public bool ShowRowNumberColumn
        {
            get 
            {
                if (!showRowNumberColumn.HasValue)
                {
                    showRowNumberColumn = documentSettings.ShowRowNumberColumn;
                }

                return showRowNumberColumn.Value; 
            }
            set 
            {
                showRowNumberColumn = value;
                OnPropertyChanged("ShowRowNumberColumn"); 
            }
        }

        public bool ShowUnitsColumn
        {
            get 
            {
                if (!showUnitsColumn.HasValue)
                {
                    showUnitsColumn = documentSettings.ShowUnitsColumn;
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
                    showUnitPriceColumn = documentSettings.ShowUnitPriceColumn;
                }
                
                return showUnitPriceColumn.Value; 
            }
            set
            {
                showUnitPriceColumn = value;
                OnPropertyChanged("ShowUnitPriceColumn"); 
            }
        }

        public bool ShowDiscountColumn
        {
            get 
            {
                if (!showDiscountColumn.HasValue)
                {
                    showDiscountColumn = documentSettings.ShowDiscountColumn;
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
                    showTaxAmountColumn = documentSettings.ShowTaxAmountColumn;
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
                    showTaxRateColumn = documentSettings.ShowTaxRateColumn;
                }

                return showTaxRateColumn.Value; 
            }
            set
            {
                showTaxRateColumn = value;
                OnPropertyChanged("ShowTaxRateColumn"); 
            }
        }

        public bool ShowAmountColumn
        {
            get 
            {
                if (!showAmountColumn.HasValue)
                {
                    showAmountColumn = documentSettings.ShowAmountColumn;
                }
                
                return showAmountColumn.Value; 
            }
            set
            {
                showAmountColumn = value;
                OnPropertyChanged("ShowAmountColumn"); 
            }
        }

        public bool DisplayPaymentMethod
        {
            get
            {
                if (!displayPaymentMethod.HasValue)
                {
                    // Backed by the stored ShowPaymentMethod setting.
                    displayPaymentMethod = documentSettings.ShowPaymentMethod;
                }

                return displayPaymentMethod.Value;
            }
            set
            {
                displayPaymentMethod = value;
                OnPropertyChanged("DisplayPaymentMethod");
            }
        }

        public bool ShowPaymentTerm
        {
            get
            {
                if (!showPaymentTerm.HasValue)
                {
                    // The stored setting is ShowPaymentTerms, while this property and its
                    // notification use ShowPaymentTerm.
                    showPaymentTerm = documentSettings.ShowPaymentTerms;
                }

                return showPaymentTerm.Value;
            }
            set
            {
                showPaymentTerm = value;
                OnPropertyChanged("ShowPaymentTerm");
            }
        }

        public bool ShowCurrencyName
        {
            get
            {
                if (!showCurrencyName.HasValue)
                {
                    showCurrencyName = documentSettings.ShowCurrencyName;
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
                    showSubtotal = documentSettings.ShowSubtotal;
                }

                return showSubtotal.Value;
            }
            set
            {
                showSubtotal = value;
                OnPropertyChanged("ShowSubtotal");
            }
        }

        public bool ShowTotal
        {
            get
            {
                // The field is named showTotalAmount but caches documentSettings.ShowTotal, and
                // the notification uses ShowTotal.
                if (!showTotalAmount.HasValue)
                {
                    showTotalAmount = documentSettings.ShowTotal;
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
                    showPaid = documentSettings.ShowPaid;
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
                    showBalanceDue = documentSettings.ShowBalanceDue;
                }

                return showBalanceDue.Value;
            }
            set
            {
                showBalanceDue = value;
                OnPropertyChanged("ShowBalanceDue");
            }
        }

        public bool ShowCurrencyInSummary
        {
            get
            {
                if (!showCurrencyInSummary.HasValue)
                {
                    // Caches ShowCurrencySymbolInSummary; Save writes this property back to that
                    // setting.
                    showCurrencyInSummary = documentSettings.ShowCurrencySymbolInSummary;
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
                    showSalesman = documentSettings.ShowSalesman;
                }

                return showSalesman.Value;
            }
            set
            {
                showSalesman = value;
                OnPropertyChanged("ShowSalesman");
            }
        }

        public bool ShowPurchaseOrder
        {
            get
            {
                if (!showPurchaseOrder.HasValue)
                {
                    showPurchaseOrder = documentSettings.ShowPurchaseOrder;
                }

                return showPurchaseOrder.Value;
            }
            set
            {
                showPurchaseOrder = value;
                OnPropertyChanged("ShowPurchaseOrder");
            }
        }

        public DateFormat SelectedDateFormat
        {
            get
            {
                // A null reference marks the format as not loaded, so assigning null through the
                // setter makes the next read load the stored pattern again.
                if (selectedDateFormat == null)
                {
                    // Single throws InvalidOperationException when the stored pattern matches none
                    // of the nine DateFormats entries, so documentSettings.DateFormat must hold
                    // one of them exactly; reading DateFormats here also builds the list if
                    // needed, and returning the list's own instance lets a control bound to
                    // DateFormats find it as its selected item.
                    selectedDateFormat = DateFormats.Single(s => s.Format == documentSettings.DateFormat);
                }

                return selectedDateFormat;
            }
            set
            {
                selectedDateFormat = value;
                OnPropertyChanged("SelectedDateFormat");
            }
        }

        public List<DateFormat> DateFormats
        {
            get
            {
                if (dateFormats == null)
                {
                    // Today's date is taken once, so the sample texts stay as they were on first
                    // read.
                    DateTime date = DateTime.Today;
                    // The first two patterns spell out the month name, rendered in the current UI
                    // culture; the rest are numeric and use the invariant culture, under which a
                    // '/' in the pattern prints as '/' rather than as a culture's own date
                    // separator.
                    dateFormats = new List<DateFormat>
                    {
                        // culture specific
                        new DateFormat { Format = "dd MMMM yyyy", Date = date.ToString("dd MMMM yyyy", CultureInfo.CurrentUICulture) },
                        new DateFormat { Format = "MMMM dd yyyy", Date = date.ToString("MMMM dd yyyy", CultureInfo.CurrentUICulture) },

                        // invariant
                        new DateFormat { Format = "dd/MM/yyyy", Date = date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) },
                        new DateFormat { Format = "MM/dd/yyyy", Date = date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) },
                        new DateFormat { Format = "yyyy/MM/dd", Date = date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) },
                        new DateFormat { Format = "dd-MM-yyyy", Date = date.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture) },
                        new DateFormat { Format = "yyyy-MM-dd", Date = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) },
                        new DateFormat { Format = "dd.MM.yyyy", Date = date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) },
                        new DateFormat { Format = "yyyy.MM.dd", Date = date.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture) },
                    };
                }
                return dateFormats;
            }
        }

        /// <summary>
        /// Pairs a .NET custom date pattern in Format, which is what gets stored, with today's date
        /// rendered in that pattern in Date, which is what the user sees.
        /// </summary>
        public class DateFormat
        {
            public string Format { get; set; }

            public string Date { get; set; }

            public override string ToString()
            {
                // Returns the sample text, so anything showing the object as text shows a date
                // rather than the pattern.
                return string.Format("{0}", Date);
            }
        }

        public DocumentSettingsViewModel(IDocumentSettings documentSettings)
        {
            // Loads nothing here; every value is read from documentSettings on first access.
            this.documentSettings = documentSettings;
        }

        public void Save()
        {
            // Reads go through the properties, so any flag never read is first loaded from
            // documentSettings and written back unchanged, while edited flags overwrite the stored
            // ones.
            documentSettings.ShowCompanyDetails = this.ShowCompanyDetails;
            documentSettings.ShowShipingAddress = this.ShowDeliveryAddress;
            documentSettings.ShowBillingAddressOnTheRight = this.ShowBillingAddressOnTheRight;
            documentSettings.ShowDueDate = this.DisplayDueDate;
            documentSettings.ShowPaymentMethod = this.DisplayPaymentMethod;
            documentSettings.ShowPaymentTerms = this.ShowPaymentTerm;
            documentSettings.ShowSalesman = this.ShowSalesman;
            documentSettings.ShowPurchaseOrder = this.ShowPurchaseOrder;
            documentSettings.ShowBankOnInvoice = this.DisplayBankDetails;
            documentSettings.ShowRowNumberColumn = this.ShowRowNumberColumn;
            documentSettings.ShowUnitsColumn = this.ShowUnitsColumn;
            documentSettings.ShowUnitPriceColumn = this.ShowUnitPriceColumn;
            documentSettings.ShowDiscountColumn = this.ShowDiscountColumn;
            documentSettings.ShowTaxAmountColumn = this.ShowTaxAmountColumn;
            documentSettings.ShowTaxRateColumn = this.ShowTaxRateColumn;
            documentSettings.ShowAmountColumn = this.ShowAmountColumn;
            documentSettings.ShowProductDesription = this.DisplayProductDesription;
            documentSettings.ShowTaxTotal = this.DisplayTaxTotal;
            documentSettings.ShowTotal = this.ShowTotal;
            documentSettings.DiscountInSummary = this.DiscountInSummary;
            documentSettings.ShowCurrencyName = this.ShowCurrencyName;
            documentSettings.ShowSubtotal = this.ShowSubtotal;
            documentSettings.ShowPaid = this.ShowPaid;
            documentSettings.ShowBalanceDue = this.ShowBalanceDue;
            documentSettings.ShowCurrencySymbolInSummary = this.ShowCurrencyInSummary;
            // Stores the pattern string, not the sample text; if nothing was selected and the
            // stored pattern is not in the list, the getter throws here.
            documentSettings.DateFormat = this.SelectedDateFormat.Format;
        }
    }
}
