/*
 * Declares the purchase detail repository contract, adding an XDocument property named
 * PurchaseItemXML.
 */
using System.Xml.Linq;
using DrabeNia.Data.Model;

namespace DrabeNia.Data.Repository
{
    public interface IPurchaseDetailRepository : IRepository<PurchaseDetailModel>
    {
        XDocument PurchaseItemXML { get;  }
    }
}
