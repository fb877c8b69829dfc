/*
 * Code-behind for the text on documents view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class TextOnDocumentsView : UserControl
    {
        public TextOnDocumentsView()
        {
            InitializeComponent();
        }
    }
}
