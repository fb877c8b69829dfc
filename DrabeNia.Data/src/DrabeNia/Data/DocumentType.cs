namespace DrabeNia.Data
{
    /// <summary>
    /// The TypeID stored with each sale (1-5, 7) and purchase (6).
    /// </summary>
    public enum DocumentType
    {
        Undefined = 0,
        Invoice = 1,
        CreditInvoice = 2,
        Proforma = 3,
        Quotation = 4,
        ReturnInvoice = 5,
        Purchase = 6,
        Receipt = 7
    }
}
