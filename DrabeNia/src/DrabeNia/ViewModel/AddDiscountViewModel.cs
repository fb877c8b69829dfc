/*
 * Backs a dialog where the user chooses a discount as either a fixed amount or a percentage, and
 * either before or after tax. The starting choices come from the configuration settings, and
 * choosing percentage, before tax or after tax writes that choice straight back into the settings
 * object. SaveCommand only closes the window; the caller then reads the result through
 * GetDiscountAmount and GetDiscountPercentage. The before and after tax choice is not used in
 * either calculation here.
 */
namespace DrabeNia.ViewModel
{
    using DrabeNia.Core;
    using DrabeNia.Domain.Abstract;
    using DrabeNia.Properties;
    using Configuration.Abstract;

    public class AddDiscountViewModel : BaseDialogViewModel
    {
        private IConfigurationSettings settings;
        private IDocumentSettings documentSettings;
        private string discountAmount;
        private decimal? discountPercentage;
        private bool amountRadio;
        private bool percentRadio;
        private bool beforeTax;
        private bool afterTax;
        private System.Windows.Input.ICommand saveButton;

        public AddDiscountViewModel(IConfigurationSettings settings, IDocumentSettings documentSettings)
        {
            this.settings = settings;
            this.documentSettings = documentSettings;
            // A DiscountType of 1 selects the amount mode; any other value selects percentage, and
            // that setter then writes DiscountType.InPercentage back into the settings during
            // construction.
            if (settings.DiscountType == 1)
                AmountRadio = true;
            else
                PercentRadio = true;
            // Whichever branch runs, its setter writes the same DiscountBeforeTax value back into
            // the settings.
            if (this.settings.DiscountBeforeTax)
                BeforeTax = true;
            else
                AfterTax = true;
        }

        #region Properties

        public string DiscountAmount
        {
            get
            {
                return discountAmount;
            }
            set
            {
                // Text that is not a decimal adds an error under "DiscountAmount", but the text is
                // still stored, so the field keeps showing what was typed while HasErrors blocks
                // saving in amount mode.
                decimal discount = 0.0M;
                if (!value.IsDecimal(out discount) || string.IsNullOrEmpty(value))
                    AddError("DiscountAmount", "Incorect value.");
                else
                    RemoveError("DiscountAmount");
                discountAmount = value;
                OnPropertyChanged("DiscountAmount");
            }
        }

        public decimal DiscountPercentage
        {
            get
            {
                // When no value has been set, the first read copies settings.DiscountPercent;
                // later reads keep that copy even if the settings change. The setter does not
                // write back to the settings.
                if (!discountPercentage.HasValue)
                    discountPercentage = settings.DiscountPercent;
                return discountPercentage.Value;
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
            // The assigned value is ignored: any assignment, even false, selects the amount mode
            // and clears percentage. Both names are notified so the radio pair stays consistent,
            // and unlike PercentRadio no DiscountType is written to the settings.
            set
            {
                amountRadio = true;
                percentRadio = false;
                OnPropertyChanged("AmountRadio");
                OnPropertyChanged("PercentRadio");
            }
        }

        public bool PercentRadio
        {
            get { return percentRadio; }
            // Any assignment selects percentage, but the setting is written only when the value is
            // true.
            set
            {
                percentRadio = true;
                amountRadio = false;
                if (value)
                    settings.DiscountType = (int)DiscountType.InPercentage;
                OnPropertyChanged("PercentRadio");
                OnPropertyChanged("AmountRadio");
            }
        }

        public bool BeforeTax
        {
            get
            {
                return beforeTax;
            }
            // Any assignment selects before tax; the setting is updated only for true. AfterTax
            // below works as the mirror of this.
            set
            {
                beforeTax = true;
                afterTax = false;
                if (value)
                    settings.DiscountBeforeTax = true;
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
                    settings.DiscountBeforeTax = false;
                OnPropertyChanged("AfterTax");
                OnPropertyChanged("BeforeTax");
            }
        }

        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (saveButton == null)
                    saveButton = new RelayCommand(param =>
                        {
                            CurrentWindowService.CloseWindow();
                        },
                        param => (AmountRadio == true && HasErrors == false) || PercentRadio == true);
                return saveButton;
            }
            set
            {
                saveButton = value;
            }
        }

        /// <summary>
        /// The title is fixed; assignments are discarded.
        /// </summary>
        public override string DialogTitle
        {
            get
            {
                return Resources.Discount;
            }
            set
            {
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the discount as a negative number to add to a total. In amount mode, d is
        /// ignored: for example, "25" gives -25, and empty text gives 0. In percentage mode, 15
        /// percent of a d of 200 gives 15 × 0.01 × 200 × -1 = -30.
        /// </summary>
        public decimal GetDiscountAmount(decimal d)
        {
            decimal discount = 0.0M;
            if (AmountRadio)
            {
                if (!string.IsNullOrEmpty(DiscountAmount) && DiscountAmount.IsDecimal(out discount))
                    discount = discount * -1;
            }
            else
                discount = (DiscountPercentage * 0.01M) * d * -1;
            return discount;
        }

        /// <summary>
        /// Returns null in amount mode, so the caller can tell a fixed amount from a percentage.
        /// </summary>
        public decimal? GetDiscountPercentage()
        {
            if (PercentRadio)
                return DiscountPercentage;
            else
                return null;
        }

        #endregion
    }
}
