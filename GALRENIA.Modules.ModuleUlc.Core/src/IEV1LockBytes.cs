namespace GALRENIA.Modules.ModuleUlc.Core
{
    /// <summary>
    /// The EV1 lock bytes dialog, shown by the Ultralight EV1 and NANO pages.
    /// </summary>
    public interface IEV1LockBytes
    {
        void ShowEV1LockBytes();
    }
}
