/*
 * Declares exporting an invoice address, given an untyped owner object.
 */
namespace DrabeNia.ImportExport
{
    public interface IExport
    {
        void ExportInvoiceAddress(object owner);
    }
}
