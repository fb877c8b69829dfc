/*
 * Builds the item grid of a printed document as a WPF flow-document Table, with header rows, one
 * row per item, optional padding rows and the border layout. The constructor reads font, border
 * and tax settings, creates the table's single row group and adds one or two empty header rows.
 * DrawColumns must run before DrawItems: it creates the TableColumns and header cells, and
 * DrawItems relies on row 0 (and row 1 when several tax rates are active) being header rows. Both
 * methods read the same column switches from the customize object, so each item row gets one cell
 * per column, and the border pass counts cells on that basis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print.Model;

namespace DrabeNia.Print
{

    /// <summary>
    /// Fills the Table passed to its constructor. Every header and item row goes into RowGroups[0],
    /// which the constructor creates.
    /// </summary>
    public class DrawItemsTable
    {
        /// <summary>
        /// Width of the outer frame and the header-to-items separator. The constructor replaces it
        /// with the configured TableBorderThickness.
        /// </summary>
        private int borderThickness = 1;
        private Abstract.ISettings settings;
        private ITextOnDocument textOnDocument;
        private Modules.Settings.ICustomizeDocument customizeDocument;

        //vertical Borders
        private int borderThickenssHorizontal;
        /// <summary>
        /// Width of the inner vertical lines between cells: borderThickness when ShowVerticalLines
        /// is set, otherwise 0. The horizontal field above works the same way for lines between
        /// item rows, using ShowHorizontalLines.
        /// </summary>
        private int borderThickessVertical;

        private Table table;
        /// <summary>
        /// Applied to top-level header cells. With several tax rates it is a left-only line;
        /// otherwise it stays the default Thickness, so those header cells draw no border of their
        /// own.
        /// </summary>
        private Thickness headerBorderThickness;
        private Brush borderBrush;
        /// <summary>
        /// True when tax rate 2 or 3 is enabled. The header then takes two rows, so tax groups can
        /// show a spanning caption above separate percent and amount sub-headers.
        /// </summary>
        private bool mulitTax;
        /// <summary>
        /// How many blank padding rows DrawItems may still add. It starts from the page height and
        /// drops by the text line count of each item description.
        /// </summary>
        private int emptyRows;
        private FontFamily fontFamily;
        private double fontSize;
        /// <summary>
        /// Row span for ordinary header cells: 2 in multi-tax mode, so they cover both header rows,
        /// otherwise 1.
        /// </summary>
        private int rowSpan = 1;
        /// <summary>
        /// Counts every header cell added through AddColumn, including spanning tax captions and
        /// their sub-headers. It is not the number of TableColumns.
        /// </summary>
        private int countColumns = 0;

        /// <summary>
        /// The order matters: the row group must exist before AddRow, and the second header row is
        /// added only in multi-tax mode. The table should be empty, because later code indexes rows
        /// 0 and 1 as header rows.
        /// </summary>
        public DrawItemsTable(Abstract.ISettings settings, ITextOnDocument textOnDocument, Modules.Settings.ICustomizeDocument customizeDocument, Table table)
        {
            this.table = table;
            this.settings = settings;
            this.textOnDocument = textOnDocument;
            this.customizeDocument = customizeDocument;

            fontFamily = new FontFamily(settings.DocumentSettings.TableItemFontFamily);
            fontSize = settings.DocumentSettings.TableItemFontSize;
            borderThickness = settings.DocumentSettings.TableBorderThickness;
            // ColorConverter parses the configured color string; the result is unboxed to Color to
            // build a solid brush for every cell border.
            borderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(settings.DocumentSettings.TableBorderColor));

            borderThickenssHorizontal = settings.DocumentSettings.ShowHorizontalLines ? borderThickness : 0;
            borderThickessVertical = settings.DocumentSettings.ShowVerticalLines ? borderThickness : 0;

            table.RowGroups.Add(new TableRowGroup());
            AddRow();

            // Check how many TaxRate are available

            mulitTax = settings.Configuration.UseTaxRate2 || settings.Configuration.UseTaxRate3;
            if (mulitTax)
            {
                AddRow();
                headerBorderThickness = new Thickness(borderThickness, 0, 0, 0);
                rowSpan = 2;
            }
            //Empty Rows calc
            var rows = Math.Round(settings.DocumentSettings.PageHeight) / 75.0;
            // Example: a PageHeight of 1123 gives 1123 / 75.0 = 14.97, which rounds to 15 padding
            // rows before any item lines are subtracted.
            emptyRows = (int)Math.Round(rows);
        }

        /// <summary>
        /// Adds the header cells and TableColumns in a fixed left-to-right order. DrawItems and its
        /// empty-row loop add cells under the same conditions and in the same order, so cell
        /// positions line up with columns.
        /// </summary>
        public void DrawColumns()
        {
            if (customizeDocument.ShowRowNumberColumn)
                AddColumn(new ColumnHeader { Name = textOnDocument.RowNumberColumn.ToString(), Width = new GridLength(3, GridUnitType.Star), BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            // The name column is always present. Its TableColumn is kept so its star width can be
            // reduced once all columns are known.
            var nameColumn = AddColumn(new ColumnHeader { Name = textOnDocument.ItemsColumn.ToString(), Width = new GridLength(20, GridUnitType.Star), TextAlignment = TextAlignment.Left, BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            if (customizeDocument.ShowCodeColumn)
                AddColumn(new ColumnHeader { Name = textOnDocument.CodeColumn.ToString(), Width = new GridLength(10, GridUnitType.Star), BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            if (customizeDocument.ShowQuantityColumn)
                AddColumn(new ColumnHeader { Name = textOnDocument.QuantityColumn.ToString(), Width = new GridLength(6, GridUnitType.Star), BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            if (customizeDocument.ShowUnitsColumn)
                AddColumn(new ColumnHeader { Name = textOnDocument.UnitOfMeasureColumn.ToString(), Width = new GridLength(6, GridUnitType.Star), BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            if (customizeDocument.ShowUnitPriceColumn)
                AddColumn(new ColumnHeader { Name = textOnDocument.UnitPriceColumn.ToString(), Width = new GridLength(7, GridUnitType.Star), TextAlignment = TextAlignment.Right, BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            if (customizeDocument.ShowDiscountColumn)
                AddColumn(new ColumnHeader { Name = textOnDocument.DiscountColumn.ToString(), Width = new GridLength(7, GridUnitType.Star), TextAlignment = TextAlignment.Right, BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            if (customizeDocument.ShowSubtotalColumn)
                AddColumn(new ColumnHeader { Name = textOnDocument.SubtotalColumn.ToString(), Width = new GridLength(8, GridUnitType.Star), TextAlignment = TextAlignment.Right, BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            // TAX Column 1
            AddTaxColumns(customizeDocument.ShowTaxRateColumn, customizeDocument.ShowTaxAmountColumn, textOnDocument.TaxAmountColumn.ToString(), textOnDocument.TaxRateColumn.ToString());

            // Tax 2 and tax 3 columns appear only when the matching rate is enabled in the
            // configuration, not just when the column switches are on.
            if (settings.Configuration.UseTaxRate2)
                AddTaxColumns(customizeDocument.ShowTaxRate2Column, customizeDocument.ShowTax2AmountColumn, textOnDocument.Tax2Column.ToString(), textOnDocument.AmountColumn.ToString());

            if (settings.Configuration.UseTaxRate3)
                AddTaxColumns(customizeDocument.ShowTaxRate3Column, customizeDocument.ShowTax3AmountColumn, textOnDocument.Tax3Column.ToString(), textOnDocument.Tax3Column.ToString());

            if (customizeDocument.ShowTotalColumn)
                AddColumn(new ColumnHeader { Name = textOnDocument.TotalAmountColumn.ToString(), Width = new GridLength(8, GridUnitType.Star), TextAlignment = TextAlignment.Right, BorderThickness = headerBorderThickness, RowSpan = rowSpan });

            // This must be the last step, because it reads countColumns after every header cell
            // has been counted.
            AdjustNameColumnWidth(nameColumn);
        }

        /// <summary>
        /// Narrows the name column as more header cells are added, leaving more share of the star
        /// widths to the other columns. For example, 14 counted cells give it a width of 15*. With
        /// 11 or fewer cells it keeps the 20* set in DrawColumns.
        /// </summary>
        private void AdjustNameColumnWidth(TableColumn column)
        {
            if(countColumns > 16)
                column.Width = new GridLength(12, GridUnitType.Star);
            else if (countColumns == 16)
                column.Width = new GridLength(13, GridUnitType.Star);
            else if (countColumns == 15)
                column.Width = new GridLength(14, GridUnitType.Star);
            else if (countColumns == 14)
                column.Width = new GridLength(15, GridUnitType.Star);
            else if (countColumns == 13)
                column.Width = new GridLength(16, GridUnitType.Star);
            else if (countColumns == 12)
                column.Width = new GridLength(18, GridUnitType.Star);
        }

        /// <summary>
        /// Call this after DrawColumns. It adds one row per item, then optional blank rows, then
        /// sets borders on all non-header rows, and finally closes the right edge of the header in
        /// multi-tax mode.
        /// </summary>
        public void DrawItems(List<PrintTemplateItem> items)
        {
            foreach (var item in items)
            {
                var row = new TableRow();

                if (customizeDocument.ShowRowNumberColumn)
                    row.Cells.Add(AddRowCell(item.RowNumber.ToString(), TextAlignment.Left));

                // Besides building the text, ItemDesription lowers emptyRows by the number of
                // lines in the description. This is how longer items leave less room for padding
                // rows.
                row.Cells.Add(AddRowCell(ItemDesription(item, customizeDocument.ShowProductDesription), TextAlignment.Left));

                if (customizeDocument.ShowCodeColumn)
                    row.Cells.Add(AddRowCell(item.Code, TextAlignment.Center));

                if (customizeDocument.ShowQuantityColumn)
                    row.Cells.Add(AddRowCell(item.Quantity.ToString(settings.CultureInfo), TextAlignment.Center));

                if (customizeDocument.ShowUnitsColumn)
                    row.Cells.Add(AddRowCell(item.Units, TextAlignment.Center));

                // Amounts use the "N" format followed by NumberFormat[1] in the configured
                // culture. For example, if that element is 2, the format is "N2", which gives
                // group separators and two decimals.
                if (customizeDocument.ShowUnitPriceColumn)
                    row.Cells.Add(AddRowCell(item.UnitPrice.ToString($"N{settings.Configuration.NumberFormat[1]}", settings.CultureInfo), TextAlignment.Right));

                if (customizeDocument.ShowDiscountColumn)
                    row.Cells.Add(AddRowCell(item.Discount.ToString($"N{settings.Configuration.NumberFormat[1]}", settings.CultureInfo), TextAlignment.Right));

                if (customizeDocument.ShowSubtotalColumn)
                    row.Cells.Add(AddRowCell(item.SubTotal.ToString($"N{settings.Configuration.NumberFormat[1]}", settings.CultureInfo), TextAlignment.Right));

                // The rate is centered in multi-tax mode, where it sits under the narrow percent
                // sub-header, and right-aligned otherwise.
                if (customizeDocument.ShowTaxRateColumn)
                    row.Cells.Add(AddRowCell($"{item.TaxRate1.Rate.ToString(settings.CultureInfo)}%", settings.Configuration.UseTaxRate2 || settings.Configuration.UseTaxRate3 ? TextAlignment.Center : TextAlignment.Right));

                if (customizeDocument.ShowTaxAmountColumn)
                    row.Cells.Add(AddRowCell(item.TaxAmount.ToString($"N{settings.Configuration.NumberFormat[1]}", settings.CultureInfo), TextAlignment.Right));

                // These cells are gated by the same UseTaxRate flags that DrawColumns uses, so the
                // cell count per row matches the headers.
                if (settings.Configuration.UseTaxRate2)
                {
                    if (customizeDocument.ShowTaxRate2Column)
                        row.Cells.Add(AddRowCell($"{item.TaxRate2.Rate.ToString(settings.CultureInfo)}%", TextAlignment.Center));

                    if (customizeDocument.ShowTax2AmountColumn)
                        row.Cells.Add(AddRowCell(item.Tax2Amount.ToString($"N{settings.Configuration.NumberFormat[1]}", settings.CultureInfo), TextAlignment.Right));
                }

                if (settings.Configuration.UseTaxRate3)
                {
                    if (customizeDocument.ShowTaxRate3Column)
                        row.Cells.Add(AddRowCell($"{item.TaxRate3.Rate.ToString(settings.CultureInfo)}%", TextAlignment.Center));

                    if (customizeDocument.ShowTax3AmountColumn)
                        row.Cells.Add(AddRowCell(item.Tax3Amount.ToString($"N{settings.Configuration.NumberFormat[1]}", settings.CultureInfo), TextAlignment.Right));
                }

                if (customizeDocument.ShowTotalColumn)
                    row.Cells.Add(AddRowCell(item.Total.ToString($"N{settings.Configuration.NumberFormat[1]}", settings.CultureInfo), TextAlignment.Right));

                // Item rows follow the one or two header rows that the constructor added.
                table.RowGroups[0].Rows.Add(row);
            }

            // Adds up to emptyRows blank rows so the table fills the page. If the item lines have
            // already pushed emptyRows to zero or below, none are added.
            if (settings.DocumentSettings.ShowEmptyRows)
            {
                for (int i = 0; i < emptyRows; i++)
                {
                    var row = new TableRow();

                    if (customizeDocument.ShowRowNumberColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (customizeDocument.ShowCodeColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (customizeDocument.ShowQuantityColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (customizeDocument.ShowUnitsColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (customizeDocument.ShowUnitPriceColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (customizeDocument.ShowDiscountColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (customizeDocument.ShowSubtotalColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (customizeDocument.ShowTaxRateColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (customizeDocument.ShowTaxAmountColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    if (settings.Configuration.UseTaxRate2)
                    {
                        if (customizeDocument.ShowTaxRate2Column)
                            row.Cells.Add(AddRowCell("", TextAlignment.Right));

                        if (customizeDocument.ShowTax2AmountColumn)
                            row.Cells.Add(AddRowCell("", TextAlignment.Right));
                    }

                    if (settings.Configuration.UseTaxRate3)
                    {
                        if (customizeDocument.ShowTaxRate3Column)
                            row.Cells.Add(AddRowCell("", TextAlignment.Right));

                        if (customizeDocument.ShowTax3AmountColumn)
                            row.Cells.Add(AddRowCell("", TextAlignment.Right));
                    }

                    if (customizeDocument.ShowTotalColumn)
                        row.Cells.Add(AddRowCell("", TextAlignment.Right));

                    table.RowGroups[0].Rows.Add(row);
                }
            }

            // Header rows are included in this count. It is used to find the final row of the
            // table, which gets the closing bottom border.
            var totalItemRows = table.RowGroups[0].Rows.Count;

            // Add row Borders
            var rowCounter = 0;
            //Headers have 2 rows
            var headerRows = mulitTax ? 2 : 1;
            // Header rows (rowCounter below headerRows) are skipped here and keep the borders set
            // when they were created. In each other row, the first cell gets the left outer edge,
            // the last cell gets the right outer edge, and the cells between get only the
            // vertical-line width on the left.
            foreach (var row in table.RowGroups[0].Rows)
            {
                var cellCounter = 0;

                foreach (var cell in row.Cells)
                {
                    // The first item row always has a full-width top border that separates it from
                    // the header, whatever ShowHorizontalLines is set to.
                    if (rowCounter == headerRows)
                    {
                        // A bottom border is drawn here only when this first item row is also the
                        // last row of the table. For example, with one header row and a single
                        // item and no blank rows, totalItemRows is 2 and rowCounter + 1 is 2.
                        var bottom = totalItemRows == rowCounter + 1 ? borderThickness : 0;
                        if (cellCounter == 0)
                            cell.BorderThickness = new Thickness(borderThickness, borderThickness, 0, bottom);
                        else if (cellCounter == row.Cells.Count - 1)
                            cell.BorderThickness = new Thickness(borderThickessVertical, borderThickness, borderThickness, bottom);
                        else
                            cell.BorderThickness = new Thickness(borderThickessVertical, borderThickness, 0, bottom);
                    }
                    else if (rowCounter > headerRows)
                    {
                        // The final row closes the frame with a full bottom border. Earlier rows
                        // have no bottom border and rely on the next row's top line.
                        if (rowCounter == totalItemRows - 1)
                        {
                            if (cellCounter == 0)
                                cell.BorderThickness = new Thickness(borderThickness, borderThickenssHorizontal, 0, borderThickness);
                            else if (cellCounter == row.Cells.Count - 1)
                                cell.BorderThickness = new Thickness(borderThickessVertical, borderThickenssHorizontal, borderThickness, borderThickness);
                            else
                                cell.BorderThickness = new Thickness(borderThickessVertical, borderThickenssHorizontal, 0, borderThickness);
                        }
                        else
                        {
                            if (cellCounter == 0)
                                cell.BorderThickness = new Thickness(borderThickness, borderThickenssHorizontal, 0, 0);
                            else if (cellCounter == row.Cells.Count - 1)
                                cell.BorderThickness = new Thickness(borderThickessVertical, borderThickenssHorizontal, borderThickness, 0);
                            else
                                cell.BorderThickness = new Thickness(borderThickessVertical, borderThickenssHorizontal, 0, 0);
                        }
                    }
                    cellCounter++;
                }
                rowCounter++;
            }

            // In multi-tax mode the header cells carry only left borders, so the right outer edge
            // of the header has to be added separately.
            if (mulitTax)
            {
                //first column is always present
                var firstHeaderCell = table.RowGroups[0].Rows[0].Cells[table.RowGroups[0].Rows[0].Cells.Count - 1];
                // Only the right side is changed; the left, top and bottom of this cell keep their
                // existing values.
                firstHeaderCell.BorderThickness = new Thickness(firstHeaderCell.BorderThickness.Left, firstHeaderCell.BorderThickness.Top, borderThickness, firstHeaderCell.BorderThickness.Bottom);
                //0 is the first and 1 the second and last headerrow, 2 is the column, no second row if last cell got a spawn.
                if (firstHeaderCell.RowSpan == 1)
                {
                    // When the last top-row header cell spans just one row, it is a tax caption
                    // with sub-headers beneath it. The last cell of header row 1 then sits on the
                    // right edge and needs the border too.
                    var secondheaderCell = table.RowGroups[0].Rows[1].Cells[table.RowGroups[0].Rows[1].Cells.Count - 1];
                    secondheaderCell.BorderThickness = new Thickness(secondheaderCell.BorderThickness.Left, secondheaderCell.BorderThickness.Top, borderThickness, secondheaderCell.BorderThickness.Bottom);
                }
            }
        }

        /// <summary>
        /// Returns the name, plus the description on a new line when that option is on and the
        /// description is not empty. It also records the line count against the padding budget.
        /// </summary>
        private string ItemDesription(PrintTemplateItem item, bool showProductDescription)
        {
            string description;
            if (showProductDescription && !string.IsNullOrEmpty(item.Description))
                description = $"{item.Name}{Environment.NewLine}{item.Description}";
            else
                description = item.Name;

            CountRows(description);

            return description;
        }

        /// <summary>
        /// Lowers emptyRows by the number of pieces the text splits into at '\n'. A single-line
        /// name subtracts 1, and name plus description subtracts at least 2. The count can go
        /// negative.
        /// </summary>
        public void CountRows(string str)
        {
            string[] strings = str.Split('\n');
            emptyRows -= strings.Count();
        }

        /// <summary>
        /// Appends an empty row to the first row group. The constructor uses it to create the
        /// header rows that AddColumn later fills.
        /// </summary>
        public void AddRow()
        {
            var row = new TableRow();
            table.RowGroups[0].Rows.Add(row);
        }

        /// <summary>
        /// Adds a header cell to the header row given by RowIndex and counts it. A TableColumn is
        /// created and returned only when ColumnSpan is 1. A spanning caption returns null, and the
        /// sub-headers added after it supply its columns.
        /// </summary>
        public TableColumn AddColumn(ColumnHeader header)
        {
            TableColumn column = null;
            if (header.ColumnSpan == 1)
            {
                column = new TableColumn { Width = header.Width };
                table.Columns.Add(column);
            }
            var headerCell = AddHeaderCell(header.Name, header.TextAlignment);
            headerCell.BorderThickness = header.BorderThickness;
            headerCell.RowSpan = header.RowSpan;
            headerCell.ColumnSpan = header.ColumnSpan;
            // Fails if RowIndex points past the header rows created in the constructor. For
            // example, RowIndex 1 requires multi-tax mode.
            table.RowGroups[0].Rows[header.RowIndex].Cells.Add(headerCell);
            countColumns++;
            return column;
        }

        /// <summary>
        /// Header cells use a light background, semi-bold text and the shared font. Their borders
        /// are set afterwards by AddColumn.
        /// </summary>
        private TableCell AddHeaderCell(string columnName, TextAlignment textAligment = TextAlignment.Center)
        {
            var cell = new TableCell
            {
                BorderBrush = borderBrush,
                Padding = new Thickness(1),
                Background = Brushes.WhiteSmoke,
                TextAlignment = textAligment
            };

            var paragraph = new Paragraph
            {
                FontFamily = fontFamily,
                FontSize = fontSize,
                FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(0, 0, 0, 1)
            };
            var run = new Run(columnName);
            paragraph.Inlines.Add(run);
            // KeepTogether asks the paginator not to split this paragraph across pages.
            paragraph.KeepTogether = true;
            cell.Blocks.Add(paragraph);

            return cell;
        }

        /// <summary>
        /// Builds a body cell with no border thickness set. Borders are applied later by the border
        /// pass in DrawItems once the row's position is known.
        /// </summary>
        private TableCell AddRowCell(string text, TextAlignment textAligment = TextAlignment.Right)
        {
            var cell = new TableCell
            {
                BorderBrush = borderBrush,
                TextAlignment = textAligment
            };

            var paragraph = new Paragraph
            {
                FontFamily = fontFamily,
                FontSize = fontSize,
                FontWeight = FontWeights.Normal,
                Margin = new Thickness(1)
            };
            var run = new Run { Text = text };
            paragraph.Inlines.Add(run);
            paragraph.KeepTogether = true;
            cell.Blocks.Add(paragraph);

            return cell;
        }

        /// <summary>
        /// Adds the header cells for one tax group. It adds nothing when both switches are off. In
        /// multi-tax mode with rate and amount both shown, it adds a two-column caption in row 0
        /// with percent and amount sub-headers in row 1. Otherwise it adds a single rate column, a
        /// rate column plus an amount column, or a single amount column.
        /// </summary>
        public void AddTaxColumns(bool showTaxRate, bool showTaxAmount, string taxAmountName, string taxRateName)
        {
            if (!showTaxRate && !showTaxAmount)
                return;

            ColumnHeader columnHeader = new ColumnHeader { Name = taxAmountName, BorderThickness = headerBorderThickness, RowSpan = rowSpan };

            // The caption spans two columns and one row, so it creates no TableColumn. The two
            // sub-headers that follow create the actual 4* and 6* columns.
            if (mulitTax && showTaxRate && showTaxAmount)
            {
                //Show TAXRate and Amount for Tax Column 1 AND Tax2
                //Main column: Name
                columnHeader.ColumnSpan = 2;
                columnHeader.RowSpan = 1;
                AddColumn(columnHeader);
                //First Row: TaxRate / Amount
                var firstColumn = new ColumnHeader { Name = textOnDocument.PercentColumn.ToString(), RowIndex = 1, Width = new GridLength(4, GridUnitType.Star), BorderThickness = new Thickness(borderThickness, borderThickness, 0, 0), RowSpan = 1 };
                // The sub-headers go into header row 1 with a left and top border, which separates
                // them from the caption and from each other.
                AddColumn(firstColumn);
                var secondColumn = new ColumnHeader { Name = textOnDocument.AmountColumn.ToString(), TextAlignment = TextAlignment.Right, Width = new GridLength(6, GridUnitType.Star), RowIndex = 1, BorderThickness = new Thickness(borderThickness, borderThickness, 0, 0), RowSpan = 1 };
                AddColumn(secondColumn);
            }
            else if (showTaxRate)
            {
                // Rate only: one 6* column captioned with the rate name, which keeps the shared
                // row span and alignment.
                if (!showTaxAmount)
                {
                    columnHeader.Name = taxRateName;
                    columnHeader.Width = new GridLength(6, GridUnitType.Star);
                    AddColumn(columnHeader);
                }
                else
                {
                    // This branch is reached only without multi-tax mode, so the rate and amount
                    // get two separate 7* columns in a single header row.
                    columnHeader.Name = taxRateName;
                    columnHeader.TextAlignment = TextAlignment.Right;
                    columnHeader.Width = new GridLength(7, GridUnitType.Star);
                    AddColumn(columnHeader);
                    var taxColumn2 = new ColumnHeader { Name = taxAmountName, Width = new GridLength(7, GridUnitType.Star), TextAlignment = TextAlignment.Right, BorderThickness = headerBorderThickness, RowSpan = 1 };
                    AddColumn(taxColumn2);
                }
            }
            else
            {
                // Amount only: one centered 8* column captioned with the amount name.
                columnHeader.TextAlignment = TextAlignment.Center;
                columnHeader.Width = new GridLength(8, GridUnitType.Star);
                AddColumn(columnHeader);
            }
        }
    }
}
