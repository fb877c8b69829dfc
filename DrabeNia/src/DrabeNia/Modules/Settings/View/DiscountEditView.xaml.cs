/*
 * Code-behind for the discount edit view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class DiscountEditView : UserControl
    {
        public DiscountEditView()
        {
            InitializeComponent();
        }
    }
}
