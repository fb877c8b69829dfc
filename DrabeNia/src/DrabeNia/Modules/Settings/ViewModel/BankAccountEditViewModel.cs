/*
 * Backs a dialog for entering one bank account's details. A default flag and five text fields each
 * store their value and raise a change notification, so bound controls stay in sync. SaveCommand
 * closes the dialog through CurrentWindowService. The command copies no values anywhere itself;
 * they stay in these properties.
 */
using DrabeNia.Core;
using DrabeNia.Properties;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class BankAccountEditViewModel : BaseDialogViewModel
    {
        private bool isDefault;

        private string name;

        private string bankName;

        private string sortCode;

        private string number;

        private string iban;

        public bool IsDefault
        {
            get { return isDefault; }
            set 
            { 
                isDefault = value;
                OnPropertyChanged(nameof(IsDefault));
            }
        }
        
        public string Name
        {
            get { return name; }
            set 
            { 
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string BankName
        {
            get { return bankName; }
            set 
            { 
                bankName = value;
                OnPropertyChanged(nameof(BankName));
            }
        }

        public string SortCode
        {
            get { return sortCode; }
            set
            {
                sortCode = value;
                OnPropertyChanged(nameof(SortCode));
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                OnPropertyChanged(nameof(Number));
            }
        }

        public string IBAN
        {
            get { return iban; }
            set
            {
                iban = value;
                OnPropertyChanged(nameof(IBAN));
            }
        }

        private ICommand saveCommand;

        public ICommand SaveCommand
        {
            get
            {
                // Created on first read and cached, so the view always binds to the same command
                // instance.
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(param =>
                        {
                            // Saving only closes the window; no validation or storing happens
                            // here.
                            CurrentWindowService.CloseWindow();
                        },
                        (param) =>
                        {
                            // Passed second to RelayCommand, this predicate returns true as soon
                            // as any one of the five text fields is non-null and non-empty. For
                            // example, with only BankName set it gives true, and with all five
                            // null or "" it gives false. IsDefault plays no part.
                            return !string.IsNullOrEmpty(Name)
                            || !string.IsNullOrEmpty(Number)
                            || !string.IsNullOrEmpty(SortCode)
                            || !string.IsNullOrEmpty(BankName)
                            || !string.IsNullOrEmpty(IBAN);
                        });
                }
                return saveCommand;
            }
        }

        /// <summary>
        /// The title always comes from the localized resource. The setter is empty, so any
        /// assignment is ignored.
        /// </summary>
        public override string DialogTitle
        {
            get { return Resources.BankAccount; }
            set { }
        }
       
    }
}
