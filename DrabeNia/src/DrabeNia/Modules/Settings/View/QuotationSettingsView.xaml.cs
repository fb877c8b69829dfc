/*
 * Code-behind for the quotation settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class QuotationSettingsView : UserControl
    {
        public QuotationSettingsView()
        {
            InitializeComponent();
        }
    }
}
