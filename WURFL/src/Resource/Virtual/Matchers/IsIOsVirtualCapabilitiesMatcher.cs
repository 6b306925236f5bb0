/*
 * Reports "true" when device_os is exactly iOS or iPhone OS, otherwise "false"; the match is
 * case-sensitive.
 */
using WURFL;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class IsIOsVirtualCapabilitiesMatcher : IVirtualMatcher
	{
		public string Compute(IDevice device)
		{
			var deviceOs = device.GetCapability("device_os");

			if ("iOS".Equals(deviceOs) || "iPhone OS".Equals(deviceOs))
			{
				return "true";
			}

			return "false";
		}
	}
}
