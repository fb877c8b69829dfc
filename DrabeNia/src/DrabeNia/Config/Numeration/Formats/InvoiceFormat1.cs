/*
 * Gives invoices (type Factura) a single running number, optionally behind the prefix and
 * separator, and reports Format1 with a prefix and invoice number label. Searching and formatting
 * are inherited from BaseNumerationFormat.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class InvoiceFormat1 : BaseNumerationFormat, INumerationFormat
    {
        public InvoiceFormat1(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.Factura)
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
                return string.Format("{0} / {1}", Resources.Prefix, Resources.InvoiceNumber); 
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // The branch tests InvoicePrefix directly; a non-empty value picks the prefixed
            // search, which writes the prefix looked up by type.
            if (string.IsNullOrEmpty(documentSettings.InvoicePrefix))
            {
                return GetNextNumberFormat1(date);
            }

            return GetNextNumberPrefixFormat1(date);
        }
    }
}
