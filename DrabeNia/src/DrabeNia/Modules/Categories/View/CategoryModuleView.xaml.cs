/*
 * Code-behind for the category list view that only builds its XAML-defined content.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Categories.View
{
    public partial class CategoryModuleView : UserControl
    {
        public CategoryModuleView()
        {
            InitializeComponent();
        }
    }
}
