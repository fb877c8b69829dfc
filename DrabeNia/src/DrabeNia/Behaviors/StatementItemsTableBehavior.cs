/*
 * Builds the printable statement table whenever a list of statement items is bound to a
 * flow-document Table. The property-changed callback chooses a detailed drawer or a plain one from
 * the ShowAllTransaction setting and then calls columns, item rows, summary row and padding rows
 * in that order. Both drawers write through one IDrawTable resolved in the base constructor and
 * share its font, border and weight state. The plain drawer totals every balance; the detailed one
 * widens the description column, blanks missing amounts and shows the last item's balance.
 */
using Microsoft.Win32;
using DrabeNia.Abstract;
using DrabeNia.Infrastructure.IoC;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Print.ViewModel;
using Nut;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using DrabeNia.Properties;

namespace DrabeNia.Behaviors
{
    class StatementItemsTableBehavior : Behavior<System.Windows.Documents.Table>
    {
        /// <summary>
        /// Defaults to null, so nothing is drawn until a value is bound; the callback then runs on
        /// each change of value.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
               DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(StatementItemsTableBehavior),
                   new PropertyMetadata(null, buildTable));

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }


        #region drawtable
        /// <summary>
        /// Runs as the ItemsSource change callback, so d is this behavior and e.NewValue is the
        /// newly bound sequence.
        /// </summary>
        private static void buildTable(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var settings = IoCKernel.Get<ISettings>();

            var behavior = d as StatementItemsTableBehavior;
            var table = behavior.AssociatedObject;

            // AssociatedObject is null until the behavior is attached to a table; a change
            // arriving before that draws nothing.
            if (table != null)
            {
                table.RowGroups.Add(new TableRowGroup());

                // The drawers get the value only when it is a List<StatementItem>; any other type
                // reaches them as null.
                var list = e.NewValue as List<StatementItem>;

                DrawStatement draw = null;

                if (settings.Configuration.ShowAllTransaction)
                {
                    draw = new DrawStatementDetails(table, list);
                }
                else
                {
                    draw = new DrawStatement(table, list);
                }

                // Columns come first because the header row sets the five columns that every later
                // row fills with exactly five cells.
                draw.DrawColumns();
                draw.DrawItemRows();
                draw.DrawSummaryRow();
                draw.DrawEmptyRows();
            }
        }
        #endregion

        /// <summary>
        /// Draws the plain statement layout: date, invoice number, amount, payment and balance per
        /// item, then a total of all balances.
        /// </summary>
        public class DrawStatement
        {
            protected Table table;
            protected List<StatementItem> list;
            protected ISettings settings;
            protected IDrawTable draw;
            protected IStatementText statementText;
            protected string format;

            public DrawStatement(Table table, List<StatementItem> list)
            {
                this.table = table;
                this.list = list;

                // The table itself carries only left and bottom borders; cells add right and
                // bottom edges, which together close the grid.
                table.BorderThickness = new Thickness(1, 0, 0, 1);
                table.BorderBrush = Brushes.LightGray;
                settings = IoCKernel.Get<ISettings>();
                statementText = IoCKernel.Get<IStatementText>();
                // The second entry of NumberFormat is appended to C or N; for example a value of 2
                // gives "C2" with the currency symbol or "N2" without, both formatted with
                // settings.CultureInfo.
                format = Settings.Default.ShowCurrencySymbolOnStatement ? string.Format("C{0}", settings.Configuration.NumberFormat[1]) : string.Format("N{0}", settings.Configuration.NumberFormat[1]);
                draw = IoCKernel.Get<IDrawTable>();
                // Called before any column or cell is added, so the drawer is bound to this table
                // before the font settings below are applied.
                draw.DrawNewTable(table);
                draw.FontFamily = new FontFamily(settings.DocumentSettings.TableItemFontFamily);
                draw.FontSize = settings.DocumentSettings.TableItemFontSize;
            }

            public virtual void DrawColumns()
            {
                // Five columns of equal star weight, each taking a fifth of the width.
                draw.AddColumn(10, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementInvoiceDateColumn.ToString(), TextAlignment.Center);
                draw.AddColumn(10, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementInvoiceNumberColumn.ToString(), TextAlignment.Center);
                draw.AddColumn(10, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementAmountColumn.ToString(), TextAlignment.Right);
                draw.AddColumn(10, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementPaymentColumn.ToString(), TextAlignment.Right);
                draw.AddColumn(10, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementBalanceColumn.ToString(), TextAlignment.Center);
                draw.AddNewRow();
            }

            public virtual void DrawItemRows()
            {
                draw.FontWeight = FontWeights.Normal;
             
                foreach (var item in list)
                {
                    // Every item row keeps a bottom border; a right border is drawn only when
                    // vertical lines are enabled.
                    draw.BorderThickness = new Thickness(0, 0, settings.DocumentSettings.ShowVerticalLines ? 1 : 0, 1);
                    draw.AddRowCell(item.IssueDate, TextAlignment.Center);
                    draw.AddRowCell(item.InvoiceNumber, TextAlignment.Center);
                    // A missing amount is printed as zero, for example "0.00" with an N2 format.
                    draw.AddRowCell(item.Amount.GetValueOrDefault().ToString(format, settings.CultureInfo), TextAlignment.Right);
                    draw.AddRowCell(item.Payments.GetValueOrDefault().ToString(format, settings.CultureInfo), TextAlignment.Right);
                    draw.AddRowCell(item.Balance.GetValueOrDefault().ToString(format, settings.CultureInfo), TextAlignment.Right);
                    draw.AddNewRow();
                }
            }

            public virtual void DrawSummaryRow()
            {
                // The summary row gets a top border only when horizontal lines are off, so a line
                // still separates the total from the items.
                draw.BorderThickness = new Thickness(0, settings.DocumentSettings.ShowHorizontalLines ? 0 : 1, 1, 0);
                draw.FontWeight = FontWeights.SemiBold;
                draw.AddRowCell(string.Empty, TextAlignment.Center);
                draw.AddRowCell(string.Empty, TextAlignment.Center);
                draw.AddRowCell(string.Empty, TextAlignment.Center);
                draw.AddRowCell(string.Format("{0}:", statementText.StatementBalance), TextAlignment.Right);
                // Sum skips null balances and returns zero for an empty list; balances 100, null
                // and 50 show 150.
                draw.AddRowCell(list.Sum(s => s.Balance).GetValueOrDefault().ToString(format, settings.CultureInfo), TextAlignment.Right);
                draw.AddNewRow();
            }

            /// <summary>
            /// Not virtual, so both layouts pad the same way, up to 15 rows.
            /// </summary>
            public void DrawEmptyRows()
            {
                if (settings.DocumentSettings.ShowEmptyRows == true)
                {
                    // With 12 items the loop adds 3 blank rows; with 15 or more it adds none. Only
                    // a true ShowEmptyRows enables padding.
                    for (int i = 0; i < (15 - list.Count); i++)
                    {
                        // Blank rows have right borders but no bottom border, so the columns read
                        // as continuous down to the table's bottom edge.
                        draw.BorderThickness = new Thickness(0, 0, 1, 0);
                        draw.AddRowCell("", TextAlignment.Center);
                        draw.AddRowCell("", TextAlignment.Center);
                        draw.AddRowCell("", TextAlignment.Center);
                        draw.AddRowCell("", TextAlignment.Center);
                        draw.AddRowCell("", TextAlignment.Center);
                        draw.AddNewRow();
                    }
                }
            }
        }

        /// <summary>
        /// Detailed layout used when ShowAllTransaction is on; it reuses the base constructor and
        /// empty-row padding.
        /// </summary>
        public class DrawStatementDetails : DrawStatement
        {
            public DrawStatementDetails(Table table, List<StatementItem> list) : base(table, list) { }

            public override void DrawColumns()
            {
                // Star weights 8, 20, 7, 7 and 7 sum to 49, giving the description column about 41
                // percent of the width.
                draw.AddColumn(8, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementDateColumn.ToString(), TextAlignment.Center);
                draw.AddColumn(20, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementDescriptionColumn.ToString(), TextAlignment.Center);
                draw.AddColumn(7, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementAmountColumn.ToString(), TextAlignment.Right);
                draw.AddColumn(7, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementPaymentColumn.ToString(), TextAlignment.Right);
                draw.AddColumn(7, System.Windows.GridUnitType.Star);
                draw.AddHeaderCell(statementText.StatementBalanceColumn.ToString(), TextAlignment.Right);
                draw.AddNewRow();
            }

            public override void DrawItemRows()
            {
                // Set once before the loop, unlike the base class, since the border does not
                // change between rows.
                draw.BorderThickness = new Thickness(0, 0, settings.DocumentSettings.ShowVerticalLines ? 1 : 0, 1);
                draw.FontWeight = FontWeights.Normal;
                foreach (var item in list)
                {
                    draw.AddRowCell(item.IssueDate, TextAlignment.Center);
                    draw.AddRowCell(item.Description, TextAlignment.Left);
                    // A missing amount or payment is passed as null instead of a formatted zero;
                    // the balance below still falls back to zero.
                    draw.AddRowCell(item.Amount.HasValue ? item.Amount.GetValueOrDefault().ToString(format, settings.CultureInfo) : null, TextAlignment.Right);
                    draw.AddRowCell(item.Payments.HasValue ? item.Payments.GetValueOrDefault().ToString(format, settings.CultureInfo) : null, TextAlignment.Right);
                    draw.AddRowCell(item.Balance.GetValueOrDefault().ToString(format, settings.CultureInfo), TextAlignment.Right);
                    draw.AddNewRow();
                }
            }

            public override void DrawSummaryRow()
            {
                draw.BorderThickness = new Thickness(0, settings.DocumentSettings.ShowHorizontalLines ? 0 : 1, 1, 0);
                draw.FontWeight = FontWeights.SemiBold;
                draw.AddRowCell(string.Empty, TextAlignment.Center);
                draw.AddRowCell(string.Empty, TextAlignment.Center);
                draw.AddRowCell(string.Empty, TextAlignment.Center);
                draw.AddRowCell(string.Format("{0}:", statementText.StatementBalance), TextAlignment.Right);
                // Shows the last item's balance as the closing figure: balances 100, 80 and 130
                // show 130, not 310. An empty list passes null.
                draw.AddRowCell(list.Count > 0 ? list.Last().Balance.GetValueOrDefault().ToString(format, settings.CultureInfo) : null, TextAlignment.Right);
                draw.AddNewRow();
            }
        }
    }
}
