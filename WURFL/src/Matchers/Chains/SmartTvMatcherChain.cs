/*
 * Limits a matcher chain to requests flagged as Smart TV browsers; the first registered matcher
 * that accepts such a request then matches it.
 */
using WURFL.Request;

namespace WURFL.Matchers.Chains
{
    internal class SmartTvMatcherChain : MatcherChain
    {
        public override bool CanHandle(WURFLRequest request)
        {
            return request.InternalIsSmartTvBrowser();
        }

        public override string Name
        {
            get { return "SmartTvMatcherChain"; }
        }

        public override string BucketMatcherName
        {
            get { return "SmartTV"; }
        }
    }
}
