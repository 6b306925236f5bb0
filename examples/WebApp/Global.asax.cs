using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Torrato.Wurfl;
using Torrato.Wurfl.Creator;
using Torrato.Wurfl.Storage;
using WURFL.AspNet;

namespace WebApp
{
    public class Global : HttpApplication
    {
        void Application_Start(object sender, EventArgs e)
        {
            // The manager that GetCaps() reads, built from these two files.
            WurflLoader.Initialize("~/App_Data/wurfl-latest.zip", "~/App_Data/web_browsers_patch.xml");
            // The manager that the MVC helpers ask.
            WurflDeviceManager.Creator = new HttpContextWurflCreator();
            WurflDeviceManager.Store = new HttpContextWurflStore();

            RouteTable.Routes.MapRoute("Default", "{controller}/{action}", new { controller = "Home", action = "Index" });
        }
    }
}
