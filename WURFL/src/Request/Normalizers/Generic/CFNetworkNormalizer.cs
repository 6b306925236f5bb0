/*
 * Prepends "CFNetwork/" plus a rounded version to any user agent carrying a CFNetwork token, with
 * the original string following after a space. Other user agents pass through unchanged.
 */
using System.Text;
using System.Text.RegularExpressions;
using WURFL.Request;

namespace Wurfl.Request.Normalizers.Generic
{
    internal class CFNetworkNormalizer : IUserAgentNormalizer
    {
        /// <summary>
        /// Group 1 is the major number; group 2 holds the digits after an optional dot and may be
        /// empty.
        /// </summary>
        private static readonly Regex CFNETWORKPATTERN = new Regex(@"CFNetwork/(\d+)\.?(\d*)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public string Normalize(string userAgent)
        {
            var match = CFNETWORKPATTERN.Match(userAgent);
            if (match.Success)
            {
                var version = GetNormalizedNetworkVersion(match);
                // CFNetwork/454.4.2
                var newUa = new StringBuilder();
                newUa.Append("CFNetwork/").Append(version).Append(" ").Append(userAgent);
                return newUa.ToString();
            }
            return userAgent;
        }

        // get CFNetwork version, normalized as needed
        private string GetNormalizedNetworkVersion(Match match)
        {
            try
            {
                var majorV = (match.Groups[1].Value);
                var minorV = "00";
                if (match.Groups.Count > 2)
                {
                    string minorVersionString = match.Groups[2].Value;
                    // A minor part of zero, or none at all, keeps "00", so "CFNetwork/1.0" gives
                    // "1.00".
                    if (!string.IsNullOrEmpty(minorVersionString) && int.Parse(minorVersionString, System.Globalization.CultureInfo.InvariantCulture) > 0)
                    {
                        minorV = minorVersionString;
                        // The minor part is cut or padded to three digits, and its first two
                        // digits are kept and raised by one when the third exceeds 5. For example,
                        // "548.176" gives "548.18" and "454.4" gives "454.40".
                        if (minorV.Length > 3) minorV = minorV.Substring(0, 3);
                        while (minorV.Length < 3) minorV += '0';

                        var minorBigV = int.Parse(minorV.Substring(0, 2), System.Globalization.CultureInfo.InvariantCulture);
                        var minorSmallV = int.Parse(minorV.Substring(2), System.Globalization.CultureInfo.InvariantCulture);

                        if (minorSmallV > 5)
                            minorBigV++;

                        minorV = minorBigV.ToString();

                    }
                }

                return majorV + '.' + minorV;
            }
            catch
            {
                // A minor part too long for int.Parse throws above, and the version then becomes
                // empty.
                return string.Empty;
            }
        }
    }
}
