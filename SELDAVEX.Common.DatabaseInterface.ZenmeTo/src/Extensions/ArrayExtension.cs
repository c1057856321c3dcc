/*
 * Byte array helpers that build a new concatenated array, or search for a text marker in bytes
 * decoded as ASCII.
 */
using System;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions
{
    internal static class ArrayExtension
    {
        public static byte[] AppendArray(this byte[] a, byte[] b)
        {
            var c = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, c, 0, a.Length);
            Buffer.BlockCopy(b, 0, c, a.Length, b.Length);
            return c;
        }

        public static byte[] AppendArray(this byte[] a, byte[] b, int offsetB)
        {
            // Skips the first offsetB bytes of b: with a of 2 bytes, b of 5 and offsetB 3, the
            // result holds 4 bytes.
            var c = new byte[a.Length + b.Length - offsetB];
            Buffer.BlockCopy(a, 0, c, 0, a.Length);
            Buffer.BlockCopy(b, offsetB, c, a.Length, b.Length - offsetB);
            return c;
        }

        public static int IndexEndOf(this byte[] a, string searchString)
        {
            var index = 0;
            if (a.Length != 0)
            {
                var ascii = new System.Text.ASCIIEncoding();
                var str = ascii.GetString(a);
                // For "abcXYZ" and "XYZ", IndexOf gives 3, so the result is 4 + 3 = 7. No match,
                // or an empty array, gives 0.
                index = (str.IndexOf(searchString, StringComparison.Ordinal) + 1);
                if (index > 0) index += searchString.Length;
            }
            return index;
        }
    }
}
