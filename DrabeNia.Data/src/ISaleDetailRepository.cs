/*
 * Declares the sale detail repository contract, adding an XDocument property named
 * DocumentItemXML.
 */
namespace DrabeNia.Data.Repository
{
    using System.Xml.Linq;
    using DrabeNia.Data.Model;

    public interface ISaleDetailRepository : IRepository<SaleDetailModel>
    {
        XDocument DocumentItemXML { get; }
    }
}
