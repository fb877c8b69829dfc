using System;
using System.IO;
using System.Linq;
using System.Net.Mail;

namespace DrabeNia.Common
{
    public static class MailMessageExtensions
    {
        /// <summary>
        /// Writes the message as an .eml file, which a mail program opens as a draft when the
        /// X-Unsent header is added. SmtpClient writes it to a pickup folder; nothing is sent.
        /// </summary>
        public static void Save(this MailMessage message, string fileName, bool addUnsentHeader)
        {
            if (addUnsentHeader)
            {
                message.Headers["X-Unsent"] = "1";
            }

            var pickupDirectory = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pickupDirectory);
            try
            {
                using (var client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = pickupDirectory })
                {
                    client.Send(message);
                }

                File.Copy(Directory.GetFiles(pickupDirectory, "*.eml").Single(), fileName, true);
            }
            finally
            {
                Directory.Delete(pickupDirectory, true);
            }
        }
    }
}
