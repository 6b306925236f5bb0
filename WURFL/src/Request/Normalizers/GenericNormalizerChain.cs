using Wurfl.Request.Normalizers.Generic;

namespace WURFL.Request.Normalizers
{
    /// <summary>
    /// Applies the generic normalizers in turn, each to the previous one's output.
    /// </summary>
    internal class GenericNormalizerChain : IUserAgentNormalizer
    {
        private readonly IUserAgentNormalizer[] _normalizers = { new CFNetworkNormalizer() };

        public string Normalize(string userAgent)
        {
            foreach (var normalizer in _normalizers)
            {
                userAgent = normalizer.Normalize(userAgent);
            }
            return userAgent;
        }
    }
}
