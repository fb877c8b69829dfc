/*
 * Fills a flow-document Table with a packing-slip item grid whenever the ItemsSource value on this
 * behavior changes. The change callback takes the Table the behavior is attached to, adds a row
 * group and passes the new list to DrawTable. DrawTable then uses a DrawTable helper object to add
 * the columns, one row per item, a row totalling the quantities and blank padding rows. The
 * callback draws nothing while the behavior is not attached, so a value must be set after
 * attachment for the table to appear.
 */
using FakturaMVVM.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace FakturaMVVM.Print
{
    public class PackingSlipItemsBehavior : Behavior<Table>
    {
        /// <summary>
        /// With buildTable registered as the change callback, every new ItemsSource value redraws
        /// the table, including one that arrives through a binding; setting a value equal to the
        /// current one raises no change.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(PackingSlipItemsBehavior), new PropertyMetadata(null, buildTable));

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void buildTable(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var table = (d as PackingSlipItemsBehavior).AssociatedObject;
            if (table != null)
            {
                table.RowGroups.Add(new TableRowGroup());
                // The as cast turns any value that is not a List of PrintTemplateItem into null.
                var list = e.NewValue as List<PrintTemplateItem>;
                DrawTable(table, list);
            }
        }

        private static void DrawTable(Table table, List<PrintTemplateItem> list)
        {
            // Thickness takes left, top, right and bottom, so the table itself draws only its left
            // and bottom edges.
            table.BorderThickness = new Thickness(1, 0, 0, 1);
            table.BorderBrush = Brushes.LightGray;

            DrawTable dt = new DrawTable(table);
                        
            dt.FontFamily = new FontFamily(Configuration.DocumentSettings.TableItemFontFamily);
            dt.FontSize = Configuration.DocumentSettings.TableItemFontSize;
            // The widths 40, 50 and 10 add up to 100, which keeps the quantity column narrow
            // beside the two text columns.
            dt.AddColumn(Configuration.DocumentSettings.ItemsColumn, 40, TextAlignment.Left);
            dt.AddColumn(Configuration.DocumentSettings.DescriptionColumn, 50, TextAlignment.Left);
            dt.AddColumn(Configuration.DocumentSettings.QuantityColumn, 10, TextAlignment.Center);
            dt.AddNewRow();
            // Border and weight are set after the header row is closed and before the item cells
            // are added, so item rows get right and bottom edges in normal weight.
            dt.BorderThickness = new Thickness(0, 0, 1, 1);
            dt.FontWeight = FontWeights.Normal;
            foreach (var item in list)
            {
                dt.AddRowCell(item.Name, TextAlignment.Left);
                dt.AddRowCell(item.Description, TextAlignment.Left);                                
                dt.AddRowCell(item.Quantity.ToString(), TextAlignment.Center); 
                dt.AddNewRow();
            }
            // The total row drops the bottom edge and turns semi-bold. Its value is the sum of
            // Quantity, so items of 2, 3 and 5 give 10.
            dt.BorderThickness = new Thickness(0, 0, 1, 0);
            dt.FontWeight = FontWeights.SemiBold;

            dt.AddRowCell(string.Empty, TextAlignment.Center);
            dt.AddRowCell(string.Format("{0}:",  Configuration.DocumentSettings.PackingSlipTotal), TextAlignment.Right);
            dt.AddRowCell(list.Sum(s => s.Quantity).ToString(), TextAlignment.Center);
            dt.AddNewRow();

            // Pads the grid to 15 item rows so the slip keeps a fixed height. With 4 items, 11
            // blank rows are added. With 15 or more, the bound is zero or negative and no rows are
            // added.
            for (int i = 0; i < 15 - list.Count; i++)
            {
                dt.BorderThickness = new Thickness(0, 0, 1, 0);                
                dt.AddRowCell(string.Empty, TextAlignment.Center);
                dt.AddRowCell(string.Empty, TextAlignment.Center);
                dt.AddRowCell(string.Empty, TextAlignment.Center);
                dt.AddNewRow();
            }            
        }
    }
}
