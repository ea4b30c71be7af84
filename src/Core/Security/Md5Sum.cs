/*
 * Returns the lowercase hexadecimal MD5 digest of a string's UTF-8 bytes, two digits per byte.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Core.Security
{
    public static class Md5Sum
    {
        public static string Get(string strToEncrypt)
        {
            var ue = new UTF8Encoding();
            var bytes = ue.GetBytes(strToEncrypt);

            // hash bytes
            byte[] hashBytes;
            using (var md5 = new MD5CryptoServiceProvider())
                hashBytes = md5.ComputeHash(bytes);

            var hashString = string.Empty;
            for (var i = 0; i < hashBytes.Length; i++)
            {
                // Convert.ToString with base 16 writes lowercase and drops a leading zero, e.g. 10
                // becomes "a", padded to "0a".
                hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
            }

            // An MD5 digest is always 16 bytes, giving 32 characters, so this padding never adds
            // anything.
            return hashString.PadLeft(32, '0');
        }
    }
}
