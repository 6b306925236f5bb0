/*
 * Maps a user-agent key to a device id and can be emptied.
 */
namespace WURFL.Cache
{
    internal interface ICache<TK, TV>
    {
        TV GetDeviceIdFromUA(TK key);
        void PutDeviceId(TK key, TV value);
        void Clear();
    }
}
