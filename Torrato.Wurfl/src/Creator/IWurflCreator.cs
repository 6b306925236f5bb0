/*
 * Builds an IWURFLManager; WurflDeviceManager calls it when no stored manager exists.
 */
namespace Torrato.Wurfl.Creator
{
    public interface IWurflCreator {
    	WURFL.IWURFLManager CreateManager();
    }
}
