/*
 * Answers "true" when the preferred_markup capability begins with "wml", and "false" otherwise.
 */
using WURFL;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    internal class IsWMLPreferredVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        public string Compute(IDevice device)
        {
            return device.GetCapability("preferred_markup").StartsWith("wml") ? "true" : "false";
        }
    }
}
