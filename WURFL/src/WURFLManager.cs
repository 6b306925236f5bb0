using System;
using System.Collections.Generic;
using System.Web;
using WURFL.Cache;
using WURFL.Commons;
using WURFL.Config;
using WURFL.Devices;
using WURFL.Matchers.Core;
using WURFL.Request;
using WURFL.Request.Normalizers;

namespace WURFL
{
    internal class WURFLManager : IWURFLManager
    {
        private readonly Configuration _configuration;
        private readonly IDeviceRepository _repository;
        private readonly IMatcher _matcherChain;
        private readonly ICache<string, string> _cache;
        private readonly IUserAgentNormalizer _genericNormalizer = new GenericNormalizerChain();

        internal WURFLManager(Configuration configuration, IDeviceRepository repository, IMatcher matcherChain)
        {
            _configuration = configuration;
            _repository = repository;
            _matcherChain = matcherChain;
            // With the cache on, a user agent seen before skips the matchers.
            _cache = configuration.UseCache ? new LRUCache<string, string>(configuration.CacheSizeUA) : null;
        }

        public IDevice GetDeviceForRequest(HttpRequest request)
        {
            return GetDeviceForRequest(new HttpRequestWrapper(request));
        }

        public IDevice GetDeviceForRequest(HttpRequestBase request)
        {
            // Case-insensitive, so "X-Wap-Profile" and "x-wap-profile" are read as the same
            // header.
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in request.Headers.AllKeys)
            {
                headers[name] = request.Headers[name];
            }
            var wurflRequest = new WURFLRequest(request.UserAgent ?? string.Empty, request.Headers["x-wap-profile"], headers,
                _genericNormalizer, _configuration.UserAgentPriority, _configuration.MatchMode);
            // Runs before the cache lookup. This is the same generic normalization the builder
            // applies to device agents.
            wurflRequest.PerformGenericNormalization();

            var userAgent = wurflRequest.OriginalUserAgent;
            var cachedId = _cache != null ? _cache.GetDeviceIdFromUA(userAgent) : null;
            if (cachedId != null)
            {
                // A cache hit returns the stored device without the ForMatch details or the bucket
                // matcher name that a fresh match records.
                return new Device(GetModelDevice(cachedId), wurflRequest);
            }

            var response = _matcherChain.Match(wurflRequest);
            var modelDevice = GetModelDevice(response.DeviceId);
            if (_cache != null)
            {
                // Stores the resolved id, which is the generic id when the matched id was missing
                // from the data.
                _cache.PutDeviceId(userAgent, modelDevice.Id);
            }
            return new Device(modelDevice.ForMatch(response.NormalizedUserAgent, response.MatcherName, response.MatchingMethod),
                wurflRequest, response.BucketMatcherName);
        }

        /// <summary>
        /// An id the data lacks resolves to the generic device.
        /// </summary>
        private ModelDevice GetModelDevice(string deviceId)
        {
            return _repository.GetDevice(deviceId) ?? _repository.GetDevice(Constants.Generic);
        }
    }
}
