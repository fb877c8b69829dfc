/*
 * Declares the sale payment repository contract, adding an XDocument property named PaymentXML.
 */
using DrabeNia.Data.Model;
using System.Xml.Linq;

namespace DrabeNia.Data.Repository
{
    public interface ISalePaymentRepository : IRepository<SalePaymentModel>
    {
        XDocument PaymentXML { get; }
    }
}
