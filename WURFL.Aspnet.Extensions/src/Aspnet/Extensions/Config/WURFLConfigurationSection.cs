using System;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using WURFL.Config;

namespace WURFL.Aspnet.Extensions.Config {
    /// <summary>
    /// ASP.NET ConfigurationSection subclass.
    /// 
    /// This class maps the XML configuration file to a set of accessible properties that can be used
    /// to configure the WURFL.
    /// </summary>
    /// <example>A typical configuration section in web.config
    /// looks like
    /// <![CDATA[
    /// <configuration>
    /// 	<configSections>
    /// 		<section name="wurfl" requirePermission="false" type="WURFL.Aspnet.Extensions.Config.WURFLConfigurationSection" />
    /// 	</configSections>
    /// 	
    /// 	<wurfl mode="Performance | Balanced | MostAccurate" usecache="true" cachesizeua="25000" cachesizedevice="10000">	
    /// 		<mainFile path="~/App_Data/wurfl.zip" />
    /// 		<patches>
    /// 			<patch path="~/App_Data/web_browsers_patch.xml"/>
    /// 			<patch path="~/App_Data/web_firefox_patch.xml"/>
    /// 		</patches>
    /// 		<filter useragentpriority="OverrideSideloadedBrowserUserAgent | UseResponsibleDrivenUserAgent">
    /// 			<groups>product_info,display</groups>
    /// 			<caps>is_wireless_device,complete_device_name</caps>		
    /// 		</filter>
    /// 	</wurfl>
    ///	</configuration>
    /// ]]>
    /// </example>
    internal class WURFLConfigurationSection : ConfigurationSection {
        private const string MainFileElementName = "mainFile";
        private const string PatchesElementName = "patches";
        private const string FilterElementName = "filter";

        /// <value>
        /// Matching mode.
        /// </value>
        [ConfigurationProperty("mode", DefaultValue = "Performance", IsRequired = false)]
        public MatchMode Mode {
            get {
                // An unrecognised mode value fails when the section is parsed, because the string
                // must convert to a MatchMode member.
                return (MatchMode)this["mode"];
                }
            }

        /// <value>
        /// Whether the cache is used.
        /// </value>
        [ConfigurationProperty("usecache", DefaultValue = false, IsRequired = false)]
        public bool UseCache {
            get {
                return (bool)this["usecache"];
                }
            }

        /// <value>
        /// Size of the user agent cache.
        /// </value>
        [ConfigurationProperty("cachesizeua", DefaultValue = 0, IsRequired = false)]
        public int CacheSizeUA {
            get {
                // The default of 0 applies when the attribute is absent, even if usecache is true.
                return (int)this["cachesizeua"];
                }
            }

        /// <value>
        /// Size of the device cache.
        /// </value>
        [ConfigurationProperty("cachesizedevice", DefaultValue = 0, IsRequired = false)]
        public int CacheSizeDevice {
            get {
                return (int)this["cachesizedevice"];
                }
            }

        /// <value>
        /// User agent priority.
        /// </value>
        [ConfigurationProperty("useragentpriority", DefaultValue = "OverrideSideloadedBrowserUserAgent", IsRequired = false)]
        public UserAgentPriority UserAgentPriority {
            get {
                return (UserAgentPriority)this["useragentpriority"];
                }
            }

        /// <value>
        /// FileLocationConfigElement configuration element object.
        /// </value>
        [ConfigurationProperty(MainFileElementName)]
        public FileLocationConfigElement MainFileConfigurationElement {
            get {
                return (FileLocationConfigElement)this[MainFileElementName];
                }
            }

        /// <value>
        /// FilterConfigElement configuration element object.
        /// </value>
        [ConfigurationProperty(FilterElementName)]
        public FilterConfigElement FilterConfigurationElement {
            get {
                return (FilterConfigElement)this[FilterElementName];
                }
            }

        /// <value>
        /// Collection of patches files to load after the main WURFL file.
        /// </value>
        [ConfigurationProperty(PatchesElementName)]
        [ConfigurationCollection(typeof(PatchesConfigElementCollection), AddItemName = "patch")]
        public PatchesConfigElementCollection PatchesLocation {
            get {
                return (PatchesConfigElementCollection)this[PatchesElementName];
                }
            }

        /// <value>
        /// Main WURFL file path, relative to the application root.
        /// </value>
        public string MainFile {
            get {
                string mainFile = MainFileConfigurationElement.Path;
                // Only paths starting with "~/" are treated as app-relative; absolute or other
                // relative paths pass through unchanged.
                if (mainFile.StartsWith("~/")) {
                    // MapPath needs a live HttpContext, so reading this property outside a request
                    // (for example from a background thread) fails with a null context.
                    mainFile = HttpContext.Current.Server.MapPath(mainFile);
                    }
                return mainFile;
                }
            }

        /// <value>
        /// Array of group names to use for populating the filtered device.
        /// </value>
        public string[] Groups {
            get {
                string groupList = FilterConfigurationElement.Groups;
                if (string.IsNullOrEmpty(groupList)) {
                    // A missing or empty groups element gives an empty array, never null.
                    return new string[0];
                    }
                // Split keeps surrounding spaces and empty entries, so "product_info, display"
                // yields " display" and a trailing comma yields an empty name.
                string[] groups = groupList.Split(',');
                return groups;
                }
            }

        /// <value>
        /// Array of capability names to use for populating the filtered device.
        /// </value>
        public string[] Capabilities {
            get {
                string capabilityList = FilterConfigurationElement.Capabilities;
                if (string.IsNullOrEmpty(capabilityList)) {
                    // A missing or empty caps element gives an empty array, never null.
                    return new string[0];
                    }
                // Same splitting rule as Groups: no trimming and no removal of empty entries.
                string[] capabilities = capabilityList.Split(',');
                return capabilities;
                }
            }

        /// <value>
        /// Array of patch files to use for populating the WURFL data set.
        /// </value>
        public string[] Patches {
            get {
                return PatchesPath(PatchesLocation);
                }
            }

        /// <summary>
        /// Keeps the order of the patch elements in the file, so patches are applied in the order
        /// they are listed.
        /// </summary>
        private static string[] PatchesPath(PatchesConfigElementCollection patchesLocation) {
            List<string> patches = new List<string>(patchesLocation.Count);
            foreach (PatchConfigurationElement patch in patchesLocation) {
                string path = patch.Path;
                // The same "~/" rule and HttpContext requirement as MainFile apply to each patch
                // path.
                if (path.StartsWith("~/")) {
                    path = HttpContext.Current.Server.MapPath(path);
                    }
                patches.Add(path);
                }
            return patches.ToArray();
            }
        }
    }
