/*
 * Code-behind for the master page that frames the site's pages; no code runs at load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace Demos.WebForms
{
    public partial class SiteMaster : MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
