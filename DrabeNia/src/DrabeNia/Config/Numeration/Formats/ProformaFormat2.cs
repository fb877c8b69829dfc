/*
 * Numbers proformas as year/counter, with the counter starting again at 1 each year and prefix and
 * separator in front when ProformaPrefix is set. It reports Format2.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class ProformaFormat2 : BaseNumerationFormat, INumerationFormat
    {
        public ProformaFormat2(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.Proforma)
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
                return string.Format("{0} / {1} / {2}", Resources.Prefix, Resources.Year, Resources.ProformaNumber);
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // With no prefix, a stored "5/2024" is read as 2024/5, so a 2024 date yields "2024/6".
            if (string.IsNullOrEmpty(documentSettings.ProformaPrefix))
            {
                return GetNextNumberFormat2(date);
            }

            return GetNextNumberPrefixFormat2(date);
        }
    }
}
