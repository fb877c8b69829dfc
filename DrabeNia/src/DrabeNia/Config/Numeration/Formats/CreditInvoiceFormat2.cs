/*
 * Numbers credit invoices as year/counter, with prefix and separator in front when a prefix is
 * set, and reports Format2. The counter restarts each year, and when credit numbering is linked to
 * invoices it is shared with them.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class CreditInvoiceFormat2 : BaseNumerationFormat, INumerationFormat
    {
        public CreditInvoiceFormat2(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.FacturaRectificativa)
        { 
        }

        public NumerationFormat Format
        {
            get { return NumerationFormat.Format2; }
        }

        public string FormatText
        {
            get
            {
                return string.Format("{0} / {1} / {2}", Resources.Prefix, Resources.Year, Resources.CreditNumber);
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // With no prefix and "2024/9" stored, a 2024 date gives "2024/10".
            if (string.IsNullOrEmpty(Prefix))
            {
                return GetNextNumberFormat2(date);
            }

            return GetNextNumberPrefixFormat2(date);
        }
    }
}
