/*
 * Returns "true" only when can_assign_phone_number converts to true and is_tablet does not, so a
 * tablet that can take a phone number gives "false".
 */
using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    internal class IsPhoneVirtualMatcher : IVirtualMatcher
    {
        public string Compute(IDevice device)
        {
            bool canAssignPhoneNumber =
                TypeUtils.ToBool(device.GetCapability("can_assign_phone_number"));
            bool isTablet = TypeUtils.ToBool(device.GetCapability("is_tablet"));
            if (canAssignPhoneNumber && !isTablet)
            {
                return "true";
            }
            return "false";
        }
    }
}
