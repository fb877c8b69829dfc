/*
 * Groups the three proforma numbering formats and exposes the proforma prefix and separator flag.
 * Ninject injects each format by its registered name, and the base class receives them together
 * with the ProformaNumerationFormat value as read at construction. GetDefaultFormat defers to the
 * base DefaultFormat to choose among them. Prefix and Separator read and write document settings
 * directly, with no caching in this class.
 */
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;

namespace DrabeNia.Config.Numeration
{
    using DrabeNia.Config.Numeration.Formats;

    public class ProformaNumeration : BaseNumeration, INumeration
    {
        private IDocumentSettings documentSettings;

        public ProformaNumeration(IDocumentSettings documentSettings, [Named("ProformaFormat1")] INumerationFormat format1, [Named("ProformaFormat2")]INumerationFormat format2, [Named("ProformaFormat3")]INumerationFormat format3)
            : base(documentSettings.ProformaNumerationFormat, format1, format2, format3)
        { 
            this.documentSettings = documentSettings;
        }

        public INumerationFormat GetDefaultFormat()
        {
            return DefaultFormat();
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

        public string Prefix
        {
            get
            {
                return documentSettings.ProformaPrefix;
            }
            set
            {
                documentSettings.ProformaPrefix = value;
            }
        }

        /// <summary>
        /// True makes BaseNumerationFormat write "/" between prefix and number for proformas; false
        /// makes it write a single space.
        /// </summary>
        public bool Separator
        {
            get
            {
                return documentSettings.ProformaSeparator;
            }
            set
            {
                documentSettings.ProformaSeparator = value;
            }
        }
    }
}
