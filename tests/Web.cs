/*
 * Builds ASP.NET HttpContext and HttpRequest objects for tests without a running web server.
 * Header name/value pairs go from Context into a SimpleWorkerRequest subclass, which returns them
 * to the runtime as known or unknown headers. Web's static constructor records the application
 * paths in the AppDomain before any of its methods runs. Data gives file paths under App_Data in
 * the output folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;

namespace Tests
{
    /// <summary>
    /// Requests as the host hands them to the code: a worker request carrying the given headers.
    /// </summary>
    internal class TestWorkerRequest : SimpleWorkerRequest
    {
        private readonly IDictionary<string, string> _headers;

        public TestWorkerRequest(IDictionary<string, string> headers, TextWriter output)
            : base("/", AppDomain.CurrentDomain.BaseDirectory, "Default.aspx", "", output)
        {
            // The copy matches header names ignoring case, so "user-agent" still answers a lookup
            // for "User-Agent". Names that differ only in case make this constructor throw.
            _headers = new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
        }

        public override string GetKnownRequestHeader(int index)
        {
            string value;
            // Absent headers return null.
            return _headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
        }

        public override string MapPath(string virtualPath)
        {
            // Trimming the leading slash matters because Path.Combine returns a rooted second
            // argument unchanged. "/App_Data/x" therefore maps under BaseDirectory and not to the
            // drive root.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, virtualPath.TrimStart('/'));
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            // Names with no known-header index, such as "X-Custom", come back as name/value pairs.
            return _headers.Where(h => GetKnownRequestHeaderIndex(h.Key) < 0)
                .Select(h => new[] { h.Key, h.Value }).ToArray();
        }
    }

    internal static class Web
    {
        static Web()
        {
            // What an ASP.NET host records for its application: "~/" paths map under the test's
            // output folder.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            // Mono's mark of a hosted application, which reads its Web.config from there.
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        }

        public static HttpContext Context(string userAgent, params string[] headerPairs)
        {
            var headers = new Dictionary<string, string>();
            if (userAgent != null) headers["User-Agent"] = userAgent;
            // Arguments are read as name, value pairs, and an unpaired last name is skipped. With
            // ("A","1","B"), only A=1 is added. A later "User-Agent" pair overrides the userAgent
            // argument.
            for (var i = 0; i + 1 < headerPairs.Length; i += 2) headers[headerPairs[i]] = headerPairs[i + 1];
            // Response output goes to a StringWriter that nothing else holds.
            return new HttpContext(new TestWorkerRequest(headers, new StringWriter()));
        }

        public static HttpRequest Request(string userAgent, params string[] headerPairs)
        {
            return Context(userAgent, headerPairs).Request;
        }

        public static string Data(string file)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", file);
        }
    }
}
