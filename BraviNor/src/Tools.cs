/*
 * Exposes native parity encoding and decoding, plus CRC5, CRC8, CRC16, CRC32 and LRC calculation,
 * through instance methods that forward to exported functions. It also supplies constant sets of
 * options, polynomials and presets to pass as their arguments. Each wrapper initializes its
 * output, passes it to the native function by reference and casts the returned ushort to Status_t.
 * The parity wrappers also allocate their output array and then trim it. No state is kept between
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using Word = System.UInt16;
using DWord = System.UInt32;

namespace BraviNor
{
    public class Tools
    {
        /// <summary>
        /// The flags occupy distinct bits, so they can be combined with bitwise OR; DEFAULT sets
        /// none of them.
        /// </summary>
        public static class CrcOption
        {
            public const byte DEFAULT = 0x00;
            public const byte OUPUT_INVERTED = 0x01;
            public const byte MSB_FIRST = 0x02;
            public const byte BITWISE = 0x04;
        }

        
        public static class CrcPolynom
        {
            public const Word    CRC16_POLY_ISO14443 = 0x8408; /**< Reversed polynom, x^16 + x^12 + x^5 + 1 */
            public const DWord   CRC32_POLY_DF8 = 0xEDB88320U; /**< Reversed polynom, x^32 + x^26 + x^23 + x^22 + x^16 + x^12 + x^11 + x^10 + x^8 + x^7 + x^5 + x^4 + x^2 + x^1 + 1 */
            public const byte    CRC8_POLY_EPCUID = 0x1D;  /**< x^8 + x^4 + x^3 + x^2 + 1 */
            /// <summary>
            /// 0x1021 is the non-reversed form of the 0x8408 generator used above.
            /// </summary>
            public const Word    CRC16_POLY_EPCUID = 0x1021;  /**< x^16 + x^12 + x^5 + 1 */
            public const byte    CRC5_POLY_I18000P3 = 0x09;  /**< x^5 + x^3 + 1 */
            /// <summary>
            /// This has the same value as CRC16_POLY_ISO14443 but is typed DWord, so passing it to
            /// CalculateCrc16 needs an explicit cast to Word.
            /// </summary>
            public const DWord   CRC16_POLY_I18000P3 = 0x8408U;  /**< Reversed polynom, x^16 + x^12 + x^5 + 1 */
        }

        public static class CrcPreset
        {
            public const Word    CRC16_PRESET_ISO14443A = 0x6363;
            public const Word    CRC16_PRESET_ISO14443B = 0xFFFF;
            public const DWord   CRC32_PRESET_DF8 = 0xFFFFFFFFU;
            public const byte    CRC8_PRESET_EPC  =   0xFF;
            public const byte    CRC8_PRESET_UID  =   0xFD;
            public const Word    CRC16_PRESET_EPCUID = 0xFFFF;
            public const byte    CRC5_PRESET_I18000P3 = 0x09;
            public const DWord   CRC16_PRESET_I18000P3 = 0xFFFFU;

        }

        public enum ParityOption : byte
        {
            EVEN = 0x00,
            ODD  = 0x01
        };

        [DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern ushort phTools_EncodeParity(byte bOption, byte[] pInBuffer, Word wInBufferLength, byte bInBufferBits, Word wOutBufferSize, byte[] pOutBuffer, ref Word pOutBufferLength, ref byte pOutBufferBits);

        /// <summary>
        /// pOutBuffer starts at wOutBufferSize bytes as room for the native output and is then
        /// trimmed to the length the native call reports. For example, a size of 16 with a reported
        /// length of 5 yields a 5-byte array. The input length is cast to Word, so arrays longer
        /// than 65535 bytes wrap.
        /// </summary>
        public Status_t EncodeParity(ParityOption bMode, byte[] pInBuffer, byte bInBufferBits, Word wOutBufferSize, out byte[] pOutBuffer, out byte pOutBufferBits)
        {
            Status_t status;
            Word wOutBufferLength = 0;
            pOutBufferBits = 0;
            pOutBuffer = new byte[wOutBufferSize];

            status = (Status_t)phTools_EncodeParity((byte)bMode, pInBuffer, (Word)pInBuffer.Length, bInBufferBits, wOutBufferSize, pOutBuffer, ref wOutBufferLength, ref pOutBufferBits);

            // The resize runs even when the status is an error. wOutBufferLength starts at 0, so
            // if the native call leaves it untouched the result is an empty array.
            Array.Resize(ref pOutBuffer, wOutBufferLength);

            return status;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern ushort phTools_DecodeParity(byte bOption, byte[] pInBuffer, Word wInBufferLength, byte bInBufferBits, Word wOutBufferSize, byte[] pOutBuffer, ref Word pOutBufferLength, ref byte pOutBufferBits);

        /// <summary>
        /// Mirrors EncodeParity, with the same sizing, trimming and length rules around the inverse
        /// native call.
        /// </summary>
        public Status_t DecodeParity(ParityOption bMode, byte[] pInBuffer, byte bInBufferBits, Word wOutBufferSize, out byte[] pOutBuffer, out byte pOutBufferBits)
        {
            Status_t status;
            Word wOutBufferLength = 0;
            pOutBufferBits = 0;
            pOutBuffer = new byte[wOutBufferSize];

            status = (Status_t)phTools_DecodeParity((byte)bMode, pInBuffer, (Word)pInBuffer.Length, bInBufferBits, wOutBufferSize, pOutBuffer, ref wOutBufferLength, ref pOutBufferBits);

            Array.Resize(ref pOutBuffer, wOutBufferLength);
            
            return status;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern ushort phTools_CalculateCrc5(byte bOption, byte bPreset, byte bPolynom, byte[] pData, Word wDataLength, ref byte pCrc);

        /// <summary>
        /// wDataLength is passed as given rather than taken from pData.Length, so it decides how
        /// many bytes are covered and must not exceed the array.
        /// </summary>
        public Status_t CalculateCrc5(byte bOption, byte bPreset, byte bPolynom, byte[] pData, Word wDataLength, out byte pCrc)
        {
            // An out parameter must be assigned before it can be passed by ref, so the CRC starts
            // at zero and then holds what the native call writes.
            pCrc = new byte();
           
            return (Status_t)phTools_CalculateCrc5(bOption, bPreset, bPolynom, pData, wDataLength, ref pCrc);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern ushort phTools_CalculateCrc8(byte bOption, byte bPreset, byte bPolynom, byte[] pData, Word wDataLength, ref byte pCrc);
       
        public Status_t CalculateCrc8(byte bOption, byte bPreset, byte bPolynom, byte[] pData, Word wDataLength, out byte pCrc)
        {
            pCrc = new byte();

            return (Status_t)phTools_CalculateCrc8(bOption, bPreset, bPolynom, pData, wDataLength, ref pCrc);
        }

		[DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		static extern ushort phTools_CalculateCrc16(byte bOption, Word wPreset, Word wPolynom, byte[] pData, Word wDataLength, ref Word pCrc);
        
        /// <summary>
        /// Preset and polynomial are Word here, so the DWord I18000P3 constants need an explicit
        /// cast.
        /// </summary>
        public Status_t CalculateCrc16(byte bOption, Word wPreset, Word wPolynom, byte[] pData, Word wDataLength, out Word pCrc)
        {
            pCrc = new ushort();

            return (Status_t)phTools_CalculateCrc16(bOption, wPreset, wPolynom, pData, wDataLength, ref pCrc);
        }

		[DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		static extern ushort phTools_CalculateCrc32(byte bOption, DWord dwPreset, DWord dwPolynom, byte[] pData, Word wDataLength, ref DWord pCrc);
       
        /// <summary>
        /// CRC32_PRESET_DF8 and CRC32_POLY_DF8 match these DWord parameters directly.
        /// </summary>
        public Status_t CalculateCrc32(byte bOption, DWord dwPreset, DWord dwPolynom, byte[] pData, Word wDataLength, out DWord pCrc)
        {
           pCrc = new uint();

           return (Status_t)phTools_CalculateCrc32(bOption, dwPreset, dwPolynom, pData, wDataLength, ref pCrc);
        }

		[DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		static extern ushort phTools_CalculateLrc(byte[] pData, Word wDataLength, ref byte pLrc);
       
        /// <summary>
        /// This follows the same pattern without option, preset or polynomial, and wDataLength
        /// again sets the byte count.
        /// </summary>
        public Status_t CalculateLrc(byte[] pData, Word wDataLength, out byte pLrc)
        {
            pLrc = new byte();

            return (Status_t)phTools_CalculateLrc(pData, wDataLength, ref pLrc);
        }

        public Tools()
        {
        }

        ~Tools()
        {
        }
    }
}
