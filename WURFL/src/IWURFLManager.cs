/*
 * Resolves the device for an incoming web request of either type.
 */
using System.Web;

namespace WURFL
{
    public interface IWURFLManager
    {
        IDevice GetDeviceForRequest(HttpRequest request);
        IDevice GetDeviceForRequest(HttpRequestBase request);
    }
}
