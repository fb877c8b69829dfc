using System.Windows.Controls;

namespace DrabeNia.Modules.Wizard.View
{
    /// <summary>
    /// Interaction logic for Page3View.xaml
    /// </summary>
    public partial class Page3View : UserControl
    {
        public Page3View()
        {
            InitializeComponent();
        }
    }
}
