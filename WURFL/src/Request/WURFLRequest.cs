/*
 * Builds a per-request view of an HTTP request's user agents and answers cached yes/no questions
 * about the kind of client. The constructor picks a browser user agent from the User-Agent header
 * or the given string, and a device user agent from a side-loaded header, truncating each to 512
 * characters and then trimming. PerformGenericNormalization replaces the cleaned user agent with
 * the cleaner's output, and NormalizeRequest then derives the normalized user agent from it, so
 * the two must run in that order. Every detection method caches its first answer, computed from
 * CleanedUserAgent as it stood at that moment. WURFLRequestFactory builds requests from a bare
 * user-agent string with its configured normalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WURFL.Commons;
using WURFL.Request.Normalizers;

namespace WURFL.Request
{
	public class WURFLRequest
	{
		/// <summary>
		/// Upper bound on the length of any user agent taken from a header or argument;
		/// ValueOrMaxLength cuts longer values down to it.
		/// </summary>
		private const int UaMaxLength = 512;

		private readonly string _deviceUserAgent;
		private readonly string _browserUserAgent;

		/// <summary>
		/// Starts as OriginalUserAgent and is replaced when PerformGenericNormalization runs with a
		/// non-null cleaner; every detection method reads this value.
		/// </summary>
		private string _cleanedUserAgent;
		private readonly MatchMode _matchMode;
		/// <summary>
		/// Stays null until NormalizeRequest runs.
		/// </summary>
		private string _normalizedUserAgent;
		private readonly string _userAgentProfile;
		private readonly UserAgentPriority _userAgentPriority;
		private IUserAgentNormalizer _userAgentCleaner;
		private readonly IDictionary<string, string> _headers;

		public WURFLRequest(string userAgent, IUserAgentNormalizer userAgentCleaner, MatchMode matchMode)
			: this(userAgent, null, new Dictionary<string, string>(), userAgentCleaner, UserAgentPriority.OverrideSideloadedBrowserUserAgent, matchMode)
		{
		}

		public WURFLRequest(IDictionary<string, string> headers, IUserAgentNormalizer userAgentCleaner, UserAgentPriority userAgentPriority, MatchMode matchMode)
			: this(null, null, headers, userAgentCleaner, userAgentPriority, matchMode)
		{
		}

		public WURFLRequest(string userAgent, string userAgentProfile, IUserAgentNormalizer userAgentCleaner, MatchMode matchMode)
			: this(userAgent, userAgentProfile, new Dictionary<string, string>(), userAgentCleaner, UserAgentPriority.OverrideSideloadedBrowserUserAgent, matchMode)
		{
		}

		/// <summary>
		/// Header values win over arguments, so a User-Agent header replaces userAgent. Lookups use
		/// the supplied dictionary's own key comparison; a null dictionary becomes an empty one,
		/// which compares keys case-sensitively.
		/// </summary>
		public WURFLRequest(string userAgent, string userAgentProfile, IDictionary<string, string> headers, IUserAgentNormalizer userAgentCleaner, UserAgentPriority userAgentPriority, MatchMode matchMode)
		{
			_userAgentProfile = userAgentProfile ?? string.Empty;
			_headers = headers ?? new Dictionary<string, string>();
			_userAgentPriority = userAgentPriority;
			_userAgentCleaner = userAgentCleaner;
			_matchMode = matchMode;

			_browserUserAgent = _headers.ContainsKey("User-Agent") ? ValueOrMaxLength(_headers["User-Agent"]) : ValueOrMaxLength(userAgent ?? string.Empty);

			// Device-Stock-UA is checked first, and X-OperaMini-Phone-UA is read only when the
			// Device-Stock-UA key is absent, so a present but empty Device-Stock-UA leads straight
			// to the fallback below.
			if (_headers.ContainsKey("Device-Stock-UA"))
			{
				var deviceStockUa = ValueOrMaxLength(_headers["Device-Stock-UA"]);
				if (!string.IsNullOrEmpty(deviceStockUa))
				{
					_deviceUserAgent = deviceStockUa;
				}
			}
			else if (_headers.ContainsKey("X-OperaMini-Phone-UA"))
			{
				var xOperaMiniPhoneUa = ValueOrMaxLength(_headers["X-OperaMini-Phone-UA"]);
				if (!string.IsNullOrEmpty(xOperaMiniPhoneUa))
				{
					_deviceUserAgent = xOperaMiniPhoneUa;
				}
			}

			// With no usable side-loaded header the device user agent equals the browser one, so
			// OriginalUserAgent yields the same string under any priority.
			if (string.IsNullOrEmpty(_deviceUserAgent))
			{
				_deviceUserAgent = _browserUserAgent;
			}

			// Trimming comes after truncation, so a 600-character value with leading spaces ends
			// up at 512 characters or fewer; the null checks cover a User-Agent header whose value
			// is null.
			if (_browserUserAgent != null)
			{
				_browserUserAgent = _browserUserAgent.Trim();
			}

			if (_deviceUserAgent != null)
			{
				_deviceUserAgent = _deviceUserAgent.Trim();
			}

			// Seeds the cleaned value so detection works even if PerformGenericNormalization never
			// runs or has no cleaner.
			_cleanedUserAgent = OriginalUserAgent;
		}

		/// <summary>
		/// Null and empty input come back unchanged; a 700-character string becomes its first 512
		/// characters.
		/// </summary>
		private static string ValueOrMaxLength(string input)
		{
			if (!string.IsNullOrEmpty(input) && input.Length > UaMaxLength)
			{
				return input.Substring(0, UaMaxLength);
			}

			return input;
		}

		public string OriginalUserAgent
		{
			get
			{
				// Only OverrideMobileUserAgent selects the browser user agent. Every other priority
				// selects the device user agent.
				if (_userAgentPriority == UserAgentPriority.OverrideMobileUserAgent)
				{
					return BrowserUserAgent;
				}
				return DeviceUserAgent;
			}
		}

		public string DeviceUserAgent
		{
			get { return _deviceUserAgent; }
		}

		public string BrowserUserAgent
		{
			get { return _browserUserAgent; }
		}

		public string CleanedUserAgent
		{
			get { return _cleanedUserAgent; }
		}

		public string NormalizedUserAgent
		{
			get { return _normalizedUserAgent; }
		}

		public string UserAgentProfile
		{
			get { return _userAgentProfile; }
		}

		public MatchMode MatchMode
		{
			get { return _matchMode; }
		}

		public IDictionary<string, string> Headers
		{
			get { return _headers; }
		}

		/// <summary>
		/// With no normalizer the normalized value equals the cleaned one; otherwise the
		/// normalizer's output is stored. Calling this before PerformGenericNormalization derives
		/// it from the uncleaned user agent.
		/// </summary>
		internal void NormalizeRequest(IUserAgentNormalizer userAgentNormalizer)
		{
			if (userAgentNormalizer == null)
			{
				_normalizedUserAgent = _cleanedUserAgent;
				return;
			}

			_normalizedUserAgent = userAgentNormalizer.Normalize(_cleanedUserAgent);
		}

		/// <summary>
		/// Cleans OriginalUserAgent rather than the current cleaned value, so repeated calls don't
		/// stack; a detection result cached before this call keeps reflecting the uncleaned string.
		/// </summary>
		internal void PerformGenericNormalization()
		{
			if (_userAgentCleaner != null)
			{
				_cleanedUserAgent = _userAgentCleaner.Normalize(OriginalUserAgent);
			}
		}

		/// <summary>
		/// Null means not yet computed; once set, the result is reused for the life of the request.
		/// </summary>
		private bool? _isDesktopBrowserHeavyDutyAnalysis = null;

		/// <summary>
		/// Desktop detection takes precedence, so a user agent judged desktop returns false even if
		/// it also carries mobile keywords; otherwise mobile keywords, then a screen-size pattern,
		/// make it mobile.
		/// </summary>
		public bool InternalIsMobileBrowser()
		{
			if (!_isMobileBrowser.HasValue)
			{
				if (InternalIsDesktopBrowser())
				{
					_isMobileBrowser = false;
				}
				else if (MobileKeywordsDetected())
				{
					_isMobileBrowser = true;
				}
				else if (ScreenSizeDetected())
				{
					_isMobileBrowser = true;
				}
				else
				{
					_isMobileBrowser = false;
				}
			}
			return (bool)_isMobileBrowser;
		}


		/// <summary>
		/// Lazy per-request caches, each null until its method first runs and fixed afterwards.
		/// </summary>
		private bool? _isMobileBrowser = null;
		private bool? _mobileKeywordsDetected = null;
		private bool? _screenSizeDetected = null;
		private bool? _isBot = null;
		private bool? _isDesktopBrowser = null;
		private bool? _isSmartTvBrowser = null;


		public bool MobileKeywordsDetected()
		{
			if (!_mobileKeywordsDetected.HasValue)
			{
				_mobileKeywordsDetected = UserAgentUtils.MobileKeywordsDetected(CleanedUserAgent);
			}
			return (bool)_mobileKeywordsDetected;
		}

		public bool ScreenSizeDetected()
		{
			if (!_screenSizeDetected.HasValue)
			{
				_screenSizeDetected = UserAgentUtils.ScreenSizeDetected(CleanedUserAgent);
			}
			return (bool)_screenSizeDetected;
		}
		
		public bool InternalIsDesktopBrowser()
		{
			if (_isDesktopBrowser == null)
			{
				_isDesktopBrowser = UserAgentUtils.IsDesktopBrowser(CleanedUserAgent);
			}
			return (bool)_isDesktopBrowser;
		}

		public bool InternalIsSmartTvBrowser()
		{
			if (_isSmartTvBrowser == null)
			{
				_isSmartTvBrowser = UserAgentUtils.IsSmartTvBrowser(CleanedUserAgent);
			}
			return (bool)_isSmartTvBrowser;
		}

		public bool InternalIsBot()
		{
			if (_isBot == null)
			{
				_isBot = UserAgentUtils.IsBot(CleanedUserAgent);
			}
			return (bool)_isBot;
		}

		/// <summary>
		/// Accepts a profile starting with http or with a quote followed by http; an empty profile,
		/// which the constructor stores in place of null, fails.
		/// </summary>
		private bool IsValidXWapProfile(string uaProfile)
		{
			if (uaProfile == null)
				return false;

			return StringUtils.StartsWithAnyOf(uaProfile, "http", "\"http");
		}

		/// <summary>
		/// Checks run in order and the first match decides, so UAProf and smart-TV exclusions
		/// override everything after them, and cheap string tests come before the full
		/// InternalIsDesktopBrowser scan. Example: a Chrome user agent that contains Android skips
		/// the Chrome rule and reaches MobileKeywordsDetected.
		/// </summary>
		public bool InternalIsDesktopBrowserHeavyDutyAnalysis()
		{
			if (_isDesktopBrowserHeavyDutyAnalysis == null)
			{
				if (IsValidXWapProfile(UserAgentProfile))
				{
					_isDesktopBrowserHeavyDutyAnalysis = false;
				}
				else if (InternalIsSmartTvBrowser())
				{
					_isDesktopBrowserHeavyDutyAnalysis = false;
				}
				else if (StringUtils.ContainsAllOf(CleanedUserAgent, "Mozilla/5.0 (Windows NT ", " ARM;", " Edge/"))
				{
					_isDesktopBrowserHeavyDutyAnalysis = false;
				}
				else if (CleanedUserAgent.Contains("Chrome")
				    
				         &&!StringUtils.ContainsAnyOf(CleanedUserAgent, "Android", "Ventana"))
				{
					_isDesktopBrowserHeavyDutyAnalysis = true;
				}
				else if (MobileKeywordsDetected())
				{
					_isDesktopBrowserHeavyDutyAnalysis = false;
				}
				else if (CleanedUserAgent.Contains("PPC"))
				{
					// PPC means Pocket PC, a Windows Mobile device
					_isDesktopBrowserHeavyDutyAnalysis = false;
				}
				else if ((CleanedUserAgent.Contains("Firefox")) &&
				    (!CleanedUserAgent.Contains("Tablet")))
				{
					_isDesktopBrowserHeavyDutyAnalysis = true;
				}
				else if (UserAgentUtils.IsDesktopPattern(CleanedUserAgent))
				{
					_isDesktopBrowserHeavyDutyAnalysis = true;
				}
				else if (CleanedUserAgent.StartsWith("Opera/9.80 (Windows NT") || 
				         CleanedUserAgent.StartsWith("Opera/9.80 (Macintosh"))
				{
					// Opera Desktop
					_isDesktopBrowserHeavyDutyAnalysis = true;
				}
				else if (InternalIsDesktopBrowser()) // first full scan : can be long
				{
					_isDesktopBrowserHeavyDutyAnalysis = true;
				}
				else if (UserAgentUtils.IsIEPattern(CleanedUserAgent))
				{
					_isDesktopBrowserHeavyDutyAnalysis = true;
				}
				else
					_isDesktopBrowserHeavyDutyAnalysis = false;
			}
			return (bool)_isDesktopBrowserHeavyDutyAnalysis;
		}
	}

	/// <summary>
	/// Builds requests from a plain user-agent string; the no-argument and priority-only
	/// constructors supply a GenericNormalizerChain.
	/// </summary>
	internal class WURFLRequestFactory : IWURFLRequestFactory
	{
		private readonly IUserAgentNormalizer _userAgentNormalizer;
		private readonly UserAgentPriority _userAgentPriority;

		public WURFLRequestFactory() :
			this(new GenericNormalizerChain())
		{
		}

		public WURFLRequestFactory(IUserAgentNormalizer userAgentNormalizer) :
			this(userAgentNormalizer, UserAgentPriority.OverrideSideloadedBrowserUserAgent) {}

		public WURFLRequestFactory(UserAgentPriority priority) :
			this(new GenericNormalizerChain(), priority) {}

		public WURFLRequestFactory(IUserAgentNormalizer userAgentNormalizer, UserAgentPriority priority)
		{
			_userAgentNormalizer = userAgentNormalizer;
			_userAgentPriority = priority;
		}

		/// <summary>
		/// The user agent is trimmed first, and the factory's normalizer becomes the request's
		/// cleaner, applied later by PerformGenericNormalization.
		/// </summary>
		public WURFLRequest CreateRequest(string userAgent, MatchMode matchMode)
		{
			return new WURFLRequest(userAgent.Trim(), _userAgentNormalizer, matchMode);
		}

		/// <summary>
		/// Returns the priority given at construction, OverrideSideloadedBrowserUserAgent unless
		/// another was passed.
		/// </summary>
		public UserAgentPriority GetUserAgentPriority()
		{
			return _userAgentPriority;
		}
	}
}
