/*
 * Keeps company records and their bank accounts in one XML document stored under the application
 * path, shows them as Business objects through a deferred LINQ query, and edits the document in
 * place. The loading constructor creates the file if needed, runs CheckVersion, then reads the
 * last company ID, which Add increments to issue new IDs. Each edit finds its Company element by
 * comparing the ID element's text with the object's ID. Edits write to disk only when save is
 * true, so several can be batched before one SaveChanges call. Bank account IDs are numbered per
 * company, apart from company IDs.
 */
using FakturaMVVM.Interfaces;
using FakturaMVVM.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace FakturaMVVM.Model.DataXML
{
    public class CompaniesXML : BaseXML
    {
        /// <summary>
        /// Lazy deferred query over the company XML; missing optional elements fall back to empty
        /// strings or false, but each bank account needs every element except IBAN.
        /// </summary>
        private IEnumerable<Business> collection;
        /// <summary>
        /// Only the query is cached, not its results, so each enumeration reads the document as it
        /// is at that moment and Add or Remove changes appear without resetting the field. Each
        /// enumeration also builds new Business objects, so changing one leaves the XML as it is
        /// until Update is called with it.
        /// </summary>
        public IEnumerable<Business> Collection
        {
            get
            {
                if (collection == null)
                {
                    // Only direct Company children of the root are read. ID and Name must be
                    // present and ID must parse as an integer, or the enumeration throws.
                    collection = from c in CompanyXML.Root.Elements("Company")
                                 select new Business
                                 {
                                     ID = int.Parse(c.Element("ID").Value),
                                     Name = c.Element("Name").Value,
                                     Address = c.Descendants("Address").Any() ? c.Element("Address").Value : string.Empty,
                                     Contact = c.Descendants("Contact").Any() ? c.Element("Contact").Value : string.Empty,
                                     TaxNumber = c.Descendants("TaxNumber").Any() ? c.Element("TaxNumber").Value : string.Empty,
                                     IsDefault = c.Descendants("Default").Any() ? bool.Parse(c.Element("Default").Value) : false,
                                     BankAccounts = (from s in c.Elements("BankAccount")
                                                     select new BankAccount
                                                     {
                                                         ID = int.Parse(s.Element("ID").Value),
                                                         CompanyID = int.Parse(c.Element("ID").Value),
                                                         AccountNumber = s.Element("AccountNumber").Value,
                                                         BankName = s.Element("BankName").Value,
                                                         IBAN = s.Descendants("IBAN").Any() ? s.Element("IBAN").Value : string.Empty,
                                                         Name = s.Element("Name").Value,
                                                         SortCode = s.Element("SortCode").Value,
                                                         IsDefault = bool.Parse(s.Element("IsDefault").Value)
                                                     })
                                 };
                }
                return collection;
            }
        }

        /// <summary>
        /// Last company ID issued; Add increments it before use.
        /// </summary>
        private int companyID;

        /// <summary>
        /// Set only by the file-loading constructor; SaveChanges builds its own path from the
        /// settings and does not read this field.
        /// </summary>
        private string path;

        private XDocument companyXML;
        public XDocument CompanyXML
        {
            get
            {
                return companyXML;
            }
        }

        /// <summary>
        /// Loads the company file from the application path, creating it first when it is missing,
        /// then updates the version comment before reading the last ID.
        /// </summary>
        public CompaniesXML()
        {
            path = System.IO.Path.Combine(Configuration.AppPath, Settings.Default.CompanyDataFileName);

            if (!File.Exists(path))
            {
                // A fresh document is saved before the load below, so that load always reads from
                // disk.
                companyXML = GetNewCompanyXml(); 
                CompanyXML.Save(path);
            }

            companyXML = XDocument.Load(path);
            // CheckVersion runs before the last ID is read and may save the file again.
            CheckVersion();
            // Takes the last Company element in document order, not the largest ID; the two agree
            // while companies are appended by Add. With no companies the result is null, companyID
            // stays 0, and the first Add issues ID 1.
            var lastID = companyXML.Root.Elements("Company").Select(s => s.Element("ID").Value).LastOrDefault();
            if (lastID != null)
                companyID = int.Parse(lastID);
        }

        /// <summary>
        /// Wraps a given document without loading or writing any file and without reading the last
        /// ID, so IDs begin at 1 on Add.
        /// </summary>
        public CompaniesXML(XDocument companyXml)
        {
            // SaveChanges still writes to the application's company file, not to wherever this
            // document came from.
            this.companyXML = companyXml;
        }

        /// <summary>
        /// Holds the declaration, a comment with today's date as a DateTime.ToBinary value, a
        /// version comment whose text CheckVersion later reads after "Version ", and the empty
        /// CompanyData root.
        /// </summary>
        public static XDocument GetNewCompanyXml()
        {
            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment(string.Format("Point {0}", DateTime.Today.ToBinary())),
                    new XComment("Version " + VersionCheck.GetVersion),
                    new XElement("CompanyData"));
        }

        /// <summary>
        /// Clears the default flag on each current default company so that a newly added default
        /// stays the only one.
        /// </summary>
        public void ChangeDefault()
        {
            // Update writes Default as false into the XML for each match, but nothing is saved
            // here; the caller's save flag decides when this reaches disk.
            var companies = Collection.Where(s => s.IsDefault);

            foreach (var company in companies)
            {
                company.IsDefault = false;
                Update(company);
            }
        }

        public void Add(Business business, bool save = false)
        {
            // This must come before the new node is added, or the new company would be cleared as
            // well.
            if (business.IsDefault)
                ChangeDefault();

            // The new ID is assigned to the business object inside this expression, so callers see
            // it after Add returns; for example, with companyID at 4 the company gets 5. Only
            // company fields are written; accounts are added later through AddBankAccount, which
            // needs this ID as CompanyID.
            var node = new XElement("Company",
                        new XElement("ID", business.ID = ++companyID),
                        new XElement("Name", business.Name),
                        new XElement("Address", business.Address),
                        new XElement("Contact", business.Contact),
                        new XElement("TaxNumber", business.TaxNumber),
                        new XElement("Default", business.IsDefault)
                        );

            // Appending as the last child keeps the constructor's last-element read returning the
            // newest ID.
            companyXML.Root.Add(node);

            if (save)
                this.SaveChanges();
        }

        public void Remove(Business business, bool save = false)
        {
            // Single throws unless exactly one company has this ID. Removing the element also
            // removes every bank account nested inside it.
            companyXML.Descendants("Company").Single(c => c.Element("ID").Value == business.ID.ToString()).Remove();

            if (save)
                this.SaveChanges();
        }

        public void Update(Business business, bool save = false)
        {
            // Single throws unless exactly one company matches. Only company fields are rewritten;
            // bank account elements stay as they are.
            var item = CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == business.ID.ToString());
            UpdateElement(item, "Name", business.Name);
            UpdateElement(item, "Address", business.Address);
            UpdateElement(item, "Contact", business.Contact);
            UpdateElement(item, "TaxNumber", business.TaxNumber);
            UpdateElement(item, "Default", business.IsDefault);

            if (save)
                this.SaveChanges();
        }

        public void AddBankAccount(BankAccount bankAccount, bool save = false)
        {
            // Starting at 0 gives a company with no accounts the account ID 1; with accounts 3, 9
            // and 10 the new account gets 11.
            int newID = 0;

            // Single throws unless exactly one company has this CompanyID.
            var parent = CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == bankAccount.CompanyID.ToString());

            // The highest existing ID is found by numeric order, so "10" sorts above "9".
            var lastID = (from x in parent.Descendants("BankAccount")
                          orderby int.Parse(x.Element("ID").Value) descending
                          select x).FirstOrDefault();

            if (lastID != null)
                newID = Convert.ToInt32(lastID.Element("ID").Value);

            // IBAN is always written, even when empty, although the reader treats it as optional.
            parent.Add(new XElement("BankAccount",
                        new XElement("ID", bankAccount.ID = ++newID),
                        new XElement("Name", bankAccount.Name),
                        new XElement("BankName", bankAccount.BankName),
                        new XElement("SortCode", bankAccount.SortCode),
                        new XElement("AccountNumber", bankAccount.AccountNumber),
                        new XElement("IBAN", bankAccount.IBAN),
                        new XElement("IsDefault", bankAccount.IsDefault)
                        ));

            if (save)
                this.SaveChanges();
        }

        /// <summary>
        /// Removes every account with this ID under the matching company; finding none is not an
        /// error, unlike the company lookup, which throws unless exactly one company matches.
        /// </summary>
        public void RemoveBankAccount(BankAccount bankAccount, bool save = false)
        {
            (from b in
                 CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == bankAccount.CompanyID.ToString()).Descendants("BankAccount")
             where b.Element("ID").Value == bankAccount.ID.ToString()
             select b).Remove();

            if (save)
                this.SaveChanges();
        }

        public void UpdateBankAccount(BankAccount bankAccount, bool save = false)
        {
            var parent = CompanyXML.Root.Elements("Company").Single(c => c.Element("ID").Value == bankAccount.CompanyID.ToString());
            // SingleOrDefault lets a missing account be skipped without error, but it throws if
            // two accounts share the ID.
            var item = (from s in parent.Elements("BankAccount")
                        where s.Element("ID").Value == bankAccount.ID.ToString()
                        select s).SingleOrDefault();

            if (item != null)
            {
                UpdateElement(item, "Name", bankAccount.Name);
                UpdateElement(item, "BankName", bankAccount.BankName);
                UpdateElement(item, "SortCode", bankAccount.SortCode);
                UpdateElement(item, "AccountNumber", bankAccount.AccountNumber);
                UpdateElement(item, "IBAN", bankAccount.IBAN);
                UpdateElement(item, "IsDefault", bankAccount.IsDefault);
            }

            if (save)
                this.SaveChanges();
        }

        /// <summary>
        /// The version comment is rewritten, and the file saved, only when the stored version is
        /// lower than the current one in ordinal string comparison.
        /// </summary>
        public void CheckVersion()
        {
            // Looks at every comment in the document, including those inside the root, and takes
            // the first whose text starts with "Version".
            var prodComment = (from s in companyXML.DescendantNodes().OfType<XComment>()
                               where s.Value.StartsWith("Version")
                               select s).FirstOrDefault();

            if (prodComment != null)
            {
                // Substring(8) skips "Version " with its space.
                if (prodComment.Value.Substring(8).CompareTo(VersionCheck.GetVersion) < 0)
                {
                    prodComment.Value = string.Format("Version {0}", VersionCheck.GetVersion);
                    // Because of this save, merely loading a file written by an older version
                    // rewrites it on disk.
                    this.SaveChanges();
                }
            }
            else
            {
                // A file without a version comment gets one as the first node inside the root.
                this.companyXML.Root.AddFirst(new XComment("Version " + VersionCheck.GetVersion));
                this.SaveChanges();
            }
        }

        public void SaveChanges()
        {
            // The path is rebuilt from the settings, so a document wrapped by the XDocument
            // constructor is also written to the application's company file.
            this.CompanyXML.Save(Path.Combine(Configuration.AppPath, Settings.Default.CompanyDataFileName));
        }
    };
}
