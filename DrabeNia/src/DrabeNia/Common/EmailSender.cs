/*
 * Builds an email whose HTML body comes from an RTF signature file and which carries one file
 * attachment. The message is then passed to Save with a temp path, and that path is opened through
 * the shell. SendEmail stores the signature path in a field, and ConvertToHtml reads it back
 * through LoadFlowDocument, so the field must be set before Body is built. The body goes from RTF
 * file to FlowDocument, then to XAML text wrapped in FlowDocument tags, then to HTML. IsEmailValid
 * is an independent, time-limited regex check.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using DrabeNia.Abstract;
using DrabeNia.Converters;
using DrabeNia.Data.Model;

namespace DrabeNia.Common
{
    public class EmailSender : ISendEmail
    {
        /// <summary>
        /// Set at the start of each SendEmail call and read later by LoadFlowDocument, so the most
        /// recent call's path is the one used.
        /// </summary>
        private string signature;

        public void SendEmail(string emailFrom, string emailTo, string subject, string signature, string attachmentPath, string attachmentName, string tempPath)
        {
            this.signature = signature;

            // MailAddress throws on a null, empty or malformed address, before the signature or
            // attachment files are read.
            MailAddress from = new MailAddress(emailFrom);
            MailAddress to = new MailAddress(emailTo);
            // Body is computed inside this initializer, which runs after the signature field was
            // assigned above.
            MailMessage m = new MailMessage(from, to)
            {
                Subject = subject,
                IsBodyHtml = true,
                Body = ConvertToHtml()
            };

            // Name sets the attachment name the recipient sees, in place of the file's own name.
            Attachment attachment = new Attachment(attachmentPath)
            {
                Name = attachmentName
            };

            m.Attachments.Add(attachment);
            m.Save(tempPath, true);
            // Disposing releases the attachment file, so the next draft can overwrite it.
            m.Dispose();

            // The shell execute opens the saved file with whatever program the system
            // associates with its extension.
            Process.Start(new ProcessStartInfo(tempPath) { UseShellExecute = true });
        }

        /// <summary>
        /// Returns a new FlowDocument filled with the content of the RTF file at the stored
        /// signature path.
        /// </summary>
        private FlowDocument LoadFlowDocument()
        {
            FlowDocument document = new FlowDocument();

            // The signature argument is a path to an RTF file, not signature text. A signature
            // that was never saved gives an empty document.
            if (!File.Exists(signature))
            {
                return document;
            }

            using (FileStream fs = new FileStream(signature, FileMode.Open, FileAccess.Read))
            {
                // The range spans the entire empty document, so Load fills all of it.
                TextRange range = new TextRange(document.ContentStart, document.ContentEnd);

                range.Load(fs, DataFormats.Rtf);
            }

            return document;
        }

        public bool IsEmailValid(string emailaddress)
        {
            try
            {
                // IgnoreCase lets the lower-case letter classes in the pattern also match
                // upper-case input.
                var regex = "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";
                // The 250 ms limit bounds backtracking, and a timeout counts as invalid instead of
                // escaping to the caller. A null address throws ArgumentNullException, which this
                // catch does not handle.
                var timeout = TimeSpan.FromMilliseconds(250);
                var result = System.Text.RegularExpressions.Regex.IsMatch(emailaddress, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase, timeout);
                return result;
            }
            catch (System.Text.RegularExpressions.RegexMatchTimeoutException)
            {
                return false;
            }
        }

        private string ConvertToHtml()
        {
            // The saved XAML is wrapped in FlowDocument tags before it is handed to
            // HtmlFromXamlConverter.
            return HtmlFromXamlConverter.ConvertXamlToHtml($"<FlowDocument>{ConvertRtfToXaml(LoadFlowDocument())}</FlowDocument>", false);
        }

        /// <summary>
        /// Saves the whole document's content as XAML into memory, rewinds, and returns the text.
        /// </summary>
        public string ConvertRtfToXaml(FlowDocument document)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                TextRange range = new TextRange(document.ContentStart, document.ContentEnd);

                range.Save(stream, DataFormats.Xaml);

                // Save leaves the position at the end of the stream, so without this rewind
                // ReadToEnd would return nothing.
                stream.Seek(0, SeekOrigin.Begin);

                return new StreamReader(stream).ReadToEnd();
            }
        }
    }
}
