using System.Windows.Controls;

namespace DrabeNia.Modules.Wizard.View
{
    /// <summary>
    /// Interaction logic for Page2View.xaml
    /// </summary>
    public partial class Page2View : UserControl
    {
        public Page2View()
        {
            InitializeComponent();
        }
    }
}
