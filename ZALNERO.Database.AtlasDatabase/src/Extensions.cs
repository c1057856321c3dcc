/*
 * Conversion helpers used by the entity wrappers. Dates go to and from a fixed 14-digit string
 * (four-digit year, then two digits each for month, day, 24-hour hour, minute and second, with no
 * separators). Locale ids map to country names and GeoIds, and UTF-8 text maps to and from bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;


namespace ZALNERO.Database.AtlasDatabase
{
    public static class Extensions
    {
        public static string DateTimeToString(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        public static string ToISO8601String(this DateTime dateTime)
        {
            return DateTimeToString(dateTime);
        }

        public static DateTime FromISO8601String(this string dateTime)
        {
            DateTime date;
            // The return value is ignored; on failure TryParseExact leaves date as
            // DateTime.MinValue, which is what callers then get.
            DateTime.TryParseExact(dateTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            return date;
        }

        public static string CountryFromLcid(int lcid)
        {
            try
            {
                // Zero means no country and returns null, while an unknown id or any exception
                // returns an empty string.
                if (lcid == 0)
                    return null;

                var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                var country = cultures.Where(ci => ci.LCID == lcid).Select(ci => new RegionInfo(ci.LCID)).FirstOrDefault();
                return country != null ? country.DisplayName : "";
            }
            catch
            {
                return "";
            }
        }


        public static int GeoId(this int lcid)
        {
            try
            {
                // RegionInfo throws ArgumentException for an unknown id, which maps to 0; other
                // exceptions propagate.
                return new RegionInfo(lcid).GeoId;
            }
            catch(ArgumentException)
            {
                return 0;
            }
        }


        public static string ToStringFromUTF8(this byte[] arrayBytes)
        {
            if (arrayBytes == null)
                return "";

            using (var ms = new MemoryStream(arrayBytes))
            {
                ms.Position = 0;
                // StreamReader decodes as UTF-8 by default and skips a leading byte-order mark.
                var reader = new StreamReader(ms);
                return reader.ReadToEnd();
            }
        }

        public static byte[] ToByteArrayUTF8(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return new byte[0];

            return Encoding.UTF8.GetBytes(str);
        }
    }
}
