/*
 * Extension helpers for scanning user-agent strings. The single-character finders return -1 when
 * the character is absent. IndexOfOrLength returns the string's length instead, so a caller can
 * cut up to the result without checking for a miss. The any/all tests loop over a params array, so
 * they take either loose arguments or one array.
 */
using System;

namespace WURFL.Commons
{
    internal static class StringUtils
    {
        /// <summary>
        /// Equal to the -1 that String.IndexOf returns on a miss, which IndexOfOrLength compares
        /// against.
        /// </summary>
        public const int IndexNotFound = -1;
        public const string EmptyString = "";

        public static int FirstSlash(this string value)
        {
            return value.IndexOf('/');
        }

        public static int FirstSpace(this string value)
        {
            return value.IndexOf(' ');
        }

        public static int FirstCloseParenthesis(this string value)
        {
            return value.IndexOf(')');
        }

        /// <summary>
        /// The index of target, or the length of value when target is absent.
        /// </summary>
        public static int IndexOfOrLength(this string value, string target)
        {
            return IndexOfOrLength(value, target, 0);
        }

        public static int IndexOfOrLength(this string value, string target, int startIndex)
        {
            // Ordinal comparison, so case and culture never change the index; startIndex must lie
            // within 0..Length or IndexOf throws.
            var index = value.IndexOf(target, startIndex, StringComparison.Ordinal);
            // For example, "Mozilla/5.0 (X)" searched for ";" has no hit and gives 15, its length.
            return index == IndexNotFound ? value.Length : index;
        }

        public static bool StartsWithAnyOf(this string value, params string[] prefixes)
        {
            foreach (var prefix in prefixes)
            {
                // With no prefixes the loop never runs and the result is false.
                if (value.StartsWith(prefix, StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        public static bool ContainsAnyOf(this string value, params string[] needles)
        {
            foreach (var needle in needles)
            {
                if (value.Contains(needle))
                    return true;
            }
            return false;
        }

        public static bool ContainsAllOf(this string value, params string[] needles)
        {
            foreach (var needle in needles)
            {
                // With no needles the loop never runs and the result is true.
                if (!value.Contains(needle))
                    return false;
            }
            return true;
        }
    }
}
