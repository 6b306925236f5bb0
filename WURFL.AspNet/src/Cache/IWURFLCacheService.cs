/*
 * Declares how a manager is stored in and fetched from a cache.
 */
namespace WURFL.AspNet.Cache
{
    public interface IWURFLCacheService
    {
        IWURFLManager GetManager();
        void SetManager(IWURFLManager wurflManager);
    }
}
