/*
 * Fills a flow-document Table with a customer statement whenever the ItemsSource value on this
 * behavior changes. The change callback finds the Table the behavior is attached to, adds a row
 * group and hands the new list to DrawTable. DrawTable builds five equal columns, one row per
 * statement item with amount, payments and balance, a row totalling the balances and blank padding
 * rows. Money is formatted through the culture from Configuration, with or without a currency
 * symbol depending on a user setting.
 */
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace FakturaMVVM.Print
{
    class StatementItemsTableBehavior : Behavior<Table>
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(StatementItemsTableBehavior), new PropertyMetadata(null, buildTable));

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void buildTable(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // AssociatedObject is null until the behavior is attached to a Table, and in that case
            // a change draws nothing.
            var  table = (d as StatementItemsTableBehavior).AssociatedObject;
            if (table != null)
            {
                table.RowGroups.Add(new TableRowGroup());
                // The as cast turns any value that is not a List of StatementItem into null.
                var list = e.NewValue as List<StatementItem>;
                DrawTable(table, list);
            }
        }

        private static void DrawTable(Table table, List<StatementItem> list)
        {
            // C2 formats with the culture's currency symbol and N2 without it; both use two
            // decimals. The setting is read on each drawing, so a changed setting shows on the
            // next redraw.
            string formatString = Properties.Settings.Default.ShowCurrencySymbolOnStatement ? "C2" : "N2";
            
            table.BorderThickness = new Thickness(1, 0, 0, 1);
            table.BorderBrush = Brushes.LightGray;
            
            DrawTable dt = new DrawTable(table);

            dt.FontFamily = new FontFamily(Configuration.DocumentSettings.TableItemFontFamily);
            dt.FontSize = Configuration.DocumentSettings.TableItemFontSize;
            // Five columns of width 10 get equal shares. Dates and invoice numbers are centred,
            // and money is right-aligned so that the decimals line up.
            dt.AddColumn(Configuration.DocumentSettings.InvoiceDateColumn, 10, TextAlignment.Center);
            dt.AddColumn(Configuration.DocumentSettings.InvoiceNumberColumn, 10, TextAlignment.Center);
            dt.AddColumn(Configuration.DocumentSettings.AmountColumn, 10, TextAlignment.Right);
            dt.AddColumn(Configuration.DocumentSettings.PaymentColumn, 10, TextAlignment.Right);
            dt.AddColumn(Configuration.DocumentSettings.BalanceColumn, 10, TextAlignment.Right);            
            dt.AddNewRow();
            // Item rows get only a right edge, so no horizontal lines separate one item from the
            // next.
            dt.BorderThickness = new Thickness(0, 0, 1, 0);
            dt.FontWeight = FontWeights.Normal;

            foreach (var item in list)
            {
                dt.AddRowCell(item.InvoiceDate, TextAlignment.Center);
                dt.AddRowCell(item.InvoiceNumber, TextAlignment.Center);
                dt.AddRowCell(item.Amount.ToString(formatString, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Payments.ToString(formatString, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Balance.ToString(formatString, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddNewRow();
            }
            
            // The top edge sets the total row apart from the items. Only the last two cells carry
            // text, a label and the sum of Balance, so amounts and payments are not totalled. For
            // example, balances of 100, 0 and 25.5 give 125.50 under N2.
            dt.BorderThickness = new Thickness(0, 1, 1, 0);
            dt.FontWeight = FontWeights.SemiBold;
            dt.AddRowCell(string.Empty, TextAlignment.Center);
            dt.AddRowCell(string.Empty, TextAlignment.Center);
            dt.AddRowCell(string.Empty, TextAlignment.Center);
            dt.AddRowCell(string.Format("{0}:", Configuration.DocumentSettings.BalanceTotal), TextAlignment.Right);
            dt.AddRowCell(list.Sum(s=>s.Balance).ToString(formatString, Configuration.GetCultureInfo), TextAlignment.Right);
            dt.AddNewRow();

            // Pads the table up to 15 rows, and each blank row needs five cells to match the
            // column count. With 20 items, 15 - 20 is negative and the loop does not run.
            for (int i = 0; i < 15 - list.Count; i++)
            {
                dt.BorderThickness = new Thickness(0, 0, 1, 0);                
                dt.AddRowCell(string.Empty, TextAlignment.Center);
                dt.AddRowCell(string.Empty, TextAlignment.Center);
                dt.AddRowCell(string.Empty, TextAlignment.Center);
                dt.AddRowCell(string.Empty, TextAlignment.Center);
                dt.AddRowCell(string.Empty, TextAlignment.Center);
                dt.AddNewRow();
            }
            
        }
    }
}
