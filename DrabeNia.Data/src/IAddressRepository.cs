/*
 * Declares the address repository contract, adding an XDocument property named AddressXML.
 */
using DrabeNia.Data.Model;
using System.Xml.Linq;

namespace DrabeNia.Data.Repository
{
    public interface IAddressRepository : IRepository<AddressModel>
    {
        XDocument AddressXML { get; }
    }
}
