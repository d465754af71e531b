/*
 * Computes a table-driven 16-bit CRC that consumes each byte low bit first. Each constructor fills
 * the 256-entry table from the polynomial, ComputeChecksum folds bytes through it from a 0x6363
 * start, and ComputeChecksumBytes returns the high byte first.
 */
using System;

namespace HelperFunctions
{
	public class Crc16
	{
		ushort polynomial = 0x8408;
		ushort[] table = new ushort[256];

		//
		// constructors
		//
		public Crc16(ushort poly)
		{
			polynomial = poly;
			InitTable();
		}
		
		public Crc16()
		{
			InitTable();
		}

		void InitTable()
		{
			for (ushort i = 0; i < table.Length; ++i)
			{
				ushort value = 0;
				ushort temp = i;
				for (byte j = 0; j < 8; ++j)
				{
					if (((value ^ temp) & 0x0001) != 0)
					{
						value = (ushort)((value >> 1) ^ polynomial);
					}
					else
					{
						value >>= 1;
					}
					temp >>= 1;
				}
				table[i] = value;
			}
		}
		
		public static byte[] CaluclateCRC(byte[] data)
		{
			Crc16 crc = new Crc16();
			byte[] crcVal = crc.ComputeChecksumBytes(data);
			// Rotating two bytes by 8 bits swaps them, so CaluclateCRC returns the low byte first.
			crcVal = HelperFunctions.Array.CyclicLeftShift(crcVal, 8);
			return crcVal;
		}

		public ushort ComputeChecksum(byte[] data)
		{
			ushort crc = 0x6363;
			
			for(int i = 0; i < data.Length; ++i)
			{
				byte index = (byte)(crc ^ data[i]);
				crc = (ushort)((crc >> 8) ^ table[index]);
			}
			return crc;
		}

		public byte[] ComputeChecksumBytes(byte[] bytes)
		{
			ushort crc = ComputeChecksum(bytes);

			return new byte[] { (byte)(crc >> 8), (byte)(crc & 0x00ff) };
		}


	}
}
