using System.Globalization;

namespace WURFL.Commons
{
    internal static class TypeUtils
    {
        /// <summary>
        /// True only for "true"; anything else, null included, is false.
        /// </summary>
        public static bool ToBool(string value)
        {
            return "true".Equals(value);
        }

        public static int ToInt(string value, int fallback)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
        }
    }
}
