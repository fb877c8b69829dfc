/*
 * Lets the user list, add, edit and delete the current company's bank accounts and choose one
 * default account. The wrapper list is built lazily from
 * Configuration.CurrentCompany.BankAccounts, and each wrapper gets ChangeIsDefault, so marking an
 * account as default first clears the flag on the others. Each command opens BankAccountDetailView
 * modally and applies a confirmed result both to the wrapper list and to FakturaModel.Companies.
 * Save then writes the section text and calls SaveChanges on FakturaModel.Companies.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using FakturaMVVM.Model.DataXML;
using FakturaMVVM.ViewModel;
using FakturaMVVM.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace FakturaMVVM.Config.ViewModels
{
    public class BankAccountsVM : BaseViewModel, IConfigSave
    {
        /// <summary>
        /// Text items of the BankAccount section from Configuration.DocumentText; stays null in
        /// design mode, because the constructor skips loading it there.
        /// </summary>
        public List<TextItem> Items { get; set; }

        /// <summary>
        /// The account selected in the list; the edit and delete commands act on it and return at
        /// once when it is null.
        /// </summary>
        public BankAccountViewModel CurrentBankAccount { get; set; }
        private ObservableCollection<BankAccountViewModel> bankAccounts;
        /// <summary>
        /// Built on the first read with one wrapper per stored account, then cached; after that the
        /// commands add and remove wrappers themselves to keep it in step with the model.
        /// </summary>
        public ObservableCollection<BankAccountViewModel> BankAccounts
        {
            get
            {
                if (bankAccounts == null)
                {
                    this.bankAccounts = new ObservableCollection<BankAccountViewModel>();
                    foreach (BankAccount acc in Configuration.CurrentCompany.BankAccounts)
                    {
                        this.bankAccounts.Add(new BankAccountViewModel(acc, ChangeIsDefault));
                    }
                }
                return bankAccounts;
            }
        }

        #region NewBankAccountCommand
        ICommand c_newAccountCommand;
        /// <summary>
        /// Metoda odpowiedzialna za dodanie nowego rachunku bankowego
        /// </summary>
        public ICommand NewAccountCommand
        {
            get
            {
                if (this.c_newAccountCommand == null)
                {
                    // Shows an empty detail dialog and, only when it closes with a true result,
                    // builds a BankAccount for the current company from the dialog's fields.
                    c_newAccountCommand = new RelayCommand((param) =>
                    {
                        BankAccountDetailView view = new BankAccountDetailView();
                        view.Owner = Application.Current.MainWindow;
                        view.ShowDialog();
                        if (view.DialogResult.Value)
                        {
                            BankAccountDetailViewModel dataContext = view.DataContext as BankAccountDetailViewModel;
                            BankAccount acc = new BankAccount()
                            {
                                CompanyID = Configuration.CurrentCompany.ID,
                                Name = dataContext.Name,
                                BankName = dataContext.BankName,
                                SortCode = dataContext.SortCode,
                                AccountNumber = dataContext.Number,
                                IBAN = dataContext.IBAN,
                                IsDefault = dataContext.IsDefault,
                            };
                            // Clearing the existing defaults before adding leaves the new account
                            // as the only default. The wrapper is built with the constructor,
                            // which sets the flag without calling back, so nothing is cleared
                            // twice.
                            if (dataContext.IsDefault)
                                ChangeIsDefault();
                            this.BankAccounts.Add(new BankAccountViewModel(acc, ChangeIsDefault));
                            FakturaModel.Companies.AddBankAccount(acc, false);
                        }
                    }, null);
                }
                return c_newAccountCommand;
            }
        }
        #endregion NewBankAccountCommand

        #region EditBankAccountCommand
        ICommand editAccountCommand;
        /// <summary>
        /// Metoda odpowiedzialna za edycję aktualnego bank konta
        /// </summary>
        public ICommand EditAccountCommand
        {
            get
            {
                if (editAccountCommand == null)
                {
                    // The dialog gets copies of the selected account's values, so cancelling
                    // leaves the account as it was; only a true result copies them back.
                    editAccountCommand = new RelayCommand((param) =>
                    {
                        BankAccountDetailView view = new BankAccountDetailView()
                        {
                            Owner = Application.Current.MainWindow
                        };
                        
                        if (CurrentBankAccount == null)
                            return;
                        BankAccountDetailViewModel details = view.DataContext as BankAccountDetailViewModel;
                        details.Name = CurrentBankAccount.BankAccount.Name;
                        details.BankName = CurrentBankAccount.BankAccount.BankName;
                        details.SortCode = CurrentBankAccount.BankAccount.SortCode;
                        details.Number = CurrentBankAccount.BankAccount.AccountNumber;
                        details.IsDefault = CurrentBankAccount.BankAccount.IsDefault;
                        details.IBAN = CurrentBankAccount.BankAccount.IBAN;
                        view.ShowDialog();
                        if (view.DialogResult.Value)
                        {
                            // Order matters when A is default and B is edited to default.
                            // ChangeIsDefault sets A to false first. Then assigning true to B runs
                            // the callback again, finds no default left, and stores B as the only
                            // default.
                            if (details.IsDefault)
                                ChangeIsDefault();
                            CurrentBankAccount.IsDefault = details.IsDefault;
                            CurrentBankAccount.BankAccount.Name = details.Name;
                            CurrentBankAccount.BankAccount.BankName = details.BankName;
                            CurrentBankAccount.BankAccount.SortCode = details.SortCode;
                            CurrentBankAccount.BankAccount.AccountNumber = details.Number;
                            CurrentBankAccount.BankAccount.IBAN = details.IBAN;
                            // Refreshing the default view makes list controls bound to
                            // BankAccounts re-read values that were changed on BankAccount rather
                            // than through the wrapper.
                            CollectionViewSource.GetDefaultView(BankAccounts).Refresh();
                            FakturaModel.Companies.UpdateBankAccount(CurrentBankAccount.BankAccount, false);
                        }
                    }, null);
                }
            return editAccountCommand;
            }
        }
        #endregion EditBankAccountComamnd

        #region DeleteBankAccountCommand
        ICommand c_deleteAccountCommand;
        /// <summary>
        /// Metoda odpowiedzialna za usunięcie aktualnego bank konta
        /// </summary>
        public ICommand DeleteAccountCommand
        {
            get
            {
                if (this.c_deleteAccountCommand == null)
                {
                    c_deleteAccountCommand = new RelayCommand((param) =>
                    {
                        if (CurrentBankAccount == null)
                            return;
                        // On a yes answer the account is removed from FakturaModel.Companies
                        // first, while CurrentBankAccount still refers to it, and only then is its
                        // wrapper dropped from the list.
                        if(Messages.ShowQuestionMessage(FakturaMVVM.Properties.MessageResources.Are_you_sure_you_want_to_remove_this_bank_account))
                        {
                            FakturaModel.Companies.RemoveBankAccount(CurrentBankAccount.BankAccount, false);
                            this.BankAccounts.Remove(CurrentBankAccount);
                        }
                    }, null);
                }
                return c_deleteAccountCommand;
            }
        }
        #endregion DeleteBankAccountCommand

        public BankAccountsVM()
        {
            if (!IsInDesignMode)
            {
                Items = Configuration.DocumentText.Items.Where(s => s.Section == Section.BankAccount).ToList();
            }
        }
        /// <summary>
        /// Persists the section's text items, then calls SaveChanges on the FakturaModel.Companies
        /// object the commands reported their additions, edits and removals to.
        /// </summary>
        public void Save()
        {
            Configuration.DocumentText.SaveBankAccount();
            FakturaModel.Companies.SaveChanges();
        }

        /// <summary>
        /// Each assignment goes through the wrapper setter, so the cleared flag also reaches
        /// UpdateBankAccount. Setting false never calls back here, so the loop cannot recurse.
        /// </summary>
        void ChangeIsDefault()
        {
            foreach (var item in this.BankAccounts.Where(s => s.IsDefault))
            {
                item.IsDefault = false;
            }
        }

        public class BankAccountViewModel : BaseViewModel
        {
            public BankAccount BankAccount { get; set; }
            bool isDefault;
            public bool IsDefault
            {
                get { return isDefault; }
                set
                {
                    // A true value first runs the callback so the other accounts lose the flag;
                    // the wrapper, the BankAccount and FakturaModel.Companies then receive the new
                    // value.
                    if (value)
                        ChangeDefault();
                    isDefault = value;
                    BankAccount.IsDefault = value;
                    FakturaModel.Companies.UpdateBankAccount(BankAccount, true);
                    OnPropertyChanged("IsDefault");
                }
            }
            public Action ChangeDefault;
            public BankAccountViewModel(BankAccount bankAccount,Action changeDefault)
            {
                this.BankAccount = bankAccount;
                // The field is set directly rather than through IsDefault, so building a wrapper
                // neither clears other defaults nor calls UpdateBankAccount.
                this.isDefault = bankAccount.IsDefault;
                this.ChangeDefault = changeDefault;
            }
        }
    }
}
