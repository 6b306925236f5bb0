using WURFL.Config;
using System.Configuration;

namespace WURFL.Aspnet.Extensions.Config {

    /// <summary>
    /// Configuration loader for ASP.NET configuration.
    /// This class gathers the configuration elements from the configuration section within the web.config configuration file.
    /// The XML configuration section that will be used for configuration is called [wurfl]
    /// </summary>
    public class ApplicationConfigurer : IWURFLConfigurer {
        private const string WurflConfigurationSectionName = "wurfl";

        /// <summary>
        /// Builds an instance of WURFL.Config.Configuration
        /// </summary>
        /// <returns>ASP.NET xml configuration</returns>
        public WURFL.Config.Configuration Build() {
            // GetSection returns null when the web.config has no "wurfl" section, so the next line
            // would throw a NullReferenceException rather than fall back to defaults.
            WURFLConfigurationSection config = (WURFLConfigurationSection)ConfigurationManager.GetSection(WurflConfigurationSectionName);
            // Argument order must match the Configuration constructor; Groups and Capabilities
            // come before the cache settings.
            return new WURFL.Config.Configuration(config.MainFile, config.Patches, config.Mode, config.UserAgentPriority, config.Groups, config.Capabilities, config.UseCache, config.CacheSizeUA, config.CacheSizeDevice);
            }
        }
    }
