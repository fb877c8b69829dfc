/*
 * Keeps licence and trial data under one per-user registry key. Registration writes an email and
 * code pair, and checkIfRegistered reads them back, caches the code in serial and lets
 * SerialKeys.VerifySerial judge them. The trial start is stored as a binary DateTime, and
 * calculateTrial turns such a date into days left.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace SnChck
{
    public class Register
    {
        private static string codeName = "Code";
        private static string sourceName = "Email";
        private static string trialDateName = "Point";
        private static string appDataFolder = "DrabeNia";
        public static string registryPath = string.Format("SOFTWARE\\{0}", appDataFolder);

        private static string serial;
        public static string Serial
        {
            get
            {
                // Stays empty until checkIfRegistered has read a code, whether or not that code
                // verified.
                if (string.IsNullOrEmpty(serial)) return string.Empty;
                else return serial;
            }
        }
        /// <param name="date">Trialdate</param>
        /// <returns>
        /// integer number (30 day trial period) from Trialdate
        /// </returns>
        public static int calculateTrial(DateTime date)
        {
            int expirePoint = 30;
            int result = 0;

            try
            {
                TimeSpan trialpoints = date.Subtract(DateTime.Now);
                // Days drops partial days, so a date 10.7 days ago gives points 10 and result 20;
                // a future date gives more than 30, and one over 30 days old gives a negative
                // value.
                int points = int.Parse((-1 * trialpoints.Days).ToString());
                result = expirePoint - points;
            }
            catch
            {
                result = 0;
            }

            return result;
        }
        public static void AddSrialRegistryKey(string email, string code)
        {
            RegistryKey key;
            // CreateSubKey also opens an existing key, so calling again overwrites earlier values.
            key = Registry.CurrentUser.CreateSubKey(registryPath);

            key.SetValue(sourceName, email);
            key.SetValue(codeName, code);
            key.Close();
        }
        public static void AddRegistryTrialDate(DateTime date)
        {
            RegistryKey key;
            key = Registry.CurrentUser.CreateSubKey(registryPath);

            //write bytes to register.( because the '.' sparator causes parse operation exception while reading value on system different language)
            key.SetValue(trialDateName, date.ToBinary());
            key.Close();
        }
        public static bool checkIfRegistered()
        {
            //check if registry key is created.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath);
            if (key == null)
                return false;
            else
            {
                try
                {
                    // A missing value makes GetValue return null, so ToString throws and the catch
                    // returns false.
                    string email = key.GetValue(sourceName).ToString();
                    serial = key.GetValue(codeName).ToString();
                    return SnChck.SerialKeys.VerifySerial(email, serial);
                }
                catch { return false; }
            }

        }
    }
}
