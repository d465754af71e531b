/*
 * Wraps a native virtual-card library for managed callers. Each public method forwards to a
 * DllImport entry point, passing the address taken from the pinned handle m_pDataParamsInt as the
 * first argument, and casts the returned UInt16 to Status_t. A derived class must allocate that
 * handle before any call, since every method reads m_pDataParams. Methods with output data
 * allocate fixed-size managed buffers and let native code fill them through [Out] arrays or ref
 * locals; some then trim a buffer to the length native code reports. This class keeps no managed
 * state apart from the handle, so any progress between calls lives in the native structure behind
 * that pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor
{
    namespace alVca
    {
        /// <summary>
        /// Abstract, so a concrete layer supplies and pins the native parameter structure; this
        /// base holds only the handle and the forwarding calls.
        /// </summary>
        public abstract class Generic
        {
            
            /// <summary>
            /// Set by a derived class. Pinning keeps the garbage collector from moving the storage
            /// whose address is handed to native code.
            /// </summary>
            protected GCHandle  m_pDataParamsInt;

            //
            //    For C# Wrapper Support Internal Use Only
            //    
            public IntPtr m_pDataParams
            {
                // AddrOfPinnedObject throws InvalidOperationException if the handle was never
                // allocated. For a pinned array it yields the address of element 0.
                get { return m_pDataParamsInt.AddrOfPinnedObject(); }
            }

            /* Application layer level commands */
            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_VcSupport")]
            static extern UInt16 phalVca_VcSupport(
                IntPtr pDataParams,
                Byte[] pIid,
                UInt16 wKeyEncNumber,
                UInt16 wKeyEncVersion,
                UInt16 wKeyMacNumber,
                UInt16 wKeyMacVersion
            );

            /// <summary>
            /// Forwards one IID with its encryption and MAC key numbers and versions. The Int32
            /// arguments are narrowed to UInt16 to match the native signature.
            /// </summary>
            public Status_t VcSupport(
                Byte[] pIid,
                Int32 wKeyEncNumber,
                Int32 wKeyEncVersion,
                Int32 wKeyMacNumber,
                Int32 wKeyMacVersion
            )
            {
                return (Status_t) phalVca_VcSupport(
                    m_pDataParams,
                    pIid,
                    (UInt16) wKeyEncNumber,
                    (UInt16) wKeyEncVersion,
                    (UInt16) wKeyMacNumber,
                    (UInt16) wKeyMacVersion
                );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_VcSupportLast")]
            static extern UInt16 phalVca_VcSupportLast(
                IntPtr pDataParams,
                Byte[] pIid,
                byte bLenCap,
                Byte[] pPcdCapabilities,
                UInt16 wKeyEncNumber,
                UInt16 wKeyEncVersion,
                UInt16 wKeyMacNumber,
                UInt16 wKeyMacVersion
            );

            public Status_t VcSupportLast(
                Byte[] pIid,
                Byte[] pPcdCapabilities,
                Int32 wKeyEncNumber,
                Int32 wKeyEncVersion,
                Int32 wKeyMacNumber,
                Int32 wKeyMacVersion
            )
            {
                // The capability length is taken from the array itself, and a null array is sent
                // as length 0 beside a null pointer, so callers never pass a separate length.
                return (Status_t) phalVca_VcSupportLast(
                    m_pDataParams, 
                    pIid,
                    (byte)(pPcdCapabilities == null ? 0 : pPcdCapabilities.Length),
                    pPcdCapabilities,
                    (UInt16) wKeyEncNumber,
                    (UInt16) wKeyEncVersion,
                    (UInt16) wKeyMacNumber,
                    (UInt16) wKeyMacVersion
                );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_StartCardSelection")]
            static extern UInt16 phalVca_StartCardSelection(
                IntPtr pDataParams
            );
            /// <summary>
            /// Takes no input; any effect is on the native state behind m_pDataParams.
            /// </summary>
            public Status_t StartCardSelection()
            {
                return (Status_t) phalVca_StartCardSelection(
                    m_pDataParams
                );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_FinalizeCardSelection")]
            static extern UInt16 phalVca_FinalizeCardSelection(
                IntPtr pDataParams, 
                ref  UInt16 pNumValidIids
            );
			public Status_t FinalizeCardSelection(
                out int pNumValidIids
            )
            {
				// The native call writes a UInt16 through ref, so a local of that type receives it
				// and is widened into the out int afterward; for example, a native count of 3
				// reaches the caller as 3.
				UInt16 NumValidIids = 0;
                Status_t Ret = (Status_t) phalVca_FinalizeCardSelection(
                    m_pDataParams,
                    ref NumValidIids
                );
				// Copied whatever the status, so the caller gets either the native value or 0 if
				// native code left the local untouched.
				pNumValidIids = NumValidIids;
				return Ret;
			}

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_GetIidInfo")]
            static extern UInt16 phalVca_GetIidInfo(
                IntPtr pDataParams,
                UInt16 wValidIidIndex,
                ref  UInt16 pIidIndex,
                ref  Byte pVcUidSize,
                [Out] Byte[] pVcUid,
                ref Byte pInfo,
                [Out] Byte[] pPdCapabilities
            );
			public Status_t GetIidInfo(
                int wValidIidIndex,
                out int pIidIndex,
                out Byte[] pVcUid,
                out Byte pInfo,
                out Byte[] pPdCapabilities
            )
            {
				byte VcUidSize = 0;
                UInt16 IidIndex = 0;
				
				// Output buffers are allocated before the call, 7 bytes for the UID and 2 for the
				// capabilities. The out values are zeroed so that they are defined on every return
				// path.
				pVcUid = new Byte[7];
				pPdCapabilities = new Byte[2];
				pIidIndex = 0;
				pInfo = 0;
				
				// pInfo goes straight through by ref because its type already matches the native
				// Byte parameter.
				Status_t Ret = (Status_t) phalVca_GetIidInfo(
                    m_pDataParams,
                    (UInt16) wValidIidIndex, 
                    ref IidIndex,
                    ref VcUidSize,
                    pVcUid, 
                    ref pInfo,
                    pPdCapabilities
                );
				// Copied back regardless of the returned status.
				pIidIndex = IidIndex;
				
				// The UID buffer is trimmed to the size native code reported only on success; for
				// example, a reported size of 4 keeps the first 4 of the 7 bytes. On failure the
				// caller receives the full 7-byte buffer.
				if(Ret.Equals(Error_Gen.SUCCESS))
				{
					Array.Resize(ref pVcUid, VcUidSize);
				}
				return Ret;
			}

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_SelectVc")]
            static extern UInt16 phalVca_SelectVc(
                IntPtr pDataParams,
                UInt16 wValidIidIndex,
                UInt16 wKeyNumber,
                UInt16 wKeyVersion
            );
			public Status_t SelectVc(
                int wValidIidIndex, 
                int wKeyNumber,
                int wKeyVersion
            )
            {
				// Casts the three ints to UInt16 and forwards them; any selection state is held
				// natively.
				return (Status_t) phalVca_SelectVc(m_pDataParams, (UInt16) wValidIidIndex, (UInt16) wKeyNumber, (UInt16) wKeyVersion);
			}
	
            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_IsoSelect")]
            static extern UInt16 phalVca_IsoSelect(
                IntPtr pDataParams,
                byte bSelectionControl,
                byte bOption,
                byte bDFnameLen,
                Byte[] pDFname,
                Byte[] pDivInput,
                byte bDivInputLen,
                byte bEncKeyNo,
                byte bEncKeyVer,
                byte bMacKeyNo,
                byte bMacKeyVer,
                [Out] Byte[] pResponse,
                ref  UInt16 pRespLen
            );
			/// <summary>
			/// Exposes only the selection control, option and DF name; the diversification input
			/// and the four key bytes are fixed in the native call below.
			/// </summary>
			public Status_t IsoSelect(
                byte bSelectionControl,
                byte bOption,
                byte[] pDFname,
                out Byte[] pFCI
            )
            {
                UInt16 RespLen = 0;
                // A 50-byte buffer for the response; the native call reports how much it filled
                // through RespLen.
                pFCI = new Byte[50];

                // A null DF name is sent with length 0. Diversification input goes as null with
                // length 0, and each key number and version byte is sent as 0xFF.
                Status_t Ret = (Status_t) phalVca_IsoSelect(
                    m_pDataParams,
                    bSelectionControl,
                    bOption,
                    (byte)(pDFname == null ? 0 : pDFname.Length),
                    pDFname,
                    null,
                    0,
                    0xFF,
                    0xFF,
                    0xFF,
                    0xFF,
                    pFCI,
                    ref RespLen
                );

                // On success with a nonzero length the buffer is cut to that length, so a RespLen
                // of 20 leaves 20 bytes. Any failure or an empty response yields null rather than
                // an empty array, so callers must check for null.
                if (Ret.Equals(Error_Gen.SUCCESS) && RespLen != 0)
                {
                    Array.Resize(ref pFCI, RespLen);
                }
                else
                {
                    pFCI = null;
                }

                return Ret;
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_IsoExternalAuthenticate")]
            static extern UInt16 phalVca_IsoExternalAuthenticate(
                IntPtr pDataParams,
                Byte[] pInData,
                UInt16 wKeyNumber,
                UInt16 wKeyVersion
            );
            /// <summary>
            /// The key number and version are already UInt16 here, so they pass through without a
            /// cast.
            /// </summary>
            public Status_t IsoExternalAuthenticate(
                byte[] pInData,
                UInt16 wKeyNumber,
                UInt16 wKeyVersion
            )
            {
                return (Status_t)phalVca_IsoExternalAuthenticate(
                     m_pDataParams,
                     pInData,
                     wKeyNumber,
                     wKeyVersion
                );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_DeselectVc")]
            static extern UInt16 phalVca_DeselectVc(
                IntPtr pDataParams
            );
			public Status_t DeselectVc()
			{
				// No arguments besides the pointer; the effect is entirely on native state.
				return (Status_t)phalVca_DeselectVc(m_pDataParams);
			}
	
            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_PrepareProximityCheck")]
            static extern UInt16 phalVca_PrepareProximityCheck(
                IntPtr pDataParams
            );

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_ProximityCheck")]
            static extern UInt16 phalVca_ProximityCheck(
                IntPtr pDataParams,
                Byte bGenerateRndC,
                Byte[] pRndC,
                Byte bPps1,
                Byte bNumSteps,
                UInt16 wKeyNumber,
                UInt16 wKeyVersion,
                [Out] Byte[] pUsedRndC
            );
            public Status_t ProximityCheck(
                Byte bGenerateRndC,
                Byte[] pRndC,
                Byte bPps1,
                Byte bNumSteps,
                Int32 wKeyNumber,
                Int32 wKeyVersion,
                out Byte[] pUsedRndRC
            )
            {
                // The 14-byte output buffer is allocated here and filled by native code through
                // [Out] marshaling. The caller receives it even when the status reports failure.
                pUsedRndRC = new Byte[14];
                return (Status_t)phalVca_ProximityCheck(
                    m_pDataParams,
                    bGenerateRndC,
                    pRndC,
                    bPps1,
                    bNumSteps,
                    (UInt16)wKeyNumber,
                    (UInt16)wKeyVersion,
                    pUsedRndRC
               );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_ExecuteProximityCheck")]
            static extern UInt16 phalVca_ExecuteProximityCheck(
                IntPtr pDataParams,
                Byte bGenerateRndC,
                Byte[] pRndC,
                Byte bNumSteps,
                [Out] Byte[] pUsedRndRC
            );

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_PrepareProximityCheckNew")]
            static extern UInt16 phalVca_PrepareProximityCheckNew(
                IntPtr pDataParams, 
                ref byte pOption,
                [Out] byte[] pPubRespTime,
                ref Byte pPPS
            );


            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_ProximityCheckNew")]
            static extern UInt16 phalVca_ProximityCheckNew(
                IntPtr pDataParams,
                Byte bOption,
                Byte[] pPrndC,
                Byte bNumSteps,
                UInt16 wKeyNumber,
                UInt16 wKeyVersion,
                Byte[] pDivInput,
                Byte bDivInputLen,
                ref Byte pOption,
                [Out] Byte[] pPubRespTime,
                ref Byte pPps1,
                [Out] Byte[] pResponse,
                ref  UInt16 pRespLen
             );

				public Status_t ProximityCheckNew(
                Byte bGenerateRndC,
                Byte[] pPrndC,
                Byte bNumSteps,
                Int32 wKeyNumber,
                Int32 wKeyVersion,
                ref Byte pOption,
                out Byte[] pPubRespTime,
                ref Byte pPps1,
                out Byte[] pCumRndRC
            )
            {
                // Sizes the buffers at 16 bytes for the cumulative output and 2 for the published
                // response time. pOption and pPps1 are sent in and read back through the same
                // references.
                pCumRndRC = new Byte[16];
				pPubRespTime = new Byte[2];
                 // Native code writes a response length here, but that value is not passed back,
                 // so the caller always receives the full 16-byte array.
                 UInt16 pRespLen = 0;

                // The diversification input is sent as null with length 0.
                return (Status_t)phalVca_ProximityCheckNew(
                    m_pDataParams,
                    bGenerateRndC,
                    pPrndC,
                    bNumSteps,
                    (UInt16)wKeyNumber,
                    (UInt16)wKeyVersion,
                    null,
                    0,
                    ref pOption,
                    pPubRespTime,
                    ref pPps1,
                    pCumRndRC,
                    ref pRespLen
               );
            }



            public Status_t PrepareProximityCheckNew(
                ref Byte pOption,
                out Byte[] pPubRespTime,
                ref Byte pPPS
            )
            {
                // A 2-byte buffer for the response time; the option and PPS values come back
                // through the caller's ref variables.
                pPubRespTime = new Byte[2];

                return (Status_t)phalVca_PrepareProximityCheckNew(
                    m_pDataParams,
                    ref pOption,
                    pPubRespTime,
                    ref pPPS
                );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_ExecuteProximityCheckNew")]
            static extern UInt16 phalVca_ExecuteProximityCheckNew(
                IntPtr pDataParams,
                Byte bGenerateRndC,
                Byte[] pPrndC,
                Byte bNumSteps,
                Byte[] pPubRespTime,
                [Out] Byte[] pCumRndRC
            );

            public Status_t ExecuteProximityCheckNew(
                Byte bGenerateRndC,
                Byte[] pPrndC,
                Byte bNumSteps,
                Byte[] pPubRespTime,
                out Byte[] pCumRndRC
            )
            {
                // A 16-byte output buffer. pPubRespTime is input here and has the same 2-byte
                // shape that PrepareProximityCheckNew returns.
                pCumRndRC = new Byte[16];

                return (Status_t)phalVca_ExecuteProximityCheckNew(
                    m_pDataParams,
                    bGenerateRndC,
                    pPrndC,
                    bNumSteps,
                    pPubRespTime,
                    pCumRndRC
                );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_VerifyProximityCheckNew")]
            static extern UInt16 phalVca_VerifyProximityCheckNew(
                IntPtr pDataParams,
                Byte bOption, 
                Byte[] pPubRespTime,
                Byte bPps1,
                UInt16 wKeyNumber,
                UInt16 wKeyVersion,
                Byte[] pRndCmdResp
            );

            public Status_t VerifyProximityCheckNew(
                Byte bOption, 
                Byte[] pPubRespTime,
                Byte bPps1,
                UInt16 wKeyNumber,
                UInt16 wKeyVersion,
                Byte[] pRndCmdResp
            )
            {
                // Forwards every argument unchanged; the status is the only output.
                return (Status_t) phalVca_VerifyProximityCheckNew(
                    m_pDataParams, bOption, pPubRespTime, bPps1, wKeyNumber, wKeyVersion, pRndCmdResp);
            }

            /// <summary>
            /// Calls the same native entry as ExecuteProximityCheckNew, with the option fixed at 0
            /// and the step count taken from bRndCLen; for example, a bRndCLen of 8 sends bNumSteps
            /// 8.
            /// </summary>
            public Status_t ExecuteProximityCheckUtility(
                byte bRndCLen, 
                byte[] pPrndC,
                byte[] pPubRespTime,
                out Byte[] pCumRndRC
            )
            {
                pCumRndRC = new Byte[16];
                byte bOption = 0; 
                byte bNumSteps = bRndCLen;

                return (Status_t)phalVca_ExecuteProximityCheckNew(
                    m_pDataParams,
                    bOption,
                    pPrndC,
                    bNumSteps,
                    pPubRespTime,
                    pCumRndRC
                );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_VerifyProximityCheckUtility")]
            static extern UInt16 phalVca_VerifyProximityCheckUtility(
                IntPtr pDataParams,
                Byte[] pCmdMac,
                [Out] Byte[] pCmdResp
            );

            public Status_t VerifyProximityCheckUtility(
                Byte[] pCmdMac,    
                out Byte[] pCmdResp
            )
            {
                // An 8-byte output buffer, filled by native code from the supplied MAC input.
                pCmdResp = new Byte[8];
                

                return (Status_t)phalVca_VerifyProximityCheckUtility(m_pDataParams, pCmdMac, pCmdResp);
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint= "phalVca_SetConfig")]
            static extern UInt16 phalVca_SetConfig(
                IntPtr pDataParams,
                UInt16 wConfig,
                UInt16 wValue
            );

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_GetConfig")]
            static extern UInt16 phalVca_GetConfig(
                IntPtr pDataParams,
                UInt16 wConfig,
                ref UInt16 pValue
            );

            public Status_t SetConfig(Config wConfig, UInt16 wValue)
            {
                // The Config enum is cast to UInt16 for the native parameter.
                return (Status_t)phalVca_SetConfig(m_pDataParams, (UInt16) wConfig, wValue);
            }

            public Status_t GetConfig(Config wConfig, ref UInt16 pValue)
            {
                // pValue is passed by ref, so native code writes the read value straight into the
                // caller's variable.
                return (Status_t)phalVca_GetConfig(m_pDataParams, (UInt16)wConfig, ref pValue);
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_DecryptResponse")]
            static extern UInt16 phalVca_DecryptResponse(
                IntPtr pDataParams,
                UInt16 wKeyNo,
                UInt16 wKeyVersion,
                Byte[] pInData,
                [Out] Byte[] pRandChal,
                [Out] Byte[] pVCData
            );

            public Status_t DecryptResponse(
                UInt16 wKeyNo,
                UInt16 wKeyVersion,
                Byte[] pInData,
                out Byte[] pRandChal,
                out Byte[] pVCData
            )
            {
                // Both outputs are preallocated at 16 bytes and filled by native code through
                // [Out].
                pRandChal = new byte[16];
                pVCData = new byte[16];

                return (Status_t)phalVca_DecryptResponse(
                    m_pDataParams,
                    wKeyNo,
                    wKeyVersion,
                    pInData,
                    pRandChal,
                    pVCData
                );
            }

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_SetApplicationType")]
            static extern UInt16 phalVca_SetApplicationType(
                IntPtr pDataParams,
                IntPtr pAlDataParams);


            public Status_t SetApplicationType(IntPtr pAlDataParams)
            {
                // The pointer is forwarded as is; no managed reference to its owner is kept here.
                return (Status_t) phalVca_SetApplicationType(m_pDataParams, pAlDataParams);
            }
        }
    }
}
