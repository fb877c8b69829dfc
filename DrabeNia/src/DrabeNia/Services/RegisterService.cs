/*
 * Keeps registration state in the current user's registry under SOFTWARE\DrabeNia: an email and
 * code pair written on registration, and a trial date. IsRegistered reads the pair and checks the
 * code against the email through SerialKeys.VerifySerial. It then rejects a valid serial that
 * appears in a blacklist made of a local list plus one downloaded by the web client. IsCracked
 * builds on IsRegistered and reuses the registry key that IsRegistered opened.
 */
namespace DrabeNia.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Win32;
    using DrabeNia.Modules.Settings;
    using System;
    using DrabeNia.Shared.Infrastructure;
    using System.Runtime.InteropServices;

    public class RegisterService : IRegisterService
    {
        const string codeName = "Code";
        const string sourceName = "Email";
        const string trialDateName = "Point";
        const string appDataFolder = "DrabeNia";
        string registryPath = $"SOFTWARE\\{appDataFolder}";
        private readonly IWebClientService webServiceClient;
        private readonly IMessageService messageService;
        private string serial;
        /// <summary>
        /// Starts empty, and nothing in this class adds to it, so only downloaded entries can
        /// match.
        /// </summary>
        private List<string> BlackList = new List<string>();
        private RegistryKey registryKey;

        // The serial check of 006_SnChck, in place of the native Compare.dll.
        private static bool Compare(string key, string email) => SnChck.SerialKeys.VerifySerial(email, key);

        public IConfigurationSettings Configuration { get; set; }

        public RegisterService(IWebClientService webServiceClient, IMessageService messageService)
        {
            this.webServiceClient = webServiceClient;
            this.messageService = messageService;
        }

        public string Serial
        {
            get
            {
                if (string.IsNullOrEmpty(serial))
                {
                    return string.Empty;
                }

                return serial;
            }

            set
            {
                serial = value;
            }
        }

        /// <summary>
        /// Opens the key read-only and caches it. When the key is missing, OpenSubKey returns null,
        /// nothing is cached, and later reads try again.
        /// </summary>
        private RegistryKey RegistryKey
        {
            get
            {
                if (registryKey == null)
                {
                    registryKey = Registry.CurrentUser.OpenSubKey(registryPath);
                }

                return registryKey;
            }
        }

        public void AddSrialRegistryKey(string email, string code)
        {
            // CreateSubKey opens the key for writing, creating it if needed; the cached read-only
            // key is a separate handle.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath);
            key.SetValue(sourceName, email);
            key.SetValue(codeName, code);
            key.Close();
        }

        public void AddRegistryTrialDate(DateTime date)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath);
            // Stored in 64-bit ToBinary form, so DateTime.FromBinary can restore it along with its
            // Kind.
            key.SetValue(trialDateName, date.ToBinary());
            key.Close();
        }

        public bool IsRegistered()
        {
            bool isregistered = false;

            if (RegistryKey == null)
            {
                return isregistered;
            }

            try
            {
                // A missing value makes GetValue return null and ToString throw, which the catch
                // below turns into "not registered".
                string email = registryKey.GetValue(sourceName).ToString();
                // The serial is stored in the field before the blacklist check, because
                // IsOnBlackList compares against this field.
                serial = registryKey.GetValue(codeName).ToString();
                isregistered = VerifySerial(email, serial);
                if (isregistered && IsOnBlackList())
                {
                    return false;
                }
            }
            catch
            {
                //Errors while reading registry. Maybe non existing registry.
                return false;
            }

            return isregistered;
        }

        public bool IsCracked()
        {
            if (IsRegistered())
            {
                // Uses the registryKey field directly; it is already filled because IsRegistered
                // went through the RegistryKey property.
                string email = registryKey.GetValue(sourceName).ToString();
                if (VerifySerial(email, "aabb", false)) //aabb is valid to cracked serial number
                {
                    return true;
                }
            }

            return false;
        }

        public bool VerifySerial(string source, string serial, bool setVersion = true)
        {
            // The serial is lower-cased before comparison, so its case never matters. setVersion
            // is accepted but has no effect.
            return Compare(serial.ToLower(), source);
        }

        public bool IsOnBlackList()
        {
            // A null list means no download has started. CheckBlackList sets an empty list before
            // it starts fetching in the background, so the check just below may run against a list
            // that is not yet filled.
            if (webServiceClient.BlackList == null)
            {
                webServiceClient.CheckBlackList();
            }

            if (BlackList.Concat(webServiceClient.BlackList).Where(s => s == serial).Any())
            {
                return true;
            }

            return false;
        }
    }
}
