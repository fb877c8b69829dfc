/*
 * Keeps company details and bank accounts in step with an XML file in the application folder. Load
 * or CreateNew must run first, because they fill the static document and company element that
 * SaveChanges, Save and the collection handler all write to. They also hook BankAccounts, so
 * adding or removing an account edits the XML at once. SaveChanges copies the scalar fields and
 * each account's values back into the element and then writes the file. The XML state and id
 * counters are static, so every instance shares them and the last company loaded or created is the
 * one written.
 */
using FakturaMVVM.Model.DataXML;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model
{
    public class CompanyData : BaseXML
    {
        #region Variables
        /// <summary>
        /// Set to each account's id as Load reads it, so it ends at the id of the last account;
        /// every account added later gets ++bankID.
        /// </summary>
        private static int bankID;
        /// <summary>
        /// The loaded or newly created XML document; it is static, so all instances and every call
        /// to Save share it.
        /// </summary>
        private static XDocument CompanyXml;
        /// <summary>
        /// The Company element this class reads and writes; Load or CreateNew must set it before
        /// SaveChanges or the collection handler runs.
        /// </summary>
        private static XElement company;
        private ObservableCollection<BankAccount> bankAccount;
        /// <summary>
        /// Load's parameter of the same name hides this field, so only CreateNew changes it,
        /// incrementing it from its current value.
        /// </summary>
        private static int companyID;
        #endregion

        public int ID { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Contact { get; set; }
        public string TaxNumber { get; set; }
        /// <summary>
        /// Created on first access so callers and the handler always get a collection; the same
        /// instance is kept for the object's lifetime.
        /// </summary>
        public ObservableCollection<BankAccount> BankAccounts
        {
            get
            {
                if (bankAccount == null)
                {
                    bankAccount = new ObservableCollection<BankAccount>();
                }
                return bankAccount;
            }
        }

        /// <summary>
        /// Writes the current property values into the company element. It then finds, for each
        /// account, the BankAccount element whose ID text matches and updates its fields through
        /// UpdateElement, and finally saves. Accounts are matched by id text, so an item's ID must
        /// equal the one written when it was added.
        /// </summary>
        public void SaveChanges()
        {
            
            company.SetElementValue("Name", Name);
            company.SetElementValue("Address", Address);
            company.SetElementValue("Contact", Contact);
            company.SetElementValue("TaxNumber", TaxNumber);
            foreach (BankAccount account in BankAccounts)
            {
                XElement x = company.Elements("BankAccount").Where(c => c.Element("ID").Value == account.ID.ToString()).FirstOrDefault();
                if (x.HasElements)
                {
                    UpdateElement(x, "Name", account.Name);
                    UpdateElement(x, "BankName", account.BankName);
                    UpdateElement(x, "SortCode", account.SortCode);
                    UpdateElement(x, "AccountNumber", account.AccountNumber);
                    UpdateElement(x, "IBAN", account.IBAN);
                    UpdateElement(x, "IsDefault", account.IsDefault);
                }
            }
            // Save writes the whole static document, so account additions and removals already
            // made by the collection handler are persisted here as well.
            Save();
        }

        /// <summary>
        /// Returns false when the file is missing or no Company element has the requested ID;
        /// otherwise it fills the properties and accounts and starts tracking collection changes.
        /// The default of 0 selects the company whose ID text is "0", and Load(2) matches only an
        /// ID of "2".
        /// </summary>
        public bool Load(int companyID = 0)
        {
            if (!System.IO.File.Exists(System.IO.Path.Combine(Configuration.AppPath, FakturaMVVM.Properties.Settings.Default.CompanyDataFileName)))
            {
                return false;
            }
            CompanyXml = XDocument.Load(System.IO.Path.Combine(Configuration.AppPath, FakturaMVVM.Properties.Settings.Default.CompanyDataFileName));
            // Files without a Version element get one inserted as the root's first child and are
            // saved at once, before the company lookup.
            if (!CompanyXml.Root.Elements("Version").Any())
            {
                XElement el = new XElement("Version", VersionCheck.GetVersion);
                CompanyXml.Root.AddFirst(el);
                Save();
            }

                var companies = from c in CompanyXml.Root.Elements("Company")
                where c.Element("ID").Value == companyID.ToString()
                select c;
            if (companies.Any())
            {
                company = companies.First();

                companyID = ID = int.Parse(company.Element("ID").Value);
                Name = company.Element("Name").Value.ToString();
                // Address, Contact and TaxNumber are optional; Descendants checks anywhere below
                // the company, and a missing element yields an empty string.
                Address = company.Descendants("Address").Any() ? company.Element("Address").Value.ToString() : string.Empty;
                Contact = company.Descendants("Contact").Any() ? company.Element("Contact").Value.ToString() : string.Empty;
                TaxNumber = company.Descendants("TaxNumber").Any() ? company.Element("TaxNumber").Value.ToString() : string.Empty;
                // The projection is lazy, so both Any and foreach run it and each run sets bankID.
                // A missing required child element throws NullReferenceException, and a
                // non-numeric ID or a non-boolean IsDefault throws FormatException.
                var accounts = company.Elements("BankAccount").Select(account => new BankAccount
                {
                    ID = bankID = int.Parse(account.Element("ID").Value),
                    Name = account.Element("Name").Value,
                    BankName = account.Element("BankName").Value,
                    SortCode = account.Element("SortCode").Value,
                    AccountNumber = account.Element("AccountNumber").Value,
                    IBAN = account.Descendants("IBAN").Any() ? account.Element("IBAN").Value : string.Empty,
                    IsDefault = bool.Parse(account.Element("IsDefault").Value),
                });
                if (accounts.Any())
                {
                    foreach (var item in accounts)
                    {
                        BankAccounts.Add(item);
                    }
                }
                // The handler is attached only after the loaded accounts are added, so loading
                // does not raise Add events that would write those accounts into the XML a second
                // time.
                BankAccounts.CollectionChanged += new NotifyCollectionChangedEventHandler(BankAccounts_CollectionChanged);
                return true;
            }
            else return false;

        }

        /// <summary>
        /// Mirrors collection edits into the static company element without saving. Each added
        /// account gets ID ++bankID, which is also written back to the item; after loading accounts
        /// 1 and 3, the next one gets 4. Remove handles only the first old item and deletes every
        /// BankAccount element with its id. Other actions such as Replace or Reset are ignored.
        /// </summary>
        private static void BankAccounts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (BankAccount item in e.NewItems)
                {
                    company.Add(new XElement("BankAccount",
                    new XElement("ID", item.ID = ++bankID),
                    new XElement("Name", item.Name),
                    new XElement("BankName", item.BankName),
                    new XElement("SortCode", item.SortCode),
                    new XElement("AccountNumber", item.AccountNumber),
                    new XElement("IBAN", item.IBAN),
                    new XElement("IsDefault", item.IsDefault)));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                BankAccount account = e.OldItems[0] as BankAccount;
                company.Descendants("BankAccount").Where(x => x.Element("ID").Value == account.ID.ToString()).Remove();
            }
        }

        /// <summary>
        /// Acts only when no data file exists. It builds a document with a declaration, a comment,
        /// a CompanyData root and a Version element, then adds a sample company whose id is
        /// ++companyID (1 on first use, since the static starts at 0). It saves the file and starts
        /// tracking account changes. If the file already exists, nothing happens.
        /// </summary>
        public void CreateNew()
        {
            if (!System.IO.File.Exists(System.IO.Path.Combine(Configuration.AppPath, FakturaMVVM.Properties.Settings.Default.CompanyDataFileName)))
            {
                CompanyXml = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                 new XComment("Companies"), new XElement("CompanyData",
                 new XElement("Version", VersionCheck.GetVersion)));
                Name = "Sample Company";
                Address = @"Address lines";
                Contact = @"Contact lines";
                TaxNumber = "";

                company = new XElement("Company",
                    new XElement("ID", ID = ++companyID),
                    new XElement("Name", Name),
                    new XElement("Address", Address),
                    new XElement("Contact", Contact),
                    new XElement("TaxNumber", TaxNumber));
                CompanyXml.Root.Add(company);
                Save();
                BankAccounts.CollectionChanged += new NotifyCollectionChangedEventHandler(BankAccounts_CollectionChanged);
            }
        }

        /// <summary>
        /// Overwrites the data file with the static document; it throws NullReferenceException if
        /// neither Load nor CreateNew has created that document.
        /// </summary>
        public void Save()
        {
            CompanyXml.Save(System.IO.Path.Combine(Configuration.AppPath, FakturaMVVM.Properties.Settings.Default.CompanyDataFileName));
        }
    }

}
