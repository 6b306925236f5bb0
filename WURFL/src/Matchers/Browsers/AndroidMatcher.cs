/*
 * Maps user agents that mention Android to device ids. An exact match is tried first by longest
 * common prefix against known agents, with the compared part ending at the normalizer's delimiter
 * or before the build or WebKit marker. When that fails, recovery builds a generic Android id from
 * the Froyo marker or from the Android version. It also picks a tablet variant when the agent has
 * Safari but no Mobile. Recovery only returns ids found in the two static sets or a generic
 * fallback.
 */
namespace WURFL.Matchers.Browsers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Commons;
    using Core;
    using Request;
    using StringMatcher;

    internal class AndroidMatcher : AbstractMatcher
    {
        /// <summary>
        /// Phone ids that recovery may return. A built id not found here falls back to
        /// generic_android.
        /// </summary>
        private static readonly HashSet<string> Androids = new HashSet<string>
            {
                "generic_android_ver1_5",
                "generic_android_ver1_6",
                "generic_android_ver2",
                "generic_android_ver2_1",
                "generic_android_ver2_2",
                "generic_android_ver2_3",
                "generic_android_ver3_0",
                "generic_android_ver3_1",
                "generic_android_ver3_2",
                "generic_android_ver3_3",
                "generic_android_ver4",
                "generic_android_ver4_1",
                "generic_android_ver4_2",
                "generic_android_ver4_3",
                "generic_android_ver4_4",
                "generic_android_ver4_5",
                "generic_android_ver5_0",
                "generic_android_ver5_1",
                "generic_android_ver5_2",
                "generic_android_ver5_3",
                "generic_android_ver6_0",
                "generic_android_ver6_1",
            };

        /// <summary>
        /// Tablet ids that recovery may return. It has no 3.x entries, because 3.x versions never
        /// reach the tablet branch.
        /// </summary>
        private static readonly HashSet<string> AndroidTablets = new HashSet<string>
            {
                "generic_android_ver1_5_tablet",
                "generic_android_ver1_6_tablet",
                "generic_android_ver2_tablet",
                "generic_android_ver2_1_tablet",
                "generic_android_ver2_2_tablet",
                "generic_android_ver2_3_tablet",
                "generic_android_ver4_tablet",
                "generic_android_ver4_1_tablet",
                "generic_android_ver4_2_tablet",
                "generic_android_ver4_3_tablet",
                "generic_android_ver4_4_tablet",
                "generic_android_ver4_5_tablet",
                "generic_android_ver5_0_tablet",
                "generic_android_ver5_1_tablet",
                "generic_android_ver5_2_tablet",
                "generic_android_ver5_3_tablet",
                "generic_android_ver6_0_tablet",
                "generic_android_ver6_1_tablet",
            };

        public AndroidMatcher(IUserAgentNormalizer userAgentNormalizer)
            : base(userAgentNormalizer) {}

        public override bool CanHandle(WURFLRequest request)
        {
            // Accepts only agents that name Android.
            return request.CleanedUserAgent.Contains("Android");
        }

        /// <summary>
        /// Chooses where the matched prefix must reach before calling LongestCommonPrefix, and
        /// returns null when no suitable position exists.
        /// </summary>
        protected override string LookForMatchingUserAgent(string userAgent)
        {
            var seachIndex = userAgent.IndexOf(Constants.Delimiter);
            if (seachIndex >= 0)
            {
                // A normalized agent with the delimiter is compared up to just past it.
                seachIndex += Constants.Delimiter.Length;
            }
            else
            {
                // Without the delimiter, only Mozilla or Dalvik agents are matched here; all other
                // agents go on to recovery.
                if (!userAgent.StartsWithAnyOf("Mozilla", "Dalvik"))
                    return null;
                // Takes the earlier of the two markers, so for "Mozilla/5.0 (Linux; Android 4.4;
                // Nexus 5 Build/KRT16M) AppleWebKit/537.36" the comparison point is the space
                // before "Build/".
                seachIndex = Math.Min(userAgent.IndexOfOrLength(" Build/"), userAgent.IndexOfOrLength(" AppleWebKit"));
            }

            return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, seachIndex);
        }

        /// <summary>
        /// Builds an id from the Android version, for example "4.4" gives generic_android_ver4_4.
        /// Agents mentioning Froyo are sent straight to version 2.2.
        /// </summary>
        protected override string ApplyRecoveryMatch(WURFLRequest request)
        {
            var userAgent = request.NormalizedUserAgent;
            if (userAgent.Contains("Froyo"))
            {
                return "generic_android_ver2_2";
            }

            var androidVersion = UserAgentUtils.GetAndroidVersion(userAgent, true);
            var versionDecimal = float.Parse(androidVersion, CultureInfo.InvariantCulture);
            // Ids for 2.0 and 4.0 use the bare major number, so "2.0" must become "2" to give
            // generic_android_ver2.
            if ("2.0".Equals(androidVersion))
            {
                androidVersion = "2";
            }
            else if ("4.0".Equals(androidVersion))
            {
                androidVersion = "4";
            }

            var deviceId = "generic_android_ver" + androidVersion.Replace('.', '_');
            // Versions 3.0 up to but not including 4 skip the tablet check, so a 3.2 agent always
            // gets a phone-set id.
            if (versionDecimal < 3.0 || versionDecimal >= 4)
            {
                bool isMobile = userAgent.Contains("Mobile");
                if (!isMobile && userAgent.Contains("Safari"))
                {
                    deviceId += "_tablet";
                    // A tablet version with no listed id falls back to the 1.5 tablet id rather
                    // than a generic one.
                    return AndroidTablets.Contains(deviceId) ? deviceId : "generic_android_ver1_5_tablet";
                }
            }

            return Androids.Contains(deviceId) ? deviceId : "generic_android";
        }

        public override string BucketMatcherName
        {
            get { return "Android"; }
        }
    }
}
