/*
 * Numbers quotations as counter/year, with separator and prefix after the year when QuotePrefix is
 * set, and reports Format3. Its label member is virtual.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class QuotationFormat3 : BaseNumerationFormat, INumerationFormat
    {
        public QuotationFormat3(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.Presupuesto)
        { 
        }

        public NumerationFormat Format
        {
            get { return NumerationFormat.Format3; }
        }

        public virtual string FormatText
        {
            get
            {
                return string.Format("{0} / {1} / {2}", Resources.QuoteNumber, Resources.Year, Resources.Prefix);
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // With no prefix, a stored "2024/4" and "6/2024" share one counter, so a 2024 date
            // gives "7/2024".
            if (string.IsNullOrEmpty(documentSettings.QuotePrefix))
            {
                return GetNextNumberFormat3(date);
            }

            return GetNextNumberPrefixFormat3(date);
        }
    }
}
