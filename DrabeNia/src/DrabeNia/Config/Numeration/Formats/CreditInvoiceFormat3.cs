/*
 * Numbers credit invoices as counter/year, followed by separator and prefix when a prefix is set,
 * and reports Format3. The linked-to-invoice setting applies here as well through the inherited
 * Documents.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class CreditInvoiceFormat3 : BaseNumerationFormat, INumerationFormat
    {
        public CreditInvoiceFormat3(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.FacturaRectificativa)
        { 
        }

        public NumerationFormat Format
        {
            get { return NumerationFormat.Format3; }
        }

        public string FormatText
        {
            get
            {
                return string.Format("{0} / {1} / {2}", Resources.CreditNumber, Resources.Year, Resources.Prefix);
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // With no prefix and "9/2024" stored, a 2024 date yields "10/2024".
            if (string.IsNullOrEmpty(Prefix))
            {
                return GetNextNumberFormat3(date);
            }

            return GetNextNumberPrefixFormat3(date);
        }
    }
}
