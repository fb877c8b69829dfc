/*
 * Shows a message with an image when the register service reports a cracked installation. It finds
 * the newest sale at or above a stored start ID and moves that stored ID forward to it. The
 * message can appear only when that sale is more than 62 days old, and even then on about half the
 * calls, chosen at random.
 */
namespace DrabeNia.Services
{
    using DrabeNia.Abstract;
    using Data;
    using System;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using System.Windows.Media;

    public class CrackedService : ICrackedService
    {
        private readonly IRepository repository;
        private readonly IRegisterService registerService;
        private readonly ISettings settings;
        private readonly IMessageService messageService;

        public CrackedService(IRepository repository, IRegisterService registerService, ISettings settings, IMessageService messageService)
        {
            this.repository = repository;
            this.registerService = registerService;
            this.settings = settings;
            this.messageService = messageService;
        }

        public bool IsCracked()
        {
            if (registerService.IsCracked())
            {
                ShowCrackedDialog();
                return true;
            }

            return false;
        }

        private void ShowCrackedDialog()
        {
            // Despite its name, id holds the whole sale entity: the one with the highest Id that
            // is at least StartID.
            var id = repository.SaleRepository.Collection
                .Where(s => s.Id >= settings.Configuration.StartID)
                .OrderByDescending(s => s.Id)
                .FirstOrDefault();

            // When there is no such sale, nothing is shown and StartID stays unchanged.
            if (id == null)
            {
                return;
            }

            // Configuration is saved only when the value changes. StartID only ever moves forward,
            // because the query never returns a smaller Id.
            if (settings.Configuration.StartID != id.Id)
            {
                settings.Configuration.StartID = id.Id;
                settings.Configuration.Save();
            }

            // The message becomes possible only once more than 62 days have passed since the
            // newest sale's date.
            if (id.SaleDate.AddDays(62) < DateTime.Now)
            {
                //Skip show message randomly
                if (new Random().Next(0, 2) == 0)
                {
                    return;
                }

                ImageSource imgsrc = null;
                // Any exception while building the image is swallowed, leaving imgsrc null, and
                // the message is still shown.
                try
                {
                    imgsrc = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\ToolboxWPF.bin"));
                }
                catch
                {
                }

                messageService.ShowImageMessage("DrabeNia is Cracked!", "I see you use cracked version of DrabeNia. I am very sad that you don't support programmers and theirs work. I hope you will change your mind, please visit www.vendor.example and register your copy of program. Thank you.", imgsrc);
            }
        }
    }
}
