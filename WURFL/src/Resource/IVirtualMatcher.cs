/*
 * Computes one derived capability of a device as a string.
 */
namespace WURFL.Resource
{
    internal interface IVirtualMatcher
    {
        string Compute(IDevice device);
    }
}
