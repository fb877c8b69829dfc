/*
 * Numbers credit invoices (type FacturaRectificativa) in the single-counter layout and reports
 * Format1 with a prefix and credit number label. When credit numbering is linked to invoices, the
 * inherited Documents makes the counter run over invoices as well.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class CreditInvoiceFormat1 : BaseNumerationFormat, INumerationFormat
    {
        public CreditInvoiceFormat1(IRepository documentRepository, ISettings settings)
            : base(documentRepository, settings, DocumentType.FacturaRectificativa)
        {   
        
        }
        
        public NumerationFormat Format
        {
            get { return NumerationFormat.Format1; }
        }

        public string FormatText
        {
            get 
            { 
                return string.Format("{0} / {1}", Resources.Prefix, Resources.CreditNumber); 
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // An empty prefix selects the digits-only search, so a stored "4" gives "5".
            if (string.IsNullOrEmpty(Prefix))
            {
                return GetNextNumberFormat1(date);
            }

            return GetNextNumberPrefixFormat1(date);
        }
    }
}
