/*
 * Decides, as the string "true" or "false", whether the request comes from an in-app webview
 * rather than a standalone browser. A known third-party browser token in the user agent always
 * wins with "false". After that, OS-specific rules are checked in order: the Android "wv" marker,
 * Chrome without Version, iOS or Mac OS X without Safari. For other Android requests, the
 * X-Requested-With header is tried against the whitelist and blacklist, and then user agent shape
 * checks that depend on the Android version. Anything that does not match ends as "false".
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WURFL;
using WURFL.Commons;
using WURFL.Request;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    /// <summary>
    /// Checks whether a device is a webview app
    /// </summary>
    internal class IsAppWebviewVirtualMatcher : IVirtualMatcher
    {
        private const string DeviceOs = "device_os";

        private static readonly Regex AndroidAppleWebKit = new Regex(
            @"Mozilla/5.0 \(Linux;( U;)? Android.*AppleWebKit.*\(KHTML, like Gecko\)",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// This matches the whole string for Android 4.x or 5.x with the "Version/… Chrome/…" form.
        /// Group 1 is the Chrome major version.
        /// </summary>
        private static readonly Regex Android44Above = new Regex(
            @"^Mozilla/5.0 \(Linux; Android [45]\.[\d\.]+; .+ Build/.+\) AppleWebKit/[\d\.+]+ \(KHTML, like Gecko\) Version/[\d\.]+ Chrome/([\d]+)\.[\d\.]+? (?:Mobile )?Safari/[\d\.+]+$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// This requires a letters-dash-letters locale field such as "en-us" and no Chrome token,
        /// matched across the whole string.
        /// </summary>
        private static readonly Regex Android44Below = new Regex(
            @"^Mozilla/5.0 \(Linux;( U;)? Android [1234]\.[\d\.]+(-update1)?; [a-zA-Z]+-[a-zA-Z]+; .+ Build/.+\) AppleWebKit/[\d\.+]+ \(KHTML, like Gecko\) Version/[\d\.]+ (Mobile )?Safari/[\d\.+]+$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex ChromePattern = new Regex(@"Chrome/(\d+)\.",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex AndroidVerPattern = new Regex(@"Android [1234]\.[123]",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// The header value is checked by exact, case-sensitive HashSet lookup against this list
        /// and WhiteList, not by substring.
        /// </summary>
        private static readonly HashSet<string> BlackList = new HashSet<string>
        {
            "com.android.browser",
            "com.htc.sense.browser",
            "com.asus.browser",
            "com.google.android.browser",
            "com.lenovo.browser",
            "com.huawei.android.browser"
        };

        private static readonly HashSet<string> WhiteList = new HashSet<string>
        {
            "com.facebook.katana",
            "com.ksmobile.cb",
            "com.nhn.android.search",
            "app.staples",
            "flipboard.app",
            "com.google.android.apps.magazines",
            "com.pandora.android",
            "com.stumbleupon.android.app"
        };

        /// <summary>
        /// These are substring tokens; " OPR/" keeps its leading space so it matches only a
        /// separate token.
        /// </summary>
        private static readonly HashSet<string> ThirdPartyBrowsers = new HashSet<string>
        {
            "UCBrowser",
            "Opera",
            " OPR/",
            "YaBrowser",
            "MiuiBrowser",
            "MQQBrowser",
            "CriOS",
            "Firefox"
        };

        private static string XRequestedWithHeader = "X-Requested-With";

        private readonly WURFLRequest _request;

        internal IsAppWebviewVirtualMatcher(WURFLRequest request)
        {
            _request = request;
        }

        /// <returns>true or false</returns>
        public string Compute(IDevice device)
        {
            var deviceUserAgent = _request.DeviceUserAgent;

            foreach (var browser in ThirdPartyBrowsers)
            {
                if (deviceUserAgent.Contains(browser))
                {
                    return "false";
                }
            }

            var deviceOs = device.GetCapability(DeviceOs);
            // The "; wv) " marker counts only when device_os is exactly "Android".
            if ("Android".Equals(deviceOs) && deviceUserAgent.Contains("; wv) "))
            {
                return "true";
            }

            // Chrome except Chrome Webview
            if ("Android".Equals(deviceOs) && deviceUserAgent.Contains("Chrome") &&
                !deviceUserAgent.Contains("Version"))
            {
                return "false";
            }

            if ("iOS".Equals(deviceOs) && !deviceUserAgent.Contains("Safari"))
            {
                return "true";
            }

            if ("Mac OS X".Equals(device.GetVirtualCapability("advertised_device_os")) &&
                !deviceUserAgent.Contains("Safari"))
            {
                return "true";
            }

            if ("Android".Equals(deviceOs))
            {
                // A whitelisted or blacklisted header value decides the result. An unknown or
                // empty value falls through to the user agent shape checks.
                if (_request.Headers.ContainsKey(XRequestedWithHeader))
                {
                    var requestedWith = _request.Headers[XRequestedWithHeader];
                    if (!string.IsNullOrEmpty(requestedWith))
                    {
                        if (WhiteList.Contains(requestedWith))
                        {
                            return "true";
                        }
                        if (BlackList.Contains(requestedWith))
                        {
                            return "false";
                        }
                    }
                }
                if (AndroidAppleWebKit.Match(_request.DeviceUserAgent).Success)
                {
                    // A 4.4 or 5.x string that does not have the standard Android44Above shape
                    // ends here: a Chrome major below 30 gives "false", for example "Chrome/28."
                    // gives 28 < 30, and anything else, including no Chrome token, gives "true". A
                    // string that does match the shape goes on to the next check.
                    if (deviceUserAgent.Contains("Android 4.4") || deviceUserAgent.Contains("Android 5."))
                    {
                        if (!Android44Above.Match(_request.DeviceUserAgent).Success)
                        {
                            var chromeMatch = ChromePattern.Match(deviceUserAgent);
                            if (chromeMatch.Success &&
                                TypeUtils.ToInt(chromeMatch.Groups[1].Value, 0) < 30)
                            {
                                return "false";
                            }
                            return "true";
                        }
                    }
                    // AndroidVerPattern needs a minor digit from 1 to 3 after a major from 1 to 4,
                    // so "Android 2.3" or "Android 4.1" qualify, while 4.4 and 5.x do not. Such a
                    // string that lacks the stock-browser shape counts as a webview.
                    if (AndroidVerPattern.Match(deviceUserAgent).Success &&
                        !Android44Below.Match(_request.DeviceUserAgent).Success)
                    {
                        return "true";
                    }
                }
            }

            return "false";
        }
    }
}
