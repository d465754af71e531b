/*
 * Translates loosely typed requests into calls on a shared card-reader context and packs the
 * outcome into a reply object. Each public method reads its inputs from the request's ArgumentMap,
 * where element 0 of each entry is the value. Some methods first load keys into the software key
 * store. Each then makes one card call on CommObjects.Instance.m_mfdf, and CheckSuccess's return
 * value becomes the reply. Every method also writes CommObjects.Instance.des_current_transaction
 * before the card call, so calls share that singleton state and must not overlap. Failures come
 * back as Status -1 with the exception message rather than as thrown exceptions.
 */
using System;
using System.Collections.Generic;

using BraviNor;
using KeyStore = BraviNor.KeyStore;

namespace ActionService
{
    public partial class AccessDesDao : IDesDao
    {
        #region Static Strings

        /// <summary>
        /// ArgumentMap key for the communication mode. CreateStdDataFile, WriteData and
        /// CreateBackupDataFile all read it, so the caller's key must match this text exactly.
        /// </summary>
        private const String DES_String_CommMode = "CommMode";
        #endregion

        #region IDesDao Implementation

        /// <summary>
        /// Returns true only if at least one of the two reader selections (plain reader or PC/SC
        /// reader) holds a real name. A name is real when it is non-empty and not the literal "Not
        /// Used".
        /// </summary>
        public bool CanExecuteCommands()
        {
            // Both selections null or empty means no reader is configured at all, so nothing can
            // be sent.
            if (string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && string.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader))
            {
                return false;
            }
            else
            {
                // Either selection is enough. For example, m_SelectedReader = "Not Used" with
                // m_SelectedPCSCReader = "ReaderA" returns true. "Not Used" with an empty PC/SC
                // name returns false.
                if ((!string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && CommObjects.Instance.m_SelectedReader != "Not Used") || (!string.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader) && CommObjects.Instance.m_SelectedPCSCReader != "Not Used"))
                    return true;

                else
                    return false;
            }
        }

        /// <summary>
        /// Runs native authentication against a card key. When UseSWKeyStore is true, it first
        /// writes the supplied key into software key-store entry KeyNo, using the version
        /// KeyVersion. It then marks the shared transaction state as AUTH and calls
        /// m_mfdf.Authenticate with the key-store number and version plus the card key number and
        /// diversification input.
        /// </summary>
        public DesData AuthenticateNative(DesData sendData)
        {
            DesData recData = new DesData();
            // Status starts at -1. If a cast or lookup throws before any card call returns, the
            // reply still reports failure.
            recData.Status = -1;

            try
            {
                // These are unboxing casts, so each boxed value must be exactly the named type.
                // For example, a boxed Int32 under "DivOption" throws InvalidCastException and
                // lands in the generic catch. A missing key fails the same way.
                UInt16 divOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                Boolean useSWKey = (Boolean)sendData.ArgumentMap["UseSWKeyStore"][0];
                Byte cardKeyNo = (Byte)sendData.ArgumentMap["CardKeyNo"][0];
                Byte keyNoOld = (Byte)sendData.ArgumentMap["KeyNo"][0];
                Byte keyVersionOld = (Byte)sendData.ArgumentMap["KeyVersion"][0];
                Byte[] divInput = (Byte[])sendData.ArgumentMap["DivInput"][0];
                String keyTypeOld = (String)sendData.ArgumentMap["KeyType"][0];

                // SWKey is read only on this branch, so callers that use a hardware key store may
                // omit it.
                if (useSWKey)
                {
                    Byte[] swKeyOld = (Byte[])sendData.ArgumentMap["SWKey"][0];
                    // Key-type matching is exact string equality. "TDEA - DESFire" and both ISO
                    // 10116 CRC variants map to DES2K3, "3 Key TDEA - ISO 10116" maps to DES3K3,
                    // and "AES 128" maps to AES128. Note that the CRC32 text has no " - " between
                    // TDEA and ISO.
                    if (keyTypeOld == "TDEA - DESFire")
                    {
                        // The entry is formatted for the key type before the key is set at
                        // position 0. Each result goes through CheckSuccess, so a failure at
                        // either step skips the card call below.
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        // Clone hands the key store its own copy of the key bytes, so the
                        // request's array is not shared with it.
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "3 Key TDEA - ISO 10116")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES3K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES3K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "AES 128")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.AES128));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.AES128, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "TDEA - ISO 10116(CRC16)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "TDEA ISO 10116(CRC32)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else
                    {
                        // Any other key-type text is rejected as a DesException, so no card
                        // command is sent and the transaction state is reset.
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }
                // AUTH is set only after key loading succeeds and just before the card call. This
                // is the one place in the authenticate methods where the shared transaction state
                // is not UNKNOWN.
                CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTH;
                // keyNoOld and keyVersionOld address the software key-store entry. cardKeyNo
                // selects the key slot on the card.
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.Authenticate(divOption, (UInt16)keyNoOld, (UInt16)keyVersionOld, cardKeyNo, divInput));
            }
            catch (DesException desEx)
            {
                // Status is forced back to -1 because recData may already hold a reply from an
                // earlier CheckSuccess, such as a successful FormatKeyEntry.
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                // Only DesException failures clear the transaction state and, in the authenticate
                // methods, the log variables. The generic catch below leaves both as they were.
                this.Reset_DES_Current_Transaction();
                this.Reset_DES_Log_vars();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                // The generic path also blanks ProcessingTime, which the DesException path leaves
                // unchanged.
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Same flow as AuthenticateNative, including the optional key-store load and the AUTH
        /// marking. The only difference is that the final card call is m_mfdf.AuthenticateISO.
        /// </summary>
        public DesData AuthenticateISO(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;

            try
            {
                UInt16 divOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                Boolean useSWKey = (Boolean)sendData.ArgumentMap["UseSWKeyStore"][0];
                Byte cardKeyNo = (Byte)sendData.ArgumentMap["CardKeyNo"][0];
                Byte keyNoOld = (Byte)sendData.ArgumentMap["KeyNo"][0];
                Byte keyVersionOld = (Byte)sendData.ArgumentMap["KeyVersion"][0];
                Byte[] divInput = (Byte[])sendData.ArgumentMap["DivInput"][0];
                String keyTypeOld = (String)sendData.ArgumentMap["KeyType"][0];

                // As in the native path, a true UseSWKeyStore requires an SWKey entry. An unknown
                // KeyType aborts before the transaction is marked AUTH.
                if (useSWKey)
                {
                    Byte[] swKeyOld = (Byte[])sendData.ArgumentMap["SWKey"][0];
                    if (keyTypeOld == "TDEA - DESFire")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "3 Key TDEA - ISO 10116")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES3K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES3K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "AES 128")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.AES128));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.AES128, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "TDEA - ISO 10116(CRC16)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "TDEA ISO 10116(CRC32)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else
                    {
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }
                CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTH;
                // Argument order matches the native call: divOption, key-store number, key-store
                // version, card key number, diversification input.
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.AuthenticateISO(divOption, (UInt16)keyNoOld, (UInt16)keyVersionOld, cardKeyNo, divInput));
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                this.Reset_DES_Log_vars();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Same flow as the other two authenticate methods, ending in m_mfdf.AuthenticateAES. The
        /// software key may still be stored as a DES type here, because the store type follows the
        /// KeyType text, not the method called.
        /// </summary>
        public DesData AuthenticateAES(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;

            try
            {
                UInt16 divOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                Boolean useSWKey = (Boolean)sendData.ArgumentMap["UseSWKeyStore"][0];
                Byte cardKeyNo = (Byte)sendData.ArgumentMap["CardKeyNo"][0];
                Byte keyNoOld = (Byte)sendData.ArgumentMap["KeyNo"][0];
                Byte keyVersionOld = (Byte)sendData.ArgumentMap["KeyVersion"][0];
                Byte[] divInput = (Byte[])sendData.ArgumentMap["DivInput"][0];
                String keyTypeOld = (String)sendData.ArgumentMap["KeyType"][0];

                if (useSWKey)
                {
                    Byte[] swKeyOld = (Byte[])sendData.ArgumentMap["SWKey"][0];
                    if (keyTypeOld == "TDEA - DESFire")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "3 Key TDEA - ISO 10116")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES3K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES3K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "AES 128")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.AES128));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.AES128, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "TDEA - ISO 10116(CRC16)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "TDEA ISO 10116(CRC32)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else
                    {
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }
                // AUTH is set only when every key-store step before it succeeded.
                CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTH;
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.AuthenticateAES(divOption, (UInt16)keyNoOld, (UInt16)keyVersionOld, cardKeyNo, divInput));
            }
            catch (DesException desEx)
            {
                // A DesException from key loading or from the card call resets the transaction
                // state and log variables before the failure is returned.
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                this.Reset_DES_Log_vars();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads the version of card key KeyNo. The bytes come back under the "Value" entry as
        /// {bytes, typeof(Byte[])}, the same value-at-index-0 layout the requests use.
        /// </summary>
        public DesData GetKeyVer(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            // Non-authentication commands mark the shared state as UNKNOWN before doing anything,
            // even before their arguments are read.
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte keyNo = (Byte)sendData.ArgumentMap["KeyNo"][0];
                Byte[] keyVersion = null;
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.GetKeyVersion(keyNo, out keyVersion));
                // The result is added only after CheckSuccess returns. On failure the reply
                // carries no "Value" entry.
                recData.ArgumentMap.Add("Value", new List<Object>() { keyVersion, typeof(Byte[]) });
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Sends a single key-settings byte to the card through ChangeKeySettings. Nothing is added
        /// to the reply beyond what CheckSuccess returns.
        /// </summary>
        public DesData SetKeySettings(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte keySets = (Byte)sendData.ArgumentMap["KeySettings"][0];
                // KeySettings must be boxed as Byte; any other boxed type fails the cast and
                // returns Status -1 through the generic catch.
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.ChangeKeySettings(keySets));
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads the current key settings from the card. The raw bytes are returned under
        /// "GetKeySets".
        /// </summary>
        public DesData GetKeySettings(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte[] keySets = null;
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.GetKeySettings(out keySets));
                // The entry name "GetKeySets" differs from the request key "KeySettings" used by
                // SetKeySettings, so readers of the reply must use this name.
                recData.ArgumentMap.Add("GetKeySets", new List<Object>() { keySets, typeof(Byte[]) });
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Changes a card key. It can first load the old key, the new key, or both into the
        /// software key store, then calls m_mfdf.ChangeKey with both key-store numbers and
        /// versions, the card key number and the diversification input. Unlike the authenticate
        /// methods, it leaves the transaction state at UNKNOWN.
        /// </summary>
        public DesData ChangeKey(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                UInt16 divOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                // The old and new keys each have their own flag, so either one may come from the
                // software key store while the other does not.
                Boolean useSWOld = (Boolean)sendData.ArgumentMap["UseSWKeyStoreOld"][0];
                Boolean useSWNew = (Boolean)sendData.ArgumentMap["UseSWKeyStoreNew"][0];
                Byte cardKeyNo = (Byte)sendData.ArgumentMap["CardKeyNo"][0];
                Byte keyNoOld = (Byte)sendData.ArgumentMap["KeyNoOld"][0];
                Byte keyVersionOld = (Byte)sendData.ArgumentMap["KeyVersionOld"][0];
                Byte keyNoNew = (Byte)sendData.ArgumentMap["KeyNoNew"][0];
                Byte keyVersionNew = (Byte)sendData.ArgumentMap["KeyVersionNew"][0];
                Byte[] divInput = (Byte[])sendData.ArgumentMap["DivInput"][0];
                String keyTypeOld = (String)sendData.ArgumentMap["KeyTypeOld"][0];
                String keyTypeNew = (String)sendData.ArgumentMap["KeyTypeNew"][0];

                // Unlike the authenticate methods, this chain has no final else. An unmatched
                // KeyTypeOld writes nothing to the key store, and the card call still runs.
                if (useSWOld)
                {
                    Byte[] swKeyOld = (Byte[])sendData.ArgumentMap["SWKeyOld"][0];
                    if (keyTypeOld == "TDEA - DESFire")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "3 Key TDEA - ISO 10116")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES3K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES3K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "AES 128")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.AES128));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.AES128, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "TDEA - ISO 10116(CRC16)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                    else if (keyTypeOld == "TDEA ISO 10116(CRC32)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoOld, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoOld, 0, KeyStore.KeyType.DES2K3, swKeyOld.Clone() as Byte[], (int)keyVersionOld));
                    }
                }

                // The new key is written after the old one. If KeyNoNew equals KeyNoOld, the
                // new-key format and set calls act on the same entry the old key was just written
                // to.
                if (useSWNew)
                {
                    Byte[] swKeyNew = (Byte[])sendData.ArgumentMap["SWKeyNew"][0];
                    if (keyTypeNew == "TDEA - DESFire")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoNew, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoNew, 0, KeyStore.KeyType.DES2K3, swKeyNew.Clone() as Byte[], (int)keyVersionNew));
                    }
                    else if (keyTypeNew == "3 Key TDEA - ISO 10116")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoNew, KeyStore.KeyType.DES3K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoNew, 0, KeyStore.KeyType.DES3K3, swKeyNew.Clone() as Byte[], (int)keyVersionNew));
                    }
                    else if (keyTypeNew == "AES 128")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoNew, KeyStore.KeyType.AES128));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoNew, 0, KeyStore.KeyType.AES128, swKeyNew.Clone() as Byte[], (int)keyVersionNew));
                    }
                    else if (keyTypeNew == "TDEA - ISO 10116(CRC16)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoNew, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoNew, 0, KeyStore.KeyType.DES2K3, swKeyNew.Clone() as Byte[], (int)keyVersionNew));
                    }
                    else if (keyTypeNew == "TDEA ISO 10116(CRC32)")
                    {
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)keyNoNew, KeyStore.KeyType.DES2K3));
                        recData = this.CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)keyNoNew, 0, KeyStore.KeyType.DES2K3, swKeyNew.Clone() as Byte[], (int)keyVersionNew));
                    }
                }
                // The card call runs only if every preceding CheckSuccess passed. Its reply
                // replaces any earlier key-store reply.
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.ChangeKey(divOption, (UInt16)keyNoOld, (UInt16)keyVersionOld, (UInt16)keyNoNew, (UInt16)keyVersionNew, cardKeyNo, divInput));
            }
            catch (DesException desEx)
            {
                // ChangeKey resets only the transaction state, not the log variables the
                // authenticate methods also reset.
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Lists the application IDs on the card and returns the raw bytes under "AppIDs" with
        /// typeof(Byte[]) as the second element.
        /// </summary>
        public DesData GetAppIDs(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte[] appIDs = null;
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.GetApplicationIDs(out appIDs));
                // The entry is added only when the GetApplicationIDs result passed CheckSuccess.
                recData.ArgumentMap.Add("AppIDs", new List<Object>() { appIDs, typeof(Byte[]) });
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Selects an application by ID. Any problem reading the ID is turned into a DesException,
        /// so it follows the same failure path as a card error.
        /// </summary>
        public DesData SelectApp(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            Byte[] appID = null;
            try
            {
                // The inner catch converts both a missing "AppID" key and a non-byte-array value
                // into "GUI, INVALID APP ID". A null value passes the cast and reaches
                // SelectApplication as null.
                try
                {
                    appID = (Byte[])sendData.ArgumentMap["AppID"][0];
                }
                catch
                {
                    // Throwing DesException here, rather than letting the original exception
                    // escape, routes the failure through the catch that resets the transaction
                    // state.
                    throw new DesException("GUI, INVALID APP ID");
                }
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.SelectApplication(appID));
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Deletes an application by ID, reading and validating the ID the same way as SelectApp.
        /// </summary>
        public DesData DeleteApp(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            Byte[] appID = null;
            try
            {
                try
                {
                    appID = (Byte[])sendData.ArgumentMap["AppID"][0];
                }
                catch
                {
                    // A bad or missing AppID becomes a DesException and is reported as "GUI,
                    // INVALID APP ID" without any card command being sent.
                    throw new DesException("GUI, INVALID APP ID");
                }
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.DeleteApplication(appID));
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Creates an application from an option byte, the application ID, two key-settings bytes,
        /// an ISO file ID and an ISO DF name. Every argument is read and cast before the card call.
        /// </summary>
        public DesData CreateApp(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte Option = (Byte)sendData.ArgumentMap["Option"][0];
                Byte[] appID = (Byte[])sendData.ArgumentMap["AppID"][0];
                Byte keySettings1 = (Byte)sendData.ArgumentMap["KeySettings1"][0];
                Byte keySettings2 = (Byte)sendData.ArgumentMap["KeySettings2"][0];
                Byte[] ISOFileID = (Byte[])sendData.ArgumentMap["ISOFileID"][0];
                Byte[] ISODFName = (Byte[])sendData.ArgumentMap["ISODFName"][0];
                Byte ISODFNameCount = (Byte)sendData.ArgumentMap["ISODFNameCount"][0];
                // ISODFNameCount is read and cast above but is not passed here, so a missing or
                // wrongly typed count entry still aborts the call.
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.CreateApplication(Option, appID, keySettings1, keySettings2, ISOFileID, ISODFName));
            }
            catch (Exception e)
            {
                // A single catch handles every exception. Status stays -1 from the initializer
                // because the exception occurs before any reply is assigned, and ProcessingTime is
                // not cleared on this path.
                recData.ErrorMessage = e.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Formats the card through m_mfdf.FormatPICC. It takes no arguments from the request and
        /// returns only the CheckSuccess reply.
        /// </summary>
        public DesData FormatPICC(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.FormatPICC());
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads the card's free memory and returns the raw bytes under "FreeMemory".
        /// </summary>
        public DesData FreeMem(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte[] freeMem = null;
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.FreeMem(out freeMem));
                recData.ArgumentMap.Add("FreeMemory", new List<Object>() { freeMem, typeof(Byte[]) });
            }
            catch (Exception e)
            {
                // As in CreateApp, every failure takes this one path: it records the message and
                // resets the transaction state, while Status remains the initial -1.
                recData.ErrorMessage = e.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads the card UID and returns it under "CardUID". The byte array is passed through
        /// unchanged from GetCardUID.
        /// </summary>
        public DesData GetCardUID(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte[] cardUid = null;
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.GetCardUID(out cardUid));
                recData.ArgumentMap.Add("CardUID", new List<Object>() { cardUid, typeof(Byte[]) });
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads the settings of one file, selected by a single-byte FileID, and returns the raw
        /// settings bytes under "FileSettings".
        /// </summary>
        public DesData GetFileSettings(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte fileID = (Byte)sendData.ArgumentMap["FileID"][0];
                Byte[] fileSettings = null;
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.GetFileSettings(fileID, out fileSettings));
                recData.ArgumentMap.Add("FileSettings", new List<Object>() { fileSettings, typeof(Byte[]) });
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Creates a standard data file. The ISO option, file ID, ISO file ID, comm mode, access
        /// bytes and file size are passed to CreateStdDataFile in that order.
        /// </summary>
        public DesData CreateStdDataFile(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte ISOOption = (Byte)sendData.ArgumentMap["ISOOption"][0];
                Byte fileID = (Byte)sendData.ArgumentMap["FileID"][0];
                Byte[] ISOFileID = (Byte[])sendData.ArgumentMap["ISOFileID"][0];
                // Access bytes and file size stay byte arrays and are forwarded without any length
                // check, so their encoding is left entirely to m_mfdf.
                Byte comMode = (Byte)sendData.ArgumentMap[DES_String_CommMode][0];
                Byte[] accBytes = (Byte[])sendData.ArgumentMap["AccessBytes"][0];
                Byte[] fileSize = (Byte[])sendData.ArgumentMap["FileSize"][0];
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.CreateStdDataFile(ISOOption, fileID, ISOFileID, comMode, accBytes, fileSize));
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Writes bytes to a file at a byte-array offset under the given comm mode.
        /// </summary>
        public DesData WriteData(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte comMode = (Byte)sendData.ArgumentMap[DES_String_CommMode][0];
                Byte fileID = (Byte)sendData.ArgumentMap["FileID"][0];
                Byte[] offset = (Byte[])sendData.ArgumentMap["Offset"][0];
                Byte[] length = (Byte[])sendData.ArgumentMap["Length"][0];
                Byte[] writeDataBytes = (Byte[])sendData.ArgumentMap["WriteDataBytes"][0];
                // The card call takes the data before the length, which is the reverse of the
                // order they are read from the request.
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.WriteData(comMode, fileID, offset, writeDataBytes, length));
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Creates a backup data file. Its argument names, order and error handling match
        /// CreateStdDataFile, and it calls CreateBackupDataFile.
        /// </summary>
        public DesData CreateBackupDataFile(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                Byte ISOOption = (Byte)sendData.ArgumentMap["ISOOption"][0];
                Byte fileID = (Byte)sendData.ArgumentMap["FileID"][0];
                Byte[] ISOFileID = (Byte[])sendData.ArgumentMap["ISOFileID"][0];
                Byte comMode = (Byte)sendData.ArgumentMap[DES_String_CommMode][0];
                Byte[] accBytes = (Byte[])sendData.ArgumentMap["AccessBytes"][0];
                Byte[] fileSize = (Byte[])sendData.ArgumentMap["FileSize"][0];
                // Each of the six arguments must be present and of the exact type. A single bad
                // entry stops the call before it reaches the card.
                recData = this.CheckSuccess(CommObjects.Instance.m_mfdf.CreateBackupDataFile(ISOOption, fileID, ISOFileID, comMode, accBytes, fileSize));
            }
            catch (DesException desEx)
            {
                recData.Status = -1;
                recData.ErrorMessage = desEx.Message;
                this.Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception e)
            {
                recData.Status = -1;
                recData.ErrorMessage = e.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }
        #endregion
    }
}
