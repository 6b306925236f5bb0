/*
 * For Opera user agents carrying a token of three digits, "X" and three digits, prefixes
 * everything after that token, plus the delimiter, to the original string; other user agents are
 * returned unchanged.
 */
using System;
using System.Text.RegularExpressions;
using WURFL.Commons;
using WURFL.Request;

namespace Wurfl.Request.Normalizers.Specific
{
	internal class OperaMiniNormalizer : IUserAgentNormalizer 
	{
        private static readonly Regex OperaMiniRegex = new Regex(@"^Opera/[\d\.]+ .+?\d{3}X\d{3} (.+)$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

		public String Normalize( String userAgent)
		{
			var m = OperaMiniRegex.Match(userAgent);
			return m.Success ? m.Groups[1].Value + Constants.Delimiter + userAgent : userAgent;
		}
	}
}
