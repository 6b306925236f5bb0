/*
 * Tells the device library whether to treat the current request as mobile, using a session flag
 * that the home page's button sets.
 */
using System.Web;
using Torrato.Web.Controls;
using Torrato.Wurfl.Simulation;
namespace Demos.WebForms.Classes
{
    public class MobileSimulator : IWurflSimulator
    {
        public const string Key = "_MobileSimulator_IsMobileRequest";

        public bool IsMobileDeviceRequest()
        {
            object value = HttpContext.Current.Session[Key];

            // A session without the key reads as null, which counts as not mobile.
            return value != null && (bool) value;
        }
    }
}
