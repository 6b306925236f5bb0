/*
 * Claims non-desktop user agents that start with "Grundig" or "GRUNDIG" and supplies the matcher
 * and bucket names; matching itself is inherited from AbstractMatcher.
 */
namespace WURFL.Matchers.Browsers
{
	using WURFL.Commons;
    using WURFL.Matchers.Core;
    using WURFL.Request;

    internal class GrundigMatcher : AbstractMatcher
    {
        public override bool CanHandle(WURFLRequest request)
        {
            // Only these two spellings are accepted; a user agent starting with "grundig" is not
            // claimed.
            return  !request.InternalIsDesktopBrowser() && ( request.CleanedUserAgent.StartsWith("Grundig") || request.CleanedUserAgent.StartsWith("GRUNDIG"));
        }

        public override string Name
        {
            get
            {
                return "GrundigMatcher";
            }
        }

        public override string BucketMatcherName
        {
            get
            {
                return "Grundig";
            }
        }
    }
}
