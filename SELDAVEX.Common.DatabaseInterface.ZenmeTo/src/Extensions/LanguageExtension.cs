/*
 * Maps a Windows LCID to the region part of a specific culture's display name. It gives an empty
 * string for null, 0 or an LCID that matches no specific culture.
 */
using System.Globalization;
using System.Linq;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions
{
    internal static class LanguageExtension
    {
        public static string GetCountryNamefromLcid(this int? lcid)
        {
            return !lcid.HasValue ? string.Empty : lcid.Value.GetCountryNamefromLcid();
        }

        public static string GetCountryNamefromLcid(this int lcid)
        {
            // Return culture name from LCID
            var countryName = string.Empty;
            if (lcid == 0) return countryName;
            var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            var culture = cultures.FirstOrDefault(ci => ci.LCID == lcid);
            if (culture != null)
            {
                countryName = culture.DisplayName;
                var pos = countryName.LastIndexOf("(", System.StringComparison.Ordinal);
                // Takes the text inside the last parentheses. "English (United States)" has "(" at
                // 8, so it returns the 13 characters from 9, "United States", in the current UI
                // language.
                countryName = countryName.Substring(pos + 1, countryName.Length - pos - 2);
            }
            return countryName;
        }
    }
}
