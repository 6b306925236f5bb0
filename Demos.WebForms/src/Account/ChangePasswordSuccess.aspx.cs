/*
 * Code-behind for the page shown after a password change; no code runs at load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace Demos.WebForms.Account
{
    public partial class ChangePasswordSuccess : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
