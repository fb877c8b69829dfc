using System.Windows.Controls;

namespace DrabeNia.Modules.Wizard.View
{
    /// <summary>
    /// Interaction logic for Page4View.xaml
    /// </summary>
    public partial class Page4View : UserControl
    {
        public Page4View()
        {
            InitializeComponent();
        }
    }
}
