/*
 * Matches non-desktop agents containing "SPV" by longest common prefix up to the first semicolon
 * after that marker.
 */
namespace WURFL.Matchers.Browsers
{
    using Core;
    using Request;
    using Commons;
    using StringMatcher;

    internal class SpvMatcher : AbstractMatcher
    {
        private const string Spv = "SPV";

        public override bool CanHandle(WURFLRequest request)
        {
            return !request.InternalIsDesktopBrowser() && request.CleanedUserAgent.Contains(Spv);
        }

        protected override string LookForMatchingUserAgent(string userAgent)
        {
            // The semicolon search starts at the SPV position, so a semicolon earlier in the agent
            // is ignored.
            var searchIndex = userAgent.IndexOfOrLength(";", userAgent.IndexOfOrLength(Spv));
            return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, searchIndex);
        }

        public override string BucketMatcherName
        {
            get { return Spv; }
        }
    }
}
