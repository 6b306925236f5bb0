/*
 * Lets a ViewPage ask whether its current request counts as a mobile device request.
 */
using System.Web.Mvc;

namespace System.Web.Mvc {
    public static class ViewExtensions {
        public static bool IsMobileDeviceRequest(this ViewPage view) {
            return view.ViewContext.HttpContext.Request.IsMobileDeviceRequest();
        }
    }
}
