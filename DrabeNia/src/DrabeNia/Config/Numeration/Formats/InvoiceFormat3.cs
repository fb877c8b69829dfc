/*
 * Numbers invoices as counter/year, with separator and prefix appended when InvoicePrefix is set,
 * and reports Format3 with a number, year and prefix label.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class InvoiceFormat3 : BaseNumerationFormat, INumerationFormat
    {
        public InvoiceFormat3(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.Factura)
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
                return string.Format("{0} / {1} / {2}", Resources.InvoiceNumber, Resources.Year, Resources.Prefix);
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // With prefix "F", separator "/" and a highest 2024 counter of 6, the prefixed path
            // returns "7/2024/F".
            if (string.IsNullOrEmpty(documentSettings.InvoicePrefix))
            {
                return GetNextNumberFormat3(date);
            }

            return GetNextNumberPrefixFormat3(date);
        }
    }
}
