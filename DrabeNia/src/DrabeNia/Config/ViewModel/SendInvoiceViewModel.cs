/*
 * Settings page for sending invoices. It holds editable copies of the configured e-mail sender and
 * subject plus a document message object. Save writes both strings back to the configuration and
 * asks the message object to save itself.
 */
using DrabeNia.Abstract;
using DrabeNia.Config.DocumentMessages;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;

namespace DrabeNia.Config.ViewModel
{
    public class SendInvoiceViewModel : BaseViewModel, ISettingsSave
    {
        private ISettings settings;

        /// <summary>
        /// Sender and subject are read once here, so edits stay local until Save; their setters
        /// raise no change notification.
        /// </summary>
        public SendInvoiceViewModel(ISettings settings, IDocumentMessage documentMessage)
        {
            this.settings = settings;
            Signature = documentMessage;
            sender = settings.Configuration.EmailSender;
            subject = settings.Configuration.EmailSubject;
        }

        public IDocumentMessage Signature { get; set; }

        private string sender;
        public string Sender
        {
            get { return sender; }
            set { sender = value; }
        }

        private string subject;
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        #region SAVE

        public void Save()
        {
            settings.Configuration.EmailSender = sender;
            settings.Configuration.EmailSubject = subject;
            Signature.SaveDocument();
        }
        #endregion

    }
}
