/*
 * Supplies the software-backed virtual card layer. The constructor pins a one-element DataParams_t
 * array, and the base class hands its address to every native call. Init then allocates and pins
 * the IID and card tables, sized by its two byte counts, and passes them, along with the other
 * layers' pointers, to the native init routine. The Cmd_ methods forward proximity-check steps
 * through the same pointer, and the finalizer unpins all three arrays. Objects are constructed,
 * then passed through Init, then used for commands.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor
{
	namespace alVca
	{
		public class Sw : Generic
		{
		    
			/// <summary>
			/// Values count up from 0, so PC_VPC_IN_PROGRESS is 5. Because both state enums are
			/// int-backed, each takes 4 bytes in DataParams_t.
			/// </summary>
			public enum phalVca_ProximityCheckState:int
			{
			    PC_NO_PCHK_IN_PROGRESS = 0x00,
			    PC_PPC_IN_PROGRESS,
			    PC_PCHK_PREPARED,
			    PC_PCHK_IN_PROGRESS,
			    PC_WAITING_PC_VERIFICATION,
			    PC_VPC_IN_PROGRESS
			}




			/// <summary>
			/// Pack = 1 leaves no padding, so five UInt16 fields make each entry 10 bytes in the
			/// array given to native code.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack = 1)]
			public struct IidTableEntry_t
			{
			    public UInt16 wIidIndex;
			    public UInt16 wKeyEncNumber;
			    public UInt16 wKeyEncVersion;
			    public UInt16 wKeyMacNumber;
			    public UInt16 wKeyMacVersion;
			}

			public enum phalVca_VirtualCardState:int
			{
			    VC_NOT_SELECTED = 0x00,
			    VC_PROXIMITYFAILED,
			    VC_PROXIMITYCHECK,
			    VC_DF_NOT_AUTH,
			    VC_DF_AUTH_D40,
			    VC_DF_AUTH_ISO,
			    VC_DF_AUTH_EV2,
			    VC_DF_AUTH_AES,
			    VC_MFP_AUTH_AES_SL1,
			    VC_MFP_AUTH_AES_SL3
			}




			/// <summary>
			/// Fields sit in declaration order with no padding. The struct goes by reference to
			/// native init together with Marshal.SizeOf of this type, so any field change alters
			/// what native code reads.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack = 1)]
			public unsafe struct DataParams_t
			{
			    public UInt16 wId;
    
			    public IntPtr pPalMifareDataParams;
			    public IntPtr pKeyStoreDataParams;
			    public IntPtr pCryptoDataParams;
                public IntPtr pCryptoRngDataParams;

			    public IntPtr pCardTable;
			    public IntPtr pIidTable; 
    
			    public UInt16 wCurrentCardTablePos;
			    public UInt16 wNumCardTableEntries;
			    public UInt16 wNumIidTableEntries;

			    public UInt16 wCurrentIidIndex;
			    public UInt16 wCurrentIidTablePos;

			    public UInt16 wAdditionalInfo;
			    public fixed byte bSessionAuthMACKey[16];

				/// <summary>
				/// Private, so not readable from outside, but these fields still occupy their slots
				/// in the layout.
				/// </summary>
				private phalVca_VirtualCardState eVCState;
			    private phalVca_ProximityCheckState ePCState;

			    public IntPtr pAlDesEv2DataParams;
			    public byte bWrappedMode;
			    public byte bExtendedLenApdu;
			    public byte bOption;
			    public byte bLowerBoundThreshold;
			}

			
			/* Component specific data structures */
			
			[StructLayout(LayoutKind.Sequential, Pack = 1)]
			public unsafe struct CardTableEntry_t
			{
			    /// <summary>
			    /// With Pack = 1, 2 + 1 + 16 bytes make each entry 19 bytes.
			    /// </summary>
			    public UInt16 wIidIndex;
			    public byte bValid;
			    public fixed byte bCardData[16];
			}
			

			[DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_Sw_Init")]
			static extern UInt16 phalVca_Sw_Init(
				ref DataParams_t m_pDataParams,
				UInt16 wSizeOfDataParams,
				IntPtr pPalMifareDataParams,
				IntPtr pKeyStoreDataParams,
				IntPtr pCryptoDataParams,
				IntPtr pCryptoRngDataParams,
				ref IidTableEntry_t pIidTableStorage,
				UInt16 wNumIidTableStorageEntries,
				ref CardTableEntry_t pCardTableStorage,
				UInt16 wNumCardTableStorageEntries
			);

			/// <summary>
			/// A one-element array, so that the struct can be pinned by a GCHandle and addressed
			/// through m_pDataParams.
			/// </summary>
			DataParams_t[] m_DataParamsInt;
			public Status_t Init(
				palMifare.Generic pMifare,
				KeyStore.Generic pKeyStore,
				CryptoSym.Generic pCrypto,
				CryptoRng.Generic pCryptoRng,
				Byte bNumIidEntries,
				Byte bNumCardTableEntries
			)
			{
				// Releasing the earlier pins first lets Init be called again without leaving the
				// old tables pinned.
				if (m_pIidTable.IsAllocated)
				{
					m_pIidTable.Free();
				}
				if (m_pCardTable.IsAllocated)
				{
					m_pCardTable.Free();
				}

				// The arrays are kept in fields and pinned, so the addresses passed to native code
				// stay fixed and the arrays stay alive until their handles are freed.
				m_IidTable = new IidTableEntry_t[bNumIidEntries];
				m_pIidTable = GCHandle.Alloc(m_IidTable, GCHandleType.Pinned);

				m_CardTable = new CardTableEntry_t[bNumCardTableEntries];
				m_pCardTable = GCHandle.Alloc(m_CardTable, GCHandleType.Pinned);

				// A reference to element 0 of the pinned array, so native init writes into the
				// storage that m_pDataParams points at.
				ref DataParams_t m_DataParams = ref m_DataParamsInt[0];

				// Null layers are sent as IntPtr.Zero. Both counts must be at least 1, because an
				// empty array makes m_IidTable[0] or m_CardTable[0] throw IndexOutOfRangeException
				// before the native call.
				return (Status_t)phalVca_Sw_Init(
					ref m_DataParams,
					(UInt16)Marshal.SizeOf(typeof(DataParams_t)),
					(pMifare == null ? IntPtr.Zero : pMifare.m_pDataParams),
					(pKeyStore == null ? IntPtr.Zero : pKeyStore.m_pDataParams),
					(pCrypto == null ? IntPtr.Zero : pCrypto.m_pDataParams),
					(pCryptoRng == null ? IntPtr.Zero : pCryptoRng.m_pDataParams),
					ref m_IidTable[0],
					bNumIidEntries,
					ref m_CardTable[0],
					bNumCardTableEntries
				);
			}

			IidTableEntry_t[] m_IidTable;
			GCHandle m_pIidTable;
			CardTableEntry_t[] m_CardTable;
			GCHandle m_pCardTable;

			[DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_Sw_Cmd_PrepareProximityCheck")]
			static extern UInt16 phalVca_Sw_Cmd_PrepareProximityCheck(
				IntPtr pDataParams
			);

			[DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_Sw_Cmd_ProximityCheck")]
			static extern UInt16 phalVca_Sw_Cmd_ProximityCheck(
				IntPtr pDataParams,
				Byte bGenerateRndC,
				Byte[] pRndC,
				Byte bNumSteps,
				[Out] Byte[] pUsedRndRC
			);

			[DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_Sw_Cmd_VerifyProximityCheck")]
			static extern UInt16 phalVca_Sw_Cmd_VerifyProximityCheck(
				IntPtr pDataParams,
				Byte[] pRndRC,
				Byte bPps1,
				UInt16 wKeyNumber,
				UInt16 wKeyVersion
			);

            [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalVca_Sw_SetApplicationType")]
            static extern UInt16 phalVca_Sw_SetApplicationType(
				ref DataParams_t m_pDataParams,
				IntPtr pAlDataParams);
            
            public Status_t Cmd_PrepareProximityCheck()
			{
				return (Status_t)phalVca_Sw_Cmd_PrepareProximityCheck(m_pDataParams);
			}

			public Status_t Cmd_ProximityCheck(
				Byte bGenerateRndC,
				Byte[] pRndC,
				Byte bNumSteps,
				out Byte[] pUsedRndRC
			)
			{
				// A 14-byte output buffer, filled by native code.
				pUsedRndRC = new Byte[14];
				return (Status_t)phalVca_Sw_Cmd_ProximityCheck(m_pDataParams, bGenerateRndC, pRndC, bNumSteps, pUsedRndRC);
			}

			public Status_t Cmd_VerifyProximityCheck(
				Byte[] pRndRC, 
				Byte bPps1,
				UInt16 wKeyNumber,
				UInt16 wKeyVersion
			)
			{
				return (Status_t)phalVca_Sw_Cmd_VerifyProximityCheck(m_pDataParams, pRndRC, bPps1, wKeyNumber, wKeyVersion);
			}
		    
			/// <summary>
			/// The getter returns a copy of the struct, so editing its fields changes nothing until
			/// the value is assigned back through the setter, which writes into the pinned element.
			/// </summary>
			public DataParams_t DataParams { get { return m_DataParamsInt[0]; } set { m_DataParamsInt[0] = value; } }

			public Sw() // initializes and pin memory eagerly
			{
				// Allocated and pinned here, so m_pDataParams is valid before Init or any other
				// call.
				m_DataParamsInt = new DataParams_t[1];
                m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
			}

			~Sw()
			{
				// Each handle is freed only if it was allocated, so an object that never went
				// through Init still finalizes without error.
				if (m_pIidTable.IsAllocated)
					m_pIidTable.Free();
				if (m_pCardTable.IsAllocated)
					m_pCardTable.Free();
                if (m_pDataParamsInt.IsAllocated)
                    m_pDataParamsInt.Free();
            }

        }
    }
}
