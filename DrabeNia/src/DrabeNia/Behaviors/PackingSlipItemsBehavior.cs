/*
 * Fills a WPF flow-document Table with a packing slip's item grid each time ItemsSource changes.
 * The change callback adds a row group and hands the items to DrawTable. DrawTable gets the table
 * drawer, settings and text sources from the IoC container, then writes a header, one row per
 * item, an optional total row and optional blank filler rows. Two configuration flags decide both
 * the header columns and the body cells, so every row matches the header. columnCount records the
 * columns added so the footer and filler rows can pad the leading ones.
 */
using DrabeNia.Abstract;
using DrabeNia.Infrastructure.IoC;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrabeNia.Behaviors
{
    public class PackingSlipItemsBehavior : System.Windows.Interactivity.Behavior<Table>
    {
        #region dependency properties

        /// <summary>
        /// WPF raises buildTable only when the new value differs from the old one, so setting the
        /// same list again does not redraw.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource",
                typeof(IEnumerable<object>),
                typeof(PackingSlipItemsBehavior),
                new PropertyMetadata(null, buildTable));

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        #endregion dependency properties

        #region private methods

        private static void buildTable(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // AssociatedObject is null until the behavior is attached to a Table, so a value set
            // before then draws nothing.
            var table = (d as PackingSlipItemsBehavior).AssociatedObject;

            if (table == null) return;

            table.RowGroups.Add(new TableRowGroup());
            // The property is typed IEnumerable<object>, but DrawTable needs a
            // List<PrintTemplateItem> for Count and Sum, so the value is cast here.
            var itemsSource = e.NewValue as List<PrintTemplateItem>;

            DrawTable(table, itemsSource);
        }

        private static void DrawTable(Table table, List<PrintTemplateItem> list)
        {
            var drawTable = IoCKernel.Get<IDrawTable>();
            var settings = IoCKernel.Get<ISettings>();

            var packingSlipTextOnDocument = IoCKernel.Get<ITextOnDocument>();
            var packingSlipText = IoCKernel.Get<IPackingSlipText>();

            // The table draws its left and bottom edges and the body cells draw right and bottom
            // edges, so together they close the grid.
            table.BorderThickness = new Thickness(1, 0, 0, 1);
            table.BorderBrush = Brushes.LightGray;

            drawTable.DrawNewTable(table);

            drawTable.FontFamily = new FontFamily(settings.DocumentSettings.TableItemFontFamily);
            drawTable.FontSize = settings.DocumentSettings.TableItemFontSize;

            // This ends at 2, 3 or 4 depending on the row-number and description flags.
            var columnCount = 0;

            //Columns and header first row
            if (settings.Configuration.ShowOnPackingSlipRowNumberColumn)
            {
                // Widths are relative star shares: with every column shown they are 3:37:40:10,
                // and with neither optional column, Items and Quantity split the width 37:10.
                drawTable.AddColumn(3, GridUnitType.Star);
                drawTable.AddHeaderCell(packingSlipTextOnDocument.RowNumberColumn.ToString(), TextAlignment.Left);
                columnCount++;
            }

            drawTable.AddColumn(37, GridUnitType.Star);
            drawTable.AddHeaderCell(packingSlipTextOnDocument.ItemsColumn.ToString(), TextAlignment.Left);
            columnCount++;

            if (settings.Configuration.ShowOnPackingSlipDescriptionColumn)
            {
                drawTable.AddColumn(40, GridUnitType.Star);
                drawTable.AddHeaderCell(packingSlipText.PackingSlipDescriptionColumn.ToString(), TextAlignment.Left);
                columnCount++;
            }

            drawTable.AddColumn(10, GridUnitType.Star);
            drawTable.AddHeaderCell(packingSlipTextOnDocument.QuantityColumn.ToString(), TextAlignment.Center);
            columnCount++;

            drawTable.AddNewRow();

            //Body
            drawTable.BorderThickness = new Thickness(0, 0, 1, 1);
            drawTable.FontWeight = FontWeights.Normal;

            foreach (var s in list)
            {
                if (settings.Configuration.ShowOnPackingSlipRowNumberColumn)
                {
                    drawTable.AddRowCell(s.RowNumber.ToString(), TextAlignment.Left);
                }

                drawTable.AddRowCell(s.Name, TextAlignment.Left);

                if (settings.Configuration.ShowOnPackingSlipDescriptionColumn)
                {
                    drawTable.AddRowCell(s.Description, TextAlignment.Left);
                }

                // Quantities are formatted with the configured culture, as the footer total is.
                drawTable.AddRowCell(s.Quantity.ToString(settings.CultureInfo), TextAlignment.Center);
                drawTable.AddNewRow();
            }

            //Footer
            if (settings.Configuration.ShowOnPackingSlipTotalRow)
            {
                drawTable.BorderThickness = new Thickness(0, 0, 1, 0);
                drawTable.FontWeight = FontWeights.SemiBold;

                // The last two columns always hold the label and the sum. With 4 columns, two
                // blank cells put "Total:" under Description, and with 2 columns the label sits
                // under Items.
                if (columnCount > 2) drawTable.AddRowCell(string.Empty, TextAlignment.Center);
                if (columnCount > 3) drawTable.AddRowCell(string.Empty, TextAlignment.Center);

                drawTable.AddRowCell(string.Format("{0}:", packingSlipText.PackingSlipTotal), TextAlignment.Right);
                // This sums Quantity over every item, and an empty list gives 0.
                drawTable.AddRowCell(list.Sum(s => s.Quantity).ToString(settings.CultureInfo), TextAlignment.Center);

                drawTable.AddNewRow();
            }

            if (settings.DocumentSettings.ShowEmptyRows)
            {
                // This pads the body to 15 item rows: 4 items add 11 blank rows, and 15 or more
                // add none. The header and total rows are not counted.
                for (int i = 0; i < 15 - list.Count; i++)
                {
                    // With no bottom border, filler rows show only vertical lines.
                    drawTable.BorderThickness = new Thickness(0, 0, 1, 0);

                    //Empty Cell
                    if (columnCount > 2) drawTable.AddRowCell("", TextAlignment.Center);
                    if (columnCount > 3) drawTable.AddRowCell("", TextAlignment.Center);

                    // These two cells stand for the last two columns, so each filler row has
                    // columnCount cells.
                    drawTable.AddRowCell("", TextAlignment.Center);
                    drawTable.AddRowCell("", TextAlignment.Center);
                    drawTable.AddNewRow();
                }
            }
        }

        #endregion private methods
    }
}
