/*
 * Edits the email settings used when sending invoices. The sender and subject are copied from the
 * configuration when the view model is created and are written back only by Save, which also tells
 * the signature document to save itself.
 */
using System.Configuration;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Settings.DocumentMessages;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class SendInvoiceViewModel : BaseViewModel, ISettingsSave
    {
        private ISettings settings;

        /// <summary>
        /// The injected document message is exposed as Signature so the view can edit it. Its
        /// content is persisted by SaveDocument in Save.
        /// </summary>
        public SendInvoiceViewModel(ISettings settings, IDocumentMessage documentMessage)
        {
            this.settings = settings;
            Signature = documentMessage;
            sender = settings.Configuration.EmailSender;
            subject = settings.Configuration.EmailSubject;
        }

        public IDocumentMessage Signature { get; set; }

        string sender;
        public string Sender
        {
            get { return sender; }
            set { sender = value; }
        }

        string subject;
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        public void Save()
        {
            // Whatever values are currently held, including unchanged ones, are written back to
            // the configuration.
            settings.Configuration.EmailSender = sender;
            settings.Configuration.EmailSubject = subject;
            Signature.SaveDocument();
        }
    }
}
