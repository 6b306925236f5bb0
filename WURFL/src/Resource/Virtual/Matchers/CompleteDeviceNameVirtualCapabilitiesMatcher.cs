/*
 * Joins brand_name, then " " and model_name, then " (" marketing_name ")", leaving out any empty
 * part: brand "Acme", model "X1" and an empty marketing name give "Acme X1".
 */
using System.Text;
using WURFL;
using WURFL.Resource;

namespace Wurfl.Resource.Virtual.Matchers
{
    /// <summary>
    /// Looks up the Complete Device Name of a Device
    /// </summary>
    internal class CompleteDeviceNameVirtualCapabilitiesMatcher : IVirtualMatcher
    {
        internal CompleteDeviceNameVirtualCapabilitiesMatcher()
        {
        }

        public string Compute(IDevice device)
        {
            var completeDeviceName = new StringBuilder(device.GetCapability("brand_name"));
            var modelName = device.GetCapability("model_name");
            if (modelName.Length > 0)
            {
                completeDeviceName.Append(" ").Append(modelName);
            }
            // The modelName variable is reused here to hold marketing_name. An empty brand with a
            // model "X1" gives " X1", with a leading space.
            modelName = device.GetCapability("marketing_name");
            if (modelName.Length > 0)
            {
                completeDeviceName.Append(" (").Append(modelName).Append(")");
            }

            return completeDeviceName.ToString();
        }
    }
}
