/*
 * Code-behind for the print template settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class PrintTemplateSettingsView : UserControl
    {
        public PrintTemplateSettingsView()
        {
            InitializeComponent();
        }
    }
}
