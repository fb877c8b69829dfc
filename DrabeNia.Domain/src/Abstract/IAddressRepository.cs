/*
 * Contract for address storage: the address list, an XML tree exposed for direct editing, changes
 * with optional save flags, Load by integer Id, and SaveChanges.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DrabeNia.Domain.Abstract
{
    public interface IAddressRepository
    {
        IEnumerable<Address> Collection { get; }
        XDocument AddressXML { get; }

        void Add(Address address, bool save = false);
        IEnumerable<Address> Load(int Id);
        void Update(Address address, bool save = false);
        void Remove(Address address, bool saveChanges = false);
        void SaveChanges();
    }
}
