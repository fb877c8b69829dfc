/*
 * Computes the next document number for one document type by scanning the numbers already stored
 * in the sale repository and adding one to the highest match. The constructor fixes the type, the
 * document settings, the repository and a culture for writing years. Documents narrows the
 * repository to the documents that share this type's sequence. Each GetNextNumber method builds
 * patterns for one layout (plain counter, year/counter or counter/year, each with or without a
 * prefix), pulls the counters out of matching numbers and formats the successor with Prefix and
 * Separator.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Wpf.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DrabeNia.Config.Numeration.Formats
{
    public abstract class BaseNumerationFormat
    {
        protected ISettings settings;
        protected IDocumentSettings documentSettings;
        protected ISaleRepository documentRepository;
        protected DocumentType documentType;
        protected CultureInfo cultureInfo;

        public BaseNumerationFormat(IRepository repository, ISettings settings, DocumentType documentType)
        {
            this.settings = settings;
            documentSettings = settings.DocumentSettings;
            documentRepository = repository.SaleRepository;
            this.documentType = documentType;
            // The culture is used only to write the year with the yyyy pattern; GetCultureInfo
            // throws on an unknown language name.
            cultureInfo = CultureInfo.GetCultureInfo(settings.Configuration.TextOnDocumentsLanguage);
        }

        protected IEnumerable<SaleModel> Documents
        {
            get
            {
                // With the link on, invoices and credit invoices see the union of both types and
                // so draw from one counter: a credit invoice after invoice 7 gets 8. Other types,
                // or the link off, see only documents of their own type.
                if (documentSettings.CreditNumerationLinkedToInvoice)
                {
                    if (documentType == DocumentType.Factura || documentType == DocumentType.FacturaRectificativa)
                    {
                        return documentRepository.Collection
                            .Where(s => s.Type == DocumentType.FacturaRectificativa || s.Type == DocumentType.Factura);
                    }
                }

                return documentRepository.Collection.Where(s => s.TypeId == (int)documentType);
            }
        }

        public string Prefix
        {
            get
            {
                // The prefix is looked up by the numeric value of the document type, so each type
                // keeps its own prefix.
                return documentSettings.GetPrefixByID((int)documentType);
            }
        }

        public string Separator
        {
            get
            {
                // Each type has its own flag: true yields "/", false a single space; any other
                // document type throws.
                if (documentType == DocumentType.Factura)
                {
                    return documentSettings.InvoiceSeparator ? "/" : " ";
                }

                if (documentType == DocumentType.Presupuesto)
                {
                    return documentSettings.QuotationSeparator ? "/" : " ";
                }

                if (documentType == DocumentType.Proforma)
                {
                    return documentSettings.ProformaSeparator ? "/" : " ";
                }

                if (documentType == DocumentType.FacturaRectificativa)
                {
                    return documentSettings.CreditInvoiceSeparator ? "/" : " ";
                }

                throw new Exception("Wrong document type in get Invoice Separator");
            }
        }

        /// <summary>
        /// Only numbers made wholly of digits count, ordered by integer value rather than as text.
        /// With "3", "12" and "A-5" stored, "A-5" is skipped and the result is "13"; with none,
        /// "1".
        /// </summary>
        protected string GetNextNumberFormat1(DateTime date)
        {
            Regex regex = new Regex("^[0-9]+$");

            string next = string.Empty;

            // A number too long for int makes int.Parse throw here.
            var list = Documents
                .Where(c => regex.IsMatch(c.Number))
                .Select(c => new { c.Number })
                .OrderByDescending(s => int.Parse(s.Number))
                .ToList();

            if (!list.Any())
            {
                next = "1";
            }
            else
            {
                next = (int.Parse(list.FirstOrDefault().Number) + 1).ToString();
            }

            return next;
        }

        /// <summary>
        /// Accepts numbers written year/n or n/year for the date's year, rewrites n/year as year/n
        /// and takes the highest n. For 2024 with "2024/3", "7/2024" and "2023/9" stored, 2023/9 is
        /// ignored, 7/2024 becomes 2024/7 and the result is "2024/8"; with none it is "2024/1".
        /// </summary>
        protected string GetNextNumberFormat2(DateTime date)
        {
            Regex regex = new Regex(string.Format("{0}", "^" + date.ToString("yyyy", cultureInfo) + "/\\d+$"));

            Regex regexInvert = new Regex(string.Format("{0}", "^\\d+/" + date.ToString("yyyy", cultureInfo)));

            string next = string.Empty;

            // Every document of the date's year counts, so a back-dated document does not reuse a
            // number.
            var list = Documents
                .Where(c => regex.IsMatch(c.Number) || regexInvert.IsMatch(c.Number))
                .Select(c => new { Number = regex.IsMatch(c.Number) ? c.Number : ReverseYearFormat(c.Number) })
                .OrderByDescending(s => int.Parse(s.Number.Substring(s.Number.LastIndexOf('/') + 1)))
                .ToList();

            if (!list.Any())
            {
                next = string.Format("{0}/1", date.ToString("yyyy", cultureInfo));
            }
            else
            {
                string[] parts = list.FirstOrDefault().Number.Split('/');

                int number = int.Parse(parts[1].ToString()) + 1;
                next = string.Format("{0}/{1}", parts[0], number);
            }

            return next;
        }

        /// <summary>
        /// Because the year/counter search reads both orders, both layouts share one counter per
        /// year; "2024/8" comes back as "8/2024".
        /// </summary>
        protected string GetNextNumberFormat3(DateTime date)
        {
            var number = GetNextNumberFormat2(date);
            return ReverseYearFormat(number);
        }

        /// <summary>
        /// Swaps the first two slash-separated parts, "7/2024" giving "2024/7"; later parts are
        /// dropped and a string with no slash throws IndexOutOfRangeException.
        /// </summary>
        protected string ReverseYearFormat(string s)
        {
            string[] parts = s.Split('/');
            return string.Format("{0}/{1}", parts[1], parts[0]);
        }

        /// <summary>
        /// Any number ending in a space, comma or slash followed by digits counts, whatever comes
        /// before, so a prefixed year number such as "F/2024/3" also contributes 3. With prefix
        /// "F", separator "/" and "F/4" and "X 9" stored, the result is "F/10"; with none, "F/1".
        /// </summary>
        protected string GetNextNumberPrefixFormat1(DateTime date)
        {
            Regex regexFormat1 = new Regex("^.+[ ,/]\\d+$");

            Regex math1 = new Regex(@"\d+$");

            var documents = Documents.Where(c => regexFormat1.IsMatch(c.Number)).Select(c => int.Parse(math1.Match(c.Number).ToString()));

            string next = string.Empty;

            if (!documents.Any())
            {
                next = string.Format("{0}{1}1", Prefix, Separator);
            }
            else
            {
                next = string.Format("{0}{1}{2}", Prefix, Separator, documents.Max(s => s) + 1);
            }

            return next;
        }

        protected string GetNextNumberPrefixFormat2(DateTime date)
        {
            // Both patterns need at least two characters on the prefix side of the year, so a bare
            // "2024/5" is not counted. Numbers ending with the prefix are skipped for year/n, and
            // numbers starting with it are skipped for n/year.
            Regex regexFormat2 = new Regex(@"^.*.{2}" + date.ToString("yyyy", cultureInfo) + "/\\d+$");
            Regex regexFormat3 = new Regex("^\\d+/" + date.ToString("yyyy", cultureInfo) + @".{2}.*$");

            Regex math2 = new Regex(@"\d+$");
            Regex math3 = new Regex(@"^\d+");

            var documents2 = Documents
                .Where(c => !(c.Number.EndsWith(Prefix)) && regexFormat2.IsMatch(c.Number))
                .Select(c => int.Parse(math2.Match(c.Number).ToString()));

            var documents3 = Documents
                .Where(c => !(c.Number.StartsWith(Prefix)) && regexFormat3.IsMatch(c.Number))
                .Select(c => int.Parse(math3.Match(c.Number).ToString()));

            // With prefix "F", separator "/", a 2024 date and "F/2024/5" and "6/2024/F" stored,
            // the merged maximum 6 gives "F/2024/7"; with none, "F/2024/1".
            var list = documents2.Concat(documents3).ToList();

            string next = string.Empty;

            if (!list.Any())
            {
                next = string.Format("{0}{1}{2}/1", Prefix, Separator, date.ToString("yyyy", cultureInfo));
            }
            else
            {
                var number = list.Max();
                next = string.Format("{0}{1}{2}/{3}", Prefix, Separator, date.ToString("yyyy", cultureInfo), number + 1);
            }

            return next;
        }

        /// <summary>
        /// Uses the same search without the prefix exclusions, but writes the counter first and the
        /// prefix last: a highest 6 gives "7/2024/F", and no match gives "1/2024/F".
        /// </summary>
        protected string GetNextNumberPrefixFormat3(DateTime date)
        {
            Regex regexFormat2 = new Regex(@"^.*.{2}" + date.ToString("yyyy", cultureInfo) + "/\\d+$");
            Regex regexFormat3 = new Regex("^\\d+/" + date.ToString("yyyy", cultureInfo) + @".{2}.*$");

            Regex math2 = new Regex(@"\d+$");
            Regex math3 = new Regex(@"^\d+");

            var documents2 = Documents
                .Where(c => regexFormat2.IsMatch(c.Number))
                .Select(c => int.Parse(math2.Match(c.Number).ToString()));

            var documents3 = Documents
                .Where(c => regexFormat3.IsMatch(c.Number))
                .Select(c => int.Parse(math3.Match(c.Number).ToString()));

            var list = documents2.Concat(documents3).ToList();

            string next = string.Empty;

            if (!list.Any())
            {
                next = string.Format("1/{0}{1}{2}", date.ToString("yyyy", cultureInfo), Separator, Prefix);
            }
            else
            {
                var number = list.Max();
                next = string.Format("{0}/{1}{2}{3}", number + 1, date.ToString("yyyy", cultureInfo), Separator, Prefix);
            }

            return next;
        }
    }
}
