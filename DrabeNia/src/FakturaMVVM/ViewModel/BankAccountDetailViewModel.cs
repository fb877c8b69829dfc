/*
 * Holds the editable fields of one bank account for a detail dialog and raises a change
 * notification on each set, so bound controls refresh. The save command only closes the dialog
 * with a true result and leaves the entered values on this object for whoever opened the window.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Model;
using System.Windows.Input;
using System.Windows;

namespace FakturaMVVM.ViewModel
{
    class BankAccountDetailViewModel : BaseNotifyErrorViewModel
    {
        private bool isDefault;
        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value;
                OnPropertyChanged("Name");
            }
        }

        private string bankName;
        public string BankName
        {
            get { return bankName; }
            set { bankName = value;
                OnPropertyChanged("BankName");
            }
        }

        private string sortCode;
        public string SortCode
        {
            get { return sortCode; }
            set { sortCode = value;
                OnPropertyChanged("SortCode");
            }
        }

        private string number;
        public string Number
        {
            get { return number; }
            set { number = value;
                OnPropertyChanged("Number");
            }
        }

        private string iban;
        public string IBAN
        {
            get { return iban; }
            set { iban = value;
                OnPropertyChanged("IBAN");
            }
        }

        ICommand saveCommand;

        public ICommand SaveCommand
        {
            get {
                if (saveCommand == null)
                {
                    // The parameter is expected to be the dialog Window. Its DialogResult becomes
                    // true so that the opener can tell a save from a cancel, and then the window
                    // is closed.
                    saveCommand = new RelayCommand((param) =>
                    {
                        (param as Window).DialogResult = true;
                        (param as Window).Close();
                    }, (param) =>
                    {
                        // Save is enabled as soon as any one of the five text fields is non-empty,
                        // so entering only a bank name is enough. IsDefault plays no part in this
                        // check.
                        return !string.IsNullOrEmpty(Name)||!string.IsNullOrEmpty(Number)||!string.IsNullOrEmpty(SortCode)||!string.IsNullOrEmpty(BankName) || !string.IsNullOrEmpty(IBAN);
                    });
                }
                return saveCommand; 
            }
        }

    }
}
