using System;
using WURFL.AspNet.Cache;
using WURFL.Config;

namespace WURFL.AspNet
{
    /// <summary>
    /// One time initialisation of the wurfl.
    /// </summary>
    public class WurflLoader
    {
        /// <summary>
        /// Static, so one cache service serves the whole application; Initialize must run before
        /// GetManager can read it.
        /// </summary>
        private static IWURFLCacheService _cacheService;

        private static string _wurflDataFile;
        private static string _wurflPatchFile;

        /// <summary>
        /// Initialises this by setting up the cache and the wurfl manager.
        /// </summary>
        /// <param name="wurflDataFile">The wurfl data file.</param>
        /// <param name="wurflPatchFile">The wurfl patch file.</param>
        /// <param name="cacheService">The cache service.</param>
        public static void Initialize(string wurflDataFile, string wurflPatchFile, IWURFLCacheService cacheService = null)
        {
            _wurflDataFile = wurflDataFile;
            _wurflPatchFile = wurflPatchFile;

            // Without a service given, the ASP.NET cache is used, which needs a current HTTP
            // request.
            if (cacheService == null)
                cacheService = new AspnetWURFLCacheService();

            _cacheService = cacheService;

            // Built eagerly so the first request already finds a manager in the cache.
            CreateManagerAndCache();
        }

        /// <summary>
        /// Gets the wurfl manager.
        /// </summary>
        /// <returns></returns>
        public static IWURFLManager GetManager()
        {
            // If the cache no longer holds the manager, a new one is built from the files given
            // to Initialize for this call.
            return _cacheService.GetManager() ?? CreateWurflManager();
        }

        private static IWURFLManager CreateWurflManager()
        {
            var configurer = new InMemoryConfigurer().MainFile(Path(_wurflDataFile)).PatchFile(Path(_wurflPatchFile));

            IWURFLManager wurflManager = WURFLManagerBuilder.Build(configurer);

            // A null build result stops here rather than being cached or returned.
            if (wurflManager == null)
                throw new ArgumentNullException("Null reference to WURFL manager.");

            return wurflManager;
        }

        private static void CreateManagerAndCache()
        {
            var manager = CreateWurflManager();
            _cacheService.SetManager(manager);
        }

        private static string Path(string relativePath)
        {
            return System.Web.HttpContext.Current.Server.MapPath(relativePath);
        }
    }
}
