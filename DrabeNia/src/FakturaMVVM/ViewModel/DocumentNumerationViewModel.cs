/*
 * Backs a dialog for choosing how a document number is laid out and, for proforma and quote
 * documents, which prefix it carries. The constructor takes the starting numeration and document
 * type. From these it sets the initial number, ticks one of three format flags and loads the
 * prefix from the document settings. Turning a format flag on converts the original numeration to
 * that format and makes it the selected one, which refreshes Number. Editing the prefix validates
 * it, stores it in the settings and recomputes Number. SaveCommand closes the window passed to it
 * with a positive dialog result.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using FakturaMVVM.Utils;
using System.Windows;
using System.Windows.Input;

namespace FakturaMVVM.ViewModel
{
    public class DocumentNumerationViewModel : BaseNotifyErrorViewModel
    {
        public string number;
        DocumentType documentType;
        private Numeration _numeration;
        /// <summary>
        /// Stays null until a format flag is turned on or the property is assigned; until then the
        /// getter hands out the numeration given to the constructor.
        /// </summary>
        private Numeration selectedNumeration;

        public Numeration SelectedNumeration
        {
            get
            {
                if (selectedNumeration == null)
                    return _numeration;

                return selectedNumeration;
            }
            set
            {
                selectedNumeration = value;
                // Every assignment rebuilds the displayed number from the new numeration, so the
                // view follows the chosen format immediately.
                Number = selectedNumeration.GetNumber;
            }
        }

        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                OnPropertyChanged("Number");
            }
        }

        public string prefix;
        public string Prefix
        {
            get
            {
                return prefix;
            }
            set
            {
                // An empty or null prefix records an error under the "Prefix" key, but the value
                // is still stored and saved below.
                if (string.IsNullOrEmpty(value))
                    AddError("Prefix", MessageResources.ThisFieldCanNotBeEmpty);
                else
                    RemoveError("Prefix");

                prefix = value;
                // Only proforma and quote documents write the prefix back to the settings; for an
                // invoice the settings are left untouched.
                if (documentType == DocumentType.Proforma)
                    Configuration.DocumentSettings.ProformaPrefix = value;
                else if (documentType == DocumentType.Quote)
                    Configuration.DocumentSettings.QuotePrefix = value;

                // The number is recomputed only after the settings write, so the settings already
                // hold the new prefix when GetNumber runs.
                Number = SelectedNumeration.GetNumber;
                OnPropertyChanged("Prefix");
            }
        }
        private ICommand c_saveCommand;
        private bool format1;

        public bool Format1
        {
            get
            {
                return format1;
            }

            set
            {
                format1 = value;
                // Only a true value acts; clearing a flag just stores it. The conversion always
                // starts from the constructor's numeration, not the previous selection, so
                // switching from Format2 to Format3 begins from the same source.
                if (value)
                    SelectedNumeration = _numeration.ConvertToFormat(NumerationFormat.Format1);

                OnPropertyChanged("Format1");
            }
        }
        private bool format2;

        public bool Format2
        {
            get
            {
                return format2;
            }

            set
            {
                format2 = value;
                if (value)
                    SelectedNumeration = _numeration.ConvertToFormat(NumerationFormat.Format2);

                OnPropertyChanged("Format2");
            }
        }

        private bool format3;

        public bool Format3
        {
            get
            {
                return format3;
            }
            set
            {
                format3 = value;
                if (value)
                    SelectedNumeration = _numeration.ConvertToFormat(NumerationFormat.Format3);

                OnPropertyChanged("Format3");
            }
        }

        /// <summary>
        /// The invoice labels leave out the prefix, matching the prefix controls being collapsed
        /// for invoices. For example, a quote's Format1 label reads "Prefix / InvoiceNumber", using
        /// the resource texts.
        /// </summary>
        public string Format1Text
        {
            get
            {
                if (documentType == DocumentType.Invoice)
                    return Resources.InvoiceNumber;
                else
                    return string.Format("{0} / {1}", Resources.Prefix, Resources.InvoiceNumber);
            }
        }

        public string Format2Text
        {
            get
            {
                if (documentType == DocumentType.Invoice)
                    return string.Format("{0} / {1}", Resources.Year, Resources.InvoiceNumber);
                else
                    return string.Format("{0} / {1} / {2}", Resources.Prefix, Resources.Year, Resources.InvoiceNumber);
            }
        }

        public string Format3Text
        {
            get
            {
                if (documentType == DocumentType.Invoice)
                    return string.Format("{0} / {1}", Resources.InvoiceNumber, Resources.Year);
                else
                    return string.Format("{0} / {1} / {2}", Resources.InvoiceNumber, Resources.Year, Resources.Prefix);
            }
        }

        /// <summary>
        /// Only the constructor assigns this, and only for invoices. Other types keep the enum's
        /// default value, Visible. There is no change notification.
        /// </summary>
        public System.Windows.Visibility PrefixVisibility { get; set; }

        /// <summary>
        /// Writes the backing fields directly rather than the properties. No conversion, settings
        /// write or validation happens at startup, and SelectedNumeration falls back to the given
        /// numeration. An unrecognised format still ticks Format1.
        /// </summary>
        public DocumentNumerationViewModel(Numeration numeration, DocumentType documentType)
        {
            _numeration = numeration;
            this.documentType = documentType;
            Number = numeration.GetNumber;

            if (_numeration.Format == NumerationFormat.Format1)
                format1 = true;
            else if (_numeration.Format == NumerationFormat.Format2)
                format2 = true;
            else if (_numeration.Format == NumerationFormat.Format3)
                format3 = true;
            else
                format1 = true;

            if (documentType == DocumentType.Proforma)
                prefix = Configuration.DocumentSettings.GetPrefixByID(3);
            else if (documentType == DocumentType.Quote)
                prefix = Configuration.DocumentSettings.GetPrefixByID(4);
            else if (documentType == DocumentType.Invoice)
                PrefixVisibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Starts true and has no change notification, so later assignments are not pushed to an
        /// already bound view.
        /// </summary>
        private bool numberTextReadOnly = true;

        public bool NumberTextReadOnly
        {
            get { return numberTextReadOnly; }
            set { numberTextReadOnly = value; }
        }


        public ICommand SaveCommand
        {
            get
            {
                if (c_saveCommand == null)
                {
                    // Created on the first read and reused afterwards. The parameter must be the
                    // dialog window, and no can-execute check is supplied.
                    c_saveCommand = new RelayCommand(
                            (param) =>
                            {
                                (param as Window).DialogResult = true;
                                (param as Window).Close();
                            },
                            null
                        );
                }
                return c_saveCommand;
            }
        }
    }
}
