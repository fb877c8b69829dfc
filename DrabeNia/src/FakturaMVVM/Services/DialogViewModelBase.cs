/*
 * Base class for dialog view models: it holds an optional message, the service a dialog uses to
 * close its own window, and the result the user chose.
 */
using FakturaMVVM.Core;
using System.Windows;

namespace FakturaMVVM.Services
{
    public abstract class DialogViewModelBase : BaseViewModel
    {
        private ICurrentWindowService currentWindowService;

        public ICurrentWindowService CurrentWindowService
        {
            get => currentWindowService;
            set => currentWindowService = value;
        }

        public DialogResult UserDialogResult { get; private set; }

        public string Message { get; private set; }

        public DialogViewModelBase() { }

        public DialogViewModelBase(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Stores the result first, so callers reading UserDialogResult after ShowDialog see it,
        /// then sets DialogResult to true to close the modal window; with a null dialog it only
        /// records the result.
        /// </summary>
        public void CloseDialogWithResult(Window dialog, DialogResult result)
        {
            UserDialogResult = result;
            if (dialog != null)
                dialog.DialogResult = true;
        }
    }
}
