/*
 * Stores a registration pair (an email and a code) and a trial date as values under the current
 * user's SOFTWARE\DrabeNia registry key, and checks the pair through a native function.
 * AddSrialRegistryKey writes the pair. checkIfRegistered reads it back, keeps the code in the
 * static serial field and hands both values to Compare through VerifySerial. Serial therefore
 * stays empty until checkIfRegistered has read a code.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace FakturaMVVM.Infrastructure
{
    public class Register
    {
        /// <summary>
        /// Forms the key path under HKEY_CURRENT_USER, as SOFTWARE\DrabeNia.
        /// </summary>
        const string appDataFolder = "DrabeNia";

        static string codeName = "Code";
        static string sourceName = "Email";
        static string trialDateName = "Point";

        public static string registryPath = string.Format(@"SOFTWARE\{0}", appDataFolder);

        static string serial = null;
        public static string Serial
        {
            get
            {
                // Returns Empty instead of null, so callers get "" both before any read and when
                // the stored code is empty.
                if (string.IsNullOrEmpty(serial)) return string.Empty;

                return serial;
            }
        }

        /// <summary>
        /// The I1 return marshalling reads the native result as one byte, so any nonzero byte
        /// becomes true.
        /// </summary>
        [DllImport("Compare.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Compare(string key, string email);

        public static void AddSrialRegistryKey(string email, string code)
        {
            // CreateSubKey opens the key when it already exists, so a second call overwrites both
            // values.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(registryPath);

            rk.SetValue(sourceName, email);
            rk.SetValue(codeName, code);
            rk.Close();
        }

        public static void AddRegistryTrialDate(DateTime date)
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(registryPath);
            // ToBinary packs the date and its Kind into one long, which DateTime.FromBinary can
            // turn back into the same date.
            rk.SetValue(trialDateName, date.ToBinary());
            rk.Close();
        }

        public static bool checkIfRegistered()
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryPath);

            // A missing key means the user was never registered, so this returns false without
            // throwing.
            if (rk == null)
            {
                return false;
            }

            // A missing value makes GetValue return null, and ToString then throws. The catch
            // turns that, or any failure of the native call, into false.
            try
            {
                string email = rk.GetValue(sourceName).ToString();
                // The code is cached here before verification, so Serial holds it even when the
                // check fails.
                serial = rk.GetValue(codeName).ToString();

                return VerifySerial(email, serial);
            }
            catch
            {
                return false;
            }
        }

        public static bool VerifySerial(string source, string serial)
        {
            // Only the code is lowercased before the native call; the email is passed as stored.
            return Compare(serial.ToLower(), source);
        }
    }
}
