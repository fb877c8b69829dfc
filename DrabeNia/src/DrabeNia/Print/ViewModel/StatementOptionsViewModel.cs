/*
 * Backs a statement options dialog: it holds the filter choices it exposes as IStatementFilter and
 * two document messages, one for the top and one for the bottom of a statement. The filter flags
 * are read lazily on their first get, from Settings.Default or from the injected settings'
 * Configuration, and their setters write back to that same store, so the choices carry over to the
 * next time the dialog opens. The date bounds live only in this instance. The save command stores
 * both messages and then closes the current window.
 */
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Properties;
using System;
using System.Windows.Input;

namespace DrabeNia.Print.ViewModel
{
    public class StatementOptionsViewModel : BaseDialogViewModel, IStatementFilter
    {
        private ISettings settings;
        private IDocumentMessage topMessage;
        private IDocumentMessage bottomMessage;
        /// <summary>
        /// Nullable on purpose: null means the value has not been loaded from settings yet, and
        /// each getter fills it on its first read.
        /// </summary>
        private bool? showAll;
        private bool? dateRange;
        private bool? showOnlyUnpaid;
        private DateTime? dateFromFilter;
        private DateTime? dateToFilter;
        private bool? showAllTransactions;
        private ICommand saveButton;

        /// <summary>
        /// The Named attributes make Ninject resolve each message from the binding with that name.
        /// </summary>
        public StatementOptionsViewModel(ISettings settings, [Named("StatementTopMessage")] IDocumentMessage topMessage, [Named("StatementBottomMessage")] IDocumentMessage bottomMessage)
        {
            this.settings = settings;
            this.topMessage = topMessage;
            this.bottomMessage = bottomMessage;
        }

        public CustomerModel Contractor { get; set; }

        public IDocumentMessage TopMessage
        {
            get
            {
                return topMessage;
            }
        }

        public IDocumentMessage BottomMessage
        {
            get
            {
                return bottomMessage;
            }
        }

        /// <summary>
        /// ShowAll and ShowDateRange form a pair. Each setter sets its own flag to the value and the
        /// other to its opposite.
        /// </summary>
        public bool ShowAll
        {
            get
            {
                if (showAll == null)
                {
                    showAll = Settings.Default.SelectAllDue;
                }

                return (bool)showAll;
            }
            set
            {
                showAll = value;
                dateRange = !value;

                // Only true is stored here. Setting ShowAll to false leaves SelectAllDue as it
                // was, so the stored value changes to false only through the ShowDateRange setter.
                if (value)
                {
                    Settings.Default.SelectAllDue = true;
                }

                // Both notifications are raised because the setter changed both backing fields.
                OnPropertyChanged("ShowAll");
                OnPropertyChanged("ShowDateRange");
            }
        }

        public bool ShowDateRange
        {
            get
            {
                if (dateRange == null)
                {
                    // Derived as the negation of the same setting, so on first load the pair is
                    // always opposite.
                    dateRange = !Settings.Default.SelectAllDue;
                }

                return (bool)dateRange;
            }
            set
            {
                dateRange = value;
                showAll = !value;

                if (value)
                {
                    Settings.Default.SelectAllDue = false;
                }

                OnPropertyChanged("ShowDateRange");
                OnPropertyChanged("ShowAll");
            }
        }

        public bool ShowOnlyUnpaid
        {
            get
            {
                if (showOnlyUnpaid == null)
                {
                    showOnlyUnpaid = Settings.Default.ShowOnlyUnpaid;
                }

                return (bool)showOnlyUnpaid;
            }
            set
            {
                showOnlyUnpaid = value;
                // Unlike the ShowAll pair, both true and false are stored.
                Settings.Default.ShowOnlyUnpaid = value;

                OnPropertyChanged("ShowOnlyUnpaid");
            }
        }

        /// <summary>
        /// Starts as null and is never saved to settings.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return dateFromFilter;
            }
            set
            {
                dateFromFilter = value;
                OnPropertyChanged("DateFrom");
            }
        }

        public DateTime? DateTo
        {
            get
            {
                return dateToFilter;
            }
            set
            {
                dateToFilter = value;
                OnPropertyChanged("DateTo");
            }
        }

        public bool ShowAllTransactions
        {
            get
            {
                if (showAllTransactions == null)
                {
                    // Read from the injected settings' Configuration instead of Settings.Default.
                    showAllTransactions = settings.Configuration.ShowAllTransaction;
                }

                return (bool)showAllTransactions;
            }
            set
            {
                showAllTransactions = value;
                settings.Configuration.ShowAllTransaction = value;

                OnPropertyChanged("ShowAllTransactions");
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // Built once on first get and reused. It can always execute. Both messages are
                // saved before the window closes.
                return saveButton ?? (saveButton = new RelayCommand(param =>
                {
                    topMessage.SaveDocument();
                    bottomMessage.SaveDocument();
                    CurrentWindowService.CloseWindow();
                }, param => true));
            }
            set
            {
                saveButton = value;
            }
        }

        public override string DialogTitle
        {
            get
            {
                return Resources.Statement;
            }

            // Assignments are ignored, so the title always comes from the resources.
            set
            {
            }
        }
    }
}
