/*
 * Lets the user manage the current company's bank accounts and the bank account text shown on
 * documents. Each account exists in three places that are kept in step: the company's list in the
 * session, the repository, and a wrapped list for the view. The new, edit and delete commands
 * update all three. Each account is wrapped in a nested view model that writes its edits straight
 * back to the model. Only one account can be the default: setting one as default first clears the
 * flag on every other account. Save writes the document text, then commits the repository's
 * pending changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Properties;
using DrabeNia.Services;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class BankAccountSettingsViewModel : BaseDialogViewModel, ISettingsSave
    {
        private readonly IDialogService dialogService;
        private readonly IMessageService messageService;
        private readonly IRepository repository;
        private readonly IViewModelLocator locator;
        private readonly ISession session;
        private readonly IBankAccountText textOnDocument;
        /// <summary>
        /// Stays null until the BankAccounts getter is first read, then holds one wrapper per
        /// account of the current company.
        /// </summary>
        private ObservableCollection<BankAccountViewModel> bankAccounts;
        private ICommand newAccountCommand;
        private ICommand editAccountCommand;
        private ICommand deleteAccountCommand;

        public BankAccountSettingsViewModel(ISession session, IBankAccountText bankAccountText,
            IViewModelLocator locator, IDialogService dialogService, IMessageService messageService,
            IRepository repository)
        {
            this.session = session;
            this.textOnDocument = bankAccountText;
            this.locator = locator;
            this.dialogService = dialogService;
            this.messageService = messageService;
            this.repository = repository;

            // Keeps only the text items for the bank account section, so the view edits just that
            // slice of the shared document text.
            Items = bankAccountText.Items.Where(s => s.Section == Section.BankAccount).ToList();
        }

        public BankAccountViewModel SelectedBankAccount { get; set; }

        public List<TextItem> Items { get; set; }

        public ObservableCollection<BankAccountViewModel> BankAccounts
        {
            get
            {
                // Built once from the session's list. Later changes reach it only through the
                // commands below, which add to or remove from both lists.
                if (bankAccounts == null)
                {
                    bankAccounts = new ObservableCollection<BankAccountViewModel>();

                    foreach (BankAccountModel bankAccount in session.CurrentCompany.BankAccounts)
                        bankAccounts.Add(new BankAccountViewModel(repository.BusinessRepository, bankAccount, ChangeIsDefault));
                }

                return bankAccounts;
            }
        }

        public ICommand NewAccountCommand
        {
            get
            {
                return newAccountCommand ?? (newAccountCommand = new RelayCommand(param =>
                {
                    BankAccountEditViewModel bankAccountVM = locator.Get<BankAccountEditViewModel>();

                    bool? result = dialogService.ShowDialog(bankAccountVM, param, System.Windows.ResizeMode.CanResize);
                    // The dialog result is read as a plain bool, so the account is created only
                    // when the dialog reports true.
                    if (result.Value)
                    {
                        BankAccountModel bankAccount = new BankAccountModel
                        {
                            BusinessId = session.CurrentCompany.Id,
                            AccountName = bankAccountVM.Name,
                            BankName = bankAccountVM.BankName,
                            SortCode = bankAccountVM.SortCode,
                            AccountNumber = bankAccountVM.Number,
                            IBAN = bankAccountVM.IBAN,
                            IsDefault = bankAccountVM.IsDefault
                        };

                        // Defaults are cleared before the new wrapper is added, so the clearing
                        // loop cannot reach the new account and it keeps its own IsDefault value.
                        if (bankAccountVM.IsDefault)
                            ChangeIsDefault();

                        // Add bank account to current company
                        BankAccounts.Add(new BankAccountViewModel(repository.BusinessRepository, bankAccount, ChangeIsDefault));
                        // The same model instance goes into the session list and into the
                        // repository, so later edits through the wrapper affect both.
                        session.CurrentCompany.BankAccounts.Add(bankAccount);
                        repository.BusinessRepository.AddBankAccount(bankAccount, false);
                    }
                }));
            }
        }

        public ICommand EditAccountCommand
        {
            get
            {
                return editAccountCommand ?? (editAccountCommand = new RelayCommand(param =>
                {
                    BankAccountEditViewModel bankAccountVM = locator.Get<BankAccountEditViewModel>();
                    // Copies the selected account into a fresh dialog view model, so cancelling
                    // the dialog leaves the account unchanged.
                    bankAccountVM.Name = SelectedBankAccount.BankAccount.AccountName;
                    bankAccountVM.BankName = SelectedBankAccount.BankAccount.BankName;
                    bankAccountVM.SortCode = SelectedBankAccount.BankAccount.SortCode;
                    bankAccountVM.Number = SelectedBankAccount.BankAccount.AccountNumber;
                    bankAccountVM.IBAN = SelectedBankAccount.BankAccount.IBAN;
                    bankAccountVM.IsDefault = SelectedBankAccount.BankAccount.IsDefault;

                    bool? result = dialogService.ShowDialog(bankAccountVM, param, System.Windows.ResizeMode.CanResize);
                    if (result.Value)
                    {
                        // ChangeIsDefault also clears the selected account if it was the default.
                        // The IsDefault assignment below then sets it back to true, and that
                        // setter saves the model to the repository straight away.
                        if (bankAccountVM.IsDefault)
                            ChangeIsDefault();

                        // Update bank account
                        SelectedBankAccount.IsDefault = bankAccountVM.IsDefault;
                        SelectedBankAccount.Name = bankAccountVM.Name;
                        SelectedBankAccount.BankName = bankAccountVM.BankName;
                        SelectedBankAccount.SortCode = bankAccountVM.SortCode;
                        SelectedBankAccount.Number = bankAccountVM.Number;
                        // The wrapper has no IBAN property, so the IBAN is written directly to the
                        // model before the update call saves every field.
                        SelectedBankAccount.BankAccount.IBAN = bankAccountVM.IBAN;
                        repository.BusinessRepository.UpdateBankAccount(SelectedBankAccount.BankAccount, true);
                    }
                }, canExecute => SelectedBankAccount != null));
            }
        }

        public ICommand DeleteAccountCommand
        {
            get
            {
                return deleteAccountCommand ?? (deleteAccountCommand = new RelayCommand(param =>
                {
                    if (messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_remove_this_bank_account))
                    {
                        // Each of the three removals reads SelectedBankAccount, so all of them act
                        // on the same selected account: first the repository, then the session
                        // list, then the view list.
                        repository.BusinessRepository.RemoveBankAccount(SelectedBankAccount.BankAccount, true);
                        session.CurrentCompany.BankAccounts.Remove(SelectedBankAccount.BankAccount);
                        BankAccounts.Remove(SelectedBankAccount);
                    }
                }, canExecute => SelectedBankAccount != null));
            }
        }

        public override string DialogTitle { get; set; }

        /// <summary>
        /// Text is saved through its own service before SaveChanges commits what the commands
        /// queued in the business repository.
        /// </summary>
        public void Save()
        {
            textOnDocument.SaveBankAccountText();
            repository.BusinessRepository.SaveChanges();
        }

        /// <summary>
        /// Sets IsDefault to false on every wrapper that has it set. Each of those setters also
        /// sends an update of that account to the repository.
        /// </summary>
        private void ChangeIsDefault()
        {
            foreach (var ba in BankAccounts.Where(s => s.IsDefault))
                ba.IsDefault = false;
        }

        /// <summary>
        /// Wraps one bank account model for the list. Each setter stores the value locally, writes
        /// it to the model and raises change notification, so the list and the model stay in step.
        /// </summary>
        public class BankAccountViewModel : BaseViewModel
        {
            private readonly IBusinessRepository<BusinessModel> companyRepository;
            public BankAccountModel BankAccount { get; set; }
            /// <summary>
            /// Callback from the parent that clears the default flag on all accounts. It runs
            /// before this wrapper marks itself as default.
            /// </summary>
            public System.Action ChangeDefault;

            public BankAccountViewModel(IBusinessRepository<BusinessModel> companyRepository, BankAccountModel bankAccount, System.Action changeDefault)
            {
                this.companyRepository = companyRepository;
                BankAccount = bankAccount;
                // The backing fields are set directly, not through the setters, so building a
                // wrapper does not clear other defaults or write to the repository.
                this.name = bankAccount.AccountName;
                this.bankName = bankAccount.BankName;
                this.sortCode = bankAccount.SortCode;
                this.number = bankAccount.AccountNumber;
                this.isDefault = bankAccount.IsDefault;
                ChangeDefault = changeDefault;
            }

            private string name;

            public string Name
            {
                get { return name; }
                set
                {
                    name = value;

                    // Writes to the wrapped model too, so the change reaches the session list and
                    // the repository, which share this instance.
                    BankAccount.AccountName = value;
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
                    // Calling ChangeDefault before storing true leaves this wrapper as the only
                    // default. Setting false skips the callback, so no other account becomes the
                    // default.
                    if (value)
                        ChangeDefault();

                    isDefault = value;
                    BankAccount.IsDefault = value;
                    // Unlike the other setters, this one sends the update to the repository
                    // straight away, each time it is set.
                    companyRepository.UpdateBankAccount(BankAccount, true);
                    OnPropertyChanged("IsDefault");
                }
            }
        }
    }
}
