using System;
using System.Runtime.InteropServices;

namespace BraviNor.alVca
{
	/// <summary>
	/// Virtual card component on a SAM AV2 in non-X mode. The program only keeps places for it.
	/// </summary>
	public class SamAV2 : BraviNor.alVca.Generic
	{
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct DataParams_t
		{
			public ushort wId;
		}

		private DataParams_t[] m_DataParamsInt;

		public SamAV2()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
		}

		~SamAV2()
		{
			if (m_pDataParamsInt.IsAllocated)
				m_pDataParamsInt.Free();
		}
	}
}
