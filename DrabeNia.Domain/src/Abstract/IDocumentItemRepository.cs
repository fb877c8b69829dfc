/*
 * Contract for document items; Add and Update take no save flag, and the XML tree is exposed so
 * other code, such as document removal, edits it directly.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DrabeNia.Domain.Abstract
{
    public interface IDocumentItemRepository
    {
        IEnumerable<DocumentItem> Collection { get; }
        XDocument DocumentItemXML { get; }

        void Add(DocumentItem item);
        void Remove(DocumentItem item, bool saveChanges = false);
        void Update(DocumentItem item);
        void SaveChanges();
    }
}
