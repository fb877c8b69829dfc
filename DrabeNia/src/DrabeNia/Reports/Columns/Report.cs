/*
 * Builds WPF flow-document tables for a columned report through an IDrawTable drawer, which is
 * shared and stateful and is pointed at the table to fill by DrawNewTable. Callers register
 * columns first. GenerateItems then makes one table per report item, and GenerateSummaryRow makes
 * a separate grand total table. Only visible columns are drawn, in list order, and font and border
 * values are set on the drawer before the calls that add each section's cells.
 */
using DrabeNia.Abstract;
using DrabeNia.Print;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrabeNia.Reports.Columns
{
    public class Report
    {
        /// <summary>
        /// Drawer reused for every table; font and border values carry over between calls, so each
        /// section sets again the ones it needs.
        /// </summary>
        private IDrawTable draw;
        private ISettings settings;
        private List<ReportItem> items;
        private List<Table> tableItems;
        public List<ReportColumn> Columns;

        public Report(IDrawTable draw, ISettings settings)
        {
            this.draw = draw;
            this.settings = settings;
            Columns = new List<ReportColumn>();
        }

        public List<ReportItem> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }
        public List<Table> TableItems
        {
            get
            {
                return tableItems;
            }
            set
            {
                tableItems = value;
            }
        }

        public void AddColumn(ReportColumn column)
        {
            Columns.Add(column);
        }

        /// <summary>
        /// Attaches the per-group summary cell to the column before registering it.
        /// </summary>
        public void AddColumn(ReportColumn item, ReportCell summaryCell)
        {
            item.SummaryCell = summaryCell;
            Columns.Add(item);
        }

        /// <summary>
        /// Replaces TableItems with a new list holding one table per item in input order, so
        /// callers can pair tables with items by index.
        /// </summary>
        public void GenerateItems(List<ReportItem> items)
        {
            tableItems = new List<Table>();
            foreach (var item in items)
            {
                var currentTable = new Table()
                {
                    TextAlignment = TextAlignment.Center,
                    CellSpacing = 0
                };
                draw.DrawNewTable(currentTable);

                draw.FontFamily = new FontFamily(@"Segoe");
                draw.FontWeight = FontWeights.DemiBold;
                draw.FontSize = 13;
                foreach (var column in Columns.Where(s => s.Visible))
                {
                    draw.AddColumn(column);
                }

                draw.AddNewRow();

                // With grid lines on, detail cells get right and bottom borders and the summary
                // row gets none; with them off, details have no border and the summary row gets a
                // top rule.
                draw.BorderThickness = settings.ApplicationSettings.ShowReportGridLines ? new Thickness(0, 0, 1, 1) : new Thickness(0);
                draw.FontWeight = FontWeights.Normal;
                draw.FontSize = 12;
                foreach (var detail in item.Details)
                {
                    foreach (var column in Columns.Where(s => s.Visible))
                    {
                        draw.AddRowCell(column.GetCell(detail));
                    }
                    draw.AddNewRow();
                }

                draw.BorderThickness = settings.ApplicationSettings.ShowReportGridLines ? new Thickness(0) : new Thickness(0, 1, 0, 0);
                draw.FontWeight = FontWeights.Bold;
                foreach (var column in Columns.Where(s => s.Visible))
                {
                    draw.AddSummaryRowCell(column.GetSummaryCell(item));
                }

                draw.AddNewRow();

                tableItems.Add(currentTable);
            }
        }

        /// <summary>
        /// Draws a single star-sized row holding each visible column's grand summary value, in bold
        /// Segoe UI with a top rule.
        /// </summary>
        public Table GenerateSummaryRow(List<ReportItem> items)
        {
            var grandSummaryTable = new Table()
            {
                TextAlignment = TextAlignment.Center,
                CellSpacing = 0
            };

            draw.DrawNewTable(grandSummaryTable);
            draw.BorderThickness = new Thickness(0, 1, 0, 0);
            draw.FontSize = 12;
            draw.FontFamily = new FontFamily(@"Segoe UI");
            draw.FontWeight = FontWeights.Bold;
            foreach (var column in Columns.Where(s => s.Visible))
            {
                draw.AddColumn(column.Width, GridUnitType.Star);
                draw.AddHeaderCell(column.GrandSummaryValue, column.TextAlignment);
            }

            draw.AddNewRow();

            return grandSummaryTable;
        }
    }
}
