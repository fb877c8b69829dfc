/*
 * Code-behind for the external template view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class ExternalTemplateView : UserControl
    {
        public ExternalTemplateView()
        {
            InitializeComponent();
        }
    }
}
