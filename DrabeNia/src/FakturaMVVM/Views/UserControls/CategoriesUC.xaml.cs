using System.Windows;
using System.Windows.Controls;
using FakturaMVVM.ViewModel;

namespace FakturaMVVM.Views.UserControls
{
    /// <summary>
    /// Interaction logic for CategoriesUC.xaml
    /// </summary>
    public partial class CategoriesUC : UserControl
    {
        /// <summary>
        /// Only loads the XAML and adds no members of its own.
        /// </summary>
        public CategoriesUC()
        {
            InitializeComponent();            
        }        
    }//end of class
}
