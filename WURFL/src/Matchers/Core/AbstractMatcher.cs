using System;
using System.Collections.Generic;
using System.Linq;
using WURFL.Commons;
using WURFL.Devices;
using WURFL.Request;
using WURFL.Matchers.StringMatcher;

namespace WURFL.Matchers.Core
{
	/// <summary>
	/// This is designated to be the super abstract class for all matchers.
	/// </summary>
	internal abstract class AbstractMatcher : IMatcher
	{
		private readonly IUserAgentNormalizer _userAgentNormalizer;
		private readonly IDictionary<string,string> _userAgentsDeviceIdMap;
		public abstract bool CanHandle(WURFLRequest request);

        protected AbstractMatcher()
		{
			// Keys are compared ordinally, so bucket lookups are case-sensitive and
			// culture-independent; the sorted order also gives prefix searches a stable key order.
			_userAgentsDeviceIdMap = new SortedDictionary<string, string>(StringComparer.Ordinal);
			// With no normalizer, Normalize returns user agents unchanged, so bucket keys are the
			// cleaned user agents as given.
			_userAgentNormalizer = null;
		}

		/// <summary>
		/// AbstractMatcher constructor
		/// </summary>
		/// <param name="userAgentNormalizer"></param>
		protected AbstractMatcher(IUserAgentNormalizer userAgentNormalizer)
		{
			_userAgentsDeviceIdMap = new SortedDictionary<string, string>(StringComparer.Ordinal);
			_userAgentNormalizer = userAgentNormalizer;
		}
		        
        public IDictionary<string, string> Bucket { get { return _userAgentsDeviceIdMap; } }		

        public MatcherResponse Match(WURFLRequest request)
        {
            // Both names are stamped before any early return, so every response, even a generic
            // one, reports which matcher handled it.
            MatcherResponse mr = new MatcherResponse() { MatcherName = Name, BucketMatcherName = BucketMatcherName };

            // I normalize the UA first, including its original version first.
            request.NormalizeRequest(_userAgentNormalizer);

            // A null or empty normalized UA goes straight to the generic device without touching
            // the bucket.
            if (String.IsNullOrEmpty(request.NormalizedUserAgent))
            {
                // If your UA doesn't show anything - you must be generic.
                mr.DeviceId = Constants.Generic;
                return mr;
            }

            String ua = request.NormalizedUserAgent;

            // Look for exact matching first.
            String deviceId;
            // TryGetValue leaves deviceId null on a miss, which IsBlankOrGeneric treats as no
            // match.
            _userAgentsDeviceIdMap.TryGetValue(ua, out deviceId);
            
            // Stages run from exact to conclusive to recovery to catch-all; a stage that yields
            // blank or Constants.Generic passes the request on to the next stage.
            if (!IsBlankOrGeneric(deviceId))
            {
                mr.NormalizedUserAgent = ua;
                mr.DeviceId = deviceId;
                mr.MatchingMethod = MatchType.Exact;
                return mr;
            }            
            
            deviceId = ApplyConclusiveMatch( request); // Definitive matching
            
            if (!IsBlankOrGeneric(deviceId))
            {
                mr.NormalizedUserAgent = ua;
                mr.DeviceId = deviceId;
                mr.MatchingMethod = MatchType.Conclusive;
                return mr;
            }
            
            deviceId = ApplyRecoveryMatch( request);

            if (!IsBlankOrGeneric(deviceId))
            {
                mr.NormalizedUserAgent = ua;
                mr.DeviceId = deviceId;
                mr.MatchingMethod = MatchType.Recovery;
                return mr;
            }

            deviceId = ApplyCatchAllRecoveryMatch(request); // Catch-all

            // This assignment is overwritten just below by deviceId itself, so a null or empty
            // catch-all result reaches the response as is.
            if (String.IsNullOrEmpty(deviceId))
            {
                mr.DeviceId = Constants.Generic;
            }

            mr.NormalizedUserAgent = ua;
            mr.DeviceId = deviceId;
            mr.MatchingMethod = MatchType.CatchAll;

            return mr;

        }

		/// <summary>
		/// Public normalizer.
		/// </summary>
		/// <param name="userAgent"></param>
		/// <returns></returns>
		public String Normalize(String userAgent)
		{
			// return normalized user agent
			if (_userAgentNormalizer == null)
			{
				return userAgent;
			}
			return _userAgentNormalizer.Normalize(userAgent);
		}

		public virtual string Name
		{
			get
			{
				// Takes the last dotted segment of ToString(), the type name by default, and
				// strips "Matcher": "WURFL.Matchers.Browsers.NintendoMatcher" gives "Nintendo".
				var tokens = ToString().Split('.');
				var matcherName = tokens[tokens.Length - 1];
				return matcherName.Replace("Matcher", "");
			}
		}

		/// <summary>
		/// Name of the bucket from which the matcher belongs.
		/// </summary>
		public virtual string BucketMatcherName
		{
			get { return "Abstract"; }
		}

        /// <summary>
        /// Normalize then add.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="deviceId"></param>
        public void AddToBucket(WURFLRequest request, String deviceId)
		{
			// Keys are stored normalized so that Match, which looks up
			// request.NormalizedUserAgent, can find them; a repeated user agent overwrites the
			// earlier device id.
			_userAgentsDeviceIdMap[Normalize(request.CleanedUserAgent)] = deviceId;
		}

        protected IDictionary<string, string> UserAgentsDeviceIdMap
        {
            get { return _userAgentsDeviceIdMap; }
        }


        /// <summary>
		/// All user agents
		/// </summary>
        protected ICollection<String> UserAgents
		{
			get { return _userAgentsDeviceIdMap.Keys; }
		}

		protected bool DeviceExists(String deviceId)
		{
			// Linear scan over all values.
			return _userAgentsDeviceIdMap.Values.Contains(deviceId);
		}

		/// <summary>
		/// Applies a conclusive match
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
        protected virtual String ApplyConclusiveMatch(WURFLRequest request)
		{
			String ua = request.NormalizedUserAgent;
			String matchingUserAgent = LookForMatchingUserAgent(ua);
			if (String.IsNullOrEmpty(matchingUserAgent))
			{
				return Constants.Generic;
			}
			// The indexer throws if the prefix search returns a string that is not a key, so
			// LookForMatchingUserAgent must return only bucket keys or null/empty.
			return _userAgentsDeviceIdMap[matchingUserAgent];
		}

		/// <summary>
		/// Applies a recovery match; returns the generic device by default.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		protected virtual String ApplyRecoveryMatch( WURFLRequest request)
		{
			return Constants.Generic;
		}

		/// <summary>
		/// Applies a "catch all" match using the user agent.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		protected virtual String ApplyCatchAllRecoveryMatch(WURFLRequest request)
		{
			// The desktop-browser check runs before any token tests, so a desktop UA always gets
			// the generic web browser.
			if (request.InternalIsDesktopBrowserHeavyDutyAnalysis())
			{
				return Constants.GenericWebBrowser;
			}

			// Tests use the original, not the normalized, UA, because normalizers may prepend or
			// rewrite text.
			String ua = request.OriginalUserAgent ?? string.Empty;

			if (ua.Contains("CoreMedia"))
			{
				return "apple_iphone_coremedia_ver1";
			}
			if (ua.Contains("Windows CE"))
			{
				return "generic_ms_mobile";
			}
			// More specific versions are tested first: "UP.Browser/7.2" also contains
			// "UP.Browser/7", so swapping these checks would never return the 7.2 id.
			if (ua.Contains("UP.Browser/7.2"))
			{
				return "opwv_v72_generic";
			}
			if (ua.Contains("UP.Browser/7"))
			{
				return "opwv_v7_generic";
			}
			if (ua.Contains("UP.Browser/6.2"))
			{
				return "opwv_v62_generic";
			}
			if (ua.Contains("UP.Browser/6"))
			{
				return "opwv_v6_generic";
			}
			if (ua.Contains("UP.Browser/5"))
			{
				return "upgui_generic";
			}
			if (ua.Contains("UP.Browser/4"))
			{
				return "uptext_generic";
			}
			if (ua.Contains("UP.Browser/3"))
			{
				return "uptext_generic";
			}
			if (ua.Contains("Series60"))
			{
				return "nokia_generic_series60";
			}
			if (ua.Contains("NetFront/3.0") || ua.Contains("ACS-NF/3.0"))
			{
				return "generic_netfront_ver3";
			}
			if (ua.Contains("NetFront/3.1") || ua.Contains("ACS-NF/3.1"))
			{
				return "generic_netfront_ver3_1";
			}
			if (ua.Contains("NetFront/3.2") || ua.Contains("ACS-NF/3.2"))
			{
				return "generic_netfront_ver3_2";
			}
			if (ua.Contains("NetFront/3.3") || ua.Contains("ACS-NF/3.3"))
			{
				return "generic_netfront_ver3_3";
			}
			if (ua.Contains("NetFront/3.4"))
			{
				return "generic_netfront_ver3_4";
			}
			if (ua.Contains("NetFront/3.5"))
			{
				return "generic_netfront_ver3_5";
			}
			if (ua.Contains("NetFront/4.0"))
			{
				return "generic_netfront_ver4_0";
			}
			// Greater than zero, not -1: "Mozilla/" must appear somewhere after the first
			// character, so a UA starting with it does not count.
			if (ua.IndexOf("Mozilla/") > 0)
			{
				return Constants.GenericXhtml;
			}
			if (ua.Contains("Obigo") || ua.Contains("AU-MIC/2") || ua.Contains("AU-MIC-") ||
				ua.Contains("AU-OBIGO/") || ua.Contains("Teleca Q03B1"))
			{
				return Constants.GenericXhtml;
			}
			// StartsWith, not Contains: these carrier prefixes count only at the very start.
			if (ua.StartsWith("KDDI") || ua.StartsWith("DoCoMo"))
			{
				return "docomo_generic_jap_ver1";
			}

			// Final fallback never returns null or empty.
			return request.InternalIsMobileBrowser() ? Constants.GenericMobile : Constants.Generic;
		}


		/// <summary>
		/// default "conclusive" style matching.
		/// </summary>
		/// <param name="userAgent"></param>
		/// <returns></returns>
		protected virtual String LookForMatchingUserAgent(String userAgent)
		{
			// Prefix matching needs at least the text up to the first slash to agree; a UA with no
			// slash gets an empty result, which ApplyConclusiveMatch turns into generic.
			int index = StringUtils.FirstSlash(userAgent);
			if (index == StringUtils.IndexNotFound)
			{
				return StringUtils.EmptyString;
			}
			return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, index);
		}

		/// <summary>
		/// Returns a device id of a user agent
		/// </summary>
		/// <param name="ua"></param>
		/// <returns></returns>
		protected String GetDeviceId(String ua)
		{
			// Null or empty passes through unchanged; any other string must be a bucket key or the
			// indexer throws.
			return String.IsNullOrEmpty(ua) ? ua : _userAgentsDeviceIdMap[ua];
		}

		/// <summary>
		/// true if the device ID is blank or matches static Constants.Generic
		/// </summary>
		/// <param name="deviceId"></param>
		/// <returns></returns>
		private static bool IsBlankOrGeneric(String deviceId)
		{
			return string.IsNullOrEmpty(deviceId) || Constants.Generic.Equals(deviceId);
		}

        
	}
}
