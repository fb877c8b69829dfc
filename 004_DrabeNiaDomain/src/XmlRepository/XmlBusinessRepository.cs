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
        public XmlBusinessRepository(IPaths paths)
            : base(paths, Properties.Settings.Default.CompanyDataFileName, "Company")
        {
            if (!FileExists())
            {
                CreateXDocument("CompanyData", string.Format("Point {0}", DateTime.Today.ToBinary()));
            }
        }

        public IEnumerable<BusinessModel> Collection
        {
            get
            {
                var models = from c in DocumentXML.Root.Elements(elementName)
                             select new BusinessModel()
                             {
                                 // ID, Name and the bank account fields other than IBAN must be
                                 // present or parsing throws; a missing Default reads as false.
                                 Id = int.Parse(c.Element((XName)"ID").Value),
                                 Name = c.Element((XName)"Name").Value,
                                 IsDefault = c.Descendants((XName)"Default").Any() ? bool.Parse(c.Element((XName)"Default").Value) : false,
                                 BankAccounts = (from s in c.Elements((XName)"BankAccount")
                                                 select new BankAccountModel()
                                                 {
                                                     Id = int.Parse(s.Element((XName)"ID").Value),
                                                     BusinessId = int.Parse(c.Element((XName)"ID").Value),
                                                     AccountNumber = s.Element((XName)"AccountNumber").Value,
                                                     BankName = s.Element((XName)"BankName").Value,
                                                     IBAN = s.Descendants((XName)"IBAN").Any() ? s.Element((XName)"IBAN").Value : string.Empty,
                                                     AccountName = s.Element((XName)"Name").Value,
                                                     SortCode = s.Element((XName)"SortCode").Value,
                                                     IsDefault = bool.Parse(s.Element((XName)"IsDefault").Value)
                                                 }).ToList()
                             };
                return models;
            }
        }

        public void Add(BusinessModel business)
        {
            // Clearing the old default first keeps at most one business marked default.
            if (business.IsDefault)
            {
                ChangeDefault();
            }
            var xElement = new XElement((XName)"Company",
                            new XElement((XName)"ID", (object)(business.Id = GetLastId)),
                            new XElement((XName)"Name", (object)business.Name),
                            new XElement((XName)"Default", (object)business.IsDefault));
            DocumentXML.Root.Add((object)xElement);
        }

        public void Delete(BusinessModel business)
        {
            // Single throws when no business, or more than one, has this ID.
            DocumentXML.Descendants((XName)"Company")
                .Single((c) => c.Element((XName)"ID").Value == business.Id.ToString())
                .Remove();
            // The business folder is removed at once, even though the XML removal is only kept
            // after SaveChanges.
            paths.DeleteCompanyFolder(business.Id.ToString());
        }

        public void Update(BusinessModel business)
        {
            if (business.IsDefault)
            {
                ChangeDefault();
            }
            var updateRecord = DocumentXML.Root.Elements((XName)"Company")
                                .Single((c) => c.Element((XName)"ID").Value == business.Id.ToString());
            UpdateElement(updateRecord, "Name", business.Name);
            UpdateElement(updateRecord, "Default", business.IsDefault);
        }

        public void AddBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            int num = 0;
            XElement elements = DocumentXML.Root.Elements((XName)"Company")
                                .Single((c) => c.Element((XName)"ID").Value == bankAccount.BusinessId.ToString());
            var LstBankAccountDescendand = elements.Descendants((XName)"BankAccount");

            // Takes the highest numeric ID, not the last one, so gaps from removals are never
            // reused below the maximum; none gives ID 1.
            XElement xElement = LstBankAccountDescendand.OrderByDescending((XElement x) => Convert.ToInt32(x.Element((XName)"ID").Value)).FirstOrDefault();
            if (xElement != null)
                num = Convert.ToInt32(xElement.Element((XName)"ID").Value);
            elements.Add((object)new XElement((XName)"BankAccount",
                                    new XElement((XName)"ID", (object)(bankAccount.Id = ++num)),
                                    new XElement((XName)"Name", (object)bankAccount.AccountName),
                                    new XElement((XName)"BankName", (object)bankAccount.BankName),
                                    new XElement((XName)"SortCode", (object)bankAccount.SortCode),
                                    new XElement((XName)"AccountNumber", (object)bankAccount.AccountNumber),
                                    new XElement((XName)"IBAN", (object)bankAccount.IBAN),
                                    new XElement((XName)"IsDefault", (object)bankAccount.IsDefault)));
            if (save)
            {
                SaveChanges();
            }
        }

        public void RemoveBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            var baElements = DocumentXML.Root.Elements((XName)"Company")
                                .Single((c) => c.Element((XName)"ID").Value == bankAccount.BusinessId.ToString());

            baElements.Descendants((XName)"BankAccount").Where((x) => x.Element((XName)"ID").Value == bankAccount.Id.ToString()).Remove();
            if (save)
            {
                SaveChanges();
            }
        }

        public void UpdateBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            var baElements = DocumentXML.Root.Elements((XName)"Company")
                                .Single((c) => c.Element((XName)"ID").Value == bankAccount.BusinessId.ToString());
                        
            var updateRecord = baElements.Elements((XName)"BankAccount")
                                .Where((s) => s.Element((XName)"ID").Value == bankAccount.Id.ToString())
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
                XElement companyElement = DocumentXML.Root.Elements(elementName)
                                .Single((c) => c.Element((XName)"ID").Value == item.Id.ToString());
                UpdateElement(companyElement, "Default", false);
            }
        }

        public void SaveChanges() => SaveDocument();
    }
}
