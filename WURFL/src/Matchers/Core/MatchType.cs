namespace WURFL.Matchers.Core
{
    /// <summary>
    /// The stage that found the device; None when no matcher answered.
    /// </summary>
    internal enum MatchType
    {
        None,
        Exact,
        Conclusive,
        Recovery,
        CatchAll
    }
}
