/*
 * Holds the outcome of one operation: a status code, error and info text, timing strings and named
 * arguments. ToArgumentsNameValuePairString turns the argument map into name=value; lines and
 * formats each value with HexStringConverter according to the Type stored beside it.
 */
using System.Collections.Generic;
using System;
using System.Text;

using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace ActionService {
    public sealed class MfpData {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string InfoMessage { get; set; }
        public string ProcessingTime { get; set; }
        public string ProcessingLabel { get; set; }
        private IList<Object> ArgValueList { get; set; }
        /// <summary>
        /// Each list should hold the value at index 0 and its Type at index 1, because the
        /// formatter reads only those two slots and picks its branch from the Type.
        /// </summary>
        public IDictionary<string,IList<Object>> ArgumentMap { get; set; }

        public MfpData() {
            ArgValueList = new List<Object>();
            ArgumentMap = new Dictionary<string,IList<Object>>();
        }

        public string ToArgumentsNameValuePairString() {
            var builder = new StringBuilder();
            foreach(var entry in ArgumentMap) {
                try {
                    // Types are matched exactly, so an entry whose Type has no branch, such as
                    // Int16, adds no text at all.
                    if(typeof(Boolean).Equals(entry.Value[1])) {
                        builder.AppendFormat("{0}={1};\n", entry.Key, HexStringConverter.BoolToString2((Boolean)entry.Value[0], MaskType.A));
                    } else if(typeof(Byte).Equals(entry.Value[1])) {
                        builder.AppendFormat("{0}={1};\n", entry.Key, HexStringConverter.ByteToString2((Byte)entry.Value[0], MaskType.A));
                    } else if(typeof(UInt16).Equals(entry.Value[1])) {
                        builder.AppendFormat("{0}={1};\n", entry.Key, HexStringConverter.UShortToString2((UInt16)entry.Value[0], MaskType.A));
                    } else if(typeof(UInt32).Equals(entry.Value[1])) {
                        builder.AppendFormat("{0}={1};\n", entry.Key, HexStringConverter.UIntToString2((UInt32)entry.Value[0], MaskType.A));
                    } else if(typeof(Int32).Equals(entry.Value[1])) {
                        builder.AppendFormat("{0}={1};\n", entry.Key, HexStringConverter.IntToString2((Int32)entry.Value[0], MaskType.A));
                    } else if(typeof(Int64).Equals(entry.Value[1])) {
                        builder.AppendFormat("{0}={1};\n", entry.Key, HexStringConverter.LongToString2((Int64)entry.Value[0], MaskType.A));
                    } else if(typeof(Byte[]).Equals(entry.Value[1])) {
                        builder.AppendFormat("{0}={1};\n", entry.Key, HexStringConverter.ByteArrayToString2((Byte[])entry.Value[0], MaskType.A));
                    } else if(typeof(UInt16[]).Equals(entry.Value[1])) {
                        // Arrays are written as the key, then each element's text and a space,
                        // then the terminator.
                        builder.AppendFormat("{0}=", entry.Key);
                        foreach(UInt16 i in (UInt16[])entry.Value[0]) {
                            builder.AppendFormat("{0:X4} ", HexStringConverter.UShortToString2(i, MaskType.A));
                        }
                        builder.AppendFormat(";\n");
                    } else if(typeof(String).Equals(entry.Value[1])) {
                        // String entries write only the value and the terminator, with no key.
                        builder.Append((string)entry.Value[0]);
                        builder.Append(";\n");
                    }
                }catch(Exception ex) {
                    builder.AppendFormat("failed to generate History: {0}\n", ex.Message);
                }
            }
            return builder.ToString();
        }
    }
}
