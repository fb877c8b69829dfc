/*
 * Builds a WPF flow-document Table cell by cell through the IDrawTable members, driven by report
 * column and cell objects. DrawNewTable must come first: it stores the table and creates the row
 * group that every row is added to. Header and body cells are not placed directly. They collect in
 * a pending list until AddNewRow turns them into one row and clears the list. Each new cell copies
 * the current style properties, so changing FontWeight or BorderThickness affects only the cells
 * created after the change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Reports.Columns;

namespace DrabeNia.Print
{
    /// <summary>
    /// Keeps the target table, the style properties and the pending cell list between calls, so one
    /// instance builds one table at a time.
    /// </summary>
    public class DrawTable : IDrawTable
    {
        private Table table;
        /// <summary>
        /// Default cell border: a bottom line only. Any AddColumn call resets it to this value.
        /// </summary>
        public Thickness BorderThickness { get; set; } = new Thickness(0, 0, 0, 1);
        public FontWeight FontWeight { get; set; } = FontWeights.SemiBold;
        public FontFamily FontFamily { get; set; } = new FontFamily("Segoe");
        public Brush BorderBrush { get; set; } = Brushes.LightGray;
        public double FontSize { get; set; } = 13;

        /// <summary>
        /// Cells waiting for the next AddNewRow. Header cells and body cells both go here, so a
        /// header row is also committed by AddNewRow.
        /// </summary>
        List<TableCell> tableCellcs = new List<TableCell>();

        /// <summary>
        /// Adds a TableColumn only and no header cell. The table must already be set by
        /// DrawNewTable, otherwise the table field is null.
        /// </summary>
        public void AddColumn(double columnWidth, GridUnitType type = GridUnitType.Star)
        {
            BorderThickness = new Thickness(0, 0, 0, 1);
            var column = new TableColumn { Width = new GridLength(columnWidth, type) };
            table.Columns.Add(column);
        }

        /// <summary>
        /// Adds the column and puts a caption cell in the pending row. Header cells of consecutive
        /// calls therefore form the header row once AddNewRow is called.
        /// </summary>
        public void AddColumn(ReportColumn column)
        {
            // FontWeight stays SemiBold after this call. Body cells added later are also semi-bold
            // unless the caller resets the property.
            FontWeight = FontWeights.SemiBold;
            this.AddColumn(column.Width, GridUnitType.Star);
            this.AddHeaderCell(column.Caption.Name, column.Caption.TextAllignment);
        }

        /// <summary>
        /// Commits the pending cells as one row in RowGroups[0], then empties the list for the next
        /// row. With no pending cells it adds an empty row.
        /// </summary>
        public void AddNewRow()
        {
            AddRow(tableCellcs);
            tableCellcs.Clear();
        }

        private void AddRow(List<TableCell> cells)
        {
            var row = new TableRow();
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

        public void AddRowCell(ReportCell row)
        {
            AddRowCell(row.Value, row.TextAlignment);
        }

        /// <summary>
        /// Like AddRowCell, but it switches FontWeight to SemiBold first, and the setting remains
        /// for later cells.
        /// </summary>
        public void AddSummaryRowCell(ReportCell row)
        {
            FontWeight = FontWeights.SemiBold;
            AddRowCell(row.Value, row.TextAlignment);
        }

        /// <summary>
        /// Replaces the target table and adds a new row group. It does not clear cells still
        /// pending from earlier calls.
        /// </summary>
        public void DrawNewTable(Table table)
        {
            this.table = table;
            table.RowGroups.Add(new TableRowGroup());
        }

        /// <summary>
        /// Creates a caption cell with the current style and a light background, queues it in the
        /// pending row and also returns it.
        /// </summary>
        public TableCell AddHeaderCell(string columnName, TextAlignment textAligment = TextAlignment.Center)
        {
            var cell = new TableCell
            {
                BorderBrush = BorderBrush,
                BorderThickness = BorderThickness,
                Padding = new Thickness(2),
                Background = Brushes.WhiteSmoke,
                TextAlignment = textAligment
            };

            var paragraph = new Paragraph
            {
                FontFamily = FontFamily,
                FontSize = FontSize,
                FontWeight = FontWeight,
                Margin = new Thickness(0, 0, 0, 1)
            };
            var run = new Run(columnName);
            paragraph.Inlines.Add(run);
            cell.Blocks.Add(paragraph);
            tableCellcs.Add(cell);
            return cell;
        }

        /// <summary>
        /// Builds a body cell from the current border, font and weight properties. Unlike
        /// AddHeaderCell, it does not queue the cell, so the caller adds it to the list.
        /// </summary>
        private TableCell itemCell(string text, TextAlignment textAligment = TextAlignment.Right)
        {
            var cell = new TableCell
            {
                BorderBrush = BorderBrush,
                BorderThickness = BorderThickness,
                TextAlignment = textAligment
            };

            var paragraph = new Paragraph
            {
                FontFamily = FontFamily,
                FontSize = FontSize,
                FontWeight = FontWeight,
                Margin = new Thickness(2)
            };
            var run = new Run { Text = text };
            paragraph.Inlines.Add(run);
            cell.Blocks.Add(paragraph);

            return cell;
        }
    }
}
