namespace ActionService
{
    // The Ultralight module imports these under aliases and reads no member of them.
    public static class UltralightConsts { }
    public static class UltralightCConsts { }
    public static class MifareConsts { }
    public static class DesfireConsts { }
}
