/*
 * Reads and writes expense records in a per-company XML document, mapping each Expense element to
 * an ExpenseModel and back. The constructor creates an empty document when the file is missing.
 * Collection parses and sorts the records on every enumeration, and Add, Update and Delete change
 * only the in-memory document until SaveChanges writes it. Dates go through the en-GB short format
 * in both directions, and decimals are read with the invariant culture, which matches the
 * invariant form XElement uses when it writes decimal values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using DrabeNia.Data;
using DrabeNia.Shared;
using DrabeNia.Data.Model;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// Repository of expenses stored as "Expense" elements under an "Expenses" root.
    /// </summary>
    public class XmlExpenseRepository : BaseXMLCompanyPath, IRepository<ExpenseModel>
    {
        public XmlExpenseRepository(IPaths paths) : base(paths, Properties.Settings.Default.ExpenseFileName, "Expense")
        {
            // An existing file is never replaced; only a missing one gets an empty "Expenses"
            // root.
            if (!FileExists())
            {
                var elements = new XElement[] { };
                CreateXDocument("Expenses", "Expense list", elements);
            }
        }

        /// <summary>
        /// Older records that carry a single Amount instead of Subtotal and Total load with that
        /// amount in both, so Amount 12.50 gives SubTotal 12.50 and Total 12.50. A missing
        /// TaxRateID becomes 1 and a missing TaxAmount becomes zero.
        /// </summary>
        public IEnumerable<ExpenseModel> Collection
        {
            get
            {
                // CategoryID, PaymentMethodID, Date and Description must exist; empty id text
                // reads as null.
                var query = from e in DocumentXML.Root.Elements("Expense")
                            select new ExpenseModel
                            {
                                // Dates are stored in the en-GB short form (day/month/year, e.g.
                                // 03/04/2020 is 3 April) and must be read with the same culture.
                                Id = int.Parse(e.Element("ID").Value),
                                CategoryId = !string.IsNullOrEmpty(e.Element("CategoryID").Value) ? (int?)int.Parse(e.Element("CategoryID").Value) : null,
                                PaymentMethodId = !string.IsNullOrEmpty(e.Element("PaymentMethodID").Value) ? (int?)int.Parse(e.Element("PaymentMethodID").Value) : null,
                                Date = DateTime.Parse(e.Element("Date").Value, CultureInfo.GetCultureInfo("en-GB")),
                                PaidBy = (e.Descendants("PaidBy").Any() && !string.IsNullOrEmpty(e.Element("PaidBy").Value)) ? e.Element("PaidBy").Value : string.Empty,
                                SubTotal = e.Descendants("Subtotal").Any() ? decimal.Parse(e.Element("Subtotal").Value, CultureInfo.InvariantCulture) : e.Descendants("Amount").Any() ? decimal.Parse(e.Element("Amount").Value, CultureInfo.InvariantCulture) : decimal.Zero,
                                Total = e.Descendants("Total").Any() ? decimal.Parse(e.Element("Total").Value, CultureInfo.InvariantCulture) : e.Descendants("Amount").Any() ? decimal.Parse(e.Element("Amount").Value, CultureInfo.InvariantCulture) : decimal.Zero,
                                TaxRateId = e.Descendants("TaxRateID").Any() ? int.Parse(e.Element("TaxRateID").Value) : 1,
                                TaxAmount = e.Descendants("TaxAmount").Any() ? decimal.Parse(e.Element("TaxAmount").Value, CultureInfo.InvariantCulture) : decimal.Zero,
                                Description = e.Element("Description").Value
                            };
                // Sorted by id, which follows insertion order as long as ids grow.
                var expenses = query.OrderBy(s => s.Id);
                // The ordered sequence is still deferred, so a parse error surfaces when the
                // caller enumerates it, not when the property is read.
                return expenses;

            }
        }

        public void Add(ExpenseModel expense)
        {
            // A null CategoryId or PaymentMethodId produces an empty element, which Collection
            // reads back as null. Only the date part is stored because the "d" format drops the
            // time of day, so a value at 14:30 reads back at midnight.
            DocumentXML.Root.Add(
                new XElement("Expense",
                            new XElement("ID", expense.Id = GetLastId),
                            new XElement("CategoryID", expense.CategoryId),
                            new XElement("PaymentMethodID", expense.PaymentMethodId),
                            new XElement("Date", expense.Date.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                            new XElement("PaidBy", expense.PaidBy),
                            new XElement("Subtotal", expense.SubTotal),
                            new XElement("Total", expense.Total),
                            new XElement("TaxRateID", expense.TaxRateId),
                            new XElement("TaxAmount", expense.TaxAmount),
                            new XElement("Description", expense.Description)
                            ));

        }

        public void Update(ExpenseModel expense)
        {
            var expenses = from e in DocumentXML.Root.Elements("Expense")
                           where e.Element("ID").Value == expense.Id.ToString()
                           select e;
            // An ID with no match leaves the document unchanged and raises nothing, unlike Delete.
            if (expenses.Any())
            {
                var item = expenses.First();
                // Nullable ids are written as empty text rather than removed, so the required
                // elements stay present for the reader.
                item.SetElementValue("CategoryID", expense.CategoryId.HasValue ? expense.CategoryId.ToString() : string.Empty);
                item.SetElementValue("PaymentMethodID", expense.PaymentMethodId.HasValue ? expense.PaymentMethodId.ToString() : string.Empty);
                // Must keep the en-GB short date format used by the reader and by Add.
                item.SetElementValue("Date", expense.Date.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
                UpdateElement(item, "PaidBy", expense.PaidBy);
                // Only Subtotal and Total are written, so an older record keeps its Amount
                // element, but Collection prefers Subtotal and Total once they are present.
                UpdateElement(item, "Subtotal", expense.SubTotal);
                UpdateElement(item, "Total", expense.Total);
                UpdateElement(item, "TaxRateID", expense.TaxRateId);
                UpdateElement(item, "TaxAmount", expense.TaxAmount);
                UpdateElement(item, "Description", expense.Description);
            }
        }

        public void Delete(ExpenseModel expense)
        {

            // Throws when no expense or more than one expense has this id.
            DocumentXML.Descendants("Expense").Single(c => c.Element("ID").Value == expense.Id.ToString()).Remove();

        }

        public void SaveChanges()
        {
            // Add, Update and Delete change only DocumentXML, so their effect is persisted through
            // this call.
            SaveDocument();
        }
    }
}
