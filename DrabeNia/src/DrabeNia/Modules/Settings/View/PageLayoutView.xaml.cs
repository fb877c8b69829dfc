/*
 * Code-behind for the page layout view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class PageLayoutView : UserControl
    {
        public PageLayoutView()
        {
            InitializeComponent();
        }
    }
}
