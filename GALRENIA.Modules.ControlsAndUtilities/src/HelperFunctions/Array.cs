/*
 * Supplies static byte-array helpers: joining and slicing, big-endian packing of integers, hex
 * text in both directions, bitwise transforms, random bytes and AES or DES MACs. AESGetCMAC and
 * DESGetCMAC derive two subkeys by encrypting a zero block and shifting it with LeftShift, then
 * pad or mask the last block with ExtentArrayCopy and XOR. They then pass the result to AESGetMAC
 * or DESGetMAC, which CBC-encrypt through the EncryptBlocks methods and keep the final block. The
 * class has no fields; most helpers return a new array, while init and GetValueFromCRC write into
 * arrays passed in.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace HelperFunctions
{
	public class Array
	{
		/// <summary>
		/// Drops nOfBytes bytes starting at startIndex by joining the part before that span with
		/// the part after it; for a 10-byte array, start 3 and count 2, the result is bytes 0–2
		/// then bytes 5–9, eight in all.
		/// </summary>
		public static byte[] TruncBytes(byte[] bArray, int startIndex, int nOfBytes)
		{
			return concatBytes(getSubArray(bArray, 0, startIndex),getSubArray(bArray, startIndex + nOfBytes, bArray.Length - startIndex - nOfBytes));
		}
        
        /// <summary>
        /// Folds each element onto an accumulator that starts empty, so an empty list gives a
        /// zero-length array; each element must be a byte[] or the cast throws, and null elements
        /// leave the accumulator unchanged.
        /// </summary>
        public static byte[] concatBytes(ArrayList bArrays)
        {
            byte[] ret = new byte[0];
            for(int i = 0; i< bArrays.Count; i++)
                ret = concatBytes(ret, (byte[])bArrays[i]);

            return ret;		
        }

		/// <summary>
		/// Joins rows 0 to number-1 in order; with number 1 or less the first row itself is
		/// returned, not a copy, and bMatrix needs at least one row.
		/// </summary>
		public static byte[] concatBytes(byte[][] bMatrix, int number)
		{
            byte[] ret = bMatrix[0];
            for(int i=1; i < number; i++)
            {
                ret = concatBytes(ret, bMatrix[i]);
            }
            return ret;	
        }

        public static byte[] concatBytes(byte[][] bMatrix, int startIndex, int number)
        {
            byte[] ret = bMatrix[startIndex];
            // Indices past the last row wrap to the start: with three rows, startIndex 1 and
            // number 4, the loop visits i = 2, 3, 4 and appends rows 2, 0 and 1, giving rows 1, 2,
            // 0, 1.
            for(int i=startIndex+1; i < startIndex + number; i++)
            {
                if (i > bMatrix.Length && (i % bMatrix.Length) != 0) 
                {
                    ret = concatBytes(ret, bMatrix[i % bMatrix.Length]);
                }
                else if ((i % bMatrix.Length) == 0)
                {
                    ret = concatBytes(ret, bMatrix[0]);					
                }
                else
                {
                    ret = concatBytes(ret, bMatrix[i]);
                }
            }
            return ret;	
        }
        
		/// <summary>
		/// When one argument is null the other is returned as is, without copying, and two nulls
		/// give null; a new array is built only when both exist, with bArray1 first.
		/// </summary>
		public static byte[] concatBytes(byte[] bArray1, byte[] bArray2)
		{
			if (bArray1 == null)
			{
				if (bArray2 == null) return null;
				return bArray2;				
			}
			
			if (bArray2 == null)
				return bArray1;

			byte[] retArray = new byte[bArray1.Length + bArray2.Length];
			bArray1.CopyTo(retArray, 0);
			bArray2.CopyTo(retArray, bArray1.Length);

			return retArray;
		}

		public static byte[] ushortToByteArray(ushort val)
		{
			// High byte first: 0x1234 becomes {0x12, 0x34}; ushortToByteArrayLSB gives the
			// reverse.
			byte[] bytes = new byte[] {(byte)((val & 0xFF00) >> 8) , (byte)(val & 0x00FF) };
			return bytes;
		}

		public static byte[] ushortToByteArrayLSB(ushort val)
		{
			byte[] bytes = new byte[] {(byte)(val & 0x00FF) ,(byte)((val & 0xFF00) >> 8) };
			return bytes;
		}

		public static byte[] uintToByteArray(uint val)
		{
			byte[] bytes = new byte[] {(byte)((val & 0xFF000000) >> 24),
										  (byte)((val & 0x00FF0000) >> 16) ,
										  (byte)((val & 0x0000FF00) >> 8), 
										  (byte)(val & 0x000000FF)
									  };
			return bytes;
		}

		public static byte[] intToByteArray(int val)
		{
			// The masks act on the two's-complement bits, so -1 becomes {0xFF, 0xFF, 0xFF, 0xFF}.
			byte[] bytes = new byte[] {(byte)((val & 0xFF000000) >> 24),
										  (byte)((val & 0x00FF0000) >> 16),
										  (byte)((val & 0x0000FF00) >> 8),
										  (byte)(val & 0x000000FF)
									  };
			return bytes;
		}

		public static uint byteArrayToUInt(byte[] val)
		{
			// Any length other than four returns uint.MaxValue as a marker; otherwise byte 0 is
			// the most significant, matching uintToByteArray.
			if (val.Length != 4) return uint.MaxValue;
			return (uint)(val[0] << 24 | val[1] << 16 | val[2] <<8 | val[3]);
		}

		public static int byteArrayToInt(byte[] val)
		{
			// A length other than four returns Int32.MaxValue as a marker; otherwise byte 0 is the
			// most significant, so a first byte of 0x80 or more gives a negative result.
			if (val.Length != 4) return Int32.MaxValue;
			return (val[0] << 24 | val[1] << 16 | val[2] <<8 | val[3]);
		}

        public static ushort byteArrayToUShort(byte[] val)
        {
            if (val.Length != 2) return ushort.MaxValue;
            return (ushort)(val[0] << 8 | val[1]);

        }

		/// <summary>
		/// Writes each byte as two uppercase hex digits plus a space, so {0x0A, 0xFF} gives "0A FF
		/// " with a trailing space; an empty array gives the word "empty".
		/// </summary>
		public static string byteArrayToHexString(byte[] bArray)
		{
			StringBuilder sb = new StringBuilder();
			if (bArray.Length == 0)
			{
				sb.Append("empty");
			}

			for (int i = 0; i < bArray.Length; i ++)
			{
				sb.Append(bArray[i].ToString("X2") + " ");
			}
			
			return sb.ToString();
		}

		public static string byteArrayToCommandHexString(byte[] bArray)
		{
			StringBuilder sb = new StringBuilder();
			if (bArray.Length == 0)
			{
				sb.Append("empty");
			}
			sb.Append("0x");
			for (int i = 0; i < bArray.Length; i ++)
			{
				sb.Append(bArray[i].ToString("X2"));
				if( i < bArray.Length-1)
					sb.Append(",0x");
			}
			
			return sb.ToString();
		}

		public static string byteToHexString(byte byte_val)
		{
			return (byte_val.ToString("X2"));
		}

		public static string byteArrayListToHexString(ArrayList bArray)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < bArray.Count; i ++)
			{
				sb.Append(((byte)bArray[i]).ToString("X2") + " ");
			}
			
			return sb.ToString();
		}

		/// <summary>
		/// "X2" sets a minimum of two digits, not a maximum, so 0x1234 prints as "1234 " and a
		/// negative value prints all eight digits of its two's-complement form.
		/// </summary>
		public static string intArrayToHexString(int[] iArray)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < iArray.Length; i ++)
			{
				sb.Append(iArray[i].ToString("X2") + " ");
			}
			
			return sb.ToString();
		}

        public static string uShortArrayToHexString(ushort[] iArray)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < iArray.Length; i++)
            {
                sb.Append(iArray[i].ToString("X2") + " ");
            }

            return sb.ToString();
        }
		public static string intToHexString(int value)
		{
			return value.ToString("X2");
		}

		public static string boolArrayToString(bool[] bArray)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < bArray.Length; i ++)
			{
				if (bArray[i])
				{
					sb.Append(" 1 ");
				}
				else
				{
					sb.Append(" 0 ");
				}
			}
			
			return sb.ToString();

		}

		public static byte[] hexStringToByteArray(string HexString)
		{
				// converts hex string to byte array
				string str  = removeWhiteSpaces(HexString);
				// Whitespace is stripped first, so "0a ff" and "0AFF" both give {0x0A, 0xFF}.
				int length = str.Length;
				byte[] bytes = new byte[length/2];

				for (int i=0; i<length; i += 2)
				{
					// Any pair that is not valid hex returns an empty array; an odd digit count
					// does too, because the last Substring(i, 2) runs past the end and throws
					// inside this try.
					try 
					{
						bytes[i / 2] = System.Convert.ToByte(str.Substring(i, 2), 16);
					}	
					catch(Exception )
					{
						return (new byte[0]);
					}
				}
	
			return bytes;
		}
		
		public static string removeWhiteSpaces(string s)
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < s.Length; i++)
			{
				if(s[i] != ' ' && s[i] != '\n' && s[i] != '\r' && s[i] != '\v' && s[i] != '\t' && s[i] != '\b' && s[i] != '\f')
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}
		

		/// <summary>
		/// A range that runs past the end returns the input array itself rather than a slice, so
		/// the caller gets more bytes than asked for and shares the source's storage.
		/// </summary>
		public static byte[] getSubArray(byte[] bArray, int startIndex, int nOfBytes)
		{
			if(startIndex + nOfBytes > bArray.Length)
				return bArray;
			
			byte[] b = new byte[nOfBytes];
			System.Array.Copy(bArray, startIndex, b, 0, nOfBytes);
			return b;
		}

		/// <summary>
		/// Keeps only bytes at odd offsets in the range, halving it: range bytes b0 b1 b2 b3 give
		/// {b1, b3}, and with an odd count the last byte is dropped.
		/// </summary>
		public static byte[] getMACSubArray(byte[] bArray, int startIndex, int nOfBytes)
		{
			if(startIndex + nOfBytes > bArray.Length)
				return bArray;

			byte[] b = new byte[nOfBytes/2];
			for(int i=0; i< nOfBytes; i++)
				if(i%2 == 1)
					b[i/2] = bArray[startIndex + i];
			return b;
		}

		public static byte getMSBit(byte[] data)
		{
			return (byte)((data[0]& 0x80) >> 7);
		}

		public static byte[] XOR(byte[] data1, byte[] data2)
		{
			byte[] xorArray = new byte[data1.Length];
			for(int i = 0; i< data1.Length; i++)
				xorArray[i] = (byte)(data1[i] ^ data2[i]);
			return xorArray;
		}

		public static byte[] generateAscendingByteSequence(byte length)
		{
			int seqLength = length;
			// A byte cannot hold 256, so zero stands for a full 256-entry sequence 0 to 255.
			if (length == 0) 
			{
				seqLength = 256;
			}

			byte[] seq = new byte[seqLength];
			for(int i=0; i < seqLength; i++)
			{
				seq[i] = (byte)i;
			}
			return seq;
		}

		public static byte[] generateDescendingByteSequence(byte length)
		{
			byte[] seq = new byte[length];
			for(byte i=0; i < length; i++)
			{
				seq[i] = (byte)(length-1-i);
			}
			return seq;
		}

		public static byte[] zeroArray(int nOfBytes)
		{
			byte[] retVal = new byte[nOfBytes];
			for (int i = 0; i < nOfBytes; i++)
			{
				retVal[i] = 0;
			}
			return retVal;
		}

		public static byte cummulateXOR(byte[] data)
		{
			byte cumul = 0xA5;
			for(int i=0; i < data.Length; i++)
			{
				cumul = (byte)(cumul ^ data[i]);
			}
			return cumul;
		}

		public static void init(byte[] dest_array, byte[] init_array)
		{
			// Copies only the overlapping prefix: a longer destination keeps its tail, a longer
			// source is cut, and a null on either side does nothing.
			if (dest_array == null || init_array == null) return;
			System.Array.Copy(init_array, dest_array, Math.Min(dest_array.Length, init_array.Length));
		}


		public static byte[] inv(byte[] data)
		{
			byte[] retArray = new byte[data.Length];

			for (int i = 0; i < data.Length; i++)
			{
				retArray[i] = (byte)(~data[i]);
			}
			return retArray;
		}

		public static byte[] swapByteOrder(byte[] data)
		{
			byte[] retVal = new byte[data.Length];

			for(int i=0; i < data.Length; i++)
			{
				retVal[data.Length - i - 1] = data[i];
			}
			return retVal;
		}

		public static byte[] getRandomArray(int length)
		{
			byte[] retVal = new byte[length];
			using (RandomNumberGenerator r = RandomNumberGenerator.Create())
			{
				r.GetBytes(retVal);
			}
			return retVal;
		}		

		public static int getMaximumLen(int len1, int len2)
		{
			if (len1 > len2) return len1;
			else return len2;
		}

		public static bool CompareArray(byte[] bArray1, byte[] bArray2)
		{
			if(bArray1.Length != bArray2.Length) return false;
			for (int i = 0; i < bArray1.Length; i++)
			{
				if (bArray1[i] != bArray2[i]) return false;
			}
			return true;
		}

		/// <summary>
		/// Coppies specified number of bytes from one array to another
		/// </summary>
		/// <param name="abSource">source array</param>
		/// <param name="eSrcFirst">Index from where to start copying</param>
		/// <param name="abDestination">destination array</param>
		/// <param name="eDestFirst">Index where to start coping in destination</param>
		/// <param name="eLength">Number of bytes to be copied</param>
		public static byte[] ExtentArrayCopy(byte[] abSource, ulong eSrcFirst, 
			byte[] abDestination, ulong eDestFirst, ulong eLength)
		{
			// Builds a new array of eDestFirst + eLength bytes: the first eDestFirst bytes of
			// abDestination, then eLength bytes of abSource from eSrcFirst. With an empty
			// destination and eDestFirst 0 it is a plain slice; with eDestFirst equal to the
			// destination's length it appends, so 20 bytes plus 12 gives 32.
			byte[] abDest = new byte[(int)(eDestFirst + eLength)];

			System.Array.Copy(abDestination, 0, abDest, 0, (int)eDestFirst );
			System.Array.Copy(abSource, (int)eSrcFirst, abDest, (int)eDestFirst, (int)eLength);
			return abDest;
		}

		public static bool ExtentCompareArray(byte[] abArray1, ulong eStartIndex1, ulong eEndIndex1, byte[] abArray2, ulong eStartIndex2,ulong eEndIndex2)
		{
			byte[] abTmpArray1 = new byte[0];
			byte[] abTmpArray2 = new byte[0];
			// The last argument to ExtentArrayCopy is a byte count from the start index, so
			// eEndIndex1 serves as a slice length here, not an end position.
			abTmpArray1 = ExtentArrayCopy(abArray1, eStartIndex1, abTmpArray1, 0, eEndIndex1);
			abTmpArray2 = ExtentArrayCopy(abArray2, eStartIndex2, abTmpArray2, 0, eEndIndex1);
			if(!CompareArray(abTmpArray1, abTmpArray2))
				return false;
			return true;
		}
		/// <summary>
		/// Tries all 65536 values in the two bytes at bIndexOfValue, low byte first (i = 0x1234
		/// writes 0x34 then 0x12), and recomputes Crc16.CaluclateCRC for each. It stops at the
		/// first value whose two CRC bytes equal abCRCVal. abData is changed in place, so on return
		/// it holds the match, or 0xFF 0xFF if none matched.
		/// </summary>
		public void GetValueFromCRC (byte [] abData, /* in */  ulong bIndexOfValue, /* in */ byte [] abCRCVal /* in */)
		{
			for (ulong i=0; i<256*256;i++)
			{
				byte [] abUpdatedCRCVal = new byte[0];
				abData[bIndexOfValue] = (byte) i;
				abData[bIndexOfValue+1] = (byte) (i >> 8);
				abUpdatedCRCVal = Crc16.CaluclateCRC(abData);
				if (abCRCVal[0] == abUpdatedCRCVal[0] && abCRCVal[1] == abUpdatedCRCVal[1] )
					return;
			}
			Trace.Assert(true);
		}
		/// <summary>
		/// With PaddingMode.None nothing is added, so abSource must be whole 16-byte blocks; qCBC
		/// selects CBC chaining, otherwise ECB, where the IV has no effect.
		/// </summary>
		public static byte [] AESEncryptBlocks(byte[] abKey, /* in */byte [] abSource/* in */, byte[] abIV /* in */, bool qCBC /* in */)
		{
			if (abSource.Length % 16 != 0 ||  abIV.Length != 16)
				Trace.Assert(true);

			Rijndael rijAlg = Rijndael.Create();
			rijAlg.Padding = PaddingMode.None;
			if (qCBC == true)
				rijAlg.Mode = CipherMode.CBC;
			else
				rijAlg.Mode = CipherMode.ECB;

			rijAlg.IV= abIV;
			rijAlg.Key = abKey;
			MemoryStream msEncrypt = new MemoryStream();
			CryptoStream csEncrypt = new CryptoStream(msEncrypt, rijAlg.CreateEncryptor(), CryptoStreamMode.Write);
			csEncrypt.Write(abSource, 0, abSource.Length);
			return msEncrypt.ToArray();
		}
		public static byte [] DESEncryptBlocks(byte[] abKey, /* in */byte [] abSource/* in */, byte[] abIV /* in */, bool qCBC /* in */)
		{
			if (abSource.Length % 8 != 0 ||  abIV.Length != 8  || (abKey.Length != 8 && abKey.Length != 16 && abKey.Length != 24))
				Trace.Assert(true);

			// An 8-byte key selects single DES; any other length goes to TripleDES, which takes
			// 16- or 24-byte keys, and both use 8-byte blocks.
			if (abKey.Length == 8)
			{
				DES rijAlg = DES.Create();
				rijAlg.Padding = PaddingMode.None;

				if (qCBC == true)
					rijAlg.Mode = CipherMode.CBC;
				else
					rijAlg.Mode = CipherMode.ECB;

				rijAlg.IV= abIV;
				rijAlg.Key = abKey;
				MemoryStream msEncrypt = new MemoryStream();
				CryptoStream csEncrypt = new CryptoStream(msEncrypt, rijAlg.CreateEncryptor(), CryptoStreamMode.Write);
				csEncrypt.Write(abSource, 0, abSource.Length);
				return msEncrypt.ToArray();
			}
			else //3-DES
			{
				TripleDES rijAlg = TripleDES.Create();
				rijAlg.Padding = PaddingMode.None;
				if (qCBC == true)
					rijAlg.Mode = CipherMode.CBC;
				else
					rijAlg.Mode = CipherMode.ECB;

				rijAlg.IV= abIV;
				rijAlg.Key = abKey;
				MemoryStream msEncrypt = new MemoryStream();
				CryptoStream csEncrypt = new CryptoStream(msEncrypt, rijAlg.CreateEncryptor(), CryptoStreamMode.Write);
				csEncrypt.Write(abSource, 0, abSource.Length);
				return msEncrypt.ToArray();
			}
		}
		/// <summary>
		/// Returns the last 16-byte block of the CBC ciphertext, which depends on every input
		/// block; the input must already be block-aligned.
		/// </summary>
		public static byte [] AESGetMAC(byte[] abKey, /* in */ byte [] abSource/* in */, byte[] abIV /* in */)
		{
			byte [] abMAC ;
			abMAC = AESEncryptBlocks(abKey, abSource, abIV,true);
			byte [] abLastBlock = new byte[0];
			// last 128-bits is the MAC
			// extract them
			abLastBlock = ExtentArrayCopy(abMAC, (ulong)(abMAC.Length - 16), abLastBlock, 0, 16); 
			return abLastBlock;

		}
		public static byte [] DESGetMAC(byte[] abKey, /* in */ byte [] abSource/* in */, byte[] abIV /* in */)
		{
			byte [] abMAC ;
			abMAC = DESEncryptBlocks(abKey, abSource, abIV,true);
			byte [] abLastBlock = new byte[0];
			// last 64-bits is the MAC
			// extract them
			abLastBlock = ExtentArrayCopy(abMAC, (ulong)(abMAC.Length - 8), abLastBlock, 0, 8); 
			return abLastBlock;
		}

		public static byte [] AESGetCMAC(byte[] abKey, /* in */ byte [] abSource, /* in */byte[] abIV)
		{

			byte [] abTempMac;
			byte [] abZero = new byte[16];
			// One zero block encrypted under ECB gives the base value for both subkeys; the zero
			// IV is ignored in ECB.
			abTempMac = AESEncryptBlocks(abKey, abZero, abZero, false);


			// First subkey: shift the base left one bit and, if its top bit was set, XOR the
			// constant into the last byte.
			byte [] abLeftShiftedTempMac = LeftShift(abTempMac, 1);

			if ((abTempMac[0] & 0x80) == 0x80)
				abLeftShiftedTempMac[15] = (byte) (abLeftShiftedTempMac[15] ^ 0x87);

			byte [] abL2 = LeftShift(abLeftShiftedTempMac, 1);
			if((abLeftShiftedTempMac[0] & 0x80) == 0x80)
				abL2[15] = (byte) (abL2[15] ^ 0x87);

			// An incomplete or empty last block is padded with 0x80 then zeros to the next 16-byte
			// boundary and masked with the second subkey; 20 bytes gain 0x80 and 11 zeros to reach
			// 32, and empty input becomes one block 80 00…00.
			if(abSource.Length % 16 != 0 || abSource.Length == 0)
			{
				byte [] abBlock2 = new byte[16];
				abBlock2[0] = 0x80;
				// Passing the old abSource as destination with its full length as eDestFirst keeps
				// every byte and appends the padding; each step builds a new array, so the
				// caller's array stays unchanged.
				abSource = ExtentArrayCopy(abBlock2, 0, abSource, (ulong)abSource.Length, (ulong)(16 - abSource.Length%16));

				byte [] blockTemp = new byte[0];
				blockTemp = ExtentArrayCopy(abSource,(ulong)(abSource.Length -16), blockTemp, 0, 16);
				blockTemp = XOR(blockTemp, abL2);          
				abSource = ExtentArrayCopy(blockTemp, 0, abSource, (ulong)(abSource.Length -16), 16);
				
			}
			else
			{
				byte [] abBlockTemp = new byte[0];
				abBlockTemp = ExtentArrayCopy(abSource,(ulong)(abSource.Length -16), abBlockTemp, 0, 16);
				abBlockTemp = XOR(abBlockTemp, abLeftShiftedTempMac);
				abSource = ExtentArrayCopy(abBlockTemp, 0, abSource, (ulong)(abSource.Length -16), 16);
			}

			// The prepared message then goes through the plain CBC-MAC with the caller's IV.
			return AESGetMAC (abKey, abSource, abIV);
		}
		
		/// <summary>
		/// Mirrors AESGetCMAC for 8-byte blocks, with 0x1B as the XOR constant instead of 0x87; 5
		/// input bytes, for example, gain 0x80 and two zeros.
		/// </summary>
		public static byte [] DESGetCMAC(byte[] abKey, /* in */ byte [] abSource/* in */, byte[] abIV /* in */)
		{
			byte [] abTempMac;
			byte [] abZero = new byte[8];
			abTempMac = DESEncryptBlocks(abKey, abZero, abZero, false);

			byte [] abLeftShiftedTempMac = LeftShift(abTempMac, 1);

			if ((abTempMac[0] & 0x80) == 0x80)
				abLeftShiftedTempMac[7] = (byte) (abLeftShiftedTempMac[7] ^ 0x1B);

			byte [] abL2 = LeftShift(abLeftShiftedTempMac, 1);
			if((abLeftShiftedTempMac[0] & 0x80) == 0x80)
				abL2[7] = (byte) (abL2[7] ^ 0x1B);

			if(abSource.Length % 8 != 0 || abSource.Length == 0)
			{
				byte [] abBlock2 = new byte[8];
				abBlock2[0] = 0x80;
				abSource = ExtentArrayCopy(abBlock2, 0, abSource, (ulong)abSource.Length, (ulong)(8 - abSource.Length%8));


				byte [] abBlockTemp = new byte[0];
				abBlockTemp = ExtentArrayCopy(abSource,(ulong)(abSource.Length -8), abBlockTemp, 0, 8);
				abBlockTemp = XOR(abBlockTemp, abL2);
				abSource = ExtentArrayCopy(abBlockTemp, 0, abSource, (ulong)(abSource.Length -8), 8);
				
			}
			else
			{
				byte [] abBlockTemp = new byte[0];
				abBlockTemp = ExtentArrayCopy(abSource,(ulong)(abSource.Length -8), abBlockTemp, 0, 8);
				abBlockTemp = XOR(abBlockTemp, abLeftShiftedTempMac);
				abSource = ExtentArrayCopy(abBlockTemp, 0, abSource, (ulong)(abSource.Length -8), 8);
			}

			return DESGetMAC (abKey, abSource, abIV);
		}
		/// <summary>
		/// Rotates, then clears the lowest bit of the last byte; for a one-bit shift, as the CMAC
		/// methods use, that is the only wrapped bit, so the result is a plain shift with zero
		/// fill.
		/// </summary>
		public static byte []  LeftShift(byte [] data, ulong nOfBits)
		{
			byte [] temp = CyclicLeftShift(data, nOfBits);
			temp[temp.Length-1] = (byte)(temp[temp.Length-1] & 0xFE);
			return temp;
		}
		/// <summary>
		/// Treats the array as one bit string, byte 0 first, and rotates it left by N whole bytes
		/// plus D bits. Output byte j takes the low 8-D bits of byte j+N moved up by D and the top
		/// D bits of byte j+N+1 moved down, with indices wrapping; {0x80, 0x01} rotated by 1 gives
		/// {0x00, 0x03}.
		/// </summary>
		public static byte [] CyclicLeftShift(byte [] abData, ulong eNrOfBits)
		{
			byte [] ret = new byte[abData.Length];
			ulong N = eNrOfBits/8;
			ulong D = eNrOfBits % 8;
			for(ulong j = 0; j < (ulong)abData.Length; j++)
			{
				ret[j] = (byte) (((abData[(j+N) % (ulong)abData.Length] & LowerMask(8-D)) << (int)D) |
					((abData[(j+N+1) % (ulong)abData.Length] & (LowerMask(D) << (int)(8-D))) >> (int)(8-D)));
			}
			return ret;
		}
		public static byte [] CyclicRightShift(byte [] data, ulong nOfBits)
		{
			// A right rotation by n equals a left rotation by total bits minus n: two bytes
			// rotated right by 4 become a left rotation by 12.
			return CyclicLeftShift(data, (ulong)(data.Length * 8) - nOfBits);
		}
		/// <summary>
		/// Sets the lowest b bits: 3 gives 0x07, 8 gives 0xFF and 0 gives 0, so in CyclicLeftShift
		/// a D of 0 takes whole bytes and nothing from the next one.
		/// </summary>
		private static byte LowerMask(ulong b)
		{
			ulong nMask =0;
			for (ulong i = 0; i < b; i ++)
			{
				nMask = (ulong)( (1 << (int)i) | (int)nMask);
			}
			return (byte)nMask;
		}
		
    }
}
