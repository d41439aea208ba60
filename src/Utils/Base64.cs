/*
 * Converts text to Base64 through its UTF-8 bytes, and back. Decoding throws FormatException when
 * the input is not valid Base64.
 */
using System;
using System.Text;

namespace DigiBook.Utils
{
    /// <summary>
    /// Base64 of UTF-8 text.
    /// </summary>
    public static class Base64
    {
        public static string EncodeBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string DecodeBase64(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
