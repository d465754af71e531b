using System;
using System.Runtime.InteropServices;

namespace BraviNor.alVca
{
	/// 
	///  Various AV2 features. 
	/// 
	public class SamAV2_X : BraviNor.alVca.Generic
	{
		#region Enums
		#endregion

		#region Constants
		#endregion

		#region Structs
		/// <summary>
		/// Pack=1 keeps each entry at 2 + 1 + 10 = 13 bytes with no padding. Reordering or retyping
		/// fields shifts every entry the native library reads.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public unsafe struct CardTableEntry_t
		{
			/// 
			/// IID table index 
			/// 
			public ushort wIidIndex;
			/// 
			/// Number of stored key duos. 
			/// 
			public byte bNumKeyDuos;
			/// 
			/// Card information 
			/// 
			public fixed byte bCardData[10];
		}
		/// <summary>
		/// Field order and types must match the native parameter struct. Init passes Marshal.SizeOf
		/// of this type along with it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public unsafe struct DataParams_t
		{
			/// 
			/// Component identifier 
			/// 
			public ushort wId;
			/// 
			/// MIFARE Application specific data parameters 
			/// 
			public System.IntPtr pPalMifareDataParams;
			/// 
			/// HAL data parameters 
			/// 
			public System.IntPtr pSamHal;
			/// 
			/// Pointer on the card table. 
			/// 
			public System.IntPtr pCardTable;
			/// 
			/// Pointer on the  IIDtable  
			/// 
			public System.IntPtr pIidTable;
			/// 
			/// Pointer on the keys table  
			/// 
			public System.IntPtr pKeysTable;
			/// 
			/// Current position in the card table 
			/// 
			public ushort wCurrentCardTablePos;
			/// 
			/// Maximum number of entries in the card table 
			/// 
			public ushort wNumCardTableEntries;
			/// 
			/// Current position in the iid key table 
			/// 
			public ushort wCurrentIidKeysTablePos;
			/// 
			/// Maximum number of entries in the iid key table 
			/// 
			public ushort wNumIidKeysTableEntries;
			/// 
			/// Card PCD Ability. 
			/// 
			public fixed byte bPcdCaps[4];
		}
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public unsafe struct IidTable_t
		{
			/// 
			/// IID buffer, size is 16 bytes 
			/// 
			public fixed byte bIid[16];
		}
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public unsafe struct KeysTable_t
		{
			/// <summary>
			/// Four bytes per key entry. This table and the IID table are both sized by
			/// wNumIidKeysTableEntries, so they always have the same number of entries.
			/// </summary>
			public fixed byte bKeys[4];
		}
		#endregion

		#region Imports

#region phalVca_SamAV2_X_Init
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phalVca_SamAV2_X_Init(ref DataParams_t m_pDataParams, ushort wSizeOfDataParams, IntPtr pSamHal, IntPtr pIMifareDataParams, IntPtr pIidTable, IntPtr pKeysTable, ushort wNumIidKeysTableEntries, IntPtr pCardTableStorage, ushort wNumCardTableStorageEntries);
#endregion
		#endregion

		#region Variables
		private SamAV2_X.CardTableEntry_t[] m_CardTable;
		private System.Runtime.InteropServices.GCHandle m_pCardTable;
		private SamAV2_X.KeysTable_t[] m_KeysTable;
		private System.Runtime.InteropServices.GCHandle m_pKeysTable;
		private SamAV2_X.IidTable_t[] m_IidTable;
		private System.Runtime.InteropServices.GCHandle m_pIidTable;
		private DataParams_t[] m_DataParamsInt;
		#endregion

		#region Methods
#region Init
		/// 
		///  Initialization Function 
		/// 
		/// A pointer to FALCON  component to access SAM
		/// A pointer to CRYPTO1/AV1 component to access the MIFARE applications
		/// [in] Number of IIDs and keys to be stored
		/// [in] Number of Cards to be stored
		/// A status message is returned.  NXPRDLIB_STATUS is the API Wrapper to OBSARIA_STATUS.
		public BraviNor.Status_t Init(BraviNor.Hal.SamAV2 pSamHal, BraviNor.palMifare.SamAV2_X pMifare, ushort wNumIidKeysTableEntries, ushort wNumCardTableEntries)
		{
			// Free table memory if already allocated
			if(m_pCardTable.IsAllocated == true)
			{
				// Re-running Init unpins the previous tables first. Otherwise the old arrays would
				// stay pinned, with no handle left to free them.
				m_pCardTable.Free();
			}
			if(m_pKeysTable.IsAllocated == true)
			{
				m_pKeysTable.Free();
			}
			if(m_pIidTable.IsAllocated == true)
			{
				m_pIidTable.Free();
			}

			// Allocate memory for buffers to prevent buffer overflows inside a DLL
			m_CardTable = new SamAV2_X.CardTableEntry_t[wNumCardTableEntries];
			// The native library receives only these pinned addresses, so the arrays must stay
			// pinned while it may use them. They are released only by the next Init or the
			// finalizer.
			m_pCardTable = GCHandle.Alloc(m_CardTable, GCHandleType.Pinned);
			m_KeysTable = new SamAV2_X.KeysTable_t[wNumIidKeysTableEntries];
			m_pKeysTable = GCHandle.Alloc(m_KeysTable, GCHandleType.Pinned);
			m_IidTable = new SamAV2_X.IidTable_t[wNumIidKeysTableEntries];
			m_pIidTable = GCHandle.Alloc(m_IidTable, GCHandleType.Pinned);

			// A null HAL or MIFARE component is passed as IntPtr.Zero rather than throwing. Zero
			// entry counts give empty tables.
			return (Status_t) phalVca_SamAV2_X_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(SamAV2_X.DataParams_t)), pSamHal != null ? pSamHal.m_pDataParams : IntPtr.Zero,  pMifare != null ? pMifare.m_pDataParams : IntPtr.Zero, m_pIidTable.AddrOfPinnedObject(), m_pKeysTable.AddrOfPinnedObject(), wNumIidKeysTableEntries, m_pCardTable.AddrOfPinnedObject(), wNumCardTableEntries);
		}

		#endregion

		/// 
		/// Constructor
		/// 
		public SamAV2_X()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = System.Runtime.InteropServices.GCHandle.Alloc(m_DataParamsInt, System.Runtime.InteropServices.GCHandleType.Pinned);
		}

		/// 
		/// Destructor
		/// 
		~SamAV2_X()
		{
			if(m_pCardTable.IsAllocated == true)
			{
				m_pCardTable.Free();
			}
			if(m_pKeysTable.IsAllocated == true)
			{
				m_pKeysTable.Free();
			}
			if(m_pIidTable.IsAllocated == true)
			{
				m_pIidTable.Free();
			}
			if(m_pDataParamsInt.IsAllocated == true)
			{
				m_pDataParamsInt.Free();
			}
		}
		#endregion

		#region Properties
		public DataParams_t DataParams
		{
			get {return m_DataParamsInt[0];}
			// The getter returns a copy. Changes reach the native state only when the whole struct
			// is assigned back through the setter.
			set {m_DataParamsInt[0] = value;}
		}
		#endregion
	}
}
