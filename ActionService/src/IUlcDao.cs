/*
 * Declares the card operations named Ultralight, UltralightC, UltralightNANO and NTAG. Each takes
 * an UlcData request and returns an UlcData result, and CanExecuteCommands is the one member that
 * exchanges no UlcData. Reads, writes, compatibility writes, counters, version, signature and
 * tearing checks are each separate methods. The NANO-prefixed set repeats several of them as
 * distinct calls.
 */
namespace ActionService
{
    public interface IUlcDao
    {
        bool CanExecuteCommands();
        UlcData Authenticate(UlcData sendData);
        UlcData UltralightCRead(UlcData sendData);
        UlcData UltralightCWrite(UlcData sendData);
        UlcData UltralightCWriteComp(UlcData sendData);
        UlcData UltralightRead(UlcData sendData);
        UlcData UltralightWrite(UlcData sendData);
        UlcData UltralightWriteComp(UlcData sendData);
        UlcData UltralightPasswdAuth(UlcData sendData);
        UlcData UltralightIncrementCntr(UlcData sendData);
        UlcData UltralightReadCntr(UlcData sendData);
        /// <summary>
        /// The only member without the Ultralight prefix. It is a separate call from
        /// UltralightReadCntr above, with the same signature.
        /// </summary>
        UlcData NTAGReadCntr(UlcData sendData);
        UlcData UltralightCheckTearingEvent(UlcData sendData);
        UlcData UltralightGetVersion(UlcData sendData);
        UlcData UltralightFastRead(UlcData sendData);
        UlcData UltralightReadSignature(UlcData sendData);
        UlcData UltralightVerifySignature(UlcData sendData);
        /// <summary>
        /// The NANO methods mirror Read, Write, WriteComp, GetVersion and ReadSignature, and add
        /// signature write, signature lock and virtual card select, each as its own call.
        /// </summary>
        UlcData UltralightNANORead(UlcData sendData);
        UlcData UltralightNANOWrite(UlcData sendData);
        UlcData UltralightNANOWriteComp(UlcData sendData);
        UlcData UltralightNANOGetVersion(UlcData sendData);
        UlcData UltralightNANOReadSignature(UlcData sendData);
        UlcData UltralightNANOWriteSignature(UlcData sendData);
        UlcData UltralightNANOLockSignature(UlcData sendData);
        UlcData UltralightNANOVirtualCardSelect(UlcData sendData);
    }
}
