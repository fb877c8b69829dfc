/*
 * Declares composing an email with a signature and an attachment, and checking an address's
 * syntax.
 */
namespace DrabeNia.Abstract
{
    public interface ISendEmail
    {
        void SendEmail(string emailFrom, string emailTo, string subject, string signature, string attachment, string attachmentName, string tempPath);

        bool IsEmailValid(string emailaddress);
    }
}
