/*
 * Decides whether a request comes from a mobile device from its WURFL device capabilities and a
 * configured maximum screen width.
 */
using System.Web;
using Dorvatix.Mobile.Core.Util;
using WURFL;

namespace Dorvatix.Mobile.Core.Extensions
{
    public static class HttpRequestBaseExtensions
    {
        public static bool IsMobileDevice(this HttpRequestBase request)
        {
            IDevice device = WurflLoader.GetManager().GetDeviceForRequest(request.GetWurflRequest());

            int maxWidth;
            int.TryParse(ModuleSettings.Instance.MobileDeviceMaxWidth, out maxWidth);

            // A missing or unparsable width setting leaves maxWidth at 0, so wireless non-tablets
            // count as mobile; otherwise, with 480, a wireless 320-wide device counts.
            if (maxWidth == 0)
            {
                if (device.IsWireless() && !device.IsTablet())
                    return true;
            }
            else if (device.IsWireless() && device.ResolutionWidth() <= maxWidth)
                return true;

            return false;
        }
    }
}
