using System;
using System.Collections.Generic;

namespace WURFL.Matchers.StringMatcher
{
    internal static class StringMatchers
    {
        /// <summary>
        /// The key sharing the longest prefix with target, when that prefix is at least tolerance
        /// characters long; otherwise null. Of keys sharing equally long prefixes, the first wins.
        /// </summary>
        public static string LongestCommonPrefix(IEnumerable<string> keys, string target, int tolerance)
        {
            string best = null;
            var bestLength = -1;
            foreach (var key in keys)
            {
                var length = CommonPrefixLength(key, target);
                if (length > bestLength)
                {
                    best = key;
                    bestLength = length;
                }
            }
            return bestLength >= tolerance ? best : null;
        }

        /// <summary>
        /// The key nearest to target by edit distance, when that distance is at most tolerance;
        /// otherwise null. Only keys sharing the first prefixLength characters of target are
        /// compared.
        /// </summary>
        public static string LevenshteinDistance(IEnumerable<string> keys, string target, int tolerance, int prefixLength)
        {
            string best = null;
            var bestDistance = tolerance + 1;
            foreach (var key in keys)
            {
                if (Math.Abs(key.Length - target.Length) >= bestDistance ||
                    CommonPrefixLength(key, target) < Math.Min(prefixLength, target.Length))
                {
                    continue;
                }
                var distance = Distance(key, target);
                if (distance < bestDistance)
                {
                    best = key;
                    bestDistance = distance;
                }
            }
            return best;
        }

        private static int CommonPrefixLength(string first, string second)
        {
            var length = Math.Min(first.Length, second.Length);
            var i = 0;
            while (i < length && first[i] == second[i])
            {
                i++;
            }
            return i;
        }

        private static int Distance(string first, string second)
        {
            var previous = new int[second.Length + 1];
            var current = new int[second.Length + 1];
            for (var j = 0; j <= second.Length; j++)
            {
                previous[j] = j;
            }
            for (var i = 1; i <= first.Length; i++)
            {
                current[0] = i;
                for (var j = 1; j <= second.Length; j++)
                {
                    var cost = first[i - 1] == second[j - 1] ? 0 : 1;
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                var swap = previous;
                previous = current;
                current = swap;
            }
            return previous[second.Length];
        }
    }
}
