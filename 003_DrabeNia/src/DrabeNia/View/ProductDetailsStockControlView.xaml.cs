using System.Windows.Controls;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for ProductDetailsStockControlView.xaml
    /// </summary>
    public partial class ProductDetailsStockControlView : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML; no other setup happens here.
        /// </summary>
        public ProductDetailsStockControlView()
        {
            InitializeComponent();
        }
    }
}
