/*
 * Converts text to and from Base64 via its UTF-8 bytes; decoding invalid Base64 throws.
 */
using System;
using System.Text;

namespace VelriVia.service
{
    public static class Helper
    {
        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Base64Decode(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
