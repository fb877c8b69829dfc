using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace SnChck
{
    public class SerialKeys
    {
        /// <summary>
        /// Must stay in step with VerifySerial, since both derive the serial through the same
        /// GetMd5Hash and GetString steps.
        /// </summary>
        public static string GenerateSerial(string source)
        {
            using (MD5 md5Hash = MD5.Create())
            {
                string hash = GetMd5Hash(md5Hash, source);
                string result = GetString(hash);
                return result;
            }
        }
        public static bool VerifySerial(string source, string serail)
        {
            using (MD5 md5Hash = MD5.Create())
            {
                string sourceHash = GetMd5Hash(md5Hash, source);
                string result = GetString(sourceHash);

                // The comparison ignores case, so a lowercase serial still verifies. The source
                // string is hashed as given, so any change in its case or whitespace yields a
                // different serial.
                StringComparer comparer = StringComparer.OrdinalIgnoreCase;
                if (comparer.Compare(result, serail) == 0)
                    return true;
                return false;
            }
        }
        private static string GetMd5Hash(MD5 md5Hash, string input)
        {

            // Convert the input string to a byte array and compute the hash.
            byte[] sourceBytes = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));


            // Create a new StringBuilder to collect the bytes 
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data  
            // and format each one as a hexadecimal string.
            for (int i = 0; i < sourceBytes.Length; i++)
            {
                // x2 gives two lowercase digits per byte, so the 16-byte MD5 hash always becomes
                // 32 characters.
                sBuilder.Append(sourceBytes[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Picks 12 of the 32 hex digits, which keeps every index in range, and returns an
        /// uppercase XXXX-XXXX-XXXX string of 14 characters.
        /// </summary>
        private static string GetString(string hash)
        {
            StringBuilder str = new StringBuilder();
            str.Append(hash[5]);
            str.Append(hash[30]);
            str.Append(hash[6]);
            str.Append(hash[8]);
            str.Append("-");
            str.Append(hash[9]);
            str.Append(hash[19]);
            str.Append(hash[22]);
            str.Append(hash[18]);
            str.Append("-");
            str.Append(hash[11]);
            str.Append(hash[7]);
            str.Append(hash[28]);
            str.Append(hash[15]);

            return str.ToString().ToUpper();
        }
    }
}
