/*
 * Registers a user through the CreateUserWizard, signs the new user in, then redirects. Page_Load
 * stores a same-site ReturnUrl in the wizard, and RegisterUser_CreatedUser reads it back from
 * there.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
namespace Demos.WebForms.Account
{
    public partial class Register : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string returnUrl = Request.QueryString["ReturnUrl"];
            // Only a path on this site is kept: "//host" and "/\host" lead a browser to another site.
            if (returnUrl != null && returnUrl.StartsWith("/") && !returnUrl.StartsWith("//") && !returnUrl.StartsWith("/\\"))
            {
                // For example "/Account/Manage.aspx" is kept here.
                RegisterUser.ContinueDestinationPageUrl = returnUrl;
            }
        }

        protected void RegisterUser_CreatedUser(object sender, EventArgs e)
        {
            // A non-persistent cookie ends the sign-in when the browser closes.
            FormsAuthentication.SetAuthCookie(RegisterUser.UserName, createPersistentCookie: false);

            string continueUrl = RegisterUser.ContinueDestinationPageUrl;
            // When Page_Load kept no return path, the user goes to the application root.
            if (String.IsNullOrEmpty(continueUrl))
            {
                continueUrl = "~/";
            }
            Response.Redirect(continueUrl);
        }
    }
}
