using System.Configuration;

namespace WURFL.Aspnet.Extensions.Config {
    /// <summary>
    /// Simple ASP.NET ConfigurationElement for holding WURFL patch xml file locations.
    /// </summary>
    public class PatchConfigurationElement : FileLocationConfigElement {
        }
    }
