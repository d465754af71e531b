/*
 * Holds an action's result (status code, error and info messages, processing time and label) along
 * with its named arguments, and renders those arguments as text. Each ArgumentMap entry maps an
 * argument name to a list. Element 0 of the list is the value and element 1 is the Type that picks
 * the formatter. ToArgumentsNameValuePairString walks the map and writes one line for each
 * recognized entry.
 */
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System;

using System.Collections.Generic;
using System.Text;

namespace ActionService
{
    public sealed class EPCUIDData
    {
        public int Status { get; set; }

        public String ErrorMessage { get; set; }

        public String InfoMessage { get; set; }

        public string ProcessingTime { get; set; }

        public string ProcessingLabel { get; set; }

        private IList<Object> ArgValueList { get; set; }

        /// <summary>
        /// Each list needs at least two elements: the boxed value, then its Type. The Type must
        /// match the boxed value's runtime type, or the cast in ToArgumentsNameValuePairString
        /// throws.
        /// </summary>
        public IDictionary<string, IList<Object>> ArgumentMap { get; set; }

        public EPCUIDData()
        {
            ArgValueList = new List<Object>();
            // Created here so a new instance starts with an empty, non-null map; the public setter
            // can still replace it.
            ArgumentMap = new Dictionary<string, IList<object>>();
        }

        public String ToArgumentsNameValuePairString()
        {

            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<string, IList<object>> pair in ArgumentMap)
            {

                try
                {
                    // Types are tested in order and the first match wins; an entry whose Type
                    // matches no case writes nothing. For example, key "Power" with [(byte)5,
                    // typeof(byte)] writes "Power=", then ByteToString2's text, then ";\n".
                    if (typeof(bool).Equals(pair.Value[1]))
                    {
                        sb.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.BoolToString2((bool)pair.Value[0], MaskType.RFID));
                    }
                    else if (typeof(byte).Equals(pair.Value[1]))
                    {
                        sb.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.ByteToString2((byte)pair.Value[0], MaskType.RFID));
                    }
                    else if (typeof(ushort).Equals(pair.Value[1]))
                    {
                        sb.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.UShortToString2((ushort)pair.Value[0], MaskType.RFID));
                    }
                    else if (typeof(uint).Equals(pair.Value[1]))
                    {
                        sb.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.UIntToString2((uint)pair.Value[0], MaskType.RFID));
                    }
                    else if (typeof(int).Equals(pair.Value[1]))
                    {
                        sb.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.IntToString2((int)pair.Value[0], MaskType.RFID));
                    }
                    else if (typeof(long).Equals(pair.Value[1]))
                    {
                        sb.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.LongToString2((long)pair.Value[0], MaskType.RFID));
                    }
                    else if (typeof(byte[]).Equals(pair.Value[1]))
                    {
                        sb.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.ByteArrayToString2((byte[])pair.Value[0], MaskType.RFID));
                    }
                    else if (typeof(string).Equals(pair.Value[1]))
                    {
                        // A string entry is written without its key, as the raw value followed by
                        // ";\n".
                        sb.Append((string)pair.Value[0]);
                        sb.Append(";\n");
                    }
                }
                catch (Exception e)
                {
                    // A list that is too short or null, or a failed cast, ends up here, so one bad
                    // entry adds an error line and the remaining entries are still written.
                    sb.AppendFormat("failed to generate History: {0}\n", e.Message);
                }

            }
            return sb.ToString();
        }


    }
}
