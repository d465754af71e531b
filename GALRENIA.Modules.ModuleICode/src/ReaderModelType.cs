namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The mode the Provider writes in a History line: the page's product name, or UNKNOWN.
    /// </summary>
    public enum ReaderModelType
    {
        ICODE,
        UNKNOWN
    }
}
