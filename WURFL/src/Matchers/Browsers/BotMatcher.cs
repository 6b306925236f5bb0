/*
 * Handles requests that the request object marks as bots, matching them by longest common prefix
 * with a tolerance taken from the user agent's shape. GoogleImageProxy user agents get a fixed id
 * before any prefix matching, and a failed match recovers to the generic web crawler id.
 */
using WURFL.Commons;
using WURFL.Request;
using WURFL.Matchers.StringMatcher;
using WURFL.Matchers.Core;

namespace WURFL.Matchers.Browsers
{
    internal class BotMatcher : AbstractMatcher
    {
        public override bool CanHandle(WURFLRequest request)
        {
            return request.InternalIsBot();
        }

        protected override string LookForMatchingUserAgent(string userAgent)
        {
            // Mozilla-style bot agents set the tolerance at the first close parenthesis; all
            // others use the first slash.
            var slashIndex = userAgent.StartsWith("Mozilla") ? userAgent.FirstCloseParenthesis() : userAgent.FirstSlash();

            // When that character is absent, the search is skipped and an empty string is
            // returned.
            return slashIndex != StringUtils.IndexNotFound ? StringMatchers.LongestCommonPrefix(UserAgents, userAgent, slashIndex) : StringUtils.EmptyString;
        }

        protected override string ApplyConclusiveMatch(WURFLRequest request)
        {
            const string imageProxy = "GoogleImageProxy";
            const string imageProxyMatch = "google_image_proxy";
            // The proxy check uses the cleaned user agent and bypasses the base conclusive match
            // entirely.
            return !request.CleanedUserAgent.Contains(imageProxy) ? base.ApplyConclusiveMatch(request) : imageProxyMatch;
        }
        
        protected override string ApplyRecoveryMatch(WURFLRequest normalizedRequest)
        { 
	        return Constants.GenericWebCrawler;
        }

        public override string BucketMatcherName
        {
	        get
	        {
		        return "Bot";
	        }
        }

    }
}
