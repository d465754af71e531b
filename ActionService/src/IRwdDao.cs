/*
 * Declares the reader operations, each taking an RwdData request and returning an RwdData result.
 * Two separate capability checks come first: one for general commands and one for the PCSC calls.
 */
using System.Runtime.CompilerServices;

namespace ActionService
{
    public interface IRwdDao
    {
        bool CanExecuteCommands();
        bool CanExecutePCSCCommands();
        RwdData RFReset(RwdData sendData);
        RwdData RFFieldOff(RwdData sendData);
        RwdData RFFieldOn(RwdData sendData);
        RwdData ReadRegister(RwdData sendData);
        RwdData WriteRegister(RwdData sendData);
        RwdData LoadRegister(RwdData sendData);
        RwdData StoreRegister(RwdData sendData);
        RwdData WriteKeyToReader(RwdData sendData);
        RwdData PCSCExchange(RwdData sendData);
        RwdData PCSCSetConfiguration(RwdData sendData);
    }
}
