/*
 * Stores businesses as "Company" elements under one root in an XML file in the application folder,
 * each holding nested "BankAccount" elements. Every member works on the cached document from
 * DocumentXML, which reloads from disk whenever the file's write time has moved on. Add, Delete,
 * Update and ChangeDefault only edit that cached document, and the bank account methods do the
 * same unless their save flag is set; nothing reaches the file until SaveChanges. Business IDs
 * come from GetLastId, while bank account IDs are counted within each business.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Shared;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// Businesses live in the application folder, each holding its own bank accounts with IDs
    /// counted per business.
    /// </summary>
    public class XmlBusinessRepository : BaseXMLAppPath, IBusinessRepository<BusinessModel>
    {
        /// <summary>
        /// A missing file is created at once with an empty "CompanyData" root and a comment built
        /// from today's date in binary form, so DocumentXML has a file to read.
        /// </summary>
        public XmlBusinessRepository(IPaths paths)
            : base(paths, Properties.Settings.Default.CompanyDataFileName, "Company")
        {
            if (!FileExists())
            {
                CreateXDocument("CompanyData", string.Format("Point {0}", DateTime.Today.ToBinary()));
            }
        }

        /// <summary>
        /// The query is deferred, so each enumeration reads DocumentXML again and builds new
        /// models. Changing a returned model leaves the document as it was until Update is called.
        /// </summary>
        public IEnumerable<BusinessModel> Collection
        {
            get
            {
                var models = from c in DocumentXML.Root.Elements(elementName)
                             select new BusinessModel()
                             {
                                 // ID, Name and the bank account fields other than IBAN must be
                                 // present or parsing throws; a missing Default reads as false.
                                 Id = int.Parse(c.Element("ID").Value),
                                 Name = c.Element("Name").Value,
                                 IsDefault = c.Descendants("Default").Any() ? bool.Parse(c.Element("Default").Value) : false,
                                 BankAccounts = (from s in c.Elements("BankAccount")
                                                 select new BankAccountModel()
                                                 {
                                                     // BusinessId is copied from the parent Company
                                                     // element, because the account element itself holds
                                                     // no business ID.
                                                     Id = int.Parse(s.Element("ID").Value),
                                                     BusinessId = int.Parse(c.Element("ID").Value),
                                                     AccountNumber = s.Element("AccountNumber").Value,
                                                     BankName = s.Element("BankName").Value,
                                                     IBAN = s.Descendants("IBAN").Any() ? s.Element("IBAN").Value : string.Empty,
                                                     AccountName = s.Element("Name").Value,
                                                     SortCode = s.Element("SortCode").Value,
                                                     IsDefault = bool.Parse(s.Element("IsDefault").Value)
                                                 }).ToList()
                             };
                return models;
            }
        }

        /// <summary>
        /// Only ID, Name and Default are written for the business; accounts in
        /// business.BankAccounts are not added and go through AddBankAccount instead.
        /// </summary>
        public void Add(BusinessModel business)
        {
            // Clearing the old default first keeps at most one business marked default.
            if (business.IsDefault)
            {
                ChangeDefault();
            }
            // The new ID is also assigned back to business.Id, so the caller sees it. For example,
            // if the last company has ID 3, the new one gets 4.
            var company = new XElement("Company",
                            new XElement("ID", business.Id = GetLastId),
                            new XElement("Name", business.Name),
                            new XElement("Default", business.IsDefault));
            DocumentXML.Root.Add(company);
        }

        public void Delete(BusinessModel business)
        {
            // Single throws when no business, or more than one, has this ID.
            DocumentXML.Descendants("Company")
                .Single((c) => c.Element("ID").Value == business.Id.ToString())
                .Remove();
            // The business folder is removed at once, even though the XML removal is only kept
            // after SaveChanges.
            paths.DeleteCompanyFolder(business.Id.ToString());
        }

        /// <summary>
        /// ChangeDefault runs before the lookup and clears every default, this business's flag
        /// included; the following UpdateElement sets it back to true. Bank accounts are not
        /// touched here.
        /// </summary>
        public void Update(BusinessModel business)
        {
            if (business.IsDefault)
            {
                ChangeDefault();
            }
            var updateRecord = DocumentXML.Root.Elements("Company")
                                .Single((c) => c.Element("ID").Value == business.Id.ToString());
            UpdateElement(updateRecord, "Name", business.Name);
            UpdateElement(updateRecord, "Default", business.IsDefault);
        }

        public void AddBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            int lastId = 0;
            // Single throws if no business has bankAccount.BusinessId.
            XElement company = DocumentXML.Root.Elements("Company")
                                .Single((c) => c.Element("ID").Value == bankAccount.BusinessId.ToString());
            var bankAccounts = company.Descendants("BankAccount");

            // Takes the highest numeric ID, not the last one, so gaps from removals are never
            // reused below the maximum; none gives ID 1.
            XElement highestAccount = bankAccounts.OrderByDescending((x) => Convert.ToInt32(x.Element("ID").Value)).FirstOrDefault();
            // For example, with account IDs 1, 4 and 2, lastId becomes 4 and the new account gets
            // 5. The value is also written to bankAccount.Id.
            if (highestAccount != null)
                lastId = Convert.ToInt32(highestAccount.Element("ID").Value);
            company.Add(new XElement("BankAccount",
                                    new XElement("ID", bankAccount.Id = ++lastId),
                                    new XElement("Name", bankAccount.AccountName),
                                    new XElement("BankName", bankAccount.BankName),
                                    new XElement("SortCode", bankAccount.SortCode),
                                    new XElement("AccountNumber", bankAccount.AccountNumber),
                                    new XElement("IBAN", bankAccount.IBAN),
                                    new XElement("IsDefault", bankAccount.IsDefault)));
            if (save)
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// A missing business throws, but an unknown account ID removes nothing and raises no
        /// error.
        /// </summary>
        public void RemoveBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            var baElements = DocumentXML.Root.Elements("Company")
                                .Single((c) => c.Element("ID").Value == bankAccount.BusinessId.ToString());

            // Where followed by Remove drops every account with this ID, so duplicate IDs are all
            // deleted together.
            baElements.Descendants("BankAccount").Where((x) => x.Element("ID").Value == bankAccount.Id.ToString()).Remove();
            if (save)
            {
                SaveChanges();
            }
        }

        public void UpdateBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            var baElements = DocumentXML.Root.Elements("Company")
                                .Single((c) => c.Element("ID").Value == bankAccount.BusinessId.ToString());
                        
            // SingleOrDefault throws if two accounts in the same business share the ID.
            var updateRecord = baElements.Elements("BankAccount")
                                .Where((s) => s.Element("ID").Value == bankAccount.Id.ToString())
                                .SingleOrDefault();
            // An unknown account ID is ignored, but save still writes the document.
            if(updateRecord != null)
            {
                UpdateElement(updateRecord, "Name", bankAccount.AccountName);
                UpdateElement(updateRecord, "BankName", bankAccount.BankName);
                UpdateElement(updateRecord, "SortCode", bankAccount.SortCode);
                UpdateElement(updateRecord, "AccountNumber", bankAccount.AccountNumber);
                UpdateElement(updateRecord, "IBAN", bankAccount.IBAN);
                UpdateElement(updateRecord, "IsDefault", bankAccount.IsDefault);
            }
            if (save)
            {
                SaveChanges();
            }
        }

        public void ChangeDefault()
        {
            // Runs against the parsed models and then edits each matching element by ID, leaving
            // the flag false on all of them.
            foreach (BusinessModel item in Collection.Where((s) => s.IsDefault))
            {
                item.IsDefault = false;
                // The match is found by ID and not by reference, because the models from
                // Collection are new objects that are not tied to the elements.
                XElement companyElement = DocumentXML.Root.Elements(elementName)
                                .Single((c) => c.Element("ID").Value == item.Id.ToString());
                UpdateElement(companyElement, "Default", false);
            }
        }

        /// <summary>
        /// SaveDocument reads DocumentXML, which first checks the file's write time. If the file
        /// changed on disk since the last read, the cached edits are replaced by the disk version
        /// and that version is what gets written.
        /// </summary>
        public void SaveChanges() => SaveDocument();
    }
}
