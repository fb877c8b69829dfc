/*
 * Code-behind of the date range view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace DrabeNia.ImportExport.View
{
    public partial class DateRangeView : UserControl
    {
        public DateRangeView()
        {
            InitializeComponent();
        }
    }
}
