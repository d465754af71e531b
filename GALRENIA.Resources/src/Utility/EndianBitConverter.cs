namespace GALRENIA.Resources.Utility
{
    /// <summary>
    /// Byte-order conversions. The callers only name this class (019 Provider's using alias);
    /// no member is called.
    /// </summary>
    public static class EndianBitConverter
    {
    }
}
