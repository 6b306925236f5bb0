/*
 * Reports "true" when xhtml_support_level is above 0 and preferred_markup does not start with
 * html_web; level 3 with wml_1_1 gives true, any html_web markup gives false.
 */
using System;
using WURFL;
using WURFL.Commons;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class IsXHTMLPreferredVirtualCapabilitiesMatcher : IVirtualMatcher
	{
		public string Compute(IDevice device)
		{
			var supportLevel = TypeUtils.ToInt(device.GetCapability("xhtml_support_level"), 0);

			var preferredMarkup = device.GetCapability("preferred_markup");

			if (preferredMarkup.StartsWith("html_web") || supportLevel <= 0)
			{
				return "false";
			}

			return "true";
		}
	}
}
