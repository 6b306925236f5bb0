using System.Web.Hosting;
using Torrato.Wurfl;

namespace System.Web
{
    public static class HttpContextExtensions
    {
        public static WURFL.IDevice GetDevice(this HttpContext view)
        {
            var manager = WurflDeviceManager.GetManager();

            return (manager.GetDeviceForRequest(view.Request));
        }
        public static WURFL.IDevice GetDevice(this HttpContextBase view)
        {
            var manager = WurflDeviceManager.GetManager();

            return (manager.GetDeviceForRequest(view.Request));
        }

        public static WURFL.IWURFLManager GetDeviceManager(this HttpContext view)
        {
            return (WurflDeviceManager.GetManager());
        }
        public static WURFL.IWURFLManager GetDeviceManager(this HttpContextBase view)
        {
            return (WurflDeviceManager.GetManager());
        }

    }
    
}
