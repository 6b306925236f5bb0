/*
 * Matches desktop mail and office clients (Thunderbird, Microsoft Outlook, MSOffice) on agents
 * that are not mobile browsers. Thunderbird agents are matched by longest common prefix up to a
 * version dot. If the base conclusive match still yields the generic id, it retries with a
 * Thunderbird prefix match or a versioned Outlook or Office id. Recovery picks a fixed id per
 * product, or the generic web browser id.
 */
namespace WURFL.Matchers.Browsers
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Core;
    using Request;
    using Commons;
    using StringMatcher;

    internal class DesktopApplicationMatcher : AbstractMatcher
    {
        private const string Thunderbird = "Thunderbird";
        private const string MicrosoftOutlook = "Microsoft Outlook";
        private const string MSOffice = "MSOffice";

        /// <summary>
        /// Captures the major version digits before the first dot, so "Microsoft Outlook 15.0"
        /// captures "15".
        /// </summary>
        private static readonly Regex MicrosoftOutlookRegex = 
            new Regex(@"Microsoft Outlook ([0-9]+)\.", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Captures the whole digit run after "MSOffice ", so "MSOffice 12" captures "12".
        /// </summary>
        private static readonly Regex MSOfficeOutlookRegex = 
            new Regex(@"MSOffice ([0-9]+)\b", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Ids that the versioned Outlook and Office ids are checked against; an unlisted version
        /// keeps the base result.
        /// </summary>
        private static readonly HashSet<string> DesktopApplicationIds
            = new HashSet<string>
                  {
                      "generic_desktop_application",
                      "mozilla_thunderbird",
                      "ms_outlook",
                      "ms_outlook_subua14",
                      "ms_outlook_subua15",
                      "ms_office",
                      "ms_office_subua12",
                      "ms_office_subua14",
                      "ms_office_subua15"
                  };

        public DesktopApplicationMatcher(IUserAgentNormalizer userAgentNormalizer)
            : base(userAgentNormalizer) { }

        public override bool CanHandle(WURFLRequest request)
        {
            return !(request.InternalIsMobileBrowser()) && request.CleanedUserAgent.ContainsAnyOf(Thunderbird, MicrosoftOutlook, MSOffice);
        }

        protected override string LookForMatchingUserAgent(string userAgent)
        {
            if (userAgent.Contains(Thunderbird))
            {
                // Uses the first dot anywhere in the agent, and the prefix must reach just past
                // it.
                int tbEndIndex = userAgent.IndexOf('.');
                if (tbEndIndex >= 0)
                {
                    return StringMatchers.LongestCommonPrefix(UserAgents, userAgent, tbEndIndex + 1);
                }

            }

            return null;
        }

        protected override string ApplyConclusiveMatch(WURFLRequest request)
        {
            // The extra lookups run only when the base match produced the generic id; any other
            // result is returned unchanged.
            var deviceId = base.ApplyConclusiveMatch(request);
            if (Constants.Generic.Equals(deviceId))
            {
                string userAgent = request.NormalizedUserAgent;
                int tbIdx = userAgent.IndexOf(Thunderbird);
                if (tbIdx != StringUtils.IndexNotFound)
                {
                    // Cuts the agent at Thunderbird, so for "... Thunderbird/24.5" the prefix
                    // search runs on "Thunderbird/24.5" with the dot position as index.
                    string tbUA = userAgent.Substring(tbIdx);
                    int tbEndIdx = tbUA.IndexOf(".");
                    if (tbEndIdx >= 0)
                    {
                        string tbMasterUA = StringMatchers.LongestCommonPrefix(UserAgents, tbUA, tbEndIdx);
                        if (tbMasterUA == null)
                        {
                            return Constants.Generic;
                        }
                        // The matched agent is turned into its device id through the agent-to-id
                        // map.
                        return UserAgentsDeviceIdMap[tbMasterUA];
                    }
                }

                Match outlookMatch = MicrosoftOutlookRegex.Match(userAgent);
                Match msOfficeOutlookMatch = MSOfficeOutlookRegex.Match(userAgent);
                // Outlook is checked first; when the Outlook pattern matches but its id is not
                // listed, the MSOffice pattern is not tried.
                if (outlookMatch.Success)
                {
                    string msOutlookId = "ms_outlook_subua" + outlookMatch.Groups[1].Value;
                    if (DesktopApplicationIds.Contains(msOutlookId))
                    {
                        return msOutlookId;
                    }
                }
                else if (msOfficeOutlookMatch.Success)
                {
                    string msOfficeId = "ms_office_subua" + msOfficeOutlookMatch.Groups[1].Value;
                    if (DesktopApplicationIds.Contains(msOfficeId))
                    {
                        return msOfficeId;
                    }
                }
            }

            return deviceId;
        }

        /// <summary>
        /// Checks the products in a fixed order, so an agent naming both Thunderbird and Outlook
        /// recovers as Thunderbird.
        /// </summary>
        protected override string ApplyRecoveryMatch(WURFLRequest request)
        {
            if (request.NormalizedUserAgent.Contains(Thunderbird))
            {
                return "mozilla_thunderbird";
            }

            if (request.NormalizedUserAgent.Contains(MicrosoftOutlook))
            {
                return "ms_outlook";
            }

            if (request.NormalizedUserAgent.Contains(MSOffice))
            {
                return "ms_office";
            }

            return Constants.GenericWebBrowser;
        }

        public override string BucketMatcherName
        {
            get
            {
                return "DesktopApplication";
            }
        }
    }
}
