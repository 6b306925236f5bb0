/*
 * Keeps an IWURFLManager so GetManager can reuse it rather than build another.
 */
namespace Torrato.Wurfl.Storage
{
    public interface IWurflStore {
        WURFL.IWURFLManager GetManager();
        void SaveManager(WURFL.IWURFLManager manager);
    }
}
