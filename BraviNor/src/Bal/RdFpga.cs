/*
 * Binds to a native reader component through a packed parameter struct. The constructor pins a
 * one-element DataParams_t array, and Init passes element 0 by ref with the struct's marshalled
 * size to phbalReg_RdFpgaV6_Init. DataParams copies that element in or out. Most of the struct is
 * a table of native function pointers, so its layout must track the native definition exactly. The
 * pin is released only by the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Bal
{

    public class RdFpga : Generic
    {
        /// <summary>
        /// RdFpga MicroProcessor-Reader
        /// </summary>
        

        
        public enum Config
        {
            /// <summary>
            /// Component-specific configuration identifiers start at 0xE000.
            /// </summary>
            ADDITIONAL_INFO = 0xE000	// reserved for component specific configurations
        }


        /// <summary>
        /// Byte-wide error codes; ERR_DLL is the only one declared.
        /// </summary>
        public enum Error : byte
        {
            /// <summary>
            /// Error further specified by DLL specific error code.
            /// </summary>
            ERR_DLL = 0x80
        }

        /// <summary>
        /// Always holds a single element, so it can be pinned as a whole and passed by ref as
        /// element 0.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;

        /// <summary>
        /// With Pack = 1 there is no padding, so bPortOpen sits directly before wAdditionalInfo.
        /// The native init is given Marshal.SizeOf of this type, and any change in field order or
        /// type changes that size and every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pDeviceName;
            public byte bPortOpen;
            public ushort wAdditionalInfo;
            public ushort wTimeout;
            public IntPtr pHandle;
            /// <summary>
            /// Each pointer occupies IntPtr.Size bytes, so the struct's size differs between 32-bit
            /// and 64-bit processes.
            /// </summary>
            public IntPtr pfRdFpga_Open;
            public IntPtr pfRdFpga_Close;
            public IntPtr pfRdFpga_Init;
            public IntPtr pfRdFpga_SetParam;
            public IntPtr pfRdFpga_GetParam;
            public IntPtr pfRdFpga_ExchangeBits;
            public IntPtr pfRdFpga_SetTargetJoiner;
            public IntPtr pfRdFpga_SetJoinerReg;
            public IntPtr pfRdFpga_GetJoinerReg;
            public IntPtr pfRdFpga_LoadJoinerIniFile;
            public IntPtr pfRdFpga_ActivateField;
            public IntPtr pfRdFpga_DeactivateField;
            public IntPtr pfRdFpga_HFPause;
            public IntPtr pfRdFpga_SetPotiPos;
            public IntPtr pfRdFpga_SetDefaultPotiPos;
            public IntPtr pfRdFpga_GetPotiPos;
            public IntPtr pfRdFpga_IncPotiPos;
            public IntPtr pfRdFpga_DecPotiPos;
            public IntPtr pfRdFpga_SetTimeoutValue;
            public IntPtr pfRdFpga_GetTimeoutValue;
            public IntPtr pfRdFpga_LoadPattern;
            public IntPtr pfRdFpga_PlayPattern;
            public IntPtr pfRdFpga_PlaySeqA;
            public IntPtr pfRdFpga_PlaySeqB;
            public IntPtr pfRdFpga_PlaySinus;
            public IntPtr pfRdFpga_SelectTrigger;
            public IntPtr pfRdFpga_LabelReset;
            public IntPtr pfRdFpga_LabelResetCounterReset;
            public IntPtr pfRdFpga_LabelResetCounterResetSingleShot;
            public IntPtr pfRdFpga_LabelResetSingleShot;
            public IntPtr pfRdFpga_LabelResetWithCommand;
            public IntPtr pfRdFpga_ActivateFDTMeasurement;
            public IntPtr pfRdFpga_GetFDT;
            public IntPtr pfRdFpga_GetFDTFast;
            public IntPtr pfRdFpga_ActivateAntiTearingMode;
            public IntPtr pfRdFpga_ResonanceFrequenceTest;
            public IntPtr pfRdFpga_ActivateFDTMeasurementPICCtoPCD;
            public IntPtr pfRdFpga_ActivateLMAMeasurement;
            public IntPtr pfRdFpga_ActivateSequencerMode;
            public IntPtr pfRdFpga_DeactivateModes;
            public IntPtr pfRdFpga_SetJoinerRxGain;
            public IntPtr pfRdFpga_GetJoinerRxGain;
            public IntPtr pfRdFpga_SetFDTPCDforActiveDS;
            public IntPtr pfRdFpga_SetFDTPCDforDS;
            public IntPtr pfRdFpga_GetVersion;
            public IntPtr pfRdFpga_GetRevision;
            public IntPtr pfRdFpga_GetErrorCodes;
            public IntPtr pfRdFpga_SetClockSource; // Not supported.
            public IntPtr pfRdFpga_GetFirstResponse;
            public IntPtr pfRdFpga_GetResponse;
            public IntPtr pfRdFpga_GetIQTimeoutValue;
            public IntPtr pfRdFpga_SetIQTimeoutValue;
            public IntPtr pfRdFpga_GetTerminalId;
            public IntPtr pfRdFpga_ResetJoiner;
            public IntPtr pfRdFpga_LoadFilterFile;
            public IntPtr pfRdFpga_ExchangeFPGACommand;
            public IntPtr pfRdFpga_ActivateTypeBMode;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_RdFpgaV6_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams);

        
        /// <summary>
        /// Passes element 0 of the pinned array by ref so the native init fills the managed struct
        /// in place, and returns its 16-bit status cast to Status_t.
        /// </summary>
        public Status_t Init()
        {
            return (Status_t)phbalReg_RdFpgaV6_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)));
        }



	

        /// <summary>
        /// Pinning keeps element 0 at a fixed address for the object's lifetime; m_pDataParamsInt
        /// is the base-class handle field.
        /// </summary>
        public RdFpga() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// Frees the pin only if it was allocated.
        /// </summary>
        ~RdFpga()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
        }


        /// <summary>
        /// Returns a copy of the struct; a modified copy must be assigned back through the setter
        /// for changes to reach the pinned element.
        /// </summary>
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }


    }
}
