namespace WURFL.Matchers.Core
{
    internal class MatcherResponse
    {
        public string MatcherName { get; set; }
        public string BucketMatcherName { get; set; }
        public string DeviceId { get; set; }
        public string NormalizedUserAgent { get; set; }
        public MatchType MatchingMethod { get; set; }
    }

    /// <summary>
    /// Given when no matcher of a chain accepts the request: no device id, no match.
    /// </summary>
    internal class NoMatcherResponse : MatcherResponse
    {
    }
}
