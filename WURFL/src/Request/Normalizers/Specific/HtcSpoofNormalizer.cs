/*
 * Masks the first locale token of an HTC user agent and, when an HTC model name is present,
 * prefixes that name in compact form before the delimiter.
 */
using System.Text.RegularExpressions;
using WURFL.Commons;

namespace WURFL.Request.Normalizers.Specific
{
	internal class HtcSpoofNormalizer : IUserAgentNormalizer
	{
        private static readonly Regex HtcLocaleRegex = new Regex(@"; [a-z]{2}(?:-[a-zA-Z]{2})?(?:\.utf8|\.big5)?\b ", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex HtcModelRegex = new Regex(@"(HTC[^;\)]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

	    public string Normalize( string userAgent)
		{
		    // Only the first match is replaced, and the trailing space the pattern matches goes
		    // with it: "; en-us " becomes "; xx-xx".
		    var sanitizedUserAgent = HtcLocaleRegex.Replace(userAgent, "; xx-xx", 1);

            var m = HtcModelRegex.Match(sanitizedUserAgent);

			if (m.Success)
			{
			    var htcModel = m.Groups[0].Value;
                // Spaces, underscores, hyphens and slashes become '~', so "HTC Desire S" gives
                // "HTC~Desire~S".
                htcModel = new Regex(@"[ _\-/]", RegexOptions.Compiled | RegexOptions.CultureInvariant).Replace(htcModel, "~");
                sanitizedUserAgent = htcModel + Constants.Delimiter + sanitizedUserAgent;
			}
			
		    return sanitizedUserAgent;
		}
	}
}
