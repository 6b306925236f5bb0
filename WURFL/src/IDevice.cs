using System.Collections.Generic;

namespace WURFL
{
    /// <summary>
    /// A device as the callers see it: its stored capabilities, resolved through the fallback
    /// chain, and its virtual capabilities.
    /// </summary>
    public interface IDevice
    {
        string Id { get; }
        string UserAgent { get; }
        string GetCapability(string name);
        IDictionary<string, string> GetCapabilities();
        string GetVirtualCapability(string name);
    }
}
