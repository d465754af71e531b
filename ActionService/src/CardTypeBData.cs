using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace ActionService
{
    /// <summary>
    /// Type B card data
    /// </summary>
    public sealed class CardTypeBData
    {
        #region accessors

        /// <summary>
        /// get or set the Type B card processing status
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// get or set the Type B card processing error message
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// get or set the Type B card processing info message
        /// </summary>
        public string InfoMessage { get; set; }
        /// <summary>
        /// get or set the Type B card processing time
        /// </summary>
        public string ProcessingTime { get; set; }
        /// <summary>
        /// get or set the Type B card processing label text
        /// </summary>
        public string ProcessingLabel { get; set; }
        /// <summary>
        /// get or set Type B card processing argument list
        /// </summary>
        private IList<object> ArgValueList { get; set; }
        /// <summary>
        /// get or set Type B argument values to map
        /// </summary>
        public IDictionary<string, IList<object>> ArgumentMap { get; set; }
        #endregion accessors

        #region constructor/destructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public CardTypeBData()
        {
            // Both collections start empty rather than null, so formatting works on a freshly
            // built instance.
            ArgValueList = new List<object>();
            ArgumentMap = new Dictionary<string, IList<object>>();
        }
        #endregion constructor/destructor

        #region public methods

        /// <summary>
        /// Create arguments name and value pair as a string
        /// </summary>
        /// <returns>Compiled string</returns>
        public string ToArgumentsNameValuePairString()
        {
            // Each matched argument adds one "name=value;" line ending in a newline. If the type
            // in index 1 matches none of the branches, nothing is written for that argument.
            StringBuilder history = new StringBuilder();

            // The output lists entries in the dictionary's enumeration order, which is not
            // necessarily the order they were added. An empty map returns an empty string.
            foreach (KeyValuePair<string, IList<object>> argument in ArgumentMap)
            {
                try
                {
                    // Each ArgumentMap value is read as a pair: index 0 holds the value and index
                    // 1 holds its System.Type. A list shorter than two entries, or a value that
                    // doesn't match the cast, throws and is caught below.
                    if (typeof(bool).Equals(argument.Value[1]))
                    {
                        // MaskType.BIT is passed to every converter so all numeric and boolean
                        // values share one notation.
                        history.AppendFormat("{0}={1};\n", argument.Key, HexStringConverter.BoolToString((bool)argument.Value[0], MaskType.BIT));
                    }
                    else if (typeof(byte).Equals(argument.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", argument.Key, HexStringConverter.ByteToString2((byte)argument.Value[0], MaskType.BIT));
                    }
                    else if (typeof(ushort).Equals(argument.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", argument.Key, HexStringConverter.UShortToString((ushort)argument.Value[0], MaskType.BIT));
                    }
                    else if (typeof(uint).Equals(argument.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", argument.Key, HexStringConverter.UIntToString((uint)argument.Value[0], MaskType.BIT));
                    }
                    else if (typeof(int).Equals(argument.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", argument.Key, HexStringConverter.IntToString((int)argument.Value[0], MaskType.BIT));
                    }
                    else if (typeof(long).Equals(argument.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", argument.Key, HexStringConverter.LongToString((long)argument.Value[0], MaskType.BIT));
                    }
                    else if (typeof(byte[]).Equals(argument.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", argument.Key, HexStringConverter.ByteArrayToString2((byte[])argument.Value[0], MaskType.BIT));
                    }
                    else if (typeof(string).Equals(argument.Value[1]))
                    {
                        // String arguments are written without their key, so the stored string
                        // itself supplies the whole line text.
                        history.Append((string)argument.Value[0]);
                        history.Append(";\n");
                    }
                }
                catch (Exception e)
                {
                    // A bad entry adds a failure line instead of its own line, and the loop goes
                    // on, so one broken argument never stops the rest of the history from being
                    // written.
                    history.AppendFormat("failed to generate History: {0}\n", e.Message);
                }
            }

            return history.ToString();
        }

        #endregion public methods
    }
}
