using System.Windows;
using System.Windows.Input;

using DrabeNia.Print;
using DrabeNia.Print.Model;
using DrabeNia.Print.ViewModel;

namespace DrabeNia.Modules.Purchases.ViewModel
{
    /// <summary>
    /// The print command of the purchases list; it is built with the print module.
    /// </summary>
    public partial class PurchasesModuleViewModel
    {
        private ICommand printCommand;

        public ICommand PrintCommand
        {
            get
            {
                return printCommand ?? (printCommand = new RelayCommand(param =>
                {
                    UiServices.WaitCursor();

                    IPrintDocument printDocument = _locator.Get<IPrintDocument>("document", _mapper.Map<PrintPurchaseDocumentModel>(SelectedPurchase));
                    PrintDialogViewModel dialog = _locator.Get<PrintDialogViewModel>("printDocument", printDocument);

                    _dialogService.ShowDialog(dialog, ResizeMode.NoResize);
                }, param => SelectedPurchase != null));
            }
        }
    }
}
