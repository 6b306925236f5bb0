/*
 * Computes the advertised browser version by resolving the request and device through
 * VirtualCapabilityUserAgentTool, returning an empty string when no version is found and the
 * trimmed version otherwise.
 */
using System;
using WURFL;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class BrowserVersionVirtualCapabilitiesMatcher : IVirtualMatcher
	{
		private readonly WURFL.Request.WURFLRequest _request;
		
		internal BrowserVersionVirtualCapabilitiesMatcher(WURFL.Request.WURFLRequest request)
		{
			_request = request;
		}

		public string Compute(IDevice device)
		{
			var vDevice = WURFL.Resource.Virtual.VirtualCapabilityUserAgentTool.AssignProperties(_request, device);

			var retVal = vDevice.Browser.Version;
			return (retVal == null) ? string.Empty : retVal.Trim();			
		}
	}
}
