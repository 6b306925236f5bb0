/*
 * Lets a page answer the mobile-device check by delegating to its current request.
 */
namespace System.Web.UI
{
    public static class PageExtensions
    {        
        public static bool IsMobileDeviceRequest(this Page page)
        {
            return page.Request.IsMobileDeviceRequest();
        }
    }
}
