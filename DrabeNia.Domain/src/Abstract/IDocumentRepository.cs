/*
 * Contract for documents, implemented here by XmlDocumentRepository; every mutator takes an
 * optional saveChanges flag that defaults to false.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface IDocumentRepository
    {
        IEnumerable<Document> Collection { get; }
        void Add(Document document, bool saveChanges = false);
        void Update(Domain.Entities.Document document, bool saveChanges = false);
        void Remove(Domain.Entities.Document document, bool saveChanges = false);
        void SaveChanges();
    }
}
