/*
 * Holds the result of an identity operation: a status code, messages, a processing time and label,
 * and a map of named arguments. Each map entry is a two-item list with the value at index 0 and
 * its Type at index 1. ToArgumentsNameValuePairString walks the map and renders those pairs as
 * text lines.
 */
using System;
using System.Text;
using System.Collections.Generic;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace ActionService
{
    public sealed class IdentityData
    {
        public int Status { get; set; }
        public String ErrorMessage { get; set; }
        public String InfoMessage { get; set; }
        public String ProcessingTime { get; set; }

        /// <summary>
        /// This is the argument that will be displayed in the result list 
        /// </summary>
        public String ProcessingLabel { get; set; }

        /// <summary>
        /// Used to serialize the data
        /// </summary>
        private IList<Object> ArgValueList { get; set; }

        /// <summary>
        /// Converting list to this because XML serialize doesnt serialize Map
        /// </summary>
        public IDictionary<String, IList<Object>> ArgumentMap { get; set; }

        /// <summary>
        /// Both collections are created here, so callers can add arguments straight away without
        /// checking for null.
        /// </summary>
        public IdentityData()
        {
            this.ArgValueList = new List<Object>();
            this.ArgumentMap = new Dictionary<String, IList<Object>>();
        }

        /// <summary>
        /// For each entry, compares the Type at index 1 against a fixed chain of types, casts the
        /// value at index 0 to the matching type and writes key=value; and a newline. Bools,
        /// numbers and byte arrays are converted by HexStringConverter with the 0x mask. For
        /// example, "More" holding [(byte)1, typeof(byte)] gives More= followed by the converter's
        /// text and a semicolon. An entry whose Type is not in the chain adds nothing.
        /// </summary>
        public String ToArgumentsNameValuePairString()
        {
            StringBuilder _stringBuilder = new StringBuilder();
            foreach (KeyValuePair<String, IList<Object>> _entryArg in ArgumentMap)
            {
                try
                {
                    if (typeof(bool).Equals(_entryArg.Value[1]))
                    {
                        _stringBuilder.AppendFormat("{0}={1};\n",
                               _entryArg.Key, HexStringConverter.BoolToString2((bool)_entryArg.Value[0], MaskType.WITH_0X));
                    }
                    else if (typeof(byte).Equals(_entryArg.Value[1]))
                    {
                        _stringBuilder.AppendFormat("{0}={1};\n",
                            _entryArg.Key, HexStringConverter.ByteToString2((byte)_entryArg.Value[0], MaskType.WITH_0X));
                    }
                    else if (typeof(ushort).Equals(_entryArg.Value[1]))
                    {
                        _stringBuilder.AppendFormat("{0}={1};\n",
                           _entryArg.Key, HexStringConverter.UShortToString2((ushort)_entryArg.Value[0], MaskType.WITH_0X));
                    }
                    else if (typeof(UInt32).Equals(_entryArg.Value[1]))
                    {

                        _stringBuilder.AppendFormat("{0}={1};\n",
                           _entryArg.Key, HexStringConverter.UIntToString2((uint)_entryArg.Value[0], MaskType.WITH_0X));

                    }
                    else if (typeof(int).Equals(_entryArg.Value[1]))
                    {
                        _stringBuilder.AppendFormat("{0}={1};\n",
                          _entryArg.Key, HexStringConverter.IntToString2((int)_entryArg.Value[0], MaskType.WITH_0X));

                    }
                    else if (typeof(long).Equals(_entryArg.Value[1]))
                    {

                        _stringBuilder.AppendFormat("{0}={1};\n",
                         _entryArg.Key, HexStringConverter.LongToString2((long)_entryArg.Value[0], MaskType.WITH_0X));

                    }
                    else if (typeof(byte[]).Equals(_entryArg.Value[1]))
                    {

                        _stringBuilder.AppendFormat("{0}={1};\n",
                         _entryArg.Key, HexStringConverter.ByteArrayToString2((byte[])_entryArg.Value[0], MaskType.WITH_0X)); ;

                    }
                    else if (typeof(string).Equals(_entryArg.Value[1]))
                    {

                        // String entries write only the value and the separator, with no key or
                        // equals sign.
                        _stringBuilder.Append((string)_entryArg.Value[0]);
                        _stringBuilder.Append(";\n");
                    }
                }
                catch (Exception e)
                {
                    // Reached when the list has fewer than two items, when the value does not
                    // match its declared Type, or when a null value is cast to a value type. A
                    // failure line is written for that entry and the loop continues with the next
                    // one.
                    _stringBuilder.AppendFormat("failed to generate History: {0}\n",
                        e.Message);
                }
            }
            return _stringBuilder.ToString();
        }
    }
}
