using System.Windows;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Interaction logic for CompaniesView.xaml
    /// </summary>
    public partial class CompaniesView : Window
    {
        /// <summary>
        /// InitializeComponent loads the XAML layout; named elements stay null until it has run.
        /// </summary>
        public CompaniesView()
        {
            InitializeComponent();
        }
    }
}
