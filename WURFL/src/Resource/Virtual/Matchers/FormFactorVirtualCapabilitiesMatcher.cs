/*
 * Sorts a device into one form-factor label. Every flag is evaluated up front, including the robot
 * matcher, which needs the request, and the smartphone matcher. The checks then run in a fixed
 * order where the first true one wins.
 */
using WURFL;
using WURFL.Commons;
using WURFL.Request;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    /// <summary>
    /// Looks up the Form Factor of a Device
    /// </summary>
    internal class FormFactorVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        private readonly WURFLRequest _request;

        internal FormFactorVirtualCapabilitiesMatcher(WURFLRequest request)
        {
            _request = request;
        }

        /// <returns>
        /// Robot
        /// Desktop
        /// Smart-TV
        /// Other Non-Mobile
        /// Tablet
        /// Smartphone
        /// Feature Phone
        /// Other Mobile
        /// </returns>
        public string Compute(IDevice device)
        {
            var isRobot = TypeUtils.ToBool(new IsRobotVirtualCapabilitiesMatcher(_request).Compute(device));
            var hasFullDesktopUX = TypeUtils.ToBool(device.GetCapability("ux_full_desktop"));
            var isSmartTv = TypeUtils.ToBool(device.GetCapability("is_smarttv"));
            var isWireless = TypeUtils.ToBool(device.GetCapability("is_wireless_device"));
            var isTablet = TypeUtils.ToBool(device.GetCapability("is_tablet"));
            var isSmartphone = TypeUtils.ToBool(new IsSmartphoneVirtualCapabilitiesMatcher().Compute(device));
            var canAssignPhoneNumber =
                TypeUtils.ToBool(device.GetCapability("can_assign_phone_number"));

            // Order matters here. A tablet with ux_full_desktop true is reported as "Desktop", and
            // a device that is not wireless becomes "Other Non-Mobile" before the tablet,
            // smartphone or phone-number checks are reached. A wireless device that fails every
            // check falls through to "Other Mobile".
            if (isRobot)
            {
                return "Robot";
            }
            if (hasFullDesktopUX)
            {
                return "Desktop";
            }
            if (isSmartTv)
            {
                return "Smart-TV";
            }
            if (!isWireless)
            {
                return "Other Non-Mobile";
            }
            if (isTablet)
            {
                return "Tablet";
            }
            if (isSmartphone)
            {
                return "Smartphone";
            }
            if (canAssignPhoneNumber)
            {
                return "Feature Phone";
            }

            return "Other Mobile";
        }
    }
}
