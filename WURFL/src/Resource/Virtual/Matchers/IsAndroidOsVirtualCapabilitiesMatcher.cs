/*
 * Reports "true" only when the device_os capability is exactly Android; the comparison is
 * case-sensitive, so android gives "false".
 */
using WURFL;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class IsAndroidOsVirtualCapabilitiesMatcher : IVirtualMatcher
	{
		public string Compute(IDevice device)
		{
			var deviceOs = device.GetCapability("device_os");

			if ("Android".Equals(deviceOs))
			{
				return "true";
			}

			return "false";
		}
	}
}
