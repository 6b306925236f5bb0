/*
 * Counterpart panel whose markup appears only when the page's mobile check returns true.
 */
using System.Web.UI;

namespace Torrato.Web.Controls
{
    public class MobilePanel : System.Web.UI.WebControls.Panel
    {
        protected override void Render(HtmlTextWriter writer)
        {
            if (Page.IsMobileDeviceRequest())
            {
                base.Render(writer);
            }
            else
            {
                // Non-mobile requests receive no output for this panel or its children.
                writer.Write("");
            }
        }
    }
}
