using System.Configuration;

namespace WURFL.Aspnet.Extensions.Config {
    /// <summary>
    /// Simple ASP.NET ConfigurationElement for holding WURFL Filter xml data.
    /// </summary>
    public class FilterConfigElement : ConfigurationElement {
        /// <value>
        /// The groups.
        /// </value>
        [ConfigurationProperty("groups")]
        public string Groups {
            get {
                // The same lookup is repeated by the coalesce; groups is optional, so this may be
                // null or empty.
                object groups = this["groups"] ?? this["groups"];
                return (string)groups;
                }
            }

        /// <value>
        /// The capabilities.
        /// </value>
        [ConfigurationProperty("caps", IsRequired = false, IsKey = false)]
        public string Capabilities {
            get {
                // The same lookup is repeated by the coalesce; caps is optional, so this may be
                // null or empty.
                object caps = this["caps"] ?? this["caps"];
                return (string)caps;
                }
            }
        }
    }
