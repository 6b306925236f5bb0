/*
 * Claims user agents containing "SmartTV"; when the full-length prefix lookup finds no stored user
 * agent, recovery returns the generic Smart TV id.
 */
using WURFL.Request;
using WURFL.Matchers.Core;

namespace WURFL.Matchers.SmartTv
{
    internal class GenericSmartTvMatcher : AbstractSmartTVMatcher 
    {
        public override bool CanHandle(WURFLRequest request)
        {
            return request.CleanedUserAgent.Contains("SmartTV");
        }

        protected override string ApplyRecoveryMatch(WURFLRequest request) {
            return "generic_smarttv_browser";
        }
    }
}
