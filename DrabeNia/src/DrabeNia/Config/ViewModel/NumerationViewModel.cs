/*
 * Drives a dialog for choosing how one INumeration numbers documents, with three formats, a prefix
 * and a preview of the next number. The constructor copies the prefix, then turns on the flag
 * matching the numeration's default format; through the flag setter this selects that format and
 * computes the preview. Any later change of format flag or prefix recomputes Number from the
 * selected format for today's date. The prefix is written straight into the numeration as it
 * changes.
 */
using System;
using System.Windows;
using DrabeNia.Abstract;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;
using DrabeNia.Resources;

namespace DrabeNia.Config.ViewModel
{
    public class NumerationViewModel : BaseDialogViewModel
    {
        protected INumeration numeration;
        protected IDocumentSettings documentSettings;
        private INumerationFormat selectedFormat;
        protected string number;

        bool format1;
        bool format2;
        bool format3;

        string prefix;
        private bool numberEditingEnabled;

        public NumerationViewModel(INumeration numeration, IDocumentSettings documentSettings)
        {
            this.numeration = numeration;
            this.documentSettings = documentSettings;
            // Assigning the field skips the Prefix setter, which calls GetNextNumber on a selected
            // format that is not set yet.
            prefix = numeration.Prefix;

            // Each branch goes through a FormatN property so that SelectedFormat and Number get
            // set; a default format matching none of the three throws, so construction never
            // completes without one of the flags set.
            if (numeration.GetDefaultFormat().Format == NumerationFormat.Format1)
            {
                this.Format1 = true;
            }
            else if (numeration.GetDefaultFormat().Format == NumerationFormat.Format2)
            {
                this.Format2 = true;
            }
            else if (numeration.GetDefaultFormat().Format == NumerationFormat.Format3)
            {
                this.Format3 = true;
            }
            else
            {
                throw new Exception("Unspecified numeration format");
            }
        }

        public bool CreditNumerationLinkedToInvoiceVisibility { get; set; }

        public INumerationFormat SelectedFormat
        {
            get
            {
                return selectedFormat;
            }
            set
            {
                // Setting a format immediately recomputes the preview, so the value must be
                // non-null because GetNextNumber is called on it.
                selectedFormat = value;
                Number = selectedFormat.GetNextNumber(DateTime.Today);
            }
        }

        public string Number
        {
            get { return number; }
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
                format1 = value;

                // Only true selects a format; false just stores the flag, so SelectedFormat stays
                // on the last format whose flag became true.
                if (value)
                {
                    this.SelectedFormat = numeration.GetFormat1();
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
                    this.SelectedFormat = numeration.GetFormat2();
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
                    this.SelectedFormat = numeration.GetFormat3();
                }

                OnPropertyChanged("Format3");
            }
        }

        public string Format1Text
        {
            // Read from the numeration on every access rather than cached.
            get { return numeration.GetFormat1().FormatText; }
        }

        public string Format2Text
        {
            get { return numeration.GetFormat2().FormatText; }
        }

        public string Format3Text
        {
            get { return numeration.GetFormat3().FormatText; }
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
                // Writes to the injected numeration at once rather than on a later save, and does
                // so before the preview is recomputed from the selected format.
                numeration.Prefix = value;
                this.Number = selectedFormat.GetNextNumber(DateTime.Today);
                OnPropertyChanged("Prefix");
            }
        }

        public bool NumberEdittingEnabled
        {
            get { return numberEditingEnabled; }
            set
            {
                numberEditingEnabled = value;
            }
        }

        public override string DialogTitle
        {
            get
            {
                // The setter ignores assignments, so the title always comes from the localized
                // resources.
                return Properties.Resources.DocumentNumeration;
            }
            set
            {
            }
        }
    }
}
