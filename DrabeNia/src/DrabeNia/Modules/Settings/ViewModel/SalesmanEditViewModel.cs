/*
 * Backs the dialog for entering or editing one salesperson: it holds the name and the default flag
 * that the calling settings view model fills in before the dialog opens and reads after it closes.
 * Its close command stays disabled while the name is null or empty.
 */
using Microsoft.Win32;
using DrabeNia.Core;
using DrabeNia.Data.Model;
using DrabeNia.Properties;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
	public class SalesmanEditViewModel : BaseDialogViewModel
	{
        #region properties

        string name;
        public string Name
        {
            get { return name; }
            set {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        bool isDefault;
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }

        #endregion

        #region Commands

        ICommand closeWindowCommand;
        public ICommand CloceWindowCommand
        {
            get {
                // The command is built on first access and then reused. Its can-execute check, a
                // non-empty Name, is what keeps the dialog from closing with a blank salesperson.
                return closeWindowCommand ?? (closeWindowCommand = new RelayCommand(
                    param => {
                        CurrentWindowService.CloseWindow();
                    }, canExecute => {
                        return !string.IsNullOrEmpty (Name);
                    }
                    ));
            }
        }
        #endregion

        public override string DialogTitle
        {
            get { return Resources.Salesperson; }
            // The title always comes from the Salesperson resource, and the setter ignores any
            // value assigned to it.
            set { }
        }

	}
}
