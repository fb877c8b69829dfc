/*
 * Backs the expenses screen by loading every stored expense, mapping it to a display row and
 * filtering by description, payer, ticked categories, ticked payment methods and a date range.
 * Rows are sorted newest first, and totals of amount and tax are kept for the rows shown. A filter
 * change starts a delayed reload on a worker task, then CalculateSummary sums the result. The new,
 * edit and delete commands go through a dialog or question and write through the repository. They
 * then patch the displayed collection in place rather than reloading, and refresh the totals.
 */
using AutoMapper;
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Model;
using DrabeNia.Modules.Expenses.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.Modules.Expenses.ViewModel
{
    public class ExpenseModuleViewModel : BaseDialogViewModel
    {
        protected IDialogService _dialogService;
        protected IRepository _repository;
        protected IMessageService _messageService;
        protected IViewModelLocator _locator;
        protected ISettings _settings;
        protected IColumnsSettings _columnsSettings;
        protected IMapper _mapper;
        public string Name { get; set; } = Resources.Expenses;

        public ExpenseModuleViewModel(IViewModelLocator locator, IDialogService dialogService, IMessageService messageService, IRepository repository, IMapper mapper, ISettings settings, IColumnsSettings columnsSettings)
        {
            _locator = locator;
            _dialogService = dialogService;
            _repository = repository;
            _messageService = messageService;
            _settings = settings;
            _columnsSettings = columnsSettings;


            _mapper = mapper;
            DateFilter = new DateFilter(settings);
            // Date range changes reload through this delegate.
            DateFilter.Refresh = LoadData;
            // LoadData is not awaited here, so Expenses stays null until the first worker task
            // finishes.
            LoadData(100);
        }
        public DateFilter DateFilter { get; set; }

        [Inject]
        public InputKeysViewModel Keys { get; set; }

        /// <summary>
        /// The setter ignores assigned values, so the title is always the resource text.
        /// </summary>
        public override string DialogTitle
        {
            get => Resources.Expenses;
            set { }
        }
        private ObservableCollection<ExpenseDisplayModel> expenses;
        public ObservableCollection<ExpenseDisplayModel> Expenses
        {
            get { return expenses; }
            set
            {
                expenses = value;
                OnPropertyChanged("Expenses");
            }
        }
        private ExpenseDisplayModel selectedExpense;
        public ExpenseDisplayModel SelectedExpense
        {
            get { return selectedExpense; }
            // No change notification is raised, so setting this from code does not update bound
            // views.
            set { selectedExpense = value; }
        }
        private List<FilterItem> categories;
        public List<FilterItem> Categories
        {
            get
            {
                // The list is built on first read from expense-type categories sorted by name,
                // then cached. Later category changes in the repository do not reach it.
                if (categories == null)
                {
                    categories = new List<FilterItem>();
                    var cat = _repository.CategoryRepository.Collection.Where(s => s.TypeId == (int)CategoryType.Expense).OrderBy(x => x.Name).ToList();
                    foreach (var d in cat)
                    {
                        var filter = new FilterItem
                        {
                            FilterName = d.Name,
                            Id = d.Id
                        };
                        categories.Add(filter);
                    }
                }
                return categories;
            }
        }
        private List<FilterItem> paymentMethods;
        public List<FilterItem> PaymentMethods
        {
            get
            {
                if (paymentMethods == null)
                {
                    paymentMethods = new List<FilterItem>();
                    // Payment methods are taken in repository order, with no type filter or
                    // sorting.
                    var paymentMethodds = _repository.PaymentMethodRepository.Collection.ToList();
                    foreach (var d in paymentMethodds)
                    {
                        var filter = new FilterItem
                        {
                            FilterName = d.Name,
                            Id = d.Id
                        };
                        paymentMethods.Add(filter);
                    }
                }
                return paymentMethods;
            }
        }
        private List<string> _paidByList;
        public List<string> PaidByList
        {
            get
            {
                if (_paidByList == null)
                {
                    // Holds the distinct payer names from all stored expenses, skipping null or
                    // empty ones. It is cached on first read and not rebuilt when new payers are
                    // saved.
                    _paidByList = _repository.ExpenseRepository.Collection
                        .Where(x => !string.IsNullOrEmpty(x.PaidBy))
                        .Select(x => x.PaidBy)
                        .Distinct()
                        .ToList();
                }
                return _paidByList;
            }
        }

        private string expenseDescriptionFilter;
        public string ExpenseDescriptionFilter
        {
            get => expenseDescriptionFilter;
            set
            {
                expenseDescriptionFilter = value;
                // Clearing the selection before reloading leaves edit and delete disabled until a
                // row is chosen again.
                SelectedExpense = null;
                // Each change starts its own reload after a 700 ms wait. Earlier reloads are not
                // cancelled, so whichever finishes last sets Expenses.
                LoadData(700);
            }
        }

        private string paidByFilter;
        public string PaidByFilter
        {
            get => paidByFilter;
            set
            {
                paidByFilter = value;
                SelectedExpense = null;
                LoadData(700);
            }
        }
        public decimal Amount { get => amount; set { amount = value; OnPropertyChanged("Amount"); } }
        public decimal TaxAmount { get => taxAmount; set { taxAmount = value; OnPropertyChanged("TaxAmount"); } }

        /// <summary>
        /// Inside a Task.Factory.StartNew task, waits the given delay, then maps every stored
        /// expense and keeps the rows passing Filter. It sorts by date, then by id, both
        /// descending, so for equal dates the higher id comes first.
        /// </summary>
        private async void LoadData(int delay = 0)
        {
            Expenses = await Task.Factory.StartNew(() =>
            {
                Task.Delay(delay).Wait();
                // The lambda assigns the backing field from the worker. The awaited result is then
                // assigned again through the property, which raises the change notification.
                return expenses =
                    _mapper.Map<List<ExpenseDisplayModel>>(_repository.ExpenseRepository.Collection)
                        .Where(s => Filter(s))
                        .OrderByDescending(x => x.Date)
                        .ThenByDescending(x => x.Id).ToObservableCollection()
                        ;
            });

            // Totals are computed only after the new collection is in place.
            CalculateSummary();
        }
        /// <summary>
        /// An item passes only when every active criterion matches; an empty text filter or a list
        /// with nothing ticked leaves that criterion open. For example, with categories 3 and 5
        /// ticked and nothing else set, an expense in category 5 passes and one in category 4 does
        /// not.
        /// </summary>
        private bool Filter(ExpenseDisplayModel item)
        {
            var anysearch = true;
            var anysearch1 = true;
            var anysearchcategory = true;
            var anysearchpaymentmethod = true;
            var anysearchDateFrom = true;
            var anysearchDateTo = true;

            if (!string.IsNullOrEmpty(ExpenseDescriptionFilter))
            {
                // For a null description, the conditional access yields null, and null >= 0 is
                // false, so such rows fail an active text filter. The same holds for a null payer.
                anysearch = item.Description?.IndexOf(expenseDescriptionFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
            }
            if (!string.IsNullOrEmpty(PaidByFilter))
            {
                anysearch1 = item.PaidBy?.IndexOf(paidByFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
            }

            if (Categories.Any(s => s.IsSelected))
            {
                anysearchcategory = Categories.Any(s => s.IsSelected && s.Id == item.CategoryId);
            }

            if (PaymentMethods.Any(s => s.IsSelected))
            {
                anysearchpaymentmethod = PaymentMethods.Any(s => s.IsSelected && s.Id == item.PaymentMethodId);
            }

            // Both date bounds are inclusive, and a row outside either bound is rejected at once.
            if (DateFilter.DateFrom.HasValue)
            {
                anysearchDateFrom = item.Date >= DateFilter.DateFrom.Value;
                if (!anysearchDateFrom)
                    return false;
            }
            if (DateFilter.DateTo.HasValue)
            {
                anysearchDateTo = item.Date <= DateFilter.DateTo.Value;
                if (!anysearchDateTo)
                    return false;
            }




            return anysearch && anysearch1 && anysearchcategory && anysearchpaymentmethod;
        }

        private ICommand newExpenseCommand;
        /// <summary>
        /// The command is created on first read and cached.
        /// </summary>
        public ICommand NewExpenseCommand => this.newExpenseCommand ?? (this.newExpenseCommand = new RelayCommand((arg) =>
        {
            var vm = _locator.Get<ExpenseViewModel>();
            // New expenses default to today's date.
            vm.Expense = new ExpenseModel { Date = DateTime.Today };

            var result = _dialogService.ShowDialog(vm, 310, 520, ResizeMode.CanResize);

            // Only a true dialog result saves, and the row is written and saved before it is
            // shown.
            if (result.Value)
            {
                _repository.ExpenseRepository.Add(vm.Expense);
                _repository.ExpenseRepository.SaveChanges();
                // The new row goes to the top instead of reloading, as an edit keeps its place.
                Expenses.Insert(0, _mapper.Map<ExpenseDisplayModel>(vm.Expense));
                CalculateSummary();
            }
        }));

        private ICommand editExpenseCommand;
        /// <summary>
        /// This property builds a new command on every read, unlike the other commands, which cache
        /// theirs.
        /// </summary>
        public ICommand EditExpenseCommand => this.editExpenseCommand = new RelayCommand((arg) =>
        {
            var vm = _locator.Get<ExpenseViewModel>();
            // The dialog edits a mapped copy, so cancelling leaves the displayed row as it was.
            vm.Expense = _mapper.Map<ExpenseModel>(selectedExpense);

            var result = _dialogService.ShowDialog(vm, 310, 520, ResizeMode.CanResize);

            if (result.Value)
            {
                _repository.ExpenseRepository.Update(vm.Expense);
                _repository.ExpenseRepository.SaveChanges();
                // Mapping onto the existing instance updates the row in place and keeps its
                // position in the list.
                _mapper.Map(vm.Expense, selectedExpense);
                CalculateSummary();
            }

        }, (arg) => SelectedExpense != null);

        private ICommand deleteCommand;
        private decimal amount;
        private decimal taxAmount;

        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    this.deleteCommand = new RelayCommand((param) =>
                    {
                        var result = _messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Expense);
                        if (result)
                        {
                            // The delete call gets a freshly mapped data model built from the
                            // selected row, not an instance loaded from the repository.
                            _repository.ExpenseRepository.Delete(_mapper.Map<ExpenseModel>(selectedExpense));
                            _repository.ExpenseRepository.SaveChanges();
                            Expenses.Remove(selectedExpense);
                            CalculateSummary();
                        }

                    }, (param) => SelectedExpense != null);
                }
                return deleteCommand;
            }
        }


        private ICommand selectFilterCommand;
        public ICommand SelectFilterCommand
        {
            get
            {
                return this.selectFilterCommand ?? (this.selectFilterCommand = new RelayCommand((param) =>
                {
                    // Reloads after 100 ms using the current category and payment method
                    // selections.
                    LoadData(100);
                }));
            }
        }

        /// <summary>
        /// Sums Total and then TaxAmount over the rows currently shown, each in its own Task.Run
        /// and one after the other. Rows hidden by filters are not counted.
        /// </summary>
        public async void CalculateSummary()
        {
            Amount = await Task.Run(() => Expenses.Sum(s => s.Total));
            TaxAmount = await Task.Run(() => Expenses.Sum(s => s.TaxAmount));
        }
    }
}
