using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using System;
using System.Text;

namespace VelriVia.utils
{
    /// <summary>
    /// Blowfish over UTF-8 text. The enciphered text is Base64, so it holds none of the delimiters
    /// '.', ':' and '*' that the stored user entries are split on.
    /// </summary>
    public class Blowfish
    {
        private readonly KeyParameter key;

        public Blowfish(string key)
        {
            this.key = new KeyParameter(Encoding.UTF8.GetBytes(key));
        }

        public string Encipher(string text)
        {
            return Convert.ToBase64String(Run(true, Encoding.UTF8.GetBytes(text)));
        }

        public string Decipher(string text)
        {
            // A missing password is passed as "", which has no block to decipher.
            if (text.Length == 0)
            {
                return "";
            }
            return Encoding.UTF8.GetString(Run(false, Convert.FromBase64String(text)));
        }

        private byte[] Run(bool encipher, byte[] input)
        {
            var cipher = new PaddedBufferedBlockCipher(new EcbBlockCipher(new BlowfishEngine()));
            cipher.Init(encipher, key);
            return cipher.DoFinal(input);
        }
    }
}
