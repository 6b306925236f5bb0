/*
 * Extension methods on HttpContext and HttpContextBase that get the manager from
 * WurflDeviceManager.GetManager(); GetDevice then resolves the device from the context's Request.
 */
using System.Web.Hosting;
using Torrato.Wurfl;

namespace System.Web
{
    public static class HttpContextExtensions
    {
        public static WURFL.IDevice GetDevice(this HttpContext context)
        {
            var manager = WurflDeviceManager.GetManager();

            return (manager.GetDeviceForRequest(context.Request));
        }
        public static WURFL.IDevice GetDevice(this HttpContextBase context)
        {
            var manager = WurflDeviceManager.GetManager();

            return (manager.GetDeviceForRequest(context.Request));
        }

        /// <summary>
        /// The context argument is never read here; it only lets the manager be reached with
        /// extension syntax from a context.
        /// </summary>
        public static WURFL.IWURFLManager GetDeviceManager(this HttpContext context)
        {
            return (WurflDeviceManager.GetManager());
        }
        public static WURFL.IWURFLManager GetDeviceManager(this HttpContextBase context)
        {
            return (WurflDeviceManager.GetManager());
        }

    }
    
}
