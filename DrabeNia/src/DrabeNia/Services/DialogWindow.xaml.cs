/*
 * Dialog window that DialogService creates for each dialog it shows, taking its font family and
 * font size from the application settings before its XAML content is loaded.
 */
namespace DrabeNia.Services
{
    using System.Windows;
    using DrabeNia.Properties;

    /// <summary>
    /// Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow : Window
    {
        public DialogWindow()
        {
            // The font is set before InitializeComponent, so any font values the XAML assigns to
            // the window itself replace these settings.
            this.SetWindowsStyle();
            this.InitializeComponent();
        }

        /// <summary>
        /// Set windows style prop.
        /// </summary>
        private void SetWindowsStyle()
        {
            this.FontFamily = new System.Windows.Media.FontFamily(Settings.Default.ApplicationFontFamily);
            this.FontSize = Settings.Default.ApplicationFontSize;
        }
    }
}
