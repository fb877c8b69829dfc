using System.Windows.Controls;

namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Interaction logic for ColumnsSettingsView.xaml
    /// </summary>
    public partial class ColumnsSettingsView : UserControl
    {
        public ColumnsSettingsView()
        {
            InitializeComponent();
        }
    }
}
