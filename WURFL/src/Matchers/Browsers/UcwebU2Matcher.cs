/*
 * Matches UCWEB agents that also name UCBrowser and are not desktop browsers. An exact match needs
 * a UC browser version, a delimiter past the start of the agent, and a platform (Android, iPhone,
 * Windows Phone, Symbian or Java) whose pattern fits the text after the delimiter. Every accepted
 * platform uses the same prefix match up to just past the delimiter. All other cases fall to
 * recovery, which returns generic_ucweb.
 */
namespace WURFL.Matchers.Browsers
{
    using System;
    using System.Text.RegularExpressions;
    using Commons;
    using Core;
    using Request;
    using Request.Normalizers.Specific;
    using StringMatcher;

    internal class UcwebU2Matcher : AbstractMatcher
    {
        public UcwebU2Matcher(IUserAgentNormalizer userAgentNormalizer)
            : base(userAgentNormalizer) {}

        public override bool CanHandle(WURFLRequest request)
        {
            var ua = request.CleanedUserAgent;

            return !request.InternalIsDesktopBrowser() && ua.StartsWith("UCWEB") && ua.Contains("UCBrowser");
        }

        protected override string LookForMatchingUserAgent(string userAgent)
        {
            // An agent without a UC browser version is never matched here.
            string version = UserAgentUtils.GetUcBrowserVersion(userAgent);
            if (version == null)
            {
                return null;
            }

            int searchIndex = userAgent.IndexOf(Constants.Delimiter);
            // A delimiter missing or at position 0 skips all platform checks and returns null.
            if (searchIndex > 0)
            {
                searchIndex += Constants.Delimiter.Length;
                // The text after the delimiter is what the platform patterns are tested against;
                // the prefix match still uses the whole agent.
                string subUserAgent = userAgent.Substring(searchIndex);
                // Platforms are tried in this order, and only the first marker found is checked,
                // so an Adr agent that fails the model and version test is not tried as another
                // platform.
                if (userAgent.Contains("Adr"))
                {
                    string androidModel = UserAgentUtils.GetUcAndroidModel(userAgent);
                    // Both the model and the Android version must be found for the Android branch
                    // to match.
                    string androidVersion = UserAgentUtils.GetUcAndroidVersion(userAgent, false);
                    if (androidModel != null && androidVersion != null)
                    {
                        return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, searchIndex);
                    }
                }
                else if (userAgent.Contains("iPh OS"))
                {
                    Match match = UcwebU2Normalizer.IPhone.Match(subUserAgent);
                    if (match.Success)
                    {
                        return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, searchIndex);
                    }
                }
                else if (userAgent.Contains("wds"))
                {
                    Match match = UcwebU2Normalizer.WindowsPhone.Match(subUserAgent);
                    if (match.Success)
                    {
                        return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, searchIndex);
                    }
                }
                else if (userAgent.Contains("Symbian"))
                {
                    Match match = UcwebU2Normalizer.Symbian.Match(subUserAgent);
                    if (match.Success)
                    {
                        return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, searchIndex);
                    }
                }
                else if (userAgent.Contains("Java"))
                {
                    Match match = UcwebU2Normalizer.Java.Match(subUserAgent);
                    if (match.Success)
                    {
                        return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, searchIndex);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Every agent this matcher handles but cannot match exactly gets the same generic UCWEB
        /// id.
        /// </summary>
        protected override string ApplyRecoveryMatch(WURFLRequest request)
        {
            return "generic_ucweb";
        }

        public override string BucketMatcherName
        {
            get
            {
                return "UcwebU2";
            }
        }
    }
}
