/*
 * Turns WPF FlowDocuments into output. It lists printers and the default printer's paper size,
 * paginates into a FixedDocumentSequence, prints a given number of copies, and saves PDFs either
 * by dialog or to a path. Close is a separate call.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Drawing.Printing;

namespace DrabeNia.Print
{
    public interface IPrintService
    {
        List<string> Printers { get; }
        PaperSize DefaultPrinterPageSize { get; }

        FixedDocumentSequence GetFixedDocumentSequence(FlowDocument flowDocument);
        void Print(FlowDocument flowDocument, int copies);
        /// <summary>
        /// fileDialogName defaults to an empty string, while SavePDFToPath takes the target path
        /// directly.
        /// </summary>
        void SaveToPDF(FlowDocument flowDocument, string fileDialogName = "");
        void SavePDFToPath(FlowDocument flowDocument, string path);
        void Close();
    }
}
