/*
 * Turns a double-click on a ListViewItem into execution of an ICommand, passing the item's
 * DataContext as the parameter. Setting Command hooks MouseDoubleClick through its change
 * callback. The Event property is only stored, and nothing here reads it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FakturaMVVM.Behaviors
{
    public static class ListViewItemDoubleClick
    {
        public static readonly DependencyProperty EventProperty =
            DependencyProperty.RegisterAttached("Event",
                typeof(object), typeof(ListViewItemDoubleClick), new PropertyMetadata(null));

        public static object GetEvent(DependencyObject d)
        {
            return d.GetValue(EventProperty);
        }

        public static void SetEvent(DependencyObject d, object value)
        {
            d.SetValue(EventProperty, value);
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ListViewItemDoubleClick),
            new PropertyMetadata(null, ItemDoubleClick));

        public static ICommand GetCommand(DependencyObject d)
        {
            return (ICommand)d.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject d, ICommand value)
        {
            d.SetValue(CommandProperty, value);
        }

        private static void ItemDoubleClick(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A single handler is kept per item; it reads the Command in effect at click time.
            var command = (ICommand)e.NewValue;
            (d as ListViewItem).MouseDoubleClick -= OnItemMouseDoubleClick;
            // Setting the command back to null leaves the item with no handler at all.
            if (command != null)
                (d as ListViewItem).MouseDoubleClick += OnItemMouseDoubleClick;
        }

        private static void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs _e)
        {
            var command = GetCommand((DependencyObject)sender);
            // The command is executed without consulting CanExecute.
            if (command != null)
                command.Execute((sender as ListViewItem).DataContext);
        }
    }
}
