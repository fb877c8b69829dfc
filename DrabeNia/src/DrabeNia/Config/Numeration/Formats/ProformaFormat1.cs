/*
 * Assigns proformas a single running number, optionally preceded by the prefix and separator, and
 * reports Format1 with a prefix and proforma number label. All searching is inherited.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Repository;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;

namespace DrabeNia.Config.Numeration.Formats
{
    public class ProformaFormat1 : BaseNumerationFormat, INumerationFormat
    {
        public ProformaFormat1(IRepository documents, ISettings settings)
            : base(documents, settings, DocumentType.Proforma)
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
                return string.Format("{0} / {1}", Resources.Prefix, Resources.ProformaNumber); 
            }
        }

        public string GetNextNumber(DateTime date)
        {
            // An empty ProformaPrefix keeps only all-digit numbers, so a stored "3" and "P/8" give
            // "4".
            if (string.IsNullOrEmpty(documentSettings.ProformaPrefix))
            {
                return GetNextNumberFormat1(date);
            }

            return GetNextNumberPrefixFormat1(date);
        }
    }
}
