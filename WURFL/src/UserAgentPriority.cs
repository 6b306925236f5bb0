namespace WURFL
{
    /// <summary>
    /// Which user agent a request is matched on: the browser's own, or the device's stock agent
    /// that a side-loaded browser sends in its headers.
    /// </summary>
    public enum UserAgentPriority
    {
        OverrideSideloadedBrowserUserAgent,
        OverrideMobileUserAgent
    }
}
