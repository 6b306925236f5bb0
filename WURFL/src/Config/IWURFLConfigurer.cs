/*
 * Builds the Configuration that the library is set up from.
 */
namespace WURFL.Config
{
    public interface IWURFLConfigurer
    {
        Configuration Build();
    }
}
