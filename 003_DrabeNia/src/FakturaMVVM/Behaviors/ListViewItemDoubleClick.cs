using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FakturaMVVM.Behaviors
{
    /// <summary>
    /// Attached properties for a ListViewItem; setting Command hooks double-click to run it.
    /// </summary>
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
            // Each change of Command adds another handler and none is removed, so the handler
            // captures the value in effect when it was set.
            var command = (ICommand)e.NewValue;
            (d as ListViewItem).MouseDoubleClick += (sender, _e) =>
            {
                // The clicked row's DataContext becomes the command parameter.
                command.Execute((sender as ListViewItem).DataContext);
            };
        }
    }
}
