/*
 * Holds the choices of a discount dialog: a fixed amount typed as text or a percentage, and
 * whether the discount applies before or after tax. The setters keep each pair of flags mutually
 * exclusive, and the constructor picks the initial modes from the stored settings. After the
 * dialog closes, callers turn the state into a line value through GetDiscountAmount,
 * GetDiscountPercentage and GetDiscountName.
 */
using FakturaMVVM.Core;
using System.Windows.Input;
using System.Windows;

namespace FakturaMVVM.ViewModel
{
    public class DiscountVM : BaseNotifyErrorViewModel
    {
        #region Members

        private string discountAmount;
        private decimal? discountPercentage;

        private bool amountRadio;
        private bool percentRadio;
        private bool beforeTax;
        private bool afterTax;

        #endregion

        #region Css

        public string DiscountAmount
        {
            get { return discountAmount; }
            set
            {
                decimal n = 0.0M;
                // Text that does not parse as a decimal, or is empty, records an error under
                // "DiscountAmount"; the raw text is kept either way so the user can go on editing
                // it.
                if (!value.IsDecimal(out n) || string.IsNullOrEmpty(value))
                {
                    AddError("DiscountAmount", "Incorect value.");
                }
                else
                {
                    RemoveError("DiscountAmount");
                }

                discountAmount = value;
                OnPropertyChanged("DiscountAmount");
            }
        }

        public decimal DiscountPercentage
        {
            get
            {
                // Loaded lazily from the saved DiscountPercent on first read; later reads return
                // that value or whatever the setter assigned.
                if (!this.discountPercentage.HasValue)
                {
                    this.discountPercentage = Model.Util.Configuration.Settings.DiscountPercent;
                }

                return (decimal)this.discountPercentage;
            }

            set
            {
                discountPercentage = value;
                OnPropertyChanged("DiscountPercentage");
            }
        }

        public bool AmountRadio
        {
            get { return amountRadio; }
            set
            {
                // Selecting amount mode clears percent mode and notifies both properties so paired
                // radio buttons update together.
                amountRadio = true;
                percentRadio = false;
                OnPropertyChanged("AmountRadio");
                OnPropertyChanged("PercentRadio");
            }
        }

        public bool PercentRadio
        {
            get { return percentRadio; }
            set
            {
                percentRadio = true;
                amountRadio = false;
                // Percent mode saves DiscountType 2 to the settings when assigned true.
                if (value)
                {
                    Model.Util.Configuration.Settings.DiscountType = 2;
                }

                OnPropertyChanged("PercentRadio");
                OnPropertyChanged("AmountRadio");
            }
        }

        public bool BeforeTax
        {
            get { return beforeTax; }
            set
            {
                beforeTax = true;
                afterTax = false;
                // The before/after choice is saved to DiscountBeforeTax on a true assignment;
                // AfterTax mirrors this by saving false.
                if (value)
                {
                    Model.Util.Configuration.Settings.DiscountBeforeTax = true;
                }

                OnPropertyChanged("BeforeTax");
                OnPropertyChanged("AfterTax");
            }
        }

        public bool AfterTax
        {
            get { return afterTax; }
            set
            {
                afterTax = true;
                beforeTax = false;
                if (value)
                {
                    Model.Util.Configuration.Settings.DiscountBeforeTax = false;
                }

                OnPropertyChanged("AfterTax");
                OnPropertyChanged("BeforeTax");
            }
        }




        #endregion

        #region Commands

        private ICommand saveButton;
        public ICommand SaveCommand
        {
            get
            {
                return saveButton ?? (saveButton = new RelayCommand((param) =>
                  {
                      var w = (Window)param;
                      w.DialogResult = true;
                      w.Close();
                  }, (param) =>
                  {
                      // Amount mode needs a valid amount, meaning no errors; percent mode can
                      // always be saved.
                      return ((AmountRadio && !HasErrors) || PercentRadio);
                  }));
            }
            set
            {
                saveButton = value;
            }
        }


        #endregion

        #region Initialization

        public DiscountVM()
        {
            if (!IsInDesignMode)
            {
                // DiscountType 1 selects amount mode; any other stored value selects percent mode.
                if (Model.Util.Configuration.Settings.DiscountType == 1)
                {
                    this.AmountRadio = true;
                }
                else
                {
                    this.PercentRadio = true;
                }

                if (Model.Util.Configuration.Settings.DiscountBeforeTax)
                {
                    this.BeforeTax = true;
                }
                else
                {
                    this.AfterTax = true;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the discount as a negative number. Amount mode ignores d and negates the parsed
        /// text, e.g. "15" gives -15, with empty text giving 0; percent mode takes that share of d,
        /// e.g. 10 percent of 200 gives 10 × 0.01 × 200 × -1 = -20.
        /// </summary>
        public decimal GetDiscountAmount(decimal d)
        {
            decimal retVal = 0.0M;
            if (this.AmountRadio)
            {
                if (!string.IsNullOrEmpty(this.DiscountAmount))
                {
                    if (this.DiscountAmount.IsDecimal(out retVal))
                    {
                        retVal = retVal * -1.0M;
                    }
                }
            }
            else
            {
                retVal = this.DiscountPercentage * 0.01M * d * -1.0M;
            }

            return retVal;
        }

        public string GetDiscountName()
        {
            return Model.Util.Configuration.DocumentSettings.DiscountName;
        }

        /// <summary>
        /// Null signals amount mode, so callers can tell a fixed amount from a percentage.
        /// </summary>
        public decimal? GetDiscountPercentage()
        {
            if (this.PercentRadio)
            {
                return this.DiscountPercentage;
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
