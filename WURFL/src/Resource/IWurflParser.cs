using System.Collections.Generic;
using WURFL.Devices;
using WURFL.Resource.WURFLResources;

namespace WURFL.Resource
{
    internal interface IWurflParser
    {
        /// <summary>
        /// The devices of the main resource by id, with the patches applied in their order.
        /// </summary>
        IDictionary<string, ModelDevice> Parse(IWurflResource mainResource, IWurflResource[] patchResources);
    }
}
