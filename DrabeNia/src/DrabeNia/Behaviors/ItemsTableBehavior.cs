/*
 * Fills a WPF Table with item rows when either of two bindable item lists on the behavior changes.
 * Each list's change callback resolves settings and document-text services from the IoC container,
 * builds a DrawItemsTable around the associated Table, and draws the columns before the items. The
 * general list reads its customization from its first item, while the purchase list uses the
 * PurchaseInvoiceSettings from the container.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interactivity;
using DrabeNia.Abstract;
using DrabeNia.Infrastructure.IoC;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;

namespace DrabeNia.Behaviors
{
    public class ItemsTableBehavior : Behavior<Table>
    {
        /// <summary>
        /// Both properties are typed IEnumerable&lt;object&gt;, but the callbacks only use values
        /// that are List&lt;PrintTemplateItem&gt;; any other sequence casts to null.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(System.Collections.Generic.IEnumerable<object>), typeof(ItemsTableBehavior), new PropertyMetadata(null, buildTable));
        public static readonly DependencyProperty PurchaseItemsSourceProperty = DependencyProperty.Register("PurchaseItemsSource", typeof(System.Collections.Generic.IEnumerable<object>), typeof(ItemsTableBehavior), new PropertyMetadata(null, buildPurchaseTable));

        public System.Collections.Generic.IEnumerable<object> ItemsSource {
            get => (System.Collections.Generic.IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public System.Collections.Generic.IEnumerable<object> PurchaseItemsSource {
            get => (System.Collections.Generic.IEnumerable<object>)GetValue(PurchaseItemsSourceProperty);
            set => SetValue(PurchaseItemsSourceProperty, value);
        }

        private static void buildPurchaseTable(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // AssociatedObject is null until the behavior is attached, and nothing here redraws on
            // attach, so a value set before attachment draws nothing.
            var table = (d as ItemsTableBehavior).AssociatedObject;

            if (table is not null) {
                var items = e.NewValue as System.Collections.Generic.List<PrintTemplateItem>;

                var settings = IoCKernel.Get<ISettings>();
                var text = IoCKernel.Get<ITextOnDocument>();
                var customize = IoCKernel.Get<PurchaseInvoiceSettings>();

                var drawItems = new DrawItemsTable(settings, text, customize, table);

                // Columns are drawn even when items is null or empty, unlike buildTable, which
                // skips drawing in that case.
                drawItems.DrawColumns();
                drawItems.DrawItems(items);
            }
        }
        private static void buildTable(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var table = (d as ItemsTableBehavior).AssociatedObject;

            if (table is not null) {
                var items = e.NewValue as System.Collections.Generic.List<PrintTemplateItem>;

                var settings = IoCKernel.Get<ISettings>();
                var text = IoCKernel.Get<ITextOnDocument>();

                // A missing or empty list skips drawing entirely, because the customization is
                // read from the first item.
                if (items != null && items.Any()) {
                    var drawItems = new DrawItemsTable(settings, text, items.First().CustomizeDocument, table);

                    drawItems.DrawColumns();
                    drawItems.DrawItems(items);
                }

            }
        }
    }
}
