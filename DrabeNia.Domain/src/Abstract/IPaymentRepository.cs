/*
 * Contract for payments; PaymentXML exposes the tree whose Payment elements
 * XmlDocumentRepository.Remove deletes by matching their DocumentID text.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DrabeNia.Domain.Abstract
{
    public interface IPaymentRepository
    {
        IEnumerable<Payment> Collection { get; }
        XDocument PaymentXML { get; }
        void Add(Payment payment, bool save = false);
        void Update(Payment payment, bool save = false);
        void Remove(Payment payment, bool saveChanges = false);
        void SaveChanges();
    }
}
