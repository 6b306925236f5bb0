/*
 * Keeps one manager in the ASP.NET cache of the current request's context, under a fixed key.
 */
using System.Web;

namespace WURFL.AspNet.Cache
{
    public class AspnetWURFLCacheService : IWURFLCacheService
    {
        private const string WurflManagerCacheKey = "WurflManager";

        public IWURFLManager GetManager()
        {
            // Yields null when the key is absent or holds another type.
            var manager = HttpContext.Current.Cache[WurflManagerCacheKey] as IWURFLManager;
            return manager;
        }

        public void SetManager(IWURFLManager wurflManager)
        {
            HttpContext.Current.Cache[WurflManagerCacheKey] = wurflManager;
        }
    }
}
