using System.Collections.Generic;
using System.Linq;

namespace WURFL.AspNet
{
    /// <summary>
    /// Extension method for getting caps of device in a nice way
    /// </summary>
    public static class WurflDeviceExtensions
    {
        public static ICollection<WurflCapability> GetCaps(this IDevice device)
        {
            var capabilities = device.GetCapabilities();

            // Each capability becomes one name/value pair; the list is a copy, so changing it does
            // not touch the device.
            return capabilities.Select(c => new WurflCapability { Name = c.Key, Value = c.Value }).ToList();
        }
    }
}
