/*
 * Holds the request or reply for one operation: a status code, message texts and timing text, plus
 * ArgumentMap, where each named argument is a list of value then Type.
 * ToArgumentsNameValuePairString walks that map and writes one line per entry, choosing a
 * formatter by the stored Type. Entries whose Type is not one of the eight listed produce no
 * output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Utilities = GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace ActionService
{
    public sealed class MfcData
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string InfoMessage { get; set; }
        public string ProcessingTime { get; set; }
        private IList<object> ArgValueList { get; set; }
        /// <summary>
        /// Each list is expected to hold the value at index 0 and its Type object at index 1.
        /// </summary>
        public IDictionary<string, IList<object>> ArgumentMap { get; set; }

        /// <summary>
        /// Both collections start empty, so ArgumentMap is non-null unless a caller assigns null
        /// through the public setter.
        /// </summary>
        public MfcData()
        {
            ArgValueList = new List<object>();
            ArgumentMap = new Dictionary<string, IList<object>>();
        }

        public string ToArgumentsNameValuePairString()
        {
            StringBuilder buffer = new StringBuilder();
            foreach (KeyValuePair<string, IList<object>> argument in ArgumentMap)
            {
                try
                {
                    // The Type at index 1 must be exactly the listed type for its branch. A value
                    // boxed as another type fails the unboxing cast and is reported by the catch
                    // below.
                    if (typeof(bool).Equals(argument.Value[1]))
                        buffer.AppendFormat("{0}={1};\n", argument.Key, Utilities.HexStringConverter.BoolToString2((bool)argument.Value[0], GALRENIA.Resources.MaskType.mtN));
                    else if (typeof(byte).Equals(argument.Value[1]))
                        buffer.AppendFormat("{0}={1};\n", argument.Key, Utilities.HexStringConverter.ByteToString2((byte)argument.Value[0], GALRENIA.Resources.MaskType.mtN));
                    else if (typeof(ushort).Equals(argument.Value[1]))
                        buffer.AppendFormat("{0}={1};\n", argument.Key, Utilities.HexStringConverter.UShortToString2((ushort)argument.Value[0], GALRENIA.Resources.MaskType.mtN));
                    else if (typeof(uint).Equals(argument.Value[1]))
                        buffer.AppendFormat("{0}={1};\n", argument.Key, Utilities.HexStringConverter.UIntToString2((uint)argument.Value[0], GALRENIA.Resources.MaskType.mtN));
                    else if (typeof(int).Equals(argument.Value[1]))
                        buffer.AppendFormat("{0}={1};\n", argument.Key, Utilities.HexStringConverter.IntToString2((int)argument.Value[0], GALRENIA.Resources.MaskType.mtN));
                    else if (typeof(long).Equals(argument.Value[1]))
                        buffer.AppendFormat("{0}={1};\n", argument.Key, Utilities.HexStringConverter.LongToString2((long)argument.Value[0], GALRENIA.Resources.MaskType.mtN));
                    else if (typeof(byte[]).Equals(argument.Value[1]))
                        buffer.AppendFormat("{0}={1};\n", argument.Key, Utilities.HexStringConverter.ByteArrayToString2((byte[])argument.Value[0], GALRENIA.Resources.MaskType.mtN));
                    else if (typeof(string).Equals(argument.Value[1]))
                    {
                        // String entries write only the value and ';', with no 'name=' prefix.
                        buffer.Append((string)argument.Value[0]);
                        buffer.Append(";\n");
                    }
                }
                catch (Exception ex)
                {
                    // A failing entry, such as a list with fewer than two items or a failed cast,
                    // adds one error line, and the loop continues with the next entry.
                    buffer.AppendFormat("failed to generate History: {0}\n", ex.Message);
                } 
            }
            // An empty ArgumentMap gives an empty string.
            return buffer.ToString();
        }
    }
}
