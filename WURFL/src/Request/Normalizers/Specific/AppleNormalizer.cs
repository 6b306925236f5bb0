/*
 * Rewrites iOS app, system and SDK user agents into Safari-style strings. Three patterns (an app
 * string with Scale, a server-bag string and a device-model prefix) are tried in order. The first
 * hit supplies an iOS version, which is placed with underscores into a fixed Mobile Safari
 * template chosen by device name, and the original string is appended. Failing those, an embedded
 * Mozilla string is pulled out of an SDK wrapper, or a "CPU iOS" token is reworded to Safari's
 * form; anything else is returned unchanged.
 */
using System.Text;
using System.Text.RegularExpressions;
using WURFL.Request;

namespace Wurfl.Request.Normalizers.Specific {
    internal class AppleNormalizer : IUserAgentNormalizer
    {
        /// <summary>
        /// For example, "App/2.1 (iPhone; iOS 8.1; Scale/2.00)" captures "8.1".
        /// </summary>
        private static readonly Regex IosScaleRegex = new Regex(@"^[^/]+?/[\d\.]+? \(i[A-Za-z]+; iOS ([\d\.]+); Scale/[\d\.]+\)$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex ServerBagRegex = new Regex(@"^server-bag \[iPhone OS,([\d\.]+),", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// For example, "iPhone7,2/8.1.3" captures "8.1.3", which later becomes "8_1_3".
        /// </summary>
        private static readonly Regex IosVerRegex = new Regex(@"^i(?:Phone|Pad|Pod)\d+?,\d+?/([\d\.]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex IosSdkRegex = new Regex(@"^iOSClientSDK/\d+\.+[0-9\.]+ +?\((Mozilla.+)\)$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex CpuIosRegex = new Regex(@"CPU iOS \d+?\.\d+?", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex CpuIPhoneRegex = new Regex(@"(CPU(?: iPhone)? OS [\d\.]+ like)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex VersionRegex = new Regex(@"CPU(?: iPhone)? OS ([\d\.]+) like", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public string Normalize(string userAgent)
        {
            var match = IosScaleRegex.Match(userAgent);

            if (!match.Success)
            {
                match = ServerBagRegex.Match(userAgent);
            }

            // Yes, we can match against the "catch-all" regex first because 
            // we've already confirmed this is an iOS based UA.
            if (!match.Success)
            {
                match = IosVerRegex.Match(userAgent);
            }

            if (match.Success)
            {
                string ver = match.Groups[1].Value.Replace('.', '_');
                var sb = new StringBuilder(50);

                if (userAgent.Contains("iPad"))
                {
                    // See https://developer.apple.com/library/prerelease/ios/documentation/userexperience/conceptual/webcontent/Articles/CreatingCustomUA.html
                    return sb.Append("Mozilla/5.0 (iPad; CPU OS ").Append(ver)
                        .Append(" like Mac OS X) AppleWebKit/538.39.2 (KHTML, like Gecko) Version/7.0 Mobile/12A4297e Safari/9537.53 ")
                        .Append(userAgent).ToString();
                }

                // "iPod touch" is tested before the plain "iPod" check, which would also accept
                // it.
                if (userAgent.Contains("iPod touch"))
                {
                    return sb.Append("Mozilla/5.0 (iPod touch; CPU iPhone OS ").Append(ver)
                        .Append(" like Mac OS X) AppleWebKit/538.41 (KHTML, like Gecko) Version/7.0 Mobile/12A307 Safari/9537.53 ")
                        .Append(userAgent).ToString();
                }

                if (userAgent.Contains("iPod"))
                {
                    return sb.Append("Mozilla/5.0 (iPod; CPU iPhone OS ").Append(ver)
                        .Append(" like Mac OS X) AppleWebKit/538.41 (KHTML, like Gecko) Version/7.0 Mobile/12A307 Safari/9537.53 ")
                        .Append(userAgent).ToString();
                }

                // Any other match, including server-bag strings naming neither iPad nor iPod, gets
                // the iPhone template.
                return sb.Append("Mozilla/5.0 (iPhone; CPU iPhone OS ").Append(ver)
                    .Append(" like Mac OS X) AppleWebKit/601.1.10 (KHTML, like Gecko) Version/8.0 Mobile/12E155 Safari/600.1.4 ")
                    .Append(userAgent).ToString();
            }

            // iOS based SDK
            // iOSClientSDK/1.2.0 (Mozilla/5.0 (iPad; CPU OS 5_0_1 like Mac OS X) AppleWebKit/534.46 (KHTML, like Gecko) Mobile/9A405) libcurl/7.19.7 OpenSSL/0.9.8l zlib/1.2.3
            match = IosSdkRegex.Match(userAgent);

            if (match.Success)
            {
                // Only the text inside the outer parentheses, starting at "Mozilla", is returned,
                // and the SDK prefix is dropped.
                return match.Groups[1].Value;
            }

            match = CpuIosRegex.Match(userAgent);

            if (match.Success)
            {
                // Mozilla/5.0 (iPad; CPU iOS 5.1.1 like Mac OS X; en-US) AppleWebKit/534.46.0 (KHTML, like Gecko) CriOS/19.0.1084.60 Mobile/9B206 Safari/7534.48.3
                var modified = userAgent.Contains("iPad") ? userAgent.Replace("CPU iOS", "CPU OS") : userAgent.Replace("CPU iOS", "CPU iPhone OS");

                // The token now has Safari's wording ("CPU OS" on iPad, "CPU iPhone OS"
                // otherwise), which this pattern requires.
                match = CpuIPhoneRegex.Match(modified);

                if (match.Success)
                {
                    var ver = match.Groups[1].Value.Replace('.', '_');
                    // The whole "CPU ... OS x.y like" run is replaced by itself with underscores,
                    // after " U;" is removed. For example, "CPU iOS 5.1.1 like" on an iPad ends as
                    // "CPU OS 5_1_1 like".
                    return VersionRegex.Replace(modified.Replace(" U;", ""), ver);
                }
            }

            // User agents matching none of the patterns, or having a "CPU iOS" token with no
            // following "like", are returned as given.
            return userAgent;
        }
    }
}
