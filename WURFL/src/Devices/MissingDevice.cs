using System.Collections.Generic;

namespace WURFL.Devices
{
    /// <summary>
    /// Stands for the root of a device that has no fallback: no id, no user agent, no capabilities.
    /// </summary>
    internal class MissingDevice : IDevice
    {
        public string Id { get { return string.Empty; } }
        public string UserAgent { get { return string.Empty; } }

        public string GetCapability(string name)
        {
            return string.Empty;
        }

        public IDictionary<string, string> GetCapabilities()
        {
            return new Dictionary<string, string>();
        }

        public string GetVirtualCapability(string name)
        {
            return string.Empty;
        }
    }
}
