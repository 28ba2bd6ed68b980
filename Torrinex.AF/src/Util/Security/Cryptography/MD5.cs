/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 uppercase
 * hexadecimal characters.
 */
using System;
using System.Security.Cryptography;

namespace Torrinex.AF.Util.Security.Cryptography
{
    public class MD5
    {
        public static string Encript(string srcData)
        {
            string retData = "";

            byte[] data = System.Text.Encoding.UTF8.GetBytes(srcData);

            System.Security.Cryptography.MD5 md = new MD5CryptoServiceProvider();
            byte[] hash = md.ComputeHash(data);

            for (int i = 0; i < hash.Length; i++)
            {
                // X2 already gives two uppercase digits per byte, so the final ToUpper changes
                // nothing.
                retData += string.Format("{0:X2}", hash[i]);
            }

            return retData.ToUpper();
        }

    }
}
