using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Interaction logic for ConfigurationView.xaml
    /// </summary>
    public partial class ConfigurationView
    {
        public ConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the help page in the default browser; Process.Start with a URL depends on the
        /// shell handling it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.helpdesk.example/Help/Companies.html");
        }

        private void Items_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// The selected tree item's name is the page key that SelectedItemChangedCommand maps to a
        /// page.
        /// </summary>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((ConfigurationViewModel)DataContext).SelectedItemChangedCommand.Execute(((TreeViewItem)e.NewValue).Name);
        }

        /// <summary>
        /// Passes the hosting window to WindowClosedCommand when it closes, so the dialog size is
        /// remembered.
        /// </summary>
        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            window.Closed += (s, args) => ((ConfigurationViewModel)DataContext).WindowClosedCommand.Execute(window);
        }
    }
}
