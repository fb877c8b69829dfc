/*
 * Code-behind for the print dialog. It shows the top-margin checkbox only when the registered
 * serial equals a fixed value, and then sets the checkbox from the saved setting. Its two handlers
 * write the checkbox state straight back to the shared document settings, where it is read when
 * the next document is paginated.
 */
using System.Windows;
using System.Windows.Controls;
using DrabeNia.Modules.Settings;
using DrabeNia.Services;
using DrabeNia.Infrastructure.IoC;


namespace DrabeNia.Print.View
{
    /// <summary>
    /// Interaction logic for PrintDialogView.xaml
    /// </summary>
    public partial class PrintDialogView : UserControl
    {
        public PrintDialogView()
        {
            InitializeComponent();
            if (IoCKernel.Get<IRegisterService>().Serial == "XXXX-XXXX-XXXX-XXXX")
            {
                showTopMargin.Visibility = Visibility.Visible;
                showTopMargin.IsChecked = SettingsFactory.Instance.DocumentSettings.ShowTopMargin;
            }
        }

        /// <summary>
        /// Checking and unchecking save at once, so there is no cancel step for this option.
        /// </summary>
        private void showTopMargin_Checked(object sender, RoutedEventArgs e)
        {
            SettingsFactory.Instance.DocumentSettings.ShowTopMargin = true;
        }

        private void showTopMargin_Unchecked(object sender, RoutedEventArgs e)
        {
            SettingsFactory.Instance.DocumentSettings.ShowTopMargin = false;
        }
    }
}
