/*
 * Holds one injected document message and implements ISettingsSave by passing Save straight on to
 * that message's SaveDocument.
 */
using DrabeNia.Config.DocumentMessages;

namespace DrabeNia.Config.ViewModel
{
    public class BusinessViewModel : ISettingsSave
    {
        public BusinessViewModel(IDocumentMessage docuemtnMessage)
        {
            DocumentMessage = docuemtnMessage;
        }

        public IDocumentMessage DocumentMessage { get; set; }

        #region ISettingsSave implementation

        public void Save()
        {
            DocumentMessage.SaveDocument();
        }

        #endregion
    }
}
