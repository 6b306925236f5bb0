using WURFL.Request;

namespace WURFL.Matchers.Chains
{
    /// <summary>
    /// Applies its matchers only to requests whose agent names Android.
    /// </summary>
    internal class AndroidMatcherChain : MatcherChain
    {
        public override bool CanHandle(WURFLRequest request)
        {
            return request.CleanedUserAgent.Contains("Android");
        }

        public override string Name
        {
            get { return "AndroidMatcherChain"; }
        }

        public override string BucketMatcherName
        {
            get { return "Android"; }
        }
    }
}
