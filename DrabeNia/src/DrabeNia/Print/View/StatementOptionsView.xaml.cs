using System.Windows.Controls;

namespace DrabeNia.Print.View
{
    /// <summary>
    /// Interaction logic for StatementOptionsView.xaml
    /// </summary>
    public partial class StatementOptionsView : UserControl
    {
        /// <summary>
        /// Statement options view; currently it holds a single checkbox.
        /// </summary>
        public StatementOptionsView()
        {
            InitializeComponent();
        }
    }
}
