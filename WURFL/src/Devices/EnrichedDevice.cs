namespace WURFL.Devices
{
    /// <summary>
    /// Base class of the devices handed to callers.
    /// </summary>
    internal abstract class EnrichedDevice
    {
    }
}
