/*
 * Rewrites Windows Phone user agents by putting "WP", the version, a space, the model and
 * Constants.Delimiter in front of the original string. There are three extraction routes:
 * desktop-mode and Zune-style or ARM Edge strings, ad-client strings, and the rest, except those
 * containing "NativeHost". If either the model or the version comes back null, the string is
 * returned unchanged.
 */
using System.Text.RegularExpressions;
using WURFL.Commons;
using WURFL.Request;

namespace Wurfl.Request.Normalizers.Specific
{
    /// <summary>
    /// Normalizes User Agent header for WindowsPhoneNormalizer
    /// </summary>
    internal class WindowsPhoneNormalizer : WURFL.Request.IUserAgentNormalizer
    {
        public string Normalize(string userAgent)
        {
            string deviceModel = null, Version = null;

            if (StringUtils.ContainsAnyOf(userAgent, "WPDesktop", "ZuneWP7") ||
                StringUtils.ContainsAllOf(userAgent, "Mozilla/5.0 (Windows NT ", " ARM;", " Edge/"))
            {
                deviceModel = UserAgentUtils.GetWindowsPhoneDesktopModel(userAgent);
                Version = UserAgentUtils.GetWindowsPhoneDesktopVersion(userAgent);
            }
            else if (UserAgentUtils.isWindowsPhoneAdClient(userAgent))
            {
                deviceModel = UserAgentUtils.CleanAndReplaceWindowsPhoneModel(userAgent,
                                                                              WindowsPhoneADClientModelRegex);
                Version = UserAgentUtils.GetWindowsPhoneVersion(userAgent);
            }
            else if (!userAgent.Contains("NativeHost"))
            {
                deviceModel = UserAgentUtils.GetWindowsPhoneModel(userAgent);
                Version = UserAgentUtils.GetWindowsPhoneVersion(userAgent);
            }

            if (Version != null && deviceModel != null)
            {
                // For example, version "8.1" and model "Lumia 920" give "WP8.1 Lumia 920---"
                // followed by the original user agent.
                userAgent = "WP" + Version + " " + deviceModel + Constants.Delimiter + userAgent;
            }

            return userAgent;
        }

        /// <summary>
        /// Group 1 captures the one or two semicolon-separated fields that follow the Windows Phone
        /// OS version token, stopping at ";" or ")".
        /// </summary>
        private static readonly Regex WindowsPhoneADClientModelRegex = new Regex(
            "Windows ?Phone ?Ad ?Client/[0-9\\.]+ ?\\(.+; ?"
            + "Windows ?Phone(?: ?OS)? ?[0-9\\.]+; ?"
            + "([^;\\)]+(; ?[^;\\)]+)?)",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }
}
