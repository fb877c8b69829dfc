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
    }
}
