/*
 * Draws a statement as a WPF flow-document table whenever a list of statement items is bound to
 * ItemsSource. The change callback finds the attached Table, adds a row group and passes the new
 * value to DrawTable. DrawTable uses the DrawTable helper to add five header columns, one row per
 * item, a semibold total row and optional blank rows. Amounts use the configured culture and carry
 * a currency symbol only when the statement setting asks for it.
 */
using FakturaMVVM.Print;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace FakturaMVVM.Behaviors
{
    class StatementItemsTableBehavior : Behavior<Table>
    {
        /// <summary>
        /// buildTable runs only when the value changes, so the null default never draws a table,
        /// and each newly assigned list draws again.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(StatementItemsTableBehavior), new PropertyMetadata(null, buildTable));

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void buildTable(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // AssociatedObject is null until the behavior is attached, so a value set before
            // attaching draws nothing.
            var table = (d as StatementItemsTableBehavior).AssociatedObject as Table;

            if (table != null)
            {
                table.RowGroups.Add(new TableRowGroup());

                // Only a List<StatementItem> survives this cast; any other sequence type arrives
                // as null.
                var list = e.NewValue as List<StatementItem>;
                DrawTable(table, list);
            }
        }

        private static void DrawTable(Table table, List<StatementItem> list)
        {
            // C2 adds the culture's currency symbol while N2 gives plain grouped digits; both keep
            // two decimals, so 1234.5 shows as 1,234.50 under a culture with comma grouping.
            string stringFormat = Properties.Settings.Default.ShowCurrencySymbolOnStatement ? "C2" : "N2";

            table.BorderThickness = new Thickness(1, 0, 0, 1);
            table.BorderBrush = Brushes.LightGray;

            var drawTable = new DrawTable(table);
            drawTable.FontFamily = new FontFamily(Configuration.DocumentSettings.TableItemFontFamily);
            drawTable.FontSize = Configuration.DocumentSettings.TableItemFontSize;

            // Five star columns of equal weight 10 each take one fifth of the width.
            drawTable.AddColumn(Configuration.DocumentText.StatementInvoiceDateColumn.ToString(), 10, TextAlignment.Center, GridUnitType.Star);
            drawTable.AddColumn(Configuration.DocumentText.StatementInvoiceNumberColumn.ToString(), 10, TextAlignment.Center, GridUnitType.Star);
            drawTable.AddColumn(Configuration.DocumentText.StatementAmountColumn.ToString(), 10, TextAlignment.Right, GridUnitType.Star);
            drawTable.AddColumn(Configuration.DocumentText.StatementPaymentColumn.ToString(), 10, TextAlignment.Right, GridUnitType.Star);
            drawTable.AddColumn(Configuration.DocumentText.StatementBalanceColumn.ToString(), 10, TextAlignment.Right, GridUnitType.Star);

            drawTable.AddNewRow();

            //--- Items ---

            drawTable.BorderThickness = new Thickness(0, 0, 1, 0);
            // Border and font weight are set on the helper before the cells they should style, so
            // item cells get only a right border and normal weight.
            drawTable.FontWeight = FontWeights.Normal;

            foreach (var item in list)
            {
                // Each row is five AddRowCell calls followed by AddNewRow, matching the five
                // columns.
                drawTable.AddRowCell(item.InvoiceDate, TextAlignment.Center);
                drawTable.AddRowCell(item.InvoiceNumber, TextAlignment.Center);
                drawTable.AddRowCell(item.Amount.ToString(stringFormat, Configuration.GetCultureInfo), TextAlignment.Right);
                drawTable.AddRowCell(item.Payments.ToString(stringFormat, Configuration.GetCultureInfo), TextAlignment.Right);
                drawTable.AddRowCell(item.Balance.ToString(stringFormat, Configuration.GetCultureInfo), TextAlignment.Right);

                drawTable.AddNewRow();
            }
           
            //--- Total ---

            drawTable.BorderThickness = new Thickness(0, 1, 1, 0);
            drawTable.FontWeight = FontWeights.SemiBold;

            drawTable.AddRowCell(string.Empty, TextAlignment.Center);
            drawTable.AddRowCell(string.Empty, TextAlignment.Center);
            drawTable.AddRowCell(string.Empty, TextAlignment.Center);
            drawTable.AddRowCell(string.Format("{0}:", Configuration.DocumentText.StatementBalance), TextAlignment.Right);
            // The total is the sum of item balances; an empty list gives 0, shown as 0.00 with N2.
            drawTable.AddRowCell(list.Sum(s => s.Balance).ToString(stringFormat, Configuration.GetCultureInfo), TextAlignment.Right);

            drawTable.AddNewRow();

            if (Configuration.DocumentSettings.ShowEmptyRows)
            {
                // Pads the item area to 15 rows: 4 items give 11 blank rows, while 15 or more give
                // none.
                for (int k = 0; k < 15 - list.Count; k++)
                {
                    drawTable.BorderThickness = new Thickness(0, 0, 1, 0);
                    drawTable.AddRowCell("", TextAlignment.Center);
                    drawTable.AddRowCell("", TextAlignment.Center);
                    drawTable.AddRowCell("", TextAlignment.Center);
                    drawTable.AddRowCell("", TextAlignment.Center);
                    drawTable.AddRowCell("", TextAlignment.Center);

                    drawTable.AddNewRow();
                }
            }
        }
    }
}
