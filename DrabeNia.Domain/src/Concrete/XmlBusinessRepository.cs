/*
 * Stores businesses and their bank accounts in one XML document under the application path, using
 * the path service directly rather than the base class's company-path helpers. On first use an
 * empty CompanyData document is created and saved. companyID seeds business IDs, while bank
 * account IDs are derived per company from the highest existing one. Business changes stay in
 * memory until SaveChanges, whereas the bank account methods save when asked. ChangeDefault clears
 * existing defaults before a business is marked as the default, and Delete also removes the
 * business folder at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Data.Repository;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using System.Security.Cryptography;
using DrabeNia.Shared;

namespace DrabeNia.Domain.Concrete
{
    public class XmlBusinessRepository : BaseXML, IBusinessRepository
    {
        private int companyID = 0;

        private IEnumerable<BusinessModel> companies;

        private XDocument companyXML;

        public XmlBusinessRepository(IPaths paths) : base(paths, Properties.Settings.Default.CompanyDataFileName)
        {
            this.paths = paths;

            if (!paths.FileExistInAppPath(Properties.Settings.Default.CompanyDataFileName))
            {
                companyXML = GetNewCompanyXml();

                SaveChanges();
            }
            
            // The document is loaded from storage even right after it was created, so the saved
            // form is the one in use.
            companyXML = paths.LoadXDocumentAppPatch(Properties.Settings.Default.CompanyDataFileName);

            // The last Company ID in document order seeds the counter. For example, IDs 1, 2, 5
            // give 5, so the next Add assigns 6. With no companies the counter stays 0 and the
            // first ID is 1.
            string s = companyXML.Root.Elements("Company").Select(c => c.Element("ID").Value).LastOrDefault();

            if (s != null)
                companyID = int.Parse(s);
        }

        public IEnumerable<BusinessModel> Collection
        {
            get {
                // The Select is deferred, so each enumeration builds fresh models from the current
                // XML and lists their bank accounts again. Default is optional, but every bank
                // account field except IBAN is required by the parsing.
                if (companies == null)
                {
                    companies = CompanyXML.Root.Elements("Company").Select(c => new BusinessModel()
                    {
                        Id = int.Parse(c.Element("ID").Value),
                        Name = c.Element("Name").Value,
                        IsDefault = c.Descendants("Default").Any() ? bool.Parse(c.Element("Default").Value) : false,
                        BankAccounts = c.Elements("BankAccount").Select(s => new BankAccountModel()
                        {
                            Id = int.Parse(s.Element("ID").Value),
                            BusinessId = int.Parse(c.Element("ID").Value),
                            AccountNumber = s.Element("AccountNumber").Value,
                            BankName = s.Element("BankName").Value,
                            IBAN = s.Descendants("IBAN").Any() ? s.Element("IBAN").Value : string.Empty,
                            AccountName = s.Element("Name").Value,
                            SortCode = s.Element("SortCode").Value,
                            IsDefault = bool.Parse(s.Element("IsDefault").Value)
                        }).ToList()
                    });
                }

                return companies;
            }
        }

        public XDocument CompanyXML
        {
            get { return companyXML; }
        }
   
        public XDocument GetNewCompanyXml()
        {
            return  new XDocument(
              new XDeclaration("1.0", "utf-8", "yes"),
              new XComment(string.Format("Point {0}", DateTime.Today.ToBinary())),
              new XElement("CompanyData"));
        }

        public void Add(BusinessModel business)
        {
            // Existing defaults are cleared before the new element is added, so only the new
            // business remains default.
            if (business.IsDefault)
            {
                ChangeDefault();
            }

            XElement element = new XElement("Company",
               new XElement("ID", business.Id = ++companyID),
               new XElement("Name", business.Name),
               new XElement("Default", business.IsDefault)
               );

             companyXML.Root.Add(element);
        }

        public void Delete(BusinessModel business)
        {
            // Single throws if no Company, or more than one, has this ID. The folder is deleted
            // immediately, while the XML removal waits for SaveChanges.
            companyXML.Descendants("Company").Single(c => c.Element("ID").Value == business.Id.ToString()).Remove();
            paths.DeleteCompanyFolder(business.Id.ToString());
        }

        public void Update(BusinessModel business)
        {
            // ChangeDefault also clears this business if it was already default, and the Default
            // update below sets it back to true.
            if (business.IsDefault)
            {
                ChangeDefault();
            }

            XElement node = CompanyXML.Root
                .Elements("Company")
                .Single(c => c.Element("ID").Value == business.Id.ToString());

            UpdateElement(node, "Name", business.Name);
            UpdateElement(node, "Default", business.IsDefault);
        }

        public void AddBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            int bankAccountId = 0;

            XElement companyNode = CompanyXML.Root
                .Elements("Company")
                .Single(c => c.Element("ID").Value == bankAccount.BusinessId.ToString());

            // Takes the highest ID within this company only. Accounts 1, 4, 2 give 4, so the new
            // account gets 5. A company without accounts starts at 1.
            XElement lastBankAccount = companyNode.Descendants("BankAccount").OrderByDescending(x => Convert.ToInt32(x.Element("ID").Value)).FirstOrDefault();
            if (lastBankAccount != null)
                bankAccountId = Convert.ToInt32(lastBankAccount.Element("ID").Value);

            companyNode.Add(new XElement("BankAccount",
                    new XElement("ID", bankAccount.Id = ++bankAccountId),
                    new XElement("Name",  bankAccount.AccountName),
                    new XElement("BankName", bankAccount.BankName),
                    new XElement("SortCode", bankAccount.SortCode),
                    new XElement("AccountNumber", bankAccount.AccountNumber),
                    new XElement("IBAN", bankAccount.IBAN),
                    new XElement("IsDefault", bankAccount.IsDefault)
                    ));

            if (save) SaveChanges();
        }

        public void RemoveBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            XElement companyNode = CompanyXML.Root
                .Elements("Company")
                .Single(c => c.Element("ID").Value == bankAccount.BusinessId.ToString());

            // Removes every account in this company with the matching ID. No match is a no-op that
            // still saves when requested.
            companyNode.Descendants("BankAccount").Where(x => x.Element("ID").Value == bankAccount.Id.ToString()).Remove();

            if (save) SaveChanges();
        }

        public void UpdateBankAccount(BankAccountModel bankAccount, bool save = false)
        {
            XElement companyNode = CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == bankAccount.BusinessId.ToString());

            // A missing account skips the update but still saves if save is true. Duplicate IDs
            // make SingleOrDefault throw.
            XElement bankAccountNode = companyNode.Elements("BankAccount")
                 .Where(s => s.Element("ID").Value == bankAccount.Id.ToString()).SingleOrDefault();

            if (bankAccountNode != null)
            {
                UpdateElement(bankAccountNode, "Name", bankAccount.AccountName);
                UpdateElement(bankAccountNode, "BankName", bankAccount.BankName);
                UpdateElement(bankAccountNode, "SortCode", bankAccount.SortCode);
                UpdateElement(bankAccountNode, "AccountNumber", bankAccount.AccountNumber);
                UpdateElement(bankAccountNode, "IBAN", bankAccount.IBAN);
                UpdateElement(bankAccountNode, "IsDefault", bankAccount.IsDefault);
            }

            if (save) SaveChanges();
        }

        public void ChangeDefault() 
        {
            // Collection rereads the XML, so defaults set by earlier unsaved calls are found too.
            // Resetting item.IsDefault affects only this temporary model; the XML update is what
            // persists.
            foreach (BusinessModel item in Collection.Where(s => s.IsDefault))
            {
                item.IsDefault = false;

                XElement companyNode = CompanyXML.Root
                    .Elements("Company")
                    .Single(c => c.Element("ID").Value == item.Id.ToString());

                UpdateElement(companyNode, "Default", false);
            }
        }

        public void SaveChanges()
        {
            // Writes to the same application-path file the constructor reads.
            paths.SaveDocumentAppPath(companyXML, Properties.Settings.Default.CompanyDataFileName);
        }
    }
}
