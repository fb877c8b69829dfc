using System.Windows.Controls;

namespace DrabeNia.Modules.Wizard.View
{
    /// <summary>
    /// Interaction logic for Page1View.xaml
    /// </summary>
    public partial class Page1View : UserControl
    {
        public Page1View()
        {
            InitializeComponent();
        }
    }
}
