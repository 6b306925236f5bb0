namespace WURFL
{
    /// <summary>
    /// Performance takes the prefix searches; Accuracy lets the catch-all Mozilla matcher use the
    /// edit distance instead.
    /// </summary>
    public enum MatchMode
    {
        Performance,
        Accuracy
    }
}
