using System;
using System.Globalization;
using System.Text;

namespace ZenveNo.WELBEVIO.Logic
{
    /// <summary>
    /// Binary data as text, two hex digits a byte: the client export file stores pictures and test
    /// data this way.
    /// </summary>
    public class HexEncoding
    {
        /// <summary>
        /// No data (null) gives an empty string, which GetBytes reads back as no bytes.
        /// </summary>
        public static string ToString(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder();

            if (bytes != null)
            {
                foreach (byte b in bytes)
                {
                    hex.Append(b.ToString("X2", CultureInfo.InvariantCulture));
                }
            }

            return hex.ToString();
        }

        /// <summary>
        /// Characters that are not hex digits are skipped, and a last digit without a partner is
        /// dropped; discarded counts both.
        /// </summary>
        public static byte[] GetBytes(string hexString, out int discarded)
        {
            StringBuilder digits = new StringBuilder();
            discarded = 0;

            foreach (char c in hexString)
            {
                if (Uri.IsHexDigit(c))
                {
                    digits.Append(c);
                }
                else
                {
                    discarded++;
                }
            }

            if (digits.Length % 2 != 0)
            {
                digits.Length--;
                discarded++;
            }

            byte[] bytes = new byte[digits.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(digits.ToString(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return bytes;
        }
    }
}
