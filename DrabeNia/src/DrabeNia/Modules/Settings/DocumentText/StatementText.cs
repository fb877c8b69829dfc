/*
 * Presents the editable captions of a statement, such as the title, recipient, date range, column
 * headers and balance, as TextItem objects, and writes the edited custom names back to the
 * document settings. Each property getter builds a fresh TextItem from the base class's
 * GetDocumentText, passing a section, a place type, the property's own name and the stored custom
 * text, and keeps it in a backing field. Items collects these in display order once, and SaveText
 * later reads the backing fields. Every property must therefore have been read before SaveText,
 * and edits must be made on the instances those fields currently hold.
 */
using System.Collections.Generic;

namespace DrabeNia.Modules.Settings.DocumentText
{
    public class StatementText : BaseDocumentText, IStatementText
    {
        public StatementText(IConfigurationSettings settings, IDocumentSettings documentSettings) 
            : base(settings, documentSettings)
        {

        }

        /// <summary>
        /// Built once on first access; it holds the TextItem instances created at that moment.
        /// </summary>
        private List<TextItem> items;

        public List<TextItem> Items
        {
            get
            {
                if (items == null)
                {
                    // Thirteen items: one title, one address, two document details, eight column
                    // captions including InvoiceNoText, and one summary. The order here is the
                    // order the list shows them in.
                    items = new List<TextItem>() { StatementTitle
                    , StatementTo, StatementDateFrom, StatementDateTo, StatementInvoiceDateColumn, StatementInvoiceNumberColumn
                    , StatementInvoiceNoText, StatementAmountColumn, StatementPaymentColumn, StatementBalanceColumn, StatementDateColumn, StatementDescriptionColumn, StatementBalance };
                }
                return items;
            }
        }


        private TextItem statementTitle;
        /// <summary>
        /// Calls GetDocumentText again on every read and replaces the backing field. Reading this
        /// property after Items was built yields a new object, and SaveText then takes its
        /// CustomName, not the one in the Items list.
        /// </summary>
        public TextItem StatementTitle
        {
            get
            {
                // The property name is passed as the item's key, and the stored custom text from
                // document settings as its current value.
                statementTitle = GetDocumentText(Section.Statement, PlaceType.Title, nameof(StatementTitle), documentSettings.StatementTitle);
                return statementTitle;
            }
        }

        private TextItem statementTo;
        public TextItem StatementTo
        {
            get
            {
                // Classed as an address place rather than a title or column.
                statementTo = GetDocumentText(Section.Statement, PlaceType.Address, nameof(StatementTo), documentSettings.StatementTo);
                return statementTo;
            }
        }


        private TextItem statementDateFrom;
        public TextItem StatementDateFrom
        {
            get
            {
                // Both date-range captions share the DocumentDetails place type.
                statementDateFrom = GetDocumentText(Section.Statement, PlaceType.DocumentDetails, nameof(StatementDateFrom), documentSettings.StatementDateFrom);
                return statementDateFrom;
            }
        }

        private TextItem statementDateTo;
        public TextItem StatementDateTo
        {
            get
            {
                statementDateTo = GetDocumentText(Section.Statement, PlaceType.DocumentDetails, nameof(StatementDateTo), documentSettings.StatementDateTo);
                return statementDateTo;
            }
        }


        private TextItem statementInvoiceDateColumn;
        public TextItem StatementInvoiceDateColumn
        {
            get
            {
                statementInvoiceDateColumn = GetDocumentText(Section.Statement, PlaceType.Column, nameof(StatementInvoiceDateColumn), documentSettings.StatementInvoiceDateColumn);
                return statementInvoiceDateColumn;
            }
        }

        private TextItem statementInvoiceNumberColumn;
        public TextItem StatementInvoiceNumberColumn
        {
            get
            {
                statementInvoiceNumberColumn = GetDocumentText(Section.Statement, PlaceType.Column, nameof(StatementInvoiceNumberColumn), documentSettings.StatementInvoiceNumberColumn);
                return statementInvoiceNumberColumn;
            }
        }

        private TextItem statementAmountColumn;
        public TextItem StatementAmountColumn
        {
            get
            {
                statementAmountColumn = GetDocumentText(Section.Statement, PlaceType.Column, nameof(StatementAmountColumn), documentSettings.StatementAmountColumn);
                return statementAmountColumn;
            }
        }

        private TextItem statementDateColumn;
        public TextItem StatementDateColumn
        {
            get
            {
                statementDateColumn = GetDocumentText(Section.Statement, PlaceType.Column, nameof(StatementDateColumn), documentSettings.StatementDateColumn);
                return statementDateColumn;
            }
        }

        private TextItem statementDescriptionColumn;
        public TextItem StatementDescriptionColumn
        {
            get
            {
                statementDescriptionColumn = GetDocumentText(Section.Statement, PlaceType.Column, nameof(StatementDescriptionColumn), documentSettings.StatementDescriptionColumn);
                return statementDescriptionColumn;
            }
        }

        private TextItem statementInvoiceNoText;
        public TextItem StatementInvoiceNoText
        {
            get
            {
                // Grouped with the column captions, although its name ends in Text rather than
                // Column.
                statementInvoiceNoText = GetDocumentText(Section.Statement, PlaceType.Column, nameof(StatementInvoiceNoText), documentSettings.StatementInvoiceNoText);
                return statementInvoiceNoText;
            }
        }

        private TextItem statementPaymentColumn;
        public TextItem StatementPaymentColumn
        {
            get
            {
                statementPaymentColumn = GetDocumentText(Section.Statement, PlaceType.Column, nameof(StatementPaymentColumn), documentSettings.StatementPaymentColumn);
                return statementPaymentColumn;
            }
        }

        private TextItem statementBalanceColumn;
        public TextItem StatementBalanceColumn
        {
            get
            {
                statementBalanceColumn = GetDocumentText(Section.Statement, PlaceType.Column, nameof(StatementBalanceColumn), documentSettings.StatementBalanceColumn);
                return statementBalanceColumn;
            }
        }

        private TextItem statementBalance;
        public TextItem StatementBalance
        {
            get
            {
                // Stored under StatementBalanceTotal, not a setting named after this property, and
                // typed as a summary item.
                statementBalance = GetDocumentText(Section.Statement, PlaceType.Summary, nameof(StatementBalance), documentSettings.StatementBalanceTotal);
                return statementBalance;
            }
        }

        /// <summary>
        /// Copies each item's CustomName back to the matching setting; a null or empty name is
        /// written as is, and TextItem then falls back to its default name. Throws if any backing
        /// field is still null because its property was never read.
        /// </summary>
        public void SaveText()
        {
           documentSettings.StatementTitle = statementTitle.CustomName;
           documentSettings.StatementTo = statementTo.CustomName;
           documentSettings.StatementDateFrom = statementDateFrom.CustomName;
           documentSettings.StatementDateTo = statementDateTo.CustomName;
           documentSettings.StatementInvoiceDateColumn = statementInvoiceDateColumn.CustomName;
           documentSettings.StatementInvoiceNumberColumn = statementInvoiceNumberColumn.CustomName;
           documentSettings.StatementAmountColumn = statementAmountColumn.CustomName;
           documentSettings.StatementPaymentColumn = statementPaymentColumn.CustomName;
           documentSettings.StatementBalanceColumn = statementBalanceColumn.CustomName;
           documentSettings.StatementBalanceTotal = statementBalance.CustomName;
           documentSettings.StatementDateColumn = statementDateColumn.CustomName;
           documentSettings.StatementDescriptionColumn = statementDescriptionColumn.CustomName;
           documentSettings.StatementInvoiceNoText = statementInvoiceNoText.CustomName;
        }
    }
}
