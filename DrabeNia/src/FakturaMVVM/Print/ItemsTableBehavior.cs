/*
 * Builds the printable item table of a WPF flow document from a list of print items whenever the
 * bound ItemsSource changes. The change callback on the dependency property leads to DrawTable,
 * which reads `Configuration.DocumentSettings` to decide which columns exist. It then adds one
 * cell per visible column for each item, and optionally pads the table with blank rows. Every
 * layout choice is re-read from the settings on each build, so the column set and the cell set
 * always follow the same flags in the same order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Interactivity;

namespace FakturaMVVM.Print
{
    public class ItemsTableBehavior : Behavior<Table>
    {
        /// <summary>
        /// Registered with a null default and buildTable as the change callback. The callback fires
        /// only when the value actually changes, so leaving the default in place draws nothing.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register("ItemsSource",
        typeof(IEnumerable<object>), typeof(ItemsTableBehavior),
        new PropertyMetadata(null, buildTable));

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Runs on every ItemsSource change. It draws only when the behavior is already attached,
        /// because AssociatedObject is null before attachment. This class has no OnAttached
        /// override, so a value set before attaching is never drawn. A new TableRowGroup is added
        /// on each change, and existing groups are not removed here.
        /// </summary>
        private static void buildTable(DependencyObject d,
                          DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as ItemsTableBehavior;
            var table = behavior.AssociatedObject;

            if (table != null)
            {
                table.RowGroups.Add(new TableRowGroup());
                // The `as` cast lets through only a `List<PrintTemplateItem>` or a subclass. Any
                // other sequence assigned to ItemsSource arrives in DrawTable as null.
                var list = e.NewValue as List<PrintTemplateItem>;
                DrawTable(table, list);
            }

        }

        private static void DrawTable(Table table, List<PrintTemplateItem> list)
        {
            table.BorderThickness = new Thickness(Configuration.DocumentSettings.ShowVerticalLines ? 1 : 0, 0, 0, Configuration.DocumentSettings.ShowHorizontalLines ? 0 : 1);
            table.BorderBrush = Brushes.LightGray;

            DrawTable draw = new DrawTable(table);
            draw.FontFamily = new FontFamily(Configuration.DocumentSettings.TableItemFontFamily);
            draw.FontSize = Configuration.DocumentSettings.TableItemFontSize;

            #region Columns

            // Cells in each row are matched to columns purely by order, so the item, empty-row and
            // column sections must test the same flags in the same sequence. The widths are passed
            // with GridUnitType.Star, the WPF proportional unit. With every optional column on,
            // the weights add to 3+30+9+9+9+9+9+9+10 = 97. With none on, they add to 58.
            if (Configuration.DocumentSettings.ShowRowNumberColumn)
            {
                draw.AddColumn("#", 3, TextAlignment.Center, GridUnitType.Star);
            }

            draw.AddColumn(Configuration.DocumentSettings.ItemsColumn, 30, TextAlignment.Left, GridUnitType.Star);
            draw.AddColumn(Configuration.DocumentSettings.QuantityColumn, 9, TextAlignment.Center, GridUnitType.Star);

            if (Configuration.DocumentSettings.ShowUnitsColumn)
            {
                draw.AddColumn(Configuration.DocumentSettings.UnitsOfMeasureColumn, 9, TextAlignment.Center, GridUnitType.Star);
            }

            draw.AddColumn(Configuration.DocumentSettings.UnitPriceColumn, 9, TextAlignment.Right, GridUnitType.Star);

            if (Configuration.DocumentSettings.ShowDiscountColumn)
            {
                draw.AddColumn(Configuration.DocumentSettings.DiscountColumn, 9, TextAlignment.Right, GridUnitType.Star);
            }

            if (Configuration.DocumentSettings.ShowTaxColumns)
            {
                draw.AddColumn(Configuration.DocumentSettings.TaxRateColumn, 9, TextAlignment.Right, GridUnitType.Star);
                draw.AddColumn(Configuration.DocumentSettings.TaxAmountColumn, 9, TextAlignment.Right, GridUnitType.Star);
            }

            draw.AddColumn(Configuration.DocumentSettings.TotalAmountColumn, 10, TextAlignment.Right, GridUnitType.Star);


            #endregion

            draw.AddNewRow();

            // FontWeight is set only after the column headings and the first AddNewRow. Whatever
            // weight DrawTable used before this point therefore does not carry into the item
            // cells.
            draw.FontWeight = FontWeights.Normal;

            foreach (var item in list)
            {
                draw.BorderThickness = new Thickness(0, 0, Configuration.DocumentSettings.ShowVerticalLines ? 1 : 0, Configuration.DocumentSettings.ShowHorizontalLines ? 1 : 0);

                if (Configuration.DocumentSettings.ShowRowNumberColumn)
                {
                    draw.AddRowCell(item.RowNumber.ToString(), TextAlignment.Left);
                }

                // itemDesription must run before the empty-row loop, because it passes each
                // description to draw.CountRows ahead of the point where draw.emptyRows is read.
                draw.AddRowCell(itemDesription(item, draw), TextAlignment.Left);
                draw.AddRowCell(item.Quantity.ToString(), TextAlignment.Center);

                if (Configuration.DocumentSettings.ShowUnitsColumn)
                {
                    draw.AddRowCell(item.Units, TextAlignment.Center);
                }

                // "N2" formats with the current culture, using group separators and two decimals.
                // For example, 1234.5 prints as "1,234.50" under en-US.
                draw.AddRowCell(item.UnitPrice.ToString("N2"), TextAlignment.Right);

                if (Configuration.DocumentSettings.ShowDiscountColumn)
                {
                    draw.AddRowCell(item.Discount.ToString("N2"), TextAlignment.Right);
                }

                if (Configuration.DocumentSettings.ShowTaxColumns)
                {
                    // A rate of 23 prints as "23 %".
                    draw.AddRowCell(string.Format("{0} %", item.TaxRate.Rate), TextAlignment.Right);
                    draw.AddRowCell(item.TaxAmount.ToString("N2"), TextAlignment.Right);                    
                }
                
                draw.AddRowCell(item.SubTotal.ToString("N2"), TextAlignment.Right);

                draw.AddNewRow();
            }

            // Each blank row adds one empty cell per visible column. It mirrors the header's
            // conditions so the cell count lines up with the column count.
            if (Configuration.DocumentSettings.ShowEmptyRows)
            {
                for (int i = 0; i < draw.emptyRows; i++)
                {
                    if (Configuration.DocumentSettings.ShowRowNumberColumn)
                    {
                        draw.AddRowCell(string.Empty, TextAlignment.Center);
                    }

                    draw.AddRowCell(string.Empty, TextAlignment.Center);
                    draw.AddRowCell(string.Empty, TextAlignment.Center);

                    if (Configuration.DocumentSettings.ShowUnitsColumn)
                    {
                        draw.AddRowCell(string.Empty, TextAlignment.Center);
                    }

                    draw.AddRowCell(string.Empty, TextAlignment.Center);

                    if (Configuration.DocumentSettings.ShowDiscountColumn)
                    {
                        draw.AddRowCell(string.Empty, TextAlignment.Center);
                    }

                    if (Configuration.DocumentSettings.ShowTaxColumns)
                    {
                        draw.AddRowCell(string.Empty, TextAlignment.Center);
                        draw.AddRowCell(string.Empty, TextAlignment.Center);
                    }

                    draw.AddRowCell(string.Empty, TextAlignment.Center);
                    draw.AddNewRow();
                }
            }
        }

        /// <summary>
        /// Builds the item's first-column text. When the description setting is on and the
        /// description is non-empty, the text is the name, a newline, then the description. For
        /// example, "Service" and "March" give two lines. Otherwise it is the name alone.
        /// </summary>
        private static string itemDesription(PrintTemplateItem item, DrawTable draw)
        {
            string value;

            if (Configuration.DocumentSettings.ShowProductDesription && !string.IsNullOrEmpty(item.Description))
            {
                value = string.Format("{0}{1}{2}", item.Name, Environment.NewLine, item.Description);
            }
            else
            {
                value = item.Name;
            }

            draw.CountRows(value);

            return value;
        }
    }
}
