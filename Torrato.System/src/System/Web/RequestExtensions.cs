/*
 * Reports whether a request comes from a mobile or tablet device, preferring a set simulator over
 * WURFL capability lookup.
 */
using Torrato.Wurfl;

namespace System.Web
{
    public static class RequestExtensions
    {
        public static bool IsMobileDeviceRequest(this HttpRequest request)
        {
            return IsMobileDeviceRequest(new HttpRequestWrapper(request));
        }

        public static bool IsMobileDeviceRequest(this HttpRequestBase request)
        {
            if (WurflDeviceManager.Simulator != null)
            {
                return WurflDeviceManager.Simulator.IsMobileDeviceRequest();
            }

            var device = WurflDeviceManager.GetManager().GetDeviceForRequest(request);

            // Tablets count as mobile: any non-empty mobile_browser value, or an is_tablet of
            // exactly "true", gives true.
            var result =
                device.GetCapability("is_tablet") == "true" ||
                !string.IsNullOrEmpty(device.GetCapability("mobile_browser"));

            return result;
        }
        
    }


}
