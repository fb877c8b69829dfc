using System.Windows;
using System.Windows.Input;

using DrabeNia.Print;
using DrabeNia.Print.Model;
using DrabeNia.Print.ViewModel;

namespace DrabeNia.Modules.Sales.ViewModel
{
    /// <summary>
    /// The print command of the sales list.
    /// </summary>
    public partial class SalesModuleViewModel
    {
        private ICommand printCommand;

        public ICommand PrintCommand
        {
            get
            {
                return printCommand ?? (printCommand = new RelayCommand(param =>
                {
                    UiServices.WaitCursor();

                    IPrintDocument printDocument = _locator.Get<IPrintDocument>("document", _mapper.Map<PrintSaleDocumentModel>(SelectedSale));
                    PrintDialogViewModel dialog = _locator.Get<PrintDialogViewModel>("printDocument", printDocument);

                    _dialogService.ShowDialog(dialog, ResizeMode.NoResize);
                }, param => SelectedSale != null));
            }
        }
    }
}
