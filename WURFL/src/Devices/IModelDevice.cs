using System.Collections.Generic;
using WURFL.Matchers.Core;

namespace WURFL.Devices
{
    /// <summary>
    /// A device as the data defines it. GetCapability answers only for this device's own values
    /// (null otherwise); MatcherClass, MatchingMethod and NormalizedUserAgent describe one match.
    /// </summary>
    internal interface IModelDevice
    {
        string Id { get; }
        string UserAgent { get; }
        string NormalizedUserAgent { get; }
        string FallBackId { get; }
        bool ActualDeviceRoot { get; }
        IModelDevice FallBack { get; }
        string MatcherClass { get; }
        MatchType MatchingMethod { get; }
        string GetCapability(string name);
        IDictionary<string, string> GetCapabilities();
    }
}
