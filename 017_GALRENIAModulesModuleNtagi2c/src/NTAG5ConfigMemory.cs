using System;
using System.Collections.Generic;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Reads and writes NTAG5 configuration memory blocks through the provider's "NTAG5_Read Config"
    /// and "NTAG5_Write Config" commands, for the security settings pages. A block is named as in
    /// StaticViewModel's configuration map, which holds each address as a decimal string; the
    /// pages hold the values as hex text.
    /// </summary>
    public static class NTAG5ConfigMemory
    {
        public static byte BlockAddress(string name)
        {
            return HexStringConverter.StringToByte(StaticViewModel.Instance.dictConfigDataType[name], MaskType.Number);
        }

        /// <summary>
        /// Reads count blocks of four bytes from the named block on; the reply holds them under
        /// "ConfigValue".
        /// </summary>
        public static Ntagi2cData Read(IProvider provider, string name, int count)
        {
            Ntagi2cData data = new Ntagi2cData();
            data.ArgumentMap.Add("BlockAddr", new List<object> { BlockAddress(name), typeof(byte) });
            data.ArgumentMap.Add("ConfigValue", new List<object> { new byte[count * 4], typeof(byte[]) });
            return provider.ExecuteNtagi2cCommand("NTAG5_Read Config", data);
        }

        /// <summary>
        /// Writes the hex text from the named block on. The service writes whole blocks, so the
        /// bytes are padded with zeros to a multiple of four: "9000" is written as 90 00 00 00.
        /// </summary>
        public static Ntagi2cData Write(IProvider provider, string name, string text)
        {
            byte[] value = HexStringConverter.StringToByteArray(text, MaskType.Hex);
            Array.Resize(ref value, (value.Length + 3) / 4 * 4);
            Ntagi2cData data = new Ntagi2cData();
            data.ArgumentMap.Add("BlockAddr", new List<object> { BlockAddress(name), typeof(byte) });
            data.ArgumentMap.Add("ConfigValue", new List<object> { value, typeof(byte[]) });
            return provider.ExecuteNtagi2cCommand("NTAG5_Write Config", data);
        }

        /// <summary>
        /// The hex text of count bytes of a read value, from offset on.
        /// </summary>
        public static string Hex(byte[] value, int offset, int count)
        {
            byte[] part = new byte[Math.Max(0, Math.Min(count, value.Length - offset))];
            Array.Copy(value, offset, part, 0, part.Length);
            return HexStringConverter.ByteArrayToString2(part, MaskType.Hex);
        }

        /// <summary>
        /// One byte as hex text, bit i set where bits[i] is true: (true, false, true) gives "05".
        /// </summary>
        public static string Compile(params bool[] bits)
        {
            byte value = 0;
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i])
                    value |= (byte)(1 << i);
            }
            return HexStringConverter.ByteToString2(value, MaskType.Hex);
        }
    }
}
