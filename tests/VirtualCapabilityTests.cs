using Xunit;
using WURFL.Devices;

namespace Tests
{
    public class VirtualCapabilityTests : IClassFixture<DemoData>
    {
        private readonly DemoData _data;

        public VirtualCapabilityTests(DemoData data)
        {
            _data = data;
        }

        [Theory]
        [InlineData(Agents.IPhone, "true", "true", "Smartphone", "iOS", "9.3", "Mobile Safari", "9.0", "Apple iPhone")]
        [InlineData(Agents.AndroidPhone, "true", "true", "Smartphone", "Android", "6.0", "Chrome Mobile", "50", "Samsung SM-G930F (Galaxy S7)")]
        [InlineData(Agents.AndroidTablet, "false", "true", "Tablet", "Android", "5.1", "Chrome Mobile", "50", "Samsung SM-T280 (Galaxy Tab A 7.0)")]
        [InlineData(Agents.Chrome, "false", "false", "Desktop", "Windows", "10.0", "Chrome", "50.0.2661.102", "Google Chrome (Chrome 50)")]
        [InlineData(Agents.Safari, "false", "false", "Desktop", "Mac OS X", "10.11.4", "Safari", "9.1", "Apple Safari")]
        [InlineData(Agents.GoogleBot, "false", "false", "Robot", null, "", null, "", "Google Bot")]
        [InlineData("BlackBerry9700/5.0.0.351 Profile/MIDP-2.1 Configuration/CLDC-1.1 VendorID/123 Opera Mini/4.2.14912/870", "false", "true", "Feature Phone", "BlackBerry", "5.0", "Opera Mini", "4.2", "")]
        [InlineData("SAMSUNG-SGH-E250/1.0 Profile/MIDP-2.0 Configuration/CLDC-1.1 UP.Browser/6.2.3.3.c.1.101 (GUI) MMP/2.0", "false", "false", "Other Non-Mobile", null, "", "Openwave Browser", "6.2", "")]
        [InlineData(Agents.SmartTv, "false", "false", "Smart-TV", "Linux", "", "Safari", "5.0", "LG NetCast TV")]
        public void DeviceAnswersItsVirtualCapabilities(string userAgent, string smartphone, string mobile, string formFactor,
            string os, string osVersion, string browser, string browserVersion, string completeName)
        {
            var device = (Device)_data.Device(userAgent);
            var values = device.GetVirtualCapabilities();
            Assert.Equal(smartphone, values["is_smartphone"]);
            Assert.Equal(smartphone, device.GetCapability("is_smartphone"));
            Assert.Equal(mobile, values["is_mobile"]);
            Assert.Equal(formFactor, values["form_factor"]);
            Assert.Equal(os, values["advertised_device_os"]);
            Assert.Equal(osVersion, values["advertised_device_os_version"]);
            Assert.Equal(browser, values["advertised_browser"]);
            Assert.Equal(browserVersion, values["advertised_browser_version"]);
            Assert.Equal(completeName, values["complete_device_name"]);
            Assert.Equal(values.Count, WURFL.Resource.VirtualCapabilities.AllNames.Count);
        }

        [Fact]
        public void ControlCapabilityForcesItsValue()
        {
            // The bot inherits ux_full_desktop=true, and its controlcap_is_full_desktop forces false.
            Assert.Equal("true", _data.Device(Agents.Chrome).GetVirtualCapability("is_full_desktop"));
            Assert.Equal("true", _data.Device(Agents.GoogleBot).GetCapability("ux_full_desktop"));
            Assert.Equal("false", _data.Device(Agents.GoogleBot).GetVirtualCapability("is_full_desktop"));
            Assert.Equal("true", _data.Device(Agents.GoogleBot).GetVirtualCapability("is_robot"));
        }
    }
}
