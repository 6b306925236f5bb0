using System.Collections.Generic;
using System.Xml.Linq;
using WURFL.Devices;
using WURFL.Resource.WURFLResources;

namespace WURFL.Resource
{
    /// <summary>
    /// Reads &lt;wurfl&gt;&lt;devices&gt;&lt;device id user_agent fall_back [actual_device_root]&gt;
    /// &lt;group id&gt;&lt;capability name value/&gt;; a patch (&lt;wurfl_patch&gt;) holds the same device
    /// elements. A patched id gets the attributes and capabilities it names overridden, a new id
    /// is added.
    /// </summary>
    internal class XmlWurflParser : IWurflParser
    {
        public IDictionary<string, ModelDevice> Parse(IWurflResource mainResource, IWurflResource[] patchResources)
        {
            var devices = new Dictionary<string, ModelDevice>();
            // The main file is read first, then each patch in array order, so a later patch
            // overrides an earlier one.
            Read(mainResource, devices);
            foreach (var patch in patchResources)
            {
                Read(patch, devices);
            }
            return devices;
        }

        private static void Read(IWurflResource resource, IDictionary<string, ModelDevice> devices)
        {
            XDocument document;
            using (var stream = resource.GetStream())
            {
                document = XDocument.Load(stream);
            }

            // The root's name is not checked, so main and patch files are read the same way.
            foreach (var element in document.Root.Element("devices").Elements("device"))
            {
                var id = (string)element.Attribute("id");
                var userAgent = (string)element.Attribute("user_agent");
                var fallBack = (string)element.Attribute("fall_back");
                var actualDeviceRoot = (string)element.Attribute("actual_device_root");

                ModelDevice device;
                // A repeated id, whether in a patch or in the same file, updates the existing
                // device instead of replacing it; attributes it leaves out keep their values.
                if (devices.TryGetValue(id, out device))
                {
                    if (userAgent != null) device.UserAgent = userAgent;
                    if (fallBack != null) device.FallBackId = fallBack;
                    // Any value other than "true" gives false.
                    if (actualDeviceRoot != null) device.ActualDeviceRoot = actualDeviceRoot == "true";
                }
                else
                {
                    // A device with no user_agent gets an empty one, and WURFLManagerBuilder then
                    // leaves it out of every bucket.
                    device = new ModelDevice(id, userAgent ?? string.Empty, fallBack, actualDeviceRoot == "true");
                    devices[id] = device;
                }

                foreach (var group in element.Elements("group"))
                {
                    var groupId = (string)group.Attribute("id");
                    IDictionary<string, string> capabilities;
                    // Groups merge as well: a patch adds or overrides single capabilities and
                    // never drops ones it does not name.
                    if (!device.Groups.TryGetValue(groupId, out capabilities))
                    {
                        capabilities = new Dictionary<string, string>();
                        device.Groups[groupId] = capabilities;
                    }
                    foreach (var capability in group.Elements("capability"))
                    {
                        capabilities[(string)capability.Attribute("name")] = (string)capability.Attribute("value");
                    }
                }
            }
        }
    }
}
