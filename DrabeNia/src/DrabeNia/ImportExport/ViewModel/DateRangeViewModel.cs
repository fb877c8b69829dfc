using DrabeNia.Core;
using DrabeNia.Properties;
using System;
using System.Windows.Input;

namespace DrabeNia.ImportExport.ViewModel
{
    /// <summary>
    /// Asks for the date range of an export. An empty bound leaves that end of the range open.
    /// </summary>
    public class DateRangeViewModel : BaseDialogViewModel
    {
        private DateTime? dateFrom;
        private DateTime? dateTo;
        private ICommand saveCommand;

        public override string DialogTitle
        {
            get => Resources.InvoiceAddress;
            set { }
        }

        public DateTime? DateFrom
        {
            get => dateFrom;
            set { dateFrom = value; OnPropertyChanged("DateFrom"); }
        }

        public DateTime? DateTo
        {
            get => dateTo;
            set { dateTo = value; OnPropertyChanged("DateTo"); }
        }

        public ICommand SaveCommand => saveCommand ?? (saveCommand = new RelayCommand(param => CurrentWindowService.CloseWindow()));
    }
}
