using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Domain.Entities;
using DrabeNia.Domain.Abstract;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Domain.Properties;

namespace DrabeNia.Domain.Concrete
{
    /// <summary>
    /// Repozytorium danych firmy
    /// </summary>
    public class XmlCompanyRepository : BaseXML, ICompanyRepository
    {
        /// <summary>
        /// Konstruktor repozytorium danych firmy
        /// </summary>
        /// <param name="paths"></param>
        public XmlCompanyRepository(IPaths paths)
            : base(paths, DrabeNia.Domain.Properties.Settings.Default.CompanyDataFileName)
        {
            // Kept because Remove uses it to delete the company folder after the XML entry goes.
            this.paths = paths;
            // A missing file is created with an empty CompanyData root and saved first, so the
            // load below always finds a file.
            if (!paths.FileExistInAppPath(DrabeNia.Domain.Properties.Settings.Default.CompanyDataFileName))
            {
                companyXML = GetNewCompanyXml();
                SaveChanges();
            }
            // Reloaded even after creating the file, so the in-memory document matches what was
            // saved.
            companyXML = paths.LoadXDocumentAppPatch(Settings.Default.CompanyDataFileName);
            // Takes the ID of the last Company element in document order, not the highest; with no
            // companies the counter stays 0 and the first added company gets ID 1.
            string lastID = companyXML.Root.Elements("Company").Select(s => s.Element("ID").Value).LastOrDefault();
            if (lastID != null) this.companyID = int.Parse(lastID);
        }

        #region Private Members

        /// <summary>
        /// Last issued company ID; Add pre-increments it, so IDs go 1, 2, 3 for a new file.
        /// </summary>
        private int companyID;

        // Lista firm
        private IEnumerable<Business> companies;

        // Dokument XML z danymi o firmach
        private XDocument companyXML;

        #endregion

        #region ICompanyRepository Members

        #region Properties

        /// <summary>
        /// Lazy LINQ query created once; each enumeration re-reads the current XML and builds new
        /// Business objects, so edits to those objects never reach the XML.
        /// </summary>
        public IEnumerable<Business> Collection
        {
            get
            {
                if (companies == null)
                {
                    // A missing Default element reads as false and a missing IBAN as empty; every
                    // other child element is required, and int.Parse or bool.Parse throws on bad
                    // text.
                    companies = CompanyXML.Root.Elements("Company").Select(
                        c => new Business
                        {
                            ID = int.Parse(c.Element("ID").Value),
                            Name = c.Element("Name").Value,
                            IsDefault = c.Descendants("Default").Any() ? bool.Parse(c.Element("Default").Value) : false,
                            BankAccounts = c.Elements("BankAccount").Select(
                            s => new BankAccount
                            {
                                ID = int.Parse(s.Element("ID").Value),
                                CompanyID = int.Parse(c.Element("ID").Value),
                                AccountNumber = s.Element("AccountNumber").Value,
                                BankName = s.Element("BankName").Value,
                                IBAN = s.Descendants("IBAN").Any() ? s.Element("IBAN").Value : string.Empty,
                                Name = s.Element("Name").Value,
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

        #endregion

        #region Methods

        /// <summary>
        /// Create new XDocument with header
        /// </summary>
        /// <returns></returns>
        public XDocument GetNewCompanyXml()
        {
            // The comment holds today's date as DateTime.ToBinary, for example a value of type
            // long, not a readable date.
            return new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XComment(string.Format("Point {0}", DateTime.Today.ToBinary())),
                new XElement("CompanyData"));
        }

        /// <summary>
        /// Add new Business and save changes if set true
        /// </summary>
        /// <param name="business">Business</param>
        /// <param name="save">true -  saving change</param>
        public void Add(Business business, bool save = false)
        {
            // Clearing any current default before adding keeps at most one company marked as
            // default.
            if (business.IsDefault)
            {
                ChangeDefault();
            }

            // business.ID is written back to the caller's object as part of building the element.
            var data = new XElement("Company",
                                new XElement("ID", business.ID = ++companyID),
                                new XElement("Name", business.Name),
                                new XElement("Default", business.IsDefault)
                                );
            // Changes stay in memory until SaveChanges, which runs only when save is true.
            companyXML.Root.Add(data);
            if (save) SaveChanges();
        }

        /// <summary>
        /// Remove Business and save changes if set true
        /// </summary>
        /// <param name="business">Business to remove</param>
        /// <param name="save">true -  save changes</param>
        public void Remove(Business business, bool save = false)
        {
            // Single throws when no company or more than one company has this ID.
            companyXML.Descendants("Company").Single(c => c.Element("ID").Value == business.ID.ToString()).Remove();
            if (save)
                SaveChanges();
            // The company folder is deleted even when save is false, so the file can still list a
            // company whose folder is gone.
            paths.DeleteCompanyFolder(business.ID.ToString());
        }

        /// <summary>
        /// Update Business in Repository and save changes if set true
        /// </summary>
        /// <param name="business">business to update - give paramester with new values and with set ID</param>
        /// <param name="save">true - save changes</param>
        public void Update(Business business, bool save = false)
        {
            // Single throws if the ID is absent; UpdateElement comes from BaseXML.
            XElement element = this.CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == business.ID.ToString());
            UpdateElement(element, "Name", business.Name);
            UpdateElement(element, "Default", business.IsDefault);
            if (save) SaveChanges();
        }

        /// <summary>
        /// Add new BankAccount and save changes if set true
        /// </summary>
        /// <param name="bankAccount">new BankAccount</param>
        /// <param name="save">true - save changes</param>
        public void AddBankAccount(BankAccount bankAccount, bool save = false)
        {
            // Bank account IDs count per company, so two companies can each have account 1.
            int idA = 0;
            XElement company = this.CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == bankAccount.CompanyID.ToString());
            // Takes the highest numeric ID, so for accounts 1, 3 and 2 the next one gets 4; with
            // none it gets 1.
            XElement lastBankAccount = company.Descendants("BankAccount").OrderByDescending(x => int.Parse(x.Element("ID").Value)).FirstOrDefault();
            if (lastBankAccount != null) idA = Convert.ToInt32(lastBankAccount.Element("ID").Value);

            // IBAN is always written here, even when empty, so older records are the only ones
            // without it.
            company.Add(new XElement("BankAccount",
                                    new XElement("ID", bankAccount.ID = ++idA),
                                    new XElement("Name", bankAccount.Name),
                                    new XElement("BankName", bankAccount.BankName),
                                    new XElement("SortCode", bankAccount.SortCode),
                                    new XElement("AccountNumber", bankAccount.AccountNumber),
                                    new XElement("IBAN", bankAccount.IBAN),
                                    new XElement("IsDefault", bankAccount.IsDefault)
                                    ));
            if (save) SaveChanges();
        }

        /// <summary>
        /// Remove BankAccount anc save changes if set true
        /// </summary>
        /// <param name="bankAccount">BankAccount to delete</param>
        /// <param name="save">true - save changes</param>
        public void RemoveBankAccount(BankAccount bankAccount, bool save = false)
        {
            // Single throws if the company is missing; a missing account is skipped without error.
            XElement company = this.CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == bankAccount.CompanyID.ToString());
            company.Descendants("BankAccount").Where(x => x.Element("ID").Value == bankAccount.ID.ToString()).Remove();
            if (save) SaveChanges();
        }

        /// <summary>
        /// Update BankAccount in Repository and save changes if set true
        /// </summary>
        /// <param name="bankAccount">BanAccount to update - give paramester with new values and with set ID</param>
        /// <param name="save">true - save changes</param>
        public void UpdateBankAccount(BankAccount bankAccount, bool save = false)
        {
            // An unknown company throws, but an unknown account ID is ignored and only the save
            // happens.
            XElement company = this.CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == bankAccount.CompanyID.ToString());
            XElement account = company.Elements("BankAccount").Where(s => s.Element("ID").Value == bankAccount.ID.ToString()).SingleOrDefault();
            if (account != null)
            {
                UpdateElement(account, "Name", bankAccount.Name);
                UpdateElement(account, "BankName", bankAccount.BankName);
                UpdateElement(account, "SortCode", bankAccount.SortCode);
                UpdateElement(account, "AccountNumber", bankAccount.AccountNumber);
                UpdateElement(account, "IBAN", bankAccount.IBAN);
                UpdateElement(account, "IsDefault", bankAccount.IsDefault);
            }
            if (save) SaveChanges();
        }

        /// <summary>
        /// Checks every Business, sets true only one Business as a Default and fixes xml
        /// </summary>
        public void ChangeDefault()
        {
            // Each match is cleared through Update, which writes Default = false back to the XML;
            // Update is called without saving.
            var d = Collection.Where(s => s.IsDefault);
            foreach (var item in d)
            {
                item.IsDefault = false;
                Update(item);
            }
        }

        /// <summary>
        /// Save Company.xml to file
        /// </summary>
        public void SaveChanges()
        {
            // Writes to the application path, not the company path used by the document item file.
            paths.SaveDocumentAppPath(companyXML, DrabeNia.Domain.Properties.Settings.Default.CompanyDataFileName);
        }
        #endregion

        #endregion
    }
}
