/*
 * Holds process-wide, swappable creator, simulator and store instances and hands out an
 * IWURFLManager built from them. GetManager asks the store first. If there is no store, or the
 * store returns null, it builds a manager through the creator and saves it back when a store is
 * set.
 */
using WURFL;
using Torrato.Wurfl.Simulation;
using Torrato.Wurfl.Storage;
using Torrato.Wurfl.Creator;

namespace Torrato.Wurfl
{
    public class WurflDeviceManager
    {
        public const string WurflManagerCacheKey = "__WurflManager";
        public const string WurflDataFilePath = "~/App_Data/wurfl-latest.zip";
        public const string WurflPatchFilePath = "~/App_Data/web_browsers_patch.xml";

        private static IWurflCreator _creator = null;
        private static IWurflSimulator _simulator = null;
        private static IWurflStore _store = null;

        public static IWurflCreator Creator {
            get {
                return _creator;
            }
            set {
                // Assigning the same instance returns early; otherwise the value is re-checked
                // under a lock on the interface's Type object, so concurrent assignments are
                // serialized.
                if (_creator == value) return;
                lock (typeof(IWurflCreator)) {
                    if (_creator == value) return;
                    _creator = value;
                }
            }
        }
        public static IWurflSimulator Simulator {
            get {
                return _simulator;
            }
            set {
                if (_simulator == value) return;
                lock (typeof(IWurflSimulator)) {
                    if (_simulator == value) return;
                    _simulator = value;
                }
            }
        }
        public static IWurflStore Store {
            get {
                return _store;
            }
            set {
                if (_store == value) return;
                lock (typeof(IWurflStore)) {
                    if (_store == value) return;
                    _store = value;
                }
            }
        }

        private static IWURFLManager CreateManager() { 
            // Creator must be set before a manager is ever needed, since a null Creator makes this
            // call throw NullReferenceException.
            return Creator.CreateManager();
        }
        public static IWURFLManager GetManager() { 
            var store = WurflDeviceManager.Store;
            var manager = (store != null) ? store.GetManager() : null;
            if (manager == null) {
                manager = CreateManager();
                // Without a store nothing is kept, so every call builds a new manager; with one,
                // later calls can get this saved instance instead.
                if (store != null) store.SaveManager(manager);
            }
            return manager;
        }
    }
}
