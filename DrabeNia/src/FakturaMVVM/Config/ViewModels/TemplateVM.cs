/*
 * Holds editable copies of the document template's font choices and table and page flags for a
 * settings page. Each property loads its value from Configuration.DocumentSettings on the first
 * read and caches it in a field. Setters change only that cache and raise PropertyChanged, and
 * Save copies the cached values back into Configuration.DocumentSettings. Font families are found
 * among Configuration.FontFamilies by Source name. Sizes are matched to entries of a fixed list:
 * the three-entry FontSizes for most sections, and the five-entry FontSizesExtend for the title
 * and the total.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Views.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace FakturaMVVM.Config.ViewModels
{
    public class TemplateVM : BaseViewModel, IConfigSave
    {
        private List<FontSize> fontSizes;
        /// <summary>
        /// Offers Normal 14, Small 13 and VerySmall 12, built once and reused. The size getters
        /// return entries of this same list, and FontSize does not override Equals, so a list
        /// control can match the selected value to an item only when it is this same instance.
        /// </summary>
        public List<FontSize> FontSizes
        {
            get
            {
                if (this.fontSizes == null)
                    this.fontSizes = new List<FontSize>() {
                        new FontSize(){ Name = Properties.Resources.Normal, Size=14 },
                        new FontSize(){ Name = Properties.Resources.Small, Size=13 },
                        new FontSize(){ Name = Properties.Resources.VerySmall, Size=12 }
                    };
                return fontSizes;
            }
        }
        private List<FontSize> fontSizesExtend;
        /// <summary>
        /// Five sizes for the document title and the total: VeryBig 24 and Big 18 ahead of the
        /// three standard sizes. Its Normal, Small and VerySmall entries are separate objects from
        /// those in FontSizes, so a value taken from one list is not found by reference in the
        /// other.
        /// </summary>
        public List<FontSize> FontSizesExtend
        {
            get
            {
                if (this.fontSizesExtend == null)
                    this.fontSizesExtend = new List<FontSize>() {
                        new FontSize(){ Name = Properties.Resources.VeryBig, Size=24 },
                        new FontSize(){ Name = Properties.Resources.Big, Size=18 },
                        new FontSize(){ Name = Properties.Resources.Normal, Size=14 },
                        new FontSize(){ Name = Properties.Resources.Small, Size=13 },
                        new FontSize(){ Name = Properties.Resources.VerySmall, Size=12 }
                    };
                return fontSizesExtend;
            }
        }

        #region Table item
        private FontFamily tableItemFontFamily;
        public FontFamily TableItemFontFamily
        {
            get
            {
                // Looks up the stored family name by Source on the first read. With no match,
                // FirstOrDefault gives null, the field stays null, and every later read repeats
                // the search until a family is assigned.
                if (tableItemFontFamily == null)
                    tableItemFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.TableItemFontFamily).FirstOrDefault();
                return tableItemFontFamily;
            }
            set
            {
                // Only the cached selection changes here; Configuration.DocumentSettings keeps the
                // old family until Save runs.
                tableItemFontFamily = value;
                OnPropertyChanged("TableItemFontFamily");    
            }
        }

        private FontSize tableItemFontSize;
        public FontSize TableItemFontSize
        {
            get
            {
                // Single picks the one entry whose Size equals the stored value; a stored 13
                // yields the Small entry. A stored 18 throws InvalidOperationException, because 18
                // exists only in FontSizesExtend.
                if (tableItemFontSize == null)
                    tableItemFontSize = fontSizes.Single(s => s.Size == Configuration.DocumentSettings.TableItemFontSize);
                return tableItemFontSize;
            }
            set
            {
                tableItemFontSize = value;
                OnPropertyChanged("TableItemFontSize");
            }
        }
        #endregion Table item

        #region Document title
        private FontFamily documentTitleFontFamily;
        public FontFamily DocumentTitleFontFamily
        {
            get
            {
                // Unlike the other family getters this uses Single, which throws
                // InvalidOperationException when no family, or more than one, has the stored
                // Source, instead of leaving the value null.
                if (this.documentTitleFontFamily == null)
                    this.documentTitleFontFamily = Configuration.FontFamilies.Single(s => s.Source == Configuration.DocumentSettings.DocumentTitleFontFamily);
                return this.documentTitleFontFamily;
            }
            set
            {
                this.documentTitleFontFamily = value;
                OnPropertyChanged("DocumentTitleFontFamily");
            }
        }

        private FontSize documentTitleFontSize;
        public FontSize DocumentTitleFontSize
        {
            get
            {
                if (this.documentTitleFontSize == null)
                    this.documentTitleFontSize = fontSizesExtend.Single(s => s.Size == Configuration.DocumentSettings.DocumentTitleFontSize);
                return documentTitleFontSize;
            }
            set
            {
                this.documentTitleFontSize = value;
                OnPropertyChanged("DocumentTitleFontSize");
            }
        }
        #endregion Document title

        #region Invoice address

        private FontFamily invoiceAddressNameFontFamily;
        public FontFamily InvoiceAddressNameFontFamily
        {
            get
            {
                // Same first-read lookup as the table item family, keyed by the
                // InvoiceAddressNameFontFamily setting; a missing family leaves the value null.
                if (invoiceAddressNameFontFamily == null)
                    invoiceAddressNameFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.InvoiceAddressNameFontFamily).FirstOrDefault();
                return invoiceAddressNameFontFamily;
            }
            set
            {
                invoiceAddressNameFontFamily = value;
                OnPropertyChanged("InvoiceAddressNameFontFamily");
            }
        }

        private FontSize invoiceAddressNameFontSize;
        public FontSize InvoiceAddressNameFontSize
        {
            get
            {
                // Limited to the three standard sizes; a stored 24 or 18 here makes Single throw.
                if (invoiceAddressNameFontSize == null)
                    invoiceAddressNameFontSize = fontSizes.Single(s => s.Size == Configuration.DocumentSettings.InvoiceAddressNameFontSize);
                return invoiceAddressNameFontSize;
            }
            set
            {
                invoiceAddressNameFontSize = value;
                OnPropertyChanged("InvoiceAddressNameFontSize");
            }
        }
        #endregion Invoice address

        #region Invoice details

        private FontFamily invoiceDetailsFontFamily;
        public FontFamily InvoiceDetailsFontFamily
        {
            get
            {
                // The family is resolved once for each instance, so a later change to
                // Configuration.DocumentSettings is not seen by this view model.
                if (invoiceDetailsFontFamily == null)
                    invoiceDetailsFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.InvoiceDetailsFontFamily).FirstOrDefault();
                return invoiceDetailsFontFamily;
            }
            set
            {
                invoiceDetailsFontFamily = value;
                OnPropertyChanged("InvoiceDetailsFontFamily");
            }
        }

        private FontSize invoiceDetailsFontSize;
        public FontSize InvoiceDetailsFontSize
        {
            get
            {
                // A stored 12 returns the VerySmall entry, whose Name comes from
                // Properties.Resources.VerySmall.
                if (invoiceDetailsFontSize == null)
                    invoiceDetailsFontSize = fontSizes.Single(s => s.Size == Configuration.DocumentSettings.InvoiceDetailsFontSize);
                return invoiceDetailsFontSize;
            }
            set
            {
                invoiceDetailsFontSize = value;
                OnPropertyChanged("InvoiceDetailsFontSize");
            }
        }
        #endregion Invoice details

        #region Billing address

        private FontFamily billingAddressFontFamily;
        public FontFamily BillingAddressFontFamily
        {
            get
            {
                // Same null-on-no-match lookup as the other FirstOrDefault family getters.
                if (billingAddressFontFamily == null)
                    billingAddressFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.BillingAddressFontFamily).FirstOrDefault();
                return billingAddressFontFamily;
            }
            set
            {
                billingAddressFontFamily = value;
                // The name passed must match the property name exactly, or bindings on
                // BillingAddressFontFamily will not re-read the new value.
                OnPropertyChanged("BillingAddressFontFamily");
            }
        }

        private FontSize billingAddressFontSize;
        public FontSize BillingAddressFontSize
        {
            get
            {
                if (billingAddressFontSize == null)
                    billingAddressFontSize = fontSizes.Single(s => s.Size == Configuration.DocumentSettings.BillingAddressFontSize);
                return billingAddressFontSize;
            }
            set
            {
                billingAddressFontSize = value;
                OnPropertyChanged("BillingAddressFontSize");
            }
        }
        #endregion Billing address

        #region Summary

        private FontFamily summaryFontFamily;
        public FontFamily SummaryFontFamily
        {
            get
            {
                // First-read lookup of the stored summary family by Source name.
                if (summaryFontFamily == null)
                    summaryFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.SummaryFontFamily).FirstOrDefault();
                return summaryFontFamily;
            }
            set
            {
                summaryFontFamily = value;
                OnPropertyChanged("SummaryFontFamily");
            }
        }

        private FontSize summaryFontSize;
        public FontSize SummaryFontSize
        {
            get
            {
                // The result is a member of the FontSizes list itself, not a new FontSize, which
                // keeps it selectable in a list bound to FontSizes.
                if (summaryFontSize == null)
                    summaryFontSize = fontSizes.Single(s => s.Size == Configuration.DocumentSettings.SummaryFontSize);
                return summaryFontSize;
            }
            set
            {
                summaryFontSize = value;
                OnPropertyChanged("SummaryFontSize");
            }
        }
        #endregion Summary

        #region Total

        private FontFamily totalFontFamily;
        public FontFamily TotalFontFamily
        {
            get
            {
                // Total family, resolved by Source on the first read like the section families
                // above.
                if (totalFontFamily == null)
                    totalFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.TotalFontFamily).FirstOrDefault();
                return totalFontFamily;
            }
            set
            {
                totalFontFamily = value;
                OnPropertyChanged("TotalFontFamily");
            }
        }

        private FontSize totalFontSize;
        public FontSize TotalFontSize
        {
            get
            {
                if (totalFontSize == null)
                    totalFontSize = fontSizesExtend.Single(s => s.Size == Configuration.DocumentSettings.TotalFontSize);
                return totalFontSize;
            }
            set
            {
                totalFontSize = value;
                OnPropertyChanged("TotalFontSize");
            }
        }
        #endregion Total

        #region Bank

        private FontFamily bankFontFamily;
        public FontFamily BankFontFamily
        {
            get
            {
                // Bank section family; with no matching Source it reads as null until one is set.
                if (bankFontFamily == null)
                    bankFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.BankFontFamily).FirstOrDefault();
                return bankFontFamily;
            }
            set
            {
                bankFontFamily = value;
                OnPropertyChanged("BankFontFamily");
            }
        }

        private FontSize bankFontSize;
        public FontSize BankFontSize
        {
            get
            {
                if (bankFontSize == null)
                    bankFontSize = fontSizes.Single(s => s.Size == Configuration.DocumentSettings.BankFontSize);
                return bankFontSize;
            }
            set
            {
                bankFontSize = value;
                OnPropertyChanged("BankFontSize");
            }
        }
        #endregion Bank

        #region InvoiceMessage

        private FontFamily invoiceMessageFontFamily;
        public FontFamily InvoiceMessageFontFamily
        {
            get
            {
                // Invoice message family, cached after its first successful lookup.
                if (invoiceMessageFontFamily == null)
                    invoiceMessageFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.InvoiceMessageFontFamily).FirstOrDefault();
                return invoiceMessageFontFamily;
            }
            set
            {
                invoiceMessageFontFamily = value;
                OnPropertyChanged("InvoiceMessageFontFamily");
            }
        }

        private FontSize invoiceMessageFontSize;
        public FontSize InvoiceMessageFontSize
        {
            get
            {
                // Invoice message size, matched within the three standard sizes.
                if (invoiceMessageFontSize == null)
                    invoiceMessageFontSize = fontSizes.Single(s => s.Size == Configuration.DocumentSettings.InvoiceMessageFontSize);
                return invoiceMessageFontSize;
            }
            set
            {
                invoiceMessageFontSize = value;
                OnPropertyChanged("InvoiceMessageFontSize");
            }
        }
        #endregion InvoiceMessage

        #region Page Numbering
        private FontFamily pageNumberingFontFamily;
        public FontFamily PageNumberingFontFamily
        {
            get
            {
                // Page numbering family, looked up by the stored Source name.
                if (pageNumberingFontFamily == null)
                    pageNumberingFontFamily = Configuration.FontFamilies.Where(s => s.Source == Configuration.DocumentSettings.PageNumberingFontFamily).FirstOrDefault();
                return pageNumberingFontFamily;
            }
            set
            {
                pageNumberingFontFamily = value;
                OnPropertyChanged("PageNumberingFontFamily");
            }
        }
        private FontSize pageNumberingFontSize;
        public FontSize PageNumberingFontSize
        {
            get
            {
                // Page numbering size, matched within FontSizes; a value outside 12, 13 or 14
                // throws.
                if (pageNumberingFontSize == null)
                    pageNumberingFontSize = fontSizes.Single(s => s.Size == Configuration.DocumentSettings.PageNumberingFontSize);
                return pageNumberingFontSize;
            }
            set
            {
                pageNumberingFontSize = value;
                OnPropertyChanged("PageNumberingFontSize");
            }
        }
        #endregion Page Numbering

        #region Lines ETC..
        /// <summary>
        /// Nullable so that "not loaded yet" differs from false. The first read copies the stored
        /// flag, later reads return the cache, and the setter replaces it without touching
        /// Configuration.DocumentSettings.
        /// </summary>
        private bool? showHorizontalLines;
        public bool ShowHorizontalLines
        {
            get
            {
                if (!showHorizontalLines.HasValue)
                    showHorizontalLines = Configuration.DocumentSettings.ShowHorizontalLines;
                return showHorizontalLines.Value;
            }
            set
            {
                showHorizontalLines = value;
                OnPropertyChanged("ShowHorizontalLines");
            }
        }

        private bool? showVerticalLines;
        public bool ShowVerticalLines
        {
            get
            {
                // Once a value is loaded or set, HasValue is true and the stored flag is not read
                // again.
                if (!showVerticalLines.HasValue)
                    showVerticalLines = Configuration.DocumentSettings.ShowVerticalLines;
                return showVerticalLines.Value;
            }
            set
            {
                showVerticalLines = value;
                OnPropertyChanged("ShowVerticalLines");
            }
        }

        private bool? showTableBorder;
        public bool ShowTableBorder
        {
            get
            {
                // Every read after the first returns the cache, so Save writes back either the
                // loaded flag or the user's choice.
                if (!showTableBorder.HasValue)
                    showTableBorder = Configuration.DocumentSettings.ShowTableBorder;
                return showTableBorder.Value;
            }
            set
            {
                showTableBorder = value;
                OnPropertyChanged("ShowTableBorder");
            }
        }

        private bool? showPageNumbering;
        public bool ShowPageNumbering
        {
            get
            {
                // Loaded in the same way as the line flags.
                if (!showPageNumbering.HasValue)
                    showPageNumbering = Configuration.DocumentSettings.ShowPageNumbering;
                return showPageNumbering.Value;
            }
            set
            {
                showPageNumbering = value;
                OnPropertyChanged("ShowPageNumbering");
            }
        }

        private bool? showEmptyRows;
        public bool ShowEmptyRows
        {
            get
            {
                // Same lazy load for whether empty rows are shown.
                if (!showEmptyRows.HasValue)
                    showEmptyRows = Configuration.DocumentSettings.ShowEmptyRows;
                return showEmptyRows.Value;
            }
            set
            {
                showEmptyRows = value;
                OnPropertyChanged("ShowEmptyRows");
            }
        }
        #endregion Lines ETC..

        /// <summary>
        /// Copies each cached choice back into Configuration.DocumentSettings as a plain value: a
        /// family as its Source name and a size as its number, the same forms the getters search by
        /// on the next load. Reading through the properties first loads any value the page never
        /// showed, so untouched settings are written back as they were.
        /// </summary>
        public void Save()
        {
            Configuration.DocumentSettings.ShowHorizontalLines = ShowHorizontalLines;
            Configuration.DocumentSettings.ShowVerticalLines = ShowVerticalLines;
            Configuration.DocumentSettings.ShowTableBorder = ShowTableBorder;
            Configuration.DocumentSettings.ShowEmptyRows = ShowEmptyRows;

            // Source is the key the family getters match on, so the saved string finds the same
            // family next time.
            Configuration.DocumentSettings.TableItemFontFamily = TableItemFontFamily.Source;
            // Only the number is stored; choosing Small writes 13, and the display name comes from
            // resources again on load.
            Configuration.DocumentSettings.TableItemFontSize = TableItemFontSize.Size;

            Configuration.DocumentSettings.DocumentTitleFontFamily = documentTitleFontFamily.Source;
            Configuration.DocumentSettings.DocumentTitleFontSize = DocumentTitleFontSize.Size;

            Configuration.DocumentSettings.InvoiceAddressNameFontFamily = InvoiceAddressNameFontFamily.Source;
            Configuration.DocumentSettings.InvoiceAddressNameFontSize = InvoiceAddressNameFontSize.Size;

            Configuration.DocumentSettings.InvoiceDetailsFontFamily = InvoiceDetailsFontFamily.Source;
            Configuration.DocumentSettings.InvoiceDetailsFontSize = InvoiceDetailsFontSize.Size;

            Configuration.DocumentSettings.BillingAddressFontFamily = BillingAddressFontFamily.Source;
            Configuration.DocumentSettings.BillingAddressFontSize = BillingAddressFontSize.Size;

            Configuration.DocumentSettings.SummaryFontFamily = SummaryFontFamily.Source;
            Configuration.DocumentSettings.SummaryFontSize = summaryFontSize.Size;

            Configuration.DocumentSettings.BankFontFamily = BankFontFamily.Source;
            Configuration.DocumentSettings.BankFontSize = BankFontSize.Size;

            Configuration.DocumentSettings.InvoiceMessageFontFamily = InvoiceMessageFontFamily.Source;
            Configuration.DocumentSettings.InvoiceMessageFontSize = invoiceMessageFontSize.Size;

               Configuration.DocumentSettings.TotalFontFamily = TotalFontFamily.Source;
            Configuration.DocumentSettings.TotalFontSize = TotalFontSize.Size; 

            Configuration.DocumentSettings.PageNumberingFontFamily = pageNumberingFontFamily.Source;
            Configuration.DocumentSettings.PageNumberingFontSize = pageNumberingFontSize.Size;
            Configuration.DocumentSettings.ShowPageNumbering = showPageNumbering.Value;
        }

        /// <summary>
        /// Pairs a display name taken from resources with the point size kept in the settings.
        /// </summary>
        public class FontSize
        {
            public string Name { get; set; }
            public double Size { get; set; }
            /// <summary>
            /// Returning Name lets list controls without an item template show the label instead of
            /// the type name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }
    }
}
