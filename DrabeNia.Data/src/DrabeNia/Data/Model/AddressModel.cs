namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A document's address, keyed by DocumentId and TypeId (see AddressType).
    /// </summary>
    public class AddressModel
    {
        public int TypeId { get; set; }
        public int? DocumentId { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }
    }
}
