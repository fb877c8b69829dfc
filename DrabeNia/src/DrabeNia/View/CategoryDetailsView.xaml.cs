using System.Windows.Controls;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for CategoryDetailsView.xaml
    /// </summary>
    public partial class CategoryDetailsView : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML; no other setup happens here.
        /// </summary>
        public CategoryDetailsView()
        {
            InitializeComponent();
        }
    }
}
