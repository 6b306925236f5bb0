/*
 * Matches Firefox OS agents, meaning agents with "Firefox/" and either Mobile or Tablet. The exact
 * match is a longest common prefix that runs through the character after the "rv:" version.
 * Recovery maps the rv version to a Firefox OS version with a fixed table. It then builds a
 * firefox_os_ver id, with a tablet variant, and checks it against the known id list before falling
 * back.
 */
namespace WURFL.Matchers.Browsers
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Commons;
    using Core;
    using Request;
    using StringMatcher;

    internal class FirefoxOsMatcher : AbstractMatcher
    {
        /// <summary>
        /// Group 1 is the single character after "rv:major.minor", so for "rv:32.0) Gecko" it
        /// captures ")" and the prefix must reach just past it.
        /// </summary>
        private static readonly Regex ConclusiveRegex = new Regex(@"\brv:\d+\.\d+(.)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex RecoveryRegex = new Regex(@"\brv:(\d+\.\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Maps the Gecko rv version to the Firefox OS version. Both 33.0 and 34.0 map to 2.1.
        /// </summary>
        private static readonly Dictionary<string, string> FirefoxOSes =
            new Dictionary<string, string>
                {
                    {"18.0", "1.0"},
                    {"18.1", "1.1"},
                    {"26.0", "1.2"},
                    {"28.0", "1.3"},
                    {"30.0","1.4"},
                    {"32.0", "2.0"},
                    {"33.0", "2.1"},
                    {"34.0", "2.1"},
                    {"37.0", "2.2"},
                    {"43.0", "2.5"}
                };

        /// <summary>
        /// Ids recovery may return; a built id not listed falls back to a generic id.
        /// </summary>
        private static readonly List<string> Firefoxes =
            new List<string>
                {
                    "firefox_os_ver1",
                    "firefox_os_ver1_1",
                    "firefox_os_ver1_2",
                    "firefox_os_ver1_3",
                    "firefox_os_ver1_3_tablet",
                    "firefox_os_ver1_4",
                    "firefox_os_ver1_4_tablet",
                    "firefox_os_ver2_0",
                    "firefox_os_ver2_0_tablet",
                    "firefox_os_ver2_1",
                    "firefox_os_ver2_1_tablet",
                    "firefox_os_ver2_2",
                    "firefox_os_ver2_2_tablet",
                    "firefox_os_ver2_5",
                    "firefox_os_ver2_5_tablet"
                };

        public override bool CanHandle(WURFLRequest request)
        {
            var cleanedUA = request.CleanedUserAgent;
            return cleanedUA.Contains("Firefox/") && cleanedUA.ContainsAnyOf("Mobile", "Tablet");
        }

        protected override string LookForMatchingUserAgent(string userAgent)
        {
            Match firefoxOSMatch = ConclusiveRegex.Match(userAgent);
            if (firefoxOSMatch.Success)
            {
                return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, firefoxOSMatch.Groups[1].Index + 1);
            }
            
            return null;
        }

        protected override string ApplyRecoveryMatch(WURFLRequest request)
        {
            String userAgent = request.NormalizedUserAgent;
            // The version becomes the id suffix. For example, "1.0" gives firefox_os_ver1, "2.0"
            // gives firefox_os_ver2_0 and "2.2" gives firefox_os_ver2_2.
            string firefoxOsVersion = GetFirefoxOsVersion(userAgent).Replace('.', '_').Replace("1_0", "1");
            string deviceId = string.Format("firefox_os_ver{0}", firefoxOsVersion);
            if (userAgent.Contains("Tablet"))
            {
                string tabletId = string.Format("{0}_tablet", deviceId);
                // Tablet versions with no listed id fall back to the 1.3 tablet id, for example a
                // 1.1 tablet agent.
                return Firefoxes.Contains(tabletId) ? tabletId : "firefox_os_ver1_3_tablet";
            }

            return Firefoxes.Contains(deviceId) ? deviceId : "generic_firefox_os";
        }

        public override string BucketMatcherName
        {
            get
            {
                return "FirefoxOS";
            }
        }

        /// <summary>
        /// Returns the Firefox OS version for the rv value. A missing rv or one not in the table
        /// gives "1.0", which recovery turns into firefox_os_ver1.
        /// </summary>
        private string GetFirefoxOsVersion(String userAgent)
        {
            Match m = RecoveryRegex.Match(userAgent);
            if (m.Success)
            {
                string rv = m.Groups[1].Value;
                if(FirefoxOSes.ContainsKey(rv)) 
                {
                    return FirefoxOSes[rv];
                }
            }

            return "1.0";
        }
    }
}
