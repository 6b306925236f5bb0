/*
 * Panel whose markup appears only when the page's mobile check returns false.
 */
using System.Web.UI;

namespace Torrato.Web.Controls
{
    public class DesktopPanel : System.Web.UI.WebControls.Panel
    {
        protected override void Render(HtmlTextWriter writer)
        {
            if (Page.IsMobileDeviceRequest())
            {
                // Emits nothing, so neither the panel's wrapper nor its children reach mobile
                // clients.
                writer.Write("");
            }
            else
            {
                base.Render(writer);
            }
        }
    }
}
