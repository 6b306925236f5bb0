/*
 * Leaves agents without a UCBrowser version untouched. Otherwise it builds a key from the first
 * platform pattern that matches. The mere substring "Adr" picks the Android branch, so such an
 * agent never reaches the iPh OS, wds, S60 or Java patterns, even when its Android model or
 * version fails to parse. In that case no key is built and the agent comes back unchanged.
 */
using System.Text.RegularExpressions;
using WURFL.Commons;

namespace WURFL.Request.Normalizers.Specific
{
    /// <summary>
    /// Puts a key made of the UC Browser version, the platform, its version and the model before
    /// the agent: "key---agent". The platform patterns read the agent itself.
    /// </summary>
    internal class UcwebU2Normalizer : IUserAgentNormalizer
    {
        /// <summary>
        /// "iPh OS 7_1_2; en; M)" gives 7, 1 and "M"; with "iPh OS 7; en; M)" group 2 does not
        /// match.
        /// </summary>
        public static readonly Regex IPhone = new Regex(@"iPh OS (\d+)(?:_(\d+))?[_\d]*; [^;]+; ([^\)]+)\)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        public static readonly Regex WindowsPhone = new Regex(@"wds (\d+)\.(\d+); [^;]+; ([^\)]+)\)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        public static readonly Regex Symbian = new Regex(@"S60 V(\d+); [^;]+; ([^\)]+)\)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        public static readonly Regex Java = new Regex(@"\(Java; [^;]+; [^;]+; [^;]+; ([^\)]+)\)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public string Normalize(string userAgent)
        {
            var ucVersion = UserAgentUtils.GetUcBrowserVersion(userAgent);
            if (ucVersion == null)
            {
                return userAgent;
            }

            string key = null;
            Match match;
            if (userAgent.Contains("Adr"))
            {
                var model = UserAgentUtils.GetUcAndroidModel(userAgent);
                // False, so a missing version leaves the key null instead of falling back to
                // "1.0".
                var version = UserAgentUtils.GetUcAndroidVersion(userAgent, false);
                if (model != null && version != null)
                {
                    key = "Android " + version + " " + model;
                }
            }
            else if ((match = IPhone.Match(userAgent)).Success)
            {
                // A missing minor is written as "0": "iPh OS 7; en; M)" gives "iPhone 7.0 M".
                key = "iPhone " + match.Groups[1].Value + "." + (match.Groups[2].Success ? match.Groups[2].Value : "0") + " " + match.Groups[3].Value;
            }
            else if ((match = WindowsPhone.Match(userAgent)).Success)
            {
                key = "Windows Phone " + match.Groups[1].Value + "." + match.Groups[2].Value + " " + match.Groups[3].Value;
            }
            else if ((match = Symbian.Match(userAgent)).Success)
            {
                key = "Symbian " + match.Groups[1].Value + " " + match.Groups[2].Value;
            }
            else if ((match = Java.Match(userAgent)).Success)
            {
                key = "Java " + match.Groups[1].Value;
            }

            // With version "10.9" and key "Android 4.4 M", the result is "10.9 U2 Android 4.4 M",
            // then Constants.Delimiter, then the original agent.
            return key == null ? userAgent : ucVersion + " U2 " + key + Constants.Delimiter + userAgent;
        }
    }
}
