/*
 * Claims Ubuntu user agents marked Mobile or Tablet and resolves them through the base Match flow.
 * The conclusive stage runs a prefix search over the bucket, anchored after "like Android", or
 * after "WebKit/" when that is absent. Recovery then picks the tablet or phone generic id
 * according to whether the word "Tablet" appears.
 */
using System;
using System.Linq;
using WURFL.Commons;
using WURFL.Matchers.Core;
using WURFL.Matchers.StringMatcher;
using WURFL.Request;

namespace Wurfl.Matchers.Browsers
{
    /// <summary>
    /// Matches Ubuntu Touch OS Mobile User-Agents
    /// </summary>
	internal class UbuntuTouchOSMatcher : AbstractMatcher
	{
		private static readonly string LikeAndroid = "like Android";
		private static readonly string WebKit = "WebKit/";
		private const string GenericUbuntuTouchOs = "generic_ubuntu_touch_os";
		private const string GenericUbuntuTouchOsTablet = "generic_ubuntu_touch_os_tablet";
        private const string Ubuntu = "Ubuntu";

		public override bool CanHandle(WURFLRequest request)
		{
		    return request.CleanedUserAgent.Contains(Ubuntu) && request.CleanedUserAgent.ContainsAnyOf(new string[] { "Mobile", "Tablet" });
		}

		protected override string LookForMatchingUserAgent(string userAgent)
		{
			int index = userAgent.IndexOf(LikeAndroid);

			if (index >= 0)
			{
				index = index + LikeAndroid.Length;
			}
			else
			{
				index = userAgent.IndexOf(WebKit);
				if (index >= 0)
				{
					index = index + WebKit.Length;
				}
			}

			// With neither marker present, the search is skipped and null sends the base class on
			// to recovery.
			if (index >= 0)
			{
                return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, index);
			}
			return null;
		}

		protected override string ApplyRecoveryMatch(WURFLRequest request)
		{
			// Only "Tablet" is checked, so a "Mobile" user agent lacking it gets the phone id.
			return request.NormalizedUserAgent.Contains("Tablet") ? GenericUbuntuTouchOsTablet : GenericUbuntuTouchOs;
		}

        public override string BucketMatcherName
        {
            get { return "UbuntuTouchOS"; }
        }
	}
}
