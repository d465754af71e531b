/*
 * Exposes a native library's device-control functions as instance methods. Each method forwards to
 * one entry point with m_pDataParams first and returns its 16-bit result cast to Status_t. The
 * functions cover a potentiometer position, timeouts, stored patterns and sequences, trigger
 * selection, reset variants, measurement modes, receiver gain, and configuration, version and
 * response queries. A derived class must first put a pinned GCHandle in m_pDataParamsInt, because
 * m_pDataParams reads its address. Getters read into a zero-initialized local and then copy it
 * out. Buffer arguments are passed as ref byte, so the native side receives the address of caller
 * storage.
 */
using BraviNor.dlRdFpga;
using System;
using System.Runtime.InteropServices;

namespace BraviNor.dlRdFpga
{
    public abstract class Generic
    {
        /// <summary>
        /// Starts unallocated. A derived class must assign a pinned GCHandle before any call,
        /// because AddrOfPinnedObject throws InvalidOperationException on an unallocated or
        /// unpinned handle.
        /// </summary>
        protected GCHandle m_pDataParamsInt = new GCHandle();

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SetPotiPos(IntPtr pDataParams, UInt16 wPos);
        public Status_t SetPotiPos(UInt16 wPos)
        {
            // The position is passed through with no managed range check, so any limits on wPos
            // are applied by the native function alone.
            return (Status_t)phdlRdFpga_SetPotiPos(m_pDataParams, wPos);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SetDefaultPotiPos(IntPtr pDataParams, UInt16 wPos);
        public Status_t SetDefaultPotiPos(UInt16 wPos)
        {
            // Passed through unchanged like SetPotiPos, with no managed range check.
            return (Status_t)phdlRdFpga_SetDefaultPotiPos(m_pDataParams, wPos);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetPotiPos(IntPtr pDataParams, ref UInt16 pwPos);
        /// <summary>
        /// An out parameter cannot be passed by ref until it is assigned, so the native function
        /// writes into a local that starts at 0. The caller gets 0 if nothing is written, and gets
        /// the value even when the status reports failure.
        /// </summary>
        public Status_t GetPotiPos(out UInt16 pwPos)
        {
            Status_t nStatus;
            UInt16 pwPosAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetPotiPos(m_pDataParams, ref pwPosAux);
            pwPos = pwPosAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_IncPotiPos(IntPtr pDataParams);
        /// <summary>
        /// Takes no argument: the change is relative to the position held by the native library,
        /// which GetPotiPos can then read.
        /// </summary>
        public Status_t IncPotiPos()
        {
            return (Status_t)phdlRdFpga_IncPotiPos(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_DecPotiPos(IntPtr pDataParams);
        /// <summary>
        /// Same relative-step shape as IncPotiPos, with no argument and no managed bounds check.
        /// </summary>
        public Status_t DecPotiPos()
        {
            return (Status_t)phdlRdFpga_DecPotiPos(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SetTimeOutVal(IntPtr pDataParams, UInt32 dwTimeOutVal);
        public Status_t SetTimeOutVal(UInt32 dwTimeOutVal)
        {
            return (Status_t)phdlRdFpga_SetTimeOutVal(m_pDataParams, dwTimeOutVal);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetTimeOutVal(IntPtr pDataParams, ref UInt32 pdwTimeOutVal);
        /// <summary>
        /// Same local-then-out pattern as GetPotiPos, with a 32-bit value that defaults to 0.
        /// </summary>
        public Status_t GetTimeOutVal(out UInt32 pdwTimeOutVal)
        {
            Status_t nStatus;
            UInt32 pdwTimeOutValAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetTimeOutVal(m_pDataParams, ref pdwTimeOutValAux);
            pdwTimeOutVal = pdwTimeOutValAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_LoadJoinerIniFile(IntPtr pDataParams, ref byte pFilename);
        /// <summary>
        /// pFilename marshals as a pointer to one byte, so callers pass the first element of a byte
        /// array (ref name[0]) and the native function reads from that address; how many bytes it
        /// reads is decided natively.
        /// </summary>
        public Status_t LoadJoinerIniFile(ref byte pFilename)
        {
            return (Status_t)phdlRdFpga_LoadJoinerIniFile(m_pDataParams, ref pFilename);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_LoadPattern(IntPtr pDataParams, ref byte pFilename, byte bId);
        /// <summary>
        /// Same address-of-first-byte convention for pFilename as LoadJoinerIniFile; bId is
        /// forwarded unchanged.
        /// </summary>
        public Status_t LoadPattern(ref byte pFilename, byte bId)
        {
            return (Status_t)phdlRdFpga_LoadPattern(m_pDataParams, ref pFilename, bId);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_PlayPattern(IntPtr pDataParams, byte bId);
        /// <summary>
        /// The id byte is forwarded unchanged, with no check against ids given to LoadPattern.
        /// </summary>
        public Status_t PlayPattern(byte bId)
        {
            return (Status_t)phdlRdFpga_PlayPattern(m_pDataParams, bId);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_PlaySeqA(IntPtr pDataParams);
        public Status_t PlaySeqA()
        {
            return (Status_t)phdlRdFpga_PlaySeqA(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_PlaySeqB(IntPtr pDataParams);
        public Status_t PlaySeqB()
        {
            return (Status_t)phdlRdFpga_PlaySeqB(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_PlaySinus(IntPtr pDataParams);
        public Status_t PlaySinus()
        {
            return (Status_t)phdlRdFpga_PlaySinus(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SelectTrigger(IntPtr pDataParams, byte bTriggerSource);
        public Status_t SelectTrigger(byte bTriggerSource)
        {
            return (Status_t)phdlRdFpga_SelectTrigger(m_pDataParams, bTriggerSource);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_LabelReset(IntPtr pDataParams, UInt16 wRisingEdgeCnt, UInt32 dwSinus, UInt32 dwHfPause);
        /// <summary>
        /// The four LabelReset variants share one signature and differ only in the entry point they
        /// call. None of them checks the edge count or the two 32-bit values.
        /// </summary>
        public Status_t LabelReset(UInt16 wRisingEdgeCnt, UInt32 dwSinus, UInt32 dwHfPause)
        {
            return (Status_t)phdlRdFpga_LabelReset(m_pDataParams, wRisingEdgeCnt, dwSinus, dwHfPause);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_LabelResetCounterReset(IntPtr pDataParams, UInt16 wRisingEdgeCnt, UInt32 dwSinus, UInt32 dwHfPause);
        public Status_t LabelResetCounterReset(UInt16 wRisingEdgeCnt, UInt32 dwSinus, UInt32 dwHfPause)
        {
            return (Status_t)phdlRdFpga_LabelResetCounterReset(m_pDataParams, wRisingEdgeCnt, dwSinus, dwHfPause);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_LabelResetCounterResetSingleShot(IntPtr pDataParams, UInt16 wRisingEdgeCnt, UInt32 dwSinus, UInt32 dwHfPause);
        public Status_t LabelResetCounterResetSingleShot(UInt16 wRisingEdgeCnt, UInt32 dwSinus, UInt32 dwHfPause)
        {
            return (Status_t)phdlRdFpga_LabelResetCounterResetSingleShot(m_pDataParams, wRisingEdgeCnt, dwSinus, dwHfPause);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_LabelResetSingleShot(IntPtr pDataParams, UInt16 wRisingEdgeCnt, UInt32 dwSinus, UInt32 dwHfPause);
        public Status_t LabelResetSingleShot(UInt16 wRisingEdgeCnt, UInt32 dwSinus, UInt32 dwHfPause)
        {
            return (Status_t)phdlRdFpga_LabelResetSingleShot(m_pDataParams, wRisingEdgeCnt, dwSinus, dwHfPause);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_LabelResetWithCommand(IntPtr pDataParams, UInt32 dwSinus);
        /// <summary>
        /// Takes only the dwSinus value of the LabelReset family's arguments.
        /// </summary>
        public Status_t LabelResetWithCommand(UInt32 dwSinus)
        {
            return (Status_t)phdlRdFpga_LabelResetWithCommand(m_pDataParams, dwSinus);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_ActivateFDTMeasurement(IntPtr pDataParams);
        public Status_t ActivateFDTMeasurement()
        {
            return (Status_t)phdlRdFpga_ActivateFDTMeasurement(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetFDT(IntPtr pDataParams, ref UInt32 pdwFdt);
        /// <summary>
        /// Same zero-initialized local pattern: pdwFdt is 0 if the native side writes nothing, and
        /// it is set even on a failure status.
        /// </summary>
        public Status_t GetFDT(out UInt32 pdwFdt)
        {
            Status_t nStatus;
            UInt32 pdwFdtAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetFDT(m_pDataParams, ref pdwFdtAux);
            pdwFdt = pdwFdtAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_ActivateAntiTearingMode(IntPtr pDataParams, UInt32 dwSinus, UInt32 dwHfPause);
        public Status_t ActivateAntiTearingMode(UInt32 dwSinus, UInt32 dwHfPause)
        {
            return (Status_t)phdlRdFpga_ActivateAntiTearingMode(m_pDataParams, dwSinus, dwHfPause);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_ResFreqTest(IntPtr pDataParams, UInt32 dwHfPause, byte bRepeatFreqId);
        public Status_t ResFreqTest(UInt32 dwSinus, byte bRepeatFreqId)
        {
            return (Status_t)phdlRdFpga_ResFreqTest(m_pDataParams, dwSinus, bRepeatFreqId);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_ActivateFDTMeasurementPICCtoPCD(IntPtr pDataParams, UInt32 dwTime, byte bCheckResp, UInt16 wRxByteCnt, byte bRxBitCnt, ref byte pRxExpected);
        /// <summary>
        /// pRxExpected is passed as ref byte, so the native side gets the address of the caller's
        /// first expected byte. wRxByteCnt and bRxBitCnt are forwarded without being checked
        /// against that storage.
        /// </summary>
        public Status_t ActivateFDTMeasurementPICCtoPCD(UInt32 dwTime, byte bCheckResp, UInt16 wRxByteCnt, byte bRxBitCnt, ref byte pRxExpected)
        {
            return (Status_t)phdlRdFpga_ActivateFDTMeasurementPICCtoPCD(m_pDataParams, dwTime, bCheckResp, wRxByteCnt, bRxBitCnt, ref pRxExpected);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_ActivateLMAMeasurement(IntPtr pDataParams);
        public Status_t ActivateLMAMeasurement()
        {
            return (Status_t)phdlRdFpga_ActivateLMAMeasurement(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_ActivateSequencerMode(IntPtr pDataParams);
        public Status_t ActivateSequencerMode()
        {
            return (Status_t)phdlRdFpga_ActivateSequencerMode(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_DeactivateModes(IntPtr pDataParams);
        public Status_t DeactivateModes()
        {
            return (Status_t)phdlRdFpga_DeactivateModes(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SetJoinerRxGain(IntPtr pDataParams, byte bValue);
        /// <summary>
        /// The gain byte is forwarded unchanged; GetJoinerRxGain reads a byte through the same
        /// local-then-out pattern.
        /// </summary>
        public Status_t SetJoinerRxGain(byte bValue)
        {
            return (Status_t)phdlRdFpga_SetJoinerRxGain(m_pDataParams, bValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetJoinerRxGain(IntPtr pDataParams, ref byte bValue);
        /// <summary>
        /// bValue is 0 when the native side leaves the local untouched, whatever the returned
        /// status.
        /// </summary>
        public Status_t GetJoinerRxGain(out byte bValue)
        {
            Status_t nStatus;
            byte bValueAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetJoinerRxGain(m_pDataParams, ref bValueAux);
            bValue = bValueAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SetFDTPCDforActiveDS(IntPtr pDataParams, UInt32 dwValue);
        public Status_t SetFDTPCDforActiveDS(UInt32 dwValue)
        {
            return (Status_t)phdlRdFpga_SetFDTPCDforActiveDS(m_pDataParams, dwValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SetFDTPCDforDS(IntPtr pDataParams, UInt32 dwValue, byte bId);
        public Status_t SetFDTPCDforDS(UInt32 dwValue, byte bId)
        {
            return (Status_t)phdlRdFpga_SetFDTPCDforDS(m_pDataParams, dwValue, bId);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetConfig(IntPtr pDataParams, UInt16 wIdentifier, ref UInt16 pwValue);
        /// <summary>
        /// wIdentifier selects which value is read. The 16-bit result comes back through a
        /// zero-initialized local, so an unwritten value reads as 0.
        /// </summary>
        public Status_t GetConfig(UInt16 wIdentifier, out UInt16 pwValue)
        {
            Status_t nStatus;
            UInt16 pwValueAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetConfig(m_pDataParams, wIdentifier, ref pwValueAux);
            pwValue = pwValueAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetVersion(IntPtr pDataParams, ref byte pwValue);
        /// <summary>
        /// A single byte is read; like GetRevision, it returns 0 if the native side writes nothing.
        /// </summary>
        public Status_t GetVersion(out byte bValue)
        {
            Status_t nStatus;
            byte bValueAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetVersion(m_pDataParams, ref bValueAux);
            bValue = bValueAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetRevision(IntPtr pDataParams, ref byte pwValue);
        public Status_t GetRevision(out byte bValue)
        {
            Status_t nStatus;
            byte bValueAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetRevision(m_pDataParams, ref bValueAux);
            bValue = bValueAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetErrorCodes(IntPtr pDataParams, ref byte pbErrors, byte bMaxErrorCnt, ref byte pbErrorCnt);
        /// <summary>
        /// pbErrors and pbErrorCnt are caller storage written through their addresses; pass the
        /// first element of an array for pbErrors. The wrapper does not compare bMaxErrorCnt with
        /// that array's length, so the caller must keep them consistent.
        /// </summary>
        public Status_t GetErrorCodes(ref byte pbErrors, byte bMaxErrorCnt, ref byte pbErrorCnt)
        {
            return (Status_t)phdlRdFpga_GetErrorCodes(m_pDataParams, ref pbErrors, bMaxErrorCnt, ref pbErrorCnt);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SetClockSource(IntPtr pDataParams, UInt16 wValue);
        /// <summary>
        /// The byte widens implicitly to the native UInt16 parameter, so only values 0 to 255 can
        /// be sent; for example 3 arrives as 0x0003.
        /// </summary>
        public Status_t SetClockSource(byte bValue)
        {
            return (Status_t)phdlRdFpga_SetClockSource(m_pDataParams, bValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetFirstResponse(IntPtr pDataParams, ref byte pbRxBuffer, UInt16 wRxBufferSize, ref UInt16 pwRxBytes, ref byte pbNumValidRxBits, ref UInt16 pwError);
        /// <summary>
        /// Results land in caller storage. pbRxBuffer is the first byte of the caller's buffer and
        /// wRxBufferSize its stated size, which the wrapper does not verify. pwRxBytes,
        /// pbNumValidRxBits and pwError are written through their references.
        /// </summary>
        public Status_t GetFirstResponse(ref byte pbRxBuffer, UInt16 wRxBufferSize, ref UInt16 pwRxBytes, ref byte pbNumValidRxBits, ref UInt16 pwError)
        {
            return (Status_t)phdlRdFpga_GetFirstResponse(m_pDataParams, ref pbRxBuffer, wRxBufferSize, ref pwRxBytes, ref pbNumValidRxBits, ref pwError);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetResponse(IntPtr pDataParams, ref byte pbRxBuffer, UInt16 wRxBufferSize, ref UInt16 pwRxBytes, ref byte pbNumValidRxBits, ref UInt16 pwError);
        /// <summary>
        /// Same argument contract as GetFirstResponse, with a different native entry point.
        /// </summary>
        public Status_t GetResponse(ref byte pbRxBuffer, UInt16 wRxBufferSize, ref UInt16 pwRxBytes, ref byte pbNumValidRxBits, ref UInt16 pwError)
        {
            return (Status_t)phdlRdFpga_GetResponse(m_pDataParams, ref pbRxBuffer, wRxBufferSize, ref pwRxBytes, ref pbNumValidRxBits, ref pwError);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_SetIQTimeoutValue(IntPtr pDataParams, UInt32 pdwValue);
        public Status_t SetIQTimeoutValue(UInt32 dwValue)
        {
            return (Status_t)phdlRdFpga_SetIQTimeoutValue(m_pDataParams, dwValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetIQTimeoutValue(IntPtr pDataParams, ref UInt32 pdwValue);
        /// <summary>
        /// Same local-then-out pattern; the 32-bit value defaults to 0.
        /// </summary>
        public Status_t GetIQTimeoutValue(out UInt32 bValue)
        {
            Status_t nStatus;
            UInt32 bValueAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetIQTimeoutValue(m_pDataParams, ref bValueAux);
            bValue = bValueAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_GetTerminalId(IntPtr pDataParams, ref byte pbValue);
        /// <summary>
        /// Reads one byte through a zero-initialized local, so the caller sees 0 if the native side
        /// writes nothing.
        /// </summary>
        public Status_t GetTerminalId(out byte bValue)
        {
            Status_t nStatus;
            byte bValueAux = 0;
            nStatus = (Status_t)phdlRdFpga_GetTerminalId(m_pDataParams, ref bValueAux);
            bValue = bValueAux;
            return nStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlRdFpga_ResetJoiner(IntPtr pDataParams);
        public Status_t ResetJoiner()
        {
            return (Status_t)phdlRdFpga_ResetJoiner(m_pDataParams);
        }

        /// <summary>
        /// Recomputed from the pinned handle on each access; every native call in this class takes
        /// it as its first argument.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }

	}
}
