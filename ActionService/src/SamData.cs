/*
 * Holds the outcome of one call to a hardware security module, along with the named arguments that
 * call was made with, and renders those arguments as text. The status, message, timing, reader and
 * channel properties are plain values that callers set and read; nothing in this class reads or
 * validates them. The arguments live in ArgumentMap, where each entry stores its value next to its
 * runtime Type. A caller records entries first and then calls ToArgumentsNameValuePairString,
 * which picks a converter by comparing the stored Type and appends that converter's text.
 */
namespace ActionService
{ 
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Text;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Resources;
    using BraviNor;
    using static BraviNor.Hal.SamAV2;
    using BraviNor.KeyStore;

    /// <summary>
    /// Result of one security module operation: status, messages, timing, reader list and the call
    /// arguments, which ToArgumentsNameValuePairString turns into text for the operation history
    /// log.
    /// </summary>
    public sealed class SamData
    {
        /// <summary>
        /// Starts at 0 until a caller assigns it. This class neither reads nor interprets it, so
        /// its meaning comes entirely from whoever sets it.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Null until assigned. Like the other result properties, it is not included in the text
        /// built by ToArgumentsNameValuePairString, which reads only ArgumentMap.
        /// </summary>
        public string ErrorMessage { get; set; }

        public string InfoMessage { get; set; }

        /// <summary>
        /// Kept as a string rather than a numeric or TimeSpan value, so its units and format are
        /// whatever the caller wrote.
        /// </summary>
        public string ProcessingTime { get; set; }

        public string ProcessingLabel { get; set; }

        /// <summary>
        /// The constructor does not create this list, so it stays null until a caller assigns one,
        /// and code reading it must allow for that.
        /// </summary>
        public List<string> ReaderList { get; set; }

        /// <summary>
        /// A byte, so the value is limited to 0–255, and it defaults to 0 when never set.
        /// </summary>
        public byte LogicalChannel { get; set; }

        /// <summary>
        /// Only the constructor assigns this list, and nothing in this class reads it.
        /// </summary>
        private IList<object> ArgValueList { get; set; }
        /// <summary>
        /// Each key is an argument name, mapped to a list whose element 0 is the value and element
        /// 1 is its Type. The Type in element 1 decides how element 0 is cast and formatted, so the
        /// two must match or the cast throws.
        /// </summary>
        public IDictionary<string, IList<object>> ArgumentMap { get; set; }
        /// <summary>
        /// Both collections start empty, so an instance with no arguments recorded formats to an
        /// empty string rather than throwing.
        /// </summary>
        public SamData()
        {
            ArgValueList = new List<object>();
            // ArgumentMap has a public setter, so a caller can replace this dictionary. If it is
            // set to null, the foreach in ToArgumentsNameValuePairString throws outside its try
            // block, and that exception reaches the caller. Keys are unique, so each argument name
            // can be recorded only once.
            ArgumentMap = new Dictionary<string, IList<object>>();
        }

        /// <summary>
        /// Builds one line per recorded argument, in the dictionary's enumeration order. An entry
        /// that cannot be formatted yields an error line instead of stopping the rest.
        /// </summary>
        public string ToArgumentsNameValuePairString()
        {
            // Each entry in the map appends to this builder. With an empty map nothing is
            // appended, so the method returns an empty string.
            StringBuilder argBuild = new StringBuilder();

            // Dictionary<TKey,TValue> does not promise insertion order, so the lines may not
            // follow the order in which the arguments were added.
            foreach (KeyValuePair<string, IList<object>> item in ArgumentMap)
            {
                // A list with fewer than two elements, a null Type or a value that does not match
                // its Type throws here. The catch below turns that into a line in the output, so
                // one bad entry never loses the others.
                try
                {
                    // Exact Type equality is used, not assignability, so a derived type or an
                    // enum's underlying integer type falls through to the "could not display"
                    // branch.
                    if (typeof(bool).Equals(item.Value[1]))
                    {
                        // For example, the key "Enable" holding true with typeof(bool) produces
                        // "Enable=", then the converter's text, then ";" and a newline. If element
                        // 0 is null, the unboxing cast throws and the catch below writes an error
                        // line instead.
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.BoolToString((bool)item.Value[0], MaskType.None));
                    }
                    else if (typeof(byte).Equals(item.Value[1]))
                    {
                        // Unboxing needs the exact boxed type. A value stored as the int literal 5
                        // with typeof(byte) throws InvalidCastException here, so a byte argument
                        // must be boxed as (byte)5.
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.ByteToString((byte)item.Value[0], MaskType.None));
                    }
                    else if (typeof(ushort).Equals(item.Value[1]))
                    {
                        // UInt16 is the same type as ushort, so this cast matches the
                        // typeof(ushort) test above. A boxed int or short value still fails to
                        // unbox.
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.UShortToString((UInt16)item.Value[0], MaskType.None));
                    }
                    else if (typeof(uint).Equals(item.Value[1]))
                    {
                        // Same exact-unboxing rule: a non-negative int stored with typeof(uint) is
                        // not converted and throws instead.
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.UIntToString((uint)item.Value[0], MaskType.None));
                    }
                    else if (typeof(int).Equals(item.Value[1]))
                    {
                        // Only a boxed Int32 passes here. A byte or short value recorded with
                        // typeof(int) throws and becomes a "failed to generate" line.
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.IntToString((int)item.Value[0], MaskType.None));
                    }
                    else if (typeof(long).Equals(item.Value[1]))
                    {
                        // A value such as 10 is boxed as int unless written 10L, and unboxing it
                        // as long throws. A long argument therefore has to be stored as a long.
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.LongToString((long)item.Value[0], MaskType.None));
                    }
                    else if (typeof(byte[]).Equals(item.Value[1]))
                    {
                        // This is a reference cast, so a null array passes the cast and reaches
                        // the converter as null. Any other object that is not a byte[] throws
                        // InvalidCastException.
                        argBuild.AppendFormat("{0}={1};\n", item.Key, HexStringConverter.ByteArrayToString((byte[])item.Value[0], MaskType.None));
                    }
                    else if (typeof(string).Equals(item.Value[1]))
                    {
                        // A string argument is written without its name, so the caller is expected
                        // to put any label into the value itself.
                        argBuild.Append((string)item.Value[0]);
                        // Without this terminator, the next entry's text would run straight on
                        // from the string value on the same line.
                        argBuild.Append(";\n");
                    }
                    else if (typeof(LockUnlock_Mode).Equals(item.Value[1]))
                    {
                        // From here on the key is not written. The converter's text alone stands
                        // for the argument, and no ";\n" is added here, so any separator has to
                        // come from the converter.
                        argBuild.Append(HexStringConverter.LockUnlock_ModeToString((LockUnlock_Mode)item.Value[0]));
                    }
                    else if (typeof(PKI_HashAlgorithm).Equals(item.Value[1]))
                    {
                        // The key is dropped in this and every following branch, so two arguments
                        // of this type in one map give text that cannot be told apart by name.
                        argBuild.Append(HexStringConverter.PKI_HashAlgorithmToString((PKI_HashAlgorithm)item.Value[0]));
                    }
                    else if (typeof(AuthenticateHost_HostMode).Equals(item.Value[1]))
                    {
                        // AuthenticateHost_HostMode and AuthenticateHost_AuthMode below are
                        // separate types with separate branches. Swapping the recorded Type
                        // between them changes which converter runs, or makes the cast throw.
                        argBuild.Append(HexStringConverter.AuthenticateHost_HostModeToString((AuthenticateHost_HostMode)item.Value[0]));
                    }
                    else if (typeof(AuthenticateHost_AuthMode).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.AuthenticateHost_AuthModeToString((AuthenticateHost_AuthMode)item.Value[0]));
                    }
                    else if (typeof(Buffering_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.Buffering_OptionToString((Buffering_Option)item.Value[0]));
                    }
                    else if (typeof(ChangeKeyEntry_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.ChangeKeyEntry_OptionToString((ChangeKeyEntry_Option)item.Value[0]));
                    }
                    else if (typeof(ChangeKeyEntry_ProMas).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.ChangeKeyEntry_ProMasToString((ChangeKeyEntry_ProMas)item.Value[0]));
                    }
                    else if (typeof(ChangeKUCEntry_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.ChangeKUCEntry_OptionToString((ChangeKUCEntry_Option)item.Value[0]));
                    }
                    else if (typeof(ChangeKUCEntry_ProMas).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.ChangeKUCEntry_ProMasToString((ChangeKUCEntry_ProMas)item.Value[0]));
                    }
                    else if (typeof(DisableCrypto_ProMas).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.DisableCrypto_ProMasToString((DisableCrypto_ProMas)item.Value[0]));
                    }
                    else if (typeof(DumpSecretKey_Crypto).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.DumpSecretKey_CryptoToString((DumpSecretKey_Crypto)item.Value[0]));
                    }
                    else if (typeof(DumpSessionKey_Crypto).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.DumpSessionKey_CryptoToString((DumpSessionKey_Crypto)item.Value[0]));
                    }
                    else if (typeof(KeyEntry).Equals(item.Value[1]))
                    {
                        // Exact Type equality also applies to nested types. KeyEntry,
                        // KeyEntry.KeyExtSet and KeyEntry.KeySet each match only their own branch,
                        // and a nested-type value never falls into its outer type's branch.
                        argBuild.Append(HexStringConverter.KeyEntryToString((KeyEntry)item.Value[0]));
                    }
                    else if (typeof(KeyEntry.KeyExtSet).Equals(item.Value[1]))
                    {
                        // A KeyExtSet value recorded with typeof(KeyEntry) would select the
                        // KeyEntry branch above, and its cast would then throw, so the recorded
                        // Type must be the nested type itself.
                        argBuild.Append(HexStringConverter.KeyExtSetToString((KeyEntry.KeyExtSet)item.Value[0]));
                    }
                    else if (typeof(KeyEntry.KeySet).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.KeySetToString((KeyEntry.KeySet)item.Value[0]));
                    }
                    else if (typeof(KucEntry).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.KucEntryToString((KucEntry)item.Value[0]));
                    }
                    else if (typeof(MfAuthenticate_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.MfAuthenticate_OptionToString((MfAuthenticate_Option)item.Value[0]));
                    }
                    else if (typeof(MfAuthenticateReadWrite_CmdSetting).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.MfAuthenticateReadWrite_CmdSettingToString((MfAuthenticateReadWrite_CmdSetting)item.Value[0]));
                    }
                    else if (typeof(MfChangeKey_KeyCompMeth).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.MfChangeKey_KeyCompMethToString((MfChangeKey_KeyCompMeth)item.Value[0]));
                    }
                    else if (typeof(MfRead_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.MfRead_OptionToString((MfRead_Option)item.Value[0]));
                    }
                    else if (typeof(MfWrite_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.MfWrite_OptionToString((MfWrite_Option)item.Value[0]));
                    }
                    else if (typeof(PKI_ImportKey_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.PKI_ImportKey_OptionToString((PKI_ImportKey_Option)item.Value[0]));
                    }
                    else if (typeof(PKI_GenerateHash_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.PKI_GenerateHash_OptionToString((PKI_GenerateHash_Option)item.Value[0]));
                    }
                    else if (typeof(PKI_KeyEntry).Equals(item.Value[1]))
                    {
                        // As with KeyEntry, PKI_KeyEntry and its nested PKI_Set are matched
                        // separately, and each is passed to its own converter.
                        argBuild.Append(HexStringConverter.PKI_KeyEntryToString((PKI_KeyEntry)item.Value[0]));
                    }
                    else if (typeof(PKI_KeyEntry.PKI_Set).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.PKI_KeyEntrySetToString((PKI_KeyEntry.PKI_Set)item.Value[0]));
                    }
                    else if (typeof(PKIGenerateKey_Option).Equals(item.Value[1]))
                    {
                        // The branch is chosen by the type PKIGenerateKey_Option, while the
                        // converter called has a different spelling. Both names are used exactly
                        // as they appear here.
                        argBuild.Append(HexStringConverter.PKI_GenerateKey_OptionToString((PKIGenerateKey_Option)item.Value[0]));
                    }
                    else if (typeof(VerifyGenerateMAC_Num).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.VerifyGenerateMAC_NumToString((VerifyGenerateMAC_Num)item.Value[0]));
                    }
                    else if (typeof(KeyType).Equals(item.Value[1]))
                    {
                        // KeyType is compared exactly like the other types. A value of a different
                        // type that merely shares this name does not match this branch.
                        argBuild.Append(HexStringConverter.KeyStoreKeyTypeToString((KeyType)item.Value[0]));
                    }
                    else if (typeof(ActivateIdleParams[]).Equals(item.Value[1]))
                    {
                        // Only an array of ActivateIdleParams matches. A single element or a
                        // List<ActivateIdleParams> falls through to the "could not display" line.
                        argBuild.Append(HexStringConverter.ActivateIdleParamsArrayToString((ActivateIdleParams[])item.Value[0]));
                    }
                    else if (typeof(ActivateIdle_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.ActivateIdle_OptionToString((ActivateIdle_Option)item.Value[0]));
                    }
                    else if (typeof(AuthenticateMFP_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.AuthenticateMFP_OptionToString((AuthenticateMFP_Option)item.Value[0]));
                    }
                    else if (typeof(AuthenticateMifare_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.AuthenticateMifare_OptionToString((AuthenticateMifare_Option)item.Value[0]));
                    }
                    else if (typeof(AuthenticatePICC_AuthMode).Equals(item.Value[1]))
                    {
                        // AuthenticatePICC_AuthMode and AuthenticatePICC_ISOMode are checked one
                        // after the other, and each stored Type selects only its own converter.
                        argBuild.Append(HexStringConverter.AuthenticatePICC_AuthModeToString((AuthenticatePICC_AuthMode)item.Value[0]));
                    }
                    else if (typeof(AuthenticatePICC_ISOMode).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.AuthenticatePICC_ISOModeToString((AuthenticatePICC_ISOMode)item.Value[0]));
                    }
                    else if (typeof(ChangeKeyMifare_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.ChangeKeyMifare_OptionToString((ChangeKeyMifare_Option)item.Value[0]));
                    }
                    else if (typeof(ChangeKeyMfp_Cmd).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.ChangeKeyMfp_CmdToString((ChangeKeyMfp_Cmd)item.Value[0]));
                    }
                    else if (typeof(ChangeKeyPICC_Cfg).Equals(item.Value[1]))
                    {
                        // ChangeKeyPICC_Cfg and DESFireChangeKeyPICC_Cfg further down are
                        // different types. A value recorded under one cannot take the other's
                        // branch.
                        argBuild.Append(HexStringConverter.ChangeKeyPICC_CfgToString((ChangeKeyPICC_Cfg)item.Value[0]));
                    }
                    else if (typeof(ChangeKeyPICC_KeyCompMeth).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.ChangeKeyPICC_KeyCompMethToString((ChangeKeyPICC_KeyCompMeth)item.Value[0]));
                    }
                    else if (typeof(DecipherData_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.DecipherData_OptionToString((DecipherData_Option)item.Value[0]));
                    }
                    else if (typeof(Deselect_FreeCid).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.Deselect_FreeCidToString((Deselect_FreeCid)item.Value[0]));
                    }
                    else if (typeof(DESFireChangeKeyPICC_Cfg).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.DESFireChangeKeyPICC_CfgToString((DESFireChangeKeyPICC_Cfg)item.Value[0]));
                    }
                    else if (typeof(DESFireReadWriteX_Crypto).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.DESFireReadWriteX_CryptoToString((DESFireReadWriteX_Crypto)item.Value[0]));
                    }
                    else if (typeof(CombinedReadWriteMfp_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.CombinedReadWriteMfp_OptionToString((CombinedReadWriteMfp_Option)item.Value[0]));
                    }
                    else if (typeof(KillAuthentication_Option).Equals(item.Value[1]))
                    {
                        argBuild.Append(HexStringConverter.KillAuthentication_OptionToString((KillAuthentication_Option)item.Value[0]));
                    }
                    else if (typeof(MfpProximityCheck_Option).Equals(item.Value[1]))
                    {
                        // The checks run from top to bottom, and the first match wins. No type is
                        // tested twice, so reordering the branches does not change the output; it
                        // only changes how many comparisons a Type at the end goes through.
                        argBuild.Append(HexStringConverter.MfpProximityCheck_OptionToString((MfpProximityCheck_Option)item.Value[0]));
                    }
                    else
                    {
                        // An unrecognised Type is reported by name. A new argument type has to get
                        // its own branch above, or it only appears in the log this way.
                        argBuild.AppendFormat("could not display data {0}\n", item.Value[1].ToString());
                    }

                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, and the argument name is not, so a
                    // failed entry cannot be told apart from others by key.
                    argBuild.AppendFormat("failed to generate History: {0}\n", ex.Message);
                }
            }
            // The result is the concatenation of every entry's text. Lines from value-typed,
            // byte-array and string arguments end with a newline, while enum and entry-type text
            // ends however its converter ends it.
            return argBuild.ToString();
        }
    }
}
