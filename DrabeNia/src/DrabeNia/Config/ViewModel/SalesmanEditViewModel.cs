/*
 * Backs a dialog where a salesperson's name and default flag are entered. Each setter stores the
 * value and raises a property-change notification so bound controls refresh. The close command
 * stays unavailable until a name is typed, and the dialog title is fixed to a localized resource
 * string.
 */
using DrabeNia.Core;
using DrabeNia.Properties;
using System;
using System.Windows.Input;

namespace DrabeNia.Config.ViewModel
{
    public class SalesmanEditViewModel : BaseDialogViewModel
    {
        private string name;
        private bool isDefault;

        private ICommand closeWindowCommand;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }

        public ICommand CloceWindowCommand
        {
            get
            {
                // The command is built once on first access and then reused; its canExecute check
                // re-reads Name each time, so a null or empty name keeps closing disabled.
                return closeWindowCommand ??
                       (closeWindowCommand = new RelayCommand(
                           param =>
                           {
                               CurrentWindowService.CloseWindow();
                           },
                           canExecute => !String.IsNullOrEmpty(Name)));
            }
        }

        public override string DialogTitle
        {
            get { return Resources.Salesperson; }
            // Assignments are ignored, so the title always comes from resources.
            set { }
        }
    }
}
