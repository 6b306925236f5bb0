/*
 * Maps virtual capability names to string values derived from a device and a request. GetValue
 * first rejects unknown names, then lets a controlcap_ entry on the device force the answer, and
 * only otherwise builds the matcher for that name and asks it to compute. GetValues repeats this
 * for every name in the list, building a fresh matcher each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wurfl.Resource.Virtual.Matchers;

namespace WURFL.Resource
{
	class VirtualCapabilities
	{
		public const string Mobile = "is_mobile";
		public const string Touch = "is_touchscreen";
		public const string LargeScreen = "is_largescreen";
		public const string Smartphone = "is_smartphone";
		public const string AppleDevice = "is_ios";
		public const string AndroidDevice = "is_android";
		public const string WindowsPhoneDevice = "is_windows_phone";
		public const string DesktopDevice = "is_full_desktop";
		public const string NativeApp = "is_app";
		public const string Robot = "is_robot"; 
		public const string AdvertisedDeviceOs = "advertised_device_os";
		public const string AdvertisedDeviceOsVersion = "advertised_device_os_version";
		public const string AdvertisedBrowser = "advertised_browser";
		public const string AdvertisedBrowserVersion = "advertised_browser_version";
		public const string WmlPreferred = "is_wml_preferred";
		public const string XhtmlmpPreferred = "is_xhtmlmp_preferred";
		public const string HtmlPreferred = "is_html_preferred";
		public const string FormFactor = "form_factor";
		public const string CompleteDeviceName = "complete_device_name";
		public const string IsPhone = "is_phone";
		public const string IsAppWebview = "is_app_webview";

		/// <summary>
		/// Holds the same 21 names as the constants above; a name must appear here for Exists,
		/// GetValue and GetValues to accept it.
		/// </summary>
		private static readonly List<string> ValidCapabilities = new List<string>()
		{
			"is_smartphone",
			"is_mobile", "is_touchscreen", "is_wml_preferred", "is_xhtmlmp_preferred",
			"is_html_preferred", "is_largescreen", "is_ios", "is_android", "is_full_desktop",
			"is_windows_phone", "is_app", "is_robot", 
			"advertised_device_os", "advertised_device_os_version", "advertised_browser",
			"advertised_browser_version", "form_factor","complete_device_name","is_phone","is_app_webview"
		};

		public static bool Exists(string name)
		{
			return ValidCapabilities.Contains(name.ToLower());
		}

		/// <summary>
		/// Returns the list itself rather than a copy, so a caller that changes it changes what
		/// Exists and GetValues accept.
		/// </summary>
		public static List<string> AllNames
		{
			get { return ValidCapabilities; }
		}

		/// <summary>
		/// Unknown names give an empty string, never null. Example: controlcap_is_mobile set to
		/// FORCE_TRUE returns "true" without any matcher, while default leaves the is_mobile
		/// matcher to decide. A listed name with no case in the switch also yields an empty string,
		/// so a new capability needs both a list entry and a case.
		/// </summary>
		public static string GetValue(string virtualCapability, IDevice device, WURFL.Request.WURFLRequest request)
		{
			if (!Exists(virtualCapability))
				return string.Empty;

			var controlCap = GetControlCapValue(virtualCapability, device);
			if (controlCap != null)
				return controlCap;

			IVirtualMatcher matcher = null;

			// Matchers built with request.CleanedUserAgent capture its value as it stands now, so
			// their results depend on whether PerformGenericNormalization has already run.
			switch (virtualCapability)
			{
				case Robot:
					matcher = new IsRobotVirtualCapabilitiesMatcher(request);
					break;
				case NativeApp:
					matcher = new IsAppVirtualCapabilitiesMatcher(request.CleanedUserAgent);
					break;
				case Mobile:
					matcher = new IsMobileVirtualCapabilitiesMatcher();
					break;
				case Touch:
					matcher = new IsTouchscreenVirtualCapabilitiesMatcher(request.CleanedUserAgent);
					break;
				case LargeScreen:
					matcher = new IsLargescreenVirtualCapabilitiesMatcher();
					break;
				case WmlPreferred:
					matcher = new IsWMLPreferredVirtualCapabilitiesMatcher();
					break;
				case HtmlPreferred:
					matcher = new IsHTMLPreferredVirtualCapabilitieMatcher();
					break;
				case XhtmlmpPreferred:
					matcher = new IsXHTMLPreferredVirtualCapabilitiesMatcher();
					break;
				case Smartphone:
					matcher = new IsSmartphoneVirtualCapabilitiesMatcher();
					break;
				case AppleDevice:
					matcher = new IsIOsVirtualCapabilitiesMatcher();
					break;
				case WindowsPhoneDevice:
					matcher = new IsWindowsPhoneVirtualCapabilitiesMatcher();
					break;
				case DesktopDevice:
					matcher = new IsFullDesktopVirtualCapabilitiesMatcher();
					break;
				case AndroidDevice:
					matcher = new IsAndroidOsVirtualCapabilitiesMatcher();
					break;
				case AdvertisedDeviceOs:
					matcher = new DeviceOsVirtualCapabilitiesMatcher(request);
					break;
				case AdvertisedDeviceOsVersion:
					matcher = new DeviceOsVersionVirtualCapabilitiesMatcher(request);
					break;
				case AdvertisedBrowser:
					matcher = new BrowserVirtualCapabilitiesMatcher(request);
					break;
				case AdvertisedBrowserVersion:
					matcher = new BrowserVersionVirtualCapabilitiesMatcher(request);
					break;
				case FormFactor:
					matcher = new FormFactorVirtualCapabilitiesMatcher(request);
					break;
				case CompleteDeviceName:
					matcher = new CompleteDeviceNameVirtualCapabilitiesMatcher();
					break;
				case IsPhone:
					matcher = new IsPhoneVirtualMatcher();
					break;				
				case IsAppWebview:
					matcher = new IsAppWebviewVirtualMatcher(request);
					break;
				default:
					return string.Empty;
			}

		    return matcher.Compute(device);
		}

		/// <summary>
		/// Dictionary.Add would throw on a repeated name, which the list does not contain; each
		/// value goes through the control-cap check and a new matcher.
		/// </summary>
		public static IDictionary<string, string> GetValues(IDevice device, WURFL.Request.WURFLRequest request)
		{
			var retVal = new Dictionary<string, string>();
			foreach (var cap in ValidCapabilities)
			{
				retVal.Add(cap, GetValue(cap, device, request));
			}
			return retVal;
		}

		/// <summary>
		/// Returns null to mean compute normally: for a missing or empty controlcap_ value, for
		/// default, and for any unrecognized text. Only force_true and force_false, compared
		/// case-insensitively, override, as the strings "true" and "false".
		/// </summary>
		private static string GetControlCapValue(string virtualCapability, IDevice device)
		{
			if (!Exists(virtualCapability))
				return null;

			string controlCapKey = "controlcap_" + virtualCapability;
			string controlCap = device.GetCapability(controlCapKey);
			if (string.IsNullOrEmpty(controlCap))
				return null;

			if (string.Equals(controlCap, "default", StringComparison.InvariantCultureIgnoreCase))
				return null;

			if (string.Equals(controlCap, "force_true", StringComparison.InvariantCultureIgnoreCase))
				return "true";

			if (string.Equals(controlCap, "force_false", StringComparison.InvariantCultureIgnoreCase))
				return "false";

			return null;
		}
	}
}
