using WURFL.Matchers.Core;
using WURFL.Matchers.StringMatcher;

namespace WURFL.Matchers.SmartTv
{
    /// <summary>
    /// Base for smart-TV matchers, whose conclusive match compares the whole UA.
    /// </summary>
    internal abstract class AbstractSmartTVMatcher: AbstractMatcher 
    {
        protected override string LookForMatchingUserAgent(string userAgent)
        {
            // The tolerance is the full length, so the whole UA must match as a prefix.
            var fullLength = userAgent.Length;
            return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, fullLength);
        }

        public override string Name
        {
            get { return "SmartTVMatcher"; }
        }

        public override string BucketMatcherName
        {
            get { return "SmartTV"; }
        }
    }
}
