namespace DrabeNia.Modules.Settings.DocumentText
{
    /// <summary>
    /// The labels printed on an invoice, with its own title, number, date and purchase order.
    /// </summary>
    public interface IInvoiceText : ITextOnDocument
    {
        void SaveDocumentText();
    }

    /// <summary>
    /// The labels printed on a quotation.
    /// </summary>
    public interface IQuotationText : ITextOnDocument
    {
        void SaveDocumentText();
    }

    /// <summary>
    /// The labels printed on a proforma.
    /// </summary>
    public interface IProformaText : ITextOnDocument
    {
        void SaveDocumentText();
    }

    /// <summary>
    /// The labels printed on a credit invoice.
    /// </summary>
    public interface ICreditInvoiceText : ITextOnDocument
    {
        void SaveDocumentText();
    }

    /// <summary>
    /// The labels printed on a receipt.
    /// </summary>
    public interface IReceiptText : ITextOnDocument
    {
        void SaveDocumentText();
    }
}
