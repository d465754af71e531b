/*
 * Holds the outcome of a request (status code, error and info text, timing text and label)
 * together with a map of named arguments, and renders that map as text. Each map entry is a list
 * whose element 0 is the value and element 1 its Type, and ToArgumentsNameValuePairString uses
 * that Type to choose a hex conversion for the value.
 */
namespace ActionService
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using GALRENIA.Resources;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;

    public sealed class ISO15693Data
    {
        public int Status { get; set; }

        public String ErrorMessage { get; set; }

        public String InfoMessage { get; set; }

        public String ProcessingTime { get; set; }

        public String ProcessingLabel { get; set; }

        private IList<Object> ArgValueList
        {
            get;
            set;
        }

        public IDictionary<String, IList<Object>> ArgumentMap
        {
            get;
            set;
        }

        #region constructor

        /// <summary>
        /// Both collections start empty, so callers can add entries to ArgumentMap right after
        /// construction.
        /// </summary>
        public ISO15693Data()
        {
            this.ArgValueList = new List<Object>();
            this.ArgumentMap = new Dictionary<String, IList<Object>>();
        }
        #endregion

        /// <summary>
        /// Builds one "Name=value;" line per entry in the map's enumeration order. String entries
        /// are appended without their key, and entries whose Type matches none of those below are
        /// skipped. An entry with fewer than two elements, or with a value that is not of its
        /// stated type, adds a "failed to generate History" line instead, and the loop goes on.
        /// </summary>
        public string ToArgumentsNameValuePairString()
        {
            StringBuilder buf = new StringBuilder();
            foreach (KeyValuePair<String, IList<Object>> argNameValue in this.ArgumentMap)
            {
                try
                {
                    // The check compares the stored Type object only, so an Int32 value tagged
                    // typeof(Byte) passes it, fails the cast below and ends in the catch.
                    if (typeof(Boolean).Equals(argNameValue.Value[1]))
                    {
                        buf.AppendFormat("{0}={1};\n", argNameValue.Key, HexStringConverter.BoolToString2((bool)argNameValue.Value[0], MaskType.HexString));
                    }
                    else if (typeof(Byte).Equals(argNameValue.Value[1]))
                    {
                        buf.AppendFormat("{0}={1};\n", argNameValue.Key, HexStringConverter.ByteToString2((byte)argNameValue.Value[0], MaskType.HexString));
                    }
                    else if (typeof(UInt16).Equals(argNameValue.Value[1]))
                    {
                        buf.AppendFormat("{0}={1};\n", argNameValue.Key, HexStringConverter.UShortToString2((ushort)argNameValue.Value[0], MaskType.HexString));
                    }
                    else if (typeof(UInt32).Equals(argNameValue.Value[1]))
                    {
                        buf.AppendFormat("{0}={1};\n", argNameValue.Key, HexStringConverter.UIntToString2((uint)argNameValue.Value[0], MaskType.HexString));
                    }
                    else if (typeof(Int32).Equals(argNameValue.Value[1]))
                    {
                        buf.AppendFormat("{0}={1};\n", argNameValue.Key, HexStringConverter.IntToString2((int)argNameValue.Value[0], MaskType.HexString));
                    }
                    else if (typeof(Int64).Equals(argNameValue.Value[1]))
                    {
                        buf.AppendFormat("{0}={1};\n", argNameValue.Key, HexStringConverter.LongToString2((long)argNameValue.Value[0], MaskType.HexString));
                    }
                    else if (typeof(Byte[]).Equals(argNameValue.Value[1]))
                    {
                        buf.AppendFormat("{0}={1};\n", argNameValue.Key, HexStringConverter.ByteArrayToString2((Byte[])argNameValue.Value[0], MaskType.HexString));
                    }
                    else if (typeof(String).Equals(argNameValue.Value[1]))
                    {
                        buf.Append((String)argNameValue.Value[0]);
                        buf.Append(";\n");
                    }
                }
                catch (Exception e)
                {
                    buf.AppendFormat("failed to generate History: {0}\n", e.Message);
                }
            }
            return buf.ToString();
        }
    }
}
