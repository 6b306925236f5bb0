using WURFL.Commons;
using WURFL.Matchers.Core;
using WURFL.Request;
using WURFL.Matchers.StringMatcher;

namespace WURFL.Matchers.Browsers
{
	/// <summary>
	/// CatchAllMozillaMatcher handles all browser-like User-Agents that start with Mozilla.
	/// </summary>
	internal class CatchAllMozillaMatcher : AbstractMatcher
	{
	    /// <summary>
	    /// At most five single-character edits between the request UA and a bucket UA are accepted.
	    /// </summary>
	    private const int MozillaLdTolerance = 5; // Tolerance: Max number of insertion/deletion/replacement in string

		public override bool CanHandle(WURFLRequest normalizedRequest)
		{
			return normalizedRequest.CleanedUserAgent.StartsWithAnyOf(new[]
			{
            	"Mozilla/3",
            	"Mozilla/4",
            	"Mozilla/5"
            });
		}

		protected override string ApplyConclusiveMatch(WURFLRequest request)
		{
			var userAgent = request.NormalizedUserAgent;

			// Accuracy mode uses edit distance; any other mode uses the faster prefix search up to
			// the first ')'.
			var matchingUserAgent = (request.MatchMode == MatchMode.Accuracy)
				? LookForMatchingUserAgentHighAccuracy(userAgent)
			    : LookForMatchingUserAgentHighPerformance(userAgent);

			var deviceId = Constants.Generic;

			// The key check guards the indexer, since a returned string is not assumed to be a
			// key.
			if (!string.IsNullOrEmpty(matchingUserAgent) && UserAgentsDeviceIdMap.ContainsKey(matchingUserAgent))
			{
			    deviceId = UserAgentsDeviceIdMap[matchingUserAgent];
			}

			if (string.IsNullOrEmpty(deviceId))
			{
			    deviceId = Constants.Generic;
			}

			return deviceId;
		}

		/// <summary>
		/// High-performance custom implementation for Mozilla/4.0 UAs
		/// </summary>
		/// <param name="userAgent"></param>
		/// <returns></returns>
		private string LookForMatchingUserAgentHighPerformance(string userAgent)
		{
			// For performance reasons I search the first closing parenthesis, not the
			// last. This is innacurate but faster. MatchMode.Accuracy uses
			// Levenshtein distance based matching instead.

            int index = StringUtils.FirstCloseParenthesis(userAgent);
            
            return index != StringUtils.IndexNotFound ? StringMatchers.LongestCommonPrefix(UserAgents, userAgent, index) : StringUtils.EmptyString;
		}

		/// <summary>
		/// Implements Levenshtein distance-based searching.
		/// </summary>
		/// <param name="userAgent"></param>
		/// <returns></returns>
		private string LookForMatchingUserAgentHighAccuracy(string userAgent)
		{
			// The final argument 8 is passed through to StringMatchers.LevenshteinDistance
			// unchanged.
			return StringMatchers.LevenshteinDistance(UserAgents, userAgent, MozillaLdTolerance, 8);
		}

		public override string BucketMatcherName
		{
			get { return "CatchAllMozilla"; }
		}
	}
}
