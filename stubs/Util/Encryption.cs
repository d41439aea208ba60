// Stand-in for the in-house Util library: AES encryption of short texts (Base64 cipher text).
using DGBusinessContext;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Util
{
    public static class Encryption
    {
        /// <summary>
        /// AES-CBC with the given key and iv (UTF-8 text); the result is Base64. Empty text stays empty.
        /// </summary>
        public static string EncodeAES(string text, string key, string iv)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            using (Aes aes = CreateAes(key, iv))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DecodeAES(string text, string key, string iv)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            using (Aes aes = CreateAes(key, iv))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Decrypts a text encrypted with the account key and iv of SecurContext (the book id in a
        /// .gepbook header). Text that does not decrypt gives an empty string.
        /// </summary>
        public static string Decrypt(string text)
        {
            try
            {
                return DecodeAES(text, SecurContext.GetAccAesKey(), SecurContext.GetAccAesIV());
            }
            catch (FormatException)
            {
                return "";
            }
            catch (CryptographicException)
            {
                return "";
            }
        }

        private static Aes CreateAes(string key, string iv)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = Encoding.UTF8.GetBytes(iv);
            return aes;
        }
    }
}
