using System.Windows.Controls;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Interaction logic for CompanyView.xaml
    /// </summary>
    public partial class CompanyView : UserControl
    {
        /// <summary>
        /// This is a UserControl, not a Window, so it is hosted inside another view rather than
        /// opened alone.
        /// </summary>
        public CompanyView()
        {
            InitializeComponent();
        }
    }
}
