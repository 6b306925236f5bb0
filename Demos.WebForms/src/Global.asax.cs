using Demos.WebForms.Classes;
using Torrato.Wurfl;
using Torrato.Wurfl.Creator;
using Torrato.Wurfl.Storage;
using System;
using System.Web;
using System.Web.SessionState;
namespace Demos.WebForms
{
    public class Global : HttpApplication
    {
        /// <summary>
        /// Runs once before any request, so all three parts are set before a page asks for a
        /// device.
        /// </summary>
        void Application_Start(object sender, EventArgs e)
        {
            WurflDeviceManager.Creator = new HttpContextWurflCreator();
            WurflDeviceManager.Store = new HttpContextWurflStore();
            // The simulator reads a session flag, so it needs a request that has a session.
            WurflDeviceManager.Simulator = new MobileSimulator();
        }

        void Application_End(object sender, EventArgs e)
        {
            //  Código de ejecución al cerrarse la aplicación

        }

        void Application_Error(object sender, EventArgs e)
        {
            // Código de ejecución al producirse un error no controlado

        }

        void Session_Start(object sender, EventArgs e)
        {
            // Código de ejecución al iniciarse una nueva sesión

        }

        void Session_End(object sender, EventArgs e)
        {
            // Código de ejecución al finalizar una sesión.
            // Nota: El evento Session_End se desencadena sólo con el modo sessionstate
            // se establece como InProc en el archivo Web.config. Si el modo de sesión se establece como StateServer
            // o SQLServer, el evento no se genera.

        }

    }
}
