/*
 * Builds the rows of a FlowDocument Table from a list of print items whenever ItemsSource changes,
 * using Print.DrawTable to add a header row of column titles and then one row per item. Which
 * columns appear, the fonts and the grid lines all come from Configuration.DocumentSettings. The
 * header, item and blank rows test the same flags in the same order, so each value lands under its
 * title. An optional run of blank rows, sized by draw.emptyRows after each item description has
 * passed through CountRows, pads out the table.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;
using FakturaMVVM.Print;

/* Code for drawing Document items in Table Flow element
 */

namespace FakturaMVVM.Behaviors
{
    public class ItemsTableBehavior : Behavior<Table>
    {
        /// <summary>
        /// Changing this property is what triggers the table build, because the callback runs only
        /// when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource",
                typeof(IEnumerable<object>), typeof(ItemsTableBehavior), new PropertyMetadata(null, buildTable));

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
            // AssociatedObject is null until the behavior is attached, so a value set before
            // attachment draws nothing.
            var grid = (d as ItemsTableBehavior).AssociatedObject;

            if (grid != null)
            {
                // A fresh TableRowGroup is appended on every change before drawing, and existing
                // row groups are not removed.
                grid.RowGroups.Add(new TableRowGroup());

                // The cast uses as, so anything other than a List<PrintTemplateItem>, including
                // null, reaches DrawTable as null.
                List<PrintTemplateItem> _printItems = e.NewValue as List<PrintTemplateItem>;

                DrawTable(grid, _printItems);
                
            }
        }



        private static void DrawTable(Table table, List<PrintTemplateItem> list)
        {
            // The table supplies the left edge when vertical lines are on, and the bottom edge
            // only when horizontal lines are off. Cells draw their own right and bottom borders
            // (see the per-row thickness), so the two together close the grid.
            table.BorderThickness = new Thickness(Configuration.DocumentSettings.ShowVerticalLines ? 1 : 0, 0, 0, Configuration.DocumentSettings.ShowHorizontalLines ? 0 : 1);
            table.BorderBrush = Brushes.LightGray;
            var draw = new Print.DrawTable(table);

            draw.FontFamily = new FontFamily(Configuration.DocumentSettings.TableItemFontFamily);
            draw.FontSize = Configuration.DocumentSettings.TableItemFontSize;

            // Widths are star-relative. With every optional column on, the weights are
            // 3+30+9+9+9+9+9+9+10 = 97, so the items column gets about 30/97, roughly 31%, of the
            // width.
            if (Configuration.DocumentSettings.ShowRowNumberColumn)
                draw.AddColumn(Configuration.DocumentText.RowNumberColumn.ToString(), 3, TextAlignment.Center, GridUnitType.Star);
            
            draw.AddColumn(Configuration.DocumentText.ItemsColumn.ToString(), 30, TextAlignment.Left, GridUnitType.Star);
            
            draw.AddColumn(Configuration.DocumentText.QuantityColumn.ToString(), 9, TextAlignment.Center, GridUnitType.Star);
            if (Configuration.DocumentSettings.ShowUnitsColumn)
                draw.AddColumn(Configuration.DocumentText.UnitOfMeasureColumn.ToString(), 9, TextAlignment.Center, GridUnitType.Star);

            if(Configuration.DocumentSettings.ShowUnitPriceColumn)
                draw.AddColumn(Configuration.DocumentText.UnitPriceColumn.ToString(), 9, TextAlignment.Right, GridUnitType.Star);

            if (Configuration.DocumentSettings.ShowDiscountColumn)
                draw.AddColumn(Configuration.DocumentText.DiscountColumn.ToString(), 9, TextAlignment.Right, GridUnitType.Star);

            if (Configuration.DocumentSettings.ShowTaxColumns)
            {
                draw.AddColumn(Configuration.DocumentText.TaxRateColumn.ToString(), 9, TextAlignment.Right, GridUnitType.Star);
                draw.AddColumn(Configuration.DocumentText.TaxAmountColumn.ToString(), 9, TextAlignment.Right, GridUnitType.Star);
            }
            if (Configuration.DocumentSettings.ShowAmountColumn)
                draw.AddColumn(Configuration.DocumentText.TotalAmountColumn.ToString(), 10, TextAlignment.Right, GridUnitType.Star);

            // Ends the header row. FontWeight switches to Normal only after this, so the header
            // cells are drawn before the change.
            draw.AddNewRow();

            draw.FontWeight = FontWeights.Normal;
            
            foreach (var i in list)
            {
                
                // Set for every item row: a right border when vertical lines are on and a bottom
                // border when horizontal lines are on.
                draw.BorderThickness = new Thickness(0, 0, Configuration.DocumentSettings.ShowVerticalLines ? 1 : 0, Configuration.DocumentSettings.ShowHorizontalLines ? 1 : 0);
                
                if (Configuration.DocumentSettings.ShowRowNumberColumn)
                    draw.AddRowCell(i.RowNumber.ToString(), TextAlignment.Left);
               
                // The description cell also feeds the drawer's row counting, so it must go through
                // itemDesription and not add the name directly.
                draw.AddRowCell(itemDesription(i, draw), TextAlignment.Left);
                // Quantity uses the configured culture but the default numeric format, while the
                // money columns below use N2.
                draw.AddRowCell(i.Quantity.ToString(Configuration.GetCultureInfo), TextAlignment.Center);
               
                if (Configuration.DocumentSettings.ShowUnitsColumn)
                    draw.AddRowCell(i.Units, TextAlignment.Center);
                if (Configuration.DocumentSettings.ShowUnitPriceColumn)
                    draw.AddRowCell(i.UnitPrice.ToString("N2", Configuration.GetCultureInfo), TextAlignment.Right);
                if (Configuration.DocumentSettings.ShowDiscountColumn)
                    draw.AddRowCell(i.Discount.ToString("N2", Configuration.GetCultureInfo), TextAlignment.Right);
                if (Configuration.DocumentSettings.ShowTaxColumns)
                {
                    // Formatted with the current thread culture, not the configured one. A Rate of
                    // 8 prints as "8 %".
                    draw.AddRowCell(string.Format("{0} %", i.TaxRate.Rate), TextAlignment.Right);
                    draw.AddRowCell(i.TaxAmount.ToString("N2", Configuration.GetCultureInfo), TextAlignment.Right);
                }
                if (Configuration.DocumentSettings.ShowAmountColumn)
                    draw.AddRowCell(i.SubTotal.ToString("N2", Configuration.GetCultureInfo), TextAlignment.Right);

                draw.AddNewRow();
            }

            //generate empty rows for correct printing bottom border for Table element
            if (Configuration.DocumentSettings.ShowEmptyRows)
            {
                // Each blank row adds one empty cell per visible column, tested by the same flags
                // as the header, so the padding rows line up with it.
                for (int _i = 0; _i < draw.emptyRows; _i++)
                {
                    if (Configuration.DocumentSettings.ShowRowNumberColumn)
                        draw.AddRowCell("", TextAlignment.Center);
                    draw.AddRowCell("", TextAlignment.Center);
                    draw.AddRowCell("", TextAlignment.Center);
                    if (Configuration.DocumentSettings.ShowUnitsColumn)
                        draw.AddRowCell("", TextAlignment.Center);
                    if (Configuration.DocumentSettings.ShowUnitPriceColumn)
                        draw.AddRowCell("", TextAlignment.Center);
                    if (Configuration.DocumentSettings.ShowDiscountColumn)
                        draw.AddRowCell("", TextAlignment.Center);
                    if (Configuration.DocumentSettings.ShowTaxColumns)
                    {
                        draw.AddRowCell("", TextAlignment.Center);
                        draw.AddRowCell("", TextAlignment.Center);
                    }
                    if (Configuration.DocumentSettings.ShowAmountColumn)
                        draw.AddRowCell("", TextAlignment.Center);

                    draw.AddNewRow();
                }
            }
        }

        /// <summary>
        /// Returns the item name, or the name and description on separate lines when descriptions
        /// are enabled and non-empty. It passes that text to draw.CountRows before returning it.
        /// </summary>
        private static string itemDesription(PrintTemplateItem item, Print.DrawTable draw)
        {
            string _i;
            if (Configuration.DocumentSettings.ShowProductDesription && !string.IsNullOrEmpty(item.Description))
            {
                _i = string.Format("{0}{1}{2}", item.Name, System.Environment.NewLine, item.Description);
            }
            else
            {
                _i = item.Name;
            }

            draw.CountRows(_i);
            return _i;
        }
    }
}
