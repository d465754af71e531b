/*
 * Holds the outcome of an action: a status code, error and info messages, processing time and
 * label, the reader list with the selected reader, and named arguments.
 * ToArgumentsNameValuePairString turns ArgumentMap into text with one line per entry.
 */
namespace ActionService
{ 
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Text;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Resources;

    public sealed class RwdData
    {
        public int Status { get; set; }

        public string ErrorMessage { get; set; }

        public string InfoMessage { get; set; }

        public string ProcessingTime { get; set; }

        public string ProcessingLabel { get; set; }

        public IList<string> ReaderList { get; set; }

        public string SelectedReader { get; set; }

        private IList<object> ArgValueList { get; set; }
        /// <summary>
        /// Each list is expected to hold the value at index 0 and its System.Type at index 1, and
        /// the Type decides how the value is formatted.
        /// </summary>
        public IDictionary<string, IList<object>> ArgumentMap { get; set; }
        /// <summary>
        /// Starts with empty collections, so callers can add entries without null checks.
        /// </summary>
        public RwdData()
        {
            ArgValueList = new List<object>();
            ArgumentMap = new Dictionary<string, IList<object>>();
        }

        /// <summary>
        /// Builds one "key=value;" line per entry in dictionary enumeration order, formatting each
        /// value through HexStringConverter with no mask. An entry whose Type matches none of the
        /// branches adds nothing.
        /// </summary>
        public string ToArgumentsNameValuePairString()
        {
            StringBuilder argBuild = new StringBuilder();

            foreach (KeyValuePair<string, IList<object>> item in ArgumentMap)
            {
                // A list shorter than two items, or a value that does not cast to its declared
                // Type, throws here. The catch writes the message in place of that entry and the
                // loop moves on.
                try
                {
                    if (typeof(bool).Equals(item.Value[1]))
                    {
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.BoolToString2((bool)item.Value[0], MaskType.None));
                    }
                    else if (typeof(byte).Equals(item.Value[1]))
                    {
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.ByteToString2((byte)item.Value[0], MaskType.None));
                    }
                    else if (typeof(ushort).Equals(item.Value[1]))
                    {
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.UShortToString2((UInt16)item.Value[0], MaskType.None));
                    }
                    else if (typeof(uint).Equals(item.Value[1]))
                    {
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.UIntToString2((uint)item.Value[0], MaskType.None));
                    }
                    else if (typeof(int).Equals(item.Value[1]))
                    {
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.IntToString2((int)item.Value[0], MaskType.None));
                    }
                    else if (typeof(long).Equals(item.Value[1]))
                    {
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.LongToString2((long)item.Value[0], MaskType.None));
                    }
                    else if (typeof(byte[]).Equals(item.Value[1]))
                    {
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.ByteArrayToString2((byte[])item.Value[0], MaskType.None));
                    }
                    else if (typeof(string).Equals(item.Value[1]))
                    {
                        // String entries write only the value and leave out the key, so the value
                        // "abc" gives "abc;\n".
                        argBuild.Append((string)item.Value[0]);
                        argBuild.Append(";\n");
                    }
                }
                catch (Exception ex)
                {
                    argBuild.AppendFormat("failed to generate History: {0}\n", ex.Message);
                }
            }
            return argBuild.ToString();
        }
    }
}
