using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using Torrato.Web.Controls;
using Torrato.Wurfl;
using Torrato.Wurfl.Creator;
using Torrato.Wurfl.Simulation;
using Torrato.Wurfl.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TorratoTests
    {
        private class FixedSimulator : IWurflSimulator
        {
            public bool Mobile;
            public bool IsMobileDeviceRequest() { return Mobile; }
        }

        public TorratoTests()
        {
            // As the demo's Global.asax wires it.
            WurflDeviceManager.Creator = new HttpContextWurflCreator();
            WurflDeviceManager.Store = new HttpContextWurflStore();
            WurflDeviceManager.Simulator = null;
        }

        private static void Serve(string userAgent)
        {
            HttpContext.Current = Web.Context(userAgent);
        }

        [Fact]
        public void ManagerIsBuiltOnceThenTakenFromTheStore()
        {
            Serve(Agents.IPhone);
            HttpRuntime.Cache.Remove("__WURFLManager");
            var first = WurflDeviceManager.GetManager();
            Assert.Same(first, WurflDeviceManager.Store.GetManager());
            Assert.Same(first, WurflDeviceManager.GetManager());
            Assert.Equal("apple_iphone_ver9_3", HttpContext.Current.GetDevice().Id);
        }

        [Theory]
        [InlineData(Agents.IPhone, true)]
        [InlineData(Agents.AndroidTablet, true)]
        [InlineData(Agents.Chrome, false)]
        public void RequestIsMobileForTabletsAndMobileBrowsers(string userAgent, bool mobile)
        {
            Serve(userAgent);
            Assert.Equal(mobile, HttpContext.Current.Request.IsMobileDeviceRequest());
        }

        [Fact]
        public void SimulatorDecidesWhenSet()
        {
            Serve(Agents.Chrome);
            WurflDeviceManager.Simulator = new FixedSimulator { Mobile = true };
            Assert.True(HttpContext.Current.Request.IsMobileDeviceRequest());
            Serve(Agents.IPhone);
            WurflDeviceManager.Simulator = new FixedSimulator { Mobile = false };
            Assert.False(HttpContext.Current.Request.IsMobileDeviceRequest());
        }

        [Theory]
        [InlineData(Agents.IPhone, "mobile")]
        [InlineData(Agents.Chrome, "desktop")]
        public void PanelsRenderOnlyOnTheirSide(string userAgent, string shown)
        {
            var output = new StringWriter();
            HttpContext.Current = new HttpContext(new TestWorkerRequest(new Dictionary<string, string> { { "User-Agent", userAgent } }, output));
            var page = new Page();
            var mobile = new MobilePanel();
            mobile.Controls.Add(new LiteralControl("mobile content"));
            var desktop = new DesktopPanel();
            desktop.Controls.Add(new LiteralControl("desktop content"));
            page.Controls.Add(mobile);
            page.Controls.Add(desktop);

            page.ProcessRequest(HttpContext.Current);
            HttpContext.Current.Response.Flush();
            Assert.Contains(shown + " content", output.ToString());
            Assert.DoesNotContain((shown == "mobile" ? "desktop" : "mobile") + " content", output.ToString());
        }
    }
}
