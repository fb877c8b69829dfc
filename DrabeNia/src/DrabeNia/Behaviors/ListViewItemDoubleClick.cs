/*
 * Turns the Command attached property into double-click handling on a ListViewItem. Whenever
 * Command changes, ItemDoubleClick detaches the shared static handler and reattaches it if the new
 * value is not null. On each double-click, the handler reads the item's current command and runs
 * it with the item's DataContext. The Event property is only stored on the element and read back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DrabeNia.Behaviors
{
    /// <summary>
    /// Runs a bound command when a ListViewItem is double-clicked, passing the row's data item.
    /// </summary>
    public static class ListViewItemDoubleClick
    {
        /// <summary>
        /// Event has a null default and no change callback, so setting it only stores a value on
        /// the element.
        /// </summary>
        public static readonly DependencyProperty EventProperty = DependencyProperty.RegisterAttached("Event",
                                                                                                            typeof (object),
                                                                                                            typeof (
                                                                                                                ListViewItemDoubleClick
                                                                                                                ),
                                                                                                            new PropertyMetadata
                                                                                                                (null));

        /// <summary>
        /// The ItemDoubleClick callback runs when Command's value changes on an element, and that
        /// is what hooks up the mouse event. Assigning the same command again does not raise it.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command",
                                                                                                             typeof (
                                                                                                                 ICommand
                                                                                                                 ),
                                                                                                             typeof (
                                                                                                                 ListViewItemDoubleClick
                                                                                                                 ),
                                                                                                             new PropertyMetadata
                                                                                                                 (null, ItemDoubleClick));

        public static object GetEvent(DependencyObject d) {
            return d.GetValue(EventProperty);
        }

        public static void SetEvent(DependencyObject d, object value) {
            d.SetValue(EventProperty, value);
        }

        /// <summary>
        /// The handler calls this on every click, so it always gets the command bound at the time
        /// of the click, not the one bound when the handler was attached.
        /// </summary>
        public static ICommand GetCommand(DependencyObject d) {
            return (ICommand)d.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject d, ICommand value) {
            d.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Each change of Command replaces the earlier handler, so only the current command runs
        /// on each double-click.
        /// </summary>
        private static void ItemDoubleClick(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // The element must be a ListViewItem, because the cast result is used without a null
            // check.
            var command = (ICommand)e.NewValue;
            (d as ListViewItem).MouseDoubleClick -= OnItemMouseDoubleClick;
            // A null command leaves the item with no handler, so double-clicks on it then do
            // nothing.
            if (command != null)
                (d as ListViewItem).MouseDoubleClick += OnItemMouseDoubleClick;
        }

        /// <summary>
        /// The event args are not used. The sender is the ListViewItem that the handler was
        /// attached to.
        /// </summary>
        private static void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs _e) {
            // The command is read again here rather than captured, because this one static handler
            // serves every item.
            var command = GetCommand((DependencyObject)sender);
            if (command != null)
                // The parameter is the bound data object, not the ListViewItem itself.
                command.Execute((sender as ListViewItem).DataContext);
        }
    }
}
