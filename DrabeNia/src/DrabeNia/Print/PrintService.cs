/*
 * Turns FlowDocuments into printed output, saved PDFs or a FixedDocumentSequence for preview.
 * Every path first goes through GetDocumentPaginator. That method sizes the document to the
 * printer's page media and applies saved margins and page numbering. It then either shrinks the
 * page to a single continuous page for thermal printers or rebuilds it as a FixedDocument with a
 * footer on each page. PDFs are made by writing XPS into memory and converting it with
 * PdfSharp.Xps. The preview path keeps its package open in a field until Close is called. The
 * print queue and printer list are cached on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Microsoft.Win32;
using PdfSharp.Xps;
using DrabeNia.Abstract;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using System.Globalization;
using System.Windows;
using System.Drawing.Printing;

namespace DrabeNia.Print
{
    public class PrintService : IPrintService
    {
        /// <summary>
        /// When the saved page size equals this value or Unknown, the custom width and height from
        /// settings are used instead of a named size.
        /// </summary>
        private const int CustomPageMediaSizeName = 170;

        private ISettings _settings;

        public PrintService(ISettings documentSettings)
        {
            _settings = documentSettings;
        }

        /// <summary>
        /// The local and connected queues, read once and cached.
        /// </summary>
        public List<string> Printers
        {
            get
            {
                if (printers != null)
                {
                    return printers;
                }

                // Only the first read enumerates queues; printers installed later do not appear
                // until a new service instance is created.
                printers = new List<string>();
                var localPrinters = new PrintServer();

                var printerList = localPrinters.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections });
                foreach (var printerQueue in printerList)
                {
                    printers.Add(printerQueue.FullName);
                }
                return printers;
            }
        }
        /// <summary>
        /// Picks the saved printer when it is in the printer list, otherwise the system default,
        /// which is then saved.
        /// </summary>
        private PrintQueue PrintQueue
        {
            get
            {
                // The queue is chosen once. When no printer is saved, or the saved name is not
                // among Printers, the system default is used and its name is written back to
                // settings.
                if (printQueue == null)
                {
                    var printer = Printers.Where(x => x == _settings.DocumentSettings.SelectedPrinterName).FirstOrDefault();

                    if (string.IsNullOrEmpty(_settings.DocumentSettings.SelectedPrinterName) || string.IsNullOrEmpty(printer))
                    {
                        LocalPrintServer localPrintServer = new LocalPrintServer();
                        printQueue = localPrintServer.DefaultPrintQueue;
                        _settings.DocumentSettings.SelectedPrinterName = printQueue.FullName;
                    }
                    else
                    {
                        printQueue = new PrintQueue(new PrintServer(), printer);
                    }
                }
                // The page size is applied to the cached queue's default ticket on every read, so
                // a changed size setting takes effect on the next access.
                if (_settings.DocumentSettings.PageMediaSizeName == (int)PageMediaSizeName.Unknown || _settings.DocumentSettings.PageMediaSizeName == CustomPageMediaSizeName)
                {
                    printQueue.DefaultPrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.Unknown, _settings.DocumentSettings.PageWidth, _settings.DocumentSettings.PageHeight);
                }
                else
                {
                    if (printQueue.DefaultPrintTicket.PageMediaSize.PageMediaSizeName != (PageMediaSizeName)_settings.DocumentSettings.PageMediaSizeName)
                    {
                        // The named size is looked up in the printer's capabilities. If the
                        // printer does not support it, the ticket keeps its current size.
                        var pageMediaSize = printQueue.GetPrintCapabilities().PageMediaSizeCapability.Where(x => x.PageMediaSizeName == (PageMediaSizeName)_settings.DocumentSettings.PageMediaSizeName).FirstOrDefault();
                        if (pageMediaSize != null)
                        {
                            printQueue.DefaultPrintTicket.PageMediaSize = pageMediaSize;
                        }
                    }
                }
                return printQueue;
            }
        }

        /// <summary>
        /// Read from System.Drawing printer settings for the system default printer, independently
        /// of the queue chosen above.
        /// </summary>
        public PaperSize DefaultPrinterPageSize
        {
            get
            {
                var pSettings = new PrinterSettings();
                return pSettings.DefaultPageSettings.PaperSize;
            }
        }
        public void SaveToPDF(FlowDocument flowDocument, string fileDialogName = "")
        {
            // The XPS is built before the dialog opens, so it is produced even when the user
            // cancels; the stream is closed either way.
            var stream = CreateXpsDocument(flowDocument);

            FileDialog dlg = new SaveFileDialog();
            dlg.Title = "Save PDF";
            dlg.DefaultExt = "pdf";
            // Characters that are invalid in file names are removed, so "12/3 (Shop)" becomes "123
            // (Shop)".
            dlg.FileName = CleanFileName(fileDialogName);
            dlg.Filter = "pdf files (*.pdf)|*.pdf|All files (*.*)|*.*";
            bool? result = dlg.ShowDialog();
            if (result.HasValue && result.Value)
            {
                XpsConverter.Convert(PdfSharp.Xps.XpsModel.XpsDocument.Open(stream), dlg.FileName, 0);
            }
            stream.Close();
        }

        /// <summary>
        /// Closing the XPS document and package flushes the package into the memory stream. The
        /// caller owns the returned stream and must close it.
        /// </summary>
        private MemoryStream CreateXpsDocument(FlowDocument flowDocument)
        {
            DocumentPaginator paginator = GetDocumentPaginator(flowDocument);
            var stream = new MemoryStream();
            var package = Package.Open(stream, FileMode.Create);

            XpsDocument xpsDocument = new XpsDocument(package);
            XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(paginator);
            xpsDocument.Close();
            package.Close();
            return stream;
}

        public void SavePDFToPath(FlowDocument flowDocument, string path)
        {
            var stream = CreateXpsDocument(flowDocument);
            XpsConverter.Convert(PdfSharp.Xps.XpsModel.XpsDocument.Open(stream), path, 0);
            stream.Close();
        }

        public FixedDocumentSequence GetFixedDocumentSequence(FlowDocument flowDocument)
        {
            DocumentPaginator paginator = GetDocumentPaginator(flowDocument);

            // The package is kept in a field, not closed, because the returned sequence reads its
            // pages from it. Close releases it.
            var stream = new MemoryStream();
            package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);

            Uri documentUri = new Uri("pack://temp.xps");
            // The fixed URI is removed first because PackageStore.AddPackage throws when the URI
            // is already registered, which would happen on a second call.
            PackageStore.RemovePackage(documentUri);
            PackageStore.AddPackage(documentUri, package);
            xpsDocument = new XpsDocument(package, CompressionOption.NotCompressed, documentUri.ToString());

            XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(paginator);
            return xpsDocument.GetFixedDocumentSequence();
        }

        public void Print(FlowDocument flowDocument, int copies)
        {
            // The copy count is set on the shared default ticket before the document is built, and
            // that same ticket is passed to the writer.
            PrintQueue.DefaultPrintTicket.CopyCount = copies;

            var documentSequence = GetFixedDocumentSequence(flowDocument);

            XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(PrintQueue);
            // WriteAsync returns before spooling finishes.
            writer.WriteAsync(documentSequence, PrintQueue.DefaultPrintTicket);
        }

        /// <summary>
        /// Shows the wait cursor and prepares pagination. Nothing here resets it.
        /// </summary>
        private DocumentPaginator GetDocumentPaginator(FlowDocument flowDocument)
        {
            UiServices.WaitCursor();
            // Setting the column width to the page width keeps the FlowDocument from splitting
            // into several columns. This line is also the first use of the PrintQueue property,
            // which populates the printQueue field read directly below.
            flowDocument.ColumnWidth = PrintQueue.DefaultPrintTicket.PageMediaSize.Width.GetValueOrDefault();
            // The top margin is applied only when ShowTopMargin is on; otherwise the top padding
            // is 0.
            var topMargin = _settings.DocumentSettings.ShowTopMargin == true ? _settings.DocumentSettings.PageMarginTop : 0;
            // With automatic margins, the layout's own PagePadding is kept.
            if (!_settings.DocumentSettings.PageAutoMargins)
            {
                flowDocument.PagePadding = new Thickness(_settings.DocumentSettings.PageMarginLeft, topMargin, _settings.DocumentSettings.PageMarginRight,
                    _settings.DocumentSettings.PageMarginBottom);
            }
            if (_settings.DocumentSettings.ShowPageNumbering)
            {
                var padding = flowDocument.PagePadding;
                // Reserves 40 units at the bottom, the same band where AddHeaderAndFooter places
                // the page number.
                padding.Bottom = 40;
                flowDocument.PagePadding = padding;
            }
            DocumentPaginator paginator = ((IDocumentPaginatorSource)flowDocument).DocumentPaginator;
            // A missing width or height from the ticket becomes 0 through GetValueOrDefault.
            paginator.PageSize = new Size(printQueue.DefaultPrintTicket.PageMediaSize.Width.GetValueOrDefault(), printQueue.DefaultPrintTicket.PageMediaSize.Height.GetValueOrDefault());
            paginator.ComputePageCount();

            if (_settings.DocumentSettings.ThermalPrinterMode)
            {
                // Thermal mode searches for one page tall enough for all content. The bounds start
                // at the current page count times the page height and at one page height. No fixed
                // document and no page numbers are built.
                Calculate(paginator, paginator.PageSize.Height * paginator.PageCount, paginator.PageSize.Height);
                return paginator;
            }
            else
            {
                FixedDocument fixedDocument = BuildFixedDocument(paginator);
                return fixedDocument.DocumentPaginator;
            }

        }
        /// <summary>
        /// Bisection on page height: marginTop acts as the upper bound and marginBottom as the
        /// lower bound. Each step tries the midpoint. With a 500-high page and 3 pages, the bounds
        /// are 1500 and 500, so 1000 is tried. If that gives one page, the next bounds are 1000 and
        /// 500; otherwise they are 1500 and 1000. The search stops once the bounds are under 1
        /// apart and the content fits on one page.
        /// </summary>
        private void Calculate(DocumentPaginator paginator, double marginTop, double marginBottom)
        {
            // Equal bounds happen when the content already fits on one page. Dropping the lower
            // bound to 2 lets the search shrink the page toward the content.
            if (marginTop == marginBottom)
            {
                marginBottom = 2;
            }
            var step = marginTop - marginBottom;
            if (step < 1 && paginator.PageCount == 1)
            {
                return;
            }
            paginator.PageSize = new Size(paginator.PageSize.Width, marginTop - (step / 2));
            paginator.ComputePageCount();
            if (paginator.PageCount > 1)
            {
                Calculate(paginator, marginTop, paginator.PageSize.Height);
            }
            else
            {
                Calculate(paginator, paginator.PageSize.Height, marginBottom);
            }
        }

        private FixedDocument BuildFixedDocument(DocumentPaginator documentPaginator)
        {
            var fixedDocument = new FixedDocument();
            // Each page is rendered through a DocumentPageView on its own canvas. The footer is
            // added after the page is attached, which still shows because the page holds the same
            // canvas object.
            for (int pageNo = 0; pageNo < documentPaginator.PageCount; pageNo++)
            {
                // Create canvas to assemble all elements into one
                var pageCanvas = new Canvas();
                AddPageBody(documentPaginator, pageNo, pageCanvas);
                AddPageToDocument(fixedDocument, pageCanvas, documentPaginator.PageSize.Width, documentPaginator.PageSize.Height);
                AddHeaderAndFooter(documentPaginator, pageNo, pageCanvas);
            }
            return fixedDocument;
        }

        private void AddHeaderAndFooter(DocumentPaginator documentPaginator, int pageNo, Canvas pageCanvas)
        {
            // The TextBlock is added even when numbering is off, with empty text.
            var numbering = new TextBlock();
            
                if (_settings.DocumentSettings.ShowPageNumbering)
                {
                    string pageText = DocumentResources.ResourceManager.GetString("Page", CultureInfo.GetCultureInfo(_settings.Configuration.TextOnDocumentsLanguage));
                    string ofText = DocumentResources.ResourceManager.GetString("Of", CultureInfo.GetCultureInfo(_settings.Configuration.TextOnDocumentsLanguage));

                    // Gives, for example, the localized "Page", 2, the localized "Of", 5 for the
                    // second of five pages, in the language set for document text.
                    numbering.Text = string.Format("{0} {1} {2} {3}", pageText, pageNo + 1, ofText, documentPaginator.PageCount);
                }
                else
                {
                    numbering.Text = string.Empty;
                }
                numbering.TextAlignment = TextAlignment.Right;
                numbering.FontFamily = new FontFamily(_settings.DocumentSettings.PageNumberingFontFamily);
                numbering.FontSize = _settings.DocumentSettings.PageNumberingFontSize;
                // Right alignment within a width of page width minus 40 ends the text 40 units
                // from the right edge. The top at page height minus 40 places it in the bottom
                // padding reserved earlier.
                numbering.Width = documentPaginator.PageSize.Width - 40;
                Canvas.SetTop(numbering, documentPaginator.PageSize.Height - 40);
                pageCanvas.Children.Add(numbering);
            
        }

        private void AddPageBody(DocumentPaginator documentPaginator, int pageNo, Canvas pageCanvas)
        {
            var pageView = new DocumentPageView
            {
                DocumentPaginator = documentPaginator,
                PageNumber = pageNo,
            };
            pageCanvas.Children.Add(pageView);
        }

        private void AddPageToDocument(FixedDocument fixedDocument, Canvas pageCanvas, double width, double height)
        {
            // Create page
            var page = new FixedPage();
            page.Width = width;
            page.Height = height;
            page.Children.Add(pageCanvas);

            // Add page to document
            var pageContent = new PageContent();
            ((System.Windows.Markup.IAddChild)pageContent).AddChild(page);
            fixedDocument.Pages.Add(pageContent);
        }

        /// <summary>
        /// Removes each invalid file-name character in turn; an empty input stays empty.
        /// </summary>
        private static string CleanFileName(string fileName)
        {
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), string.Empty));
        }

        /// <summary>
        /// Releases the package kept open by GetFixedDocumentSequence; the preview sequence cannot
        /// be read after this.
        /// </summary>
        public void Close()
        {
            package.Close();
        }

        #region fields
        private Package package;
        private XpsDocument xpsDocument;
        private List<string> printers;
        private PrintQueue printQueue;
        #endregion
    }
}
