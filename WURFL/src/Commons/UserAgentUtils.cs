/*
 * Classifies user agents with keyword sets and regular expressions, and pulls Android and
 * UCBrowser versions and models out of them. Every automaton and regex is built once, when the
 * type is first used, and all callers share it. The regexes are compiled and culture-invariant.
 * The getters return the first match in the agent. Without a match they return null, unless a
 * default is asked for.
 */
using System.Text.RegularExpressions;

namespace WURFL.Commons
{
    /// <summary>
    /// Keyword and pattern checks on user agents. Keyword lists are lower case and run through an
    /// ACAutomaton, which folds the agent to lower case as it scans.
    /// </summary>
    internal static class UserAgentUtils
    {
        private static readonly ACAutomaton MobileKeywords = new ACAutomaton(new[]
            {
                "mobile", "mobi", "android", "iphone", "ipod", "ipad", "phone", "tablet", "midp", "cldc", "j2me",
                "symbian", "series60", "series40", "blackberry", "bb10", "nokia", "samsung", "sonyericsson", "htc",
                "opera mini", "netfront", "up.browser", "up.link", "ucweb", "ucbrowser", "windows ce", "palm",
                "webos", "maemo", "fennec", "kindle", "silk", "docomo", "kddi", "vodafone", "obigo", "wap", "brew",
                "nintendo", "playstation portable", "untrusted", "wireless"
            });

        private static readonly ACAutomaton DesktopKeywords = new ACAutomaton(new[]
            {
                "windows nt", "windows 98", "windows 95", "macintosh", "x11; linux x86_64", "x11; linux i686",
                "x11; ubuntu", "x11; cros", "x11; freebsd", "wow64", "win64"
            });

        private static readonly ACAutomaton SmartTvKeywords = new ACAutomaton(new[]
            {
                "smarttv", "smart-tv", "googletv", "appletv", "boxee", "crkey", "netcast", "hbbtv", "dlnadoc"
            });

        private static readonly ACAutomaton BotKeywords = new ACAutomaton(new[]
            {
                "bot", "crawler", "spider", "slurp", "feedfetcher", "mediapartners-google", "facebookexternalhit",
                "yandex", "libwww-perl", "wget", "python-urllib", "java/", "httpclient", "archiver", "transcoder"
            });

        /// <summary>
        /// Three or four digits, then x, X or *, then three or four digits, with no digit on either
        /// side: "240x320" matches, but "12345x320" does not, because the digit run before the x is
        /// too long.
        /// </summary>
        private static readonly Regex ScreenSize = new Regex(@"(?:^|[^\d])\d{3,4}[xX\*]\d{3,4}(?:[^\d]|$)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Anchored at the start: only a Mozilla/5.0 agent whose parenthesis opens with one of
        /// these platform tokens matches.
        /// </summary>
        private static readonly Regex DesktopPattern = new Regex(@"^Mozilla/5\.0 \((?:Windows NT|Windows; U; Windows NT|Macintosh|X11)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Accepts Mozilla/4.0 or 5.0, an MSIE version with a dot, and then Windows, all at the
        /// very start of the agent.
        /// </summary>
        private static readonly Regex IEPattern = new Regex(@"^Mozilla/[45]\.0 \(compatible; MSIE \d+\.\d+; Windows", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// "Android 4.4.2" gives "4.4"; "Android 10;" does not match, because a dot and a digit
        /// must follow the number.
        /// </summary>
        private static readonly Regex AndroidVersion = new Regex(@"Android[ /](\d+\.\d)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// "UCBrowser/10.9.2" gives the groups "10" and "9".
        /// </summary>
        private static readonly Regex UcBrowserVersion = new Regex(@"UCBrowser/(\d+)\.(\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// "Adr 4.4.2" gives "4.4".
        /// </summary>
        private static readonly Regex UcAndroidVersion = new Regex(@"Adr (\d+\.\d)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// "Adr 4.4.2; en-US; XY-100) ..." gives "XY-100": the third field, up to the closing
        /// parenthesis.
        /// </summary>
        private static readonly Regex UcAndroidModel = new Regex(@"Adr [\d\.]+; [^;]+; ([^\)]+)\)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Read where an agent names no version of its own.
        /// </summary>
        private const string DefaultAndroidVersion = "1.0";

        public static bool MobileKeywordsDetected(string userAgent)
        {
            return MobileKeywords.ContainsLowerCase(userAgent);
        }

        /// <summary>
        /// A screen size such as "240x320" in the agent.
        /// </summary>
        public static bool ScreenSizeDetected(string userAgent)
        {
            return ScreenSize.IsMatch(userAgent);
        }

        public static bool IsDesktopBrowser(string userAgent)
        {
            return DesktopKeywords.ContainsLowerCase(userAgent);
        }

        public static bool IsSmartTvBrowser(string userAgent)
        {
            return SmartTvKeywords.ContainsLowerCase(userAgent);
        }

        public static bool IsBot(string userAgent)
        {
            return BotKeywords.ContainsLowerCase(userAgent);
        }

        public static bool IsDesktopPattern(string userAgent)
        {
            return DesktopPattern.IsMatch(userAgent);
        }

        public static bool IsIEPattern(string userAgent)
        {
            return IEPattern.IsMatch(userAgent);
        }

        /// <summary>
        /// "major.minor" of the Android token; with useDefault, an agent without one gives "1.0",
        /// otherwise null.
        /// </summary>
        public static string GetAndroidVersion(string userAgent, bool useDefault)
        {
            var match = AndroidVersion.Match(userAgent);
            // Without useDefault the result is null, so a caller can tell an agent with no Android
            // token from one that names version 1.0.
            return match.Success ? match.Groups[1].Value : (useDefault ? DefaultAndroidVersion : null);
        }

        public static string GetUcBrowserVersion(string userAgent)
        {
            var match = UcBrowserVersion.Match(userAgent);
            // Only the first two numbers are kept and joined with a dot, so "10.9.2" becomes
            // "10.9".
            return match.Success ? match.Groups[1].Value + "." + match.Groups[2].Value : null;
        }

        public static string GetUcAndroidModel(string userAgent)
        {
            var match = UcAndroidModel.Match(userAgent);
            return match.Success ? match.Groups[1].Value : null;
        }

        public static string GetUcAndroidVersion(string userAgent, bool useDefault)
        {
            var match = UcAndroidVersion.Match(userAgent);
            // Behaves like GetAndroidVersion, but reads the "Adr" token.
            return match.Success ? match.Groups[1].Value : (useDefault ? DefaultAndroidVersion : null);
        }
    }
}
