/*
 * Base for dialog view models that holds the window-closing service, an optional message given at
 * construction and the result the user chose. CloseDialogWithResult stores that result first, then
 * sets the WPF DialogResult of a given window to true, which closes a window shown with
 * ShowDialog.
 */
using System.Windows;
using DrabeNia.Services;

namespace DrabeNia.Core
{
    public abstract class BaseDialogViewModel : BaseViewModel
    {
        private ICurrentWindowService _currentWindowService;

        public abstract string DialogTitle { get; set; }

        public ICurrentWindowService CurrentWindowService
        {
            get { return _currentWindowService; }
            set { _currentWindowService = value; }
        }

        public DialogResult UserDialogResult { get; private set; }

        public string Message { get; private set; }

        public BaseDialogViewModel() { }

        public BaseDialogViewModel(string message)
            : this()
        {
            this.Message = message;
        }

        public void CloseDialogWithResult(Window dialog, DialogResult result)
        {
            UserDialogResult = result;

            if (dialog != null)
                dialog.DialogResult = true;
        }
    }
}
