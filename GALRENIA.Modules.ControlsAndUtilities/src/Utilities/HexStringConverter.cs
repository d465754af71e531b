/*
 * Converts between primitive values and their text forms, and builds one-line descriptions of the
 * option, key and key-entry records passed to the SamAV2 and key store types. The formatting
 * methods all take a MaskType: MaskType.Number gives decimal, MaskType.String gives words or raw
 * values, and every other value gives hexadecimal. The parsing methods first remove every "0x" and
 * all whitespace. They then parse in the chosen style and return 0, true or null when the text
 * cannot be read, instead of throwing. The record formatters send each field through BoolToString,
 * ByteToString, ByteArrayToString or UIntToString with MaskType.Hex, so flags print as 0x1 or 0x0
 * and bytes as two padded digits. No state is shared, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using static BraviNor.Hal.SamAV2;
using BraviNor.KeyStore;

using GALRENIA.Resources;


namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
	/// <summary>
	/// All members are static and the class holds no fields, so each result depends only on the
	/// arguments passed.
	/// </summary>
	public class HexStringConverter
	{
		//===============================================================================
		//=====================
		//===== HexString =====
		//=====================

		/**
		 * Method to check if a string is a hex number without "0x" at the beginning.
		 *  @param str: String to check
		 *  @return: True if it is hex.
		 **/
        public static bool IsHexString(String str)
        {
            // Whitespace is stripped before the prefix check, so " 0x1F" still loses its prefix.
            // No null check comes first, so a null string reaches Regex.Replace, which throws
            // ArgumentNullException.
            str = Regex.Replace(str, @"\s", ""); //Remove whitespaces

            // Only a lowercase "0x" at the very start is removed. In "0X1F" the 'X' stays and
            // fails the character test below, so the method returns false.
            if (str.StartsWith("0x"))
            {
                str = str.Remove(0, 2);
            }

            // An empty or all-whitespace string never enters the loop and gives true. Otherwise
            // the first non-hex character ends the scan with false, e.g. "12G4" stops at 'G'.
            foreach (char character in str)
            {
                if (!IsHexChar(character))
                {
                    return false;
                }
            }
            return true;
        }

		/**
		 * Method to check if a character is a hexnumber.
		 * @param character: Character to check
		 * @return: True if character is a hex number.
		 */
        public static bool IsHexChar(char character)
        {
            // The three ASCII ranges accept the digits and the letters A to F in either case.
            // Every other character, including non-ASCII digits, gives false.
            if ((character >= 'A' && character <= 'F') ||
                (character >= 'a' && character <= 'f') ||
                (character >= '0' && character <= '9'))
            {
                return true;
            }
            return false;
        }

		//===============================
		//====== toString Methods ========
		//===============================

		/**
		 * Method to convert a boolean to hex string.
		 * @param value: Boolean you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String BoolToString(Boolean value, MaskType maskType)
		{
			// Only MaskType.String gives words. MaskType.Hex, MaskType.Number and any other value
			// reach the default branch and give "0x1" or "0x0". The record formatters below call
			// this with MaskType.Hex, so every flag they print appears as 0x1 or 0x0.
			switch (maskType)
			{
				case MaskType.String:
					return String.Format("{0}", value ? "true" : "false");

				case MaskType.Hex:
				default:
					return String.Format("0x{0}", value ? "1" : "0");
			}
		}

		/**
		 * Method to convert a boolean to hex string without the "0x" at the
		 * beginning..
		 * @param value: Boolean you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String BoolToString2(Boolean value, MaskType maskType)
		{
			// Branches exactly as BoolToString does, except that the hex branch gives a bare "1"
			// or "0".
			switch (maskType)
			{
				case MaskType.String:
					return String.Format("{0}", value ? "true" : "false");

				case MaskType.Hex:
				default:
					return String.Format("{0}", value ? "1" : "0");
			}
		}

		/**
		 * Method to convert a byte to hex string.
		 * @param Byte: Byte you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String ByteToString(Byte Byte, MaskType maskType = MaskType.Hex)
		{
			// MaskType.Number prints the plain decimal value, e.g. 10 gives "10". Every other
			// mask, MaskType.String included, falls to the hex branch, where X02 pads to two
			// uppercase digits: 10 gives "0x0A" and 255 gives "0xFF".
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", Byte);

				case MaskType.Hex:
				default:
					return String.Format("0x{0:X02}", Byte);
			}
		}

		/**
		 * Method to convert a byte to hex string without the "0x" at the
		 * beginning.
		 * @param Byte: Byte you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String ByteToString2(Byte Byte, MaskType maskType = MaskType.Hex)
		{
			// Same as ByteToString without the prefix, so 10 gives "0A". The fixed width of two
			// digits lets several results be joined into one hex run without separators.
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", Byte);

				case MaskType.Hex:
				default:
					return String.Format("{0:X02}", Byte);
			}
		}

		/**
		 * Method to convert a byte array to string.
		 * @param Bytes: Array you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String ByteArrayToString(Byte[] Bytes, MaskType maskType = MaskType.Hex)
		{
			// A null array yields an empty string. This is why formatters such as KeyEntryToString
			// print "KeyA=" with no value for an unset array instead of throwing.
			if (Bytes == null)
			{
				return String.Empty;
			}

			StringBuilder stringBuilder;
			String hexAlphabet;

			// hexAlphabet is indexed by a nibble value from 0 to 15, and each index maps straight
			// to its uppercase digit.
			hexAlphabet = "0123456789ABCDEF";
			stringBuilder = new StringBuilder();

			switch (maskType)
			{
				// Each byte is appended as its decimal value with no separator, so {1, 23} and
				// {12, 3} both give "123". The result therefore cannot be split back into bytes.
				case MaskType.String:
					foreach (Byte Byte in Bytes)
					{
						stringBuilder.Append(Byte);
					}
					break;

				// MaskType.Number also takes this branch. The prefix is written once, followed by
				// two digits per byte, so an empty array gives just "0x".
				case MaskType.Hex:
				default:
					stringBuilder.Append("0x");

					foreach (Byte Byte in Bytes)
					{
						// Byte >> 4 picks the high nibble and Byte & 0xF the low one, and the high
						// nibble is written first. For example 0x1F gives '1' then 'F', and {0x1F,
						// 0xA0} gives "0x1FA0".
						stringBuilder.Append(hexAlphabet[Byte >> 4]);
						stringBuilder.Append(hexAlphabet[Byte & 0xF]);
					}
					break;
			}

			return stringBuilder.ToString();
		}

		/**
		 * Method to convert a byte array to string without the "0x" at the
		 * beginning.
		 * @param Bytes: Array you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String ByteArrayToString2(Byte[] Bytes, MaskType maskType = MaskType.Hex)
		{
			if (Bytes == null)
			{
				return String.Empty;
			}

			StringBuilder stringBuilder;
			String hexAlphabet;

			hexAlphabet = "0123456789ABCDEF";
			stringBuilder = new StringBuilder();

			// Unlike ByteArrayToString, this variant has a MaskType.Number branch, which reads the
			// whole array as one big-endian number.
			switch (maskType)
			{
				case MaskType.String:
					foreach (Byte Byte in Bytes)
					{
						stringBuilder.Append(Byte);
					}
					break;

				case MaskType.Number:
					// Starts at zero, so an empty array prints "0" in this branch.
					Int64 val = 0;

					foreach (Byte Byte in Bytes)
					{
						// Each step shifts the total one byte left and adds the next byte, so
						// {0x01, 0x02} gives 1 * 256 + 2 = 258 and prints "258". The shift leaves
						// the low eight bits zero, so the addition never carries into them. With
						// more than eight bytes the earliest bytes are shifted out and only the
						// last eight count. When the byte that ends up in the top position has its
						// high bit set, the printed Int64 is negative.
						val = (val << 8) + Byte;
					}

					stringBuilder.Append(val.ToString());
					break;

				case MaskType.Hex:
				default:
					// No prefix is written here, so an empty array gives an empty string, the same
					// result as a null array.
					foreach (Byte Byte in Bytes)
					{
						stringBuilder.Append(hexAlphabet[Byte >> 4]);
						stringBuilder.Append(hexAlphabet[Byte & 0xF]);
					}
					break;
			}

			return stringBuilder.ToString();
		}

		/**
		 * Method to convert a uint16 to hex string.
		 * @param UShort: Integer you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String UShortToString(UInt16 UShort, MaskType maskType)
		{
			// MaskType.Number prints decimal. The hex branch pads to four digits, e.g. 255 gives
			// "0x00FF" and 4660 gives "0x1234".
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", UShort);

				case MaskType.Hex:
				default:
					return String.Format("0x{0:X04}", UShort);
			}
		}

		/**
		 * Method to convert a uint16 to hex string without the "0x" at the
		 * beginning.
		 * @param UShort: Integer you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String UShortToString2(UInt16 UShort, MaskType maskType)
		{
			// Four-digit padding without the prefix, so 255 gives "00FF" and 0 gives "0000".
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", UShort);

				case MaskType.Hex:
				default:
					return String.Format("{0:X04}", UShort);
			}
		}

		/**
		 * Method to convert a uint32 to hex string.
		 * @param uInt: Integer you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String UIntToString(UInt32 UInt, MaskType maskType)
		{
			// Hex output always has at least eight digits, e.g. 1 gives "0x00000001".
			// KucEntryToString relies on this for its Limit and Value fields.
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", UInt);

				case MaskType.Hex:
				default:
					return String.Format("0x{0:X08}", UInt);
			}
		}

		/**
		 * Method to convert a uint32 to hex string without the "0x" at the
		 * beginning.
		 * @param uInt: Integer you want to convert
		 * @param maskType: mask of the returned string (Decimal or hex number)
		 * @return Converted string.
		 */
		public static String UIntToString2(UInt32 UInt, MaskType maskType)
		{
			// Eight-digit padding without the prefix, so 1 gives "00000001".
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", UInt);

				case MaskType.Hex:
				default:
					return String.Format("{0:X08}", UInt);
			}
		}

		/// <summary>
		/// Works like UIntToString but on Int32. In hex a negative value prints its
		/// two's-complement bits, e.g. -1 gives "0xFFFFFFFF", while the Number branch gives "-1".
		/// </summary>
		public static String IntToString(Int32 Int, MaskType maskType)
		{
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", Int);

				case MaskType.Hex:
				default:
					return String.Format("0x{0:X08}", Int);
			}
		}

		/// <summary>
		/// Same as IntToString without the prefix, so -2 gives "FFFFFFFE".
		/// </summary>
		public static String IntToString2(Int32 Int, MaskType maskType)
		{
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", Int);

				case MaskType.Hex:
				default:
					return String.Format("{0:X08}", Int);
			}
		}

		/// <summary>
		/// For this Int64, X08 sets a minimum of eight digits, not a fixed width. For example
		/// 0x123456789 prints as "0x123456789", and -1 prints as "0x" followed by sixteen 'F'
		/// digits.
		/// </summary>
		public static String LongToString(Int64 Long, MaskType maskType)
		{
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", Long);

				case MaskType.Hex:
				default:
					return String.Format("0x{0:X08}", Long);
			}
		}

		/// <summary>
		/// Same digit rule as LongToString without the prefix, so 255 gives "000000FF".
		/// </summary>
		public static String LongToString2(Int64 Long, MaskType maskType)
		{
			switch (maskType)
			{
				case MaskType.Number:
					return String.Format("{0}", Long);

				case MaskType.Hex:
				default:
					return String.Format("{0:X08}", Long);
			}
		}
		
		//===============================
		//====== toXXX Methods ==========
		//===============================
		
		/**
		 * Method to convert a string to a bool.
		 * @param str: String you want to convert
		 * @param maskType: mask of the input string (number, decimal or hex number)
		 * @return Converted bool.
		 */
		public static Boolean StringToBool(String str, MaskType maskType)
		{
			// Starts as true, so a null string yields true. Each branch below can only lower it to
			// false.
			Boolean ret = true;

			if (str == null)
			{
				return ret;
			}

			// Every "0x" anywhere in the string is removed, not only a leading one, and this
			// happens for both masks. So "0xfalse" also matches "false" once the prefix is gone.
			str = str.Replace("0x", ""); //Remove "0x"
			str = Regex.Replace(str, @"\s", ""); //Remove whitespaces

			try
			{
				switch (maskType)
				{
					case MaskType.String:
						// The comparison is exact and case-sensitive: only "false" gives false.
						// "False", "0" or an empty string all give true.
						if (str == "false")
						{
							ret = false;
						}
						break;

					case MaskType.Hex:
					default:
						// Once every '0' character is dropped, any character left counts as true.
						// So "0x00" and "" give false, while "0x10" or "abc" give true, because
						// the text is not checked to be hex.
						str = str.Replace("0", "");

						if (str == "")
						{
							ret = false;
						}
						break;
				}
			}
			catch (Exception)
			{
				// ignored
			}

			return ret;
		}

		/**
		 * Method to convert a string to a byte.
		 * @param str: String you want to convert
		 * @param maskType: mask of the input string (number, decimal or hex number)
		 * @return Converted byte.
		 */
		public static Byte StringToByte(String str, MaskType maskType = MaskType.Hex)
		{
			// A null string returns 0 directly, the same value a failed parse leaves behind.
			Byte ret = 0;

			if (str == null)
			{
				return ret;
			}

			// Because "0x" is removed before the whitespace, "0 x1F" keeps its 'x'. After the
			// spaces go it reads "0x1F", the hex parse fails on 'x' and the method returns 0.
			str = str.Replace("0x", ""); //Remove "0x"
			str = Regex.Replace(str, @"\s", ""); //Remove whitespaces

			try
			{
				switch (maskType)
				{
					case MaskType.Number:
						// NumberStyles.Number reads decimal digits with the current culture's
						// sign, group separator and decimal point. "255" gives 255, while "256" or
						// "-1" overflow and the catch leaves the result at 0.
						ret = Byte.Parse(str, System.Globalization.NumberStyles.Number);
						break;

					case MaskType.Hex:
					default:
						// HexNumber accepts digits and letters in either case, so "ff" gives 255.
						// An empty string, a non-hex character or a value above FF throws and the
						// method returns 0. A returned 0 therefore cannot be told apart from a
						// failed parse.
						ret = Byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
						break;
				}
			}
			catch (Exception)
			{
				// ignored
			}

			return ret;
		}

		/**
		 * Method to convert a string to a uint16.
		 * @param str: String you want to convert
		 * @param maskType: mask of the input string (number, decimal or hex number)
		 * @return Converted uint16.
		 */
		public static UInt16 StringToUShort(String str, MaskType maskType)
		{
			// Null input gives 0 without any parse.
			UInt16 ret = 0;

			if (str == null)
			{
				return ret;
			}

			str = str.Replace("0x", ""); //Remove "0x"
			str = Regex.Replace(str, @"\s", ""); //Remove whitespaces

			try
			{
				switch (maskType)
				{
					case MaskType.Number:
						// "65535" is the largest accepted value; "65536" or a negative number
						// overflows and leaves 0.
						ret = UInt16.Parse(str, System.Globalization.NumberStyles.Number);
						break;

					case MaskType.Hex:
					default:
						// "FFFF" gives 65535, while "10000" overflows and returns 0.
						// UShortToString output parses back once its prefix is stripped.
						ret = UInt16.Parse(str, System.Globalization.NumberStyles.HexNumber);
						break;
				}
			}
			catch (Exception)
			{
				// ignored
			}

			return ret;
		}

		/**
		 * Method to convert a string to a uint32.
		 * @param str: String you want to convert
		 * @param maskType: mask of the input string (number, decimal or hex number)
		 * @return Converted uint32.
		 */
		 public static UInt32 StringToUInt(String str, MaskType maskType)
        {
			// Null input gives 0, which is indistinguishable from an input that parses to zero.
			UInt32 ret = 0;

			if (str == null)
			{
				return ret;
			}

            str = str.Replace("0x", ""); //Remove "0x"
            str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", ""); //Remove whitespaces

			try
			{
				switch (maskType)
				{
					case MaskType.Number:
						// With an unsigned target, "-1" is an overflow, so it returns 0 rather
						// than a wrapped value.
						ret = UInt32.Parse(str, System.Globalization.NumberStyles.Number);
						break;

					case MaskType.Hex:
					default:
						// Up to eight significant hex digits fit, so "FFFFFFFF" gives 4294967295
						// and "100000000" gives 0.
						ret = UInt32.Parse(str, System.Globalization.NumberStyles.HexNumber);
						break;
				}
			}
			catch (Exception)
			{
				// ignored
			}

			return ret;
        }
		
		 /// <summary>
		 /// Follows the same steps as StringToUInt but for Int32: null gives 0, and every "0x" and
		 /// all whitespace are stripped before parsing.
		 /// </summary>
		 public static Int32 StringToInt(String str, MaskType maskType)
        {
			Int32 ret = 0;

			if (str == null)
			{
				return ret;
			}

            str = str.Replace("0x", ""); //Remove "0x"
            str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", ""); //Remove whitespaces

			try
			{
				switch (maskType)
				{
					case MaskType.Number:
						// NumberStyles.Number allows a sign here, so "-5" gives -5.
						ret = Int32.Parse(str, System.Globalization.NumberStyles.Number);
						break;

					case MaskType.Hex:
					default:
						// HexNumber takes no sign. Eight digits with the top bit set are read as
						// two's complement, so "FFFFFFFF" gives -1. That matches what IntToString2
						// prints for -1, so the two round-trip.
						ret = Int32.Parse(str, System.Globalization.NumberStyles.HexNumber);
						break;
				}
			}
			catch (Exception)
			{
				// ignored
			}

			return ret;
        }

		 /// <summary>
		 /// Int64 counterpart of StringToInt, with the same stripping and the same 0 on null or
		 /// failure.
		 /// </summary>
		 public static Int64 StringToLong(String str, MaskType maskType)
        {
			Int64 ret = 0;

			if (str == null)
			{
				return ret;
			}

            str = str.Replace("0x", ""); //Remove "0x"
            str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", ""); //Remove whitespaces

			try
			{
				switch (maskType)
				{
					case MaskType.Number:
						ret = Int64.Parse(str, System.Globalization.NumberStyles.Number);
						break;

					case MaskType.Hex:
					default:
						// Accepts up to sixteen hex digits, so "FFFFFFFFFFFFFFFF" gives -1. A
						// value printed by LongToString parses back to the same number once its
						// prefix is removed.
						ret = Int64.Parse(str, System.Globalization.NumberStyles.HexNumber);
						break;
				}
			}
			catch (Exception)
			{
				// ignored
			}

			return ret;
        }

		/**
		 * Method to convert a string to a byte array.
		 * @param str: String you want to convert
		 * @param maskType: mask of the input string (number, decimal or hex number)
		 * @return Converted byte array.
		 */
		public static Byte[] StringToByteArray(String str, MaskType maskType = MaskType.Hex)
		{
			// Starts as null, and a null input returns null rather than an empty array, so callers
			// must check the result before indexing it.
			Byte[] ret = null;

			if (str == null)
			{
				return ret;
			}

			switch (maskType)
			{
				// This branch takes the text as given and does not remove "0x" or whitespace, so
				// "0x1" becomes three bytes.
				case MaskType.String:
					//Each letter of the string gets an own byte
					Int32 length = str.Length;
					ret = new Byte[length];
					for (int i = 0; i < str.Length; i++)
					{
						// In an unchecked context, casting a char to Byte keeps only the low eight
						// bits of its UTF-16 code unit. So 'A' gives 65, and a character above
						// U+00FF loses its high byte.
						ret[i] = (Byte)str[i];
					}
					break;

				// MaskType.Number also takes this branch and is read as hex.
				case MaskType.Hex:
				default:
					//"0123456789ABCDEF" two letters memory correctly as one byte into the retBytes
					String hexAlp;
					
					// hexAlp is a lookup table indexed by each character's offset from '0' after
					// upper-casing. The entry found there is used as the nibble value.
					hexAlp = "\u0000\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0008\u0009\u0000\u0000\u0000\u0000\u0000\u0000\u0000\u000A\u000B\u000C\u000D\u000E\u000F";
					
					// "0x" and whitespace are removed the same way as in the parse methods above,
					// so the same text forms are accepted.
					str = str.Replace("0x", ""); //Remove "0x"
					str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", ""); //Remove whitespaces

					//pad with 0
					int r = str.Length % 2;
					// An odd count gets a '0' appended at the end, so the last digit becomes the
					// high nibble of the final byte. For example "ABC" becomes "ABC0" and yields
					// two bytes, the second with C as its high nibble.
					if (r == 1)
					{
						str += "0";
					}

					// After padding the length is even, so the output holds exactly half as many
					// bytes as characters. An empty string gives an empty array.
					length = str.Length / 2;
					ret = new Byte[length];

					uint j = 0; //Byte array index
					// i walks the characters two at a time while j counts output bytes. The
					// padding above ensures that str[i+1] always exists.
					for (int i = 0; i < str.Length; j++)
					{
						// char.ToUpper lets lowercase letters use the same entries as uppercase
						// ones, and subtracting 0x30 turns '0' into index 0. No character check is
						// made, and this method catches nothing. A character below '0' or beyond
						// the end of hexAlp gives an index outside the table, and the indexing
						// throws. The first character of each pair fills the high nibble and the
						// second is OR-ed into the low nibble.
						ret[j] = (Byte)(hexAlp[char.ToUpper(str[i])-0x30] << 4);
						ret[j] |= (Byte)(hexAlp[char.ToUpper(str[i+1])-0x30]);
						i += 2;
					}

                    break;
			}

			return ret;
		}

        /// <summary>
        /// The value is printed through its own ToString, with no null check, as a single line
        /// ending in ";\n".
        /// </summary>
        public static String PKI_HashAlgorithmToString(PKI_HashAlgorithm data)
        {
            StringBuilder builder = new StringBuilder();
            
            builder.AppendFormat("HashAlgorithm: Alg={0};\n", data.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// Same single-line form as PKI_HashAlgorithmToString, labelled "LockUnlock: Mode=".
        /// </summary>
        public static String LockUnlock_ModeToString(LockUnlock_Mode data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("LockUnlock: Mode={0};\n", data.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// Single-line form built from the value's ToString, labelled with the host mode.
        /// </summary>
        public static String AuthenticateHost_HostModeToString(AuthenticateHost_HostMode data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("AuthenticateHost: HostMode={0};\n", data.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// Most record formatters below follow one pattern. Each writes a label and returns "label
        /// null;\n" for a null record. Otherwise it lists each field as name=value separated by ",
        /// " and closes with ";\n". Flags use BoolToString with MaskType.Hex, so true prints as
        /// 0x1.
        /// </summary>
        public static String AuthenticateHost_AuthModeToString(AuthenticateHost_AuthMode data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("AuthenticateHost_AuthMode: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            // Each field is written by its own line, so a field added to the record appears in the
            // output only once a line for it is added here.
            builder.AppendFormat("diversifyDESWithOneEncRound={0}, ", BoolToString(data.diversifyDESWithOneEncRound, MaskType.Hex));
            builder.AppendFormat("useKeyDiversification={0}, ", BoolToString(data.useKeyDiversification, MaskType.Hex));
            builder.AppendFormat("useLCForCMAC={0}, ", BoolToString(data.useLCForCMAC, MaskType.Hex));
            builder.AppendFormat("useNewDiversification={0}, ", BoolToString(data.useNewDiversification, MaskType.Hex));
            builder.AppendFormat("useSecretKey={0};\n", BoolToString(data.useSecretKey, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Five flags print in a fixed order, e.g. "setBufferCont=0x1, setBufferFirst=0x0, ..." up
        /// to setTXChaining.
        /// </summary>
        public static String Buffering_OptionToString(Buffering_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("Buffering_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("setBufferCont={0}, ", BoolToString(data.setBufferCont, MaskType.Hex));
            builder.AppendFormat("setBufferFirst={0}, ", BoolToString(data.setBufferFirst, MaskType.Hex));
            builder.AppendFormat("setBufferLast={0}, ", BoolToString(data.setBufferLast, MaskType.Hex));
            builder.AppendFormat("setRXChaining={0}, ", BoolToString(data.setRXChaining, MaskType.Hex));
            builder.AppendFormat("setTXChaining={0};\n", BoolToString(data.setTXChaining, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Holds one flag, so the whole output is e.g. "ChangeKeyEntry_Option: sentPlain=0x0;\n".
        /// </summary>
        public static String ChangeKeyEntry_OptionToString(ChangeKeyEntry_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ChangeKeyEntry_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("sentPlain={0};\n", BoolToString(data.sentPlain, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// The eight update flags print in the order listed, and only the last one closes the line
        /// with ";\n".
        /// </summary>
        public static String ChangeKeyEntry_ProMasToString(ChangeKeyEntry_ProMas data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ChangeKeyEntry_ProMas: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("keyVersionsSentSeparately={0}, ", BoolToString(data.keyVersionsSentSeparately, MaskType.Hex));
            builder.AppendFormat("updateDFAid_DFKeyNo={0}, ", BoolToString(data.updateDFAid_DFKeyNo, MaskType.Hex));
            builder.AppendFormat("updateKeyNoCEK_KeyVCEK={0}, ", BoolToString(data.updateKeyNoCEK_KeyVCEK, MaskType.Hex));
            builder.AppendFormat("updateKeyVa={0}, ", BoolToString(data.updateKeyVa, MaskType.Hex));
            builder.AppendFormat("updateKeyVb={0}, ", BoolToString(data.updateKeyVb, MaskType.Hex));
            builder.AppendFormat("updateKeyVc={0}, ", BoolToString(data.updateKeyVc, MaskType.Hex));
            builder.AppendFormat("updateRefNoKUC={0}, ", BoolToString(data.updateRefNoKUC, MaskType.Hex));
            builder.AppendFormat("updateSET_ExtSET={0};\n", BoolToString(data.updateSET_ExtSET, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// One-flag record; a set flag prints "sentPlain=0x1;\n".
        /// </summary>
        public static String ChangeKUCEntry_OptionToString(ChangeKUCEntry_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ChangeKUCEntry_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("sentPlain={0};\n", BoolToString(data.sentPlain, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Three flags; updateLimit closes the line.
        /// </summary>
        public static String ChangeKUCEntry_ProMasToString(ChangeKUCEntry_ProMas data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ChangeKUCEntry_ProMas: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("updateKeyNoCKUC={0}, ", BoolToString(data.updateKeyNoCKUC, MaskType.Hex));
            builder.AppendFormat("updateKeyVCKUC={0}, ", BoolToString(data.updateKeyVCKUC, MaskType.Hex));
            builder.AppendFormat("updateLimit={0};\n", BoolToString(data.updateLimit, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Five disable flags print as 0x1 or 0x0, with disableMACVerify last.
        /// </summary>
        public static String DisableCrypto_ProMasToString(DisableCrypto_ProMas data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("DisableCrypto_ProMas: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("disableChangeKeyPICC={0}, ", BoolToString(data.disableChangeKeyPICC, MaskType.Hex));
            builder.AppendFormat("disableDecryption={0}, ", BoolToString(data.disableDecryption, MaskType.Hex));
            builder.AppendFormat("disableEncryption={0}, ", BoolToString(data.disableEncryption, MaskType.Hex));
            builder.AppendFormat("disableMACGenerate={0}, ", BoolToString(data.disableMACGenerate, MaskType.Hex));
            builder.AppendFormat("disableMACVerify={0};\n", BoolToString(data.disableMACVerify, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Two flags; encryptedDump ends the line.
        /// </summary>
        public static String DumpSecretKey_CryptoToString(DumpSecretKey_Crypto data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("DumpSecretKey_Crypto: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("diversifiedDump={0}, ", BoolToString(data.diversifiedDump, MaskType.Hex));
            builder.AppendFormat("encryptedDump={0};\n", BoolToString(data.encryptedDump, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// logicalChannelNo is a byte printed with two hex digits, so 3 gives
        /// "logicalChannelNo=0x03".
        /// </summary>
        public static String DumpSessionKey_CryptoToString(DumpSessionKey_Crypto data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("DumpSessionKey_Crypto: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("encrypt={0}, ", BoolToString(data.encrypt, MaskType.Hex));
            builder.AppendFormat("logicalChannelNo={0};\n", ByteToString(data.logicalChannelNo, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// The output spans three lines. The key fields end in ";\n", then KeySetToString and
        /// KeyExtSetToString each add a line of their own, so the label appears twice, as in
        /// "KeySet=KeySet: ...".
        /// </summary>
        public static String KeyEntryToString(KeyEntry data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("KeyEntry: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            // Byte-array fields go through ByteArrayToString, so a null key prints an empty value
            // and a set key prints one prefixed hex run such as "0x00112233".
            builder.AppendFormat("DF_AID={0}, ", ByteArrayToString(data.DF_AID, MaskType.Hex));
            builder.AppendFormat("DF_KeyNo={0}, ", ByteToString(data.DF_KeyNo, MaskType.Hex));
            builder.AppendFormat("KeyA={0}, ", ByteArrayToString(data.KeyA, MaskType.Hex));
            builder.AppendFormat("KeyB={0}, ", ByteArrayToString(data.KeyB, MaskType.Hex));
            builder.AppendFormat("KeyC={0}, ", ByteArrayToString(data.KeyC, MaskType.Hex));
            builder.AppendFormat("KeyNoCEK={0}, ", ByteToString(data.KeyNoCEK, MaskType.Hex));
            builder.AppendFormat("KeyVCEK={0}, ", ByteToString(data.KeyVCEK, MaskType.Hex));
            builder.AppendFormat("RefNoKUC={0}, ", ByteToString(data.RefNoKUC, MaskType.Hex));
            builder.AppendFormat("VersionA={0}, ", ByteToString(data.VersionA, MaskType.Hex));
            builder.AppendFormat("VersionB={0}, ", ByteToString(data.VersionB, MaskType.Hex));
            builder.AppendFormat("VersionC={0};\n", ByteToString(data.VersionC, MaskType.Hex));
            // A null SET or ExtSET is handled inside the helper and gives "KeySet=KeySet:
            // null;\n".
            builder.AppendFormat("KeySet={0}", KeySetToString(data.SET));
            builder.AppendFormat("KeyExtSet={0}", KeyExtSetToString(data.ExtSET));

            return builder.ToString();
        }


        /// <summary>
        /// keyClass is printed through its own ToString after the two flags, with no null check of
        /// its own.
        /// </summary>
        public static String KeyExtSetToString(KeyEntry.KeyExtSet data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("KeyExtSet: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("allowDumpSecret={0}, ", BoolToString(data.allowDumpSecret, MaskType.Hex));
            builder.AppendFormat("diversifiedUseOnly={0}, ", BoolToString(data.diversifiedUseOnly, MaskType.Hex));
            builder.AppendFormat("KeyClass={0};\n", data.keyClass.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// Eleven flags print before keyType, which closes the line through its own ToString.
        /// </summary>
        public static String KeySetToString(KeyEntry.KeySet data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("KeySet: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("allowCryptoWithSecretKey={0}, ", BoolToString(data.allowCryptoWithSecretKey, MaskType.Hex));
            builder.AppendFormat("allowDumpSessionKey={0}, ", BoolToString(data.allowDumpSessionKey, MaskType.Hex));
            builder.AppendFormat("authKeyAV2={0}, ", BoolToString(data.authKeyAV2, MaskType.Hex));
            builder.AppendFormat("lockKeyAV2={0}, ", BoolToString(data.lockKeyAV2, MaskType.Hex));
            builder.AppendFormat("disableChangeKeyPICC={0}, ", BoolToString(data.disableChangeKeyPICC, MaskType.Hex));
            builder.AppendFormat("disableDecryption={0}, ", BoolToString(data.disableDecryption, MaskType.Hex));
            builder.AppendFormat("disabledKeyEntry={0}, ", BoolToString(data.disabledKeyEntry, MaskType.Hex));
            builder.AppendFormat("disableEncryption={0}, ", BoolToString(data.disableEncryption, MaskType.Hex));
            builder.AppendFormat("disableMACGenerate={0}, ", BoolToString(data.disableMACGenerate, MaskType.Hex));
            builder.AppendFormat("disableMACVerify={0}, ", BoolToString(data.disableMACVerify, MaskType.Hex));
            builder.AppendFormat("enableCMACProtectionAV1={0}, ", BoolToString(data.enableCMACProtectionAV1, MaskType.Hex));
            builder.AppendFormat("keepIV={0}, ", BoolToString(data.keepIV, MaskType.Hex));
            builder.AppendFormat("KeyType={0};\n", data.keyType.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// Counter record whose two key bytes print as two hex digits each.
        /// </summary>
        public static String KucEntryToString(KucEntry data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("KucEntry: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("KeyNoCKUC={0}, ", ByteToString(data.KeyNoCKUC, MaskType.Hex));
            builder.AppendFormat("KeyVCKUC={0}, ", ByteToString(data.KeyVCKUC, MaskType.Hex));
            // Limit and Value are cast to UInt32 before printing, so each shows eight hex digits:
            // 100 gives "0x00000064".
            builder.AppendFormat("Limit={0}, ", UIntToString((UInt32)data.Limit, MaskType.Hex));
            builder.AppendFormat("Value={0};\n", UIntToString((UInt32)data.Value, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// One-flag record; a null record prints "MfAuthenticate_Option: null;\n".
        /// </summary>
        public static String MfAuthenticate_OptionToString(MfAuthenticate_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("MfAuthenticate_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("useKeyDiversification={0};\n", BoolToString(data.useKeyDiversification, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Two flags; useKeyDiversification closes the line.
        /// </summary>
        public static String MfAuthenticateReadWrite_CmdSettingToString(MfAuthenticateReadWrite_CmdSetting data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("MfAuthenticateReadWrite_CmdSetting: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("keyInformationProvided={0}, ", BoolToString(data.keyInformationProvided, MaskType.Hex));
            builder.AppendFormat("useKeyDiversification={0};\n", BoolToString(data.useKeyDiversification, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Two flags, one for each key, with diversifyKeyB last.
        /// </summary>
        public static String MfChangeKey_KeyCompMethToString(MfChangeKey_KeyCompMeth data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("MfChangeKey_KeyCompMeth: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("diversifyKeyA={0}, ", BoolToString(data.diversifyKeyA, MaskType.Hex));
            builder.AppendFormat("diversifyKeyB={0};\n", BoolToString(data.diversifyKeyB, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// One flag, so the output is e.g. "MfRead_Option: multiblockRead=0x1;\n".
        /// </summary>
        public static String MfRead_OptionToString(MfRead_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("MfRead_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("multiblockRead={0};\n", BoolToString(data.multiblockRead, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Five flags; setBufferLast ends the line.
        /// </summary>
        public static String MfWrite_OptionToString(MfWrite_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("MfWrite_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("mifareUlWrite={0}, ", BoolToString(data.mifareUlWrite, MaskType.Hex));
            builder.AppendFormat("multiblockWrite={0}, ", BoolToString(data.multiblockWrite, MaskType.Hex));
            builder.AppendFormat("setBufferCont={0}, ", BoolToString(data.setBufferCont, MaskType.Hex));
            builder.AppendFormat("setBufferFirst={0}, ", BoolToString(data.setBufferFirst, MaskType.Hex));
            builder.AppendFormat("setBufferLast={0};\n", BoolToString(data.setBufferLast, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Six flags, with firstFrame printed before the buffer and chaining flags.
        /// </summary>
        public static String PKI_GenerateHash_OptionToString(PKI_GenerateHash_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("PKI_GenerateHash_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("firstFrame={0}, ", BoolToString(data.firstFrame, MaskType.Hex));
            builder.AppendFormat("setBufferCont={0}, ", BoolToString(data.setBufferCont, MaskType.Hex));
            builder.AppendFormat("setBufferFirst={0}, ", BoolToString(data.setBufferFirst, MaskType.Hex));
            builder.AppendFormat("setBufferLast={0}, ", BoolToString(data.setBufferLast, MaskType.Hex));
            builder.AppendFormat("setRXChaining={0}, ", BoolToString(data.setRXChaining, MaskType.Hex));
            builder.AppendFormat("setTXChaining={0};\n", BoolToString(data.setTXChaining, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// One flag; importSettingsOnly closes the line.
        /// </summary>
        public static String PKI_ImportKey_OptionToString(PKI_ImportKey_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("PKI_ImportKey_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("importSettingsOnly={0};\n", BoolToString(data.importSettingsOnly, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Byte arrays such as N, P and Q print as full hex runs, so the line grows with the key
        /// size. It ends with ";\n" before the set line follows.
        /// </summary>
        public static String PKI_KeyEntryToString(PKI_KeyEntry data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("PKI_KeyEntry: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("DP={0}, ", ByteArrayToString(data.DP, MaskType.Hex));
            builder.AppendFormat("DQ={0}, ", ByteArrayToString(data.DQ, MaskType.Hex));
            builder.AppendFormat("e={0}, ", ByteArrayToString(data.e, MaskType.Hex));
            builder.AppendFormat("IPQ={0}, ", ByteArrayToString(data.IPQ, MaskType.Hex));
            builder.AppendFormat("KeyNoCEK={0}, ", ByteToString(data.KeyNoCEK, MaskType.Hex));
            builder.AppendFormat("KeyVCEK={0}, ", ByteToString(data.KeyVCEK, MaskType.Hex));
            builder.AppendFormat("N={0}, ", ByteArrayToString(data.N, MaskType.Hex));
            builder.AppendFormat("P={0}, ", ByteArrayToString(data.P, MaskType.Hex));
            builder.AppendFormat("Q={0}, ", ByteArrayToString(data.Q, MaskType.Hex));
            builder.AppendFormat("RefNoKUC={0};\n", ByteToString(data.RefNoKUC, MaskType.Hex));
            // PKI_KeyEntrySetToString writes its own label and newline, so
            // "KeyEntrySet=PKI_KeyEntrySet: ..." forms a second line.
            builder.AppendFormat("KeyEntrySet={0}", PKI_KeyEntrySetToString(data.PKISet));

            return builder.ToString();
        }


        /// <summary>
        /// Seven flags; privateKeyIncluded closes the line.
        /// </summary>
        public static String PKI_KeyEntrySetToString(PKI_KeyEntry.PKI_Set data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("PKI_KeyEntrySet: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("allowPrivateKeyExport={0}, ", BoolToString(data.allowPrivateKeyExport, MaskType.Hex));
            builder.AppendFormat("CRTRepresentation={0}, ", BoolToString(data.CRTRepresentation, MaskType.Hex));
            builder.AppendFormat("disabledEncryptionHandling={0}, ", BoolToString(data.disabledEncryptionHandling, MaskType.Hex));
            builder.AppendFormat("disabledKeyEntry={0}, ", BoolToString(data.disabledKeyEntry, MaskType.Hex));
            builder.AppendFormat("disabledSignatureHandling={0}, ", BoolToString(data.disabledSignatureHandling, MaskType.Hex));
            builder.AppendFormat("enabledUpdateKeyEntries={0}, ", BoolToString(data.enabledUpdateKeyEntries, MaskType.Hex));
            builder.AppendFormat("privateKeyIncluded={0};\n", BoolToString(data.privateKeyIncluded, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// One flag; the label written is the parameter's type name.
        /// </summary>
        public static String PKI_GenerateKey_OptionToString(PKIGenerateKey_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("PKIGenerateKey_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("fixedExponent={0};\n", BoolToString(data.fixedExponent, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// numMACBytes is a byte printed through ByteToString, so 8 gives "numMACBytes=0x08".
        /// </summary>
        public static String VerifyGenerateMAC_NumToString(VerifyGenerateMAC_Num data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("VerifyGenerateMAC_Num: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("numMACBytes={0}, ", ByteToString(data.numMACBytes, MaskType.Hex));
            builder.AppendFormat("useMFPTruncation={0};\n", BoolToString(data.useMFPTruncation, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Single line built from the key type's own ToString.
        /// </summary>
        public static String KeyStoreKeyTypeToString(KeyType data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("KeyStore KeyType={0};\n", data.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// Each element gives one line with its index in every field name, e.g. "ATQA[0]=0x0400,
        /// SAK[0]=0x08, UID[0]=...;\n". One extra "\n" then closes the list, so an empty array
        /// gives the label followed by a blank line.
        /// </summary>
        public static String ActivateIdleParamsArrayToString(ActivateIdleParams[] data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ActivateIdleParamsArray: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            for (int i = 0; i < data.Length; i++)
            {
                // Atqa and Uid go through ByteArrayToString, so a null array in an element prints
                // as an empty value.
                builder.AppendFormat("ATQA[{0}]={1}, ", i, ByteArrayToString(data[i].Atqa, MaskType.Hex));
                builder.AppendFormat("SAK[{0}]={1}, ", i, ByteToString(data[i].Sak, MaskType.Hex));
                builder.AppendFormat("UID[{0}]={1};\n", i, ByteArrayToString(data[i].Uid, MaskType.Hex));
            }

            builder.AppendFormat("\n");

            return builder.ToString();
        }


        /// <summary>
        /// Three filter flags; applyTime closes the line.
        /// </summary>
        public static String ActivateIdle_OptionToString(ActivateIdle_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ActivateIdle_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("applyAtqaFilter={0}, ", BoolToString(data.applyAtqaFilter, MaskType.Hex));
            builder.AppendFormat("applySakFilter={0}, ", BoolToString(data.applySakFilter, MaskType.Hex));
            builder.AppendFormat("applyTime={0};\n", BoolToString(data.applyTime, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// kdf is printed through its own ToString between the two flags.
        /// </summary>
        public static String AuthenticateMFP_OptionToString(AuthenticateMFP_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("AuthenticateMFP_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("authenticateFirst={0}, ", BoolToString(data.authenticateFirst, MaskType.Hex));
            builder.AppendFormat("KDF={0}, ", data.kdf.ToString());
            builder.AppendFormat("mifareEnciphered={0};\n", BoolToString(data.mifareEnciphered, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// One flag; a null record prints the label followed by "null;\n".
        /// </summary>
        public static String AuthenticateMifare_OptionToString(AuthenticateMifare_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("AuthenticateMifare_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("useKeyDiversification={0};\n", BoolToString(data.useKeyDiversification, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Four diversification flags; useOneDiversificationEncRound ends the line.
        /// </summary>
        public static String AuthenticatePICC_AuthModeToString(AuthenticatePICC_AuthMode data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("AuthenticatePICC_AuthMode: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("selectionByDesfireKeyNo={0}, ", BoolToString(data.selectionByDesfireKeyNo, MaskType.Hex));
            builder.AppendFormat("useDiversification={0}, ", BoolToString(data.useDiversification, MaskType.Hex));
            builder.AppendFormat("useNewDiversification={0}, ", BoolToString(data.useNewDiversification, MaskType.Hex));
            builder.AppendFormat("useOneDiversificationEncRound={0};\n", BoolToString(data.useOneDiversificationEncRound, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Single line built from the mode's own ToString.
        /// </summary>
        public static String AuthenticatePICC_ISOModeToString(AuthenticatePICC_ISOMode data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("AuthenticatePICC_ISOMode: mode={0};\n", data.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// Four flags, covering diversification of both keys and key retrieval.
        /// </summary>
        public static String ChangeKeyMifare_OptionToString(ChangeKeyMifare_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ChangeKeyMifare_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("diversifyKeyA={0}, ", BoolToString(data.diversifyKeyA, MaskType.Hex));
            builder.AppendFormat("diversifyKeyB={0}, ", BoolToString(data.diversifyKeyB, MaskType.Hex));
            builder.AppendFormat("retrieveEncrypted={0}, ", BoolToString(data.retrieveEncrypted, MaskType.Hex));
            builder.AppendFormat("retrieveKey={0};\n", BoolToString(data.retrieveKey, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Single line built from the command's own ToString.
        /// </summary>
        public static String ChangeKeyMfp_CmdToString(ChangeKeyMfp_Cmd data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ChangeKeyMfp_Cmd: cmd={0};\n", data.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// desfireKeyNo prints as two hex digits after the master key flag, e.g.
        /// "desfireKeyNo=0x01;\n".
        /// </summary>
        public static String ChangeKeyPICC_CfgToString(ChangeKeyPICC_Cfg data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ChangeKeyPICC_Cfg: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("changeMasterKey={0}, ", BoolToString(data.changeMasterKey, MaskType.Hex));
            builder.AppendFormat("desfireKeyNo={0};\n", ByteToString(data.desfireKeyNo, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Six flags covering the current and new key; useNewKeyOnly closes the line.
        /// </summary>
        public static String ChangeKeyPICC_KeyCompMethToString(ChangeKeyPICC_KeyCompMeth data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("ChangeKeyPICC_KeyCompMeth: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("diversifyCurrentKey={0}, ", BoolToString(data.diversifyCurrentKey, MaskType.Hex));
            builder.AppendFormat("diversifyNewKey={0}, ", BoolToString(data.diversifyNewKey, MaskType.Hex));
            builder.AppendFormat("oneDivEncRoundCurrentKey={0}, ", BoolToString(data.oneDivEncRoundCurrentKey, MaskType.Hex));
            builder.AppendFormat("oneDivEncRoundNewKey={0}, ", BoolToString(data.oneDivEncRoundNewKey, MaskType.Hex));
            builder.AppendFormat("useNewDiversification={0}, ", BoolToString(data.useNewDiversification, MaskType.Hex));
            builder.AppendFormat("useNewKeyOnly={0};\n", BoolToString(data.useNewKeyOnly, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// commandResponse is printed through its own ToString before the three buffer flags.
        /// </summary>
        public static String CombinedReadWriteMfp_OptionToString(CombinedReadWriteMfp_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("CombinedReadWriteMfp_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("commandResponse={0}, ", data.commandResponse.ToString());
            builder.AppendFormat("setBufferCont={0}, ", BoolToString(data.setBufferCont, MaskType.Hex));
            builder.AppendFormat("setBufferFirst={0}, ", BoolToString(data.setBufferFirst, MaskType.Hex));
            builder.AppendFormat("setBufferLast={0};\n", BoolToString(data.setBufferLast, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Six flags; withEncDataLength ends the line.
        /// </summary>
        public static String DecipherData_OptionToString(DecipherData_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("DecipherData_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("setBufferCont={0}, ", BoolToString(data.setBufferCont, MaskType.Hex));
            builder.AppendFormat("setBufferFirst={0}, ", BoolToString(data.setBufferFirst, MaskType.Hex));
            builder.AppendFormat("setBufferLast={0}, ", BoolToString(data.setBufferLast, MaskType.Hex));
            builder.AppendFormat("setRXChaining={0}, ", BoolToString(data.setRXChaining, MaskType.Hex));
            builder.AppendFormat("setTXChaining={0}, ", BoolToString(data.setTXChaining, MaskType.Hex));
            builder.AppendFormat("withEncDataLength={0};\n", BoolToString(data.withEncDataLength, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// One flag; the label is followed by a space only, so a set flag prints "Deselect_FreeCid
        /// forceFreeing=0x1;\n".
        /// </summary>
        public static String Deselect_FreeCidToString(Deselect_FreeCid data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("Deselect_FreeCid ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("forceFreeing={0};\n", BoolToString(data.forceFreeing, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// Two flags around desfireKeyNo, which prints as two hex digits.
        /// </summary>
        public static String DESFireChangeKeyPICC_CfgToString(DESFireChangeKeyPICC_Cfg data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("DESFireChangeKeyPICC_Cfg ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("changeMasterKey={0}, ", BoolToString(data.changeMasterKey, MaskType.Hex));
            builder.AppendFormat("desfireKeyNo={0}, ", ByteToString(data.desfireKeyNo, MaskType.Hex));
            builder.AppendFormat("useISO7816_4_APDU={0};\n", BoolToString(data.useISO7816_4_APDU, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// offset prints as two hex digits, and writeMode through its own ToString.
        /// </summary>
        public static String DESFireReadWriteX_CryptoToString(DESFireReadWriteX_Crypto data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("DESFireReadWriteX_Crypto ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("offset={0}, ", ByteToString(data.offset, MaskType.Hex));
            builder.AppendFormat("writeMode={0};\n", data.writeMode.ToString());

            return builder.ToString();
        }


        /// <summary>
        /// One flag; killPICCAuthOnly closes the line.
        /// </summary>
        public static String KillAuthentication_OptionToString(KillAuthentication_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("KillAuthentication_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("killPICCAuthOnly={0};\n", BoolToString(data.killPICCAuthOnly, MaskType.Hex));

            return builder.ToString();
        }


        /// <summary>
        /// One flag, so the output is e.g. "MfpProximityCheck_Option: randomVpcProcessing=0x0;\n".
        /// </summary>
        public static String MfpProximityCheck_OptionToString(MfpProximityCheck_Option data)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("MfpProximityCheck_Option: ");
            if (data == null)
            {
                builder.AppendFormat("null;\n");
                return builder.ToString();
            }

            builder.AppendFormat("randomVpcProcessing={0};\n", BoolToString(data.randomVpcProcessing, MaskType.Hex));

            return builder.ToString();
        }
	}
}
