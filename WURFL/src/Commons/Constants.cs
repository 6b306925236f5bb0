/*
 * Holds shared read-only strings that other code reads by name; Delimiter is the value
 * WindowsPhoneNormalizer puts between the prefix it builds and the untouched user agent, so that
 * boundary can be found again later.
 */
namespace WURFL.Commons
{
	public static class Constants
	
	{
		public static readonly string ApiVersion = "1.6.4.1";

		public static readonly string Generic = "generic";

		public static readonly string GenericMobile = "generic_mobile";

		public static readonly string GenericXhtml = "generic_xhtml";

		public static readonly string GenericWebBrowser = "generic_web_browser";

		public static readonly string GenericSmartTvBrowser = "generic_smarttv_browser";

		public static readonly string GenericWebCrawler = "generic_web_crawler";

        /// <summary>
        /// Separator used through WURFL Processing. Should be unparsable for everything else
        /// </summary>
        public static readonly string Delimiter = "---";
    }


}
