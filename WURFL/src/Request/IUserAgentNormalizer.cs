/*
 * Turns one user-agent string into another; normalizers can be chained.
 */
namespace WURFL.Request
{
    public interface IUserAgentNormalizer
    {
        string Normalize(string userAgent);
    }
}
