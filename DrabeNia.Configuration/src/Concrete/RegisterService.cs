/*
 * Stores a registration email and code, plus a date, under a per-user registry key, and checks the
 * stored pair through the native Compare function. AddSrialRegistryKey writes the pair.
 * IsRegistered reads it back, keeps the code in serial, and passes both values to VerifySerial,
 * which lower-cases the code before the native call.
 */
using Microsoft.Win32;
using DrabeNia.Configuration.Abstract;
using System;
using System.Runtime.InteropServices;

namespace DrabeNia.Configuration.Concrete
{
    public class RegisterService : IRegisterService
    {

        [DllImport("Compare.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Compare(string key, string email);

        /// <summary>
        /// Stored under HKCU\SOFTWARE\DrabeNia for the current user.
        /// </summary>
        string registryPath = $@"SOFTWARE\{appDataFolder}";
        /// <summary>
        /// These are the value names under the key. registryPath is built from appDataFolder.
        /// </summary>
        const string codeName = "Code";
        const string sourceName = "Email";
        const string trialDateName = "Point";
        const string appDataFolder = "DrabeNia";
        /// <summary>
        /// Filled only by IsRegistered, so Serial returns an empty string until that method has
        /// found a stored code.
        /// </summary>
        string serial;
        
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
        }
             
        
        public void AddSrialRegistryKey(string email, string code)
        {
            // CreateSubKey opens the key if it already exists, so earlier values are overwritten
            // rather than duplicated.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath);
            key.SetValue(sourceName, email);
            key.SetValue(codeName, code);
            key.Close();
        }


        public void AddRegistryTrialDate(DateTime date)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath);
            // Stored as the long from DateTime.ToBinary, so reading it back needs
            // DateTime.FromBinary.
            key.SetValue(trialDateName, date.ToBinary());
            key.Close();
        }


        public bool IsRegistered()
        {

            RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath);
            if (key == null)
            {
                return false;
            }
            else
            {
                // If either value is missing, GetValue returns null and ToString throws. That
                // exception is caught and reported as not registered.
                try
                {
                    var source = key.GetValue(sourceName).ToString();
                    serial = key.GetValue(codeName).ToString();
                    return VerifySerial(source, serial);

                  

                }
                catch
                {
                    return false;
                }
            }
        }

        public bool VerifySerial(string source, string serial)
        {
            return Compare(serial.ToLower(), source);
        }
    }
}
