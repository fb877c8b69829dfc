/*
 * Code-behind for the salesman edit view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class SalesmanEditView : UserControl
    {
        public SalesmanEditView()
        {
            InitializeComponent();
        }
    }
}
