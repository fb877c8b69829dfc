using System.Windows.Controls;

namespace DrabeNia.Modules.Wizard.View
{
    /// <summary>
    /// Interaction logic for PlaceOfBusinesEUView.xaml
    /// </summary>
    public partial class PlaceOfBusinesEUView : UserControl
    {
        public PlaceOfBusinesEUView()
        {
            InitializeComponent();
        }
    }
}
