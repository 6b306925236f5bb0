using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class IsTouchscreenVirtualCapabilitiesMatcher : IVirtualMatcher
	{
		private readonly string _cleanedUserAgent;

		internal IsTouchscreenVirtualCapabilitiesMatcher(string cleanedUserAgent)
		{
			_cleanedUserAgent = cleanedUserAgent;
		}

		public string Compute(IDevice device)
		{
			// The device's own user agent is used only when the cleaned one is null.
			var ua = _cleanedUserAgent ?? device.UserAgent;
			var pointingMethod = device.GetCapability("pointing_method");

			// A user agent naming both Trident and Touch counts as touch even when the device's
			// pointing method says otherwise.
			if ("touchscreen".Equals(pointingMethod) ||
				StringUtils.ContainsAllOf(ua, "Trident", "Touch"))
			{
				return "true";
			}
			return "false";
		}
	}
}
