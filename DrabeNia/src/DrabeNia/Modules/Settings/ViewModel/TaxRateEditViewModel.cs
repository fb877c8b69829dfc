/*
 * Dialog model for entering or changing a tax rate's name and percentage. The calling view model
 * fills Name and Rate, shows the dialog and reads both back when the dialog returns true.
 */
using DrabeNia.Properties;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class TaxRateEditViewModel : Core.BaseDialogViewModel
    {
        private string name;
        private decimal rate;
        private ICommand saveCommand;

        public override string DialogTitle { get => Resources.TaxRateDetails; set { } }

        public string Name { get => name; set { name = value; OnPropertyChanged(nameof(Name)); } }

        public decimal Rate { get => rate; set { rate = value; OnPropertyChanged(nameof(Rate)); } }

        /// <summary>
        /// Created once on first read, the command closes the dialog window and is enabled only
        /// while Name is non-empty; Rate is not checked.
        /// </summary>
        public ICommand SaveCommand => saveCommand ?? (saveCommand = new RelayCommand(param => this.CurrentWindowService.CloseWindow(), param => !string.IsNullOrEmpty(Name)));
    }
}
