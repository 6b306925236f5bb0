using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Torrato.Wurfl;
using Torrato.Wurfl.Creator;
using Torrato.Wurfl.Storage;
using WURFL;
using WURFL.Aspnet.Extensions.Config;
using WURFL.AspNet;
using WURFL.AspNet.Cache;
using Xunit;

namespace Tests
{
    public class AspNetTests
    {
        /// <summary>
        /// Keeps the manager in a public field so a test can clear it and force WurflLoader to
        /// rebuild.
        /// </summary>
        private class MemoryCacheService : IWURFLCacheService
        {
            public IWURFLManager Manager;
            public IWURFLManager GetManager() { return Manager; }
            public void SetManager(IWURFLManager wurflManager) { Manager = wurflManager; }
        }

        [Fact]
        public void ApplicationConfigurerReadsTheWurflSection()
        {
            HttpContext.Current = Web.Context(Agents.Chrome);
            var configuration = new ApplicationConfigurer().Build();
            Assert.Equal(Web.Data("wurfl-latest.zip"), configuration.MainFile);
            // Patch files are expected in the order they are listed.
            Assert.Equal(new[] { Web.Data("web_browsers_patch.xml"), Web.Data("wurfl.xml") }, configuration.PatchFiles);
            Assert.Equal(MatchMode.Accuracy, configuration.MatchMode);
            Assert.Equal(UserAgentPriority.OverrideMobileUserAgent, configuration.UserAgentPriority);
            Assert.True(configuration.UseCache);
            Assert.Equal(100, configuration.CacheSizeUA);
            Assert.Equal(50, configuration.CacheSizeDevice);
            // The leading space in " display" is expected exactly as read, not trimmed.
            Assert.Equal(new[] { "product_info", " display" }, configuration.FilteredGroups);
            Assert.Equal(new[] { "mobile_browser", "brand_name" }, configuration.FilteredCapabilities);
        }

        [Fact]
        public void LoaderBuildsOnceAndRebuildsWhenTheCacheLostTheManager()
        {
            HttpContext.Current = Web.Context(Agents.Chrome);
            var cache = new MemoryCacheService();
            WurflLoader.Initialize("~/App_Data/wurfl-latest.zip", "~/App_Data/web_browsers_patch.xml", cache);
            var built = cache.Manager;
            Assert.Same(built, WurflLoader.GetManager());

            // Simulates the cache losing the manager; GetManager must then build a new one.
            cache.Manager = null;
            var rebuilt = WurflLoader.GetManager();
            Assert.NotSame(built, rebuilt);
            // Built from the given files, not from the section, whose second patch undoes the first.
            Assert.Equal("1920", rebuilt.GetDeviceForRequest(HttpContext.Current.Request).GetCapability("resolution_width"));
        }

        [Fact]
        public void GetCapsListsEveryCapability()
        {
            var device = new DemoData().Device(Agents.IPhone);
            var caps = device.GetCaps();
            // GetCaps must hold one entry per capability.
            Assert.Equal(device.GetCapabilities().Count, caps.Count);
            Assert.Contains(caps, c => c.Name == "brand_name" && c.Value == "Apple");
        }

        [Theory]
        [InlineData(Agents.IPhone, true)]
        [InlineData(Agents.Chrome, false)]
        public void MvcHelpersShowOnlyTheirSide(string userAgent, bool mobile)
        {
            // These static settings are shared across tests, so each run sets them again.
            WurflDeviceManager.Creator = new HttpContextWurflCreator();
            WurflDeviceManager.Store = new HttpContextWurflStore();
            WurflDeviceManager.Simulator = null;
            HttpContext.Current = Web.Context(userAgent);
            var writer = new StringWriter();
            var page = new ViewPage();
            page.ViewContext = new ViewContext { HttpContext = new HttpContextWrapper(HttpContext.Current), Writer = writer };
            var html = new HtmlHelper(page.ViewContext, page);

            // The action overloads write to the view's writer, while the function overloads return
            // text, which is empty on the other side.
            html.MobileView(h => h.ViewContext.Writer.Write("[mobile action]"));
            html.DesktopView(h => h.ViewContext.Writer.Write("[desktop action]"));
            var mobileText = html.MobileView(h => MvcHtmlString.Create("[mobile function]")).ToHtmlString();
            var desktopText = html.DesktopView(h => MvcHtmlString.Create("[desktop function]")).ToHtmlString();

            Assert.Equal(mobile, page.IsMobileDeviceRequest());
            Assert.Equal(mobile ? "[mobile action]" : "[desktop action]", writer.ToString());
            Assert.Equal(mobile ? "[mobile function]" : "", mobileText);
            Assert.Equal(mobile ? "" : "[desktop function]", desktopText);
        }
    }
}
