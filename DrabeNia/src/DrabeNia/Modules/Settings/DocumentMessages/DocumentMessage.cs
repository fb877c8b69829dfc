/*
 * Keeps the editable rich-text messages printed at the top and bottom of receipts, invoices,
 * credit invoices, proformas, quotations, purchase invoices and statements, plus an email
 * signature and business details block. Each message class passes its file name from application
 * settings to the shared base, which resolves the path and, if the file exists, loads its RTF into
 * the cached FlowDocument. When no file is loaded, the class's Document getter builds a
 * one-paragraph default the first time it is read. SaveDocument writes whatever FlowDocument is
 * cached, edits included, back to the same file as RTF.
 */
using Ninject;
using DrabeNia.Properties;
using DrabeNia.Services;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;

namespace DrabeNia.Modules.Settings.DocumentMessages
{
    /// <summary>
    /// Bottom receipt message whose default is a centred, bold 14-point run with no text, so a new
    /// receipt footer starts blank.
    /// </summary>
    public class ReceiptBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public ReceiptBottomMessage(Shared.IPaths paths, IConfigurationSettings settings)
            : base(paths, Properties.Settings.Default.ReceiptMessageBottom)
        {
            this.settings = settings;
        }

        /// <summary>
        /// A file loaded in the base constructor takes priority. The default below is built only
        /// when nothing was loaded, and is then cached, so later reads return the same instance
        /// that editors change and SaveDocument writes.
        /// </summary>
        public FlowDocument Document
        {
            get
            {
                // A file that exists but fails to load still leaves flowDocument set, as an empty
                // or error document, so this default is not used in that case.
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument() { Name = "ReceiptBottomMessage" };

                    Paragraph paragraphCenter = new Paragraph();
                    paragraphCenter.TextAlignment = TextAlignment.Center;
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);

                }
                return flowDocument;
            }
        }

        /// <summary>
        /// Writes the cached document to this message's file; Document or a successful load must
        /// have set it first.
        /// </summary>
        public void SaveDocument()
        {
            saveDocument();
        }

    }

    /// <summary>
    /// Top receipt message; its default run is bold 16-point with no text, in a paragraph that
    /// keeps the default alignment.
    /// </summary>
    public class ReceiptTopMessage : DocumentMessage, IDocumentMessage
    {
        private IDocumentSettings documentSettings;

        public ReceiptTopMessage(Shared.IPaths paths, IDocumentSettings documentSettings)
            : base(paths, Properties.Settings.Default.ReceiptMessageTop)
        {

            this.documentSettings = documentSettings;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument() { Name = "ReceiptTopMessage" };

                    Paragraph paragraphCenter = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 16;
                    run.FontWeight = FontWeights.Bold;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);

                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }

    /// <summary>
    /// Bottom credit-invoice message whose default is a centred thank-you line in the language
    /// chosen for document text.
    /// </summary>
    public class CreditInvoiceBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public CreditInvoiceBottomMessage(Shared.IPaths paths, IConfigurationSettings settings)
            : base(paths, Properties.Settings.Default.CreditInvoiceBottomMessage)
        {
            this.settings = settings;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph();
                    paragraphCenter.TextAlignment = TextAlignment.Center;
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;
                    // The culture comes from TextOnDocumentsLanguage, so the thank-you text
                    // follows the document language rather than the UI language; ResourceManager
                    // falls back to parent cultures when that language has no resource.
                    run.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
                    paragraphCenter.Inlines.Add(run);

                    // Set on the document, so it applies to every paragraph in it, including ones
                    // the user adds later.
                    flowDocument.LineHeight = 10;

                    flowDocument.Blocks.Add(paragraphCenter);

                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }

    }

    /// <summary>
    /// Top credit-invoice message, defaulting to an empty bold 16-point run.
    /// </summary>
    public class CreditInvoiceTopMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public CreditInvoiceTopMessage(Shared.IPaths paths, IConfigurationSettings settings)
             : base(paths, Properties.Settings.Default.CreditInvoiceTopMessage)
        {
            this.settings = settings;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 16;
                    run.FontWeight = FontWeights.Bold;
                    run.Text = string.Empty;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);
                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }

    /// <summary>
    /// Email signature whose default is the current company's name in bold.
    /// </summary>
    public class EmailSignature : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;
        private Abstract.ISession session;

        public EmailSignature(Shared.IPaths paths, IConfigurationSettings settings, Abstract.ISession session)
            : base(paths, Properties.Settings.Default.EmailSignature)
        {
            this.settings = settings;
            this.session = session;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;

                    // The company name is read from the session only when the default is first
                    // built; a later change of company does not update an already built or saved
                    // signature.
                    paragraphCenter.Inlines.Add(GetRun(session.CurrentCompany.Name, FontWeights.Bold));

                    flowDocument.Blocks.Add(paragraphCenter);
                }

                return flowDocument;

            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }

        /// <summary>
        /// Builds a 14-point Segoe UI run with the given text and weight.
        /// </summary>
        private Run GetRun(string text, FontWeight weight)
        {
            return new Run(text)
            {
                FontFamily = new System.Windows.Media.FontFamily("Segoe UI"),
                FontSize = 14,
                FontWeight = weight
            };
        }

    }

    /// <summary>
    /// Bottom proforma message; the same centred, localised thank-you default as the invoice
    /// footer, without a line-height setting.
    /// </summary>
    public class ProformaBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public ProformaBottomMessage(Shared.IPaths paths, IConfigurationSettings settings)
            : base(paths, Properties.Settings.Default.ProformaBottomMessage)
        {
            this.settings = settings;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph();
                    paragraphCenter.TextAlignment = TextAlignment.Center;
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;
                    run.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);
                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }

    }

    /// <summary>
    /// Top proforma message with an empty bold 16-point default.
    /// </summary>
    public class ProformaTopMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public ProformaTopMessage(Shared.IPaths paths, IConfigurationSettings settings)
             : base(paths, Properties.Settings.Default.ProformaTopMessage)
        {
            this.settings = settings;
        }

        public FlowDocument Document
        {

            get
            {
                if (flowDocument == null)
                {

                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 16;
                    run.FontWeight = FontWeights.Bold;
                    run.Text = string.Empty;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);
                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }



    /// <summary>
    /// Bottom purchase-invoice message; it needs no settings because its default is an empty run.
    /// </summary>
    public class PurchaseInvoiceBottomMessage : DocumentMessage, IDocumentMessage
    {
        public PurchaseInvoiceBottomMessage(Shared.IPaths paths)
            : base(paths, Properties.Settings.Default.PurchaseInvoiceBottomMessage)
        {

        }
        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument() { Name = "PurchaseInvoiceBottomMessage" };
                    Paragraph paragraphCenter = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;
                    run.Text = string.Empty;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);
                    
                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }

    /// <summary>
    /// Top purchase-invoice message with an empty bold 16-point default.
    /// </summary>
    public class PurchaseInvoiceTopMessage : DocumentMessage, IDocumentMessage
    {
        public PurchaseInvoiceTopMessage(Shared.IPaths paths)
            : base(paths, Properties.Settings.Default.PurchaseInvoiceTopMessage)
        {

          
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument() { Name = "PurchaseInvoiceTopMessage" };
                    Paragraph paragraphCenter = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 16;
                    run.FontWeight = FontWeights.Bold;
                    run.Text = string.Empty;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);
                    
                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }

    /// <summary>
    /// Bottom quotation message; a centred, localised thank-you default with a line height of 10,
    /// like the credit invoice.
    /// </summary>
    public class QuotationBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public QuotationBottomMessage(Shared.IPaths paths, IConfigurationSettings settings)
            : base(paths, Properties.Settings.Default.QuotationBottomMessage)
        {
            this.settings = settings;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph();
                    paragraphCenter.TextAlignment = TextAlignment.Center;
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;
                    run.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
                    paragraphCenter.Inlines.Add(run);

                    flowDocument.LineHeight = 10;

                    flowDocument.Blocks.Add(paragraphCenter);

                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }


    }

    /// <summary>
    /// Top quotation message with an empty bold 16-point default.
    /// </summary>
    public class QuotationTopMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public QuotationTopMessage(Shared.IPaths paths, IConfigurationSettings settings)
            : base(paths, Properties.Settings.Default.QuotationTopMessage)
        {
            this.settings = settings;
        }
        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 16;
                    run.FontWeight = FontWeights.Bold;
                    run.Text = string.Empty;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);
                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }

    /// <summary>
    /// Top statement message whose default is a right-aligned heading with the statement title and
    /// the date.
    /// </summary>
    public class StatementTopMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public StatementTopMessage(Shared.IPaths paths, IConfigurationSettings settings)
            : base(paths, Properties.Settings.Default.StatementMessageTop)
        {
            this.settings = settings;
        }


        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphAlignRight = new Paragraph() { TextAlignment = TextAlignment.Right };
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;
                    // Joins the localised statement title and today's date with a space. The date
                    // uses the current thread culture's short format, not TextOnDocumentsLanguage.
                    // It is fixed when the default is built, and saving keeps it in the file.
                    run.Text = $"{MessageResources.ResourceManager.GetString("Statement_of_account", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage))} {DateTime.Today.ToShortDateString()}";
                    paragraphAlignRight.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphAlignRight);
                }

                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }

    }

    /// <summary>
    /// Business-details block, defaulting to the current company's name in bold, left at the
    /// default alignment.
    /// </summary>
    public class BusinessDetails : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;
        private Abstract.ISession session;

        public BusinessDetails(Shared.IPaths paths, IConfigurationSettings settings, Abstract.ISession session)
            : base(paths, Properties.Settings.Default.BusinessDetailsFileName)
        {
            this.settings = settings;
            this.session = session;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph();
                    // Read from the session once, when the default is first built.
                    Run run = new Run(session.CurrentCompany.Name);
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);
                }

                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }

    /// <summary>
    /// Shared file handling for all the message classes: resolves the file path, loads it as RTF
    /// and saves it back. Each subclass holds its own path and cached document.
    /// </summary>
    public class DocumentMessage
    {
        /// <summary>
        /// Full path of this message's RTF file, fixed in the constructor.
        /// </summary>
        protected string filePath;
        /// <summary>
        /// Cached document; null only while no file has been loaded and the subclass Document
        /// getter has not run.
        /// </summary>
        protected FlowDocument flowDocument;
        DateTime _lastWrite;

        /// <summary>
        /// Runs before the subclass constructor body, so loading must not depend on subclass
        /// fields; the subclass getters defer their use of settings until first access.
        /// </summary>
        public DocumentMessage(Shared.IPaths paths, string fileName)
        {
            filePath = paths.DocumentMessagePath(fileName);
            // Loads only when the file exists, so a missing file leaves flowDocument null and lets
            // the subclass default appear.
            if (paths.FileExistInCompanyPath(fileName)) LoadFlowDocument();
        }

        /// <summary>
        /// Filled by Ninject property injection after construction, so it is still null while the
        /// constructor runs.
        /// </summary>
        [Inject]
        public Services.IMessageService MessageService { get; set; }

        /// <summary>
        /// Reads the RTF file into a new FlowDocument, which always becomes the cached document
        /// even when reading fails. Content that cannot be parsed gives a red error paragraph, an
        /// I/O failure gives an empty document, and the method returns the same instance it caches.
        /// </summary>
        protected FlowDocument LoadFlowDocument()
        {
            FlowDocument returnFlowDocument = new FlowDocument();
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    System.IO.FileInfo fileInfo = new FileInfo(filePath);
                    // Records the file's last-write time at load.
                    _lastWrite = fileInfo.LastWriteTime;
                    var range = new TextRange(returnFlowDocument.ContentStart, returnFlowDocument.ContentEnd);
                    // Replaces the whole, initially empty, content of the new document with the
                    // parsed RTF.
                    range.Load(fs, DataFormats.Rtf);
                }
            }
            catch (ArgumentException)
            {
                // TextRange.Load raises ArgumentException for content it cannot accept as RTF; the
                // user sees this red notice in place of the message.
                var par = new Paragraph();
                var run = new Run("Error. Not allowed format in message.");
                run.FontSize = 14;
                run.Foreground = System.Windows.Media.Brushes.Red;
                run.FontWeight = FontWeights.Bold;
                par.Inlines.Add(run);
                returnFlowDocument.Blocks.Add(par);
            }
            catch (IOException)
            {
                // invalid file or file not found
            }
            finally
            {
                // Runs on every outcome, including exceptions not caught here, so the cached
                // document is never left null after a load attempt.
                flowDocument = returnFlowDocument;
            }

            return returnFlowDocument;
        }

        /// <summary>
        /// Deletes this message's file, whichever message it is. File.Delete does nothing if the
        /// file is absent, and the cached document is kept, so the text stays on screen until the
        /// object is rebuilt.
        /// </summary>
        public void DeleteTopMessage()
        {

            File.Delete(filePath);

        }

        /// <summary>
        /// Saves the cached document's full content as RTF. I/O failures are swallowed, so a failed
        /// save gives no error to the caller.
        /// </summary>
        protected void saveDocument()
        {
            try
            {
                // FileMode.Create creates the file or truncates an existing one, so the old
                // content is fully replaced.
                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                {
                    TextRange range = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
                    range.Save(fs, DataFormats.Rtf);
                }
            }
            catch (IOException)
            {
                // invalid file or file not found
            }
        }
    }

    /// <summary>
    /// Bottom invoice message; a centred, localised thank-you default without a line-height
    /// setting.
    /// </summary>
    public class InvoiceBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public InvoiceBottomMessage(Shared.IPaths paths, IConfigurationSettings settings)
            : base(paths, Properties.Settings.Default.MessageBottomFileName)
        {

            this.settings = settings;

        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument() { Name = "InvoiceBottomMessage" };
                    Paragraph paragraphCenter = new Paragraph();
                    paragraphCenter.TextAlignment = TextAlignment.Center;
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = FontWeights.Bold;
                    run.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);

                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }
    /// <summary>
    /// Top invoice message whose default text comes from the MessageTop document setting.
    /// </summary>
    public class InvoiceTopMessage : DocumentMessage, IDocumentMessage
    {
        private IDocumentSettings documentSettings;

        public InvoiceTopMessage(Shared.IPaths paths, IDocumentSettings documentSettings)
            : base(paths, Properties.Settings.Default.MessageTopFileName)
        {

            this.documentSettings = documentSettings;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument() { Name = "InvoiceTopMessage" };

                    Paragraph paragraphCenter = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 16;
                    run.FontWeight = FontWeights.Bold;
                    // MessageTop is used only for the default; once a file exists, its RTF content
                    // wins over this setting.
                    run.Text = documentSettings.MessageTop;
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);

                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }

    /// <summary>
    /// Bottom statement message; its default thank-you run is left-aligned and keeps the normal
    /// font weight, unlike the bold footers of the other documents.
    /// </summary>
    public class StatementBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public StatementBottomMessage(Shared.IPaths paths, IConfigurationSettings settings)
            : base(paths, Properties.Settings.Default.StatementMessageBottom)
        {
            this.settings = settings;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraphCenter = new Paragraph() { TextAlignment = TextAlignment.Left };
                    Run run = new Run();
                    run.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                    run.FontSize = 14;
                    // Localised through TextOnDocumentsLanguage, the same way as the other
                    // footers.
                    run.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
                    paragraphCenter.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraphCenter);
                }
                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }



    }
}
