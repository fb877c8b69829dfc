/*
 * Numbers quotations as year/counter with a yearly restart, preceded by prefix and separator when
 * QuotePrefix is set, and reports Format2. FormatText is virtual and can be overridden.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class QuotationFormat2 : BaseNumerationFormat, INumerationFormat
    {
        public QuotationFormat2(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.Presupuesto)
        { 
        }

        public NumerationFormat Format
        {
            get { return NumerationFormat.Format2; }
        }

        public virtual string FormatText
        {
            get
            {
                return string.Format("{0} / {1} / {2}", Resources.Prefix, Resources.Year, Resources.QuoteNumber);
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // With prefix "Q", separator "/" and "Q/2024/4" stored, a 2024 date gives "Q/2024/5".
            if (string.IsNullOrEmpty(documentSettings.QuotePrefix))
            {
                return GetNextNumberFormat2(date);
            }

            return GetNextNumberPrefixFormat2(date);
        }
    }
}
