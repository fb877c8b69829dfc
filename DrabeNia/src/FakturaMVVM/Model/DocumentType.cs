namespace FakturaMVVM.Model
{
    /// <summary>
    /// Types of documents that can be created.
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        /// There is no value 2; Undefined is 0, the default of an unset field.
        /// </summary>
        Invoice = 1,
        Proforma = 3,
        Quote = 4,
        Undefined = 0
    }
}
