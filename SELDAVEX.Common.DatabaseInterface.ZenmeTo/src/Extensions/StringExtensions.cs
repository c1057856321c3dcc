/*
 * Provides extension helpers that build CSV fields, format Guids, and convert between DateTime and
 * the compact yyyyMMddHHmmss text used for stored dates. The string-based date formatters first
 * parse through FromDateTimeDb, so they expect that exact 14-digit layout. ToISO8601String writes
 * that same layout back.
 */
using System;
using System.Globalization;
using System.Text;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions
{
    static class StringExtensions
    {
        /// <summary>
        /// Every field, including the last in a row, ends with a comma.
        /// </summary>
        public static void AppendCsv(this StringBuilder sb, int data)
        {
            sb.Append(data + ",");
        }
        /// <summary>
        /// Wraps the text in double quotes before the trailing comma; a null string becomes an
        /// empty quoted field.
        /// </summary>
        public static void AppendCsv(this StringBuilder sb, string data)
        {
            sb.Append(data.Encaps() + ",");
        }

        /// <summary>
        /// Null becomes an empty string; otherwise the D format gives hyphenated 8-4-4-4-12 hex
        /// groups.
        /// </summary>
        public static String ConvertToString(this Guid? guid)
        {
            return guid == null ? "" : guid.Value.ToString("D");
        }

        public static String ConvertToString(this Guid guid)
        {
            return guid.ToString("D");
        }

        public static String Encaps(this String input)
        {
            return "\"" + input + "\"";
        }
        /// <summary>
        /// Returns year, month and day run together, each padded to two digits, so month 3 gives
        /// 03.
        /// </summary>
        public static String ToPaddedDate(this String date)
        {
            var d = date.FromDateTimeDb();
            return String.Format("{0}{1}{2}",
                d.Year.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                d.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                d.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
        }

        public static String ToPaddedDate(this DateTime date)
        {
            return String.Format("{0}{1}{2}",
                date.Year.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                date.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                date.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
        }

        /// <summary>
        /// The format receives the padded year, month and day as {0}, {1} and {2}, so "{2}.{1}.{0}"
        /// gives day.month.year.
        /// </summary>
        public static String ToFormattedDate(this String date, String format)
        {
            var d = date.FromDateTimeDb();
            return String.Format(format,
                d.Year.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                d.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                d.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
        }

        public static String ToFormattedDate(this DateTime dt, String format)
        {
            return String.Format(format,
                dt.Year.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                dt.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                dt.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
        }

        public static String ToPaddedFilename(this String date, String extension)
        {
            var d = date.FromDateTimeDb();
            return ToPaddedFilename(d, extension);
        }

        /// <summary>
        /// Produces year-month-day - hour-minute-second.extension on a 24-hour clock, with the year
        /// left unpadded.
        /// </summary>
        public static String ToPaddedFilename(this DateTime date, String extension)
        {
            return String.Format("{0}-{1}-{2} - {3}-{4}-{5}.{6}",
                date.Year,
                date.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                date.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                date.Hour.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                date.Minute.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                date.Second.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'),
                extension);
        }

        /// <summary>
        /// Empty input yields today at midnight, and null input throws on the Length check; other
        /// text is parsed with the invariant culture.
        /// </summary>
        public static DateTime ToDateTime(this String date)
        {
            var d = DateTime.Today;

            if(date.Length > 0)
            {
                d = Convert.ToDateTime(date, CultureInfo.InvariantCulture);
            }
            return d;
        }

        /// <summary>
        /// Needs exactly 14 digits; on a mismatch TryParseExact leaves parsed at DateTime.MinValue,
        /// which is returned.
        /// </summary>
        public static DateTime FromDateTimeDb(this String date)
        {
            try
            {  
                DateTime parsed;
                DateTime.TryParseExact(date, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed);
                return parsed;
            }
            catch
            {
                return DateTime.Today;
            }
        }

        /// <summary>
        /// Writes the layout FromDateTimeDb reads, so values round-trip to the second.
        /// </summary>
        public static String ToISO8601String(this DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Throws FormatException for non-Guid text.
        /// </summary>
        public static Guid ToGuid(this String guid)
        {
            return Guid.Parse(guid);
        }
    }
}
