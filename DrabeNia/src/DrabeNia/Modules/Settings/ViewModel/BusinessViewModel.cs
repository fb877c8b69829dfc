/*
 * Holds the business name, address and contact for the settings form and reports validation errors
 * through IDataErrorInfo. Only Name is checked: it must not be empty. Save hands off to the
 * injected document message, which does the saving.
 */
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentMessages;
using Xceed.Wpf.Toolkit;
using ISettings = DrabeNia.Abstract.ISettings;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class BusinessViewModel : BaseViewModel, System.ComponentModel.IDataErrorInfo, ISettingsSave
    {
        public BusinessViewModel(IDocumentMessage docuemtnMessage)
        {
            DocumentMessage = docuemtnMessage;
        }

        public IDocumentMessage DocumentMessage { get; set; }

        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        private string address;

        /// <summary>
        /// Unlike Name, this setter and Contact's raise no change notification.
        /// </summary>
        public string Address
        {
            get { return address; }
            set
            {
                address = value;
            }
        }

        private string contact;

        public string Contact

        {
            get { return contact; }
            set
            {
                contact = value;
            }
        }

        /// <summary>
        /// Returns null, so no object-level error is ever reported. Only the per-property indexer
        /// below gives errors.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// WPF binding calls this for each validated property. For "Name" with a null or empty
        /// value it returns the message, and for anything else it returns an empty string, which
        /// binding reads as valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name" && string.IsNullOrEmpty(name))
                    return "This field can not be empty.";
                else
                    return string.Empty;
            }
        }

        public void Save()
        {
            DocumentMessage.SaveDocument();
        }
    }
}
