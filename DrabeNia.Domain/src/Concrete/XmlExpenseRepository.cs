/*
 * Keeps expense records in one XML document that is loaded at construction and saved only through
 * SaveChanges. A missing file is first created with an empty Expenses root. Add numbers records
 * through LastID, and Update and Delete find elements by ID text. Collection maps elements to
 * ExpenseModel, filling amounts and tax fields with defaults when those children are absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Shared;

namespace DrabeNia.Domain.Concrete
{
    public class XmlExpenseRepository : BaseXML, IExpenseRepository
    {
        /// <summary>
        /// Cached deferred query, so each enumeration re-reads the current Expense elements and
        /// sees unsaved edits.
        /// </summary>
        IEnumerable<ExpenseModel> collection;
        XDocument expensesXml;

        public XmlExpenseRepository(IPaths paths)
            : base(paths, DrabeNia.Domain.Properties.Settings.Default.ExpenseFileName)
        {
            if (!FileExists())
            {
                // Must be assigned before SaveChanges, which writes this field; the saved file is
                // then reloaded.
                expensesXml = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("Expense list"), new XElement("Expenses"));
                SaveChanges();
            }
            expensesXml = LoadDocument();
        }

        /// <summary>
        /// Gets the last ID.
        /// </summary>
        public int LastID
        {
            get
            {
                // Next number to use: the last Expense element's ID in document order plus one, or
                // 1 for an empty list. Example: IDs 2, 9, 5 give 6.
                int lastId = 1;
                string test = ExpensesXml.Root.Elements("Expense").Select(s => s.Element("ID").Value).LastOrDefault();
                if (test != null)
                    lastId = Int32.Parse(test) + 1;
                return lastId;
            }
        }

        /// <summary>
        /// Gets a collection of Expense.
        /// </summary>
        public IEnumerable<ExpenseModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // CategoryID, PaymentMethodID, Date and Description must exist, and empty ID
                    // text becomes null. Subtotal and Total fall back to Amount and then to 0,
                    // TaxRateID to 1, and TaxAmount to 0. Example: an Expense holding only Amount
                    // 12.50 gets SubTotal and Total of 12.50. Date is parsed with the same en-GB
                    // day/month/year pattern Add writes, so day and month do not swap.
                    collection = ExpensesXml.Root.Elements("Expense").Select(e => new ExpenseModel()
                    {
                        Id = Int32.Parse(e.Element("ID").Value),
                        CategoryId = string.IsNullOrEmpty(e.Element("CategoryID").Value) ? null : (int?)Int32.Parse(e.Element("CategoryID").Value),
                        PaymentMethodId = string.IsNullOrEmpty(e.Element("PaymentMethodID").Value) ? null : (int?)Int32.Parse(e.Element("PaymentMethodID").Value),
                        Date = DateTime.Parse(e.Element("Date").Value, CultureInfo.GetCultureInfo("en-GB")),
                        SubTotal = e.Descendants("Subtotal").Any() ? Decimal.Parse(e.Element("Subtotal").Value, CultureInfo.InvariantCulture) : (e.Descendants("Amount").Any() ? Decimal.Parse(e.Element("Amount").Value, CultureInfo.InvariantCulture) : 0M),
                        Total = e.Descendants("Total").Any() ? Decimal.Parse(e.Element("Total").Value, CultureInfo.InvariantCulture) : (e.Descendants("Amount").Any() ? Decimal.Parse(e.Element("Amount").Value, CultureInfo.InvariantCulture) : 0M),
                        TaxRateId = e.Descendants("TaxRateID").Any() ? Int32.Parse(e.Element("TaxRateID").Value) : 1,
                        TaxAmount = e.Descendants("TaxAmount").Any() ? Decimal.Parse(e.Element("TaxAmount").Value, CultureInfo.InvariantCulture) : 0M,
                        Description = e.Element("Description").Value
                    });
                }
                // Ordered by Id on every read.
                return collection.OrderBy(s => s.Id);
            }
        }

        /// <summary>
        /// Gets the expenses XML document.
        /// </summary>
        /// <value>The expenses XML.</value>
        public XDocument ExpensesXml
        {
            get { return expensesXml; }
        }

        /// <summary>
        /// Adds the specified expense.
        /// </summary>
        /// <param name="expense">The expense.</param>
        public void Add(ExpenseModel expense)
        {
            // The new number is also assigned to the passed model. A null CategoryId or
            // PaymentMethodId is written as an empty element. The short "d" date pattern keeps
            // only the date, so the time of day is lost on reload.
            ExpensesXml.Root.Add(
                new XElement("Expense",
                    new XElement("ID", expense.Id = LastID),
                    new XElement("CategoryID", expense.CategoryId),
                    new XElement("PaymentMethodID", expense.PaymentMethodId),
                    new XElement("Date", expense.Date.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                    new XElement("Subtotal", expense.SubTotal),
                    new XElement("Total", expense.Total),
                    new XElement("TaxRateID", expense.TaxRateId),
                    new XElement("TaxAmount", expense.TaxAmount),
                    new XElement("Description", expense.Description)));
        }

        public void Update(ExpenseModel expense)
        {
            IEnumerable<XElement> elements =
                from e in ExpensesXml.Root.Elements("Expense")
                where e.Element("ID").Value == expense.Id.ToString()
                select e;

            if (elements.Any())
            {
                XElement element = elements.First();
                // Empty text is used instead of null because SetElementValue removes a child given
                // null, and Collection needs these elements to exist; it reads empty text back as
                // null.
                element.SetElementValue("CategoryID", expense.CategoryId.HasValue ? expense.CategoryId.ToString() : string.Empty);
                element.SetElementValue("PaymentMethodID", expense.PaymentMethodId.HasValue ? expense.PaymentMethodId.ToString() : string.Empty);
                element.SetElementValue("Date", expense.Date.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
                UpdateElement(element, "Subtotal", expense.SubTotal);
                UpdateElement(element, "Total", expense.Total);
                UpdateElement(element, "TaxRateID", expense.TaxRateId);
                UpdateElement(element, "TaxAmount", expense.TaxAmount);
                UpdateElement(element, "Description", expense.Description);
            }
        }

        /// <summary>
        /// Deletes the specified expense.
        /// </summary>
        /// <param name="expense">The expense.</param>
        public void Delete(ExpenseModel expense)
        {
            // Single throws when no Expense, or several, carry this ID.
            ExpensesXml.Descendants("Expense").Single(c => c.Element("ID").Value == expense.Id.ToString()).Remove();
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        public void SaveChanges()
        {
            // Writes all in-memory changes to the file.
            SaveDocument(expensesXml);
        }
    }
}
