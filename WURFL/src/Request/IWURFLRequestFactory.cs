/*
 * Builds a request from an agent and match mode, and reports agent priority.
 */
namespace WURFL.Request
{
    internal interface IWURFLRequestFactory
    {
        WURFLRequest CreateRequest(string userAgent, MatchMode matchMode);
        UserAgentPriority GetUserAgentPriority();
    }
}
