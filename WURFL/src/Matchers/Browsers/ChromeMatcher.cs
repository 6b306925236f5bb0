/*
 * Matches non-mobile user agents that contain "Chrome" by longest common prefix, with the
 * tolerance at the first "." or at the full length when there is no dot. When that finds nothing,
 * recovery returns the generic google_chrome id.
 */
using WURFL.Request;
using WURFL.Matchers.StringMatcher;
using WURFL.Matchers.Core;
using WURFL.Commons;

namespace WURFL.Matchers.Browsers
{
    internal class ChromeMatcher : AbstractMatcher
    {
        /// <summary>
        /// Only forwards the normalizer to AbstractMatcher.
        /// </summary>
        public ChromeMatcher(IUserAgentNormalizer userAgentNormalizer) : base(userAgentNormalizer)
        {
        }
        
        public override bool CanHandle(WURFLRequest request)
        {
            string ua = request.CleanedUserAgent;
            return !request.InternalIsMobileBrowser() && (ua.Contains("Chrome"));
        }
        
        protected override string LookForMatchingUserAgent(string userAgent)
        {
	        return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, userAgent.IndexOfOrLength("."));
        }

        protected override string ApplyRecoveryMatch(WURFLRequest normalizedRequest)
        {
            return "google_chrome";
        }

        public override string BucketMatcherName
        {
	        get
	        {
		        return "Chrome";
	        }
        }
    }
}
