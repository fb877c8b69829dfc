using System.Windows.Controls;

namespace DrabeNia.Modules.Sales.View
{
    /// <summary>
    /// Interaction logic for AddItem.xaml
    /// </summary>
    public partial class AddItemView : UserControl
    {
        public AddItemView()
        {
            // Loads the XAML markup; named elements exist only after this call.
            InitializeComponent();
            
        }
    }
}
