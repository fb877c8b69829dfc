/*
 * Numbers invoices as year/counter, with the counter restarting each year and prefix and separator
 * in front when InvoicePrefix is set, and reports Format2. All three members are virtual, so a
 * subclass can change the format, its label or how the next number is found.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class InvoiceFormat2 : BaseNumerationFormat, INumerationFormat
    {
        public InvoiceFormat2(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.Factura)
        { 
        }

        public virtual NumerationFormat Format
        {
            get { return NumerationFormat.Format2; }
        }

        public virtual string FormatText
        {
            get
            {
                return string.Format("{0} / {1} / {2}", Resources.Prefix, Resources.Year, Resources.InvoiceNumber);
            }
        }

        public virtual string GetNextNumber(DateTime date)
        {
            // With no prefix set, a stored "2024/9" and a 2024 date give "2024/10".
            if (string.IsNullOrEmpty(documentSettings.InvoicePrefix))
            {
                return GetNextNumberFormat2(date);
            }

            return GetNextNumberPrefixFormat2(date);
        }
    }
}
