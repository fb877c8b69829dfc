using DrabeNia.Core;
using DrabeNia.Properties;
using System.Collections.Generic;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Lets the user choose the visible columns of a list; the caller fills Columns and stores
    /// the choice when the dialog is confirmed.
    /// </summary>
    public class ColumnsSettingsViewModel : BaseDialogViewModel
    {
        private ICommand okCommand;

        public List<Column> Columns { get; set; } = new List<Column>();

        public ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new RelayCommand(param => CurrentWindowService.CloseWindow()));
            }
        }

        public override string DialogTitle
        {
            get { return Resources.Columns_visibility; }
            set { }
        }
    }
}
