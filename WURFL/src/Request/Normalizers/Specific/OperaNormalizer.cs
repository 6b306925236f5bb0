/*
 * Moves the Opera version to the front. "Opera/9.80" is rewritten from its Version token;
 * otherwise an OPR token is copied into a new "Opera/" prefix.
 */
using System.Text;
using System.Text.RegularExpressions;
using WURFL.Request;

namespace Wurfl.Request.Normalizers.Specific
{
	internal class OperaNormalizer : IUserAgentNormalizer
	{

        private static readonly Regex Opera980VersionRegex = new Regex(@"Version/(\d+\.\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex OPRRegex = new Regex(@"OPR/(\d+\.\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
	    private const string Opera980Prefix = "Opera/9.80";

	    public string Normalize(string userAgent)
		{
            if (userAgent.StartsWith(Opera980Prefix))
			{
                var verMatch = Opera980VersionRegex.Match(userAgent);
                if (verMatch.Success)
				{
                    // For example, "Opera/9.80 (...) Version/12.16" becomes "Opera/12.16 (...)
                    // Version/12.16".
                    return userAgent.Replace(Opera980Prefix, "Opera/" + verMatch.Groups[1].Value);
				}
			}

            var m = OPRRegex.Match(userAgent);
			// Only major.minor is kept, so "OPR/28.0.1750.51" adds the prefix "Opera/28.0 ". A
			// 9.80 user agent without a Version token also reaches this check.
			return (m.Success) ? (new StringBuilder("Opera/").Append(m.Groups[1].Value).Append(" ").Append(userAgent).ToString()) : userAgent;
		}
	}
}
