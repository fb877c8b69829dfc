using System.Windows;
using System.Windows.Controls;

namespace FakturaMVVM.Services
{
    /// <summary>
    /// Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow : Window
    {
        /// <summary>
        /// Generic host window; content is the DataContext, shown through a DataTemplate for its
        /// type.
        /// </summary>
        public DialogWindow()
        {
            InitializeComponent();
        }
    }
}
