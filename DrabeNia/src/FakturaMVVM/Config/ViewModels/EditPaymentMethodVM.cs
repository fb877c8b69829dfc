/*
 * Holds a payment method's name and default flag for an edit dialog, and closes that dialog with a
 * positive result through SaveCommand, which stays disabled while Name is null or empty.
 */
namespace FakturaMVVM.Config.ViewModels
{
    using System.Windows;
    using System.Windows.Input;

    using FakturaMVVM.Core;

    public class EditPaymentMethodVM : BaseViewModel
    {
        private string name;

        private bool isDefault;

        private ICommand saveCommand;

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }

            set
            {
                this.isDefault = value;
                this.OnPropertyChanged("IsDefault");
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // Created on first read and reused. The parameter must be the dialog Window, since
                // WPF only allows setting DialogResult on a window opened with ShowDialog. A name
                // made only of spaces still counts as non-empty and enables the command.
                return this.saveCommand
                       ?? (this.saveCommand =
                           new RelayCommand(
                               param =>
                                   {
                                       var window = (Window)param;
                                       window.DialogResult = true;
                                       window.Close();
                                   }, param => !string.IsNullOrEmpty(this.Name)));
            }
        }
    }
}
