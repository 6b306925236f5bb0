/*
 * Turns parsed devices into a lookup store: the constructor walks each device once, flattening its
 * groups into one capability map filtered by the configuration and linking it to its fallback
 * device by id; the lookups then read that same dictionary.
 */
using System.Collections.Generic;
using WURFL.Config;

namespace WURFL.Devices
{
    /// <summary>
    /// The parsed devices by id, each linked to its fallback. A capability is kept when its group
    /// passes the group filter or the capability itself passes the capability filter.
    /// </summary>
    internal class DeviceRepository : IDeviceRepository
    {
        /// <summary>
        /// The caller's dictionary itself, so devices are changed in place.
        /// </summary>
        private readonly IDictionary<string, ModelDevice> _devices;

        internal DeviceRepository(IDictionary<string, ModelDevice> resourceData, Configuration config)
        {
            _devices = resourceData;
            foreach (var device in _devices.Values)
            {
                var capabilities = new Dictionary<string, string>();
                foreach (var group in device.Groups)
                {
                    // A passing group keeps all its capabilities without asking the capability
                    // filter.
                    var wholeGroup = config.ShouldAddGroup(group.Key);
                    foreach (var capability in group.Value)
                    {
                        if (wholeGroup || config.ShouldAddCapability(capability.Key))
                        {
                            // A name repeated in a later group overwrites the earlier value.
                            capabilities[capability.Key] = capability.Value;
                        }
                    }
                }
                device.Capabilities = capabilities;

                ModelDevice fallBack;
                // A null or unknown fallback id leaves FallBack null.
                device.FallBack = device.FallBackId != null && _devices.TryGetValue(device.FallBackId, out fallBack) ? fallBack : null;
            }
        }

        public ModelDevice GetDevice(string id)
        {
            ModelDevice device;
            // A null id gives null instead of reaching TryGetValue, which would throw.
            return id != null && _devices.TryGetValue(id, out device) ? device : null;
        }

        public IEnumerable<ModelDevice> GetDevices()
        {
            return _devices.Values;
        }
    }
}
