/*
 * Keeps the user list in an XML file at Configuration.AppPath joined with the configured users
 * file name, held as one static XDocument that every instance shares. The constructor either
 * creates and saves an empty list or loads the file through Helper.CSCrypto.Decrypt. Add, Update
 * and Remove edit the document in memory and write it out only when their flag is set or
 * SaveChanges is called. Collection reads User objects from that same document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class UsersXML
    {
        private static string path = System.IO.Path.Combine(Configuration.AppPath, FakturaMVVM.Properties.Settings.Default.UsersFileName);
        /// <summary>
        /// Last ID handed out, read from the last User element at load and incremented by Add;
        /// being static, it outlives instances and keeps its old value when the loaded file has no
        /// users.
        /// </summary>
        private static int lastId;

        private IEnumerable<User> collection;
        public IEnumerable<User> Collection
        {
            get
            {
                // The cached query is deferred, so each enumeration walks the current XML again
                // and builds new User objects; int.Parse and bool.Parse throw on malformed text,
                // and a missing child element throws when its Value is read.
                if (collection == null)
                {
                    collection = UserXML.Root.Elements("User").Select(s => new User
                    {
                        ID = int.Parse(s.Element("ID").Value),
                        Name = s.Element("Name").Value,
                        Password = s.Element("Password").Value,
                        FirstName = s.Element("FirstName").Value,
                        LastName = s.Element("LastName").Value,
                        IsAdministrator = bool.Parse(s.Element("IsAdministrator").Value)

                    });
                }
                return collection;
            }
        }


        private static XDocument usersXml;
        public XDocument UserXML
        {
            get { return usersXml; }
        }


        public UsersXML()
        {
            if (!System.IO.File.Exists(path))
            {
                usersXml = new XDocument(
                  new XDeclaration("1.0", "utf-8", "yes"), 
                  new XComment("users list"),
                  new XElement("Users"));

                // Writes the empty list out at once so the file exists on the next start.
                SaveChanges();
                return;
            }

            var xmlDoc = new System.Xml.XmlDocument { PreserveWhitespace = true };

            xmlDoc.Load(path);

            Helper.CSCrypto.Decrypt(xmlDoc);

            usersXml = xmlDoc.ToXDocument();

            // Takes the last ID in document order, not the largest: for IDs 1, 5, 3 the next user
            // gets 4.
            var id = usersXml.Root.Elements("User").Select(s=> s.Element("ID").Value).LastOrDefault();

            if (id != null)
            {
                lastId = int.Parse(id);
            }
           
        }

        public void Add(User user, bool save = false)
        {
            // The assignment inside the element both advances lastId and writes the new ID back
            // onto the caller's User, so the first user of an empty file gets ID 1.
            UserXML.Root.Add(new XElement("User",
                new XElement("ID", user.ID = ++lastId),
                new XElement("Name", user.Name),
                new XElement("Password", user.Password),
                new XElement("FirstName", user.FirstName),
                new XElement("LastName", user.LastName),
                new XElement("IsAdministrator", user.IsAdministrator)
   
                ));


            if (save)
            {
                SaveChanges();
            }

        }



        public IEnumerable<User> Load(int Id)
        {
            return Collection.Where(s => s.ID == Id);
        }

        public void Update(User user, bool save = false)
        {
            // IDs are compared as text; when nothing matches, the call changes nothing but still
            // saves if asked.
            var edit = UserXML.Root.Elements("User").Where(c => c.Element("ID").Value == user.ID.ToString());
            if (edit.Any())
            {
                var elem = edit.First();

                elem.SetElementValue("Name", user.Name);
                elem.SetElementValue("Password", user.Password);
                elem.SetElementValue("FirstName", user.FirstName);
                elem.SetElementValue("LastName", user.LastName);
                elem.SetElementValue("IsAdministrator", user.IsAdministrator);

            }
          
            if (save)
            {
                SaveChanges();
            }
        }

        public void Remove(User user, bool saveChanges = false)
        {
            // Single throws when no User element or more than one carries this ID, and Descendants
            // also reaches User elements nested below the root.
            var item = UserXML.Descendants("User").Single(c => 
                 c.Element("ID").Value == user.ID.ToString());
            item.Remove();
            if (saveChanges)
            {
                SaveChanges();
            }
        }


        public void SaveChanges()
        {
            // The document is converted, passed to Helper.CSCrypto.Encrypt with "Users", converted
            // back and written to path, the reverse of the load in the constructor.
            var xmlDoc = usersXml.ToXmlDocument();

            Helper.CSCrypto.Encrypt(xmlDoc, "Users");

            xmlDoc.ToXDocument().Save(path);
        }
    }
}
