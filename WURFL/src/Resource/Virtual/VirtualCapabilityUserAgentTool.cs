/*
 * Works out an OS name and version and a browser name and version for a request by testing its
 * user-agent strings against an ordered chain of substring checks and precompiled regular
 * expressions. AssignProperties builds a VirtualCapabilityDevice from the request, lets
 * CompileProperties fill its Os and Browser parts, and then runs the device's OS and browser
 * normalizers. CompileProperties works as a first-match-wins cascade: platform families are tried
 * in a fixed order, and most blocks return as soon as one pattern matches. A string that fits
 * several families is therefore classed by whichever block comes first. Capability values from the
 * supplied IDevice are used only in the last, CFNetwork block, which runs only when no earlier
 * block has returned.
 */
using System;
using System.Text.RegularExpressions;
using WURFL.Commons;
using WURFL.Request;

namespace WURFL.Resource.Virtual
{
    internal class VirtualCapabilityUserAgentTool
    {
        /// <summary>
        /// All patterns are static, compiled once and shared by every call, and they match
        /// culture-invariantly. For AndroidRegex, group 1 is a single-digit major and minor, so
        /// "Android 4.4.2; Nexus 5" gives "4.4". The trailing .+ needs at least one character after
        /// the version.
        /// </summary>
        private static readonly Regex AndroidRegex = new Regex("Android(?: |/)([0-9]\\.[0-9]).+", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Same capture as AndroidRegex, but keyed on " Adr" with a leading space.
        /// CompileProperties runs it straight after AndroidRegex without checking the first result.
        /// </summary>
        private static readonly Regex AndroidAdrRegex = new Regex(" Adr(?: |/)([0-9]\\.[0-9]).+", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Unlike AndroidRegex, this pattern needs a space after Android and no trailing text. It
        /// is used only when the browser string contains Dalvik.
        /// </summary>
        private static readonly Regex AndroidDalvik = new Regex("Android ([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex AndroidFacebook = new Regex("^Mozilla\\/[45]\\.0.+?Android.+?AppleWebKit.+FBAN", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Captures only the one- or two-digit major number after OPR/, so "OPR/28.0.1750" gives
        /// "28".
        /// </summary>
        private static readonly Regex Opera = new Regex("OPR\\/([0-9]?[0-9])\\.?", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex Browser360 =
            new Regex("^Mozilla\\/[0-9]\\.0 .+?((?:Windows|Linux|PPC|Intel) [a-zA-Z0-9 _\\.\\-]+).+(?:360Browser|360SE)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex ChromiumRegex = new Regex("Version\\/.+?Chrome\\/([0-9]?[0-9])\\.?", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex AndroidWebKit = new Regex("Version\\/\\d", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex ChromeMobile = new Regex("Chrome\\/([0-9]?[0-9])\\.?", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex FennecFirefox = new Regex("(?:Firefox|Fennec)\\/([0-9]?[0-9]\\.[0-9]?)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex OperaMobi = new Regex("Opera Mobi\\/.*Version\\/([0-9]?[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex OperaMini = new Regex("Opera Mini\\/([0-9]+)?\\.[0-9]", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex OperaTablet = new Regex("Opera Tablet\\/.*Version\\/([0-9]?[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex UCBrowser = new Regex("UCBrowser\\/([0-9]+)\\.", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Group 1 is the single digit straight after UCWEB, and the string must start with JUC.
        /// </summary>
        private static readonly Regex JucUCWeb = new Regex("^JUC.*UCWEB([0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex SilkAccelerated = new Regex("Silk\\/([0-9]\\.[0-9]).+?Silk\\-Accelerated", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex BaiduBrowser = new Regex("bdbrowser(?:_i18n)?\\/(\\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex BaiduRegex =
            new Regex("^Mozilla\\/[0-9]\\.0 .+?((?:Windows|Linux|PPC|Intel) [a-zA-Z0-9 _\\.\\-]+).+bdbrowser(?:_i18n)?\\/(\\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Group 1 is the device family and group 2 the underscore-separated version with
        /// single-digit parts. "(iPhone; CPU iPhone OS 7_1 like Mac OS X" gives "7_1".
        /// CompileProperties passes group 2 and then swaps underscores for dots.
        /// </summary>
        private static readonly Regex AppleIOS = new Regex("Mozilla\\/[45]\\.[0-9] \\((iPhone|iPod|iPad);(?: U;)? CPU(?: iPhone|) OS ([0-9]_[0-9](?:_[0-9])?) like Mac OS X", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// This and the next two patterns are fallback iOS forms: a Scale/ suffix, a server-bag
        /// prefix and a model/version prefix. Each puts an already dotted version in group 1.
        /// </summary>
        private static readonly Regex AppleIOSScale = new Regex("^[^/]+?/[\\d\\.]+? \\(i[A-Za-z]+; iOS ([\\d\\.]+); Scale/[\\d\\.]+\\)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex AppleIOSServerBag = new Regex("^server-bag \\[iPhone OS,([\\d\\.]+),", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex AppleIOSMobileVer = new Regex("^i(?:Phone|Pad|Pod)\\d+?,\\d+?/([\\d\\.]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Group 1 holds only the CriOS major number. The Mobile/... Safari/... tail must be
        /// present for a match.
        /// </summary>
        private static readonly Regex AppleMobileSafari =
            new Regex("^Mozilla\\/[45]\\.0.+?like Mac OS X.+?CriOS\\/([0-9]+?)\\.[0-9].+?Mobile\\/[0-9A-Za-z]+ Safari\\/[0-9A-Za-z]+\\.", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex FirefoxOnIOS =
            new Regex("^Mozilla\\/[45]\\.0.+?like Mac OS X.+?FxiOS\\/([0-9]+?)\\.[0-9].+?Mobile\\/[0-9A-Za-z]+ Safari\\/[0-9A-Za-z]+\\.", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex AppleUCWeb =
            new Regex("^Mozilla\\/[45]\\.0.+?OS \\d_\\d.+?like Mac OS X.+?AppleWebKit.+?.+UCBrowser\\/?([0-9]+)\\.", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Group 1 is the underscored OS version. IOSUCWeb2K below captures the UCBrowser major
        /// number instead.
        /// </summary>
        private static readonly Regex IOSUCWeb = new Regex("UCWEB/[\\d\\.]+ \\(iOS;.+?OS ([\\d_]+);.+UCBrowser", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex IOSUCWeb2K = new Regex("UCWEB/\\d\\.\\d \\(iOS;.+?OS [\\d_]+;.+UCBrowser/(\\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex IOSSafari = new Regex("^Mozilla.+like Mac OS X.+Version/([\\d\\.]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex AppleFacebook =
            new Regex("^Mozilla\\/[45]\\.0.+?like Mac OS X.+?AppleWebKit.+?Mobile\\/[0-9A-Za-z]+.*FBAN", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Accepts both "Windows Phone 8.0" and "Windows Phone OS 7.5". Group 1 is a major of any
        /// length with exactly one minor digit.
        /// </summary>
        private static readonly Regex WinPhoneLoose = new Regex("Windows Phone(?: OS)? ([0-9]+\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex WinPhoneWds = new Regex("UCWEB/\\d\\.\\d \\(Windows;.+?; wds ?([\\d\\.]+?);.+UCBrowser", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex OviBrowser = new Regex("\\bS40OviBrowser\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex Symbian60 = new Regex("(?:SymbianOS|Series60|S60)/(\\d+(?:\\.\\d+)?)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex UCWebSymbian60 = new Regex("UCWEB/\\d\\.\\d \\(Symbian;.+?S60 V(\\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex MozillaSymbian =
            new Regex("^Mozilla\\/[45]\\.0 \\(Symbian\\/3", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex NokiaBrowser = new Regex("NokiaBrowser\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex NokiaOperaMobi = new Regex("Opera Mobi.+Version\\/([0-9]?[0-9]\\.[0-9]?[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex UCWebSymbian = new Regex("UCWEB/\\d\\.\\d \\(Symbian;.+?UCBrowser/(\\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Either alternative matches. Only the BB10 alternative has a capture group, and
        /// CompileProperties calls this pattern without a group index.
        /// </summary>
        private static readonly Regex Blackberry = new Regex("(?:BlackBerry)|(?:^Mozilla\\/5.0 \\(BB10; ([a-zA-Z0-9])\\))", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex BlackberryUC = new Regex("^BlackBerry[0-9A-Za-z]+?\\/([0-9]\\.[0-9]).+?UC Browser\\/?([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex BlackberryUC2 =
            new Regex("^UCWEB\\/[0-9]\\.0.+?; [a-zA-Z][a-zA-Z]?\\-[a-zA-Z]?[a-zA-Z]; [0-9]+?\\/([0-9]\\.[0-9]).+?UCBrowser\\/?([0-9]\\.[0-9])",
                RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex BlackberryBrowser = new Regex("^BlackBerry[0-9A-Za-z]+?\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex BlackberryMozilla =
            new Regex("^Mozilla\\/[45]\\.0 \\(BlackBerry;(?: U;)? BlackBerry.+?Version\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex BlackberryWebKit =
            new Regex("^Mozilla/[45]\\.0 \\(BB10; .+?Version/([\\d\\.]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Group 1 is the tablet OS version and group 2 the browser Version/ value.
        /// </summary>
        private static readonly Regex RimTablet = new Regex("RIM Tablet OS ([0-9]\\.[0-9]).+?Version\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex NetFront = new Regex("NetFront\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex TelecaObigo = new Regex("Obig[a-zA-Z]+?\\/(Q[0-9\\.ABC]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Group 1 is the Bada version and group 2 the Dolfin version. The optional semicolon lets
        /// both "Bada/1.0;" and "Bada/1.0 " match.
        /// </summary>
        private static readonly Regex SamsungBada = new Regex("SAMSUNG.+?\\bBada\\/([0-9]\\.[0-9]);?.+Dolfin\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex SamsungBrowser = new Regex(@"SamsungBrowser/([\d\.]+) Chrome/[\d\.]+", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex OpenWaveBrowser = new Regex("UP\\.(?:Browser|Link)\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex WebOSBrowser = new Regex("^Mozilla\\/[45]\\.0 \\((?:Linux; )?webOS\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex OperaMini2 = new Regex("Opera Mini\\/([0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex OperaSyncClient =
            new Regex("Browser\\/Opera Sync\\/SyncClient.+?Version\\/([0-9]?[0-9]\\.[0-9][0-9]?)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex OperaMiniIOS =
            new Regex("^Mozilla\\/[45]\\.0.+?like Mac OS X.+?OPiOS\\/([0-9]+?)\\.[0-9].+?Mobile\\/[0-9A-Za-z]+ Safari\\/[0-9A-Za-z]+\\.",
                RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex MaemoFirefox = new Regex("Maemo.+?Firefox\\/([0-9a\\.]+) ", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Has no capture group, so it can only name the browser. It matches "MIDP...CLDC",
        /// "UNTRUSTED" or "MIDP-2.0" anywhere in the string.
        /// </summary>
        private static readonly Regex JavaApplet = new Regex("(?:MIDP.+?CLDC)|(?:UNTRUSTED)|(?:MIDP-2.0)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Group 1 is the MSIE version and group 2 the platform. "Mozilla/4.0 (compatible; MSIE
        /// 8.0; Windows NT 6.1; ...)" gives "8.0" and "Windows NT 6.1".
        /// </summary>
        private static readonly Regex MsieBrowser = new Regex(
            "^Mozilla\\/[0-9]\\.0 \\(compatible; MSIE ([0-9][0-9]?\\.[0-9][0-9]?); ((?:Windows NT [0-9]+\\.[0-9])|(?:Windows [0-9]\\.[0-9])|(?:Windows [0-9]+)|(?:Mac_PowerPC))",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Group 1 is the Windows NT platform and group 2 the Edge version. This matches the group
        /// layout of MsieTrident, so one GetLastRegexMatch(2) serves both.
        /// </summary>
        private static readonly Regex MsieEdge = new Regex("^Mozilla/[45]\\.0 \\((Windows NT [\\d\\.]+).+? Edge/([\\d\\.]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// For "Mozilla/5.0 (Windows NT 6.3; Trident/7.0; rv:11.0) like Gecko", group 1 is "Windows
        /// NT 6.3" and group 2 only "11", because the minor part sits outside the group.
        /// </summary>
        private static readonly Regex MsieTrident = new Regex("^Mozilla/[45]\\.0 \\((Windows NT [0-9]+\\.[0-9]);.+Trident.+; rv:([0-9]+)\\.[0-9]+",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Group 1 must be text inside the parentheses with no semicolon after the optional
        /// "Macintosh; " prefix. "(Macintosh; Intel Mac OS X 10_9_2) AppleWebKit ...
        /// YaBrowser/14.2.1700" gives "Intel Mac OS X 10_9_2" and "14.2".
        /// </summary>
        private static readonly Regex YandexBrowser =
            new Regex("^Mozilla\\/[45]\\.[0-9] \\((?:Macintosh; )?([a-zA-Z0-9\\._ ]+)\\) AppleWebKit.+YaBrowser\\/([0-9]?[0-9]\\.[0-9])", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// For "(Macintosh; Intel Mac OS X 10_9_2) ... Chrome/33.0.1750.152", group 1 is " Intel
        /// Mac OS X 10_9_2" with its leading space, since the class allows spaces. Group 2 is
        /// "33.0.1750.152".
        /// </summary>
        private static readonly Regex ChromeMac =
            new Regex("^Mozilla\\/[0-9]\\.0 \\(Macintosh;(?: U;)?([a-zA-Z_ \\.0-9]+)(?:;)?.+? Chrome\\/([\\d\\.]+)\\.?", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Both prefixes are optional, so this pattern also matches Macintosh strings, capturing
        /// "Macintosh" as group 1. That is why ChromeMac is tried first. "(Windows NT 6.1; WOW64)
        /// ... Chrome/..." gives "Windows NT 6.1".
        /// </summary>
        private static readonly Regex ChromeWin =
            new Regex("^Mozilla\\/[0-9]\\.0 \\((?:Windows;|X11;)?(?: U; )?([a-zA-Z_ \\.0-9]+)(?:;)?.+? Chrome\\/([\\d\\.]+)\\.?", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Not anchored to the start. For "(Macintosh; Intel Mac OS X 10_9_2) ... Version/7.0.3
        /// Safari/..." it gives "Intel Mac OS X 10_9_2" and "7.0.3".
        /// </summary>
        private static readonly Regex Safari =
            new Regex("Mozilla\\/[0-9]\\.0 \\((?:(?:Windows|Macintosh); (?:U; |WOW64; )?)?([a-zA-Z_ \\.0-9]+)(?:;)?.+? Version\\/([\\d\\.]+)\\.?", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Group 1 keeps its trailing semicolon. "(Windows NT 6.1; WOW64; rv:40.0) Gecko/20100101
        /// Firefox/40.0" gives "Windows NT 6.1;" and "40.0".
        /// </summary>
        private static readonly Regex FirefoxWin =
            new Regex("^Mozilla\\/[0-9]\\.0 .+(Windows [0-9A-Za-z \\.]+;).+?rv:.+?Firefox\\/([\\d\\.]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Needs an X11 or Macintosh prefix. "(Macintosh; Intel Mac OS X 10.10; rv:40.0) ...
        /// Firefox/40.0" gives "Intel Mac OS X 10.10" and "40.0".
        /// </summary>
        private static readonly Regex FirefoxMac =
            new Regex("^Mozilla\\/[0-9]\\.0 \\((?:X11|Macintosh); (?:U; |Ubuntu; |)((?:Intel|PPC|Linux) [a-zA-Z0-9\\- \\._\\(\\)]+);.+?rv:.+?Firefox\\/([\\d\\.]+)",
                RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Version comes first here: group 1 is the Opera version and group 2 the platform.
        /// "Opera/9.80 (Windows NT 6.1; U; en) ..." gives "9.80" and "Windows NT 6.1".
        /// </summary>
        private static readonly Regex OperaOS =
            new Regex("^Opera\\/([0-9]?[0-9]\\.[0-9][0-9]?) .+?((?:Windows|Linux|PPC|Intel) [a-zA-Z0-9 _\\.\\-]+) ?;", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex OperaBrowser =
            new Regex("^Opera\\/.+? Version\\/([0-9]?[0-9]\\.[0-9][0-9]?)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Needs Chrome/ before OPR/. Group 1 is the platform and group 2 the full OPR version, for
        /// example "Windows NT 6.1" and "15.0.1147.100".
        /// </summary>
        private static readonly Regex OPRBrowser =
            new Regex("^Mozilla\\/[0-9]\\.0 .+?((?:Windows|Linux|PPC|Intel) [a-zA-Z0-9 _\\.\\-]+).+Chrome\\/.+OPR\\/([\\d\\.]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex IEMobile = new Regex("IEMobile\\/(\\d+\\.\\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex IEEdge = new Regex("Edge\\/(\\d+\\.\\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex UCWebJava = new Regex("UCWEB/\\d\\.\\d \\(Java;.+?UCBrowser/(\\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// The normalizers run after CompileProperties whichever block it returned from, because
        /// those returns leave only CompileProperties. The normalizers therefore always see the raw
        /// values set in the cascade.
        /// </summary>
        public static VirtualCapabilityDevice AssignProperties(WURFLRequest request, IDevice internalDevice)
        {
            var device = new VirtualCapabilityDevice(request);
            CompileProperties(device, internalDevice);
            device.NormalizeOs();
            device.NormalizeBrowser();
            return device;
        }

        /// <summary>
        /// Each block writes into device.Os and device.Browser and usually returns on its first
        /// successful pattern, so earlier blocks take precedence. A block whose guard holds but
        /// whose patterns all fail falls through, and any name it already set stays until a later
        /// block writes another. OS data is read from DeviceUserAgent and browser data mostly from
        /// BrowserUserAgent. The iOS and Safari blocks use CleanedDeviceUserAgent instead.
        /// </summary>
        private static void CompileProperties(VirtualCapabilityDevice device, IDevice internalDevice)
        {
            // Windows OS
            if (device.Os.SetContains(device.DeviceUserAgent, "Windows CE", "Windows Mobile"))
            {
                device.Browser.Name = "IE Mobile";
                return;
            }

            // Checked before Android, so a string that also contains Android is classed here when
            // either Windows Phone pattern matches. If neither matches, control continues to the
            // Android and later blocks.
            if (device.DeviceUserAgent.ContainsAnyOf("Windows Phone", "; wds"))
            {
                if (device.Os.SetRegex(device.DeviceUserAgent, WinPhoneLoose, "Windows Phone", 1) ||
                    device.Os.SetRegex(device.DeviceUserAgent, WinPhoneWds, "Windows Phone", 1))
                {
                    // UC Browser is tried before IE Mobile and Edge, so a string carrying both
                    // UCBrowser/ and IEMobile/ reports UC Browser.
                    if (device.Browser.SetRegex(device.BrowserUserAgent, UCBrowser, "UC Browser", 1))
                        return;
                    if (device.Browser.SetRegex(device.BrowserUserAgent, IEMobile, "IE Mobile", 1))
                        return;

                    // The block returns whether or not the Edge pattern matched.
                    device.Browser.SetRegex(device.BrowserUserAgent, IEEdge, "IE Edge Mobile", 1);

                    return;
                }
            }

            // Android OS
            if (device.DeviceUserAgent.ContainsAnyOf("Android", "Adr "))
            {
                // Both calls run unconditionally. With "Android 4.4.2; ..." the first matches and
                // the Adr pattern does not.
                device.Os.SetRegex(device.DeviceUserAgent, AndroidRegex, "Android", 1);
                device.Os.SetRegex(device.DeviceUserAgent, AndroidAdrRegex, "Android", 1);

                if (device.BrowserUserAgent.Contains("Dalvik"))
                {
                    // The name is assigned before the match. If AndroidDalvik fails, "Android App"
                    // remains while the checks below continue and may replace it.
                    device.Browser.Name = "Android App";
                    if (device.Browser.SetRegex(device.BrowserUserAgent, AndroidDalvik))
                        return;
                }

                // Passes the Android version captured above in place of a group index, so this app
                // reports the OS version as its browser version. The OS calls must therefore run
                // first.
                if (device.Browser.SetRegex(device.BrowserUserAgent, AndroidFacebook, "FaceBook Android App", device.Os.Version))
                    return;

                // This test is for Android based browsers:  OperaMobile, OperaMini, OperaTablet
                if (device.Browser.SetRegex(device.BrowserUserAgent, Opera, "Opera"))
                    return;

                // This case returns with a name only.
                if (device.BrowserUserAgent.ContainsAnyOf("Aphone Browser", "360browser"))
                {
                    device.Browser.Name = "360 Browser";
                    return;
                }

                if (device.Browser.SetRegex(device.BrowserUserAgent, FennecFirefox, "Firefox Mobile", 1))
                    return;

                // Opera Mobile
                if (device.Browser.SetRegex(device.BrowserUserAgent, OperaMobi, "Opera Mobile", 1))
                    return;

                // Opera Mini
                if (device.Browser.SetRegex(device.BrowserUserAgent, OperaMini, "Opera Mini", 1))
                    return;

                // Opera Tablet
                if (device.Browser.SetRegex(device.BrowserUserAgent, OperaTablet, "Opera Tablet", 1))
                    return;

                // UC and JUC strings are checked before Chromium and Chrome Mobile, so a string
                // holding UCBrowser/ and Chrome/ is reported as UC Browser.
                if (device.Browser.SetRegex(device.BrowserUserAgent, UCBrowser, "UC Browser", 1))
                    return;

                if (device.Browser.SetRegex(device.BrowserUserAgent, JucUCWeb, "UC Browser", 1))
                    return;

                if (device.Browser.SetRegex(device.BrowserUserAgent, SilkAccelerated, "Amazon Silk Browser", 1))
                    return;

                if (device.Browser.SetRegex(device.BrowserUserAgent, BaiduBrowser, "Baidu Browser", 1))
                    return;

                // SamsungBrowser itself needs a Chrome/ token, so it must come before
                // ChromeMobile, which would otherwise claim the same string.
                if (device.Browser.SetRegex(device.BrowserUserAgent, SamsungBrowser, "Samsung Browser", 1))
                    return;

                // Chromium
                if (device.Browser.SetRegex(device.BrowserUserAgent, ChromiumRegex, "Chromium", 1))
                    return;

                // Chrome Mobile
                if (device.Browser.SetRegex(device.BrowserUserAgent, ChromeMobile, "Chrome Mobile", 1))
                    return;

                // Android Webkit
                if (device.Browser.SetRegex(device.BrowserUserAgent, AndroidWebKit, "Android Webkit", device.Os.Version))
                    return;

                // Reached only when no browser pattern matched. The browser takes the Android
                // version found above, for example "4.4".
                device.Browser.Name = "Android";
                device.Browser.Version = device.Os.Version;
                return;
            }

            // Silk strings that contain Android were already handled above. If SilkAccelerated
            // fails here, control falls through to the iOS checks.
            if (device.DeviceUserAgent.Contains("Silk"))
            {
                if (device.Browser.SetRegex(device.BrowserUserAgent, SilkAccelerated, "Amazon Silk Browser", 1))
                {
                    device.Os.Name = "Android";
                    device.Os.Version = "";
                    return;
                }
            }

            // iOS - Apple devices
            if (device.CleanedDeviceUserAgent.ContainsAnyOf("iPhone", "iPad", "iPod", "(iOS;"))
            {
                // The OS name is set before any version pattern, so it stays iOS even when none of
                // them match.
                device.Os.Name = "iOS";

                // The four patterns are tried in order, and the first match ends the chain. Only
                // AppleIOS yields underscores, for example "7_1_2" becoming "7.1.2". Dotted
                // versions from the other three pass through the replacement unchanged.
                if (device.Os.SetRegex(device.CleanedDeviceUserAgent, AppleIOS, "iOS", 2) ||
                    device.Os.SetRegex(device.CleanedDeviceUserAgent, AppleIOSScale, "iOS", 1) ||
                    device.Os.SetRegex(device.CleanedDeviceUserAgent, AppleIOSServerBag, "iOS", 1) ||
                    device.Os.SetRegex(device.CleanedDeviceUserAgent, AppleIOSMobileVer, "iOS", 1))
                {
                    device.Os.Version = device.Os.Version.Replace("_", ".");
                }

                // Runs on the raw DeviceUserAgent regardless of the chain above, so a UCWEB iOS
                // string can replace the version found there. Its group also holds underscores,
                // hence the same replacement.
                if (device.Os.SetRegex(device.DeviceUserAgent, IOSUCWeb, "iOS", 1))
                    device.Os.Version = device.Os.Version.Replace("_", ".");

                // App-specific patterns come before IOSSafari, whose looser pattern needs only
                // "like Mac OS X" and a Version/ token. The specific app wins when a string
                // matches both.
                if (device.Browser.SetRegex(device.BrowserUserAgent, AppleMobileSafari, "Chrome Mobile on iOS"))
                    return;
                if (device.Browser.SetRegex(device.BrowserUserAgent, FirefoxOnIOS, "Firefox on iOS"))
                    return;
                if (device.Browser.SetRegex(device.BrowserUserAgent, OperaMiniIOS, "Opera Mini on iOS"))
                    return;
                if (device.Browser.SetRegex(device.BrowserUserAgent, AppleUCWeb, "UC Web Browser on iOS"))
                    return;
                if (device.Browser.SetRegex(device.BrowserUserAgent, IOSUCWeb2K, "UC Web Browser on iOS"))
                    return;
                // Like the Android Facebook case, this passes the OS version captured above as the
                // browser version.
                if (device.Browser.SetRegex(device.BrowserUserAgent, AppleFacebook, "FaceBook app on iOS", device.Os.Version))
                    return;
                if (device.Browser.SetRegex(device.BrowserUserAgent, IOSSafari, "Mobile Safari"))
                    return;

                // Fallback for iOS strings that match no browser pattern: the browser version
                // mirrors the iOS version.
                device.Browser.Name = "Mobile Safari";
                device.Browser.Version = device.Os.Version;
                return;
            }

            // Nokia - Symbian OS

            // Series 40
            if (device.DeviceUserAgent.Contains("OviBrowser"))
            {
                // The OVI pattern is matched against the device string, not the browser string.
                // The block names the OS but sets no OS version.
                if (device.Browser.SetRegex(device.DeviceUserAgent, OviBrowser, "S40 Ovi Browser", 1))
                {
                    device.Os.Name = "Nokia Series 40";
                    return;
                }
            }

            if (device.DeviceUserAgent.Contains("Symbian"))
            {
                // One of the S60 patterns must match. The Symbian/3 check then passes the literal
                // "^3" as the version when a Mozilla Symbian/3 prefix is present.
                if (device.Os.SetRegex(device.DeviceUserAgent, Symbian60, "Symbian S60", 1) ||
                    device.Os.SetRegex(device.DeviceUserAgent, UCWebSymbian60, "Symbian S60", 1))
                {
                    device.Os.SetRegex(device.DeviceUserAgent, MozillaSymbian, "Symbian", "^3");
                    if (device.Browser.SetRegex(device.BrowserUserAgent, NokiaBrowser, "Symbian S60 Browser", 1))
                        return;

                    if (device.Browser.SetRegex(device.BrowserUserAgent, NokiaOperaMobi, "Opera Mobi", 1))
                        return;

                    if (device.Browser.SetRegex(device.BrowserUserAgent, UCWebSymbian, "UC Web Browser on Symbian", 1))
                        return;

                    // Fallback for S60: a name with no version.
                    device.Browser.Name = "Symbian S60 Browser";
                    return;
                }
            }

            // Blackberry
            if (device.DeviceUserAgent.Contains("BlackBerry") || device.DeviceUserAgent.Contains("(BB10; "))
            {
                device.Os.SetRegex(device.DeviceUserAgent, Blackberry, "BlackBerry");
                device.Os.SetRegex(device.DeviceUserAgent, BlackberryBrowser, null, 1);

                // The UC version is read back as group 2 of the same match that set the OS version
                // from group 1. BlackberryUC2 below uses the same layout for UCWEB-prefixed
                // strings.
                if (device.Os.SetRegex(device.DeviceUserAgent, BlackberryUC, null, 1))
                {
                    device.Browser.Name = "UC Web";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }

                if (device.Os.SetRegex(device.DeviceUserAgent, BlackberryUC2, null, 1))
                {
                    device.Browser.Name = "UC Web";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }

                // The Opera Mini version goes to the browser; the OS keeps the BlackBerry version.
                if (device.Browser.SetRegex(device.BrowserUserAgent, OperaMini2))
                {
                    device.Browser.Name = "Opera Mini";
                    return;
                }

                // The Version/ group is written to the OS and then copied to the browser. The BB10
                // case below does the same.
                if (device.Os.SetRegex(device.DeviceUserAgent, BlackberryMozilla))
                {
                    device.Browser.Name = "BlackBerry Browser";
                    device.Browser.Version = device.Os.Version;
                    return;
                }

                if (device.Os.SetRegex(device.DeviceUserAgent, BlackberryWebKit))
                {
                    device.Browser.Name = "BlackBerry Webkit Browser";
                    device.Browser.Version = device.Os.Version;
                    return;
                }

                // Fallback: the browser version is whatever OS version the first two calls left.
                device.Browser.Name = "BlackBerry Browser";
                device.Browser.Version = device.Os.Version;
                return;
            }

            // RIM-Tablet
            if (device.DeviceUserAgent.Contains("RIM Tablet OS"))
            {
                if (device.Os.SetRegex(device.DeviceUserAgent, RimTablet, "RIM Tablet OS", 1))
                {
                    device.Browser.Name = "RIM OS Browser";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }
            }


            // The guard reads the device string and the regex reads the browser string. If the
            // version is missing, control falls through.
            if (device.DeviceUserAgent.Contains("NetFront"))
            {
                if (device.Browser.SetRegex(device.BrowserUserAgent, NetFront, "NetFront", 1))
                    return;
            }

            // The substring check names the browser before the version regex runs. If TelecaObigo
            // fails, that name stays and later blocks may overwrite it.
            if (device.Browser.SetContains(device.DeviceUserAgent, "Obigo", "Teleca Obigo"))
            {
                if (device.Browser.SetRegex(device.BrowserUserAgent, TelecaObigo))
                    return;
            }

            // "... Bada/1.0 ... Dolfin/2.0" gives OS "1.0" and browser "2.0" from groups 1 and 2
            // of one match.
            if (device.DeviceUserAgent.Contains("Dolfin"))
            {
                if (device.Os.SetRegex(device.DeviceUserAgent, SamsungBada, "Bada", 1))
                {
                    device.Browser.Name = "Dolfin Browser";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }
            }

            // Returns with a browser name only.
            if (device.Browser.SetContains(device.DeviceUserAgent, "MAUI", "MAUI Browser"))
            {
                return;
            }

            if (device.DeviceUserAgent.Contains("UP."))
            {
                if (device.Browser.SetRegex(device.BrowserUserAgent, OpenWaveBrowser, "Openwave Browser", 1))
                    return;
            }

            // No substring guard here; the anchored regex alone decides. "Mozilla/5.0
            // (webOS/1.4.0; U; en-US)" gives "1.4" for both OS and browser.
            if (device.Os.SetRegex(device.DeviceUserAgent, WebOSBrowser, "webOS"))
            {
                device.Browser.Name = "webOS Browser";
                device.Browser.Version = device.Os.Version;
                return;
            }

            // Only mobile Opera forms are handled here. Desktop Opera strings that match none of
            // them fall through to the second Opera block further down.
            if (device.DeviceUserAgent.Contains("Opera"))
            {
                // Returns once "Opera Mobi" is present, whether or not NokiaOperaMobi then finds a
                // version.
                if (device.Browser.SetContains(device.DeviceUserAgent, "Opera Mobi", "Opera Mobile"))
                {
                    device.Browser.SetRegex(device.DeviceUserAgent, NokiaOperaMobi);
                    return;
                }

                if (device.Browser.SetRegex(device.DeviceUserAgent, OperaMini2, "Opera Mini", 1))
                    return;

                if (device.Browser.SetRegex(device.DeviceUserAgent, OperaSyncClient, "Opera Link Sync", 1))
                    return;
            }

            if (device.DeviceUserAgent.Contains("Maemo"))
            {
                // The OS is named Maemo even if the Firefox pattern fails, and control then
                // continues. MaemoFirefox needs a space after the version.
                device.Os.Name = "Maemo";
                if (device.Browser.SetRegex(device.BrowserUserAgent, MaemoFirefox, "Firefox", 1))
                    return;
            }

            // The guard reads the device string, while UCWebJava reads the browser string.
            if (device.DeviceUserAgent.ContainsAnyOf("Java", "UCBrowser/"))
            {
                if (device.Browser.SetRegex(device.BrowserUserAgent, UCWebJava, "UCBrowser Java Applet", 1))
                    return;
            }

            // Unguarded, so any browser string containing UNTRUSTED or MIDP-2.0 ends the cascade
            // here.
            if (device.Browser.SetRegex(device.BrowserUserAgent, JavaApplet, "Java Applet"))
                return;

            // "Mozilla/5.0 (Windows NT 6.1; WOW64) ... bdbrowser/7.6" gives OS "Windows NT 6.1"
            // and browser "7", because only the digits before the dot are captured.
            if (device.Os.SetRegex(device.DeviceUserAgent, BaiduRegex, 1))
            {
                device.Browser.Name = "Baidu Browser";
                device.Browser.Version = device.Os.GetLastRegexMatch(2);
                return;
            }

            if (device.DeviceUserAgent.ContainsAnyOf("360Browser", "360SE"))
            {
                // Only the OS platform is captured, so the 360 browser gets a name but no version
                // here.
                if (device.Os.SetRegex(device.DeviceUserAgent, Browser360, 1))
                {
                    device.Browser.Name = "360 Browser";
                    return;
                }
            }

            if (device.DeviceUserAgent.Contains("MSIE"))
            {
                // The OS comes from group 2 and the browser version from group 1 of the same
                // match.
                if (device.Os.SetRegex(device.DeviceUserAgent, MsieBrowser, 2))
                {
                    device.Browser.Name = "IE";
                    device.Browser.Version = device.Os.GetLastRegexMatch(1); // return the browser version in the related match
                    return;
                }
            }

            // Microsoft Edge || IE11 && MSIE Trident Mode
            if (device.DeviceUserAgent.ContainsAnyOf("Trident", " Edge/"))
            {
                // Trident is tried before Edge. Both put the platform in group 1 and the version
                // in group 2, so the shared code below reads either match.
                if (device.Os.SetRegex(device.DeviceUserAgent, MsieTrident, 1) ||
                    device.Os.SetRegex(device.DeviceUserAgent, MsieEdge, 1))
                {
                    device.Browser.Name = "IE";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }
            }

            if (device.DeviceUserAgent.Contains("YaBrowser"))
            {
                // Tried before the Chrome block, so a YaBrowser string that fits this pattern is
                // not reported as Chrome.
                if (device.Os.SetRegex(device.DeviceUserAgent, YandexBrowser, 1))
                {
                    device.Browser.Name = "Yandex browser";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }
            }

            if (device.DeviceUserAgent.Contains("OPR"))
            {
                // OPR strings must contain Chrome/ for this regex to match, so this block has to
                // precede the Chrome block.
                if (device.Os.SetRegex(device.DeviceUserAgent, OPRBrowser, 1))
                {
                    device.Browser.Name = "Opera";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }
            }

            if (device.DeviceUserAgent.Contains("Opera"))
            {
                // With "Opera/9.80 (Windows NT 6.1; U; en) Presto/2.10 Version/12.11", the OS
                // becomes "Windows NT 6.1" and the browser version "9.80". OperaBrowser is then
                // given group 1, "12.11".
                if (device.Os.SetRegex(device.DeviceUserAgent, OperaOS, 2))
                {
                    device.Browser.Name = "Opera";
                    device.Browser.Version = device.Os.GetLastRegexMatch(1); // return the browser version in the related match
                    device.Browser.SetRegex(device.BrowserUserAgent, OperaBrowser, null, 1);
                    return;
                }
            }

            if (device.DeviceUserAgent.Contains("Chrome"))
            {
                // MAC OSX Chrome
                if (device.Os.SetRegex(device.DeviceUserAgent, ChromeMac, 1))
                {
                    device.Browser.Name = "Chrome";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }

                // WINDOWS Chrome
                if (device.Os.SetRegex(device.DeviceUserAgent, ChromeWin, 1))
                {
                    device.Browser.Name = "Chrome";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }
            }

            if (device.CleanedDeviceUserAgent.Contains("Safari"))
            {
                // The CFNetwork test uses the raw DeviceUserAgent, while the match uses the
                // cleaned string. Both outcomes take the browser version from group 2.
                if (device.Os.SetRegex(device.CleanedDeviceUserAgent, Safari, 1))
                {
                    if (device.DeviceUserAgent.Contains("CFNetwork"))
                    {
                        device.Browser.Name = "OSX App";
                        device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    }
                    else
                    {
                        device.Browser.Name = "Safari";
                        device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    }

                    return;
                }
            }

            if (device.DeviceUserAgent.Contains("Firefox"))
            {
                // WINDOWS Firefox
                if (device.Os.SetRegex(device.DeviceUserAgent, FirefoxWin, 1))
                {
                    device.Browser.Name = "Firefox";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }
                // Mac OS Based
                else if (device.Os.SetRegex(device.DeviceUserAgent, FirefoxMac, 1))
                {
                    device.Browser.Name = "Firefox";
                    device.Browser.Version = device.Os.GetLastRegexMatch(2);
                    return;
                }
            }

            // Reached only when no earlier block returned. It copies device_os, device_os_version
            // and mobile_browser_version from internalDevice, and no return is needed because the
            // method ends here.
            if (device.BrowserUserAgent.Contains("CFNetwork"))
            {
                device.Os.Name = internalDevice.GetCapability("device_os");
                device.Os.Version = internalDevice.GetCapability("device_os_version");
                device.Browser.Name = "CFNetwork App";
                device.Browser.Version = internalDevice.GetCapability("mobile_browser_version");
            }
        }

    }
}
