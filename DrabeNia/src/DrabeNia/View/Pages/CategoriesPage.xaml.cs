using System.Windows.Controls;

namespace DrabeNia.View.Pages
{
    /// <summary>
    /// Interaction logic for CategoriesPage.xaml
    /// </summary>
    public partial class CategoriesPage : UserControl
    {
        public CategoriesPage()
        {
            // Builds the visual tree declared in the XAML; no other setup happens here.
            InitializeComponent();
        }
    }
}
