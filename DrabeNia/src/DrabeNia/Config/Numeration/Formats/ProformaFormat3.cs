/*
 * Numbers proformas as counter/year, adding separator and prefix after the year when
 * ProformaPrefix is set, and reports Format3 with a number, year and prefix label.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class ProformaFormat3 : BaseNumerationFormat, INumerationFormat
    {
        public ProformaFormat3(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.Proforma)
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
                return string.Format("{0} / {1} / {2}", Resources.ProformaNumber, Resources.Year, Resources.Prefix);
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // Without a prefix the year/counter result is swapped, so "2024/6" is returned as
            // "6/2024".
            if (string.IsNullOrEmpty(documentSettings.ProformaPrefix))
            {
                return GetNextNumberFormat3(date);
            }

            return GetNextNumberPrefixFormat3(date);
        }
    }
}
