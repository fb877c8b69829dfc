/*
 * Code-behind for the numeration settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class NumerationSettingsView : UserControl
    {
        public NumerationSettingsView()
        {
            InitializeComponent();
        }
    }
}
