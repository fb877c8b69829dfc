using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView :  UserControl
    {
        public SettingsView()
        {
            // Must run first, since cbxPaidTerm stays null until the XAML is loaded.
            InitializeComponent();
        }
    }
}
