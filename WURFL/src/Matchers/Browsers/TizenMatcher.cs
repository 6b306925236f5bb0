/*
 * Routes Tizen user agents (starting with "Mozilla" and containing "Tizen") into this bucket and
 * resolves them through the base Match flow. The conclusive stage searches the bucket's stored
 * user agents with a prefix that ends just after "AppleWebKit/". When nothing is found, the base
 * class falls through to recovery, which builds a generic Tizen id from the version that follows
 * "Tizen ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WURFL.Commons;
using WURFL.Matchers.Core;
using WURFL.Matchers.StringMatcher;
using WURFL.Request;

namespace Wurfl.Matchers.Browsers 
{
    internal class TizenMatcher : AbstractMatcher
    {
		/// <summary>
		/// The lazy quantifiers still capture one dotted pair, so "Tizen 2.2.1" yields "2.2".
		/// </summary>
		private static readonly Regex TizenRegex = new Regex(@"Tizen (\d+?\.\d+?)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly List<string> TizenIDs = new List<string>{"generic_tizen_ver1_0", "generic_tizen_ver2_0", "generic_tizen_ver2_1", "generic_tizen_ver2_2", "generic_tizen_ver2_3"};
        /// <summary>
        /// Each version here maps, with its dot turned into an underscore, to one entry of
        /// TizenIDs.
        /// </summary>
        private static readonly List<string> TizenValidVersions = new List<string> { "1.0", "2.0", "2.1", "2.2", "2.3" };
        private const string  Mozilla= "Mozilla";
	    private const string  Tizen = "Tizen";
	    private const string GenericTizen= "generic_tizen";
	    private const string AppleWebkit = "AppleWebKit/";

		public override bool CanHandle(WURFL.Request.WURFLRequest request)
        {
			return request.CleanedUserAgent.StartsWith(Mozilla) && request.CleanedUserAgent.Contains(Tizen);
        }

		protected override string LookForMatchingUserAgent(string userAgent)
		{
            int index = userAgent.IndexOf(AppleWebkit);
            if (index >= 0)
			{
                // Passes the offset just past "AppleWebKit/" as the tolerance for the prefix
                // search over this bucket's user agents.
                return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, index + AppleWebkit.Length);
			}
			// A null result makes the base conclusive match return the generic id, which sends
			// Match on to recovery.
			return null;
		}


		protected override string ApplyRecoveryMatch(WURFL.Request.WURFLRequest request)
		{
            // For example, "Tizen 2.2" gives "2_2" and the id generic_tizen_ver2_2.
            var foundTizenId = "generic_tizen_ver" + GetTizenVersion(request.NormalizedUserAgent);
            if (TizenIDs.Contains(foundTizenId))
			{
                return foundTizenId;
			}
			return GenericTizen;
		}

		private string GetTizenVersion(string ua)
		{
			Match m = TizenRegex.Match(ua);
            if (m.Success && TizenValidVersions.Contains(m.Groups[1].Value))
            {
				return m.Groups[1].Value.Replace('.', '_');
            }
			// Unknown or missing versions fall back to "1_0", so "Tizen 3.0" resolves to
			// generic_tizen_ver1_0.
			return "1_0";
		}

		public override string BucketMatcherName
		{
            get { return Tizen; }
        }
	}
}
