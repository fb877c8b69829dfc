/*
 * Code-behind for the bank account edit view; it only loads its markup.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.View
{
    public partial class BankAccountEditView : UserControl
    {
        public BankAccountEditView()
        {
            InitializeComponent();
        }
    }
}
