using System.Windows.Controls;

namespace DrabeNia.Modules.Products.View
{
    /// <summary>
    /// Interaction logic for ProductListView.xaml
    /// </summary>
    public partial class ProductListView : UserControl
    {
        public ProductListView()
        {

            // Builds the visual tree declared in the XAML; no other setup happens here.
            InitializeComponent();
        }
    }
}
