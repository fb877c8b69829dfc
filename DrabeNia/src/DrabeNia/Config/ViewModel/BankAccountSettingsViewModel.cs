/*
 * Manages the current company's bank accounts on a settings page. Each account is shown as a row
 * view model, and accounts are added, edited and removed through the edit dialog. Every change is
 * applied to session.CurrentCompany.BankAccounts, to the displayed BankAccounts collection and to
 * repository.Companies. ChangeIsDefault clears the default flag on every row before a new default
 * is set, whether the command does it or a row's IsDefault setter does it through the callback it
 * receives. Save writes the bank-account text items and then commits the company repository.
 */
using DrabeNia.Abstract;
using DrabeNia.Config.DocumentText;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;
using DrabeNia.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace DrabeNia.Config.ViewModel
{
    public class BankAccountSettingsViewModel : BaseDialogViewModel, ISettingsSave
    {
        IDialogService dialogService;
        IMessageService messageService;
        IRepository repository;
        IViewModelLocator locator;
        ISession session;
        ITextOnDocument textOnDocument;

        public BankAccountSettingsViewModel(ISession session, ITextOnDocument textOnDocument, IViewModelLocator locator, IDialogService dialogService, IMessageService messageService, IRepository repository)
        {
            this.session = session;
            this.textOnDocument = textOnDocument;
            this.locator = locator;
            this.dialogService = dialogService;
            this.messageService = messageService;
            this.repository = repository;
            // The text items are filtered to the BankAccount section once, when the view model is
            // built.
            Items = textOnDocument.Items.Where(s => s.Section == Section.BankAccount).ToList();
        }

        /// <summary>
        /// This is a plain auto-property with no change notification, and the edit and delete
        /// commands read it at the moment they run.
        /// </summary>
        public BankAccountViewModel SelectedBankAccount { get; set; }
        public List<TextItem> Items { get; set; }


        private ObservableCollection<BankAccountViewModel> bankAccounts;
        public ObservableCollection<BankAccountViewModel> BankAccounts
        {
            get
            {
                // The collection is built lazily from the session's company on first read. After
                // that it is a separate list, which is why the commands update both it and
                // session.CurrentCompany.BankAccounts.
                if (bankAccounts == null)
                {
                    bankAccounts = new ObservableCollection<BankAccountViewModel>();
                    foreach (var item in session.CurrentCompany.BankAccounts)
                    {
                        bankAccounts.Add(new BankAccountViewModel(repository.Companies, item, ChangeIsDefault));
                    }
                }
                return bankAccounts;
            }
        }

        private System.Windows.Input.ICommand newAccountCommand;
        public System.Windows.Input.ICommand NewAccountCommand
        {
            get
            {
                if (newAccountCommand == null)
                {
                    newAccountCommand = new RelayCommand((param) =>
                    {
                        // The new account is built from the dialog's properties only when
                        // ShowDialog returns true. If ShowDialog returns null, reading .Value
                        // throws InvalidOperationException.
                        var dialog = locator.Get<BankAccountEditViewModel>();
                        if (dialogService.ShowDialog(dialog,
                                                     param,
                                                     System.Windows.ResizeMode.NoResize).Value)
                        {
                            var bankAccount = new BankAccount()
                            {
                                CompanyID = session.CurrentCompany.ID,
                                Name = dialog.Name,
                                BankName = dialog.BankName,
                                SortCode = dialog.SortCode,
                                AccountNumber = dialog.Number,
                                IBAN = dialog.IBAN,
                                IsDefault = dialog.IsDefault
                            };
                            // Existing defaults are cleared before the new row is added, so the
                            // new row is not yet in BankAccounts and keeps its flag. It then ends
                            // up as the only default row.
                            if (dialog.IsDefault)
                            {
                                ChangeIsDefault();
                            }
                            BankAccounts.Add(new BankAccountViewModel(repository.Companies,
                                                                      bankAccount,
                                                                      ChangeIsDefault));
                            // The entity goes into the session's list as well as the displayed
                            // rows, so both stay in step with the repository.
                            session.CurrentCompany.BankAccounts.Add(bankAccount);

                            repository.Companies.AddBankAccount(bankAccount, false);
                        }
                    });
                }
                return newAccountCommand;
            }
        }

        private System.Windows.Input.ICommand editAccountCommand;
        public System.Windows.Input.ICommand EditAccountCommand
        {
            get
            {
                if (editAccountCommand == null)
                {
                    editAccountCommand = new RelayCommand((param) =>
                    {
                        var dialog = locator.Get<BankAccountEditViewModel>();
                        // The dialog is pre-filled from the entity itself, including IBAN, which
                        // the row view model does not expose.
                        dialog.Name = SelectedBankAccount.BankAccount.Name;
                        dialog.BankName = SelectedBankAccount.BankAccount.BankName;
                        dialog.SortCode = SelectedBankAccount.BankAccount.SortCode;
                        dialog.Number = SelectedBankAccount.BankAccount.AccountNumber;
                        dialog.IBAN = SelectedBankAccount.BankAccount.IBAN;
                        dialog.IsDefault = SelectedBankAccount.BankAccount.IsDefault;
                        if (dialogService.ShowDialog(dialog,
                                                     param,
                                                     System.Windows.ResizeMode.NoResize).Value)
                        {
                            // ChangeIsDefault also clears the selected row if it was already the
                            // default. Take an account that is default and stays default: it is
                            // set to false here, then set back to true below, and each of those
                            // sets calls UpdateBankAccount.
                            if (dialog.IsDefault)
                            {
                                ChangeIsDefault();
                            }

                            SelectedBankAccount.IsDefault = dialog.IsDefault;
                            SelectedBankAccount.Name = dialog.Name;
                            SelectedBankAccount.BankName = dialog.BankName;
                            SelectedBankAccount.SortCode = dialog.SortCode;
                            SelectedBankAccount.Number = dialog.Number;
                            // IBAN is written straight to the entity because the row view model
                            // has no IBAN property to route it through.
                            SelectedBankAccount.BankAccount.IBAN = dialog.IBAN;
                            // The entity is updated once, after all the fields above have been
                            // written into it.
                            repository.Companies.UpdateBankAccount(SelectedBankAccount.BankAccount, true);
                        }
                    }, (canExecute) => { return SelectedBankAccount != null; });
                }
                return editAccountCommand;
            }
        }

        private System.Windows.Input.ICommand deleteAccountCommand;
        public System.Windows.Input.ICommand DeleteAccountCommand
        {
            get
            {
                if (deleteAccountCommand == null)
                {
                    deleteAccountCommand = new RelayCommand((param) =>
                    {
                        if (messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_remove_this_bank_account))
                        {
                            // The account is removed from the repository, then from the session's
                            // list, then from the displayed rows. All three steps read
                            // SelectedBankAccount, so it must name the same row throughout.
                            repository.Companies.RemoveBankAccount(SelectedBankAccount.BankAccount, true);
                            session.CurrentCompany.BankAccounts.Remove(SelectedBankAccount.BankAccount);
                            BankAccounts.Remove(SelectedBankAccount);
                        }

                    }, (canExecute) => { return SelectedBankAccount != null; });
                }
                return deleteAccountCommand;
            }
        }

        public override string DialogTitle
        {
            // The settings page shows no title, and assignments to it are ignored.
            get { return string.Empty; }
            set { }
        }

        #region ISettingsSave implementation
        public void Save()
        {
            // Text items are saved before the repository commits the bank-account changes queued
            // by the commands.
            textOnDocument.SaveBankAccount();
            repository.Companies.SaveChanges();
        }
        #endregion

        private void ChangeIsDefault()
        {
            // Setting a row to false does not call ChangeDefault, so clearing the rows does not
            // recurse. Each cleared row still calls UpdateBankAccount.
            foreach (var item in BankAccounts.Where(s => s.IsDefault))
            {
                item.IsDefault = false;
            }
        }

        /// <summary>
        /// Wraps one BankAccount entity for display. Each setter writes the new value into both its
        /// own field and the entity.
        /// </summary>
        public class BankAccountViewModel : BaseViewModel
        {
            ICompanyRepository companyRepository;
            /// <summary>
            /// This is the callback that clears all defaults; the settings view model passes its
            /// ChangeIsDefault here.
            /// </summary>
            public Action ChangeDefault;

            /// <summary>
            /// The backing fields are set directly, so building a row neither fires the callback
            /// nor updates the repository.
            /// </summary>
            public BankAccountViewModel(ICompanyRepository companyRepository, BankAccount bankAccount, Action changeDefault)
            {
                this.companyRepository = companyRepository;
                BankAccount = bankAccount;
                name = bankAccount.Name;
                bankName = bankAccount.BankName;
                sortCode = bankAccount.SortCode;
                number = bankAccount.AccountNumber;
                isDefault = bankAccount.IsDefault;
                ChangeDefault = changeDefault;
            }

            public BankAccount BankAccount { get; set; }

            private string name;
            public string Name
            {
                get { return name; }
                set
                {
                    name = value;
                    BankAccount.Name = value;
                    OnPropertyChanged("Name");
                }
            }
            private string bankName;
            public string BankName
            {
                get { return bankName; }
                set
                {
                    bankName = value;
                    BankAccount.BankName = value;
                    OnPropertyChanged("BankName");
                }
            }
            private string sortCode;
            public string SortCode
            {
                get { return sortCode; }
                set
                {
                    sortCode = value;
                    BankAccount.SortCode = value;
                    OnPropertyChanged("SortCode");
                }
            }            
            private string number;
            public string Number
            {
                get { return number; }
                set
                {
                    number = value;
                    BankAccount.AccountNumber = value;
                    OnPropertyChanged("Number");
                }
            }
            private bool isDefault;
            public bool IsDefault
            {
                get { return isDefault; }
                set
                {
                    // Setting the flag to true first clears every row, this one included, and only
                    // then stores true here. This row is therefore left as the only default. Every
                    // set, even to the current value, calls UpdateBankAccount.
                    if (value)
                    {
                        ChangeDefault();
                    }
                    isDefault = value;
                    BankAccount.IsDefault = value;
                    companyRepository.UpdateBankAccount(BankAccount, true);
                    OnPropertyChanged("IsDefault");
                }
            }
        }
    }
}
