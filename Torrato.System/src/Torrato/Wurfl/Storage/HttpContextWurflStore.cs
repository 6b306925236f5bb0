/*
 * Holds a WURFL manager in the ASP.NET cache under one fixed key; GetManager returns null until
 * SaveManager stores one.
 */
namespace Torrato.Wurfl.Storage
{
    public class HttpContextWurflStore : IWurflStore
    {
        private const string Key = "__WURFLManager";

        public WURFL.IWURFLManager GetManager()
        {
            return System.Web.HttpContext.Current.Cache[Key] as WURFL.IWURFLManager;
        }

        public void SaveManager(WURFL.IWURFLManager manager)
        {
            System.Web.HttpContext.Current.Cache[Key] = manager;
        }

    }
}
