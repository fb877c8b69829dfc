/*
 * Adapts the shared numeration view model to credit invoices. The constructor loads the prefix
 * from document settings. Each later set of Prefix writes it straight back to those settings and
 * re-reads Number from the selected numeration. The three format labels give the order of prefix,
 * year and credit number for each numbering format. The linking flag is read lazily from settings
 * but only held in memory; CreditInvoiceVM.Save is what stores it.
 */
using FakturaMVVM.Model;
using FakturaMVVM.Utils;
using System;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.ViewModels
{
    public class CreditInvoiceNumerationVM : NumerationVM
    {
        public CreditInvoiceNumerationVM(Numeration numeration, DocumentType documentType)
            : base(numeration, documentType)
        {
            // Assigns the backing field rather than the Prefix property, so construction neither
            // writes settings nor recomputes Number.
            prefix = Configuration.DocumentSettings.GetPrefixByID(2);
            PrefixVisibility = true;
        }

        #region Overrides NumerationVM

        public override string Prefix
        {
            get
            {
                return prefix;
            }

            set
            {
                prefix = value;
                // Settings change on every set, before any explicit save. Number is then re-read
                // from the selected numeration so the preview follows the new prefix.
                Configuration.DocumentSettings.CreditInvoicePrefix = value;
                Number = SelectedNumeration.GetNumber;
                OnPropertyChanged("Prefix");
            }
        }

        public override string Format1Text
        {
            get
            {
                return String.Format("{0} / {1}", Resources.Prefix, Resources.CreditNumber);
            }
        }

        public override string Format2Text
        {
            get
            {
                return String.Format("{0} / {1} / {2}", Resources.Prefix, Resources.Year, Resources.CreditNumber);
            }
        }

        public override string Format3Text
        {
            get
            {
                // The third format reverses the order: the credit number comes first and the
                // prefix last.
                return String.Format("{0} / {1} / {2}", Resources.CreditNumber, Resources.Year, Resources.Prefix);
            }
        }

        public override bool CreditNumerationLinkedToInvoiceVisibility
        {
            get
            {
                // Always true here, so the option to link credit numbering to invoice numbering is
                // shown for this view model.
                return true;
            }
        }

        #endregion

        #region Credit Invoice Specific

        /// <summary>
        /// Null means the value has not yet been loaded from settings.
        /// </summary>
        private Boolean? creditNumerationLinkedToInvoice;

        public bool CreditNumerationLinkedToInvoice
        {
            get
            {
                if (creditNumerationLinkedToInvoice == null)
                {
                    creditNumerationLinkedToInvoice = Configuration.DocumentSettings.CreditNumerationLinkedToInvoice;
                }
                return (bool)creditNumerationLinkedToInvoice;
            }
            set
            {
                // Only the in-memory value changes here; settings are updated when
                // CreditInvoiceVM.Save copies it.
                creditNumerationLinkedToInvoice = value;
                OnPropertyChanged("CreditNumerationLinkedToInvoice");
            }
        }
        #endregion
    }
}
