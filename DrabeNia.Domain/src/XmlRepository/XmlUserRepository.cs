/*
 * Maps the users document to UserModel objects and back, with every edit made on the in-memory XML
 * that the base class exposes as DocumentXML. The constructor makes sure the users file exists,
 * Collection projects each User element into a model, and Add, Update and Delete change the same
 * document. Nothing reaches disk until the parameterless SaveChanges runs, so callers edit first
 * and save last. A permission flag missing from a User element reads as true, and Update writes
 * every flag back, so a user read and then updated ends up with all flags present in the file.
 */
using DrabeNia.Data.Model;
using DrabeNia.Data;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;
using DrabeNia.Shared.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// Repository for Users Model using Xml Database: Users.xml
    /// </summary>
    public class XmlUserRepository : BaseXMLUsersPath, IRepository<UserModel>
    {
        /// <summary>
        /// The base receives the paths helper, the cryptography helper, the users file name from
        /// settings and the element name "User". The existence check below goes through paths with
        /// that same settings value, so the file that is created and the file the base works on
        /// stay the same.
        /// </summary>
        public XmlUserRepository(IPaths paths, ICryptograpy cryptography)
            : base(paths, cryptography, Settings.Default.UsersFileName, "User")
        {
            // A new file starts with an empty Users root. It goes through SaveChanges, so it is
            // stored encrypted from the start and the first user gets id 1.
            if (!paths.FileExistInAppPath(Settings.Default.UsersFileName))
            {
                // The new Users root has no User children, so Collection yields an empty sequence
                // and the first Add appends directly under this root.
                var usersXml = new XDocument(
                                new XDeclaration("1.0", "utf-8", "yes"),
                                new XComment("users list"),
                                new XElement("Users")
                              );
                // This is the overload that takes a document, not the parameterless SaveChanges
                // further down. The freshly built usersXml is not yet DocumentXML, and the
                // parameterless version would save DocumentXML instead.
                SaveChanges(usersXml);
                // Forces the first read to load and decrypt the new file.
                lastWriteTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the Collection in users document. This method uses a defferred execution.
        /// </summary>
        public IEnumerable<UserModel> Collection
        {
            // Nothing is cached here, so each get returns a new query over UserXML. The Select
            // runs only when the result is enumerated. A User element without, for example,
            // CanEditInvoice reads CanEditInvoice = true, while one holding "false" reads false.
            // Add and Update write flags through XElement as "true" or "false", which
            // Boolean.Parse reads back without regard to case. A flag element holding any other
            // text makes Parse throw during enumeration.
            get
            {
                // Built on each read over the current decrypted document.
                {
                    // ID, Name, Password, FirstName, LastName and IsAdministrator are required. A
                    // missing one throws while enumerating.
                    return UserXML.Root.Elements("User")
                                       .Select(s => new UserModel
                                       {
                                           Id = Int32.Parse(s.Element("ID").Value),
                                           Name = s.Element("Name").Value,
                                           Password = s.Element("Password").Value,
                                           FirstName = s.Element("FirstName").Value,
                                           LastName = s.Element("LastName").Value,
                                           IsAdministrator = Boolean.Parse(s.Element("IsAdministrator").Value),
                                           HasAccessToProducts = s.Descendants("HasAccessToProducts").Any()
                                                                 ? Boolean.Parse(s.Element("HasAccessToProducts").Value)
                                                                 : true,
                                           HasAccesToReports = s.Descendants("HasAccesToReports").Any()
                                                               ? Boolean.Parse(s.Element("HasAccesToReports").Value)
                                                               : true,
                                           HasAccessToCateogories = s.Descendants("HasAccessToCateogories").Any()
                                                                    ? Boolean.Parse(s.Element("HasAccessToCateogories").Value)
                                                                    : true,
                                           HasAccessToCustomers = s.Descendants("HasAccessToCustomers").Any()
                                                                  ? Boolean.Parse(s.Element("HasAccessToCustomers").Value)
                                                                  : true,
                                           HasAccessToPurchases = s.Descendants("HasAccessToPurchases").Any()
                                                                  ? Boolean.Parse(s.Element("HasAccessToPurchases").Value)
                                                                  : true,
                                           HasAccessToExpenses = s.Descendants("HasAccessToExpenses").Any()
                                                                 ? Boolean.Parse(s.Element("HasAccessToExpenses").Value)
                                                                 : true,
                                           CanAddProducts = s.Descendants("CanAddProducts").Any()
                                                            ? Boolean.Parse(s.Element("CanAddProducts").Value)
                                                            : true,
                                           CanDeleteProducts = s.Descendants("CanDeleteProducts").Any()
                                                               ? Boolean.Parse(s.Element("CanDeleteProducts").Value)
                                                               : true,
                                           CanDeleteInvoices = s.Descendants("CanDeleteInvoices").Any()
                                                               ? Boolean.Parse(s.Element("CanDeleteInvoices").Value)
                                                               : true,
                                           CanEditProducts = s.Descendants("CanEditProducts").Any()
                                                             ? Boolean.Parse(s.Element("CanEditProducts").Value)
                                                             : true,
                                           CanIssueInvoice = s.Descendants("CanIssueInvoice").Any()
                                                             ? Boolean.Parse(s.Element("CanIssueInvoice").Value)
                                                             : true,
                                           CanEditInvoice = s.Descendants("CanEditInvoice").Any()
                                                            ? Boolean.Parse(s.Element("CanEditInvoice").Value)
                                                            : true,
                                           CanIssueQuotation = s.Descendants("CanIssueQuotation").Any()
                                                               ? Boolean.Parse(s.Element("CanIssueQuotation").Value)
                                                               : true,
                                           CanIssueProforma = s.Descendants("CanIssueProforma").Any()
                                                              ? Boolean.Parse(s.Element("CanIssueProforma").Value)
                                                              : true,
                                           CanIssueCreditInvoice = s.Descendants("CanIssueCreditInvoice").Any()
                                                                   ? Boolean.Parse(s.Element("CanIssueCreditInvoice").Value)
                                                                   : true,
                                           CanIssueReturnInvoice = s.Descendants("CanIssueReturnInvoice").Any()
                                                                   ? Boolean.Parse(s.Element("CanIssueReturnInvoice").Value)
                                                                   : true,
                                           CanIssuePurchaseInvoice = s.Descendants("CanIssuePurchaseInvoice").Any()
                                                                     ? Boolean.Parse(s.Element("CanIssuePurchaseInvoice").Value)
                                                                     : true,
                                           CanIssueReceipt = s.Descendants("CanIssueReceipt").Any()
                                                             ? Boolean.Parse(s.Element("CanIssueReceipt").Value)
                                                             : true,
                                           CanDeletePurchaseInvoice = s.Descendants("CanDeletePurchaseInvoice").Any()
                                                                      ? Boolean.Parse(s.Element("CanDeletePurchaseInvoice").Value)
                                                                      : true

                                       });
                }
            }
        }

        /// <summary>
        /// Collection, Add, Update and Delete all reach the document through this property, so they
        /// share one XDocument with the base class and with SaveChanges.
        /// </summary>
        public XDocument UserXML
        {
            get { return DocumentXML; }
        }

        #region Manage Users

        /// <summary>
        /// Adds the specified user to users document and set its id based on document's last user id
        /// </summary>
        /// <param name="user">The user to be added</param>
        public void Add(UserModel user)
        {
            // The id comes from the base's GetLastId and is also assigned to user.Id, so the
            // caller's model carries the id that was written. Every element name here must match
            // the name Collection reads, letter for letter, including HasAccesToReports and
            // HasAccessToCateogories. Otherwise the user reads back with that flag defaulted to
            // true. The element is only added in memory until SaveChanges.
            this.UserXML.Root.Add(
                        new XElement("User",
                            new XElement("ID", user.Id = GetLastId),
                            new XElement("Name", user.Name),
                            new XElement("Password", user.Password),
                            new XElement("FirstName", user.FirstName),
                            new XElement("LastName", user.LastName),
                            new XElement("IsAdministrator", user.IsAdministrator),
                            new XElement("HasAccessToProducts", user.HasAccessToProducts),
                            new XElement("HasAccesToReports", user.HasAccesToReports),
                            new XElement("HasAccessToCateogories", user.HasAccessToCateogories),
                            new XElement("HasAccessToCustomers", user.HasAccessToCustomers),
                            new XElement("HasAccessToPurchases", user.HasAccessToPurchases),
                            new XElement("HasAccessToExpenses", user.HasAccessToExpenses),
                            new XElement("CanAddProducts", user.CanAddProducts),
                            new XElement("CanDeleteProducts", user.CanDeleteProducts),
                            new XElement("CanDeleteInvoices", user.CanDeleteInvoices),
                            new XElement("CanEditProducts", user.CanEditProducts),
                            new XElement("CanIssueInvoice", user.CanIssueInvoice),
                            new XElement("CanEditInvoice", user.CanEditInvoice),
                            new XElement("CanIssueQuotation", user.CanIssueQuotation),
                            new XElement("CanIssueProforma", user.CanIssueProforma),
                            new XElement("CanIssueCreditInvoice", user.CanIssueCreditInvoice),
                            new XElement("CanIssueReturnInvoice", user.CanIssueReturnInvoice),
                            new XElement("CanIssuePurchaseInvoice", user.CanIssuePurchaseInvoice),
                            new XElement("CanIssueReceipt", user.CanIssueReceipt),
                            new XElement("CanDeletePurchaseInvoice", user.CanDeletePurchaseInvoice)
                    ));
        }

        /// <summary>
        /// Updates an existing user based on its id.
        /// </summary>
        /// <param name="user">The user to be updated.</param>
        public void Update(UserModel user)
        {
            // Ids are compared as text, so user.Id 12 matches an ID element holding exactly "12".
            // The query is lazy, so Any and First below each run it again over the current
            // document.
            var users = from c in UserXML.Root.Elements("User")
                        where c.Element("ID").Value == user.Id.ToString()
                        select c;

            // An unknown id leaves the document unchanged.
            if (users.Any())
            {
                // If several User elements share the id, only the first one in document order is
                // changed. The others keep their old values.
                var c = users.First();
                // SetElementValue replaces the text of the named child, or adds that child when it
                // is missing. A null value removes the child instead. A null Name, Password,
                // FirstName or LastName therefore deletes a required element, and Collection then
                // throws on that user.
                c.SetElementValue("Name", user.Name);
                c.SetElementValue("Password", user.Password);
                c.SetElementValue("FirstName", user.FirstName);
                c.SetElementValue("LastName", user.LastName);
                c.SetElementValue("IsAdministrator", user.IsAdministrator);
                // Because a missing child is added, a User element that lacked a flag gains it on
                // its first update, and from then on it reads back with the stored value instead
                // of the default true.
                c.SetElementValue("HasAccessToProducts", user.HasAccessToProducts);
                c.SetElementValue("HasAccesToReports", user.HasAccesToReports);
                c.SetElementValue("HasAccessToCateogories", user.HasAccessToCateogories);
                c.SetElementValue("HasAccessToCustomers", user.HasAccessToCustomers);
                // These fields use UpdateElement while the others use SetElementValue. Keep the
                // element names identical to the ones read in Collection.
                UpdateElement(c, "HasAccessToPurchases", user.HasAccessToPurchases);
                UpdateElement(c, "HasAccessToExpenses", user.HasAccessToExpenses);
                // Like the calls above, these write the model's current values whether or not they
                // changed. Update always rewrites the whole permission set rather than only the
                // differences.
                c.SetElementValue("CanAddProducts", user.CanAddProducts);
                c.SetElementValue("CanDeleteProducts", user.CanDeleteProducts);
                c.SetElementValue("CanDeleteInvoices", user.CanDeleteInvoices);
                c.SetElementValue("CanEditProducts", user.CanEditProducts);
                c.SetElementValue("CanIssueInvoice", user.CanIssueInvoice);
                // CanEditInvoice goes through UpdateElement like the purchase and expense flags,
                // so a change to how UpdateElement handles a missing element affects these fields
                // and not the SetElementValue ones around them.
                UpdateElement(c, "CanEditInvoice", user.CanEditInvoice);
                c.SetElementValue("CanIssueQuotation", user.CanIssueQuotation);
                c.SetElementValue("CanIssueProforma", user.CanIssueProforma);
                c.SetElementValue("CanIssueCreditInvoice", user.CanIssueCreditInvoice);
                // The last four flags all use UpdateElement. Their names must still match the ones
                // read in Collection and written in Add, or an updated value would land in an
                // element that Collection never reads.
                UpdateElement(c, "CanIssueReturnInvoice", user.CanIssueReturnInvoice);
                UpdateElement(c, "CanIssuePurchaseInvoice", user.CanIssuePurchaseInvoice);
                UpdateElement(c, "CanIssueReceipt", user.CanIssueReceipt);
                UpdateElement(c, "CanDeletePurchaseInvoice", user.CanDeletePurchaseInvoice);
            }
        }

        /// <summary>
        /// Deletes the specified user based on its user id.
        /// </summary>
        /// <param name="user">The user to be deleted</param>
        public void Delete(UserModel user)
        {
            // Single throws if the id is missing or appears more than once.
            UserXML.Descendants("User")
                .Single(c => c.Element("ID").Value == user.Id.ToString())
                .Remove();
        }

        /// <summary>
        /// Conversion to XmlDocument happens first because the crypto helper works on XmlDocument.
        /// It encrypts the "Users" element, and the result is converted back and written through
        /// paths. Changes reach disk only when this runs.
        /// </summary>
        public void SaveChanges() => SaveChanges(DocumentXML);

        #endregion Manage Users
    }
}
