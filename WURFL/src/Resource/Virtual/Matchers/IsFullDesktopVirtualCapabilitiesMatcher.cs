/*
 * Answers "true" only when the ux_full_desktop capability is exactly "true", and "false"
 * otherwise.
 */
using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    internal class IsFullDesktopVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        public string Compute(IDevice device)
        {
            return TypeUtils.ToBool(device.GetCapability("ux_full_desktop")) ? "true" : "false";
        }
    }
}
