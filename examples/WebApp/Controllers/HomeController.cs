using System.Web.Mvc;

namespace WebApp.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Renders the default view; this action does no device lookup.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }
    }
}
