using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    /// <summary>
    /// A native app is told by the tokens that app networking stacks and app web views put in
    /// the agent instead of a browser's.
    /// </summary>
    internal class IsAppVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        private static readonly string[] AppTokens = { "CFNetwork/", "Dalvik/", "okhttp/", "FBAN/", "FBAV/", "; wv)", "Scale/" };

        private readonly string _cleanedUserAgent;

        internal IsAppVirtualCapabilitiesMatcher(string cleanedUserAgent)
        {
            _cleanedUserAgent = cleanedUserAgent;
        }

        public string Compute(IDevice device)
        {
            return _cleanedUserAgent.ContainsAnyOf(AppTokens) ? "true" : "false";
        }
    }
}
