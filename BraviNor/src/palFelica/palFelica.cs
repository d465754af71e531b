/*
 * Wraps the native phpalFelica functions so managed code can send request, activation, exchange
 * and serial-number calls through a protocol-layer parameter structure. Generic holds a GCHandle
 * whose pinned address, read through m_pDataParams, is the first argument of every native call. Sw
 * allocates a one-element DataParams_t array and pins it in its constructor, and Init fills it by
 * binding it to a HAL object's parameters. A caller therefore constructs Sw, calls Init with a
 * HAL, and only then issues ReqC, ActivateCard, Exchange or GetSerialNumber. The finalizer
 * releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor
{
    namespace palFelica
    {
        /** Wrapper class of Felica Palelication Component.
         */
        abstract public class Generic
        {

            /** Type define for pDataParams structure.
             */
            protected GCHandle m_pDataParamsInt = new GCHandle();

            /// <summary>
            /// The receive buffer is marshalled in both directions, and no length travels with it,
            /// so the native side sees only the array the wrapper allocates.
            /// </summary>
            [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi)]
            private static extern UInt16 phpalFelica_ReqC([In]IntPtr pDataParams, [In]byte[] pSystemCode, [In]byte bTimeSlot, [Out][In]byte[] pRxBuffer);

            [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi)]
            private static extern UInt16 phpalFelica_ActivateCard([In]IntPtr pDataParams, [In]byte[] pIDmPMm, [In]byte bIDmPMmLen, [In]byte[] pSystemCode, [In]byte bTimeSlot, [Out]byte[] pRxBuffer, [In][Out]ref byte pRxLength, [In][Out]ref byte pMoreCardsAvailable);

            [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi)]
            private static extern UInt16 phpalFelica_Exchange([In]IntPtr pDataParams, [In]UInt16 wOption, [In]UInt16 wN, [In]byte[] pTxBuffer, [In]UInt16 wTxLength, [In][Out]ref IntPtr ppRxBuffer, [In][Out]ref UInt16 pRxLength);

            [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi)]
            private static extern UInt16 phpalFelica_GetSerialNo([In]IntPtr pDataParams, [Out]byte[] pIDmPMmOut, [In][Out]ref byte pLenIDmPMmOut);

            /** Transmits a REQC command and receives a response packet subsequently.
             */
            public Status_t ReqC(
                [In]byte[] pSystemCode,
                [In]Slots bNumTimeSlots,
                [Out]out byte[] pRxBuffer)
            {
                // The response must fit in these 16 bytes, and the caller always gets a 16-byte
                // array whatever the native side actually wrote.
                pRxBuffer = new byte[16];

                // Calls native function.
                return (Status_t)phpalFelica_ReqC(m_pDataParams,
                                                    pSystemCode,
                                                    (byte)bNumTimeSlots,
                                                    pRxBuffer);
            }

            /** Activates a card and returns its response.
             */
            public Status_t ActivateCard(
                [In]byte[] pIDmPMm,
                [In]byte[] pSystemCode,
                [In]Slots bNumTimeSlots,
                [Out]out byte[] pRxBuffer,
                [Out]out byte pMoreCardsAvailable)
            {
                // The status is kept so the buffer can be trimmed before returning. A null pIDmPMm
                // is sent with length 0, and the length is cast to byte, so 20 bytes is sent as 20
                // but 300 would arrive as 44.
                Status_t RetStatus;
                // Starting at zero means that if the native call reports nothing, the resize below
                // yields an empty array.
                byte RxLength = 0x00;
                pRxBuffer = new byte[16];
                pMoreCardsAvailable = 0x00;

                // Calls native function.
                RetStatus =  (Status_t)phpalFelica_ActivateCard(m_pDataParams,
                                                    pIDmPMm,
                                                    (pIDmPMm == null ? (byte)0 : (byte)pIDmPMm.Length),
                                                    pSystemCode,
                                                    (byte)bNumTimeSlots,
                                                    pRxBuffer,
                                                    ref RxLength,
                                                    ref pMoreCardsAvailable);

                // The array is trimmed to the reported length whatever the status, so a report of
                // 0 gives an empty array and a report of 16 leaves it unchanged.
                Array.Resize<byte>(ref pRxBuffer, RxLength);
                return RetStatus;
            }

            /** Transmits a data exchange command and receives a response packet subsequently.
             */
            public Status_t Exchange(
                [In]int wOption,
                [In]int wN,
                [In]byte[] pTxBuffer,
                [Out]out byte[] pRxBuffer)
            {
                Status_t RetStatus;
                // wOption and wN are truncated to UInt16, and a null pTxBuffer throws
                // NullReferenceException at the Length read, before any native call.
                UInt16 RxLength = 0x00;
                // The native call points this at its own receive buffer, and the bytes are copied
                // out of it rather than the pointer being handed to the caller.
                IntPtr pRxBuffer2 = IntPtr.Zero;

                // Calls native function.
                RetStatus = (Status_t)phpalFelica_Exchange(m_pDataParams,
                                            (UInt16)wOption,
                                            (UInt16)wN,
                                            pTxBuffer,
                                            (UInt16)pTxBuffer.Length,
                                            ref pRxBuffer2,
                                            ref RxLength);
                
                // An empty response gives null here, unlike ActivateCard and GetSerialNumber,
                // which return an empty array.
                if (RxLength > 0)
                {
                    pRxBuffer = new byte[RxLength];
                    // Copies exactly RxLength bytes from the native buffer into the new managed
                    // array.
                    Marshal.Copy(pRxBuffer2, pRxBuffer, 0, RxLength);
                }
                else
                {
                    pRxBuffer = null;
                }
                
                return RetStatus;
            }

            /** Function to Get the IDm along with the PMm
             */
            public Status_t GetSerialNumber(
                [Out]out byte[] pIDmPMm)
            {
                Status_t RetStatus;
                byte OutLength = 0x00;
                // Uses the same 16-byte-then-trim pattern as ActivateCard, so output longer than
                // 16 bytes cannot be represented.
                pIDmPMm = new byte[16];

                // Calls native function.
                RetStatus = (Status_t)phpalFelica_GetSerialNo(m_pDataParams, pIDmPMm, ref OutLength);

                Array.Resize<byte>(ref pIDmPMm, OutLength);
                return RetStatus;
            }

            /// <summary>
            /// This is the address of the pinned array's first element. Until a derived constructor
            /// allocates the handle, AddrOfPinnedObject throws InvalidOperationException.
            /// </summary>
            public IntPtr m_pDataParams
            { 
                get { return m_pDataParamsInt.AddrOfPinnedObject(); }
            }

        }

        /** Disposible class of Sw Felica Palelication Component.
         */
        public class Sw : Generic
        {
            /** Components native structure.
             */
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct DataParams_t
            {
                /// <summary>
                /// With Pack = 1 there is no padding between fields, so the managed layout and the
                /// size passed to Init follow field order byte for byte.
                /// </summary>
                public UInt16 wId;
                public IntPtr pHalDataParams;
                /// <summary>
                /// Size = 8 reserves eight inline bytes even though only one field is declared, so
                /// the structure carries an 8-byte block here.
                /// </summary>
                [StructLayout(LayoutKind.Sequential, Size = 8)]
                [System.Runtime.CompilerServices.UnsafeValueType]
                unsafe  public struct IdmBuffer
                {
                    public byte FixedElementField;
                }

                public unsafe IdmBuffer pIDm;
                /// <summary>
                /// Reserves eight inline bytes in the same way as IdmBuffer.
                /// </summary>
                [StructLayout(LayoutKind.Sequential, Size = 8)]
                [System.Runtime.CompilerServices.UnsafeValueType]
                unsafe  public struct PmmBuffer
                {
                    public byte FixedElementField;
                }

                public unsafe PmmBuffer pPMm;
                public byte bIDmPMmValid;
                public byte bLength;
            }

            /** Components internal pDataParams structure.
             */
            private DataParams_t[] m_DataParamsInt;

            /// <summary>
            /// The entry point is named explicitly, so the managed method name and the exported
            /// symbol are bound directly.
            /// </summary>
            [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, EntryPoint = "phpalFelica_Sw_Init")]
            private static extern UInt16 phpalFelica_Sw_Init([In]ref DataParams_t m_pDataParams, [In]UInt16 wSizeOfDataParams, [In]IntPtr pHalDataParams);

            /** Initializes the internal _DataParams_t structure.
             */
            public Status_t Init(
                [In]BraviNor.Hal.Generic pHal)
            {
                // Calls native function.
                return (Status_t)phpalFelica_Sw_Init(ref m_DataParamsInt[0],
                                        (UInt16)Marshal.SizeOf(typeof(DataParams_t)),
                                        pHal.m_pDataParams);
            }

            /** Constructor.
             */
            public Sw()
            {
                // Allocates and pins the internal structure.
                m_DataParamsInt = new DataParams_t[1];
                // Pinning keeps the array at a fixed address across garbage collections, which is
                // required because native code receives the raw pointer through m_pDataParams.
                m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
            }

            /** Destructor.
             */
            ~Sw()
            {
                // The check avoids InvalidOperationException from freeing a handle that was never
                // allocated.
                if (m_pDataParamsInt.IsAllocated)
                    m_pDataParamsInt.Free();
            }
            /** Property to get first component structure.
             */
            public DataParams_t DataParams
            {
                // Because DataParams_t is a struct, the getter returns a copy, and changing that
                // copy does not reach the native side.
                get { return m_DataParamsInt[0]; }
                // Writes into the pinned array element, so the next native call sees the new
                // value.
                set { m_DataParamsInt[0] = value; }
            }
        }
    }

}
