namespace WURFL.AspNet
{
    /// <summary>
    /// One capability of a device: its name and value.
    /// </summary>
    public class WurflCapability
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
