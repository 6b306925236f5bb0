/*
 * Home page that shows the detected device's user agent and capabilities, with a button that turns
 * on simulated mobile mode for this session.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Demos.WebForms.Classes;
using WURFL;
namespace Demos.WebForms
{
    public partial class _Default : System.Web.UI.Page
    {
        public void Simulate_Click (object sender, EventArgs e)
        {
            // Add replaces any earlier value under the key, so repeated clicks leave one true
            // flag.
            Session.Add (MobileSimulator.Key, true);
        }

        protected void Page_PreRender (object sender, EventArgs e)
        {
            IDevice device = HttpContext.Current.GetDevice();
            IDictionary<string, string> capabilities = device.GetCapabilities();

            // The user agent comes from the client, so it is encoded before display.
            UserAgentLabel.Text = HttpUtility.HtmlEncode(device.UserAgent);

            // A postback brings the last list back from view state; it is written anew.
            CapabilitiesLabel.Text = string.Empty;
            // Each pair becomes one encoded div, e.g. key k and value v give "<div>k = v</div>".
            foreach (KeyValuePair<string, string> keyValue in capabilities)
                CapabilitiesLabel.Text += "<div>" + HttpUtility.HtmlEncode(keyValue.Key) + " = " + HttpUtility.HtmlEncode(keyValue.Value) + "</div>";
        }
    }
}
