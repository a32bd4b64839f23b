using System;
using System.Security.Cryptography;
using System.Text;

namespace Fentevex
{
    /// <summary>
    /// Encrypts the studio id put in a shared link; the site decrypts it with the same key.
    /// </summary>
    class Encryption
    {
        private const string Key = "StudioDirectoryShareKey!";

        /// <summary>
        /// TripleDES (ECB, PKCS7) over the UTF-8 text, Base64 output. With useHashing the key is
        /// its MD5 hash; without, the key's own 24 bytes.
        /// </summary>
        public static string Encrypt(string text, bool useHashing)
        {
            byte[] keyArray;
            if (useHashing)
            {
                using (MD5 md5 = MD5.Create())
                {
                    keyArray = md5.ComputeHash(Encoding.UTF8.GetBytes(Key));
                }
            }
            else
            {
                keyArray = Encoding.UTF8.GetBytes(Key);
            }
            using (TripleDES tdes = TripleDES.Create())
            {
                tdes.Key = keyArray;
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] result = tdes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(result);
            }
        }
    }
}
