/*
 * Dialog view model for entering a tax rate's name, rate text and default flag.
 * TaxRateSettingsViewModel reads these properties after the dialog closes. The save command only
 * closes the window and is enabled once Name has text.
 */
using DrabeNia.Core;
using DrabeNia.Properties;
using System.Windows.Input;

namespace DrabeNia.Config.ViewModel
{
    public class TaxRateEditViewModel : BaseDialogViewModel
    {
        public override string DialogTitle
        {
            get { return Resources.TaxRateDetails; }
            set { }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// Rate is kept as text, and converting it to a number is left to the caller, which uses
        /// GetTaxRate on the settings page.
        /// </summary>
        private string rate;
        public string Rate
        {
            get { return rate; }
            set { rate = value; OnPropertyChanged(nameof(Rate)); } 
        }

        private bool isDefault;
        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; OnPropertyChanged(nameof(IsDefault)); }
        }

        private ICommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand( 
                    (param) => 
                    { 
                        CurrentWindowService.CloseWindow();
                    },
                    param => !string.IsNullOrEmpty(Name) ));
            }
        }
    }
}
