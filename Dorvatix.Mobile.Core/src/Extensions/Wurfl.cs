/*
 * Builds WURFL lookup requests from the user agent alone, for both HttpRequest and
 * HttpRequestBase, so either request type can be matched to a device.
 */
using System.Web;
using WURFL.Request;

namespace Dorvatix.Mobile.Core.Extensions
{
    public static class Wurfl
    {
        public static WURFLRequest GetWurflRequest(this HttpRequest request)
        {
            return new WURFLRequest(request.UserAgent);
        }
        public static WURFLRequest GetWurflRequest(this HttpRequestBase request)
        {
            return new WURFLRequest(request.UserAgent);
        }
    }
}
