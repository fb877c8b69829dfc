/*
 * Declares the purchase payment repository contract, adding an XDocument property named
 * PurchasePaymentXML.
 */
using System.Xml.Linq;
using DrabeNia.Data.Model;

namespace DrabeNia.Data.Repository
{
    public interface IPurchasePaymentRepository : IRepository<PurchasePaymentModel>
    {
        XDocument PurchasePaymentXML { get; }
    }
}
