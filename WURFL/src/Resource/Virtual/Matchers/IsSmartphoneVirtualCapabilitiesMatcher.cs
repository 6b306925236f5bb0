using System;
using System.Globalization;
using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    /// <summary>
    /// A smartphone is a wireless, non-tablet touchscreen device at least 320 pixels wide that
    /// runs iOS 3 or later, Android 2.2 or later, or Windows Phone.
    /// </summary>
    internal class IsSmartphoneVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        public string Compute(IDevice device)
        {
            if (!TypeUtils.ToBool(device.GetCapability("is_wireless_device")) ||
                TypeUtils.ToBool(device.GetCapability("is_tablet")) ||
                !"touchscreen".Equals(device.GetCapability("pointing_method")) ||
                TypeUtils.ToInt(device.GetCapability("resolution_width"), 0) < 320)
            {
                return "false";
            }

            var os = device.GetCapability("device_os");
            var version = MajorMinor(device.GetCapability("device_os_version"));
            if (("iOS".Equals(os) && version >= 3.0) ||
                ("Android".Equals(os) && version >= 2.2) ||
                "Windows Phone".Equals(os))
            {
                return "true";
            }
            return "false";
        }

        /// <summary>
        /// "4.4.2" gives 4.4; anything unreadable gives 0.
        /// </summary>
        private static double MajorMinor(string version)
        {
            var parts = version.Split('.');
            double result;
            var text = parts.Length > 1 ? parts[0] + "." + parts[1] : parts[0];
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }
    }
}
