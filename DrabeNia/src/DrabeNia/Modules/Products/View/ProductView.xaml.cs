namespace DrabeNia.Modules.Products.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ProductView.xaml
    /// </summary>
    public partial class ProductView : UserControl
    {
        public ProductView()
        {
            // Builds the visual tree declared in the XAML; no other setup happens here.
            InitializeComponent();
        }
    }
}
