/*
 * Computes the advertised operating system name from the properties VirtualCapabilityUserAgentTool
 * assigns for this request and device, returning it without trimming.
 */
using WURFL;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class DeviceOsVirtualCapabilitiesMatcher : IVirtualMatcher
	{
		private readonly WURFL.Request.WURFLRequest _request;


		internal DeviceOsVirtualCapabilitiesMatcher(WURFL.Request.WURFLRequest request)
		{
			_request = request;
		}

		public string Compute(IDevice device)
		{
			var vDevice = WURFL.Resource.Virtual.VirtualCapabilityUserAgentTool.AssignProperties(_request, device);

			return vDevice.Os.Name;
		}
	}
}
