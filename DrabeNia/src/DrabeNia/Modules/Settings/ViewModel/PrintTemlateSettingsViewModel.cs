/*
 * Holds a print-layout settings page in which each editable value starts as an unloaded backing
 * field and is filled on its first read. Font families are matched by their Source name against
 * the collection that paths supplies. Font sizes are matched by numeric Size against one of two
 * fixed choice lists, and table flags and the border thickness are copied straight from
 * documentSettings. Setters only replace the cached field and raise a change notification. Save
 * then reads every property through its getter, which loads anything still unread, and copies the
 * results into documentSettings.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Settings.ViewModel
{
    /// <summary>
    /// Settings page for print fonts, sizes and table-line flags. Every property loads lazily from
    /// documentSettings on first read and is written back only by Save, so unsaved edits never
    /// reach the settings store.
    /// </summary>
    public class PrintTemlateSettingsViewModel : BaseViewModel, ISettingsSave
    {
        #region Fields

        /// <summary>
        /// Used here only for its FontFamilies collection, which every font-family getter searches
        /// by Source.
        /// </summary>
        private readonly ISettings paths;
        /// <summary>
        /// Read by every getter on first access and written only by Save, so this is the single
        /// store these properties load from and go back to.
        /// </summary>
        private readonly IDocumentSettings documentSettings;

        /// <summary>
        /// Both lists are built once per view model, so the FontSize instances stay the same
        /// objects and a ComboBox can match the selected item by reference.
        /// </summary>
        private List<FontSize> fontSizes;
        /// <summary>
        /// A separate list from fontSizes, so its 14, 13 and 12 entries are different objects from
        /// the ones in FontSizes even though they have equal sizes.
        /// </summary>
        private List<FontSize> fontSizesExtend;

        /// <summary>
        /// For each font-family and font-size field, null means not loaded yet. Assigning null
        /// through a setter returns the field to that state, so the next read looks the value up
        /// again in documentSettings.
        /// </summary>
        private FontFamily tableItemFontFamily;
        private FontSize tableItemFontSize;
        private FontFamily documentTitleFontFamily;
        private FontSize documentTitleFontSize;
        private FontFamily invoiceAddressNameFontFamily;
        private FontSize invoiceAddressNameFontSize;
        private FontFamily invoiceDetailsFontFamily;
        private FontSize invoiceDetailsFontSize;
        private FontFamily billingAddressFontFamily;
        private FontSize billingAddressFontSize;
        private FontFamily summaryFontFamily;
        private FontSize summaryFontSize;
        private FontFamily totalFontFamily;
        private FontSize totalFontSize;
        private FontFamily bankFontFamily;
        private FontSize bankFontSize;
        private FontFamily invoiceMessageFontFamily;
        private FontSize invoiceMessageFontSize;
        private FontFamily pageNumberingFontFamily;
        private FontSize pageNumberingFontSize;
        /// <summary>
        /// The nullable flags and thickness use null in the same way, as "not read from
        /// documentSettings yet". A setter always stores a non-null value.
        /// </summary>
        private bool? showHorizontalLines;
        private bool? showVerticalLines;
        /// <summary>
        /// The setter does no range check, so Save writes back any int it is given, including zero
        /// or a negative number.
        /// </summary>
        private int? tableBorderThickness;
        private bool? showPageNumbering;
        private bool? showEmptyRows;

        #endregion

        /// <summary>
        /// Only stores its dependencies and reads nothing. Each value is taken from
        /// documentSettings at its first read, not at construction, so a change made to the store
        /// in between is what the page shows.
        /// </summary>
        public PrintTemlateSettingsViewModel(ISettings paths, IDocumentSettings documentSettings)
        {
            // Shared by all the font-family getters below.
            this.paths = paths;
            this.documentSettings = documentSettings;
        }

        #region Controls ItemsSource

        /// <summary>
        /// Size choices for body text: 14, 13 and 12. A stored size outside these values makes the
        /// matching getter throw, because it uses Single.
        /// </summary>
        public List<FontSize> FontSizes
        {
            // The list is created on the first read, so the Resources labels are looked up then
            // and not when the view model is built.
            get
            {
                if (fontSizes == null)
                {
                    // The three sizes differ from one another, so a lookup by Size can match at
                    // most one entry.
                    fontSizes = new List<FontSize>
                    {
                        new FontSize {Name = Resources.Normal, Size = 14},
                        new FontSize {Name = Resources.Small, Size = 13},
                        new FontSize {Name = Resources.VerySmall, Size = 12}
                    };
                }
                // Later reads return this same list instance, which keeps the cached size fields
                // pointing at items inside it.
                return fontSizes;
            }
        }

        /// <summary>
        /// Wider size choices (24, 18, 14, 13, 12), used only for the document title and the total.
        /// </summary>
        public List<FontSize> FontSizesExtend
        {
            // Built lazily and kept for the life of the view model, in the same way as FontSizes.
            get
            {
                if (fontSizesExtend == null)
                {
                    // 24 and 18 appear only in this list. The three smaller entries repeat the
                    // labels and sizes of FontSizes.
                    fontSizesExtend = new List<FontSize>
                    {
                        new FontSize {Name = Resources.VeryBig, Size = 24},
                        new FontSize {Name = Resources.Big, Size = 18},
                        new FontSize {Name = Resources.Normal, Size = 14},
                        new FontSize {Name = Resources.Small, Size = 13},
                        new FontSize {Name = Resources.VerySmall, Size = 12}
                    };
                }
                // The same instance on every read, so the title and total size fields stay
                // reference-equal to items in this list.
                return fontSizesExtend;
            }
        }

        #endregion

        #region Table Items

        public FontFamily TableItemFontFamily
        {
            get
            {
                // Source is compared with string ==, which is ordinal and case-sensitive, so a
                // stored name that differs from an installed one only in letter case finds no
                // match.
                if (tableItemFontFamily == null)
                {
                    // FirstOrDefault leaves the field null when no installed font matches the
                    // stored name, so the lookup runs again on the next read and Save throws when
                    // it reads Source.
                    tableItemFontFamily = paths.FontFamilies.Where(s => s.Source == documentSettings.TableItemFontFamily)
                        .FirstOrDefault();
                }

                // Once a match is found it is cached, and later reads no longer consult
                // documentSettings.
                return tableItemFontFamily;
            }
            set
            {
                // Only the cached field changes here. documentSettings is updated later, when Save
                // runs.
                tableItemFontFamily = value;
                // The string must match the property name exactly for bindings on this property to
                // refresh, so renaming the property means changing this literal as well.
                OnPropertyChanged("TableItemFontFamily");
            }
        }

        public FontSize TableItemFontSize
        {
            get
            {
                // Example: a stored 13 matches the Small entry, which is cached, and Save later
                // writes back 13.
                if (tableItemFontSize == null)
                {
                    // Single throws unless exactly one entry has the stored size, for example a
                    // stored 16 or 24 fails here because this list holds only 14, 13 and 12.
                    tableItemFontSize = FontSizes.Single(s => s.Size == documentSettings.TableItemFontSize);
                }
                return tableItemFontSize;
            }
            set
            {
                // The setter accepts any FontSize, including one from FontSizesExtend, and Save
                // writes its Size unchanged.
                tableItemFontSize = value;
                OnPropertyChanged("TableItemFontSize");
            }
        }

        #endregion

        #region Title

        public FontFamily DocumentTitleFontFamily
        {
            get
            {
                if (documentTitleFontFamily == null)
                {
                    // Unlike the other families, this uses Single and throws when the stored font
                    // is missing or listed more than once in paths.FontFamilies.
                    documentTitleFontFamily =
                        paths.FontFamilies.Single(s => s.Source == documentSettings.DocumentTitleFontFamily);
                }

                // From here on, reads return the cached family without another search.
                return documentTitleFontFamily;
            }
            set
            {
                // As with the other families, the store is not touched until Save.
                documentTitleFontFamily = value;
                OnPropertyChanged("DocumentTitleFontFamily");
            }
        }

        public FontSize DocumentTitleFontSize
        {
            get
            {
                if (documentTitleFontSize == null)
                {
                    // Uses the extended list, so a stored 18 or 24 is accepted here but would
                    // throw in the body-text size getters.
                    documentTitleFontSize =
                        FontSizesExtend.Single(s => s.Size == documentSettings.DocumentTitleFontSize);
                }
                // Example: a stored 24 resolves to the VeryBig entry of FontSizesExtend.
                return documentTitleFontSize;
            }
            set
            {
                documentTitleFontSize = value;
                OnPropertyChanged("DocumentTitleFontSize");
            }
        }

        #endregion

        #region Invoice Address Name

        public FontFamily InvoiceAddressNameFontFamily
        {
            get
            {
                if (invoiceAddressNameFontFamily == null)
                {
                    // If the collection lists a name more than once, the first match in the order
                    // of paths.FontFamilies is used.
                    invoiceAddressNameFontFamily = paths.FontFamilies
                        .Where(s => s.Source == documentSettings.InvoiceAddressNameFontFamily)
                        .FirstOrDefault();
                }

                return invoiceAddressNameFontFamily;
            }
            set
            {
                invoiceAddressNameFontFamily = value;
                OnPropertyChanged("InvoiceAddressNameFontFamily");
            }
        }

        public FontSize InvoiceAddressNameFontSize
        {
            get
            {
                if (invoiceAddressNameFontSize == null)
                {
                    // Uses the three-entry body list, so only 14, 13 and 12 resolve here.
                    invoiceAddressNameFontSize =
                        FontSizes.Single(s => s.Size == documentSettings.InvoiceAddressNameFontSize);
                }
                return invoiceAddressNameFontSize;
            }
            set
            {
                invoiceAddressNameFontSize = value;
                OnPropertyChanged("InvoiceAddressNameFontSize");
            }
        }

        #endregion

        #region Invoice Details

        public FontFamily InvoiceDetailsFontFamily
        {
            get
            {
                if (invoiceDetailsFontFamily == null)
                {
                    // The same first-match lookup by Source as the other families use.
                    invoiceDetailsFontFamily = paths.FontFamilies
                        .Where(s => s.Source == documentSettings.InvoiceDetailsFontFamily)
                        .FirstOrDefault();
                }
                return invoiceDetailsFontFamily;
            }
            set
            {
                invoiceDetailsFontFamily = value;
                OnPropertyChanged("InvoiceDetailsFontFamily");
            }
        }

        public FontSize InvoiceDetailsFontSize
        {
            get
            {
                if (invoiceDetailsFontSize == null)
                {
                    // Example: a stored 12 resolves to the VerySmall entry.
                    invoiceDetailsFontSize =
                        FontSizes.Single(s => s.Size == documentSettings.InvoiceDetailsFontSize);
                }
                return invoiceDetailsFontSize;
            }
            set
            {
                invoiceDetailsFontSize = value;
                OnPropertyChanged("InvoiceDetailsFontSize");
            }
        }

        #endregion

        #region Billing Address

        public FontFamily BillingAddressFontFamily
        {
            get
            {
                if (billingAddressFontFamily == null)
                {
                    // A name that is not found leaves the field null, so the search runs again on
                    // the next read.
                    billingAddressFontFamily = paths.FontFamilies
                        .Where(s => s.Source == documentSettings.BillingAddressFontFamily)
                        .FirstOrDefault();
                }

                return billingAddressFontFamily;
            }
            set
            {
                billingAddressFontFamily = value;
                OnPropertyChanged("BillingAddressFontFamily");
            }
        }

        public FontSize BillingAddressFontSize
        {
            get
            {
                if (billingAddressFontSize == null)
                {
                    // Matched against FontSizes, like the other body-text sizes.
                    billingAddressFontSize =
                        FontSizes.Single(s => s.Size == documentSettings.BillingAddressFontSize);
                }
                return billingAddressFontSize;
            }
            set
            {
                billingAddressFontSize = value;
                OnPropertyChanged("BillingAddressFontSize");
            }
        }

        #endregion

        #region Summary

        public FontFamily SummaryFontFamily
        {
            get
            {
                if (summaryFontFamily == null)
                {
                    // Looked up by exact Source name, like the other families.
                    summaryFontFamily = paths.FontFamilies.Where(s => s.Source == documentSettings.SummaryFontFamily)
                        .FirstOrDefault();
                }

                return summaryFontFamily;
            }
            set
            {
                summaryFontFamily = value;
                OnPropertyChanged("SummaryFontFamily");
            }
        }

        public FontSize SummaryFontSize
        {
            get
            {
                if (summaryFontSize == null)
                {
                    // The Single lookup against the body sizes 14, 13 and 12.
                    summaryFontSize = FontSizes.Single(s => s.Size == documentSettings.SummaryFontSize);
                }
                return summaryFontSize;
            }
            set
            {
                summaryFontSize = value;
                OnPropertyChanged("SummaryFontSize");
            }
        }

        #endregion

        #region Total

        public FontFamily TotalFontFamily
        {
            get
            {
                if (totalFontFamily == null)
                {
                    // Looked up by exact Source name, like the other families.
                    totalFontFamily = paths.FontFamilies.Where(s => s.Source == documentSettings.TotalFontFamily)
                        .FirstOrDefault();
                }

                return totalFontFamily;
            }
            set
            {
                totalFontFamily = value;
                OnPropertyChanged("TotalFontFamily");
            }
        }

        public FontSize TotalFontSize
        {
            get
            {
                // Example: a stored 18 resolves to the Big entry of FontSizesExtend.
                if (totalFontSize == null)
                {
                    // Uses the extended list, like the title size.
                    totalFontSize = FontSizesExtend.Single(s => s.Size == documentSettings.TotalFontSize);
                }
                return totalFontSize;
            }
            set
            {
                totalFontSize = value;
                OnPropertyChanged("TotalFontSize");
            }
        }

        #endregion

        #region Bank

        public FontFamily BankFontFamily
        {
            get
            {
                if (bankFontFamily == null)
                {
                    // The same lookup pattern, with first match by Source.
                    bankFontFamily = paths.FontFamilies.Where(s => s.Source == documentSettings.BankFontFamily)
                        .FirstOrDefault();
                }

                return bankFontFamily;
            }
            set
            {
                bankFontFamily = value;
                OnPropertyChanged("BankFontFamily");
            }
        }

        public FontSize BankFontSize
        {
            get
            {
                if (bankFontSize == null)
                {
                    // Matched against the body list of 14, 13 and 12.
                    bankFontSize =
                        FontSizes.Single(s => s.Size == documentSettings.BankFontSize);
                }
                return bankFontSize;
            }
            set
            {
                bankFontSize = value;
                OnPropertyChanged("BankFontSize");
            }
        }

        #endregion

        #region Invoice Message

        public FontFamily InvoiceMessageFontFamily
        {
            get
            {
                if (invoiceMessageFontFamily == null)
                {
                    // Resolved the same way as the other families.
                    invoiceMessageFontFamily = paths.FontFamilies.Where(s => s.Source == documentSettings.InvoiceMessageFontFamily)
                        .FirstOrDefault();
                }

                return invoiceMessageFontFamily;
            }
            set
            {
                invoiceMessageFontFamily = value;
                OnPropertyChanged("InvoiceMessageFontFamily");
            }
        }

        public FontSize InvoiceMessageFontSize
        {
            get
            {
                if (invoiceMessageFontSize == null)
                {
                    // Matched against the body-text list, like the table item size.
                    invoiceMessageFontSize =
                        FontSizes.Single(s => s.Size == documentSettings.InvoiceMessageFontSize);
                }
                return invoiceMessageFontSize;
            }
            set
            {
                invoiceMessageFontSize = value;
                OnPropertyChanged("InvoiceMessageFontSize");
            }
        }

        #endregion

        #region Page Numbering

        public FontFamily PageNumberingFontFamily
        {
            get
            {
                if (pageNumberingFontFamily == null)
                {
                    // Looked up by exact Source name, like the other families.
                    pageNumberingFontFamily = paths.FontFamilies
                        .Where(s => s.Source == documentSettings.PageNumberingFontFamily).FirstOrDefault();
                }
                return pageNumberingFontFamily;
            }
            set
            {
                pageNumberingFontFamily = value;
                OnPropertyChanged("PageNumberingFontFamily");
            }
        }

        public FontSize PageNumberingFontSize
        {
            get
            {
                if (pageNumberingFontSize == null)
                {
                    // Resolved against the body-text list, so a stored 18 would not be found here.
                    pageNumberingFontSize = FontSizes.Single(s => s.Size == documentSettings.PageNumberingFontSize);
                }
                return pageNumberingFontSize;
            }
            set
            {
                pageNumberingFontSize = value;
                OnPropertyChanged("PageNumberingFontSize");
            }
        }

        #endregion

        #region Show flag

        /// <summary>
        /// The nullable field marks "not loaded yet". After the first read it holds the stored flag
        /// and stays non-null, so the cast below cannot fail.
        /// </summary>
        public bool ShowHorizontalLines
        {
            get
            {
                if (showHorizontalLines == null)
                {
                    // Copied from the store only on the first read. Later edits live in the field
                    // until Save.
                    showHorizontalLines = documentSettings.ShowHorizontalLines;
                }

                // Cannot be null here, because the branch above always fills the field from a
                // non-nullable source first.
                return (bool) showHorizontalLines;
            }
            set
            {
                showHorizontalLines = value;
                OnPropertyChanged("ShowHorizontalLines");
            }
        }

        public bool ShowVerticalLines
        {
            get
            {
                if (showVerticalLines == null)
                {
                    // Loaded on the first read, in the same way as ShowHorizontalLines.
                    showVerticalLines = documentSettings.ShowVerticalLines;
                }

                // Non-null at this point, because the branch above fills the field before the
                // cast.
                return (bool) showVerticalLines;
            }
            set
            {
                showVerticalLines = value;
                OnPropertyChanged("ShowVerticalLines");
            }
        }

        public int TableBorderThickness
        {
            get
            {
                if (tableBorderThickness == null)
                {
                    // Loaded once from the store. Any int, including zero, is accepted as it is.
                    tableBorderThickness = documentSettings.TableBorderThickness;
                }

                // The cast is safe after the branch above has filled the field.
                return (int) tableBorderThickness;
            }
            set
            {
                tableBorderThickness = value;
                OnPropertyChanged("TableBorderThickness");
            }
        }

        public bool ShowPageNumbering
        {
            get
            {
                if (showPageNumbering == null)
                {
                    // Loaded on the first read. Save writes it back with the page-numbering fonts.
                    showPageNumbering = documentSettings.ShowPageNumbering;
                }

                return (bool) showPageNumbering;
            }
            set
            {
                showPageNumbering = value;
                OnPropertyChanged("ShowPageNumbering");
            }
        }

        public bool ShowEmptyRows
        {
            get
            {
                if (showEmptyRows == null)
                {
                    // Loaded on the first read, in the same way as the other flags.
                    showEmptyRows = documentSettings.ShowEmptyRows;
                }

                // The field was filled above, so this cast has a value.
                return (bool)showEmptyRows;
            }
            set
            {
                showEmptyRows = value;
                OnPropertyChanged("ShowEmptyRows");
            }
        }

        #endregion

        /// <summary>
        /// Reads every property through its getter, so values the user never touched are loaded
        /// from documentSettings and written back unchanged. Any getter that throws stops the save
        /// partway, and the fields already assigned remain changed.
        /// </summary>
        public void Save()
        {
            // The flags and thickness are written first. Their getters only copy stored values, so
            // they are stored before any font lookup runs.
            documentSettings.ShowHorizontalLines = ShowHorizontalLines;
            documentSettings.ShowVerticalLines = ShowVerticalLines;
            documentSettings.TableBorderThickness = TableBorderThickness;
            documentSettings.ShowEmptyRows = ShowEmptyRows;

            #region Invoice Items

            // Stores the font by its Source name, which is the key the getters match against when
            // the page is opened again.
            documentSettings.TableItemFontFamily = (TableItemFontFamily).Source;
            // Writes the numeric Size, not the Name label. The size getters match on this number
            // when the page opens again.
            documentSettings.TableItemFontSize = TableItemFontSize.Size;

            #endregion

            #region Title

            // This read can throw, because the title family getter uses Single.
            documentSettings.DocumentTitleFontFamily = DocumentTitleFontFamily.Source;
            documentSettings.DocumentTitleFontSize = DocumentTitleFontSize.Size;

            #endregion

            #region Invoice Address Name

            // Like the other family lines, this stores the Source string that the getter matched.
            documentSettings.InvoiceAddressNameFontFamily = InvoiceAddressNameFontFamily.Source;
            documentSettings.InvoiceAddressNameFontSize = InvoiceAddressNameFontSize.Size;

            #endregion

            #region Invoice Details

            // Reading the size getter here loads it if the user never opened that choice.
            documentSettings.InvoiceDetailsFontFamily = InvoiceDetailsFontFamily.Source;
            documentSettings.InvoiceDetailsFontSize = InvoiceDetailsFontSize.Size;

            #endregion

            #region Billing Address

            // Written back by Source, the same key that BillingAddressFontFamily matches on.
            documentSettings.BillingAddressFontFamily = (BillingAddressFontFamily).Source;
            documentSettings.BillingAddressFontSize = BillingAddressFontSize.Size;

            #endregion

            #region Summary

            // Summary font and size are written as a pair.
            documentSettings.SummaryFontFamily = (SummaryFontFamily).Source;
            documentSettings.SummaryFontSize = SummaryFontSize.Size;

            #endregion

            #region Bank

            // The bank settings are saved before the invoice message and the total, which differs
            // from the order of the properties. Order matters only if a getter throws.
            documentSettings.BankFontFamily = BankFontFamily.Source;
            documentSettings.BankFontSize = BankFontSize.Size;

            #endregion

            #region Invoice Message

            documentSettings.InvoiceMessageFontFamily = InvoiceMessageFontFamily.Source;
            documentSettings.InvoiceMessageFontSize = InvoiceMessageFontSize.Size;

            #endregion

            #region Total

            // The total size read here comes from FontSizesExtend, so 18 or 24 can be stored.
            documentSettings.TotalFontFamily = TotalFontFamily.Source;
            documentSettings.TotalFontSize = TotalFontSize.Size;

            #endregion

            #region Page Number

            // Written back by Source for the page-number text.
            documentSettings.PageNumberingFontFamily = PageNumberingFontFamily.Source;
            documentSettings.PageNumberingFontSize = PageNumberingFontSize.Size;
            // ShowPageNumbering is saved here next to its font settings, not with the other flags
            // at the top.
            documentSettings.ShowPageNumbering = ShowPageNumbering;

            #endregion
        }

        #region Helpers

        /// <summary>
        /// A display name paired with a point size, so a localized label can be shown for each
        /// numeric size.
        /// </summary>
        public class FontSize
        {
            /// <summary>
            /// Returned by ToString, so this localized label is what a ComboBox shows for the
            /// entry.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Compared with == against the stored size by each size getter. Example: a stored 13
            /// equals 13.0 and matches the Small entry.
            /// </summary>
            public double Size { get; set; }

            /// <summary>
            /// We need to implement this to get desired results inside ComboBox.
            /// </summary>
            public override string ToString() => Name;
        }

        #endregion
    }
}
