using System.Collections.Generic;

namespace WURFL.Devices
{
    internal interface IDeviceRepository
    {
        /// <summary>
        /// Null for an id the data lacks.
        /// </summary>
        ModelDevice GetDevice(string id);
        IEnumerable<ModelDevice> GetDevices();
    }
}
