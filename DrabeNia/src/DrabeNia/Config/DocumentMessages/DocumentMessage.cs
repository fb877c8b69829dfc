/*
 * Resolves a message file's path, loads the file as RTF into the protected flowDocument field when
 * it is present, and saves or deletes that file. Subclasses check flowDocument to decide whether
 * to build a default, so this constructor must finish loading before any Document property is
 * read.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;
using DrabeNia.Shared;

namespace DrabeNia.Config.DocumentMessages
{
    public class DocumentMessage
    {
        protected string path;
        /// <summary>
        /// Null until the file is loaded or a subclass builds a default; saveDocument dereferences
        /// it, so one of these must have happened before a save.
        /// </summary>
        protected FlowDocument flowDocument;

        public DocumentMessage(IPaths paths, string fileName)
        {
            path = paths.DocumentMessagePath(fileName);
            if (paths.FileExistInCompanyPath(fileName))
            {
                
                LoadFlowDocument();
                
            }
        }

        protected FlowDocument LoadFlowDocument()
        {
            FlowDocument document = new FlowDocument();
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The range spans the whole empty document, so Load fills it with the file's
                // entire RTF content.
                TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
                range.Load(fileStream, DataFormats.Rtf);
            }

            flowDocument = document;
            
            return document;
        }

        public void DeleteTopMessage()
        {
            File.Delete(path);
        }
        protected void saveDocument()
        {

                // FileMode.Create truncates an existing file, so each save replaces the whole
                // stored message.
                using (FileStream fileStream = new FileStream(path, FileMode.Create))
                {
                    TextRange range = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);

                    range.Save(fileStream, DataFormats.Rtf);
                }

        }
    }
}
