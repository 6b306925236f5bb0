using System.IO;

namespace WURFL.Resource.WURFLResources
{
    internal interface IWurflResource
    {
        /// <summary>
        /// The XML text of the resource; the caller closes it.
        /// </summary>
        Stream GetStream();
    }
}
