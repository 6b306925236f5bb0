/*
 * Identifies iPhone, iPod and iPad user agents and turns them into device ids in two stages. The
 * conclusive match finds the longest common prefix between the normalized user agent and the known
 * user agents, using a tolerance that ends just past the first underscore. It then tries to refine
 * that id with a hardware suffix taken from a model token such as "iPhone7,2". The refined id is
 * used only when it is listed in IOSHwIds; otherwise the plain id stands. The recovery match
 * builds a generic id from the major OS digit and checks it against AvailableDevices, falling back
 * to a version-1 id for each device family.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WURFL.Commons;
using WURFL.Matchers.Core;
using WURFL.Matchers.StringMatcher;
using WURFL.Request;

namespace WURFL.Matchers.Browsers
{
    /// <summary>
    /// Bucket "Apple"; the constructor only forwards its normalizer to AbstractMatcher.
    /// </summary>
    internal class AppleMatcher : AbstractMatcher
    {

        private static readonly string[] AppleKeyWords = new string[] { "iPhone", "iPod", "iPad" };
        /// <summary>
        /// Captures the single major-version digit from a space, digit, underscore, digit, then a
        /// space or underscore, so " 8_1 " and " 8_1_2" both yield "8"; a two-digit major such as "
        /// 10_3" does not match, and recovery then keeps majV at "-1".
        /// </summary>
        private static readonly Regex AppleRegex = new Regex(" (\\d)_\\d[ _]", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Captures a digit-comma-digit model pair right after a family name, with an optional
        /// space: "iPhone7,2" gives "7,2" and "iPad 4,1" gives "4,1"; only a single digit on each
        /// side of the comma matches.
        /// </summary>
        private static readonly Regex AppleHwRegex = new Regex("(?:iPhone|iPad|iPod) ?(\\d,\\d)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Generic ids by family and major version that ApplyRecoveryMatch may return; any id built
        /// from majV that is not in this set falls back to the family's version-1 id.
        /// </summary>
        private static readonly HashSet<string> AvailableDevices = new HashSet<string> { "apple_ipod_touch_ver1", "apple_ipod_touch_ver2", "apple_ipod_touch_ver3", "apple_ipod_touch_ver4", "apple_ipod_touch_ver5", "apple_ipod_touch_ver6", "apple_ipod_touch_ver7", "apple_ipod_touch_ver8", "apple_ipod_touch_ver9", "apple_ipad_ver1", "apple_ipad_ver1_subua32", "apple_ipad_ver1_sub42", "apple_ipad_ver1_sub5", "apple_ipad_ver1_sub6", "apple_ipad_ver1_sub7", "apple_ipad_ver1_sub8", "apple_ipad_ver1_sub9", "apple_iphone_ver1", "apple_iphone_ver2", "apple_iphone_ver3", "apple_iphone_ver4", "apple_iphone_ver5", "apple_iphone_ver6", "apple_iphone_ver7", "apple_iphone_ver8", "apple_iphone_ver9" };
        /// <summary>
        /// Every hardware-refined id that ApplyConclusiveMatch may return; an id formed as device
        /// id plus "_subhw" plus suffix is returned only when it is found here by a linear
        /// Array.IndexOf search.
        /// </summary>
        private static readonly string[] IOSHwIds = new string[] { "apple_ipad_ver1_subhw1", "apple_ipad_ver1_sub42_subhw1", "apple_ipad_ver1_sub43_subhw1", "apple_ipad_ver1_sub43_subhw2", "apple_ipad_ver1_sub51_subhw1", "apple_ipad_ver1_sub51_subhw2", "apple_ipad_ver1_sub51_subhw3", "apple_ipad_ver1_sub5_subhw1", "apple_ipad_ver1_sub5_subhw2", "apple_ipad_ver1_sub6_subhw2", "apple_ipad_ver1_sub6_subhw3", "apple_ipad_ver1_sub6_subhw4", "apple_ipad_ver1_sub61_subhw2", "apple_ipad_ver1_sub61_subhw3", "apple_ipad_ver1_sub61_subhw4", "apple_ipad_ver1_sub61_subhwmini1", "apple_ipad_ver1_sub6_subhwmini1", "apple_ipad_ver1_sub7_subhw2", "apple_ipad_ver1_sub7_subhw3", "apple_ipad_ver1_sub7_subhw4", "apple_ipad_ver1_sub7_subhwmini1", "apple_ipad_ver1_sub7_subhwmini2", "apple_ipad_ver1_sub7_subhwair", "apple_ipad_ver1_sub71_subhw2", "apple_ipad_ver1_sub71_subhw3", "apple_ipad_ver1_sub71_subhw4", "apple_ipad_ver1_sub71_subhwmini1", "apple_ipad_ver1_sub71_subhwmini2", "apple_ipad_ver1_sub71_subhwair", "apple_ipad_ver1_sub8_subhw2", "apple_ipad_ver1_sub8_subhw3", "apple_ipad_ver1_sub8_subhw4", "apple_ipad_ver1_sub8_subhwmini1", "apple_ipad_ver1_sub8_subhwmini2", "apple_ipad_ver1_sub8_subhwair", "apple_ipad_ver1_sub8_1_subhw2", "apple_ipad_ver1_sub8_1_subhw3", "apple_ipad_ver1_sub8_1_subhw4", "apple_ipad_ver1_sub8_1_subhwair", "apple_ipad_ver1_sub8_1_subhwair2", "apple_ipad_ver1_sub8_1_subhwmini1", "apple_ipad_ver1_sub8_1_subhwmini2", "apple_ipad_ver1_sub8_1_subhwmini3", "apple_ipad_ver1_sub8_2_subhw2", "apple_ipad_ver1_sub8_2_subhw3", "apple_ipad_ver1_sub8_2_subhw4", "apple_ipad_ver1_sub8_2_subhwair", "apple_ipad_ver1_sub8_2_subhwair2", "apple_ipad_ver1_sub8_2_subhwmini1", "apple_ipad_ver1_sub8_2_subhwmini2", "apple_ipad_ver1_sub8_2_subhwmini3", "apple_ipad_ver1_sub8_3_subhw2", "apple_ipad_ver1_sub8_3_subhw3", "apple_ipad_ver1_sub8_3_subhw4", "apple_ipad_ver1_sub8_3_subhwair", "apple_ipad_ver1_sub8_3_subhwair2", "apple_ipad_ver1_sub8_3_subhwmini1", "apple_ipad_ver1_sub8_3_subhwmini2", "apple_ipad_ver1_sub8_3_subhwmini3", "apple_ipad_ver1_sub8_4_subhw2", "apple_ipad_ver1_sub8_4_subhw3", "apple_ipad_ver1_sub8_4_subhw4", "apple_ipad_ver1_sub8_4_subhwair", "apple_ipad_ver1_sub8_4_subhwair2", "apple_ipad_ver1_sub8_4_subhwmini1", "apple_ipad_ver1_sub8_4_subhwmini2", "apple_ipad_ver1_sub8_4_subhwmini3", "apple_ipad_ver1_sub9_subhw2", "apple_ipad_ver1_sub9_subhw3", "apple_ipad_ver1_sub9_subhw4", "apple_ipad_ver1_sub9_subhwair", "apple_ipad_ver1_sub9_subhwair2", "apple_ipad_ver1_sub9_subhwmini1", "apple_ipad_ver1_sub9_subhwmini2", "apple_ipad_ver1_sub9_subhwmini3", "apple_ipad_ver1_sub9_subhwmini1", "apple_ipad_ver1_sub9_subhwmini2", "apple_ipad_ver1_sub9_subhwmini3", "apple_ipad_ver1_sub9_subhwmini4", "apple_ipad_ver1_sub9_1_subhw2", "apple_ipad_ver1_sub9_1_subhw3", "apple_ipad_ver1_sub9_1_subhw4", "apple_ipad_ver1_sub9_1_subhwair", "apple_ipad_ver1_sub9_1_subhwair2", "apple_ipad_ver1_sub9_1_subhwmini1", "apple_ipad_ver1_sub9_1_subhwmini2", "apple_ipad_ver1_sub9_1_subhwmini3", "apple_ipad_ver1_sub9_1_subhwmini4", "apple_ipad_ver1_sub9_1_subhwpro", "apple_ipad_ver1_sub9_2_subhw2", "apple_ipad_ver1_sub9_2_subhw3", "apple_ipad_ver1_sub9_2_subhw4", "apple_ipad_ver1_sub9_2_subhwair", "apple_ipad_ver1_sub9_2_subhwair2", "apple_ipad_ver1_sub9_2_subhwmini1", "apple_ipad_ver1_sub9_2_subhwmini2", "apple_ipad_ver1_sub9_2_subhwmini3", "apple_ipad_ver1_sub9_2_subhwmini4", "apple_ipad_ver1_sub9_2_subhwpro", "apple_iphone_ver1_subhw2g", "apple_iphone_ver2_subhw2g", "apple_iphone_ver2_subhw3g", "apple_iphone_ver2_1_subhw2g", "apple_iphone_ver2_1_subhw3g", "apple_iphone_ver2_2_subhw2g", "apple_iphone_ver2_2_subhw3g", "apple_iphone_ver3_subhw2g", "apple_iphone_ver3_subhw3g", "apple_iphone_ver3_subhw3gs", "apple_iphone_ver3_1_subhw2g", "apple_iphone_ver3_1_subhw3g", "apple_iphone_ver3_1_subhw3gs", "apple_iphone_ver4_subhw3g", "apple_iphone_ver4_subhw3gs", "apple_iphone_ver4_subhw4", "apple_iphone_ver4_1_subhw3g", "apple_iphone_ver4_1_subhw3gs", "apple_iphone_ver4_1_subhw4", "apple_iphone_ver4_2_subhw3g", "apple_iphone_ver4_2_subhw3gs", "apple_iphone_ver4_2_subhw4", "apple_iphone_ver4_3_subhw3gs", "apple_iphone_ver4_3_subhw4", "apple_iphone_ver5_subhw3gs", "apple_iphone_ver5_subhw4", "apple_iphone_ver5_subhw4s", "apple_iphone_ver5_1_subhw3gs", "apple_iphone_ver5_1_subhw4", "apple_iphone_ver5_1_subhw4s", "apple_iphone_ver6_subhw3gs", "apple_iphone_ver6_subhw4", "apple_iphone_ver6_subhw4s", "apple_iphone_ver6_subhw5", "apple_iphone_ver6_1_subhw3gs", "apple_iphone_ver6_1_subhw4", "apple_iphone_ver6_1_subhw4s", "apple_iphone_ver6_1_subhw5", "apple_iphone_ver7_subhw4", "apple_iphone_ver7_subhw4s", "apple_iphone_ver7_subhw5", "apple_iphone_ver7_subhw5c", "apple_iphone_ver7_subhw5s", "apple_iphone_ver7_1_subhw4", "apple_iphone_ver7_1_subhw4s", "apple_iphone_ver7_1_subhw5", "apple_iphone_ver7_1_subhw5c", "apple_iphone_ver7_1_subhw5s", "apple_iphone_ver8_subhw4s", "apple_iphone_ver8_subhw5", "apple_iphone_ver8_subhw5c", "apple_iphone_ver8_subhw5s", "apple_iphone_ver8_subhw6", "apple_iphone_ver8_subhw6plus", "apple_iphone_ver8_subua802_subhw4s", "apple_iphone_ver8_subua802_subhw5", "apple_iphone_ver8_subua802_subhw5c", "apple_iphone_ver8_subua802_subhw5s", "apple_iphone_ver8_subua802_subhw6", "apple_iphone_ver8_subua802_subhw6plus", "apple_iphone_ver8_1_subhw4s", "apple_iphone_ver8_1_subhw5", "apple_iphone_ver8_1_subhw5c", "apple_iphone_ver8_1_subhw5s", "apple_iphone_ver8_1_subhw6", "apple_iphone_ver8_1_subhw6plus", "apple_iphone_ver8_2_subhw4s", "apple_iphone_ver8_2_subhw5", "apple_iphone_ver8_2_subhw5c", "apple_iphone_ver8_2_subhw5s", "apple_iphone_ver8_2_subhw6", "apple_iphone_ver8_2_subhw6plus", "apple_iphone_ver8_3_subhw4s", "apple_iphone_ver8_3_subhw5", "apple_iphone_ver8_3_subhw5c", "apple_iphone_ver8_3_subhw5s", "apple_iphone_ver8_3_subhw6", "apple_iphone_ver8_3_subhw6plus", "apple_iphone_ver8_4_subhw4s", "apple_iphone_ver8_4_subhw5", "apple_iphone_ver8_4_subhw5c", "apple_iphone_ver8_4_subhw5s", "apple_iphone_ver8_4_subhw6", "apple_iphone_ver8_4_subhw6plus", "apple_iphone_ver9_subhw4s", "apple_iphone_ver9_subhw5", "apple_iphone_ver9_subhw5c", "apple_iphone_ver9_subhw5s", "apple_iphone_ver9_subhw6", "apple_iphone_ver9_subhw6plus", "apple_iphone_ver9_subhw6s", "apple_iphone_ver9_subhw6splus", "apple_iphone_ver9_1_subhw4s", "apple_iphone_ver9_1_subhw5", "apple_iphone_ver9_1_subhw5c", "apple_iphone_ver9_1_subhw5s", "apple_iphone_ver9_1_subhw6", "apple_iphone_ver9_1_subhw6plus", "apple_iphone_ver9_1_subhw6s", "apple_iphone_ver9_1_subhw6splus", "apple_iphone_ver9_2_subhw4s", "apple_iphone_ver9_2_subhw5", "apple_iphone_ver9_2_subhw5c", "apple_iphone_ver9_2_subhw5s", "apple_iphone_ver9_2_subhw6", "apple_iphone_ver9_2_subhw6plus", "apple_iphone_ver9_2_subhw6s", "apple_iphone_ver9_2_subhw6splus", "apple_ipod_touch_ver1_subhw1", "apple_ipod_touch_ver2_subhw1", "apple_ipod_touch_ver2_1_subhw1", "apple_ipod_touch_ver2_1_subhw2", "apple_ipod_touch_ver2_2_subhw1", "apple_ipod_touch_ver2_2_subhw2", "apple_ipod_touch_ver3_subhw1", "apple_ipod_touch_ver3_subhw2", "apple_ipod_touch_ver3_1_subhw1", "apple_ipod_touch_ver3_1_subhw2", "apple_ipod_touch_ver3_1_subhw3", "apple_ipod_touch_ver4_subhw2", "apple_ipod_touch_ver4_subhw3", "apple_ipod_touch_ver4_1_subhw2", "apple_ipod_touch_ver4_1_subhw3", "apple_ipod_touch_ver4_1_subhw4", "apple_ipod_touch_ver4_2_subhw2", "apple_ipod_touch_ver4_2_subhw3", "apple_ipod_touch_ver4_2_subhw4", "apple_ipod_touch_ver4_3_subhw3", "apple_ipod_touch_ver4_3_subhw4", "apple_ipod_touch_ver5_subhw3", "apple_ipod_touch_ver5_subhw4", "apple_ipod_touch_ver5_1_subhw3", "apple_ipod_touch_ver5_1_subhw4", "apple_ipod_touch_ver6_subhw3", "apple_ipod_touch_ver6_subhw4", "apple_ipod_touch_ver6_subhw5", "apple_ipod_touch_ver6_1_subhw4", "apple_ipod_touch_ver6_1_subhw5", "apple_ipod_touch_ver7_subhw5", "apple_ipod_touch_ver7_1_subhw5", "apple_ipod_touch_ver8_subhw5", "apple_ipod_touch_ver8_1_subhw5", "apple_ipod_touch_ver8_2_subhw5", "apple_ipod_touch_ver8_3_subhw5", "apple_ipod_touch_ver8_4_subhw5", "apple_ipod_touch_ver9_subhw5", "apple_ipod_touch_ver9_subhw6", "apple_ipod_touch_ver9_1_subhw5", "apple_ipod_touch_ver9_1_subhw6", "apple_ipod_touch_ver9_2_subhw5", "apple_ipod_touch_ver9_2_subhw6" };
        /// <summary>
        /// Maps the pair captured by AppleHwRegex to a hardware suffix for iPod user agents; a pair
        /// missing from the table gives no suffix from it.
        /// </summary>
        private static readonly Dictionary<string, string> iPodHardwareVersions = new Dictionary<string, string> { { "1,1", "1" }, { "2,1", "2" }, { "3,1", "3" }, { "4,1", "4" }, { "5,1", "5" }, { "7,1", "6" } };
        /// <summary>
        /// The same mapping for iPad user agents, with several pairs sharing one suffix; e.g. "4,5"
        /// gives "mini2", so a matched apple_ipad_ver1_sub8 becomes
        /// apple_ipad_ver1_sub8_subhwmini2, which IOSHwIds lists.
        /// </summary>
        private static readonly Dictionary<string, string> iPadHardwareVersions = new Dictionary<string, string> { { "1,1", "1" }, { "2,1", "2" }, { "2,2", "2" }, { "2,3", "2" }, { "2,4", "2" }, { "2,5", "mini1" }, { "2,6", "mini1" }, { "2,7", "mini1" }, { "3,1", "3" }, { "3,2", "3" }, { "3,3", "3" }, { "3,4", "4" }, { "3,5", "4" }, { "3,6", "4" }, { "4,1", "air" }, { "4,2", "air" }, { "4,3", "air" }, { "4,4", "mini2" }, { "4,5", "mini2" }, { "4,6", "mini2" }, { "4,7", "mini3" }, { "4,8", "mini3" }, { "4,9", "mini3" }, { "5,3", "air2" }, { "5,4", "air2" }, { "5,1", "mini4" }, { "5,2", "mini4" }, { "6,7", "pro" }, { "6,8", "pro" }, };
        /// <summary>
        /// The same mapping for iPhone user agents; "7,2" gives "6" while "7,1" gives "6plus".
        /// </summary>
        private static readonly Dictionary<string, string> iPhoneHardwareVersions = new Dictionary<string, string> { { "1,1", "2g" }, { "1,2", "3g" }, { "2,1", "3gs" }, { "3,1", "4" }, { "3,2", "4" }, { "3,3", "4" }, { "4,1", "4s" }, { "5,1", "5" }, { "5,2", "5" }, { "5,3", "5c" }, { "5,4", "5c" }, { "6,1", "5s" }, { "6,2", "5s" }, { "7,1", "6plus" }, { "7,2", "6" }, { "8,1", "6s" }, { "8,2", "6splus" } };
        private const string Iphone = "iPhone";
        private const string Ipad = "iPad";
        private const string Ipod = "iPod";
        private const string IpodRoot = "apple_ipod_touch_ver";
        private const string IphoneRoot = "apple_iphone_ver";
        private const string IphoneVer1 = "apple_iphone_ver1";
        private const string IpadRoot = "apple_ipad_ver1";
        /// <summary>
        /// Fallback anchor for the matching tolerance when the user agent has no underscore; the
        /// tolerance then ends right after this text.
        /// </summary>
        private const string ToleranceString = "like Mac OS X;";

        public AppleMatcher(IUserAgentNormalizer userAgentNormalizer) : base(userAgentNormalizer) { }

        public override bool CanHandle(WURFLRequest request)
        {
            // Desktop browsers are rejected first; after that the cleaned user agent must contain
            // iPhone, iPod or iPad and must not contain "Symbian".
            return !request.InternalIsDesktopBrowser() && request.CleanedUserAgent.ContainsAnyOf(AppleKeyWords) && !request.CleanedUserAgent.Contains("Symbian");
        }

        protected override string ApplyConclusiveMatch(WURFLRequest request)
        {
            // Matching works on the normalized user agent, while CanHandle looked at the cleaned
            // one.
            string ua = request.NormalizedUserAgent;

            // Stays null unless a model pair is found and listed in the table of a family named in
            // the user agent; a null or empty suffix skips the refinement below.
            string hwSuffix = null;
            var m = AppleHwRegex.Match(ua);
            if (m.Success)
            {
                var hwString = m.Groups[1].Value;
                // Families are tried in the order iPod, iPad, iPhone, and each test also needs the
                // pair to be in that family's table, so a pair unknown to the first family present
                // falls through to the next family the user agent also names.
                if (ua.Contains(Ipod) && iPodHardwareVersions.ContainsKey(hwString))
                    hwSuffix = iPodHardwareVersions[hwString];
                else if (ua.Contains(Ipad) && iPadHardwareVersions.ContainsKey(hwString))
                    hwSuffix = iPadHardwareVersions[hwString];
                else if (ua.Contains(Iphone) && iPhoneHardwareVersions.ContainsKey(hwString))
                    hwSuffix = iPhoneHardwareVersions[hwString];
            }
            // The tolerance for prefix matching is one past the first underscore, so in "iPhone OS
            // 8_1" it covers the text up to and including "8_".
            var firstUnderscorePos = ua.IndexOf("_");
            if (firstUnderscorePos < 0)
            {
                // With no underscore, the tolerance runs to the end of "like Mac OS X;" when that
                // text is present, and otherwise equals the full length of the user agent.
                firstUnderscorePos = ua.IndexOf(ToleranceString);
                if (firstUnderscorePos >= 0)
                    firstUnderscorePos += ToleranceString.Length;
                else
                    firstUnderscorePos = ua.Length;
            } else
                firstUnderscorePos++;

            // Longest common prefix between the user agent and the known user agents, using the
            // tolerance computed above; a null or empty result ends the method with null.
            var lcp = StringMatchers.LongestCommonPrefix(UserAgents, ua, firstUnderscorePos);
            if (!String.IsNullOrEmpty(lcp))
            {
                // Converts the matched known user agent into its device id, which is the result
                // unless a listed hardware variant exists.
                var did = GetDeviceId(lcp);
                if (!String.IsNullOrEmpty(hwSuffix) && !String.IsNullOrEmpty(did))
                {
                    // Example: did apple_iphone_ver8_1 with suffix "6" gives
                    // apple_iphone_ver8_1_subhw6, which IOSHwIds lists, so it is returned; an
                    // unlisted combination falls back to did.
                    var hwDid = did + "_subhw" + hwSuffix;
                    if (Array.IndexOf(IOSHwIds, hwDid) >= 0)
                        return hwDid;
                }
                return did;
            }
            return null;
        }

        public override string BucketMatcherName
        {
            get
            {
                return "Apple";
            }
        }

        protected override string ApplyRecoveryMatch(WURFLRequest request)
        {
            var ua = request.NormalizedUserAgent;
            // Recovery needs no prefix match: it reads only the major OS digit and the family name
            // from the normalized user agent.
            var appleMatch = AppleRegex.Match(ua);

            // Default used when no OS version is found; it builds ids such as apple_iphone_ver-1,
            // which AvailableDevices never contains, so each family's fallback id is used.
            var majV = "-1";
            if (appleMatch.Success) majV = appleMatch.Groups[1].Value;

            // Checked before the family tests, so a CoreMedia user agent gets this id whatever
            // device it names.
            if (ua.Contains("CoreMedia")) return "apple_iphone_coremedia_ver1";

            if (ua.Contains(Ipod))
            {
                // E.g. majV "5" gives apple_ipod_touch_ver5, which is listed; "-1" gives
                // apple_ipod_touch_ver1.
                var generic = IpodRoot + majV;
                return AvailableDevices.Contains(generic) ? generic : "apple_ipod_touch_ver1";
            }

            if (ua.Contains(Ipad))
            {
                // Majors 3 and 4 have their own ids because AvailableDevices has no
                // apple_ipad_ver1_sub3 or apple_ipad_ver1_sub4 entries.
                if ("3".Equals(majV)) return "apple_ipad_ver1_subua32";
                if ("4".Equals(majV)) return "apple_ipad_ver1_sub42";
                // Other majors build apple_ipad_ver1_sub plus the digit, e.g. "7" gives
                // apple_ipad_ver1_sub7; unlisted ones such as "1", "2" or "-1" fall back to
                // apple_ipad_ver1.
                var otherGenericAsCap = "apple_ipad_ver1_sub" + majV;
                return AvailableDevices.Contains(otherGenericAsCap) ? otherGenericAsCap : IpadRoot;
            }
            // Any request reaching this point is treated as an iPhone, since CanHandle required
            // one of the three family names: "9" gives apple_iphone_ver9, and an unlisted major
            // gives apple_iphone_ver1.
            var iphoneGenericAsCap = IphoneRoot + majV;
            return AvailableDevices.Contains(iphoneGenericAsCap) ? iphoneGenericAsCap : IphoneVer1;

        }

    }
}
