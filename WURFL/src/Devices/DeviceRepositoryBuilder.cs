/*
 * Builds a device repository from a configuration. The resource factory turns the main file path
 * and each patch file path into resources, and the parser combines them into resource data. A
 * DeviceRepository is then created from that data together with the same configuration.
 */
namespace WURFL.Devices
{
    using System.Collections.Generic;
    using Config;
    using Resource;
    using Resource.WURFLResources;

    internal class DeviceRepositoryBuilder
    {
        private readonly IWurflParser _wurflParser;
        private readonly WurflResourceFactory _wurflResourceFactory;

        internal DeviceRepositoryBuilder(WurflResourceFactory wurflResourceFactory, IWurflParser wurflParser)
        {
            _wurflResourceFactory = wurflResourceFactory;
            _wurflParser = wurflParser;
        }

        internal IDeviceRepository Build(Configuration config)
        {
            var mainFile = _wurflResourceFactory.Create(config.MainFile);
            var patchFiles = PatchResources(config.PatchFiles);
            // The parser gets the main resource and the patch resources in the order the
            // configuration lists them.
            var resourceData = _wurflParser.Parse(mainFile, patchFiles);

            return new DeviceRepository(resourceData, config);
        }

        /// <summary>
        /// Opens one resource per patch path and keeps the list order. The array length equals the
        /// list count, so an empty patch list gives an empty array rather than null.
        /// </summary>
        private IWurflResource[] PatchResources(IList<string> patchFiles)
        {
            var resources = new IWurflResource[patchFiles.Count];
            for (var i = 0; i < patchFiles.Count; i++)
            {
                resources[i] = _wurflResourceFactory.Create(patchFiles[i]);
            }

            return resources;
        }
    }
}
