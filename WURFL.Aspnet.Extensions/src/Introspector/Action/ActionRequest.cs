using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Collections.Specialized;
using WURFL.Aspnet.Extensions.Request;
using WURFL;
using Wurfl.Introspector.Request;

namespace Wurfl.Introspector.Action
{
    /// <summary>
    /// Looks up the device for the request and publishes it as JSON.
    /// </summary>
    class ActionRequest : IIntrospectorAction
    {
        public void Run(HttpContext context)
        {
            string json = GetDeviceInfoAsJson(context);
            ResponseProcessor.PublishAsJson(json, context);
        }

        /// <summary>
        /// Gets a device from WURFL for a provided request data and returns a JSON object string.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private static string GetDeviceInfoAsJson(HttpContext context)
        {
            // 1. Get device info for provided request data...

            // Get 'user_agent' either from the request object or the parameters
            string requestUserAgent = context.Request.UserAgent;
            string paramUserAgent = context.Request.Params["ua"];
            // A non-empty "ua" parameter takes precedence over the request's own User-Agent in the
            // lookup and the output.
            if (!string.IsNullOrEmpty(paramUserAgent))
            {
                requestUserAgent = paramUserAgent;
            }

            // Get 'x-wap-profile' header
            string xWapProfile = context.Request.Headers["x-wap-profile"];

            // Get UAProf header
            string uaProf = context.Request.Params["uaprof"];

            // gett HTTP headers
            IDictionary<string, string> headers = CopyHeadersToDictionary(context);
            // The lookup reads the user agent from these headers, so the one to inspect goes there.
            headers["User-Agent"] = requestUserAgent ?? string.Empty;

            // Gets capabilities to be output in the JSON
            string capsAsJson = string.Empty;
            string jsonParamValue = context.Request.Params["capabilities"];
            if (!string.IsNullOrEmpty(jsonParamValue))
            {
                // Capabilities may come one per line; turning CRLF into "|" lets line-separated
                // and pipe-separated lists share one split. For example,
                // "brand_name\r\nmodel_name" becomes "brand_name|model_name".
                jsonParamValue = jsonParamValue.Replace("\r\n", "|");
                capsAsJson = jsonParamValue;
            }
            // assume all caps
            string[] capabilities = new string[0];
            if (!string.IsNullOrEmpty(capsAsJson))
            {
                // Empty entries, such as those from a trailing "|", are kept and become capability
                // names in the output.
                capabilities = capsAsJson.Split('|');
            }

            // Gets 'mode' indicating if the must use high perf mode
            MatchMode matchMode = MatchMode.Performance;
            string matchModeParamValue = context.Request.Params["mode"];
            if (!string.IsNullOrEmpty(matchModeParamValue))
            {
                // Any non-empty "mode" value other than "high-accuracy" (case-insensitive) selects
                // Performance, and "is_high_accuracy" is then never consulted.
                matchMode = string.Equals(matchModeParamValue, "high-accuracy", StringComparison.InvariantCultureIgnoreCase) ? MatchMode.Accuracy : MatchMode.Performance;
            }
            else
            {
                matchModeParamValue = context.Request.Params["is_high_accuracy"];
                if (!string.IsNullOrEmpty(matchModeParamValue))
                {
                    // Only "on" (case-insensitive) turns accuracy on; any other value keeps
                    // Performance.
                    matchMode = string.Equals(matchModeParamValue, "on", StringComparison.InvariantCultureIgnoreCase) ? MatchMode.Accuracy : MatchMode.Performance;
                }
            }

            var manager = WURFLManagerBuilder.Instance;
            var wurflRequest = WURFLRequestFactory.CreateRequest(headers, manager.GetUserAgentPriority(), manager.GetMatchMode());
            // The mode chosen from the parameters overrides the one passed when building the
            // request.
            var device = manager.GetDeviceForRequest(wurflRequest, matchMode);
            // 2. Put together into a JSON object string
            string device2JSON = Stringify(requestUserAgent, device, capabilities, matchMode);
            // 3. Output to response
            return device2JSON;
        }

        /// <summary>
        /// Gets a JSON object string from a <see cref="IDevice"/>.
        /// </summary>
        /// <param name="userAgent"></param>
        /// <param name="info"></param>
        /// <param name="capabilities"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static string Stringify(string userAgent, IDevice info, IEnumerable<string> capabilities, MatchMode mode)
        {
            var sb = new StringBuilder("{\r\n  \"success\":true,");
            // Every string value is JavaScript-escaped so that quotes or control characters in
            // ids, user agents or capability values cannot break the JSON.
            sb.AppendFormat("{0}\"id\":\"{1}\",", "\r\n  ", HttpUtility.JavaScriptStringEncode(info.Id));
            sb.AppendFormat("{0}\"user_agent\":\"{1}\",", "\r\n  ", HttpUtility.JavaScriptStringEncode(userAgent));
            sb.AppendFormat("{0}\"normalized_ua\":\"{1}\",", "\r\n  ", HttpUtility.JavaScriptStringEncode(info.NormalizedUserAgent));
            sb.AppendFormat("{0}\"capabilities\":{{", "\r\n  ");
            string caps = string.Empty;
        
            foreach (var cap in capabilities)
            {
                caps += string.Format("{0}\"{1}\":\"{2}\",", "\r\n    ",
                                      HttpUtility.JavaScriptStringEncode(cap),
                                      HttpUtility.JavaScriptStringEncode(info.GetCapability(cap)));
            }
            // Trimming drops the trailing comma left by the last capability, so the object stays
            // valid JSON; with no capabilities, caps is empty and the output is an empty object.
            sb.Append(caps.Trim(','));

            sb.AppendFormat("{0}}},", "\r\n  ");
            // This is the last member, so no comma follows it.
            sb.AppendFormat("{0}\"matcher_history\":\"{1} ({2})\"",
                            "\r\n  ",
                            HttpUtility.JavaScriptStringEncode(Convert.ToString(info.GetMatcher())),
                            HttpUtility.JavaScriptStringEncode(Convert.ToString(info.GetMethod())));

            sb.AppendFormat("{0}}}", "\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// Creates a dictionary from the request headers plus the test headers
        /// passed in the "headers" parameter in the form of
        /// HTTPHeaderName:HTTPHeaderValue separated by "|"
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private static IDictionary<string, string> CopyHeadersToDictionary(HttpContext context)
        {
            var dict = new Dictionary<string, string>();
            // include all in request
            NameValueCollection headersColl = context.Request.Headers;
            foreach (var name in headersColl.AllKeys)
            {
                dict[name] = headersColl[name];
            }

            // add testings headers
            string headersParam = context.Request.Params["headers"];
            if (!string.IsNullOrEmpty(headersParam))
            {
                // Line breaks are removed rather than used as separators, so entries must be
                // divided by "|".
                headersParam = headersParam.Replace("\r\n", "").Trim();
                var headers = headersParam.Split('|');
                foreach (string pair in headers)
                {
                    // Splitting at most in two keeps colons in the value, so "Host:example:80"
                    // gives the name "Host" and the value "example:80".
                    var nameAndVal = pair.Split(new[] { ':' }, 2);
                    // Entries without a colon are skipped rather than failing the whole parameter.
                    if (nameAndVal.Length < 2)
                    {
                        continue;
                    }
                    // Test headers are applied after the real ones, so a test header with the same
                    // name replaces the request's value.
                    dict[nameAndVal[0]] = nameAndVal[1];
                }
            }
            return dict;
        }
    }
}
