/*
 * Holds the name, rate text and default flag edited in a tax-rate dialog, each raising a change
 * notification. GetTaxRate turns the text into a decimal, and SaveCommand closes the dialog once a
 * name is present.
 */
using System.Windows.Input;
using FakturaMVVM.Core;

namespace FakturaMVVM.ViewModel
{
    public class EditTaxRateViewModel : BaseViewModel
    {
        string name;

        public string Name
        {
            get { return name; }
            set { name = value;
            OnPropertyChanged("Name");
            }
        }

        string rate;

        public string Rate
        {
            get { return rate; }
            set { rate = value;
            OnPropertyChanged("Rate");
            }
        }

        bool isDefault;

        public bool IsDefault
        {
            get { return isDefault; }
            set {
                isDefault = value;
                OnPropertyChanged("IsDefault");
             }
        }

        /// <summary>
        /// Parses using the current culture. Text that fails to parse, including null, yields 0, so
        /// "abc" returns 0.
        /// </summary>
        public decimal GetTaxRate()
        {
            decimal dec = 0.0M;
            decimal.TryParse(Rate, out dec); 
            return dec;
        }

        ICommand saveCommand;

        public ICommand SaveCommand
        {
            // Saving is enabled only when Name is non-empty; the rate text is not checked here.
            get { return saveCommand ?? (saveCommand = new RelayCommand(
                        param => { var w = (System.Windows.Window)param; w.DialogResult = true; w.Close(); },
                    param => { return !string.IsNullOrEmpty(Name); })); }
        }

    }
}
