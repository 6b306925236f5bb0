using System.Collections.Generic;
using WURFL.Matchers.Core;

namespace WURFL.Devices
{
    internal class ModelDevice : IModelDevice
    {
        /// <summary>
        /// Group id to its capabilities, as read from the data and its patches.
        /// </summary>
        internal readonly IDictionary<string, IDictionary<string, string>> Groups =
            new Dictionary<string, IDictionary<string, string>>();

        internal ModelDevice(string id, string userAgent, string fallBackId, bool actualDeviceRoot)
        {
            Id = id;
            UserAgent = userAgent;
            FallBackId = fallBackId;
            ActualDeviceRoot = actualDeviceRoot;
            Capabilities = new Dictionary<string, string>();
        }

        public string Id { get; private set; }
        public string UserAgent { get; internal set; }
        public string FallBackId { get; internal set; }
        public bool ActualDeviceRoot { get; internal set; }
        public IModelDevice FallBack { get; internal set; }
        public string NormalizedUserAgent { get; private set; }
        public string MatcherClass { get; private set; }
        public MatchType MatchingMethod { get; private set; }

        /// <summary>
        /// This device's own capabilities, once the configured filters have been applied.
        /// </summary>
        internal IDictionary<string, string> Capabilities { get; set; }

        public string GetCapability(string name)
        {
            string value;
            return Capabilities.TryGetValue(name, out value) ? value : null;
        }

        public IDictionary<string, string> GetCapabilities()
        {
            return Capabilities;
        }

        /// <summary>
        /// The same device, with what one match found out about the request.
        /// </summary>
        internal ModelDevice ForMatch(string normalizedUserAgent, string matcherClass, MatchType matchingMethod)
        {
            return new ModelDevice(Id, UserAgent, FallBackId, ActualDeviceRoot)
            {
                FallBack = FallBack,
                Capabilities = Capabilities,
                NormalizedUserAgent = normalizedUserAgent,
                MatcherClass = matcherClass,
                MatchingMethod = matchingMethod
            };
        }
    }
}
