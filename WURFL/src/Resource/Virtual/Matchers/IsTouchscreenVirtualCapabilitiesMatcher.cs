using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class IsTouchscreenVirtualCapabilitiesMatcher : IVirtualMatcher
	{
		private readonly string _originalUserAgent;

		internal IsTouchscreenVirtualCapabilitiesMatcher(string originalUserAgent)
		{
			_originalUserAgent = originalUserAgent;
		}

		public string Compute(IDevice device)
		{
			// GetValue passes the cleaned user agent here. The device's own user agent is used
			// only when that is null.
			var ua = _originalUserAgent ?? device.UserAgent;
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
