/*
 * Prefixes "Opera Mobi" or "Opera Tablet", the Opera version, " Android ", the Android version and
 * the delimiter to the original user agent.
 */
using System;
using System.Text;
using WURFL.Commons;

namespace WURFL.Request.Normalizers.Specific
{
	internal class OperaMobiOrTabletOnAndroidNormalizer : IUserAgentNormalizer
	{
		private const string OperaMobi = "Opera Mobi" ;
		private const String OperaTablet = "Opera Tablet";

		public String Normalize( String userAgent)
		{
		    var builder = new StringBuilder();
		    if (userAgent.Contains("Opera Mobi"))
			{
				return builder.Append(OperaMobi).Append(UserAgentUtils.GetOperaOnAndroidVersion(userAgent, false))
					.Append(" Android ").Append(UserAgentUtils.GetAndroidVersion(userAgent, false))
					.Append(Constants.Delimiter).Append(userAgent).ToString();
			}
			
            // Any user agent without "Opera Mobi", whatever else it contains, gets the "Opera
            // Tablet" prefix.
            return builder.Append(OperaTablet).Append(UserAgentUtils.GetOperaOnAndroidVersion(userAgent, false))
                .Append(" Android ").Append(UserAgentUtils.GetAndroidVersion(userAgent, false))
				.Append(Constants.Delimiter).Append(userAgent).ToString();
		}
	}
}
