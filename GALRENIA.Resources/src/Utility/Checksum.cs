namespace GALRENIA.Resources.Utility
{
    /// <summary>
    /// Checksum helpers. The callers only name this class (019 Provider's using alias); no
    /// member is called.
    /// </summary>
    public static class Checksum
    {
    }
}
