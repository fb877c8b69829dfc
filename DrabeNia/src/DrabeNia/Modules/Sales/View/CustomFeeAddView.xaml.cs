using System.Windows.Controls;

namespace DrabeNia.Modules.Sales.View
{
    /// <summary>
    /// Interaction logic for CustomFeeAddView.xaml
    /// </summary>
    public partial class CustomFeeAddView : UserControl
    {
        public CustomFeeAddView()
        {
            InitializeComponent();
        }
    }
}
