/// <summary>
/// Document kinds numbered 1 to 5, with Undefined as zero, the enum's default value.
/// </summary>
public enum DocumentType
{
    Invoice = 1,
    CreditInvoice = 2,
    Proforma = 3,
    Quote = 4,
    ReturnInvoice = 5,
    Undefined = 0
}
