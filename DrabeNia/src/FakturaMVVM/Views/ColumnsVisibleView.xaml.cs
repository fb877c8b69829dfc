using System.Windows;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Interaction logic for ColumnsVisibleView.xaml
    /// </summary>
    public partial class ColumnsVisibleView : Window
    {
        /// <summary>
        /// InitializeComponent must run first, since it creates okButton and the other named
        /// elements from the XAML.
        /// </summary>
        public ColumnsVisibleView()
        {
            InitializeComponent();
        }
    }
}
