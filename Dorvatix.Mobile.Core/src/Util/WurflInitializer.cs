/*
 * Registers an EPiServer startup module that, once the web initialization module has run, loads
 * the WURFL device data and its browser patch from App_Data through WurflLoader.
 */
using System.Web;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;

namespace Dorvatix.Mobile.Core.Util
{
    [InitializableModule]
    [ModuleDependency(typeof(EPiServer.Web.InitializationModule))]
    public class WurflInitializer : IInitializableModule
    {
        public const string WurflManagerCacheKey = "__WurflManager";

        public const string WurflDataFilePath = "~/App_Data/wurfl-latest.zip";
        public const string WurflPatchFilePath = "~/App_Data/web_browsers_patch.xml";

        public void Initialize(InitializationEngine context)
        {
            WurflLoader.InitializeWurflManager(HttpContext.Current, WurflDataFilePath, WurflPatchFilePath);
        }

        public void Uninitialize(InitializationEngine context)
        {
        }

        public void Preload(string[] parameters)
        {
        }
    }
}
