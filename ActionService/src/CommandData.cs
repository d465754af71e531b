/*
 * Defines three result records of the same shape, plus the event argument raised when an interface
 * opens or closes. Each record carries a status, messages, timing text and an ArgumentMap whose
 * values are two-item lists: the argument value at index 0 and its Type at index 1.
 * ToArgumentsNameValuePairString walks that map and picks a HexStringConverter formatter by the
 * stored Type, producing one "name=value;" line per argument. A bad entry adds only a failure
 * line, so one broken argument does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace ActionService
{
    /// <summary>
    /// Result record for one command family; callers fill the properties after a command and put
    /// each argument into ArgumentMap for the history text.
    /// </summary>
    public sealed class Ntagi2cData
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string InfoMessage { get; set; }
        public string ProcessingTime { get; set; }
        public string ProcessingLabel { get; set; }

        IList<object> ArgValueList { get; set; }
        /// <summary>
        /// Each value list must hold at least two items: the value at index 0 and its exact Type at
        /// index 1.
        /// </summary>
        public IDictionary<string, IList<object>> ArgumentMap { get; set; } //list of argument names and values ONLY, no UI load controls

        /// <summary>
        /// Both collections start empty rather than null, so ToArgumentsNameValuePairString works
        /// on a fresh object and returns an empty string.
        /// </summary>
        public Ntagi2cData()
        {
            this.ArgValueList = new List<object>();
            this.ArgumentMap = new Dictionary<string, System.Collections.Generic.IList<object>>();
        }

        /// <summary>
        /// Builds the text one line per map entry. The Type at index 1 picks the formatter, and the
        /// value at index 0 is unboxed to that type, so the boxed value must be exactly that type:
        /// a boxed int tagged typeof(UInt32) throws InvalidCastException. Example: "KeyNo" mapped
        /// to [(byte)5, typeof(byte)] gives "KeyNo=", then ByteToString2's text, then ";\n". A Type
        /// not in the chain, or a null one, adds nothing.
        /// </summary>
        public string ToArgumentsNameValuePairString() //used to generate corrsponding history file
        {
            StringBuilder history = new StringBuilder();

            // Dictionary does not promise an enumeration order, so lines follow whatever order
            // ArgumentMap yields.
            foreach (KeyValuePair<string, IList<object>> pair in ArgumentMap)
            {
                // The try sits inside the loop, so a failing entry affects only its own line.
                try
                {
                    if (typeof(Boolean).Equals(pair.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.BoolToString2((bool)pair.Value[0], MaskType.NoMask));
                    }
                    else
                        if (typeof(byte).Equals(pair.Value[1]))
                        {
                            history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.ByteToString2((byte)pair.Value[0], MaskType.NoMask));
                        }
                        else
                            if (typeof(ushort).Equals(pair.Value[1]))
                            {
                                history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.UShortToString2((ushort)pair.Value[0], MaskType.NoMask));
                            }
                            else
                                if (typeof(UInt32).Equals(pair.Value[1]))
                                {
                                    history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.UIntToString2((uint)pair.Value[0], MaskType.NoMask));
                                }
                                else
                                    if (typeof(Int32).Equals(pair.Value[1]))
                                    {
                                        history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.IntToString2((int)pair.Value[0], MaskType.NoMask));
                                    }
                                    else
                                        if (typeof(Int64).Equals(pair.Value[1]))
                                        {
                                            history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.LongToString2((long)pair.Value[0], MaskType.NoMask));
                                        }
                                        else
                                            if (typeof(byte[]).Equals(pair.Value[1]))
                                            {
                                                history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.ByteArrayToString2((byte[])pair.Value[0], MaskType.NoMask));
                                            }
                                            else
                                                if (typeof(string).Equals(pair.Value[1]))
                                                {
                                                    // A string argument is written without its key or an
                                                    // equals sign: only the text followed by ";\n".
                                                    history.Append((string)pair.Value[0]);
                                                    history.Append(";\n");
                                                }
                }
                catch (Exception e)
                {
                    // A value list with fewer than two items throws ArgumentOutOfRangeException at
                    // index 1 and ends up here, as does a failed unbox or an exception from a
                    // formatter.
                    history.AppendFormat("failed to generate History: {0}\n", e.Message);
                }
            }

            return history.ToString();
        }
    }

    /// <summary>
    /// Same fields and history format as Ntagi2cData, kept as a separate sealed type, so a change
    /// to one class does not reach the others.
    /// </summary>
    public sealed class IsoLayersData
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string InfoMessage { get; set; }
        public string ProcessingTime { get; set; }
        public string ProcessingLabel { get; set; }

        IList<object> ArgValueList { get; set; }
        /// <summary>
        /// Value lists use the same [value, Type] layout; the checks below use the C# keywords uint
        /// and int, which name the same types as UInt32 and Int32.
        /// </summary>
        public IDictionary<string, IList<object>> ArgumentMap { get; set; } //list of argument names and values ONLY, no UI load controls

        public IsoLayersData()
        {
            this.ArgValueList = new List<object>();
            this.ArgumentMap = new Dictionary<string, System.Collections.Generic.IList<object>>();
        }

        /// <summary>
        /// Walks the map the same way as Ntagi2cData: one line per entry whose stored Type is bool,
        /// byte, ushort, uint, int, long, byte[] or string, and nothing for any other Type.
        /// </summary>
        public string ToArgumentsNameValuePairString() //used to generate corrsponding history file
        {
            StringBuilder history = new StringBuilder();

            foreach (KeyValuePair<string, IList<object>> pair in ArgumentMap)
            {
                try
                {
                    // typeof(...).Equals compares exact Type objects, so a nullable type such as
                    // typeof(bool?) matches no branch and its entry is skipped.
                    if (typeof(Boolean).Equals(pair.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.BoolToString2((bool)pair.Value[0], MaskType.NoMask));
                    }
                    else
                        if (typeof(byte).Equals(pair.Value[1]))
                        {
                            history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.ByteToString2((byte)pair.Value[0], MaskType.NoMask));
                        }
                        else
                            if (typeof(ushort).Equals(pair.Value[1]))
                            {
                                history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.UShortToString2((ushort)pair.Value[0], MaskType.NoMask));
                            }
                            else
                                if (typeof(uint).Equals(pair.Value[1]))
                                {
                                    history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.UIntToString2((uint)pair.Value[0], MaskType.NoMask));
                                }
                                else
                                    if (typeof(int).Equals(pair.Value[1]))
                                    {
                                        history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.IntToString2((int)pair.Value[0], MaskType.NoMask));
                                    }
                                    else
                                        if (typeof(Int64).Equals(pair.Value[1]))
                                        {
                                            history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.LongToString2((long)pair.Value[0], MaskType.NoMask));
                                        }
                                        else
                                            if (typeof(byte[]).Equals(pair.Value[1]))
                                            {
                                                history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.ByteArrayToString2((byte[])pair.Value[0], MaskType.NoMask));
                                            }
                                            else
                                                if (typeof(string).Equals(pair.Value[1]))
                                                {
                                                    // Unlike the other branches, pair.Key is not written
                                                    // here, so a string argument's name does not appear
                                                    // in the history.
                                                    history.Append((string)pair.Value[0]);
                                                    history.Append(";\n");
                                                }
                }
                catch (Exception e)
                {
                    // The exception's message goes into the history itself, so a failed entry
                    // still leaves a line in the output.
                    history.AppendFormat("failed to generate History: {0}\n", e.Message);
                }
            }

            return history.ToString();
        }
    }

    /// <summary>
    /// Third record with the same layout; its history text follows the same rules as the other two
    /// classes.
    /// </summary>
    public sealed class DesData
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string InfoMessage { get; set; }
        public string ProcessingTime { get; set; }
        public string ProcessingLabel { get; set; }

        IList<object> ArgValueList { get; set; }
        public IDictionary<string, IList<object>> ArgumentMap { get; set; } //list of argument names and values ONLY, no UI load controls

        /// <summary>
        /// ArgumentMap starts empty; callers add entries after construction, and because the setter
        /// is public the whole map can also be replaced.
        /// </summary>
        public DesData()
        {
            this.ArgValueList = new List<object>();
            this.ArgumentMap = new Dictionary<string, System.Collections.Generic.IList<object>>();
        }
        /// <summary>
        /// If ArgumentMap has been set to null, the foreach throws NullReferenceException, which
        /// the per-entry try does not cover; an empty map returns an empty string.
        /// </summary>
        public string ToArgumentsNameValuePairString() //used to generate corrsponding history file
        {
            StringBuilder history = new StringBuilder();

            foreach (KeyValuePair<string, IList<object>> pair in ArgumentMap)
            {
                try
                {
                    // Checks run top to bottom and stop at the first matching Type. Example:
                    // "Enable" mapped to [true, typeof(bool)] matches this first branch and writes
                    // "Enable=" followed by BoolToString2's text.
                    if (typeof(Boolean).Equals(pair.Value[1]))
                    {
                        history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.BoolToString2((bool)pair.Value[0], MaskType.NoMask));
                    }
                    else
                        if (typeof(byte).Equals(pair.Value[1]))
                        {
                            history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.ByteToString2((byte)pair.Value[0], MaskType.NoMask));
                        }
                        else
                            if (typeof(ushort).Equals(pair.Value[1]))
                            {
                                history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.UShortToString2((ushort)pair.Value[0], MaskType.NoMask));
                            }
                            else
                                if (typeof(uint).Equals(pair.Value[1]))
                                {
                                    history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.UIntToString2((uint)pair.Value[0], MaskType.NoMask));
                                }
                                else
                                    if (typeof(int).Equals(pair.Value[1]))
                                    {
                                        history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.IntToString2((int)pair.Value[0], MaskType.NoMask));
                                    }
                                    else
                                        if (typeof(Int64).Equals(pair.Value[1]))
                                        {
                                            history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.LongToString2((long)pair.Value[0], MaskType.NoMask));
                                        }
                                        else
                                            if (typeof(byte[]).Equals(pair.Value[1]))
                                            {
                                                history.AppendFormat("{0}={1};\n", pair.Key, HexStringConverter.ByteArrayToString2((byte[])pair.Value[0], MaskType.NoMask));
                                            }
                                            else
                                                if (typeof(string).Equals(pair.Value[1]))
                                                {
                                                    history.Append((string)pair.Value[0]);
                                                    history.Append(";\n");
                                                }
                }
                catch (Exception e)
                {
                    // The loop goes on to the next entry after a failure, so the returned text can
                    // mix normal lines and failure lines.
                    history.AppendFormat("failed to generate History: {0}\n", e.Message);
                }
            }

            return history.ToString();
        }
    }

    /// <summary>
    /// Event class used to raise an event when an interface (SAM or COS) close
    /// or open event occurs
    /// </summary>
    public class SamInterfaceOpenedEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor and readonly, so an instance always reports the state it was
        /// created with.
        /// </summary>
        private readonly bool m_isOpen;
        public SamInterfaceOpenedEventArgs(bool isOpen)
        {
            m_isOpen = isOpen;
        }

        /// <summary>
        /// True when the interface was opened and false when it was closed, exactly as passed to
        /// the constructor.
        /// </summary>
        public bool IsOpen
        {
            get { return m_isOpen; }
        }
    }
}
