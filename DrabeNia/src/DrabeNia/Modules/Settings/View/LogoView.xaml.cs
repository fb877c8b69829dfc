/*
 * Code-behind for the logo view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class LogoView : UserControl
    {
        public LogoView()
        {
            InitializeComponent();
        }
    }
}
