/*
 * Claims user agents containing "AppleTV"; when the full-length prefix lookup finds no stored user
 * agent, recovery returns the AppleTV generic id.
 */
using WURFL.Request;
using WURFL.Matchers.Core;

namespace WURFL.Matchers.SmartTv
{
    internal class AppleTvMatcher : AbstractSmartTVMatcher
    {
        public override bool CanHandle(WURFLRequest request)
        {
            return request.CleanedUserAgent.Contains("AppleTV");
        }

        protected override string ApplyRecoveryMatch(WURFLRequest request) {
            return "generic_smarttv_appletv_browser";
        }
    }
}
