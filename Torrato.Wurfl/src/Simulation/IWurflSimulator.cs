/*
 * Answers whether the current request is a mobile device request.
 */
namespace Torrato.Wurfl.Simulation
{
    public interface IWurflSimulator {
        bool IsMobileDeviceRequest();
    }
}
