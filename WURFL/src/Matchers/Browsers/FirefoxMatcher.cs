/*
 * Matches non-mobile Firefox user agents, except those that contain Tablet, Sony, Novarra or
 * Opera. Prefix matching starts from the first "Firefox" token, and recovery returns the generic
 * firefox id.
 */
using WURFL.Request;
using WURFL.Matchers.StringMatcher;
using WURFL.Matchers.Core;
using WURFL.Commons;

namespace WURFL.Matchers.Browsers
{
    internal class FirefoxMatcher : AbstractMatcher
    {
        public FirefoxMatcher(IUserAgentNormalizer userAgentNormalizer) : base(userAgentNormalizer)
        {
        }

        public override bool CanHandle(WURFLRequest request)
        {
            string ua = request.CleanedUserAgent;
            return !request.InternalIsMobileBrowser() && ua.Contains("Firefox") && !ua.ContainsAnyOf(new string[] {"Tablet", "Sony", "Novarra", "Opera"});
        }

	    protected override string LookForMatchingUserAgent(string userAgent)
	    {
            // Drops everything before "Firefox", so the prefix search compares browser tokens; the
            // tolerance ends at the first "." after it, e.g. the dot after 45 in "Firefox/45.0".
            string firefoxUa = userAgent.Substring(userAgent.IndexOf("Firefox"));
            return StringMatchers.LongestCommonPrefix(UserAgents, firefoxUa, firefoxUa.IndexOfOrLength("."));

	    }

        protected override string ApplyRecoveryMatch(WURFLRequest request)
        {        
            return "firefox";
        }

        public override string BucketMatcherName
        {
	        get
	        {
		        return "Firefox";
	        }
        }

    }
}
