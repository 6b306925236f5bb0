using WURFL;
using WURFL.Request;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    /// <summary>
    /// A robot is told by its agent: a crawler, spider or other bot.
    /// </summary>
    internal class IsRobotVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        private readonly WURFLRequest _request;

        internal IsRobotVirtualCapabilitiesMatcher(WURFLRequest request)
        {
            _request = request;
        }

        public string Compute(IDevice device)
        {
            return _request.InternalIsBot() ? "true" : "false";
        }
    }
}
