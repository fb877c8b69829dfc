/*
 * Dialog view model for choosing how document numbers are built. It copies the prefix and
 * separator from the numeration and turns on the flag that matches the default format. Every
 * change of format, prefix or separator recomputes a preview of the next number for today. Prefix
 * and separator edits go straight to the numeration object, while the chosen format is held only
 * in SelectedFormat.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;
using System;
namespace DrabeNia.Modules.Settings.ViewModel
{
    public class NumerationViewModel : BaseDialogViewModel
    {
        public NumerationViewModel(INumeration numeration, IDocumentSettings documentSettings)
        {
            this.numeration = numeration;
            this.documentSettings = documentSettings;
            // These values are assigned to fields, not properties, because the Prefix and
            // Separator setters call selectedFormat, which is still null at this point.
            prefix = numeration.Prefix;
            separator = numeration.Separator;

            // Setting a format flag runs its setter, which sets SelectedFormat and so computes
            // Number. The constructor therefore always leaves a format selected, or it throws.
            if (numeration.GetDefaultFormat().Format == NumerationFormat.Format1)
            {
                Format1 = true;
            }
            else if (numeration.GetDefaultFormat().Format == NumerationFormat.Format2)
            {
                Format2 = true;
            }
            else if (numeration.GetDefaultFormat().Format == NumerationFormat.Format3)
            {
                Format3 = true;
            }
            else
            {
                // Reached when the default format's value is none of the three enum members, for
                // example 0 cast to NumerationFormat.
                throw new Exception("Unspecified numeration format");
            }
        }

        /// <summary>
        /// This property raises no change notification, so a later assignment does not reach a
        /// bound view.
        /// </summary>
        public bool CreditNumerationLinkedToInvoiceVisibility { get; set; }
        protected INumeration numeration;
        protected IDocumentSettings documentSettings;
        /// <summary>
        /// This stays null until a format flag is set to true. The constructor ensures that one is.
        /// </summary>
        private INumerationFormat selectedFormat;
        protected string number;

        private bool format1;
        private bool format2;
        private bool format3;
        private string prefix;
        private bool separator;

        public INumerationFormat SelectedFormat
        {
            get
            {
                return selectedFormat;
            }
            set
            {
                selectedFormat = value;
                // Each selection recomputes the preview by passing today's date to the chosen
                // format.
                Number = selectedFormat.GetNextNumber(DateTime.Today);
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

        public bool Format1
        {
            get
            {
                return format1;
            }
            set
            {
                // Setting false only clears this flag. The other two flags are not touched, and
                // SelectedFormat keeps whatever was last set to true.
                format1 = value;

                if (value)
                {
                    SelectedFormat = numeration.GetFormat1();
                }

                OnPropertyChanged("Format1");
            }
        }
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
                {
                    SelectedFormat = numeration.GetFormat2();
                }
                OnPropertyChanged("Format2");
            }
        }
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
                {
                    SelectedFormat = numeration.GetFormat3();
                }
                OnPropertyChanged("Format3");
            }
        }

        /// <summary>
        /// Format texts are fetched from the numeration on every read, with no caching and no
        /// change notification.
        /// </summary>
        public string Format1Text
        {
            get
            {
                return numeration.GetFormat1().FormatText;
            }
        }
        public string Format2Text
        {
            get
            {
                return numeration.GetFormat2().FormatText;
            }
        }
        public string Format3Text
        {
            get
            {
                return numeration.GetFormat3().FormatText;
            }
        }

        public string Prefix
        {
            get
            {
                return prefix;
            }
            set
            {
                prefix = value;
                // The numeration is updated before Number is recomputed, so the preview is
                // produced after the change and before the dialog is confirmed.
                numeration.Prefix = value;
                Number = selectedFormat.GetNextNumber(DateTime.Today);
                OnPropertyChanged("Prefix");
                // SeparatorEnabled is derived from Prefix, so its notification has to be raised
                // here.
                OnPropertyChanged("SeparatorEnabled");
            }
        }

        public bool Separator
        {
            get
            {
                return separator;
            }
            set
            {
                separator = value;
                numeration.Separator = value;
                // The preview is recomputed just as it is for a prefix change, after the
                // numeration holds the new flag.
                Number = selectedFormat.GetNextNumber(DateTime.Today);
                OnPropertyChanged("Separator");
            }
        }

        /// <summary>
        /// SeparatorVisible and NumberEdittingEnabled raise no change notification, so they must be
        /// set before the view binds.
        /// </summary>
        private bool separatorVisible = true;

        public bool SeparatorVisible
        {
            get { return separatorVisible; }
            set { separatorVisible = value; }
        }

        public bool SeparatorEnabled
        {
            get
            {
                // A null or empty prefix disables the separator option: "" gives false and "INV"
                // gives true.
                if (string.IsNullOrEmpty(Prefix))
                {
                    return false;
                }
                return true;
            }
        }
        private bool numberEditingEnabled;
        public bool NumberEdittingEnabled
        {
            get { return numberEditingEnabled; }
            set { numberEditingEnabled = value; }
        }
        public override string DialogTitle
        {
            get { return Resources.DocumentNumeration; }
            // The setter discards any assignment, so the title is always the resource string.
            set { ;}
        }

       
    }
}
