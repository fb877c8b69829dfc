/*
 * Fills a FlowDocument Table with packing-slip items when ItemsSource changes. It adds a header
 * row of three fixed columns (item, description, quantity), one row per item, a semibold total row
 * that sums the quantities, and optional blank padding rows. Titles, fonts and the padding switch
 * come from Configuration.DocumentSettings, and cells are added through Print.DrawTable in column
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;
using FakturaMVVM.Print;

namespace FakturaMVVM.Behaviors
{
    public class PackingSlipItemsBehavior : Behavior<Table>
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource",
                typeof(IEnumerable<object>), typeof(PackingSlipItemsBehavior), new PropertyMetadata(null, buildTable));

        public IEnumerable<object> ItemsSource
        {
            get
            {
                return (IEnumerable<object>)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        private static void buildTable(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Until the behavior is attached, AssociatedObject is null and nothing is drawn.
            var grid = (d as PackingSlipItemsBehavior).AssociatedObject;

            if (grid != null)
            {
                grid.RowGroups.Add(new TableRowGroup());

                List<PrintTemplateItem> _printItems = e.NewValue as List<PrintTemplateItem>;

                DrawTable(grid, _printItems);

            }
        }

        private static void DrawTable(Table table, List<PrintTemplateItem> list)
        {
            // The table supplies the left and bottom edges, while cells draw their right and
            // bottom borders, which together close the grid.
            table.BorderThickness = new Thickness(1, 0, 0, 1);
            table.BorderBrush = Brushes.LightGray;
            
            var draw = new Print.DrawTable(table);

            draw.FontFamily = new FontFamily(Configuration.DocumentSettings.TableItemFontFamily);
            draw.FontSize = Configuration.DocumentSettings.TableItemFontSize;

            // The star weights 40, 50 and 10 sum to 100, so the columns take 40%, 50% and 10% of
            // the width.
            draw.AddColumn(Configuration.DocumentSettings.ItemsColumn, 40, TextAlignment.Left, GridUnitType.Star);
            draw.AddColumn(Configuration.DocumentSettings.PackingSlipDescriptionColumn, 50, TextAlignment.Left, GridUnitType.Star);
            draw.AddColumn(Configuration.DocumentSettings.QuantityColumn, 10, TextAlignment.Center, GridUnitType.Star);
            
            draw.AddNewRow();

            draw.BorderThickness = new Thickness(0, 0, 1, 1);
            draw.FontWeight = FontWeights.Normal;
            
            foreach (var i in list)
            {
                draw.AddRowCell(i.Name, TextAlignment.Left);
                draw.AddRowCell(i.Description, TextAlignment.Left);
                draw.AddRowCell(i.Quantity.ToString(Configuration.GetCultureInfo), TextAlignment.Center);
                
                draw.AddNewRow();
            }

            // The total row drops bottom borders and turns semibold. Its first cell is left blank
            // so the label sits under the description column and the sum under quantity.
            draw.BorderThickness = new Thickness(0, 0, 1, 0);
            draw.FontWeight = FontWeights.SemiBold;
            
            draw.AddRowCell(string.Empty, TextAlignment.Center);
            draw.AddRowCell(string.Format("{0}:", Configuration.DocumentSettings.PackingSlipTotal, Configuration.GetCultureInfo), TextAlignment.Right);
            // The sum runs over every item, so an empty list gives 0.
            draw.AddRowCell(list.Sum(s => s.Quantity).ToString(Configuration.GetCultureInfo), TextAlignment.Center);

            draw.AddNewRow();

            //generate empty rows for correct printing bottom border for Table element
            if (Configuration.DocumentSettings.ShowEmptyRows)
            {
                // Pads the table to 15 item rows: 4 items add 11 blank rows, while 15 or more
                // items add none.
                for (int _i = 0; _i < (15-list.Count); _i++)
                {
                    draw.BorderThickness = new Thickness(0, 0, 1, 0);
                    draw.AddRowCell("", TextAlignment.Center);
                    draw.AddRowCell("", TextAlignment.Center);
                    draw.AddRowCell("", TextAlignment.Center);

                    draw.AddNewRow();
                }
            }
        }
    }
}
