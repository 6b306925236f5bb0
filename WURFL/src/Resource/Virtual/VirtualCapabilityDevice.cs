/*
 * Holds a request's three user agents, with null turned to empty so later string tests need no
 * null checks. It also holds two mutable name/version pairs that detection code fills in. Each
 * SetContains or SetRegex overload tests one pattern and writes nothing unless it matches. It
 * returns whether it matched, so callers can try patterns in turn and stop at the first hit.
 * NormalizeOs and NormalizeBrowser only rewrite what those calls stored, so they have an effect
 * only after detection.
 */
using System.Text.RegularExpressions;
using WURFL.Request;

namespace WURFL.Resource.Virtual
{
    /// <summary>
    /// The request's agents, and the OS and browser that VirtualCapabilityUserAgentTool finds in
    /// them.
    /// </summary>
    internal class VirtualCapabilityDevice
    {
        /// <summary>
        /// "Windows NT 6.1" gives "6.1" and "Windows 98" gives "98"; " NT" is optional.
        /// </summary>
        private static readonly Regex WindowsToken = new Regex(@"Windows(?: NT)? ([\d\.]+)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// "Mac OS X 10_9_2" gives "10_9_2"; a bare "Mac OS X" still matches, with an empty
        /// version.
        /// </summary>
        private static readonly Regex MacToken = new Regex(@"Mac OS X ?([\d_\.]*)", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        internal VirtualCapabilityDevice(WURFLRequest request)
        {
            DeviceUserAgent = request.DeviceUserAgent ?? string.Empty;
            BrowserUserAgent = request.BrowserUserAgent ?? string.Empty;
            CleanedDeviceUserAgent = request.CleanedUserAgent ?? string.Empty;
            Os = new NameVersion();
            Browser = new NameVersion();
        }

        public string DeviceUserAgent { get; private set; }
        public string BrowserUserAgent { get; private set; }
        public string CleanedDeviceUserAgent { get; private set; }
        public NameVersion Os { get; private set; }
        public NameVersion Browser { get; private set; }

        /// <summary>
        /// An OS found only as a raw token in its version ("Windows NT 6.1", "Intel Mac OS X
        /// 10_9_2", "Linux x86_64") becomes a name and a version.
        /// </summary>
        public void NormalizeOs()
        {
            // Acts only on a pair with no name and a non-empty version, where a raw platform token
            // was stored as the version.
            if (!string.IsNullOrEmpty(Os.Name) || string.IsNullOrEmpty(Os.Version))
            {
                return;
            }
            // "Windows NT 6.1;" becomes "Windows NT 6.1" before the patterns run.
            var token = Os.Version.Trim().TrimEnd(';');
            Match match;
            if ((match = WindowsToken.Match(token)).Success)
            {
                Os.Name = "Windows";
                Os.Version = match.Groups[1].Value;
            }
            else if ((match = MacToken.Match(token)).Success)
            {
                Os.Name = "Mac OS X";
                // "10_9_2" becomes "10.9.2".
                Os.Version = match.Groups[1].Value.Replace('_', '.');
            }
            else if (token.Contains("Linux"))
            {
                Os.Name = "Linux";
                Os.Version = string.Empty;
            }
            else
            {
                // Any other token becomes the name as it stands, trimmed, with an empty version.
                Os.Name = token;
                Os.Version = string.Empty;
            }
        }

        public void NormalizeBrowser()
        {
            // Each part is checked for null, because detection may leave either unset.
            if (Browser.Name != null)
            {
                Browser.Name = Browser.Name.Trim();
            }
            if (Browser.Version != null)
            {
                Browser.Version = Browser.Version.Trim();
            }
        }

        internal class NameVersion
        {
            /// <summary>
            /// Only a successful SetRegex sets this. A failed call keeps the earlier match, so
            /// GetLastRegexMatch can return groups from a previous pattern.
            /// </summary>
            private Match _lastMatch;

            public string Name { get; set; }
            public string Version { get; set; }

            /// <summary>
            /// When input contains needle, sets Name.
            /// </summary>
            public bool SetContains(string input, string needle, string name)
            {
                if (!input.Contains(needle))
                {
                    return false;
                }
                Name = name;
                return true;
            }

            /// <summary>
            /// On a match, Version takes group 1 when the regex has one.
            /// </summary>
            public bool SetRegex(string input, Regex regex)
            {
                // GetGroupNumbers always includes group 0, so a length above 1 means the pattern
                // has a capture group; -1 leaves Version untouched.
                return SetRegex(input, regex, null, regex.GetGroupNumbers().Length > 1 ? 1 : -1);
            }

            public bool SetRegex(string input, Regex regex, string name)
            {
                // The name is written only after the match succeeds, so a failed call changes
                // neither part.
                if (!SetRegex(input, regex))
                {
                    return false;
                }
                Name = name;
                return true;
            }

            /// <summary>
            /// On a match, Name (kept when null) and Version from that group.
            /// </summary>
            public bool SetRegex(string input, Regex regex, string name, int group)
            {
                var match = regex.Match(input);
                if (!match.Success)
                {
                    return false;
                }
                _lastMatch = match;
                if (name != null)
                {
                    Name = name;
                }
                // A group of -1 leaves Version as it was.
                if (group >= 0)
                {
                    Version = match.Groups[group].Value;
                }
                return true;
            }

            public bool SetRegex(string input, Regex regex, string name, string version)
            {
                // Matches with group -1 so that Version is written once, from the given text.
                if (!SetRegex(input, regex, name, -1))
                {
                    return false;
                }
                Version = version;
                return true;
            }

            /// <summary>
            /// On a match, Version from that group; Name is left as it is.
            /// </summary>
            public bool SetRegex(string input, Regex regex, int group)
            {
                return SetRegex(input, regex, null, group);
            }

            public string GetLastRegexMatch(int group)
            {
                // Null before any successful SetRegex; a group number the pattern lacks gives an
                // empty string.
                return _lastMatch == null ? null : _lastMatch.Groups[group].Value;
            }
        }
    }
}
