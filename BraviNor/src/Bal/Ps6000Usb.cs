/*
 * Connects to a native bus component for a USB device through a packed parameter struct. The
 * constructor pins a one-element DataParams_t array, Init passes element 0 by ref with the
 * struct's marshalled size to the native init, and DataParams copies that element in or out. The
 * struct holds fixed 16-byte text fields and a table of native function pointers.
 * ByteArrayToString reads one zero-terminated text field, and VersionString joins labelled version
 * values into one line.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Bal
{

    public partial class Ps6000Usb : Generic
    {
        /// <summary>
        /// Ps6000Usb MicroProcessor-Reader
        /// </summary>

        const int GET_UNIT_INFO_BUFFER_SIZE = 0x10;


        /// <summary>
        /// Component-specific configuration identifiers start at 0xE000.
        /// </summary>
        public enum Config
        {
            ADDITIONAL_INFO = 0xE000	// reserved for component specific configurations
        }


        public enum Error : byte
        {
            /// <summary>
            /// Error further specified by DLL specific error code.
            /// </summary>
            ERR_DLL = 0x80
        }

        /// <summary>
        /// Always holds one element, so the whole array can be pinned and element 0 passed by ref.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;

        /// <summary>
        /// Field order, types and Pack = 1 must match the native structure byte for byte, because
        /// the native init receives Marshal.SizeOf of this type; adding, removing or reordering a
        /// field changes both that size and every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct DataParams_t
        {
            public ushort wId;
            public IntPtr pDeviceName;
            public short pDeviceHandle;
            public byte bPortOpen;
            public uint wAdditionalInfo;
            public ushort wTimeout;
            public IntPtr pLibraryHandle;
            /// <summary>
            /// Each fixed buffer is 0x10 bytes stored inline rather than behind a pointer, so these
            /// eleven buffers add 176 bytes to the struct size.
            /// </summary>
            public fixed byte pDriverVersion[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pUSBVersion[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pHardwareVersion[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pVariantInfo[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pBatchAndSerial[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pCalibrationDate[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pKernelVersion[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pDigitalHardwareVersion[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pAnalogueHardwareVersion[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pFirmwareVersion1[GET_UNIT_INFO_BUFFER_SIZE];
            public fixed byte pFirmwareVersion2[GET_UNIT_INFO_BUFFER_SIZE];
            /// <summary>
            /// Raw native function pointers; here only their count and order matter, as each adds
            /// IntPtr.Size bytes to the layout.
            /// </summary>
            public IntPtr pfPs6000Usb_OpenUnit;
            public IntPtr pfPs6000Usb_OpenUnitAsync;
            public IntPtr pfPs6000Usb_OpenUnitProgress;
            public IntPtr pfPs6000Usb_GetUnitInfo;
            public IntPtr pfPs6000Usb_FlashLed;
            public IntPtr pfPs6000Usb_CloseUnit;
            public IntPtr pfPs6000Usb_MemorySegments;
            public IntPtr pfPs6000Usb_SetChannel;
            public IntPtr pfPs6000Usb_GetTimebase;
            public IntPtr pfPs6000Usb_GetTimebase2;
            public IntPtr pfPs6000Usb_SetSigGenArbitrary;
            public IntPtr pfPs6000Usb_SetSigGenBuiltIn;
            public IntPtr pfPs6000Usb_SigGenSoftwareControl;
            public IntPtr pfPs6000Usb_SetSimpleTrigger;
            public IntPtr pfPs6000Usb_SetEts;
            public IntPtr pfPs6000Usb_SetTriggerChannelProperties;
            public IntPtr pfPs6000Usb_SetTriggerChannelConditions;
            public IntPtr pfPs6000Usb_SetTriggerChannelDirections;
            public IntPtr pfPs6000Usb_SetTriggerDelay;
            public IntPtr pfPs6000Usb_SetPulseWidthQualifier;
            public IntPtr pfPs6000Usb_IsTriggerOrPulseWidthQualifierEnabled;
            public IntPtr pfPs6000Usb_GetTriggerTimeOffset;
            public IntPtr pfPs6000Usb_GetTriggerTimeOffset64;
            public IntPtr pfPs6000Usb_GetValuesTriggerTimeOffsetBulk;
            public IntPtr pfPs6000Usb_GetValuesTriggerTimeOffsetBulk64;
            public IntPtr pfPs6000Usb_SetDataBuffers;
            public IntPtr pfPs6000Usb_SetDataBuffer;
            public IntPtr pfPs6000Usb_SetDataBufferBulk;
            public IntPtr pfPs6000Usb_SetDataBuffersBulk;
            public IntPtr pfPs6000Usb_SetEtsTimeBuffer;
            public IntPtr pfPs6000Usb_SetEtsTimeBuffers;
            public IntPtr pfPs6000Usb_RunBlock;
            public IntPtr pfPs6000Usb_IsReady;
            public IntPtr pfPs6000Usb_RunStreaming;
            public IntPtr pfPs6000Usb_GetStreamingLatestValues;
            public IntPtr pfPs6000Usb_NoOfStreamingValues;
            public IntPtr pfPs6000Usb_GetMaxDownSampleRatio;
            public IntPtr pfPs6000Usb_GetValues;
            public IntPtr pfPs6000Usb_GetValuesBulk;
            public IntPtr pfPs6000Usb_GetValuesAsync;
            public IntPtr pfPs6000Usb_GetValuesOverlapped;
            public IntPtr pfPs6000Usb_GetValuesOverlappedBulk;
            public IntPtr pfPs6000Usb_GetValuesBulkAsync;
            public IntPtr pfPs6000Usb_GetNoOfCaptures;
            public IntPtr pfPs6000Usb_Stop;
            public IntPtr pfPs6000Usb_SetNoOfCaptures;
            public IntPtr pfPs6000Usb_SetWaveformLimiter;
            public IntPtr pfPs6000Usb_EnumerateUnits;
            public IntPtr pfPs6000Usb_SetExternalClock;
            public IntPtr pfPs6000Usb_PingUnit;
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_Ps6000Usb_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams);


        /// <summary>
        /// Returns the native 16-bit status cast to Status_t; the by-ref call lets the native side
        /// fill the pinned struct in place.
        /// </summary>
        public Status_t Init()
        {
            return (Status_t)phbalReg_Ps6000Usb_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)));
        }

        /// <summary>
        /// arr must point to at least maxLength readable bytes. Bytes are copied up to the first
        /// zero, one char per byte with no decoding: 'V', '1', 0 with maxLength 16 gives "V1",
        /// while 16 non-zero bytes give all 16 characters.
        /// </summary>
        private unsafe string ByteArrayToString(byte* arr,int maxLength)
        {
            Char[] charArray = null;
            // Defaults to maxLength so a field with no zero byte is taken whole.
            int nullTerminator = maxLength;
            for (int t = 0; t < maxLength; t++)
            {
                if (arr[t] == 0x00)
                {
                    nullTerminator = t;
                    break;
                }
            }
            charArray = new Char[nullTerminator];
            for (int t = 0; t < nullTerminator; t++)
            {
                charArray[t] = (char)arr[t];
            }

            return new string(charArray);
        }

        /// <summary>
        /// Each value is preceded by a space and a label, so the result begins with a space; only
        /// the eight values listed here are included.
        /// </summary>
        public string VersionString
        {
            get
            {
                DataParams_t dataParams = m_DataParamsInt[0];

                string strResult = "";

                strResult += " DriverVersion:" + DriverVersion;
                strResult += " USBVersion:" + USBVersion;
                strResult += " HardwareVersion:" + HardwareVersion;
                strResult += " KernelVersion:" + KernelVersion;
                strResult += " DigitalHardwareVersion:" + DigitalHardwareVersion;
                strResult += " AnalogueHardwareVersion:" + AnalogueHardwareVersion;
                strResult += " FirmwareVersion1:" + FirmwareVersion1;
                strResult += " FirmwareVersion2:" + FirmwareVersion2;

                return strResult;
            }
        }

        /// <summary>
        /// Pins the array so the address of element 0 stays fixed for the object's lifetime;
        /// m_pDataParamsInt is the base-class handle field.
        /// </summary>
        public Ps6000Usb() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// IsAllocated guards against freeing a handle that was never allocated.
        /// </summary>
        ~Ps6000Usb()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
        }

        /// <summary>
        /// DataParams_t is a struct, so the getter returns a copy; changed fields take effect only
        /// after the whole value is assigned back through the setter.
        /// </summary>
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }
    }
}
