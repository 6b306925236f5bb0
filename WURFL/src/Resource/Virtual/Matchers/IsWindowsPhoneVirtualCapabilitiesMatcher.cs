/*
 * Answers "true" only when device_os is exactly "Windows Phone", and "false" otherwise.
 */
using WURFL;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    internal class IsWindowsPhoneVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        public string Compute(IDevice device)
        {
            return "Windows Phone".Equals(device.GetCapability("device_os")) ? "true" : "false";
        }
    }
}
