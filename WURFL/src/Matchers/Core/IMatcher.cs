/*
 * Matchers say whether they take a request, match it, and file agents into buckets.
 */
using WURFL.Request;

namespace WURFL.Matchers.Core
{
    internal interface IMatcher
    {
        bool CanHandle(WURFLRequest request);
        MatcherResponse Match(WURFLRequest request);
        void AddToBucket(WURFLRequest request, string deviceId);
    }
}
