/*
 * Code-behind for a stock control user control; it only loads its XAML layout and adds no behavior
 * of its own.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Products.View
{
    /// <summary>
    /// Interaction logic for ProductStockControlView.xaml
    /// </summary>
    public partial class ProductStockControlView : UserControl
    {
        public ProductStockControlView()
        {
            InitializeComponent();
        }
    }
}
