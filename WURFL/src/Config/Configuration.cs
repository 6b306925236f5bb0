/*
 * Holds the settings for loading data: a main file, patch files, a match mode, a user agent
 * priority, optional group and capability filters, and cache flags and sizes. A Configuration is
 * created through its public constructor, through one of the shorter internal overloads, or
 * through the fluent InMemoryConfigurer, whose Build call comes last. The overloads fill in
 * defaults: Performance mode, OverrideSideloadedBrowserUserAgent priority, empty filters, cache
 * off, zero sizes. ShouldAddGroup and ShouldAddCapability apply the filters, and a fixed set of
 * capability names always passes the capability filter.
 */
using System;
using System.Collections.Generic;
using WURFL.Cache;

namespace WURFL.Config
{
    /// <summary>
    /// Loads information from a configuration file
    /// </summary>
    public class Configuration
    {
        internal Configuration(string mainFile)
            : this(mainFile, new string[0], MatchMode.Performance, UserAgentPriority.OverrideSideloadedBrowserUserAgent, new string[0], new string[0], false, 0, 0)
        {
        }

        internal Configuration(string mainFile, string[] patchFiles)
            : this(mainFile, patchFiles, MatchMode.Performance, UserAgentPriority.OverrideSideloadedBrowserUserAgent, new string[0], new string[0], false, 0, 0)
        {
        }

        internal Configuration(string mainFile, string[] patchFiles, MatchMode matchMode)
            : this(mainFile, patchFiles, matchMode, UserAgentPriority.OverrideSideloadedBrowserUserAgent, new string[0], new string[0], false, 0, 0)
        {
        }

        internal Configuration(string mainFile, string[] patchFiles, MatchMode matchMode, UserAgentPriority userAgentPriority)
            : this(mainFile, patchFiles, matchMode, userAgentPriority, new string[0], new string[0], false, 0, 0)
        {
        }

        /// <summary>
        /// Null filter arrays become empty arrays, so HasAnyFilter and the filter loops never
        /// dereference null; patchFiles is stored as given, with no such replacement.
        /// </summary>
        public Configuration(string mainFile, string[] patchFiles, MatchMode matchMode,
            UserAgentPriority userAgentPriority,
            string[] filteredGroups, string[] filteredCaps,
            bool useCache, int cacheSizeUA, int cacheSizeDevice)
        {
            _mainFile = mainFile;
            _patchFiles = patchFiles;
            _matchMode = matchMode;
            _useCache = useCache;
            _cacheSizeUA = cacheSizeUA;
            _cacheSizeDevice = cacheSizeDevice;

            _userAgentPriority = userAgentPriority;
            _filteredGroups = filteredGroups ?? new string[0];
            _filteredCapabilities = filteredCaps ?? new string[0];
        }

        private readonly string _mainFile;
        public string MainFile { get { return _mainFile; } }

        private readonly string[] _patchFiles;
        public string[] PatchFiles { get { return _patchFiles; } }

        private readonly MatchMode _matchMode;
        public MatchMode MatchMode { get { return _matchMode; } }

        private readonly UserAgentPriority _userAgentPriority;
        public UserAgentPriority UserAgentPriority { get { return _userAgentPriority; } }

        private readonly string[] _filteredGroups;
        public string[] FilteredGroups { get { return _filteredGroups; } }

        private readonly string[] _filteredCapabilities;
        public string[] FilteredCapabilities { get { return _filteredCapabilities; } }

        private readonly bool _useCache;
        public bool UseCache { get { return _useCache; } }

        private int _cacheSizeUA;
        public int CacheSizeUA { get { return _cacheSizeUA; } }

        private int _cacheSizeDevice;
        public int CacheSizeDevice { get { return _cacheSizeDevice; } }

        public bool HasAnyFilter()
        {
            return FilteredGroups.Length > 0 || FilteredCapabilities.Length > 0;
        }

        /// <summary>
        /// The virtual-capability check runs before the empty check and the filter checks, so those
        /// names are kept even when a filter excludes them. If only groups are filtered, the
        /// capability list is empty and every other name returns false. For example, with groups
        /// {"display"} and no capabilities, "is_tablet" gives true and "foo" gives false.
        /// </summary>
        public bool ShouldAddCapability(string capabilityName)
        {
            if (IsRequiredForVirtualCaps(capabilityName))
            {
                return true;
            }
            if (string.IsNullOrEmpty(capabilityName))
            {
                return false;
            }
            if (_filteredCapabilities.Length == 0 && _filteredGroups.Length == 0)
            {
                return true;
            }
            // Both sides are lower-cased before comparing, so "Brand_Name" in the filter accepts
            // "brand_name".
            foreach (var cap in _filteredCapabilities)
            {
                // Case-insensitive comparison
                if (cap.ToLower() == capabilityName.ToLower())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// This mirrors ShouldAddCapability without the virtual-capability exemption: when only
        /// capabilities are filtered, the group list is empty and every group name returns false.
        /// </summary>
        public bool ShouldAddGroup(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return false;
            }
            if (_filteredGroups.Length == 0 && _filteredCapabilities.Length == 0)
            {
                return true;
            }
            foreach (var group in _filteredGroups)
            {
                // Case-insensitive comparison
                if (group.ToLower() == groupName.ToLower())
                    return true;
            }

            return false;
        }

        /// <summary>
        ///     Method checks if capabilities are required for virtual caps.
        /// </summary>
        /// <param name="capabilityName"></param>
        /// <returns>true if capability is requited for virtual caps</returns>
        /// <remarks>
        /// Originally virtual caps were initialzed along with virtual groups. Since v1.2.1.0
        /// they are initializzed in VirtualCapabilities class. As we want to make sure Caps and groups 
        /// are loaded like before in V 1.2.1.0 we the need to make all caps required for virtul caps initialzed. 
        /// </remarks>
        private static bool IsRequiredForVirtualCaps(string capabilityName)
        {
            // The match is exact and case-sensitive through List.Contains. The list covers names
            // that the virtual matchers read, such as brand_name, model_name, device_os, is_tablet
            // and can_assign_phone_number, so these are kept whatever the filters say.
            var virtualCaps = new List<string>
               {
                   "device_os", "device_os_version",
                   "mobile_browser_version",
                   "is_tablet", "is_wireless_device",
                   "pointing_method", "preferred_markup",
                   "resolution_height", "resolution_width",
                   "ux_full_desktop", "xhtml_support_level", "xhtmlmp_preferred_mime_type",
                   "is_smarttv", "can_assign_phone_number", "marketing_name", "brand_name", "model_name"
               };
            return virtualCaps.Contains(capabilityName);
        }

    }

    /// <summary>
    /// This is a fluent builder in which every setter returns this, so calls can be chained in any
    /// order before Build. Groups and capabilities that are never set stay null, and Configuration
    /// turns them into empty arrays. The user agent priority stays at the enum's default value
    /// unless SetUserAgentPriority is called.
    /// </summary>
    public class InMemoryConfigurer : IWURFLConfigurer
    {
        private readonly List<string> _patchFiles = new List<string>();
        private string _mainFile;
        private MatchMode _matchMode = MatchMode.Performance;
        private ICache<string, string> _cache;

        public Configuration Build()
        {
            if (string.IsNullOrEmpty(_mainFile))
            {
                // Build fails on a null or empty main file; with null, the brackets in the message
                // show nothing.
                throw new ArgumentException(string.Format("The specified path[{0}] is not valid.", _mainFile));
            }
            // ToArray takes a snapshot of the patch list, so later PatchFile calls do not change a
            // Configuration that is already built. The group and capability arrays are passed on
            // as the same array instances.
            return new Configuration(_mainFile, _patchFiles.ToArray(),
                _matchMode, _userAgentPriority, _selectedGroups, _selectedCaps, _useCache,
                _cacheSizeUA, _cacheSizeDevice);
        }

        private UserAgentPriority _userAgentPriority;
        private string[] _selectedGroups;
        private string[] _selectedCaps;
        private bool _useCache;
        private int _cacheSizeUA;
        private int _cacheSizeDevice;

        public InMemoryConfigurer SetMatchMode(MatchMode matchMode)
        {
            _matchMode = matchMode;
            return this;
        }

        public InMemoryConfigurer SetUserAgentPriority(UserAgentPriority userAgentPriority)
        {
            _userAgentPriority = userAgentPriority;
            return this;
        }

        /// <summary>
        /// This turns caching on and sets only the user agent cache size; the device cache size
        /// stays 0.
        /// </summary>
        public InMemoryConfigurer SetCacheProvider(int size)
        {
            _cache = new LRUCache<string, string>(size);
            _useCache = true;
            _cacheSizeUA = size;
            return this;
        }

        public InMemoryConfigurer MainFile(string mainFile)
        {
            _mainFile = mainFile;
            return this;
        }

        /// <summary>
        /// Each call appends, so order is kept and duplicates are not removed.
        /// </summary>
        public InMemoryConfigurer PatchFile(string patchFile)
        {
            _patchFiles.Add(patchFile);
            return this;
        }

        /// <summary>
        /// Each call replaces the earlier selection. Calling it with no arguments gives an empty
        /// array, which means no group filter.
        /// </summary>
        public InMemoryConfigurer SelectGroups(params string[] groups)
        {
            _selectedGroups = groups;
            return this;
        }

        public InMemoryConfigurer SelectCapabilities(params string[] caps)
        {
            _selectedCaps = caps;
            return this;
        }
    }
}
