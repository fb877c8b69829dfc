/*
 * Wraps one message source and decides whether its content comes from an RTF file on disk or from
 * the source's built-in default. Reading FlowDocument both returns the content and remembers it,
 * and saveDocument writes that remembered document back to the message's path. A caller must
 * therefore read FlowDocument before saving.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class DocumentMessage
    {
        private IDocumentMessage message;

        public DocumentMessage(IDocumentMessage document)
        {
            this.message = document;
        }

        private FlowDocument flowDocument;
        public FlowDocument FlowDocument
        {
            get
            {
                // The existence check runs on every read. Once a file exists, each read loads a
                // fresh document from disk and replaces the remembered one.
                if (!File.Exists(message.Path))
                {
                    flowDocument = message.DefaultDocument;
                }
                else
                {
                    flowDocument = LoadFlowDocument();
                }
                return flowDocument;
            }
        }

        private FlowDocument LoadFlowDocument()
        {
            FlowDocument document = new FlowDocument();

            // The file is opened read-only. Loading RTF into a range that spans the empty new
            // document fills the whole document.
            using (FileStream fs = new FileStream(message.Path, FileMode.Open, FileAccess.Read))
            {
                TextRange tr = new TextRange(document.ContentStart, document.ContentEnd);
                tr.Load(fs, DataFormats.Rtf);
            }
            return document;
        }

        /// <summary>
        /// After the file is removed, the next read of FlowDocument falls back to the default
        /// document.
        /// </summary>
        public void DeleteTopMessage()
        {
            System.IO.File.Delete(message.Path);
        }

        public void saveDocument()
        {
            // FileMode.Create makes a new file or truncates an existing one, so the whole file is
            // replaced by the RTF of the remembered document.
            using (FileStream fs = new FileStream(message.Path, FileMode.Create))
            {
                TextRange tr = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
                tr.Save(fs, DataFormats.Rtf);
            }
        }

    }

}
