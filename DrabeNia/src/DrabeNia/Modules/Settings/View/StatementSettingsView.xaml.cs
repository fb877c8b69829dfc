/*
 * Code-behind for the statement settings view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class StatementSettingsView : UserControl
    {
        public StatementSettingsView()
        {
            InitializeComponent();
        }
    }
}
