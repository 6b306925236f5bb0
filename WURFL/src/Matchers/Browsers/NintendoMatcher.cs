using WURFL.Commons;
using WURFL.Matchers.Core;
using WURFL.Request;

namespace Wurfl.Matchers.Browsers
{
    /// <summary>
    /// NintendoMatcher handles a variety of user agents that contain the word 'Nintendo' or potentially 'Mozilla/4.0 (compatible; MSIE 6.0; Nitro) Opera 8.50 [en]'
    /// </summary>
    internal class NintendoMatcher : AbstractMatcher
    {
        /// <summary>
        /// Determine if this matcher can handle the normalized user agent
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override bool CanHandle(WURFLRequest request)
        {
            var ua = request.CleanedUserAgent;

            // Desktop browsers are rejected first, even if they mention Nintendo.
            if (request.InternalIsDesktopBrowser())
            {
                return false;
            }

            if (ua.Contains("Nintendo"))
            {
                return true;
            }

            // Nintendo DS UAs may lack "Nintendo"; a Mozilla UA that has both "Nitro" and "Opera"
            // also qualifies.
            if (ua.Contains("Mozilla/") && ua.ContainsAllOf(new[] { "Nitro", "Opera" }))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines the proper device based on what Nintendo device we find.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        protected override string ApplyConclusiveMatch(WURFLRequest request)
        {
            var ua = request.NormalizedUserAgent;

            // "Nintendo WiiU" contains "Nintendo Wii", so it must be tested first.
            if (ua.Contains("Nintendo WiiU"))
            {
                return "nintendo_wii_u_ver1";
            }

            if (ua.Contains("Nintendo Wii"))
            {
                return "nintendo_wii_ver1";
            }

            if (ua.Contains("Nintendo DSi"))
            {
                return "nintendo_dsi_ver1";
            }

            // StartsWith here, while CanHandle uses Contains, so a Nitro UA with "Mozilla/"
            // elsewhere falls to the Wii default.
            if (ua.StartsWith("Mozilla/") && (ua.ContainsAllOf(new[] { "Nitro", "Opera" })))
            {
                return "nintendo_ds_ver1";
            }

            // Any UA accepted but not recognized above resolves to the Wii, never to generic.
            return "nintendo_wii_ver1";
        }

        public override string BucketMatcherName
        {
            get { return "Nintendo"; }
        }
    }
}
