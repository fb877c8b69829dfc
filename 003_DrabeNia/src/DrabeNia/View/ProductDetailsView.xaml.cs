namespace DrabeNia.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ProductDetailsView.xaml
    /// </summary>
    public partial class ProductDetailsView : UserControl
    {
        public ProductDetailsView()
        {
            // Builds the visual tree declared in the XAML; no other setup happens here.
            InitializeComponent();
        }
    }
}
