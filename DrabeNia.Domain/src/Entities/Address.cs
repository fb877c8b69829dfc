using System;

namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Informacje pomocniczne do faktur
    /// </summary>
    public class Address
    {
        /// <summary>
        /// Only the shape is shown here; ID, TypeID and DocumentID are plain integers with no link
        /// enforced to the Type property.
        /// </summary>
        public int ID { get; set; }
        public int TypeID { get; set; }
        public int DocumentID { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }

        /// <summary>
        /// Typ danych do faktury
        /// </summary>
        public AddressType Type { get; set; }
    }
}
