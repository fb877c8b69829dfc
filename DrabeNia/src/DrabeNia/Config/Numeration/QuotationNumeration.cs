/*
 * Groups the three quotation numbering formats and exposes the quotation prefix and separator
 * flag. Ninject injects each format by its registered name, and the base class receives them with
 * the QuoteNumerationFormat value read at construction. GetDefaultFormat leaves the choice to the
 * base DefaultFormat. Prefix maps to QuotePrefix and Separator to QuotationSeparator; both are
 * read and written straight through to document settings.
 */
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;

namespace DrabeNia.Config.Numeration
{
    using DrabeNia.Config.Numeration.Formats;

    public class QuotationNumeration : BaseNumeration, INumeration
    {
        private IDocumentSettings documentSettings;

        public QuotationNumeration(IDocumentSettings documentSettings,
            [Named("QuotationFormat1")] INumerationFormat format1, 
            [Named("QuotationFormat2")] INumerationFormat format2, 
            [Named("QuotationFormat3")] INumerationFormat format3)
            : base(documentSettings.QuoteNumerationFormat, format1, format2, format3)
        {
            this.documentSettings = documentSettings;
        }

        public INumerationFormat GetFormat1()
        {
            return format1;
        }

        public INumerationFormat GetFormat2()
        {
            return format2;
        }

        public INumerationFormat GetFormat3()
        {
            return format3;
        }

        public INumerationFormat GetDefaultFormat()
        {
            return DefaultFormat();
        }

        public string Prefix
        {
            get
            {
                return documentSettings.QuotePrefix;
            }
            set
            {
                documentSettings.QuotePrefix = value;
            }
        }

        /// <summary>
        /// True makes BaseNumerationFormat write "/" between prefix and number for quotations, and
        /// false a single space; QuotationFormat1 to 3 read this same flag.
        /// </summary>
        public bool Separator
        {
            get
            {
                return documentSettings.QuotationSeparator;
            }
            set
            {
                documentSettings.QuotationSeparator = value;
            }
        }
    }
}
