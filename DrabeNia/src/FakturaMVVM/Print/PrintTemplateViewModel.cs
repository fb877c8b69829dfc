/*
 * Builds the data a print template binds to for one document: visibility flags and a column width
 * from the document settings, labels picked by document type, the document's line items joined
 * from the model collections, and an ordered list of summary rows. PrintTemplateViewModel reads
 * and caches the joined rows once in Items. ItemsSource and SummaryItems filter and total those
 * cached rows again on every read. DrawTable is a separate helper that fills a flow-document
 * Table. It collects header or item cells in a pending list and turns them into a row when
 * AddNewRow is called.
 */
using FakturaMVVM.Config;
using FakturaMVVM.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FakturaMVVM.Print
{
    public class PrintTemplateViewModel : PrintTemplateBase
    {
        #region Visibility and customizable text

        /// <summary>
        /// Returns a grid length so the units column can be bound to a column width: 0.6 star
        /// shares space in proportion with the other star columns, while a zero-pixel width hides
        /// the column completely.
        /// </summary>
        public GridLength ShowUnitsColumn
        {
            get
            {
                if (Configuration.DocumentSettings.ShowUnitsColumn)
                {
                    GridLength col = new GridLength(0.6, GridUnitType.Star);
                    return col;
                }
                else
                {
                    GridLength col = new GridLength(0, GridUnitType.Pixel);
                    return col;
                }
            }
        }
        /// <summary>
        /// Collapsed hides the element and also removes it from layout, so hidden sections leave no
        /// gap; the same pattern is used by the settings-driven properties below.
        /// </summary>
        public Visibility DescriptionVisibility
        {
            get
            {
                if (Configuration.DocumentSettings.ShowProductDesription)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility ShowPaymentMethod
        {
            get
            {
                if (Configuration.DocumentSettings.ShowPaymentMethod)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility DisplayDueDate
        {
            get
            {
                if (Configuration.DocumentSettings.ShowDueDate)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Unlike its neighbours, this depends on the document's own text rather than a setting: a
        /// null or empty message hides the block.
        /// </summary>
        public Visibility ShowDocumentMessage
        {
            get
            {
                if (string.IsNullOrEmpty(Document.Message))
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        public Visibility ShowPaymentTerms
        {
            get
            {
                if (Configuration.DocumentSettings.ShowPaymentTerms)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility ShowPurchaseOrder
        {
            get
            {
                if (Configuration.DocumentSettings.ShowPurchaseOrder)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility ShowSalesman
        {
            get
            {
                if (Configuration.DocumentSettings.ShowSalesman)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public string DocumentNumber { get; set; }
        public string DocumentDate { get; set; }
        public string PurchaseOrderText { get; set; }
        /// <summary>
        /// TotalDays is a double, so mismatched times give fractions: issue on the 1st and due on
        /// the 15th at the same time yields "14" followed by the configured label, and a due date
        /// before the issue date gives a negative number.
        /// </summary>
        public string PaymentDays
        {
            get
            {
                double days = (Document.DueDate - Document.IssueDate).TotalDays;
                return $"{days} {Configuration.DocumentSettings.PaymentDays}";
            }
        }

        #endregion

        #region Fill template

        /// <summary>
        /// Cache of the joined rows. It stays null until first read with a Document set and is
        /// never reset, so later changes to the model collections are not reflected.
        /// </summary>
        private List<PrintTemplateItem> items;
        private List<PrintTemplateItem> Items
        {
            get
            {
                // With no Document the getter returns null and no query runs.
                if (items == null && Document != null)
                {
                    int rowNum = 0;

                    // Both joins are inner joins, so a document line whose product or tax rate ID
                    // has no match is left out of the printout.
                    var docItems = from d in FakturaModel.DocumentItems.Collection
                                   join p in FakturaModel.Products.Collection
                                   on d.ProductID equals p.ID

                                   join t in FakturaModel.TaxRates.Collection
                                   on d.TaxRateID equals t.ID

                                   where d.DocumentID == Document.ID

                                   select new PrintTemplateItem
                                   {
                                       // The counter is incremented inside the projection, so
                                       // numbering follows enumeration order and skips shipping
                                       // lines: product, shipping, service gives 1, 0, 2. Discount
                                       // lines still get numbers.
                                       RowNumber = p.Type == ProductType.Shipping ? 0 : ++rowNum,
                                       Name = string.IsNullOrEmpty(d.ProductName) ? p.Name : d.ProductName,
                                       Description = d.Description,
                                       Quantity = d.Quantity,
                                       Units = d.Units,
                                       UnitPrice = d.UnitPrice,
                                       SubTotal = d.SubTotal,
                                       Discount = d.Discount ?? 0,
                                       TaxAmount = d.TaxAmount,
                                       TaxRate = t,
                                       Total = d.Total,
                                       Type = p.Type
                                   };

                    // Materialising once matters: the query has a side effect on rowNum, and
                    // enumerating it again would continue counting from the last number.
                    items = docItems.ToList();
                }
                return items;
            }
        }
        public List<PrintTemplateItem> ItemsSource
        {
            get
            {
                // Shipping lines are always kept out of the table because they appear in the
                // summary. Discount lines are excluded only when DiscountInSummary is on; with it
                // off, every non-shipping line is listed.
                var query = from s in Items
                            where s.Type != ProductType.Shipping
                            && (Configuration.DocumentSettings.DiscountInSummary
                            && s.Type != ProductType.Discount
                            || !Configuration.DocumentSettings.DiscountInSummary)
                            select s;

                // A new list is built on every read, while Items itself stays cached.
                return query.ToList();
            }
        }
        public List<PrintTemplateSummaryItem> SummaryItems
        {
            get
            {
                List<PrintTemplateSummaryItem> items = new List<PrintTemplateSummaryItem>();

                // The discount row appears only if the setting is on and at least one discount
                // line exists. Otherwise the subtotal that already includes discount lines is
                // shown, so a discount is never counted twice. Rows are added in a fixed order:
                // subtotal, discount, delivery, tax, total, paid, balance.
                if (Configuration.DocumentSettings.DiscountInSummary
                    && Items.Where(s => s.Type == ProductType.Discount).Any())
                {
                    if (Configuration.DocumentSettings.ShowSubtotal)
                        items.Add(GetSubtotalBeforeDiscount());

                    items.Add(GetDiscount());
                }
                else
                {
                    if (Configuration.DocumentSettings.ShowSubtotal)
                        items.Add(GetSubtotalAfterDiscount());
                }

                // Delivery rows do not depend on any setting; they appear whenever the document
                // has a shipping line.
                if (Items.Where(s => s.Type == ProductType.Shipping).Any())
                    items.AddRange(GetDelivery());

                if (Configuration.DocumentSettings.ShowTaxTotal)
                    items.AddRange(GetTaxRates());

                if (Configuration.DocumentSettings.ShowTotal)
                    items.Add(GetTotal());

                if (Configuration.DocumentSettings.ShowPaid)
                    items.Add(GetPaid());

                if (Configuration.DocumentSettings.ShowBalanceDue)
                    items.Add(GetBalance());

                return items;
            }
        }

        #endregion

        /// <summary>
        /// Document must be assigned first, because TextOnDocument and the message selection both
        /// read it.
        /// </summary>
        public PrintTemplateViewModel(Document document)
        {
            Document = document;
            BankVisibility = Configuration.DocumentSettings.ShowBankOnInvoice ?
                Visibility.Visible : Visibility.Collapsed;

            TextOnDocument();

            // Any type other than Proforma or Quote falls through to the invoice messages.
            if (document.Type == DocumentType.Proforma)
            {
                TopMessage = new DocumentMessages.DocumentMessage(new DocumentMessages.ProformaTopMessage());
                BottomMessage = new DocumentMessages.DocumentMessage(new DocumentMessages.ProformaBottomMessage());
            }
            else if (document.Type == DocumentType.Quote)
            {
                TopMessage = new DocumentMessages.DocumentMessage(new DocumentMessages.QuoteTopMessage());
                BottomMessage = new DocumentMessages.DocumentMessage(new DocumentMessages.QuoteBottomMessage());
            }
            else
            {
                TopMessage = new DocumentMessages.DocumentMessage(new DocumentMessages.InvoiceTopMessage());
                BottomMessage = new DocumentMessages.DocumentMessage(new DocumentMessages.InvoiceBottomMessage());
            }
        }

        #region Methods

        /// <summary>
        /// Only Invoice, Quote and Proforma are handled. For any other type the four labels keep
        /// their previous values, which for the three properties declared here is null.
        /// </summary>
        private void TextOnDocument()
        {
            if(Document.Type == DocumentType.Invoice)
            {
                DocumentTitle = Configuration.DocumentText.InvoiceTitle.ToString();
                DocumentNumber = Configuration.DocumentText.InvoiceNumber.ToString();
                DocumentDate = Configuration.DocumentText.InvoiceDate.ToString();
                PurchaseOrderText = Configuration.DocumentText.InvoicePurchaseOrder.ToString();
            }
            else if(Document.Type == DocumentType.Quote)
            {
                DocumentTitle = Configuration.DocumentText.QuotationTitle.ToString();
                DocumentNumber = Configuration.DocumentText.QuotationNumber.ToString();
                DocumentDate = Configuration.DocumentText.QuotationDate.ToString();
                PurchaseOrderText = Configuration.DocumentText.QuotationPurchaseOrder.ToString();
            }
            else if(Document.Type == DocumentType.Proforma)
            {
                DocumentTitle = Configuration.DocumentText.ProformaTitle.ToString();
                DocumentNumber = Configuration.DocumentText.ProformaNumber.ToString();
                DocumentDate = Configuration.DocumentText.ProformaDate.ToString();
                PurchaseOrderText = Configuration.DocumentText.ProformaPurchaseOrder.ToString();
            }
        }
        /// <summary>
        /// Shipping lines are grouped by name and their Totals summed: two "Courier" lines of 10
        /// and 5 become one row of 15. Lines with different names stay separate rows.
        /// </summary>
        private List<PrintTemplateSummaryItem> GetDelivery()
        {
            var query =
                    from i in Items
                    where i.Type == ProductType.Shipping
                    group i by new { i.Name } into d

                    select new PrintTemplateSummaryItem
                    {
                        Name = d.Key.Name,
                        Value = d.Sum(s => s.Total),
                        ValueFormat = d.Sum(s => s.Total).ToString(format, Configuration.GetCultureInfo)
                    };

            return query.ToList();
        }
        private PrintTemplateSummaryItem GetDiscount()
        {
            // Sums Total, which includes tax, while both subtotals sum SubTotal.
            decimal sum = Items.Where(s => s.Type == ProductType.Discount).Sum(s => s.Total);

            return new PrintTemplateSummaryItem
            {
                Name = Configuration.DocumentText.DiscountName.ToString(),
                Value = sum,
                ValueFormat = sum.ToString(format, Configuration.GetCultureInfo)
            };
        }
        private PrintTemplateSummaryItem GetSubtotalAfterDiscount()
        {
            // Differs from the before-discount figure only by the discount lines' SubTotal; both
            // leave shipping out. If products total 100 and a discount line carries a SubTotal of
            // -10, this gives 90 and the other gives 100.
            decimal sum = Items.Where(s => s.Type == ProductType.Product
            || s.Type == ProductType.Service
            || s.Type == ProductType.Discount).Sum(s => s.SubTotal);

            return new PrintTemplateSummaryItem
            {
                Name = Configuration.DocumentText.SubtotalSummary.ToString(),
                Value = sum,
                ValueFormat = sum.ToString(format, Configuration.GetCultureInfo)
            };
        }
        private PrintTemplateSummaryItem GetSubtotalBeforeDiscount()
        {
            decimal sum = Items.Where(s => s.Type == ProductType.Product
            || s.Type == ProductType.Service).Sum(s => s.SubTotal);

            return new PrintTemplateSummaryItem
            {
                Name = Configuration.DocumentText.SubtotalSummary.ToString(),
                Value = sum,
                ValueFormat = sum.ToString(format, Configuration.GetCultureInfo)
            };
        }
        private List<PrintTemplateSummaryItem> GetTaxRates()
        {
            // Lines whose tax rate ID is 1 are skipped. Grouping is by the rate's string form, so
            // distinct rate records that print the same text merge into one row. Shipping lines
            // are included here even though they are left out of both subtotals.
            var query =
                from s in Items
                where s.TaxRate.ID != 1
                group s by new { Name = s.TaxRate.ToString() } into g

                select new PrintTemplateSummaryItem
                {
                    Name = g.Key.Name,
                    Value = g.Sum(s => s.TaxAmount),
                    ValueFormat = g.Sum(s => s.TaxAmount).ToString(format, Configuration.GetCultureInfo)
                };

            return query.ToList();
        }
        /// <summary>
        /// IsTotal marks this row apart from the others, and its text comes from TotalFormat
        /// instead of the shared format string.
        /// </summary>
        private PrintTemplateSummaryItem GetTotal()
        {
            return new PrintTemplateSummaryItem
            {
                IsTotal = true,
                Name = Configuration.DocumentText.TotalSummary.ToString(),
                Value = Document.Total,
                ValueFormat = TotalFormat()
            };
        }
        private PrintTemplateSummaryItem GetPaid()
        {
            return new PrintTemplateSummaryItem
            {
                Name = Configuration.DocumentText.Paid.ToString(),
                Value = Document.Payments,
                ValueFormat = Document.Payments.ToString(format, Configuration.GetCultureInfo)
            };
        }
        private PrintTemplateSummaryItem GetBalance()
        {
            return new PrintTemplateSummaryItem
            {
                Name = Configuration.DocumentText.BalanceDue.ToString(),
                Value = Document.Balance,
                ValueFormat = Document.Balance.ToString(format, Configuration.GetCultureInfo)
            };
        }
        /// <summary>
        /// Showing the currency name takes precedence over the symbol setting. N2 gives two
        /// decimals with culture grouping, so 1234.5 becomes "1,234.50" plus the currency name
        /// under an en-US culture. C2 uses the culture's own currency symbol and placement.
        /// </summary>
        public string TotalFormat()
        {
            if (Configuration.DocumentSettings.ShowCurrencyName)
                return $"{Document.Total.ToString("N2", Configuration.GetCultureInfo)} {Configuration.Settings.CurrencyType.Name}";
            else if(Configuration.DocumentSettings.ShowCurrencySymbolInSummary)
                return Document.Total.ToString("C2", Configuration.GetCultureInfo);
            else
                return Document.Total.ToString("N2", Configuration.GetCultureInfo);
        }
        #endregion
    }
    /// <summary>
    /// Draws into a Table it is given instead of owning one. Columns are added as header cells are
    /// created, and each row is finished with AddNewRow.
    /// </summary>
    public class DrawTable
    {
        Table table;
        /// <summary>
        /// Cells waiting for the next AddNewRow. Header and item cells share this list, so a row
        /// can mix both if calls are interleaved.
        /// </summary>
        List<TableCell> tableCellcs = new List<TableCell>();

        public Thickness BorderThickness { get; set; } = new Thickness(0, 0, 0, 1);
        public FontWeight FontWeight = FontWeights.SemiBold;
        public FontFamily FontFamily = new FontFamily("Segoe");
        public Brush BorderBrush = Brushes.LightGray;
        public double FontSize { get; set; } = 13;
        /// <summary>
        /// Read once when the object is created: A5 pages start with 6 rows and every other page
        /// size starts with 10. CountRows then counts this down.
        /// </summary>
        public int emptyRows = Configuration.DocumentSettings.PageSize == "A5" ? 6 : 10;
        /// <summary>
        /// Adds a single row group, and every row is written into RowGroups[0]. Rows added to other
        /// groups are not handled here.
        /// </summary>
        public DrawTable(Table table)
        {
            this.table = table;
            table.RowGroups.Add(new TableRowGroup());
        }
        /// <summary>
        /// Besides queuing the header cell, this adds a TableColumn to the table straight away
        /// through headerColumn. Column widths therefore follow the order of AddColumn calls.
        /// </summary>
        public void AddColumn(string name, double columnWidth, TextAlignment textAligment = TextAlignment.Center, GridUnitType type = GridUnitType.Star)
        {
            tableCellcs.Add(headerColumn(name, columnWidth, textAligment, type));
        }
        /// <summary>
        /// The cells are moved into the row before the list is cleared. Clearing only empties the
        /// pending list and leaves the new row intact.
        /// </summary>
        public void AddNewRow()
        {
            AddRow(tableCellcs);
            tableCellcs.Clear();
        }
        void AddRow(List<TableCell> cells)
        {
            TableRow row = new TableRow();
            foreach (var cell in cells)
            {
                row.Cells.Add(cell);
            }
            table.RowGroups[0].Rows.Add(row);
        }

        public void AddRowCell(string name, TextAlignment textAlignment = TextAlignment.Center)
        {
            tableCellcs.Add(itemCell(name, textAlignment));
        }

        /// <summary>
        /// Builds the same kind of cell as AddRowCell, with Center as the default alignment.
        /// </summary>
        public void AddSummaryRowCell(string name, TextAlignment textAlignment = TextAlignment.Center)
        {
            tableCellcs.Add(itemCell(name, textAlignment));
        }

        /// <summary>
        /// Public and has a side effect: every call appends a table column as well as returning the
        /// shaded header cell, so calling it directly also changes the column count.
        /// </summary>
        public TableCell headerColumn(string columnName, double columnWidth, TextAlignment textAligment = TextAlignment.Center, GridUnitType type = GridUnitType.Star)
        {
            TableColumn tableColumn = new TableColumn
            {
                Width = new GridLength(columnWidth, type),
            };
            table.Columns.Add(tableColumn);

            TableCell tableCell = new TableCell
            {
                BorderBrush = BorderBrush,
                BorderThickness = this.BorderThickness,
                Padding = new Thickness(2),
                Background = Brushes.WhiteSmoke,
                TextAlignment = textAligment
            };

            Paragraph paragraph = new Paragraph
            {
                FontFamily = FontFamily,
                FontSize = FontSize,
                FontWeight = this.FontWeight,
                Margin = new Thickness(0, 0, 0, 1)
            };

            Run run = new Run();
            run.Text = columnName;
            paragraph.Inlines.Add(run);
            tableCell.Blocks.Add(paragraph);
            return tableCell;
        }

        /// <summary>
        /// The Right default here only applies to direct calls. The public wrappers always pass
        /// their own Center default.
        /// </summary>
        TableCell itemCell(string text, TextAlignment textAligment = TextAlignment.Right)
        {
            TableCell cell = new TableCell
            {
                BorderBrush = BorderBrush,
                BorderThickness = this.BorderThickness,
                TextAlignment = textAligment
            };

            Paragraph paragraph = new Paragraph
            {
                FontFamily = FontFamily,
                FontSize = FontSize,
                FontWeight = this.FontWeight,
                Margin = new Thickness(2)
            };

            Run run = new Run();
            run.Text = text;
            paragraph.Inlines.Add(run);
            cell.Blocks.Add(paragraph);
            return cell;
        }
        /// <summary>
        /// The count of pieces is the number of newline characters plus one, so "a\nb" lowers
        /// emptyRows by 2 and an empty string lowers it by 1. Nothing stops the value going
        /// negative.
        /// </summary>
        public void CountRows(string str)
        {
            var i = str.Split('\n');
            emptyRows = emptyRows - i.Count();
        }
    }
}
