/*
 * Fallback matcher that accepts every request, because CanHandle returns true unconditionally. It
 * matches by longest common prefix, with the tolerance set at a space or slash depending on the
 * user agent.
 */
using WURFL.Request;
using WURFL.Matchers.StringMatcher;
using WURFL.Matchers.Core;
using WURFL.Commons;

namespace WURFL.Matchers.Browsers
{
    internal class CatchAllRISMatcher : AbstractMatcher
    {

        public override bool CanHandle(WURFLRequest normalizedRequest)
        {        
            return true;
        }
        
        
        protected override string LookForMatchingUserAgent(string userAgent)
        {
            // CFNetwork agents use the first space, because their first slash comes right after
            // "CFNetwork" and would set too short a tolerance.
            if(userAgent.StartsWith("CFNetwork/"))
            {
                var spaceIdx = userAgent.FirstSpace();
                return spaceIdx != StringUtils.IndexNotFound ? StringMatchers.LongestCommonPrefix(UserAgents, userAgent, spaceIdx) : StringUtils.EmptyString;
            }

            int slashIndex = userAgent.FirstSlash();

            // Other user agents use the first slash; when either character is missing, an empty
            // string is returned and no search is made.
            return slashIndex != StringUtils.IndexNotFound ? StringMatchers.LongestCommonPrefix(UserAgents,userAgent, slashIndex) : StringUtils.EmptyString;
        }

        public override string BucketMatcherName
        {
	        get
	        {
		        return "CatchAllRis";
	        }
        }

    }
}
