/*
 * Lets the user pick one of three numbering layouts for a document type, see the resulting number,
 * and edit the prefix for proformas and quotes. It keeps the numeration it was built with. Setting
 * a format flag to true derives SelectedNumeration by converting that original, and Number is
 * refreshed from SelectedNumeration.GetNumber whenever the selection or the prefix changes. Prefix
 * edits are validated through the error base class and written to Configuration.DocumentSettings
 * immediately, not on a save step. The three format labels are built from resource texts for each
 * document type.
 */
namespace FakturaMVVM.Config.ViewModels
{
    using System;
    using System.Windows;

    using FakturaMVVM.Core;
    using FakturaMVVM.Model;
    using FakturaMVVM.Properties;
    using FakturaMVVM.Utils;
    
    public class NumerationVM : BaseNotifyErrorViewModel
    {
        private readonly DocumentType documentType; 

        /// <summary>
        /// The numeration passed to the constructor. Every format conversion starts from it, so
        /// switching formats back and forth never compounds earlier conversions.
        /// </summary>
        private readonly Numeration _numeration;

        private Numeration selectedNumeration;

        private bool numberTextReadOnly = true;

        public Numeration SelectedNumeration
        {
            get
            {
                // Until some format flag is set to true, the original numeration serves as the
                // selection.
                if (this.selectedNumeration == null)
                {
                    return this._numeration;
                }

                return this.selectedNumeration;
            }

            set
            {
                this.selectedNumeration = value;
                // The value must not be null, because GetNumber is read from it straight away.
                this.Number = this.selectedNumeration.GetNumber;
            }
        }

        public string number;

        public string Number
        {
            get
            {
                return this.number;
            }

            set
            {
                this.number = value;
                this.OnPropertyChanged("Number");
            }
        }

        public string prefix;

        public string Prefix
        {
            get
            {
                return this.prefix;
            }

            set
            {
                // An empty value only records a validation error. It is still stored and, for
                // proformas and quotes, still written to the settings.
                if (string.IsNullOrEmpty(value))
                {
                    this.AddError("Prefix", MessageResources.ThisFieldCanNotBeEmpty);
                }
                else
                {
                    this.RemoveError("Prefix");
                }

                this.prefix = value;

                // For invoices the prefix is kept only in this object and is not written to the
                // settings.
                if (this.documentType == DocumentType.Proforma)
                {
                    Configuration.DocumentSettings.ProformaPrefix = value;
                }
                else if (this.documentType == DocumentType.Quote)
                {
                    Configuration.DocumentSettings.QuotePrefix = value;
                }

                // Recomputed after the settings have been updated, so every prefix edit leads to a
                // fresh GetNumber call.
                this.Number = this.SelectedNumeration.GetNumber;

                this.OnPropertyChanged("Prefix");
            }
        }

        private bool format1;

        public bool Format1
        {
            get
            {
                return this.format1;
            }

            set
            {
                this.format1 = value;
                // A false assignment only stores the flag; the selection changes only when a flag
                // becomes true. For example, switching from Format2 to Format3 converts the
                // original numeration to Format3, not the Format2 result.
                if (value)
                {
                    this.SelectedNumeration = this._numeration.ConvertToFormat(NumerationFormat.Format1);
                }

                this.OnPropertyChanged("Format1");
            }
        }

        private bool format2;

        public bool Format2
        {
            get
            {
                return this.format2;
            }

            set
            {
                this.format2 = value;
                if (value)
                {
                    this.SelectedNumeration = this._numeration.ConvertToFormat(NumerationFormat.Format2);
                }

                this.OnPropertyChanged("Format2");
            }
        }

        private bool format3;

        public bool Format3
        {
            get
            {
                return this.format3;
            }

            set
            {
                this.format3 = value;
                if (value)
                {
                    this.SelectedNumeration = this._numeration.ConvertToFormat(NumerationFormat.Format3);
                }

                this.OnPropertyChanged("Format3");
            }
        }

        #region Format text

        /// <summary>
        /// Labels are resource texts joined with " / ". For example, Format2Text for a quote is the
        /// Prefix, Year and QuoteNumber texts in that order. Any document type other than invoice,
        /// quote or proforma throws NotImplementedException in all three labels.
        /// </summary>
        public string Format1Text
        {
            get
            {
                // Invoices carry no prefix, so their first layout is the number alone and their
                // other two layouts have two parts instead of three.
                if (this.documentType == DocumentType.Invoice)
                {
                    return Resources.InvoiceNumber;
                }

                if (this.documentType == DocumentType.Quote)
                {
                    return string.Format(
                        "{0} / {1}", Resources.Prefix, Resources.QuoteNumber);
                }

                if (this.documentType == DocumentType.Proforma)
                {
                    return string.Format(
                        "{0} / {1}", Resources.Prefix, Resources.ProformaNumber);
                }

                throw new NotImplementedException("Number format not implemented");
            }
        }

        public string Format2Text
        {
            get
            {
                if (this.documentType == DocumentType.Invoice)
                {
                    return string.Format(
                        "{0} / {1}", Resources.Year, Resources.InvoiceNumber);
                }

                if (this.documentType == DocumentType.Quote)
                {
                    return string.Format(
                        "{0} / {1} / {2}", Resources.Prefix, Resources.Year, Resources.QuoteNumber);
                }

                if (this.documentType == DocumentType.Proforma)
                {
                    return string.Format(
                        "{0} / {1} / {2}", Resources.Prefix, Resources.Year, Resources.ProformaNumber);
                }

                throw new NotImplementedException("Number format not implemented");
            }
        }

        public string Format3Text
        {
            get
            {
                if (this.documentType == DocumentType.Invoice)
                {
                    return string.Format(
                        "{0} / {1}", Resources.InvoiceNumber, Resources.Year);
                }

                if (this.documentType == DocumentType.Quote)
                {
                    return string.Format(
                        "{0} / {1} / {2}", Resources.QuoteNumber, Resources.Year, Resources.Prefix);
                }

                if (this.documentType == DocumentType.Proforma)
                {
                    return string.Format(
                        "{0} / {1} / {2}", Resources.ProformaNumber, Resources.Year, Resources.Prefix);
                }

                throw new NotImplementedException("Number format not implemented");
            }
        }

        #endregion Format text

        public bool NumberTextReadOnly
        {
            get
            {
                return this.numberTextReadOnly;
            }

            set
            {
                this.numberTextReadOnly = value;
            }
        }

        /// <summary>
        /// Set to Hidden only for document types other than proforma and quote. Otherwise it keeps
        /// the enum default, Visible.
        /// </summary>
        public Visibility PrefixVisibility { get; set; }

        public NumerationVM(Numeration numeration, DocumentType documentType)
        {
            this._numeration = numeration;
            this.documentType = documentType;
            // Goes through the property, so PropertyChanged for Number is raised during
            // construction.
            this.Number = numeration.GetNumber;

            // The backing fields are set directly, so no conversion runs here. An unrecognised
            // format ticks Format1, while SelectedNumeration still returns the original,
            // unconverted numeration.
            if (this._numeration.Format == NumerationFormat.Format1)
            {
                this.format1 = true;
            }
            else if (this._numeration.Format == NumerationFormat.Format2)
            {
                this.format2 = true;
            }
            else if (this._numeration.Format == NumerationFormat.Format3)
            {
                this.format3 = true;
            }
            else
            {
                this.format1 = true;
            }

            if (documentType == DocumentType.Proforma)
            {
                // Filled straight into the field, bypassing the Prefix setter's validation and its
                // write to the settings.
                this.prefix = Configuration.DocumentSettings.GetPrefixByID(3);
            }
            else if (documentType == DocumentType.Quote)
            {
                this.prefix = Configuration.DocumentSettings.GetPrefixByID(4);
            }
            else
            {
                this.PrefixVisibility = Visibility.Hidden;
            }
        }
    }
}
