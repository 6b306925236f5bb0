/*
 * Login page code-behind that carries the caller's return address over to the registration link.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace Demos.WebForms.Account
{
    public partial class Login : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Encoding keeps any ? or & in the return address inside the one parameter; with no
            // ReturnUrl the link ends at "ReturnUrl=".
            RegisterHyperLink.NavigateUrl = "Register.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.QueryString["ReturnUrl"]);
        }
    }
}
