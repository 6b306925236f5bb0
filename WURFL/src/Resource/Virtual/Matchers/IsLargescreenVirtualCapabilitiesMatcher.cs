/*
 * Reports "true" only when both resolution_width and resolution_height, read through
 * TypeUtils.ToInt, are at least 480: 480×800 gives true, 320×480 gives false.
 */
using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class IsLargescreenVirtualCapabilitiesMatcher : IVirtualMatcher
	{
		public string Compute(IDevice device)
		{
			var width = TypeUtils.ToInt(device.GetCapability("resolution_width"), 0);
			var height = TypeUtils.ToInt(device.GetCapability("resolution_height"), 0);

			if (width < 480 || height < 480)
				return "false";

			return "true";
		}
	}
}
