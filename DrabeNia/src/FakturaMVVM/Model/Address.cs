/*
 * Plain data record for an address entry, linked by id to its address type and to the document
 * that owns it.
 */
namespace FakturaMVVM.Model
{
    public class Address
    {
        public int ID { get; set; }
        public int TypeID { get; set; }
        public int DocumentID { get; set; }

        public string Name { get; set; }
        public string Data { get; set; }
        public AddressType Type { get; set; }
    }
}
