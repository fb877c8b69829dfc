/*
 * Turns a FlowDocument into fixed pages that carry a page-number line. The pages can then be
 * printed, exposed as an XPS document sequence, or saved as a PDF. GetFixedDocument paginates the
 * flow document to the configured page height. BuildFixedDocument wraps each page in a canvas
 * holding that page's view and its number, and places the canvas on a FixedPage of the media size.
 * GetFixedDocumentSequence and SaveToPDF both serialize these pages to XPS in memory: Print sends
 * the first one's sequence to a queue, and the second converts the XPS to a PDF file the user
 * picks.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Printing;
using System.IO.Packaging;
using FakturaMVVM.Configuration;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using FakturaMVVM.Properties;
using System.Windows.Threading;

namespace FakturaMVVM.Print
{
    /*
    * Prints a FlowDocument with page numbers 
    */

    public class PrintFlowDocument
    {
        FlowDocument flowDocument;
        PrintQueue printQueue;

        public PrintFlowDocument(FlowDocument flowDocument)
        {
            this.flowDocument = flowDocument;
        }

        public PrintFlowDocument(FlowDocument flowDocument, PrintQueue printQueue)
        {
            this.flowDocument = flowDocument;
            this.printQueue = printQueue;
        }

        public void SaveToPDF(string fileDialogName = "")
        {
            printQueue = LocalPrintServer.GetDefaultPrintQueue();

            var documentPaginator = this.GetFixedDocument().DocumentPaginator;

            MemoryStream memoryStream = new MemoryStream();
            // The XPS content is written into memoryStream and the document is closed before the
            // dialog opens, so the converter later reads finished bytes.
            Package package = Package.Open(memoryStream, FileMode.Create);
            XpsDocument xpsDocument = new XpsDocument(package);
            XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(documentPaginator);
            xpsDocument.Close();
            package.Close();

            Microsoft.Win32.FileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Title = "Save PDF";
            saveFileDialog.DefaultExt = "pdf";
            saveFileDialog.FileName = CleanFileName(fileDialogName);
            saveFileDialog.Filter = "pdf files (*.pdf)|*.pdf|All files (*.*)|*.*";
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            bool? result = saveFileDialog.ShowDialog();

            // Conversion runs only when the dialog is confirmed; on cancel no file is written and
            // the in-memory XPS is discarded.
            if (result.HasValue && result.Value)
                PdfSharp.Xps.XpsConverter.Convert(PdfSharp.Xps.XpsModel.XpsDocument.Open(memoryStream), saveFileDialog.FileName, 0);
        }

        public FixedDocumentSequence GetFixedDocumentSequence()
        {
            var documentPaginator = this.GetFixedDocument().DocumentPaginator;

            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            Uri packageUri = new Uri("pack://temp.xps");
            // PackageStore.AddPackage throws when the URI is already registered, so any package
            // left by an earlier call is removed first. This means only one sequence built here is
            // registered at a time.
            PackageStore.RemovePackage(packageUri);
            PackageStore.AddPackage(packageUri, package);

            XpsDocument xpsDocument = new XpsDocument(package, CompressionOption.NotCompressed, packageUri.ToString());
            XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(documentPaginator);

            return xpsDocument.GetFixedDocumentSequence();
        }

        public void Print(PrintQueue printQueue, int copies)
        {
            this.printQueue = printQueue;

            FixedDocumentSequence fixedDocumentSequence = this.GetFixedDocumentSequence();

            var printDialog = new System.Windows.Controls.PrintDialog();
            printDialog.PrintQueue = printQueue;

            // Each copy is a separate print job named Print Invoice; a copies value of zero or
            // less prints nothing.
            for (int i = 0; i < copies; i++)
            {
                printDialog.PrintDocument(fixedDocumentSequence.DocumentPaginator, "Print Invoice");
            }
        }
        private FixedDocument GetFixedDocument()
        {
            double pageHeight = DocumentSettings.PageHeight;


            // Create a custom paper size
            PageMediaSize pageMediaSize = new PageMediaSize(PageMediaSizeName.NorthAmericaLetter, 816, pageHeight);//816 96dpi

            // The paginator's page size decides where the flow content breaks, so pageHeight sets
            // both the break points and the fixed page height.
            DocumentPaginator flowDocumentPaginator = ((IDocumentPaginatorSource)flowDocument).DocumentPaginator;
            flowDocumentPaginator.PageSize = new Size(793.76, pageHeight);

            // BuildFixedDocument's loop reads PageCount, so the count is computed here if it is
            // not yet valid.
            if (!flowDocumentPaginator.IsPageCountValid)
            {
                flowDocumentPaginator.ComputePageCount();
            }

            // Build a fixedDocument that's paginated the same as flowDocumentPaginator.
            FixedDocument fixedDocument = BuildFixedDocument(flowDocument, pageHeight, pageMediaSize, flowDocumentPaginator, 50);

            return fixedDocument;
        }

        /// <summary>
        /// Builds one fixed page per source page. It passes the page height as area, and the page
        /// number is placed headerFooterHeight above the bottom.
        /// </summary>
        private FixedDocument BuildFixedDocument(FlowDocument myFlowDoc, double area, PageMediaSize media, DocumentPaginator sourceFlowDocPaginator, int headerFooterHeight)
        {
            FixedDocument outputFixedDoc = new FixedDocument();

            for (int i = 0; i < sourceFlowDocPaginator.PageCount; i++)
            {
                // Create a container for page content.
                Canvas pageCanvas = new Canvas();

                // The page number's top is the page height minus headerFooterHeight; with a page
                // height of 1056 and the 50 passed in, it sits at 1006.
                AddHeaderAndFooter(myFlowDoc, area - headerFooterHeight, sourceFlowDocPaginator, i, pageCanvas);
                AddPageBody(sourceFlowDocPaginator, headerFooterHeight, i, pageCanvas);
                AddPageToDocument(media, outputFixedDoc, pageCanvas);
            }

            return outputFixedDoc;
        }

        private void AddHeaderAndFooter(FlowDocument myFlowDoc, double area, DocumentPaginator sourceFlowDocPaginator, int pageNo, Canvas pageCanvas)
        {
            TextBlock pagenumberText = new TextBlock();

            // With numbering on, index 1 of 3 pages reads as the Page resource, then 2, then the
            // Of resource, then 3. With numbering off, an empty TextBlock is still added.
            if (DocumentSettings.ShowPageNumbering)
                pagenumberText.Text = String.Format("{0} {1} {2} {3}", Resources.Page, pageNo + 1, Resources.Of, sourceFlowDocPaginator.PageCount);
            else
                pagenumberText.Text = string.Empty;

            pagenumberText.TextAlignment = TextAlignment.Right;
            pagenumberText.FontFamily = new System.Windows.Media.FontFamily(DocumentSettings.PageNumberingFontFamily);
            pagenumberText.FontSize = DocumentSettings.PageNumberingFontSize;
            // The text is right-aligned in a box 40 units narrower than the paginator width, so it
            // ends 40 units short of that width's right edge.
            pagenumberText.Width = sourceFlowDocPaginator.PageSize.Width - 40;
            Canvas.SetTop(pagenumberText, area);
            pageCanvas.Children.Add(pagenumberText);
        }

        private void AddPageBody(DocumentPaginator sourceFlowDocPaginator, int headerFooterHeight, int pageNo, Canvas pageCanvas)
        {
            // The passed height is overwritten, so the page body always starts at the canvas top
            // and the number line lies over its lower part.
            headerFooterHeight = 0;

            DocumentPageView pageView = new DocumentPageView();
            pageView.DocumentPaginator = sourceFlowDocPaginator;
            pageView.PageNumber = pageNo;

            Canvas.SetTop(pageView, headerFooterHeight);
            pageCanvas.Children.Add(pageView);
        }

        private void AddPageToDocument(PageMediaSize media, FixedDocument outputFixedDoc, Canvas pageCanvas)
        {
            // Create a PageContent for the Canvas.
            FixedPage fixedPage = new FixedPage();
            fixedPage.Width = media.Width.Value;
            fixedPage.Height = media.Height.Value;
            fixedPage.Children.Add(pageCanvas);

            // The FixedPage is attached as the PageContent's child through IAddChild before the
            // content joins the document's pages.
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(fixedPage);

            outputFixedDoc.Pages.Add(pageContent);
        }

        static string CleanFileName(string fileName)
        {
            // Every character that Path reports as invalid in file names is removed, so Invoice
            // 12/3 becomes Invoice 123; an empty name stays empty.
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), string.Empty));
        }

    }
}
