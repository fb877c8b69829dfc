/*
 * Code-behind for the business view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class BusinessView : UserControl
    {
        public BusinessView()
        {
            InitializeComponent();
        }
    }
}
