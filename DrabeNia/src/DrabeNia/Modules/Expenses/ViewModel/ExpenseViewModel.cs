using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DrabeNia.Modules.Expenses.ViewModel
{
    /// <summary>
    /// The dialog for a new or edited expense. The caller sets Expense before showing it and, when
    /// the dialog returns true, stores the same object; the dialog itself writes nothing.
    /// </summary>
    public class ExpenseViewModel : BaseDialogViewModel
    {
        private readonly IRepository _repository;
        private readonly ISettings _settings;
        private ExpenseModel expense;
        private ICommand saveCommand;

        public ExpenseViewModel(IRepository repository, ISettings settings)
        {
            _repository = repository;
            _settings = settings;
        }

        public override string DialogTitle
        {
            get => Resources.Expense;
            set { }
        }

        public ExpenseModel Expense
        {
            get => expense;
            set { expense = value; OnPropertyChanged("Expense"); }
        }

        /// <summary>
        /// Only categories of the expense kind are offered.
        /// </summary>
        public List<CategoryModel> Categories => _repository.CategoryRepository.Collection.Where(s => s.TypeId == (int)CategoryType.Expense).OrderBy(x => x.Name).ToList();

        public List<PaymentMethodModel> PaymentMethods => _repository.PaymentMethodRepository.Collection.ToList();

        public List<TaxRateModel> TaxRates => _repository.TaxRateRepository.Collection.ToList();

        /// <summary>
        /// SubTotal and TaxRateId recalculate the tax and the total; those two are not entered.
        /// </summary>
        public decimal SubTotal
        {
            get => Expense.SubTotal;
            set { Expense.SubTotal = value; Calculate(); }
        }

        public int TaxRateId
        {
            get => Expense.TaxRateId;
            set { Expense.TaxRateId = value; Calculate(); }
        }

        public decimal TaxAmount => Expense.TaxAmount;

        public decimal Total => Expense.Total;

        /// <summary>
        /// The rate is a percentage of the subtotal; an unknown tax rate counts as zero.
        /// </summary>
        private void Calculate()
        {
            var rate = _repository.TaxRateRepository.Collection.Where(t => t.Id == Expense.TaxRateId).Select(t => t.Rate).FirstOrDefault();
            Expense.TaxAmount = Math.Round(Expense.SubTotal * rate / 100, _settings.DecimalPlaces);
            Expense.Total = Expense.SubTotal + Expense.TaxAmount;
            OnPropertyChanged("TaxAmount");
            OnPropertyChanged("Total");
        }

        public ICommand SaveCommand => saveCommand ?? (saveCommand = new RelayCommand(param => CurrentWindowService.CloseWindow()));
    }
}
