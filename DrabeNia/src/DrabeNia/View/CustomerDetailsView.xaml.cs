using System.Windows.Controls;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for CustomerDetailsView.xaml
    /// </summary>
    public partial class CustomerDetailsView : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in the XAML; no other setup happens here.
        /// </summary>
        public CustomerDetailsView()
        {
            InitializeComponent();
        }
    }
}
