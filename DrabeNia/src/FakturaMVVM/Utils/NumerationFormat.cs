namespace FakturaMVVM.Utils
{
    /// <summary>
    /// Defines a document numeration format.
    /// </summary>
    public enum NumerationFormat
    {
        /// <summary>
        /// Values start at 1, so 0 is not a valid format.
        /// </summary>
        Format1 = 1,
        Format2 = 2,
        Format3 = 3
    }
}
