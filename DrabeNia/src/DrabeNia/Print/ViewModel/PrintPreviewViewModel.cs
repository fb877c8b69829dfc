/*
 * Holds the document shown in a print preview dialog, which is passed in through the constructor,
 * with the dialog title taken from the Preview resource.
 */
using DrabeNia.Core;

namespace DrabeNia.Print.ViewModel
{
    public class PrintPreviewViewModel : BaseDialogViewModel
    {
        private object document;

        public object Document
        {
            get { return document; }
            set { document = value; }
        }

        public override string DialogTitle { get; set; } = Properties.Resources.Preview;

        public PrintPreviewViewModel(object fiixedDocument)
        {
            document = fiixedDocument;
        }
    }
}
