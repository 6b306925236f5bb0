/*
 * Abstract base for manager creators that supplies default data and patch file paths from
 * WurflDeviceManager, which subclasses may override, and leaves CreateManager to them.
 */
using WURFL;
using Torrato.Wurfl;

namespace Torrato.Wurfl.Creator
{
    public abstract class BaseWurflCreator : IWurflCreator {

        public const string WurflDataFilePath = WurflDeviceManager.WurflDataFilePath;
        public const string WurflPatchFilePath = WurflDeviceManager.WurflPatchFilePath;

        protected virtual string DataFile {
            get {
                return WurflDataFilePath;
            }
        }
        protected virtual string PatchFile {
            get {
                return WurflPatchFilePath;
            }
        }

        public abstract IWURFLManager CreateManager();
    }
}
