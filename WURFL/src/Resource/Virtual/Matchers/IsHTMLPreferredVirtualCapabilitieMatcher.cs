/*
 * Reports "true" when the device's preferred_markup starts with html_web, as html_web_4_0 does,
 * and "false" for any other markup.
 */
using WURFL;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
	class IsHTMLPreferredVirtualCapabilitieMatcher : IVirtualMatcher
	{
		public string Compute(IDevice device)
		{
			var preferredMarkup = device.GetCapability("preferred_markup");

			if (!preferredMarkup.StartsWith("html_web"))
			{
				return "false";
			}

			return "true";
		}
	}
}
