/*
 * Extension methods that render view content only when the request's mobile check matches:
 * DesktopView renders when it is false, MobileView when it is true. The Action forms invoke the
 * delegate and write its converted result to the view's writer. The Func forms return the
 * delegate's markup, or an empty MvcHtmlString, for inline use.
 */
using System.Web.Mvc;
using System.Web.UI;

namespace System.Web.Mvc {
        public static class MobileViewHelperExtensions {
            public static void DesktopView(this HtmlHelper html, Action<HtmlHelper> lambda) {
                if(!html.ViewContext.HttpContext.Request.IsMobileDeviceRequest()) {
                    // DynamicInvoke calls the delegate late-bound with the helper as its only
                    // argument, and Convert.ToString turns the returned object into text.
                    string captureOutput = Convert.ToString(lambda.DynamicInvoke(html));

                    using (var writer = new HtmlTextWriter(html.ViewContext.Writer))
                    {
                        writer.Write(captureOutput);
                    }
                }
            }

            public static IHtmlString DesktopView(this HtmlHelper html, Func<HtmlHelper, IHtmlString> lambda) {
                 if(!html.ViewContext.HttpContext.Request.IsMobileDeviceRequest()) {
                    return lambda(html);
                } else {
                   // Returning an empty MvcHtmlString keeps the view's output expression valid
                   // when nothing should render.
                   return new MvcHtmlString(string.Empty);
                }
            }

        public static void MobileView(this HtmlHelper html, Action<HtmlHelper> lambda)
        {
            if (html.ViewContext.HttpContext.Request.IsMobileDeviceRequest())
            {
                string captureOutput = Convert.ToString(lambda.DynamicInvoke(html));

                using (var writer = new HtmlTextWriter(html.ViewContext.Writer))
                {
                    writer.Write(captureOutput);
                }
            }
        }

        public static IHtmlString MobileView(this HtmlHelper html, Func<HtmlHelper, IHtmlString> lambda)
        {
            if (html.ViewContext.HttpContext.Request.IsMobileDeviceRequest())
            {
                return lambda(html);
            }
            else
            {
                return new MvcHtmlString(string.Empty);
            }
        }
    }

}
