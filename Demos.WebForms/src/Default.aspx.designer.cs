namespace Demos.WebForms
{
    public partial class _Default
    {
        protected global::Torrato.Web.Controls.MobilePanel mp;

        protected global::Torrato.Web.Controls.DesktopPanel dp;

        protected global::System.Web.UI.WebControls.Label UserAgentLabel;

        protected global::System.Web.UI.WebControls.Label CapabilitiesLabel;

        protected global::System.Web.UI.WebControls.Button Simulate;
    }
}
