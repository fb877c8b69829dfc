/*
 * Holds the editable fields of one bank account for a dialog, and each setter raises a change
 * notification under the property's own name. The save command only asks CurrentWindowService to
 * close the window and stores nothing, so the caller reads these properties back once the dialog
 * returns. The dialog title always comes from the BankAccount resource.
 */
using DrabeNia.Core;
using DrabeNia.Properties;
using System;

namespace DrabeNia.Config.ViewModel
{
    public class BankAccountEditViewModel : BaseDialogViewModel
    {
        private bool isDefault;
        private string name;
        private string bankName;
        private string sortCode;
        private string number;
        private string iban;
        private System.Windows.Input.ICommand saveCommand;

        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; OnPropertyChanged("IsDefault"); }
        }
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        public string BankName
        {
            get { return bankName; }
            set { bankName = value; OnPropertyChanged("BankName"); }
        }
        public string SortCode
        {
            get { return sortCode; }
            set { sortCode = value; OnPropertyChanged("SortCode"); }
        }
        public string Number
        {
            get { return number; }
            set { number = value; OnPropertyChanged("Number"); }
        }
        public string IBAN
        {
            get { return iban; }
            set { iban = value; OnPropertyChanged("IBAN"); }
        }
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    // The command is created on first read and the same instance is returned
                    // afterwards.
                    saveCommand = new RelayCommand((param) =>
                    {
                        CurrentWindowService.CloseWindow();
                    }, (param) =>
                        {
                            // Saving is enabled as soon as any one of the five text fields is
                            // non-empty, and IsDefault plays no part. For example, with only IBAN
                            // filled in the command can run, but with all five null or "" it
                            // cannot.
                            return !String.IsNullOrEmpty(Name)
                                   || !String.IsNullOrEmpty(Number)
                                   || !String.IsNullOrEmpty(SortCode)
                                   || !String.IsNullOrEmpty(BankName)
                                   || !String.IsNullOrEmpty(IBAN);
                        });
                }
                return saveCommand;
            }
        }
        public override string DialogTitle
        {
            get { return Resources.BankAccount; }
            // Assignments are discarded, so the title cannot be changed from outside.
            set { }
        }
    }
}
