using System.IO;
using System.Web;
using WURFL;
using WURFL.Config;

namespace Torrato.Wurfl.Creator
{
    /// <summary>
    /// Create a WURFL manager for use with an ASP.NET HttpContext
    /// </summary>
    public class HttpContextWurflCreator : BaseWurflCreator
    {
        /// <summary>
        /// Path to the WURFL data file.
        /// </summary>
        public const string WurflDataFilePath = "~/App_Data/wurfl-latest.zip";

        /// <summary>
        /// Path to the WURFL patch file.
        /// </summary>
        public const string WurflPatchFilePath = "~/App_Data/web_browsers_patch.xml";

        /// <summary>
        /// Gets the WURFL data file name.
        /// </summary>
        protected override string DataFile
        {
            get { return WurflDataFilePath; }
        }

        /// <summary>
        /// Gets the WURFL patch file name.
        /// </summary>
        protected override string PatchFile
        {
            get { return WurflPatchFilePath; }
        }

        /// <summary>
        /// Creates the WURFL manager.
        /// </summary>
        /// <returns>A new WURFL manager.</returns>
        public override WURFL.IWURFLManager CreateManager()
        {
            // WURFL resource files
            string wurflFile = HttpContext.Current.Server.MapPath(WurflDataFilePath);
            // Both paths resolve through the current request, so a manager can only be built while
            // a request is being handled.
            string wurflPatch = HttpContext.Current.Server.MapPath(WurflPatchFilePath);


            InMemoryConfigurer configurer = new InMemoryConfigurer()
                                                .MainFile(wurflFile)
                                                .PatchFile(wurflPatch);

            // Building loads and parses the data files, which costs enough that the result is
            // meant to be stored and reused.
            IWURFLManager wurflManager = WURFLManagerBuilder.Build(configurer);
            return wurflManager;
        }

    }
}
