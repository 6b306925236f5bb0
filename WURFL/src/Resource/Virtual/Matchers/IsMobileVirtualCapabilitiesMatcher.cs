/*
 * Answers "true" only when the is_wireless_device capability is exactly "true", and "false"
 * otherwise.
 */
using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    internal class IsMobileVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        public string Compute(IDevice device)
        {
            return TypeUtils.ToBool(device.GetCapability("is_wireless_device")) ? "true" : "false";
        }
    }
}
