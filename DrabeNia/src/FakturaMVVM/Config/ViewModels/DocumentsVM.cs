/*
 * Backs the document layout settings page: twenty-three on/off switches and one date format
 * choice, each mirroring a value in Configuration.DocumentSettings. Each switch has a nullable
 * backing field that starts null. The first read fills it from the matching setting, and a UI
 * assignment overwrites it and raises PropertyChanged. Nothing reaches the settings until Save,
 * which reads every property and copies it back; any value not yet touched is loaded from the
 * settings first. The date choice is looked up in a list of nine format patterns, built once per
 * instance, each paired with today's date rendered in that pattern.
 */
namespace FakturaMVVM.Config.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using FakturaMVVM.Core;
    using FakturaMVVM.Interfaces;
    using FakturaMVVM.Properties;

    /// <summary>
    /// Save implements IConfigSave. Because every getter falls back to the settings, calling Save
    /// on a fresh instance writes each setting back with the value it already held.
    /// </summary>
    public class DocumentsVM : BaseViewModel, IConfigSave
    {
        /// <summary>
        /// Null means the setting has not been read yet. After the first read or a UI assignment
        /// the field holds true or false, so later reads on this instance never return to the
        /// settings.
        /// </summary>
        private bool? displayTaxTotal;
        /// <summary>
        /// This field, like showDiscountColumn, showTaxColumns and showPaymentTerm, is public.
        /// Assigning it directly skips OnPropertyChanged, and assigning null makes the next read
        /// reload the value from the settings.
        /// </summary>
        public bool? displayDueDate;
        private bool? deliveryAddress;
        private bool? displayProductDescription;
        private bool? discountInSummary;
        private bool? displayBankDetails;
        private bool? showCompanyDetails;
        private bool? showRowNumberColumn;
        private bool? showUnitsColumn;
        private bool? showUnitPriceColumn;
        public bool? showDiscountColumn;
        public bool? showTaxColumns;
        private bool? showAmountColumn;
        private bool? displayPaymentMethod;
        public bool? showPaymentTerm;
        private bool? showCurrencyName;
        private bool? showSubtotal;
        private bool? showTotalAmount;
        private bool? showPaid;
        private bool? showBalanceDue;
        private bool? showCurrencyInSummary;
        private bool? showSalesman;
        private bool? showPurchaseOrder;
        /// <summary>
        /// Stays null until first read, then holds the DateFormats entry whose Format equals the
        /// stored pattern.
        /// </summary>
        private DateFormat selectedDateFormat;
        /// <summary>
        /// Filled on the first access to DateFormats and kept for the life of the instance.
        /// </summary>
        private List<DateFormat> dateFormats;

        /// <summary>
        /// Trace: with ShowTaxTotal stored as true, the first get caches true in the field and
        /// returns it. If the UI then sets false, the field becomes false and PropertyChanged
        /// fires. The setting still reads true until Save copies false into it.
        /// </summary>
        public bool DisplayTaxTotal
        {
            get
            {
                // The test is HasValue, not the value itself, so a stored false is cached just
                // like true. The setting is therefore read at most once per instance unless the
                // field is reset to null.
                if (!this.displayTaxTotal.HasValue)
                {
                    this.displayTaxTotal = Configuration.DocumentSettings.ShowTaxTotal;
                }

                return this.displayTaxTotal.Value;
            }

            set
            {
                this.displayTaxTotal = value;
                // The string must match the property name exactly for bindings to refresh, so
                // renaming the property means changing this literal too.
                this.OnPropertyChanged("DisplayTaxTotal");
            }
        }

        /// <summary>
        /// Reads and writes the ShowDueDate setting through the public field displayDueDate.
        /// </summary>
        public bool DisplayDueDate
        {
            get
            {
                if (!this.displayDueDate.HasValue)
                {
                    this.displayDueDate = Configuration.DocumentSettings.ShowDueDate;
                }

                return this.displayDueDate.Value;
            }

            set
            {
                this.displayDueDate = value;
                this.OnPropertyChanged("DisplayDueDate");
            }
        }

        /// <summary>
        /// The same switch goes by three names: the property ShowDeliveryAddress, the field
        /// deliveryAddress and the setting ShowShipingAddress.
        /// </summary>
        public bool ShowDeliveryAddress
        {
            get
            {
                if (!this.deliveryAddress.HasValue)
                {
                    this.deliveryAddress = Configuration.DocumentSettings.ShowShipingAddress;
                }

                return this.deliveryAddress.Value;
            }

            set
            {
                this.deliveryAddress = value;
                this.OnPropertyChanged("ShowDeliveryAddress");
            }
        }

        /// <summary>
        /// The property and the string passed to OnPropertyChanged are both spelled
        /// DisplayProductDesription, matching the setting ShowProductDesription. A binding must use
        /// exactly that spelling.
        /// </summary>
        public bool DisplayProductDesription
        {
            get
            {
                if (!this.displayProductDescription.HasValue)
                {
                    this.displayProductDescription = Configuration.DocumentSettings
                        .ShowProductDesription;
                }

                return this.displayProductDescription.Value;
            }

            set
            {
                this.displayProductDescription = value;
                this.OnPropertyChanged("DisplayProductDesription");
            }
        }

        public bool DiscountInSummary
        {
            get
            {
                if (!this.discountInSummary.HasValue)
                {
                    this.discountInSummary = Configuration.DocumentSettings.DiscountInSummary;
                }

                return this.discountInSummary.Value;
            }

            set
            {
                this.discountInSummary = value;
                this.OnPropertyChanged("DiscountInSummary");
            }
        }

        /// <summary>
        /// Mirrors the ShowBankOnInvoice setting.
        /// </summary>
        public bool DisplayBankDetails
        {
            get
            {
                if (!this.displayBankDetails.HasValue)
                {
                    this.displayBankDetails = Configuration.DocumentSettings.ShowBankOnInvoice;
                }

                return this.displayBankDetails.Value;
            }

            set
            {
                this.displayBankDetails = value;
                this.OnPropertyChanged("DisplayBankDetails");
            }
        }

        public bool ShowCompanyDetails
        {
            get
            {
                if (!this.showCompanyDetails.HasValue)
                {
                    this.showCompanyDetails = Configuration.DocumentSettings.ShowCompanyDetails;
                }

                return this.showCompanyDetails.Value;
            }

            set
            {
                this.showCompanyDetails = value;
                this.OnPropertyChanged("ShowCompanyDetails");
            }
        }

        public bool ShowRowNumberColumn
        {
            get
            {
                if (!this.showRowNumberColumn.HasValue)
                {
                    this.showRowNumberColumn = Configuration.DocumentSettings.ShowRowNumberColumn;
                }

                return this.showRowNumberColumn.Value;
            }

            set
            {
                this.showRowNumberColumn = value;
                this.OnPropertyChanged("ShowRowNumberColumn");
            }
        }

        public bool ShowUnitsColumn
        {
            get
            {
                if (!this.showUnitsColumn.HasValue)
                {
                    this.showUnitsColumn = Configuration.DocumentSettings.ShowUnitsColumn;
                }

                return this.showUnitsColumn.Value;
            }

            set
            {
                this.showUnitsColumn = value;
                this.OnPropertyChanged("ShowUnitsColumn");
            }
        }

        public bool ShowUnitPriceColumn
        {
            get
            {
                if (!this.showUnitPriceColumn.HasValue)
                {
                    this.showUnitPriceColumn = Configuration.DocumentSettings.ShowUnitPriceColumn;
                }

                return this.showUnitPriceColumn.Value;
            }

            set
            {
                this.showUnitPriceColumn = value;
                this.OnPropertyChanged("ShowUnitPriceColumn");
            }
        }

        public bool ShowDiscountColumn
        {
            get
            {
                // showDiscountColumn is one of the public fields. A direct assignment to it
                // bypasses this getter's caching and the setter's notification.
                if (!this.showDiscountColumn.HasValue)
                {
                    this.showDiscountColumn = Configuration.DocumentSettings.ShowDiscountColumn;
                }

                return this.showDiscountColumn.Value;
            }

            set
            {
                this.showDiscountColumn = value;
                this.OnPropertyChanged("ShowDiscountColumn");
            }
        }

        public bool ShowTaxColumns
        {
            get
            {
                if (!this.showTaxColumns.HasValue)
                {
                    this.showTaxColumns = Configuration.DocumentSettings.ShowTaxColumns;
                }

                return this.showTaxColumns.Value;
            }

            set
            {
                this.showTaxColumns = value;
                this.OnPropertyChanged("ShowTaxColumns");
            }
        }

        public bool ShowAmountColumn
        {
            get
            {
                if (!this.showAmountColumn.HasValue)
                {
                    this.showAmountColumn = Configuration.DocumentSettings.ShowAmountColumn;
                }

                return this.showAmountColumn.Value;
            }

            set
            {
                this.showAmountColumn = value;
                this.OnPropertyChanged("ShowAmountColumn");
            }
        }

        /// <summary>
        /// Mirrors the ShowPaymentMethod setting.
        /// </summary>
        public bool DisplayPaymentMethod
        {
            get
            {
                if (!this.displayPaymentMethod.HasValue)
                {
                    this.displayPaymentMethod = Configuration.DocumentSettings.ShowPaymentMethod;
                }

                return this.displayPaymentMethod.Value;
            }

            set
            {
                this.displayPaymentMethod = value;
                this.OnPropertyChanged("DisplayPaymentMethod");
            }
        }

        /// <summary>
        /// The property name is singular, while the setting ShowPaymentTerms is plural. The public
        /// field showPaymentTerm can be set to null to force a reload.
        /// </summary>
        public bool ShowPaymentTerm
        {
            get
            {
                if (!this.showPaymentTerm.HasValue)
                {
                    this.showPaymentTerm = Configuration.DocumentSettings.ShowPaymentTerms;
                }

                return this.showPaymentTerm.Value;
            }

            set
            {
                this.showPaymentTerm = value;
                this.OnPropertyChanged("ShowPaymentTerm");
            }
        }

        public bool ShowCurrencyName
        {
            get
            {
                if (!this.showCurrencyName.HasValue)
                {
                    this.showCurrencyName = Configuration.DocumentSettings.ShowCurrencyName;
                }

                return this.showCurrencyName.Value;
            }

            set
            {
                this.showCurrencyName = value;
                this.OnPropertyChanged("ShowCurrencyName");
            }
        }

        public bool ShowSubtotal
        {
            get
            {
                if (!this.showSubtotal.HasValue)
                {
                    this.showSubtotal = Configuration.DocumentSettings.ShowSubtotal;
                }

                return this.showSubtotal.Value;
            }

            set
            {
                this.showSubtotal = value;
                this.OnPropertyChanged("ShowSubtotal");
            }
        }

        /// <summary>
        /// Backed by showTotalAmount rather than a field named after the property. The setting it
        /// mirrors is ShowTotal.
        /// </summary>
        public bool ShowTotal
        {
            get
            {
                if (!this.showTotalAmount.HasValue)
                {
                    this.showTotalAmount = Configuration.DocumentSettings.ShowTotal;
                }

                return this.showTotalAmount.Value;
            }

            set
            {
                this.showTotalAmount = value;
                this.OnPropertyChanged("ShowTotal");
            }
        }

        public bool ShowPaid
        {
            get
            {
                if (!this.showPaid.HasValue)
                {
                    this.showPaid = Configuration.DocumentSettings.ShowPaid;
                }

                return this.showPaid.Value;
            }

            set
            {
                this.showPaid = value;
                this.OnPropertyChanged("ShowPaid");
            }
        }

        public bool ShowBalanceDue
        {
            get
            {
                if (!this.showBalanceDue.HasValue)
                {
                    this.showBalanceDue = Configuration.DocumentSettings.ShowBalanceDue;
                }

                return this.showBalanceDue.Value;
            }

            set
            {
                this.showBalanceDue = value;
                this.OnPropertyChanged("ShowBalanceDue");
            }
        }

        /// <summary>
        /// Mirrors the ShowCurrencySymbolInSummary setting.
        /// </summary>
        public bool ShowCurrencyInSummary
        {
            get
            {
                if (!this.showCurrencyInSummary.HasValue)
                {
                    this.showCurrencyInSummary = Configuration.DocumentSettings.ShowCurrencySymbolInSummary;
                }

                return this.showCurrencyInSummary.Value;
            }

            set
            {
                this.showCurrencyInSummary = value;
                this.OnPropertyChanged("ShowCurrencyInSummary");
            }
        }

        public bool ShowSalesman
        {
            get
            {
                if (!this.showSalesman.HasValue)
                {
                    this.showSalesman = Configuration.DocumentSettings.ShowSalesman;
                }

                return this.showSalesman.Value;
            }

            set
            {
                this.showSalesman = value;
                this.OnPropertyChanged("ShowSalesman");
            }
        }

        public bool ShowPurchaseOrder
        {
            get
            {
                if (!this.showPurchaseOrder.HasValue)
                {
                    this.showPurchaseOrder = Configuration.DocumentSettings.ShowPurchaseOrder;
                }

                return this.showPurchaseOrder.Value;
            }

            set
            {
                this.showPurchaseOrder = value;
                this.OnPropertyChanged("ShowPurchaseOrder");
            }
        }

        public DateFormat SelectedDateFormat
        {
            get
            {
                // Enumerable.Single throws InvalidOperationException if no entry, or more than
                // one, matches. The stored DateFormat must therefore equal exactly one of the nine
                // patterns, compared as plain case-sensitive strings.
                if (this.selectedDateFormat == null)
                {
                    this.selectedDateFormat = this.DateFormats.Single(s => s.Format == Configuration.DocumentSettings.DateFormat);
                }

                return this.selectedDateFormat;
            }

            // Any DateFormat is accepted, including one not taken from DateFormats; its Format is
            // what Save stores. Assigning null makes the next get look the stored pattern up
            // again.
            set
            {
                this.selectedDateFormat = value;
                this.OnPropertyChanged("SelectedDateFormat");
            }
        }

        public List<DateFormat> DateFormats
        {
            get
            {
                if (this.dateFormats == null)
                {
                    // DateTime.Today is sampled only once. Each Date string therefore shows the
                    // day this list was first built, even if the page stays open into the next
                    // day.
                    var now = DateTime.Today;
                    // Each entry pairs a .NET custom date pattern with today's date rendered in
                    // it: Format is what gets saved, and Date is what the user sees. The seven
                    // numeric patterns use the invariant culture because '/' in a custom pattern
                    // stands for the culture's date separator. The invariant culture keeps it a
                    // literal slash, so dd/MM/yyyy renders as two-digit day, slash, two-digit
                    // month, slash, four-digit year, just like its label. The '-' and '.'
                    // characters are literals in any culture.
                    this.dateFormats = new List<DateFormat>
                                           {
                                               new DateFormat
                                                   {
                                                       // The two patterns containing MMMM use the current
                                                       // UI culture, so the full month name appears in the
                                                       // interface language.
                                                       Format = "dd MMMM yyyy",
                                                       Date =
                                                           now.ToString(
                                                               "dd MMMM yyyy",
                                                               CultureInfo.CurrentUICulture),
                                                   },
                                               new DateFormat
                                                   {
                                                       Format = "MMMM dd yyyy",
                                                       Date =
                                                           now.ToString(
                                                               "MMMM dd yyyy",
                                                               CultureInfo.CurrentUICulture)
                                                   },
                                               new DateFormat
                                                   {
                                                       Format = "dd/MM/yyyy",
                                                       Date =
                                                           now.ToString(
                                                               "dd/MM/yyyy",
                                                               CultureInfo.InvariantCulture),
                                                   },
                                               new DateFormat
                                                   {
                                                       Format = "MM/dd/yyyy",
                                                       Date =
                                                           now.ToString(
                                                               "MM/dd/yyyy",
                                                               CultureInfo.InvariantCulture),
                                                   },
                                               new DateFormat
                                                   {
                                                       Format = "yyyy/MM/dd",
                                                       Date =
                                                           now.ToString(
                                                               "yyyy/MM/dd",
                                                               CultureInfo.InvariantCulture),
                                                   },
                                               new DateFormat
                                                   {
                                                       Format = "dd-MM-yyyy",
                                                       Date =
                                                           now
                                                           .ToString(
                                                               "dd-MM-yyyy",
                                                               CultureInfo
                                                                   .InvariantCulture),
                                                   },
                                               new DateFormat
                                                   {
                                                       Format = "yyyy-MM-dd",
                                                       Date =
                                                           now
                                                           .ToString(
                                                               "yyyy-MM-dd",
                                                               CultureInfo
                                                                   .InvariantCulture),
                                                   },
                                               new DateFormat
                                                   {
                                                       Format = "dd.MM.yyyy",
                                                       Date =
                                                           now.ToString(
                                                               "dd.MM.yyyy",
                                                               CultureInfo.InvariantCulture),
                                                   },
                                               new DateFormat
                                                   {
                                                       Format = "yyyy.MM.dd",
                                                       Date =
                                                           now.ToString(
                                                               "yyyy.MM.dd",
                                                               CultureInfo.InvariantCulture),
                                                   }
                                           };
                }

                return this.dateFormats;
            }
        }

        public void Save()
        {
            // Each right-hand side goes through its getter. A switch the user never touched is
            // therefore read from the same setting it is written to, and keeps its value.
            Configuration.DocumentSettings.ShowCompanyDetails = this.ShowCompanyDetails;
            Configuration.DocumentSettings.ShowShipingAddress = this.ShowDeliveryAddress;
            Configuration.DocumentSettings.ShowDueDate = this.DisplayDueDate;
            Configuration.DocumentSettings.ShowPaymentMethod = this.DisplayPaymentMethod;
            Configuration.DocumentSettings.ShowPaymentTerms = this.ShowPaymentTerm;
            Configuration.DocumentSettings.ShowSalesman = this.ShowSalesman;
            Configuration.DocumentSettings.ShowPurchaseOrder = this.ShowPurchaseOrder;
            Configuration.DocumentSettings.ShowBankOnInvoice = this.DisplayBankDetails;
            Configuration.DocumentSettings.ShowRowNumberColumn = this.ShowRowNumberColumn;
            Configuration.DocumentSettings.ShowUnitsColumn = this.ShowUnitsColumn;
            Configuration.DocumentSettings.ShowUnitPriceColumn = this.ShowUnitPriceColumn;
            Configuration.DocumentSettings.ShowDiscountColumn = this.ShowDiscountColumn;
            Configuration.DocumentSettings.ShowTaxColumns = this.ShowTaxColumns;
            Configuration.DocumentSettings.ShowAmountColumn = this.ShowAmountColumn;
            Configuration.DocumentSettings.ShowProductDesription = this.DisplayProductDesription;
            Configuration.DocumentSettings.ShowTaxTotal = this.DisplayTaxTotal;
            Configuration.DocumentSettings.ShowTotal = this.ShowTotal;
            Configuration.DocumentSettings.DiscountInSummary = this.DiscountInSummary;
            Configuration.DocumentSettings.ShowCurrencyName = this.ShowCurrencyName;
            Configuration.DocumentSettings.ShowSubtotal = this.ShowSubtotal;
            Configuration.DocumentSettings.ShowPaid = this.ShowPaid;
            Configuration.DocumentSettings.ShowBalanceDue = this.ShowBalanceDue;
            Configuration.DocumentSettings.ShowCurrencySymbolInSummary = this.ShowCurrencyInSummary;
            // Written last. Reading SelectedDateFormat can build DateFormats and run the Single
            // lookup, and if that throws, the twenty-three switches above have already been
            // written.
            Configuration.DocumentSettings.DateFormat = this.SelectedDateFormat.Format;
        }

        /// <summary>
        /// Pairs a format pattern with a sample rendering of today's date; only Format is persisted
        /// by Save.
        /// </summary>
        public class DateFormat
        {
            public string Format { get; set; }

            public string Date { get; set; }

            /// <summary>
            /// Returns the sample date, so a list control that falls back to ToString shows each
            /// choice as today's date in that format rather than as the raw pattern.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}", this.Date);
            }
        }
    }
}
