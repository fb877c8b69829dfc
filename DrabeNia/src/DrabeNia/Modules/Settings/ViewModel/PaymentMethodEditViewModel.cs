/*
 * Holds the name and default flag typed into the payment method dialog; the caller fills them
 * before showing it and reads them back once it closes. SaveCommand does nothing but close the
 * window, and it stays disabled while the name is null or empty, so nothing is stored from here.
 */
using DrabeNia.Core;
using DrabeNia.Properties;

using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class PaymentMethodEditViewModel : BaseDialogViewModel
    {
        private string name;
        private bool isDefault;

        private ICommand saveCommand;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
            set
            {
                this.isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (this.saveCommand == null)
                {
                    this.saveCommand = new RelayCommand(param =>
                    {
                        this.CurrentWindowService.CloseWindow();
                    }, param =>
                    {
                        // A name of only spaces still counts as filled and enables Save.
                        return !string.IsNullOrEmpty(this.Name);
                    });
                }

                return this.saveCommand;
            }
        }

        public override string DialogTitle
        {
            get
            {
                return Resources.PaymentMethod;
            }
            // The title always comes from the resources, so any value assigned is ignored.
            set { }
        }
    }
}
