/*
 * Wraps one model device and the request that matched it. Ordinary capability lookups walk the
 * FallBack chain from this model toward its last ancestor. The full capability map is built by
 * overlaying the chain from the far end inward, so nearer devices win. Virtual capabilities, and
 * also is_smartphone, are computed by VirtualCapabilities from this device and the request.
 * Navigation to a fallback or a root returns a MissingDevice when there is no fallback.
 */
using System.Collections.Generic;
using WURFL.Request;
using WURFL.Resource;

namespace WURFL.Devices
{
    internal class Device : EnrichedDevice, IDevice
    {
        private readonly IModelDevice _modelDevice;
        private readonly WURFLRequest _request;

        private readonly string _bucketMatcherName;

        internal Device(IModelDevice modelDevice, WURFLRequest request, string bucketMatcherName)
        {
            _modelDevice = modelDevice;
            _request = request;
            _bucketMatcherName = bucketMatcherName;
        }

        /// <summary>
        /// This builds a request with an empty user agent, the generic normalizer chain and
        /// Performance mode, for devices that are not tied to a real request.
        /// </summary>
        internal Device(IModelDevice modelDevice)
            : this(modelDevice, new WURFLRequest(string.Empty, new WURFL.Request.Normalizers.GenericNormalizerChain(), MatchMode.Performance))
        {
        }

        internal Device(IModelDevice modelDevice, WURFLRequest request)
            : this(modelDevice, request, "")
        {
        }

        public string Id { get { return _modelDevice.Id; } }
        public string UserAgent { get { return _modelDevice.UserAgent; } }
        public string NormalizedUserAgent { get { return _modelDevice.NormalizedUserAgent; } }
        public string FallbackId { get { return _modelDevice.FallBackId; } }

        public bool IsActualDeviceRoot
        {
            get { return _modelDevice.ActualDeviceRoot; }
        }

        /// <summary>
        /// The search starts at the fallback, not at this device, so even a device flagged
        /// ActualDeviceRoot returns an ancestor. It stops at the first ancestor flagged as root or
        /// at the last one in the chain: for A→B(root)→C, calling it from A returns B, and if none
        /// are flagged it returns C. The new Device keeps the request but has an empty bucket
        /// matcher name.
        /// </summary>
        public IDevice GetDeviceRoot()
        {
            IModelDevice nextFallback = _modelDevice.FallBack;
            if (nextFallback == null)
            {
                return new MissingDevice();
            }
            while (nextFallback.FallBack != null && !nextFallback.ActualDeviceRoot)
            {
                nextFallback = nextFallback.FallBack;
            }
            return new Device(nextFallback, _request);
        }

        public string GetBucketMatcherName()
        {
            return _bucketMatcherName;
        }

        public string GetDeviceRootId()
        {
            return GetDeviceRoot().Id;
        }

        public IDevice GetFallbackDevice()
        {
            if (_modelDevice.FallBack == null)
            {
                return new MissingDevice();
            }
            return new Device(_modelDevice.FallBack, _request);
        }

        /// <summary>
        /// Only a null value moves the search to the fallback, so an empty string stored on a
        /// nearer device ends the search. For example, if the device gives null and its fallback
        /// gives "true", the result is "true"; if no device has the name, the result is the empty
        /// string.
        /// </summary>
        public string GetCapability(string name)
        {
            if ("is_smartphone".Equals(name))
            {
                return GetVirtualCapability(name);
            }
            string result = null;

            IModelDevice modelDevice = _modelDevice;
            do
            {
                result = modelDevice.GetCapability(name);
                modelDevice = modelDevice.FallBack;
            } while (modelDevice != null && result == null);
            return (result == null) ? string.Empty : result;
        }

        /// <summary>
        /// Hierarchy yields the far end of the chain first, so nearer devices overwrite inherited
        /// values: a fallback with x=false and a device with x=true give x=true.
        /// </summary>
        public IDictionary<string, string> GetCapabilities()
        {
            var capabilities = new Dictionary<string, string>();
            foreach (IModelDevice next in Hierarchy())
            {
                AddAll(capabilities, next.GetCapabilities());
            }
            return capabilities;
        }

        public string GetVirtualCapability(string name)
        {
            return VirtualCapabilities.GetValue(name, this, _request);
        }

        public IDictionary<string, string> GetVirtualCapabilities()
        {
            return VirtualCapabilities.GetValues(this, _request);
        }

        public virtual string GetMatcher()
        {
            return _modelDevice.MatcherClass;
        }

        public virtual string GetMethod()
        {
            return _modelDevice.MatchingMethod.ToString();
        }

        private IEnumerable<IModelDevice> Hierarchy()
        {

            // A Stack enumerates last-pushed first, so the walk from this device outward comes
            // back in the order from the last ancestor to this device.
            var deviceStack = new Stack<IModelDevice>();
            for (var device = _modelDevice; device != null; device = device.FallBack)
            {
                deviceStack.Push(device);
            }

            return deviceStack;
        }

        /// <summary>
        /// The indexer overwrites an existing key instead of throwing as Add would, which is what
        /// lets nearer devices override.
        /// </summary>
        private static void AddAll(IDictionary<string, string> first, IDictionary<string, string> second)
        {
            foreach (var keyValue in second)
            {
                first[keyValue.Key] = keyValue.Value;
            }
        }
    }
}
