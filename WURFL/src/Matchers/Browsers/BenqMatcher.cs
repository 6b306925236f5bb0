/*
 * Claims non-desktop user agents that start with "BENQ" or "BenQ" and supplies the matcher and
 * bucket names; every matching step is inherited from AbstractMatcher.
 */
using WURFL.Commons;
using WURFL.Matchers.Core;
using WURFL.Request;

namespace WURFL.Matchers.Browsers
{
    internal class BenqMatcher : AbstractMatcher
    {
        public override bool CanHandle(WURFLRequest request)
        {
            // Desktop browsers return false before the prefix test; only these two exact spellings
            // are accepted.
            if (!request.InternalIsDesktopBrowser())
                return request.CleanedUserAgent.StartsWithAnyOf(new string[] {"BENQ", "BenQ"});
            return false;
        }
        public override string Name
        {
	        get
	        {
		        return "BenQMatcher";
	        }
        }

        public override string BucketMatcherName
        {
	        get
	        {
		        return "BenQ";
	        }
        }
    }
}
