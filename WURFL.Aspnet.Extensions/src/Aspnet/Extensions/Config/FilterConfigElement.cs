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
                // groups is optional, so this may be null or empty.
                return (string)this["groups"];
                }
            }

        /// <value>
        /// The capabilities.
        /// </value>
        [ConfigurationProperty("caps", IsRequired = false, IsKey = false)]
        public string Capabilities {
            get {
                // caps is optional, so this may be null or empty.
                return (string)this["caps"];
                }
            }
        }
    }
