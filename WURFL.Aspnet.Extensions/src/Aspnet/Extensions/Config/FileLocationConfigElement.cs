using System.Configuration;

namespace WURFL.Aspnet.Extensions.Config {
    /// <summary>
    /// Simple ASP.NET ConfigurationElement for holding path locations.
    /// </summary>
    public class FileLocationConfigElement : ConfigurationElement {
        /// <value>
        /// The path.
        /// </value>
        [ConfigurationProperty("path", IsRequired = true, IsKey = true)]
        public string Path {
            get {
                // Path is required, so reading a parsed element yields the attribute value.
                return (string)this["path"];
                }
            }
        }
    }
