/*
 * Carries out contactless card commands for the service. Each public method unboxes typed
 * arguments from the request's ArgumentMap and, when asked, stores a software key through
 * FormatSetKey. It records the operation in the shared marker and log fields of
 * CommObjects.Instance and calls one of the reader library objects held there. CheckSuccess turns
 * the returned Status_t into an MfpData, adding timing when enabled, or throws MfpException. The
 * catch blocks build the Status -1 result and reset the marker and, in some methods, the crypto
 * log flags. Keys are stored before the card call that refers to them by number and version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraviNor;
using BraviNor.alMfp;
using BraviNor.palI14443p3a;

using GALRENIA.Log;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.IO;
using System.Diagnostics;
using System.Reflection;


namespace ActionService
{
    /// <summary>
    /// Data-access layer for the card operations. Each public method unpacks named arguments from
    /// MfpData.ArgumentMap, each stored as a list whose element 0 is the value. It calls the
    /// matching library object held in CommObjects.Instance and returns a fresh MfpData with Status
    /// 0 on success or -1 with ErrorMessage on failure. Most failure paths also reset the shared
    /// current-transaction marker.
    /// </summary>
    public  class AccessMfpDao : IMfpDao
    {
        /// <summary>
        /// Commands are allowed only when at least one reader name is set. An empty pair, or a pair
        /// where neither name differs from "Not Used", gives false.
        /// </summary>
        public  bool CanExecuteCommands()
        {
            // The first test returns false only when both names are null or empty. Example: reader
            // "Not Used" with an empty PCSC name passes the first test, because one name is set.
            // It fails the second test, because the set name equals "Not Used", and reaches the
            // final false. A PCSC name of "Reader1" with an empty reader name returns true at the
            // second test.
            if ((string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader)) && (string.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader)))
                return false;
            else if ((!string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && CommObjects.Instance.m_SelectedReader != "Not Used") || (!string.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader) && CommObjects.Instance.m_SelectedPCSCReader != "Not Used"))
                return true;
            else
                return false;

        }

        /// <summary>
        /// Switches the ISO 14443-3A layer to the reader-specific instances for the RD701 and
        /// Pegoda2 families. Other readers keep whatever is already selected.
        /// </summary>
        public void StartL3_SC()
        {
            // Both RD701 values share the m_iso3Rd70x array. Element 0 becomes the single current
            // layer object, and the whole array becomes the set held in m_iso3s.
            if ((CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX))
            {
                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Rd70x[0];
                // The array is cloned so that later changes to m_iso3s do not alter the per-reader
                // source array.
                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Rd70x.Clone();
            }
            else if ((CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode))
            {
                // The Pegoda2 N, N non-X and S-mode values use the m_iso3Rd71x array.
                // Pegoda2_X_Mode and X_Mode_Reader are not listed in either branch, so for those
                // readers this method changes nothing.
                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Rd71x[0];
                // As in the RD701 branch, m_iso3s gets its own array object. Array cloning is
                // shallow, so the elements are still the same layer instances that m_iso3Rd71x
                // holds.
                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Rd71x.Clone();
            }
        }

        /// <summary>
        /// Returns to the software ISO 14443-3A instances, except for the X-mode readers, which
        /// keep their current layer.
        /// </summary>
        public void StopL3_SC()
        {
            // Every reader except the two X-mode values is moved to m_iso3Sw. That includes the
            // RD701 and Pegoda2 readers switched over by StartL3_SC, and also readers StartL3_SC
            // never touched. Calling StopL3_SC without an earlier StartL3_SC still selects the
            // software instances.
            if ((CommObjects.Instance.cl_reader != CL_READER.Pegoda2_X_Mode) && (CommObjects.Instance.cl_reader != CL_READER.X_Mode_Reader))
            {
                // Element 0 of the software array becomes the current layer, matching the first
                // entry of the cloned set assigned next.
                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Sw[0];
                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Sw.Clone();
            }
        }

        /// <summary>
        /// Reads the ISO 14443-4A protocol parameters into the result. They are added only after
        /// CheckSuccess returns, so a failed call returns without them.
        /// </summary>
        public MfpData GetProtocolParams(MfpData sendData)
        {
            // result starts as a failure object. It matters only if the library call throws before
            // CheckSuccess can return a replacement; the catch blocks then fill in this instance.
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The six out bytes are filled by the library call. Each is boxed into the result
                // map next to typeof(byte), so a caller unboxes every one as byte.
                byte cidEnabled, cid, nadSupported, fwi, fsdi, fsci;
                // The argument entries are added to the map returned by CheckSuccess. Assigning
                // result first means they land in the object that is actually returned.
                result = CheckSuccess(CommObjects.Instance.m_iso4a.GetProtocolParams(out cidEnabled, out cid, out nadSupported, out fwi, out fsdi, out fsci));
                // Every entry is a two-element list with the value at index 0 and its Type at
                // index 1, the same shape the request map uses. Adding a key that already exists
                // would throw from Add.
                result.ArgumentMap.Add("CidEnabled", new List<object> { cidEnabled, typeof(byte) });
                result.ArgumentMap.Add("Cid", new List<object> { cid, typeof(byte) });
                result.ArgumentMap.Add("NadSupported", new List<object> { nadSupported, typeof(byte) });
                result.ArgumentMap.Add("Fwi", new List<object> { fwi, typeof(byte) });
                result.ArgumentMap.Add("Fsdi", new List<object> { fsdi, typeof(byte) });
                result.ArgumentMap.Add("Fsci", new List<object> { fsci, typeof(byte) });
            }
            catch (MfpException ex)
            {
                // When CheckSuccess throws, the assignment to result never happens, so this
                // handler edits the object that existed before the call. ProcessingTime is set to
                // empty so that a failed call reports no time.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                // This handler takes any exception other than MfpException, for example one thrown
                // by the library object itself. It builds the same failure result; only the order
                // of the reset and the time clearing differs from the handler above.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            // Reached only after CheckSuccess returned. Status is then 0, or -1 with a millisecond
            // time when the library gave the HAL parameter-overflow status, which CheckSuccess
            // returns instead of throwing.
            return result;
        }

        /// <summary>
        /// Applies ISO 14443-4 protocol settings taken from the argument map. All values are
        /// unboxed as byte, so the caller must store bytes, or the cast throws and a failure result
        /// is returned.
        /// </summary>
        public MfpData SetProtocol(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // nad is settled before the call, so the library receives a defined byte on both
                // branches of the NadSupported test.
                byte nad;
                // When NAD is not supported, 0 is sent and the "Nad" entry is never read, so the
                // caller may leave it out.
                if ((byte)sendData.ArgumentMap["NadSupported"][0] == 0)
                    nad = 0;
                else
                    nad = (byte)sendData.ArgumentMap["Nad"][0];
                // The arguments are passed in the order CidEnabled, Cid, NadSupported, nad, Fwi,
                // Fsdi, Fsci. The call goes to m_iso4, a different object from the m_iso4a that
                // GetProtocolParams reads from.
                result = CheckSuccess(CommObjects.Instance.m_iso4.SetProtocol((byte)sendData.ArgumentMap["CidEnabled"][0], (byte)sendData.ArgumentMap["Cid"][0], (byte)sendData.ArgumentMap["NadSupported"][0], nad, (byte)sendData.ArgumentMap["Fwi"][0], (byte)sendData.ArgumentMap["Fsdi"][0], (byte)sendData.ArgumentMap["Fsci"][0]));
            }
            catch (MfpException ex)
            {
                // A rejected status leaves Status -1 with the library message. Nothing here reads
                // the settings back or reverses them.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Loads a software key into key-store entry KeyNo at position 0 after formatting the entry
        /// for the chosen type. KeyType must be one of "MIFARE", "AES 128" or "AES 192"; any other
        /// text throws MfpException. The key array is cloned, so the caller's buffer is not handed
        /// to the key store.
        /// </summary>
        private MfpData FormatSetKey(MfpData mfpData, byte[] SWKey, byte KeyVersion, byte KeyNo, string KeyType)
        {
            // The KeyType text is compared with ==, which is ordinal and case-sensitive. So "aes
            // 128" or "MIFARE " with a trailing space reaches the throw.
            if (KeyType == "MIFARE")
            {
                // Formatting comes first so that the entry has the right type before the key is
                // written at position 0.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)KeyNo, BraviNor.KeyStore.KeyType.MIFARE));
                // KeyNo and KeyVersion arrive as byte and are widened to int for the key store.
                // For example, key number 5 and version 0 address entry 5 with version 0.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, 0, BraviNor.KeyStore.KeyType.MIFARE, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else if (KeyType == "AES 128")
            {
                // If FormatKeyEntry is rejected, CheckSuccess throws and SetKeyAtPos is never
                // called for that entry.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)KeyNo, BraviNor.KeyStore.KeyType.AES128));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, 0, BraviNor.KeyStore.KeyType.AES128, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else if (KeyType == "AES 192")
            {
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)KeyNo, BraviNor.KeyStore.KeyType.AES192));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, 0, BraviNor.KeyStore.KeyType.AES192, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else
            {
                // This exception does not come from a library status. The calling method's
                // MfpException handler turns it into Status -1 with this exception's Message and
                // resets the marker.
                throw new MfpException("GUI,WRONG KEYTYPE");
            }
            // The mfpData argument is never read, only replaced, so the value returned is the
            // SetKeyAtPos result. Every caller in this class then overwrites it with the result of
            // its card call.
            return mfpData;
        }

        /// <summary>
        /// Same as the byte overload, for callers that keep the key number and version as ushort.
        /// </summary>
        private MfpData FormatSetKey(MfpData mfpData, byte[] SWKey, ushort KeyVersion, ushort KeyNo, string KeyType)
        {
            // Chosen by the Classic authenticate methods and EV1SSAuth, where key number and
            // version are unboxed as ushort. The int casts keep the whole ushort range; key number
            // 300, for example, stays 300.
            if (KeyType == "MIFARE")
            {
                // The same two steps as the byte overload: format the entry for the type, then
                // store the key at position 0 of that entry.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)KeyNo, BraviNor.KeyStore.KeyType.MIFARE));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, 0, BraviNor.KeyStore.KeyType.MIFARE, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else if (KeyType == "AES 128")
            {
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)KeyNo, BraviNor.KeyStore.KeyType.AES128));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, 0, BraviNor.KeyStore.KeyType.AES128, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else if (KeyType == "AES 192")
            {
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)KeyNo, BraviNor.KeyStore.KeyType.AES192));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, 0, BraviNor.KeyStore.KeyType.AES192, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else
            {
                // The same message and exception type as the byte overload, so callers handle an
                // unknown name the same way whichever overload they reach.
                throw new MfpException("GUI,WRONG KEYTYPE");
            }
            return mfpData;
        }

        /// <summary>
        /// Writes a key at a given position without formatting the entry first, so keys already
        /// stored at other positions of that entry stay in place.
        /// </summary>
        private MfpData FormatSetKey(MfpData mfpData, byte[] SWKey, ushort KeyVersion, ushort KeyNo, string KeyType, int KeyPos)
        {
            // There is no FormatKeyEntry call here, so the entry keeps its current format. Whether
            // a key of another type is accepted at KeyPos is decided by the key store, and a
            // rejection arrives as MfpException from CheckSuccess.
            if (KeyType == "MIFARE")
            {
                // KeyPos is passed through as given. EV1SSAuth is the only caller in this class,
                // and it always passes 1.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, KeyPos, BraviNor.KeyStore.KeyType.MIFARE, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else if (KeyType == "AES 128")
            {
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, KeyPos, BraviNor.KeyStore.KeyType.AES128, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else if (KeyType == "AES 192")
            {
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)KeyNo, KeyPos, BraviNor.KeyStore.KeyType.AES192, SWKey.Clone() as byte[], (int)KeyVersion));
            }
            else
            {
                throw new MfpException("GUI,WRONG KEYTYPE");
            }
            // As in the other overloads, the result is that of the single SetKeyAtPos call.
            return mfpData;
        }

        /// <summary>
        /// Overload for callers that use int key numbers. It accepts TDEA and AES type names and
        /// throws DesException, not MfpException, for an unknown name; that exception reaches the
        /// general catch blocks.
        /// </summary>
        private MfpData FormatSetKey(MfpData mfpData, byte[] SWKey, int KeyVersion, int KeyNo, string KeyType)
        {
            // The names are matched exactly, including spaces, hyphens and the bracketed CRC
            // suffix, so each string must equal one of these literals character for character.
            if (KeyType == "TDEA - DESFire")
            {
                // The DESFire TDEA name is stored with key-store type DES2K3, the same type used
                // by both CRC variants below.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.DES2K3));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.DES2K3, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "3 Key TDEA - ISO 10116")
            {
                // The 3-key TDEA name is the only one in this overload mapped to DES3K3.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.DES3K3));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.DES3K3, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "AES 128")
            {
                // The AES names are matched with the same spelling as in the other overloads, "AES
                // 128" and "AES 192".
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.AES128));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.AES128, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "AES 192")
            {
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.AES192));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.AES192, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "TDEA - ISO 10116(CRC16)")
            {
                // Both CRC variants of TDEA are stored as DES2K3; the CRC choice does not change
                // the key-store type.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.DES2K3));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.DES2K3, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "TDEA ISO 10116(CRC32)")
            {
                // Unlike the CRC16 name, this literal has no hyphen after TDEA: "TDEA ISO
                // 10116(CRC32)". A caller sending "TDEA - ISO 10116(CRC32)" reaches the
                // DesException.
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, BraviNor.KeyStore.KeyType.DES2K3));
                mfpData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, BraviNor.KeyStore.KeyType.DES2K3, SWKey.Clone() as byte[], KeyVersion));
            }
            else
            {
                // The callers of this overload are the virtual-card, proximity, TMAC, reader-ID
                // and external-auth methods. In EV1DecryptReaderId, EV1CalculateTMV and
                // EV1MfpVcaISOExternalAuth the general handler also resets the log flags, which
                // their MfpException handler does not.
                throw new DesException("GUI,WRONG KEYTYPE");
            }
            // The value returned is the result of the last SetKeyAtPos call, which callers replace
            // with their card-call result.
            return mfpData;
        }

        /// <summary>
        /// Sends a raw frame through the HAL and returns the reply. On failure the transaction
        /// marker is not reset, unlike the card-command methods.
        /// </summary>
        public MfpData PCSCExchange(MfpData sendData)
        {
            // result starts as a failure so that the single handler below always has an object to
            // fill.
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte[] rxBuffer = null;
                // TxBuffer is sent unchanged, with 0 as the first Exchange argument. rxBuffer
                // stays null until the HAL fills it through the out parameter.
                result = CheckSuccess(CommObjects.Instance.m_hal.Exchange(0, (byte[])sendData.ArgumentMap["TxBuffer"][0], out rxBuffer));
                // The reply array is stored as the HAL returned it, without cloning. It is added
                // only after CheckSuccess returns, so a rejected HAL status drops the reply and
                // the caller gets only ErrorMessage.
                result.ArgumentMap.Add("RxBuffer", new List<object> { rxBuffer, typeof(byte[]) });
            }
            catch (Exception ex)
            {
                // This one handler also takes the MfpException thrown by CheckSuccess, because
                // every thrown type derives from Exception. No marker or log state is changed on
                // this path.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// First authentication through the SL0 path (first flag 1). All authenticate methods
        /// expect BlockNo as ushort and KeyNo and KeyVersion as byte in the argument map, and widen
        /// the key values to ushort for the library call.
        /// </summary>
        public MfpData FirstAuthenticate(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // Every key read below must be present in the map, and boxed with exactly the type
                // named in its cast. Unboxing needs the exact type, so an int stored under BlockNo
                // makes the cast throw InvalidCastException, which the general handler reports.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                // PcdCapsIn and DivInput are passed to the library unchanged. DivInput may be
                // null, as the test further down handles that case.
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                // Both capability buffers start as null and are overwritten by the out parameters
                // of the library call.
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                // With the software key store, the key is written before authentication so that
                // KeyNo and KeyVersion refer to it during the call.
                if (useSwKeyStore)
                {
                    // SWKey is looked up only inside this branch. A request that does not use the
                    // software key store may therefore leave the key out.
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // keyNo and keyVersion are byte here, so the byte overload of FormatSetKey is
                    // chosen. Only "MIFARE", "AES 128" and "AES 192" are accepted as KeyType on
                    // this path.
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // The transaction marker and log flags are set before the card call, because the
                // logging that runs during that call reads them.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_FIRST_AUTH;
                // log_MFP_Layer4 keeps this value after the call returns. In this class, only the
                // next authentication or Reset_MFP_Log_vars changes it again.
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                // A null or empty diversification input both count as no diversification.
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // The literal 1 marks a first authentication; the following-authentication methods
                // pass 0 in the same place.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateSL0(layer4Authentication, (byte)1, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                // The capability buffers are stored as the library returned them, not cloned, and
                // may be null if the library left them so.
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                // Unlike the SL2 and SL3 variants, this handler leaves the crypto step log flags
                // as they were and resets only the marker.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                // A failed cast, a missing argument or an unknown key type from the
                // DesException-free byte overload all end here or in the handler above, each with
                // Status -1 and the marker reset.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// First authentication at security level 1. Same argument map and order of steps as
        /// FirstAuthenticate.
        /// </summary>
        public MfpData FirstAuthenticateSL1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The same argument keys and boxed types as FirstAuthenticate, so one request map
                // can serve both methods.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // The key-store write happens before the marker changes. A rejected key type
                    // or key-store status therefore fails the request while
                    // mfp_current_transaction still holds its earlier value, until the handler
                    // resets it.
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // SL1_FIRST_AUTH is also the marker FirstAuthenticate sets, so the marker alone
                // does not tell the SL0 and SL1 paths apart.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_FIRST_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // AuthenticateSL1 takes the same argument list as the AuthenticateSL0 call in
                // FirstAuthenticate; only the library method differs.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateSL1(layer4Authentication, (byte)1, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                // As in FirstAuthenticate, the log step flags are left untouched on failure.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// First authentication at security level 2. The kmf output is received but not returned to
        /// the caller.
        /// </summary>
        public MfpData FirstAuthenticateSL2(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The argument keys and types match FirstAuthenticate; there is no extra key for
                // the SL2 output.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                // kmf only receives the library's out value. It is neither logged nor placed in
                // the result map.
                byte[] kmf = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // The SL2 marker is set only after any key load, as in the other authenticate
                // methods.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL2_FIRST_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // Compared with the SL1 call, AuthenticateSL2 takes one more out argument, kmf,
                // after the two capability buffers.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateSL2(layer4Authentication, (byte)1, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2, out kmf));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                // For MfpException, the crypto log flags are reset along with the transaction
                // marker, so the next attempt logs from step 1.
                Reset_MFP_Log_vars();
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                // The general handler here resets only the marker, unlike the MfpException handler
                // above. An InvalidCastException from a mistyped argument therefore leaves the log
                // step flags as they were.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// First authentication at security level 3. This call takes no layer-4 flag, so
        /// log_MFP_Layer4 is left as it was.
        /// </summary>
        public MfpData FirstAuthenticateSL3(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // No Layer4Authentication key is read. A caller of the SL3 methods may leave it
                // out, and log_MFP_Layer4 keeps its previous value.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // The marker is SL3_FIRST_AUTH whether or not a software key was loaded before it.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_FIRST_AUTH;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // AuthenticateSL3 takes the first-auth flag as its first argument, since there is
                // no layer-4 argument in front of it.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateSL3((byte)1, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                // The transaction reset runs before the log reset here and after it in the SL2
                // methods. The two helpers write different fields, so the order does not change
                // the outcome.
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            catch (Exception ex)
            {
                // As in FirstAuthenticateSL2, the general handler does not reset the log flags.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Following authentication through the SL0 path; the 0 passed to AuthenticateSL0 marks it
        /// as a following authentication.
        /// </summary>
        public MfpData FollowingAuthenticate(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The arguments are identical to FirstAuthenticate; the request map does not carry
                // the first-or-following choice, which is fixed by the method called.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // SL1_FOLLOWING_AUTH is used although the library call is the SL0 one, just as
                // FirstAuthenticate uses SL1_FIRST_AUTH.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_FOLLOWING_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // Apart from the flag 0 and the marker, this call and the rest of the method match
                // FirstAuthenticate.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateSL0(layer4Authentication, (byte)0, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Following authentication at security level 1 (flag 0).
        /// </summary>
        public MfpData FollowingAuthenticateSL1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // The marker is the same as in FollowingAuthenticate, so both
                // following-authentication paths record the same value.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_FOLLOWING_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // The only difference from FirstAuthenticateSL1 is the 0 in second position and
                // the marker above.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateSL1(layer4Authentication, (byte)0, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Following authentication at security level 2 (flag 0).
        /// </summary>
        public MfpData FollowingAuthenticateSL2(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                byte[] kmf = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // SL2_FOLLOWING_AUTH is also the value ResetAuthenticate sets before its library
                // call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL2_FOLLOWING_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // kmf is received here as in FirstAuthenticateSL2 and is not returned either.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateSL2(layer4Authentication, (byte)0, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2, out kmf));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                // This MfpException handler resets both the marker and the log step flags, while
                // the general handler below resets only the marker.
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Following authentication at security level 3 (flag 0).
        /// </summary>
        public MfpData FollowingAuthenticateSL3(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // No layer-4 flag is set, because the SL3 call does not take one.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_FOLLOWING_AUTH;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // The first argument 0 marks a following authentication at level 3.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateSL3((byte)0, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                // The log flags are reset before the marker here; both helpers write different
                // fields, so the order has no effect.
                Reset_MFP_Log_vars();
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Resets the card's authentication state through the library.
        /// </summary>
        public MfpData ResetAuthenticate(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The marker is set to SL2_FOLLOWING_AUTH before ResetAuth, whatever level was
                // authenticated. sendData is not read, so its contents do not matter.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL2_FOLLOWING_AUTH;
                // On success the marker keeps SL2_FOLLOWING_AUTH; it is reset to SL1_DECR only on
                // failure.
                result = CheckSuccess(CommObjects.Instance.m_mfp.ResetAuth());
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Writes one personalisation block. For layer-3 communication (Layer4Comm 0) the HAL
        /// timeout is raised to 20 ms for the call and then set back to the value read just before.
        /// </summary>
        public MfpData WritePerso(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // 20 is the millisecond timeout applied for layer-3 writes.
            int persoTimeout = 20;
            // previousTimeout is replaced by GetConfig before it is used. If an exception comes
            // earlier, timeoutChanged is still false, so this 10 is never written back.
            int previousTimeout = 10;
            // timeoutChanged records whether the raised value was actually applied, so the restore
            // steps run only after a layer-3 timeout change.
            bool timeoutChanged = false;
            try
            {
                // Only Layer4Comm 0 triggers the timeout change; any other value keeps the current
                // HAL timeout for the call.
                byte layer4Comm = (byte)sendData.ArgumentMap["Layer4Comm"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // The marker is set before the timeout is read, so it is already in place if
                // GetConfig throws.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV0_WRITE_PERSO;
                // The current timeout is read first so that it can be restored exactly, not
                // replaced by a fixed default.
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, out previousTimeout);
                if (layer4Comm == 0)
                {
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, persoTimeout);
                    timeoutChanged = true;
                }
                // blockNo is widened from ushort to int for the library call; Data is passed
                // unchanged.
                result = CheckSuccess(CommObjects.Instance.m_mfp.WritePerso(layer4Comm, (int)blockNo, data));
                // The old timeout goes back only after CheckSuccess returned. A successful layer-3
                // write therefore leaves the HAL with exactly the value read before.
                if (timeoutChanged)
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, previousTimeout);
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                // The restore also runs when the card call fails, so a failed write does not leave
                // the raised timeout in place.
                if (timeoutChanged)
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, previousTimeout);
                return result;
            }
            catch (Exception ex)
            {
                // This handler covers exceptions other than MfpException, such as a failed cast
                // while reading the map, which happens before any timeout change.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Commits the personalisation; the layer-4 flag is passed through unchanged.
        /// </summary>
        public MfpData CommitPerso(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // Layer4Authentication is the only argument read; no key is stored and no timeout
                // is changed here.
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                // COMMIT_PERSO is also the marker CommitPersoEv1 sets.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.COMMIT_PERSO;
                result = CheckSuccess(CommObjects.Instance.m_mfp.CommitPerso(layer4Authentication));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// MIFARE Classic authentication. With the software key store, a 12-byte entry is built
        /// with the 6-byte key in the first half when KeyTypeAorB is 0x0A, and in the second half
        /// otherwise. The other half stays zero.
        /// </summary>
        public MfpData MifareAuthenticate(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // BlockNo is a byte here, not the ushort of the authenticate methods above, and
                // KeyNumber and KeyVersion are ushort. Each must be boxed with that exact type.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                byte keyTypeAorB = (byte)sendData.ArgumentMap["KeyTypeAorB"][0];
                ushort keyNumber = (ushort)sendData.ArgumentMap["KeyNumber"][0];
                ushort keyVersion = (ushort)sendData.ArgumentMap["KeyVersion"][0];
                byte[] uid = (byte[])sendData.ArgumentMap["UID"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                if (useSwKeyStore)
                {
                    // Only the first 6 bytes of SWKey are copied, so SWKey must hold at least 6
                    // bytes or Array.Copy throws.
                    byte[] mifareKey = new byte[12];
                    // Example: with key bytes k0 to k5 and KeyTypeAorB 0x0A, the entry is k0 to k5
                    // followed by six zeros. With any other value, such as 0x0B, it is six zeros
                    // followed by k0 to k5.
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    if (keyTypeAorB == 0x0A)
                        Array.Copy(swKey, 0, mifareKey, 0, 6);
                    else
                        Array.Copy(swKey, 0, mifareKey, 6, 6);
                    // keyNumber and keyVersion are ushort, so the ushort overload of FormatSetKey
                    // stores the 12-byte entry at position 0 after formatting.
                    result = FormatSetKey(result, mifareKey, keyVersion, keyNumber, keyType);
                }
                // SL1_MFCAUTHKEY_A is set whatever KeyTypeAorB selects, so the marker does not
                // distinguish key A from key B.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_MFCAUTHKEY_A;
                // A null UID is replaced by an empty array, so the library never receives null.
                result = CheckSuccess(CommObjects.Instance.m_mfc.Authenticate(blockNo, keyTypeAorB, keyNumber, keyVersion, (uid == null) ? new byte[0] : uid));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                // A SWKey shorter than 6 bytes makes Array.Copy throw ArgumentException, which
                // this handler reports as Status -1.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Classic authentication at security level 2. A null UID becomes 4 zero bytes here, not an
        /// empty array as in MifareAuthenticate.
        /// </summary>
        public MfpData AuthenticateClassicSL2(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The same keys and types as MifareAuthenticate, so one request map fits both.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                byte keyTypeAorB = (byte)sendData.ArgumentMap["KeyTypeAorB"][0];
                ushort keyNumber = (ushort)sendData.ArgumentMap["KeyNumber"][0];
                ushort keyVersion = (ushort)sendData.ArgumentMap["KeyVersion"][0];
                byte[] uid = (byte[])sendData.ArgumentMap["UID"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                if (useSwKeyStore)
                {
                    byte[] mifareKey = new byte[12];
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    if (keyTypeAorB == 0x0A)
                        Array.Copy(swKey, 0, mifareKey, 0, 6);
                    else
                        Array.Copy(swKey, 0, mifareKey, 6, 6);
                    // The key layout and overload are the same as in MifareAuthenticate.
                    result = FormatSetKey(result, mifareKey, keyVersion, keyNumber, keyType);
                }
                if (uid == null)
                    uid = new byte[4];
                // The marker is set after the UID substitution and just before the card call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL2_MFCAUTHKEY_A;
                // This call goes to m_mfp, not the m_mfc object that MifareAuthenticate uses.
                result = CheckSuccess(CommObjects.Instance.m_mfp.AuthenticateClassicSL2(blockNo, keyTypeAorB, keyNumber, keyVersion, uid));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reads one Classic block and returns a clone of it, so the caller does not share the
        /// library's buffer. A null block after success would throw and come back as a failure.
        /// </summary>
        public MfpData MifareRead(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // BlockNo is unboxed as byte, matching the other Classic block methods.
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = null;
                // SL1_READ is set before the read so that it is in place during the library call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_READ;
                // data is assigned only through the out parameter. If CheckSuccess throws, Data is
                // never added, and the failure result carries no buffer.
                result = CheckSuccess(CommObjects.Instance.m_mfc.Read(blockNo, out data));
                result.ArgumentMap.Add("Data", new List<object> { data.Clone(), typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Writes one Classic block. On the Pegoda2 readers the HAL timeout is set to 10 ms first;
        /// that setting is not restored afterwards.
        /// </summary>
        public MfpData MifareWrite(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // writeTimeout is declared ushort and cast to int for SetConfig; 10 is the millisecond
            // value used for the Pegoda2 family.
            ushort writeTimeout = 10;
            try
            {
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // This list includes Pegoda2_X_Mode, which StartL3_SC does not, so all four
                // Pegoda2 values get the 10 ms timeout. Other readers keep their current one.
                if ((CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode))
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, (int)writeTimeout);
                // SL1_WRITE is also the marker used by MifareValueWrite.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_WRITE;
                // Data is passed as given; this method does not check its length.
                result = CheckSuccess(CommObjects.Instance.m_mfc.Write(blockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Writes a value block, with DestAddress passed through as a byte.
        /// </summary>
        public MfpData MifareValueWrite(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // DestAddress must be boxed as byte. It is passed to WriteValue after the block
                // number and data.
                byte destAddress = (byte)sendData.ArgumentMap["DestAddress"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_WRITE;
                // The marker is the same SL1_WRITE as a plain write, so logging sees a value write
                // as a write.
                result = CheckSuccess(CommObjects.Instance.m_mfc.WriteValue(blockNo, data, destAddress));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Adds Data to the value in BlockNo; a Transfer is still needed to store the result on the
        /// card.
        /// </summary>
        public MfpData MifareIncrement(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // SL1_INCR is set before the call. On failure the handler replaces it with
                // SL1_DECR, the reset value.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_INCR;
                // Data is passed unchanged as the operand for the increment.
                result = CheckSuccess(CommObjects.Instance.m_mfc.Increment(blockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Subtracts Data from the value in BlockNo; a Transfer is still needed to store the result
        /// on the card.
        /// </summary>
        public MfpData MifareDecrement(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // The decrement marker SL1_DECR is also the value the failure reset stores, so a
                // failed decrement leaves the same marker as a successful one.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                // Data is passed unchanged as the operand for the decrement.
                result = CheckSuccess(CommObjects.Instance.m_mfc.Decrement(blockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Loads the value of BlockNo for a later Transfer.
        /// </summary>
        public MfpData MifareRestore(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                // Only BlockNo is read; there is no data operand for a restore.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_RESTORE;
                result = CheckSuccess(CommObjects.Instance.m_mfc.Restore(blockNo));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Writes the pending value to BlockNo.
        /// </summary>
        public MfpData MifareTransfer(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                // SL1_TRANSFER is set before the call, as for the other Classic value steps.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_TRANSFER;
                result = CheckSuccess(CommObjects.Instance.m_mfc.Transfer(blockNo));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reads NumberOfBlocks blocks from BlockNumber at security level 2. Data is added only
        /// when the library returned a buffer, after the try block, so failure paths return without
        /// it.
        /// </summary>
        public MfpData MFPMultiBlockRead(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // data is declared outside the try so that the code after the handlers can see it.
            byte[] data = null;
            try
            {
                // BlockNumber and NumberOfBlocks are bytes here, unlike the ushort block numbers
                // of the SL3 methods.
                byte blockNumber = (byte)sendData.ArgumentMap["BlockNumber"][0];
                byte numberOfBlocks = (byte)sendData.ArgumentMap["NumberOfBlocks"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL2_READ;
                result = CheckSuccess(CommObjects.Instance.m_mfp.MultiBlockRead(blockNumber, numberOfBlocks, out data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            // This also runs when CheckSuccess returned with Status -1 on a parameter-overflow
            // status. Data is then added as well if the library filled the buffer.
            if (data != null)
                result.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// Writes NumberOfBlocks blocks starting at BlockNumber at security level 2. Data must hold
        /// that many blocks' worth of bytes.
        /// </summary>
        public MfpData MFPMultiBlockWrite(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte blockNumber = (byte)sendData.ArgumentMap["BlockNumber"][0];
                byte numberOfBlocks = (byte)sendData.ArgumentMap["NumberOfBlocks"][0];
                // Data is passed as given; its length is not compared with NumberOfBlocks here.
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // SL2_WRITE is set before the call, in the same place as SL2_READ in the read
                // method.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL2_WRITE;
                result = CheckSuccess(CommObjects.Instance.m_mfp.MultiBlockWrite(blockNumber, numberOfBlocks, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Security-level-3 read. Encrypted, Maced and MacOnCmd are byte flags passed through. The
        /// encrypted flag is also copied to the log state before the call, so the logging can tell
        /// plain data from encrypted data.
        /// </summary>
        public MfpData MFPRead(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // data sits outside the try for the same reason as in MFPMultiBlockRead: the Data
            // entry is added after the handlers.
            byte[] data = null;
            try
            {
                // Encrypted, Maced and MacOnCmd must each be boxed as byte, and BlockNo as ushort.
                byte encrypted = (byte)sendData.ArgumentMap["Encrypted"][0];
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                byte macOnCmd = (byte)sendData.ArgumentMap["MacOnCmd"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte numOfBlocks = (byte)sendData.ArgumentMap["NumOfBlocks"][0];
                // SL3_READ is set before the log flag and the card call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_READ;
                CommObjects.Instance.log_mfp_sl3_encryptedData = encrypted;
                result = CheckSuccess(CommObjects.Instance.m_mfp.Read(encrypted, maced, macOnCmd, blockNo, numOfBlocks, out data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            // As in MFPMultiBlockRead, Data is added whenever CheckSuccess returned and the buffer
            // is not null, including the Status -1 overflow return.
            if (data != null)
                result.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// Security-level-3 write. The key is "BlockNumber" here, not "BlockNo" as in MFPRead.
        /// </summary>
        public MfpData MFPWrite(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // No MacOnCmd key is read for writes, unlike MFPRead.
                byte encrypted = (byte)sendData.ArgumentMap["Encrypted"][0];
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNumber = (ushort)sendData.ArgumentMap["BlockNumber"][0];
                byte numberOfBlocks = (byte)sendData.ArgumentMap["NumberOfBlocks"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // SL3_WRITE is also the marker EV1MFPWrite sets.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_WRITE;
                CommObjects.Instance.log_mfp_sl3_encryptedData = encrypted;
                // The block number, count and data go to the library in that order after the two
                // flags.
                result = CheckSuccess(CommObjects.Instance.m_mfp.Write(encrypted, maced, blockNumber, numberOfBlocks, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Security-level-3 increment with an optional MAC on the response.
        /// </summary>
        public MfpData MFPIncrement(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // Maced must be a byte. The block number is ushort and Data a byte array, as in
                // MFPDecrement.
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // SL3_INCR is set before the call and replaced by SL1_DECR on failure.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_INCR;
                result = CheckSuccess(CommObjects.Instance.m_mfp.Increment(maced, blockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Mirror of MFPIncrement with SL3_DECR as the marker and the library Decrement call. It
        /// reads the same map keys, Maced, BlockNo and Data, and fails the same way.
        /// </summary>
        public MfpData MFPDecrement(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // The marker for this path is SL3_DECR.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_DECR;
                result = CheckSuccess(CommObjects.Instance.m_mfp.Decrement(maced, blockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Increments the source block and writes the result to the destination block in one
        /// command.
        /// </summary>
        public MfpData MFPIncrementTransfer(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                // Source and destination block numbers are separate ushort entries, so the two
                // blocks may be given independently.
                ushort srcBlockNo = (ushort)sendData.ArgumentMap["SrcBlockNo"][0];
                ushort dstBlockNo = (ushort)sendData.ArgumentMap["DstBlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // SL3_INCTRANSFER is set before the combined call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_INCTRANSFER;
                result = CheckSuccess(CommObjects.Instance.m_mfp.IncrementTransfer(maced, srcBlockNo, dstBlockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Mirror of MFPIncrementTransfer using DecrementTransfer, with SL3_DECTRANSFER as the
        /// marker and the same keys Maced, SrcBlockNo, DstBlockNo and Data.
        /// </summary>
        public MfpData MFPDecrementTransfer(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort srcBlockNo = (ushort)sendData.ArgumentMap["SrcBlockNo"][0];
                ushort dstBlockNo = (ushort)sendData.ArgumentMap["DstBlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // The marker for this path is SL3_DECTRANSFER.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_DECTRANSFER;
                result = CheckSuccess(CommObjects.Instance.m_mfp.DecrementTransfer(maced, srcBlockNo, dstBlockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Security-level-3 restore of BlockNo.
        /// </summary>
        public MfpData MfpRestore(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // Only Maced and BlockNo are read; there is no data operand for a restore.
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                // SL3_RESTORE is set before the call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_RESTORE;
                result = CheckSuccess(CommObjects.Instance.m_mfp.Restore(maced, blockNo));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Security-level-3 transfer to BlockNo.
        /// </summary>
        public MfpData MfpTransfer(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // Only Maced and BlockNo are read, as in MfpRestore.
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                // SL3_TRANSFER is set before the call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_TRANSFER;
                result = CheckSuccess(CommObjects.Instance.m_mfp.Transfer(maced, blockNo));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Sends a virtual-card support command. The encryption and MAC keys are loaded into the
        /// software key store first when their flags are set, each with its own key type.
        /// </summary>
        public MfpData MfpVcaVCS(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The flags are UseVCEncSWKeyStore and UseVCMacSWKeyStore, not the UseSWKeyStore
                // key used by the authenticate methods.
                bool useEncSwKeyStore = (bool)sendData.ArgumentMap["UseVCEncSWKeyStore"][0];
                bool useMacSwKeyStore = (bool)sendData.ArgumentMap["UseVCMacSWKeyStore"][0];
                // Key numbers and versions are boxed ints here, so the int overload of
                // FormatSetKey is used, and the TDEA names are accepted as well as AES.
                int encKeyNo = (int)sendData.ArgumentMap["EncryptionKeyNo"][0];
                int encKeyVersion = (int)sendData.ArgumentMap["EncryptionKeyVersion"][0];
                byte[] encKey = (byte[])sendData.ArgumentMap["EncryptionKey"][0];
                int macKeyNo = (int)sendData.ArgumentMap["MacKeyNo"][0];
                int macKeyVersion = (int)sendData.ArgumentMap["MacKeyVersion"][0];
                byte[] macKey = (byte[])sendData.ArgumentMap["MacKey"][0];
                byte[] iid = (byte[])sendData.ArgumentMap["IID"][0];
                string encKeyType = (string)sendData.ArgumentMap["ENCKeyType"][0];
                string macKeyType = (string)sendData.ArgumentMap["MACKeyType"][0];
                // The encryption key is stored before the MAC key. If both use the same key
                // number, the second FormatKeyEntry formats that entry again, and the MAC key
                // replaces the encryption key at position 0.
                if (useEncSwKeyStore)
                    result = FormatSetKey(result, encKey, encKeyVersion, encKeyNo, encKeyType);
                if (useMacSwKeyStore)
                    result = FormatSetKey(result, macKey, macKeyVersion, macKeyNo, macKeyType);
                // SL1_DECR is the marker set for the virtual-card commands in this class, the same
                // value the failure reset stores.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                // IID is passed as read from the map, with the key numbers and versions as ints.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.VcSupport(iid, encKeyNo, encKeyVersion, macKeyNo, macKeyVersion));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Ends the virtual-card selection round with VcSupportLast, after the IIDs that Virtual
        /// Card Support offered, then finalizes it. It then copies the details of each valid IID
        /// into the result under keys that end with the index, for example "VCUID0" and "VCUID1"
        /// for two cards.
        /// </summary>
        public MfpData MfpVcaVCSL(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // processingTime holds the VcSupportLast time across the FinalizeCardSelection call.
            string processingTime;
            // numValidIids is declared before the try, so its value outlives the library call that
            // sets it.
            int numValidIids = 0;
            try
            {
                bool useEncSwKeyStore = (bool)sendData.ArgumentMap["UseVCEncSWKeyStore"][0];
                bool useMacSwKeyStore = (bool)sendData.ArgumentMap["UseVCMacSWKeyStore"][0];
                int encKeyNo = (int)sendData.ArgumentMap["EncryptionKeyNo"][0];
                int encKeyVersion = (int)sendData.ArgumentMap["EncryptionKeyVersion"][0];
                byte[] encKey = (byte[])sendData.ArgumentMap["EncryptionKey"][0];
                int macKeyNo = (int)sendData.ArgumentMap["MacKeyNo"][0];
                int macKeyVersion = (int)sendData.ArgumentMap["MacKeyVersion"][0];
                byte[] macKey = (byte[])sendData.ArgumentMap["MacKey"][0];
                byte[] iid = (byte[])sendData.ArgumentMap["IID"][0];
                byte[] pcdCaps = (byte[])sendData.ArgumentMap["PCDCaps"][0];
                string encKeyType = (string)sendData.ArgumentMap["ENCKeyType"][0];
                string macKeyType = (string)sendData.ArgumentMap["MACKeyType"][0];
                if (useEncSwKeyStore)
                    result = FormatSetKey(result, encKey, encKeyVersion, encKeyNo, encKeyType);
                if (useMacSwKeyStore)
                    result = FormatSetKey(result, macKey, macKeyVersion, macKeyNo, macKeyType);
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                // The result of StartCardSelection is replaced at once, but a rejected status
                // still stops the sequence before VcSupportLast.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.StartCardSelection());
                // PCDCaps is read only by this method and passed here, between the IID and the key
                // numbers.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.VcSupportLast(iid, pcdCaps, encKeyNo, encKeyVersion, macKeyNo, macKeyVersion));
                // The time from VcSupportLast is kept because the following FinalizeCardSelection
                // result would replace it. The reported time is that of the support command.
                processingTime = result.ProcessingTime;
                // The out count gives the loop bound below.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.FinalizeCardSelection(out numValidIids));
                result.ProcessingTime = processingTime;
                // NumValidIIDs is boxed as int. MfpVcaSelectVc unboxes the same key name as int,
                // so a caller can pass this value back unchanged.
                result.ArgumentMap.Add("NumValidIIDs", new List<object> { numValidIids, typeof(int) });
                // iidInfoResult is reused across iterations; it is returned only when an iteration
                // fails.
                MfpData iidInfoResult = new MfpData();
                // With zero valid IIDs the loop does not run and only NumValidIIDs is returned.
                for (int index = 0; index < numValidIids; index++)
                {
                    // The index is also written back into the caller's sendData, so the request
                    // map is changed by this call.
                    sendData.ArgumentMap["ValidIidIndex"] = new List<object> { index, typeof(int) };
                    int iidIndex;
                    byte[] vcUid = null;
                    byte info;
                    byte[] pdCapabilities = null;
                    try
                    {
                        // Each index from 0 to numValidIids - 1 is queried. With 2 valid IIDs,
                        // indexes 0 and 1 produce the keys IIDIndex0 to PdCapabilities0 and
                        // IIDIndex1 to PdCapabilities1.
                        iidInfoResult = CheckSuccess(CommObjects.Instance.m_vcammfp.GetIidInfo(index, out iidIndex, out vcUid, out info, out pdCapabilities));
                    }
                    catch (MfpException ex)
                    {
                        // A failure here returns the GetIidInfo result alone. Entries already
                        // collected in result, including NumValidIIDs, are not returned, and the
                        // marker is not reset on this path. Exceptions other than MfpException go
                        // to the outer handlers.
                        iidInfoResult.Status = -1;
                        iidInfoResult.ErrorMessage = ex.Message;
                        iidInfoResult.ProcessingTime = "";
                        return iidInfoResult;
                    }
                    // The loop index forms the key name, while the stored value is the iidIndex
                    // that the library returned for that index.
                    result.ArgumentMap.Add("IIDIndex" + index, new List<object> { iidIndex, typeof(int) });
                    result.ArgumentMap.Add("VCUID" + index, new List<object> { vcUid, typeof(byte[]) });
                    result.ArgumentMap.Add("Info" + index, new List<object> { info, typeof(byte) });
                    result.ArgumentMap.Add("PdCapabilities" + index, new List<object> { pdCapabilities, typeof(byte[]) });
                }
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Selects a virtual card. The index passed is NumValidIIDs - 1, so the last card found by
        /// the selection round is chosen; for 3 valid IIDs that is index 2.
        /// </summary>
        public MfpData MfpVcaSelectVc(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The flag key is UseVCSWKeyStore, which differs from the key names used by
                // MfpVcaVCS and MfpVcaVCSL.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseVCSWKeyStore"][0];
                int vcKeyNo = (int)sendData.ArgumentMap["VCKeyNo"][0];
                int vcKeyVersion = (int)sendData.ArgumentMap["VCKeyVersion"][0];
                byte[] vcKey = (byte[])sendData.ArgumentMap["VCKey"][0];
                // With NumValidIIDs 0, the value -1 is passed to SelectVc.
                int numValidIids = (int)sendData.ArgumentMap["NumValidIIDs"][0];
                // The VC key is stored under the type named by MACKeyType; no separate type key is
                // read for it.
                string macKeyType = (string)sendData.ArgumentMap["MACKeyType"][0];
                if (useSwKeyStore)
                    result = FormatSetKey(result, vcKey, vcKeyVersion, vcKeyNo, macKeyType);
                // Card selection is restarted before SelectVc.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.StartCardSelection());
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                // The selection uses the same key number and version that were just stored when
                // the software key store is on.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.SelectVc(numValidIids - 1, vcKeyNo, vcKeyVersion));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Calls DeselectVc with nothing read from sendData. The marker is not set before the call,
        /// and on failure it is reset to SL1_DECR.
        /// </summary>
        public MfpData MfpVcaDeselectVc(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The library result becomes the returned result directly.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.DeselectVc());
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Virtual-card proximity check. The returned RndRC is added only when Status is 0.
        /// </summary>
        public MfpData MfpVcaProximityCheck(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // rndRC is declared before the try so that the check after the handlers can add it.
            byte[] rndRC = null;
            try
            {
                // The flag key is UsePCSWKeyStore. Key number and version are ints, so the int
                // FormatSetKey overload is used.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UsePCSWKeyStore"][0];
                byte generateRndC = (byte)sendData.ArgumentMap["GenerateRndC"][0];
                byte[] rndC = (byte[])sendData.ArgumentMap["RndC"][0];
                byte pps1 = (byte)sendData.ArgumentMap["Pps1"][0];
                byte numSteps = (byte)sendData.ArgumentMap["NumSteps"][0];
                int proxKeyNo = (int)sendData.ArgumentMap["ProxKeyNo"][0];
                int proxKeyVersion = (int)sendData.ArgumentMap["ProxKeyVersion"][0];
                byte[] proxKey = (byte[])sendData.ArgumentMap["ProxKey"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                if (useSwKeyStore)
                    result = FormatSetKey(result, proxKey, proxKeyVersion, proxKeyNo, keyType);
                // Card selection is started on every call, after the optional key load and before
                // the marker.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.StartCardSelection());
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                // If the library returns the HAL parameter-overflow status, CheckSuccess returns
                // with Status -1 instead of throwing. The later Status test then leaves UseRndRC
                // out of the result.
                result = CheckSuccess(CommObjects.Instance.m_vcammfp.ProximityCheck(generateRndC, rndC, pps1, numSteps, proxKeyNo, proxKeyVersion, out rndRC));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            // On the success path Status is 0, so this adds the value after every completed check.
            if (result.Status == 0)
                result.ArgumentMap.Add("UseRndRC", new List<object> { rndRC, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// Personalizes the UID type of a Classic card; Type is a raw byte passed through.
        /// </summary>
        public MfpData MifarePersonalize(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The Type byte is passed unchanged to PersonalizeUid.
                byte personalizeType = (byte)sendData.ArgumentMap["Type"][0];
                // SL1_DECR is set before the call, as for the other commands in this class that
                // have no marker of their own.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                result = CheckSuccess(CommObjects.Instance.m_mfc.PersonalizeUid(personalizeType));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Checks an originality signature with an external command-line tool using the secp128r1
        /// curve. Status is 0 and ErrorMessage "PASS" only when the tool's output contains
        /// "success".
        /// </summary>
        public MfpData MfcVerifySignature(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // ulc_current_transaction is reset, not the MFP marker. mfp_current_transaction is not
            // written anywhere in this method.
            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            // These lookups run outside any try block. A missing key or wrong boxed type throws to
            // the caller instead of returning a failure result.
            byte[] uid = (byte[])sendData.ArgumentMap["UID"][0];
            byte[] signature = (byte[])sendData.ArgumentMap["Signature"][0];
            byte[] publicKey = (byte[])sendData.ArgumentMap["PublicKey"][0];
            // The hex strings are built with no separators, so every byte gives two characters.
            string uidHex = HexStringConverter.ByteArrayToString2(uid, MaskType.NoSpace);
            string signatureHex = HexStringConverter.ByteArrayToString2(signature, MaskType.NoSpace);
            string publicKeyHex = HexStringConverter.ByteArrayToString2(publicKey, MaskType.NoSpace);
            string curveName = "secp128r1";
            // CodeBase is read from the executing assembly. GetDirectoryName strips the file name,
            // and the next line drops the first CODE_BASE_PREFIX_LENGTH characters before the file
            // names are appended.
            string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
            // The library file is checked only for existence; its presence is the condition for
            // running the tool.
            string libraryPath = appDirectory + "\\libeay32.dll";
            // The tool is run only when libeay32.dll is present next to the assembly, so its
            // absence is reported by name.
            if (File.Exists(libraryPath))
            {
                string verifierPath = appDirectory + "\\verify_ecdsa_cli.exe";
                if (File.Exists(verifierPath))
                {
                    // UseShellExecute must be false for RedirectStandardOutput to work.
                    // CreateNoWindow keeps a console window from appearing.
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = verifierPath;
                    startInfo.UseShellExecute = false;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.CreateNoWindow = true;
                    // The second argument is the UID length in bytes: a 7-byte UID gives 14 hex
                    // characters, so 7 is passed.
                    startInfo.Arguments = uidHex + " " + (uidHex.Length / 2).ToString() + " " + signatureHex + " " + publicKeyHex + " " + curveName;
                    // The using block disposes the process object after the output has been read.
                    using (Process process = Process.Start(startInfo))
                    {
                        // Output is read only after the process exits. A tool that writes more
                        // than the pipe buffer could block both sides, so the output must stay
                        // small.
                        process.WaitForExit();
                        // Disposing the reader also closes the redirected output stream.
                        using (StreamReader reader = process.StandardOutput)
                        {
                            string output = reader.ReadToEnd();
                            // Contains is an ordinal, case-sensitive search, so "Success" alone
                            // does not pass. Any output holding "success" anywhere does.
                            if (output.Contains("success"))
                            {
                                // Status 0 is set here without CheckSuccess, so ProcessingTime is
                                // not filled on a pass.
                                result.Status = 0;
                                result.ErrorMessage = "PASS";
                            }
                            else
                            {
                                result.Status = -1;
                                result.ErrorMessage = "Verify Signature Failed";
                                result.ProcessingTime = "";
                            }
                        }
                    }
                }
            }
            else
            {
                // The library check comes first, so a missing library is reported even when the
                // tool is also missing.
                result.Status = -1;
                result.ErrorMessage = "libeay32.dll not found";
                result.ProcessingTime = "";
            }
            return result;
        }

        /// <summary>
        /// Write for the EV1 variant, returning the transaction MAC counter and value. TMC and TMV
        /// are added after the try block, so they are present only on success.
        /// </summary>
        public MfpData EV1SL3Write(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // tmc and tmv are declared outside the try so that they can be added after the
            // handlers.
            byte[] tmc = null;
            byte[] tmv = null;
            try
            {
                byte encrypted = (byte)sendData.ArgumentMap["Encrypted"][0];
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNumber = (ushort)sendData.ArgumentMap["BlockNumber"][0];
                byte numberOfBlocks = (byte)sendData.ArgumentMap["NumberOfBlocks"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // MFPEV1_SL3_WRITE is the marker for this path, while EV1MFPWrite sets SL3_WRITE
                // for the same library call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL3_WRITE;
                CommObjects.Instance.log_mfp_sl3_encryptedData = encrypted;
                // The transaction MAC counter and value come back through the two out parameters.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.Write(encrypted, maced, blockNumber, numberOfBlocks, data, out tmc, out tmv));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            // This runs whenever CheckSuccess returned, including the Status -1 overflow case. TMC
            // and TMV are added even if the library left them null.
            result.ArgumentMap.Add("TMC", new List<object> { tmc, typeof(byte[]) });
            result.ArgumentMap.Add("TMV", new List<object> { tmv, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// EV1 personalisation write of NoofBlocks blocks. With layer-3 communication the timeout
        /// is raised to 200 ms and restored afterwards, on the failure paths as well.
        /// </summary>
        public MfpData WritePersoEv1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // 200 ms here, compared with 20 ms in WritePerso.
            int persoTimeout = 200;
            int previousTimeout = 10;
            bool timeoutChanged = false;
            try
            {
                byte layer4Comm = (byte)sendData.ArgumentMap["Layer4Comm"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                // The block count key is NoofBlocks, not the NumberOfBlocks used by the write
                // methods.
                byte numberOfBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_WRITE_PERSO;
                // The current timeout is read before the change, as in WritePerso, so it can be
                // restored exactly.
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, out previousTimeout);
                if (layer4Comm == 0)
                {
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, persoTimeout);
                    timeoutChanged = true;
                }
                // blockNo is widened to int, and the count and data follow it.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.WritePerso(layer4Comm, (int)blockNo, numberOfBlocks, data));
                if (timeoutChanged)
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, previousTimeout);
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                if (timeoutChanged)
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, previousTimeout);
                return result;
            }
            catch (Exception ex)
            {
                // Unlike WritePerso, this general handler also restores the timeout, so every
                // failure after the change puts the old value back.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                if (timeoutChanged)
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, previousTimeout);
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 commit of the personalisation at the given level. The HAL timeout is set to 30000
        /// microseconds (30 ms) first and not restored.
        /// </summary>
        public MfpData CommitPersoEv1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                // Level is passed to the library before the layer-4 flag, the reverse of the order
                // in which they are read.
                byte level = (byte)sendData.ArgumentMap["Level"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.COMMIT_PERSO;
                // TIMEOUT_VALUE_US is a different setting key from the TIMEOUT_VALUE_MS used by
                // the personalisation writes.
                CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_US, 30000);
                // The commit runs with the 30 ms timeout already set.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.CommitPerso(level, layer4Authentication));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 first authentication through the SL0 path.
        /// </summary>
        public MfpData FirstAuthenticateEv1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The same keys and types as FirstAuthenticate, so one request map fits both the
                // base and EV1 objects.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // The byte overload of FormatSetKey is used, accepting only the MIFARE and AES
                    // names.
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_FIRST_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // The same sequence as FirstAuthenticate but on m_mfpEv1. The MfpException handler
                // resets only the marker.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.AuthenticateSL0(layer4Authentication, (byte)1, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 following authentication through the SL0 path.
        /// </summary>
        public MfpData FollowingAuthenticateEv1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The arguments are identical to FirstAuthenticateEv1; only the flag and marker
                // differ.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_FOLLOWING_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // The 0 marks a following authentication on the EV1 object.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.AuthenticateSL0(layer4Authentication, (byte)0, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 version of ResetAuthenticate: it sets SL2_FOLLOWING_AUTH, calls ResetAuth on
        /// m_mfpEv1, and reads nothing from sendData.
        /// </summary>
        public MfpData ResetAuthenticateEV1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL2_FOLLOWING_AUTH;
                // On success the marker keeps SL2_FOLLOWING_AUTH.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.ResetAuth());
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 Classic authentication with the same 12-byte key layout as MifareAuthenticate. Only
        /// MfpException is caught here, so other exceptions propagate to the caller.
        /// </summary>
        public MfpData MFCAuthKeyAKeyBSL1EV1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The same keys and types as MifareAuthenticate: BlockNo byte, KeyNumber and
                // KeyVersion ushort.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte blockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
                byte keyTypeAorB = (byte)sendData.ArgumentMap["KeyTypeAorB"][0];
                ushort keyNumber = (ushort)sendData.ArgumentMap["KeyNumber"][0];
                ushort keyVersion = (ushort)sendData.ArgumentMap["KeyVersion"][0];
                byte[] uid = (byte[])sendData.ArgumentMap["UID"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                if (useSwKeyStore)
                {
                    byte[] mifareKey = new byte[12];
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    if (keyTypeAorB == 0x0A)
                        Array.Copy(swKey, 0, mifareKey, 0, 6);
                    else
                        Array.Copy(swKey, 0, mifareKey, 6, 6);
                    result = FormatSetKey(result, mifareKey, keyVersion, keyNumber, keyType);
                }
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_MFCAUTHKEY_A;
                // A null UID is replaced by an empty array, as in MifareAuthenticate, not by the 4
                // zero bytes of AuthenticateClassicSL2.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.AuthenticateMfc(blockNo, keyTypeAorB, keyNumber, keyVersion, (uid == null) ? new byte[0] : uid));
            }
            catch (MfpException ex)
            {
                // A failed unboxing or a short SWKey is not caught in this method; only a rejected
                // status or a wrong key type arrives here.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 first authentication at security level 1.
        /// </summary>
        public MfpData FirstAuthenticateSL1EV1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The same keys and types as FirstAuthenticateSL1.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_FIRST_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // The same call as FirstAuthenticateSL1 on the EV1 object, with first flag 1.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.AuthenticateSL1(layer4Authentication, (byte)1, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 following authentication at security level 1.
        /// </summary>
        public MfpData FollowingAuthenticateSL1EV1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The same keys and types as FollowingAuthenticateSL1.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte layer4Authentication = (byte)sendData.ArgumentMap["Layer4Authentication"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_FOLLOWING_AUTH;
                CommObjects.Instance.log_MFP_Layer4 = layer4Authentication;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // Flag 0 marks the following authentication, as in FollowingAuthenticateSL1.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.AuthenticateSL1(layer4Authentication, (byte)0, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 UID personalisation.
        /// </summary>
        public MfpData MifarePersonalizeEV1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The Type byte is passed unchanged, as in MifarePersonalize.
                byte personalizeType = (byte)sendData.ArgumentMap["Type"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                // The same request on the EV1 object; the marker is SL1_DECR before the call.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.PersonalizeUid(personalizeType));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Switches transaction MAC input collection on m_TMIUtilmfpev1 according to Option. It
        /// resets des_current_transaction on entry, and resets the MFP marker on failure.
        /// </summary>
        public MfpData ActivateDeactivateTMICol(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // Option must be boxed as byte; it selects whether Init runs and is passed to the
                // activation call.
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                // As for DESFire: option 0x01 first points the collection at the shared buffer.
                if (option == 0x01)
                {
                    // The length passed is one less than the buffer length; a 1024-byte
                    // TMIBufferEv2 would be given as 1023. The Init result is replaced by the
                    // activation result when both succeed.
                    result = CheckSuccess(CommObjects.Instance.m_TMIUtilmfpev1.Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1)));
                }
                // The same option byte is passed on; any value other than 0x01 skips Init.
                result = CheckSuccess(CommObjects.Instance.m_TMIUtilmfpev1.ActivateTMICollection(option));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Same as EV1SL3Write except for the transaction marker, which is SL3_WRITE.
        /// </summary>
        public MfpData EV1MFPWrite(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            byte[] tmc = null;
            byte[] tmv = null;
            try
            {
                byte encrypted = (byte)sendData.ArgumentMap["Encrypted"][0];
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNumber = (ushort)sendData.ArgumentMap["BlockNumber"][0];
                byte numberOfBlocks = (byte)sendData.ArgumentMap["NumberOfBlocks"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                // The marker is SL3_WRITE, while EV1SL3Write sets MFPEV1_SL3_WRITE for the same
                // library call.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_WRITE;
                CommObjects.Instance.log_mfp_sl3_encryptedData = encrypted;
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.Write(encrypted, maced, blockNumber, numberOfBlocks, data, out tmc, out tmv));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            // As in EV1SL3Write, TMC and TMV are added whenever CheckSuccess returned.
            result.ArgumentMap.Add("TMC", new List<object> { tmc, typeof(byte[]) });
            result.ArgumentMap.Add("TMV", new List<object> { tmv, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// EV1 post-delivery configuration authentication. The upgrade info byte is passed through
        /// unchanged.
        /// </summary>
        public MfpData AuthenticatePDCEV1(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // No PcdCapsIn or Layer4Authentication key is read for this authentication.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                // UpgradeInfo must be boxed as byte.
                byte upgradeInfo = (byte)sendData.ArgumentMap["UpgradeInfo"][0];
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // keyNo and keyVersion are byte, so the byte FormatSetKey overload is used.
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // AUTHENTICATEPDC is set after any key load and before the diversification flag.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.AUTHENTICATEPDC;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // log_MFP_Layer4 is not set on this path; it keeps whatever an earlier
                // authentication left.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.AuthenticatePDC(blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, upgradeInfo));
            }
            catch (MfpException ex)
            {
                // Both catch blocks reset the log flags, so a failed attempt does not leave the
                // step logging part-way.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 first authentication at security level 3.
        /// </summary>
        public MfpData EV1FirstAuthenticateSL3(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The same keys and types as FirstAuthenticateSL3.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                // SL3_FIRST_AUTH is the same marker the base SL3 method uses.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_FIRST_AUTH;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // First flag 1 on the EV1 object's SL3 authentication.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.AuthenticateSL3((byte)1, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            catch (Exception ex)
            {
                // Both handlers reset the log flags here, unlike FirstAuthenticateSL3, whose
                // general handler does not.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 following authentication at security level 3.
        /// </summary>
        public MfpData EV1FollowingAuthenticateSL3(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // The same keys and types as FollowingAuthenticateSL3.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] pcdCapsIn = (byte[])sendData.ArgumentMap["PcdCapsIn"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] pdCap2Out = null;
                byte[] pdCap2 = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                }
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_FOLLOWING_AUTH;
                if ((divInput != null) && (divInput.Length > 0))
                    CommObjects.Instance.log_MFP_DivInput = true;
                else
                    CommObjects.Instance.log_MFP_DivInput = false;
                // Flag 0 on the EV1 object's SL3 authentication.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.AuthenticateSL3((byte)0, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput, pcdCapsIn, out pdCap2Out, out pdCap2));
                result.ArgumentMap.Add("PdCap2Out", new List<object> { pdCap2Out, typeof(byte[]) });
                result.ArgumentMap.Add("PdCap2", new List<object> { pdCap2, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Log_vars();
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                // As in EV1FirstAuthenticateSL3, both handlers reset the log flags as well as the
                // marker.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 security-level-3 read; Data is added only when a buffer came back.
        /// </summary>
        public MfpData EV1SL3Read(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            byte[] data = null;
            try
            {
                // The same keys and types as MFPRead.
                byte encrypted = (byte)sendData.ArgumentMap["Encrypted"][0];
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                byte macOnCmd = (byte)sendData.ArgumentMap["MacOnCmd"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte numOfBlocks = (byte)sendData.ArgumentMap["NumOfBlocks"][0];
                // MFPEV1_SL3_READ is set, where MFPRead sets SL3_READ.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL3_READ;
                CommObjects.Instance.log_mfp_sl3_encryptedData = encrypted;
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.Read(encrypted, maced, macOnCmd, blockNo, numOfBlocks, out data));
            }
            catch (MfpException ex)
            {
                // The MfpException handler resets only the marker, while the general handler below
                // also resets the log flags.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            // Data is added whenever CheckSuccess returned and the buffer is not null.
            if (data != null)
                result.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// Reads one EV1 SL1 transaction-MAC block.
        /// </summary>
        public MfpData EV1SL1SplRead(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            byte[] data = null;
            try
            {
                // Only BlockNo is read, as a ushort.
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                // SL3_READ is used as the marker, although the library call is the SL1
                // transaction-MAC block read.
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL3_READ;
                // The block data comes back through the out parameter and is added after the
                // handlers when not null.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.ReadSL1TMBlock(blockNo, out data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            if (data != null)
                result.ArgumentMap.Add("Data", new List<object> { data, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// EV1 counterpart of MFPIncrement on m_mfpEv1, with the same keys Maced, BlockNo and Data.
        /// It sets MFPEV1_SL3_INCR before the call.
        /// </summary>
        public MfpData EV1SL3Increment(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL3_INCR;
                // No TMC or TMV output is taken from the EV1 increment.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.Increment(maced, blockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 counterpart of MFPDecrement on m_mfpEv1, with MFPEV1_SL3_DECR as the marker and the
        /// same keys as the increment.
        /// </summary>
        public MfpData EV1SL3Decrement(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL3_DECR;
                // As with the increment, the result carries only status and time.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.Decrement(maced, blockNo, data));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 counterpart of MfpRestore, reading Maced and BlockNo. It sets MFPEV1_SL3_RESTORE
        /// before calling m_mfpEv1.
        /// </summary>
        public MfpData EV1SL3Restore(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL3_RESTORE;
                // The general handler of this method also resets the log flags; the MfpException
                // handler resets only the marker.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.Restore(maced, blockNo));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 increment-transfer that also returns TMC and TMV on success.
        /// </summary>
        public MfpData EV1SL3IncrementTransfer(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // tmc and tmv sit outside the try so that they can be added after the handlers.
            byte[] tmc = null;
            byte[] tmv = null;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort srcBlockNo = (ushort)sendData.ArgumentMap["SrcBlockNo"][0];
                ushort dstBlockNo = (ushort)sendData.ArgumentMap["DstBlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL3_INCTRANSFER;
                // Unlike the base increment-transfer, the EV1 call also returns the transaction
                // MAC counter and value.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.IncrementTransfer(maced, srcBlockNo, dstBlockNo, data, out tmc, out tmv));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            // These entries are added whenever CheckSuccess returned, as in EV1SL3Write.
            result.ArgumentMap.Add("TMC", new List<object> { tmc, typeof(byte[]) });
            result.ArgumentMap.Add("TMV", new List<object> { tmv, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// EV1 counterpart of MFPDecrementTransfer. It returns TMC and TMV like
        /// EV1SL3IncrementTransfer and sets MFPEV1_SL3_DECTRANSFER before the call.
        /// </summary>
        public MfpData EV1SL3DecrementTransfer(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            byte[] tmc = null;
            byte[] tmv = null;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort srcBlockNo = (ushort)sendData.ArgumentMap["SrcBlockNo"][0];
                ushort dstBlockNo = (ushort)sendData.ArgumentMap["DstBlockNo"][0];
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL3_DECTRANSFER;
                // The source block is decremented and the result written to the destination in one
                // library call.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.DecrementTransfer(maced, srcBlockNo, dstBlockNo, data, out tmc, out tmv));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            result.ArgumentMap.Add("TMC", new List<object> { tmc, typeof(byte[]) });
            result.ArgumentMap.Add("TMV", new List<object> { tmv, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// EV1 counterpart of MfpTransfer. It reads Maced and BlockNo and, unlike the base method,
        /// returns TMC and TMV.
        /// </summary>
        public MfpData EV1SL3Transfer(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            byte[] tmc = null;
            byte[] tmv = null;
            try
            {
                byte maced = (byte)sendData.ArgumentMap["Maced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL3_TRANSFER;
                // MFPEV1_SL3_TRANSFER is set on the line before this call.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.Transfer(maced, blockNo, out tmc, out tmv));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            result.ArgumentMap.Add("TMC", new List<object> { tmc, typeof(byte[]) });
            result.ArgumentMap.Add("TMV", new List<object> { tmv, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// Reads the EV1 version bytes and returns a clone of them. The 28-byte array is replaced
        /// by the out parameter, so its size has no effect.
        /// </summary>
        public MfpData EV1GetVersion(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // bState must be present and boxed as byte, because it is unboxed, although its
                // value is not passed on.
                byte state = (byte)sendData.ArgumentMap["bState"][0];
                byte[] versionInfo = new byte[28];
                // GetVersion assigns a new array through the out parameter, and that array is what
                // gets cloned.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.GetVersion(out versionInfo));
                result.ArgumentMap.Add("VersionInfo", new List<object> { versionInfo.Clone(), typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                // This handler neither clears ProcessingTime nor resets any shared state.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Always loads SWKey into the key store before the change-key call. No software-key-store
        /// flag is checked, so SWKey must be present.
        /// </summary>
        public MfpData EV1ChangeKey(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                // ChangeKeyMaced must be boxed as byte; it is passed first to ChangeKey.
                byte changeKeyMaced = (byte)sendData.ArgumentMap["ChangeKeyMaced"][0];
                ushort blockNo = (ushort)sendData.ArgumentMap["BlockNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                // keyNo and keyVersion are byte, so the byte overload is used and only the MIFARE
                // and AES names are accepted.
                result = FormatSetKey(result, swKey, keyVersion, keyNo, keyType);
                // ChangeKey receives KeyNo and KeyVersion widened to ushort, the same numbers
                // under which SWKey was just stored. No marker is set on this path.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.ChangeKey(changeKeyMaced, blockNo, (ushort)keyNo, (ushort)keyVersion, divInput));
            }
            catch (MfpException ex)
            {
                // A rejected status or unknown key type returns without resetting the marker or
                // log flags.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 sector-switch authentication. With the software key store, the sector-switch key is
        /// loaded first, then each KeyB key with its matching type, version and key bytes.
        /// </summary>
        public MfpData EV1SSAuth(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                ushort ssKeyBNr = (ushort)sendData.ArgumentMap["SSKeyBNr"][0];
                ushort ssKeyNr = (ushort)sendData.ArgumentMap["SSKeyNr"][0];
                ushort ssKeyVer = (ushort)sendData.ArgumentMap["SSKeyVer"][0];
                string ssKeyType = (string)sendData.ArgumentMap["SSKeyType"][0];
                byte[] ssKey = (byte[])sendData.ArgumentMap["SSKey"][0];
                // The length bytes go to the library alongside their arrays. This method does not
                // compare them with the arrays' actual lengths.
                byte lenDivInputSsKey = (byte)sendData.ArgumentMap["LenDivInputSSKey"][0];
                byte[] divInputSsKey = (byte[])sendData.ArgumentMap["DivInputSSKey"][0];
                // SecCount 0 skips loading the KeyB keys, even when KeyBKeyNos is present.
                byte secCount = (byte)sendData.ArgumentMap["SecCount"][0];
                ushort[] sectorNos = (ushort[])sendData.ArgumentMap["SectorNos"][0];
                ushort[] keyBKeyNos = (ushort[])sendData.ArgumentMap["KeyBKeyNos"][0];
                ushort[] keyBKeyVers = (ushort[])sendData.ArgumentMap["KeyBKeyVers"][0];
                string[] keyBKeyTypes = (string[])sendData.ArgumentMap["KeyBKeyType"][0];
                // KeyBKeys is unboxed as List<byte[]>, so it must be stored as that exact list
                // type, not as an array of arrays.
                List<byte[]> keyBKeys = (List<byte[]>)sendData.ArgumentMap["KeyBKeys"][0];
                byte lenDivInputSectorKeyBs = (byte)sendData.ArgumentMap["LenDivInputSectorKeyBs"][0];
                byte[] divInputSectorKeyBs = (byte[])sendData.ArgumentMap["DivInputSectorKeyBs"][0];
                if (useSwKeyStore)
                {
                    // The sector-switch key is written, after formatting, at position 0 of entry
                    // SSKeyNr, using the ushort overload.
                    result = FormatSetKey(result, ssKey, ssKeyVer, ssKeyNr, ssKeyType);
                    // The per-sector arrays are walked by the length of KeyBKeyNos. KeyBKeys,
                    // KeyBKeyVers and KeyBKeyType must be at least that long.
                    if ((secCount != 0) && (keyBKeyNos != null))
                    {
                        // Example: KeyBKeyNos {4, 7} with SSKeyNr 4 writes the first KeyB key at
                        // position 1 of entry 4. The second goes to a freshly formatted entry 7.
                        for (int index = 0; index < keyBKeyNos.Length; index++)
                        {
                            // A KeyB key whose number equals the sector-switch key number goes to
                            // position 1 without formatting. This keeps the sector-switch key
                            // already stored at position 0 of that entry.
                            if (ssKeyNr == keyBKeyNos[index])
                                result = FormatSetKey(result, keyBKeys[index], keyBKeyVers[index], keyBKeyNos[index], keyBKeyTypes[index], 1);
                            else
                                result = FormatSetKey(result, keyBKeys[index], keyBKeyVers[index], keyBKeyNos[index], keyBKeyTypes[index]);
                        }
                    }
                }
                // All sector arrays and lengths go to SSAuthenticate unchanged. No marker is set
                // on this path.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.SSAuthenticate(option, ssKeyBNr, ssKeyNr, ssKeyVer, lenDivInputSsKey, divInputSsKey, secCount, sectorNos, keyBKeyNos, keyBKeyVers, lenDivInputSectorKeyBs, divInputSectorKeyBs));
            }
            catch (MfpException ex)
            {
                // A rejected status returns without resetting state; only the general handler
                // resets the marker and log flags.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Decrypts an encrypted reader ID with the transaction MAC key. The byte key number and
        /// version are widened to int for the key store and to ushort for the library.
        /// </summary>
        public MfpData EV1DecryptReaderId(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // des_current_transaction is reset on entry. mfp_current_transaction is not set before
            // the library call.
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte tmacKeyNo = (byte)sendData.ArgumentMap["TMACKeyNo"][0];
                byte tmacKeyVer = (byte)sendData.ArgumentMap["TMACKeyVer"][0];
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                // TMACRamKeyNo and TMACRamKeyVer must be present and boxed as byte, although they
                // are not passed on.
                byte tmacRamKeyNo = (byte)sendData.ArgumentMap["TMACRamKeyNo"][0];
                byte tmacRamKeyVer = (byte)sendData.ArgumentMap["TMACRamKeyVer"][0];
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] tmc = (byte[])sendData.ArgumentMap["TMC"][0];
                byte[] uid = (byte[])sendData.ArgumentMap["UID"][0];
                byte[] encTmri = (byte[])sendData.ArgumentMap["EncTMRI"][0];
                byte[] tmriPrev = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // The byte key number and version are cast to int, which selects the int
                    // overload, so TDEA names are accepted here.
                    result = FormatSetKey(result, swKey, (int)tmacKeyVer, (int)tmacKeyNo, keyType);
                }
                // Option and the TMAC key numbers are widened to ushort. When the software store
                // is on, the key numbers are the ones just stored.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.DecryptReaderID((ushort)option, (ushort)tmacKeyNo, (ushort)tmacKeyVer, divInput, tmc, uid, encTmri, out tmriPrev));
                result.ArgumentMap.Add("TMRIPrev", new List<object> { tmriPrev, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                // This handler returns without resetting any shared state, while the general
                // handler resets both the marker and the log flags.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Commits the given reader ID with option 1 and returns the encrypted form.
        /// </summary>
        public MfpData MfpEV1CommitReaderId(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] tmri = (byte[])sendData.ArgumentMap["TMRI"][0];
                byte[] encTmri = null;
                // The option is fixed in code, not read from the request.
                ushort option = 1;
                // EncTMRI is the key EV1DecryptReaderId reads, so the output of this call can be
                // fed back to it unchanged.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.CommitReaderID(option, tmri, out encTmri));
                result.ArgumentMap.Add("EncTMRI", new List<object> { encTmri, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reads the collected transaction MAC input from m_TMIUtilmfpev1, the same object
        /// ActivateDeactivateTMICol prepares. Nothing is read from sendData.
        /// </summary>
        public MfpData EV1GetTMI(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] tmi = null;
                // The TMI buffer is returned as the library gave it, not cloned.
                result = CheckSuccess(CommObjects.Instance.m_TMIUtilmfpev1.GetTMI(out tmi));
                result.ArgumentMap.Add("TMI", new List<object> { tmi, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Computes a transaction MAC value from TMC, UID and TMI with the transaction MAC key.
        /// </summary>
        public MfpData EV1CalculateTMV(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                // Option, TMACKeyNo and TMACKeyVer must be boxed as byte; TMACRamKeyNo and
                // TMACRamKeyVer are read but not passed on.
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte tmacKeyNo = (byte)sendData.ArgumentMap["TMACKeyNo"][0];
                byte tmacKeyVer = (byte)sendData.ArgumentMap["TMACKeyVer"][0];
                byte tmacRamKeyNo = (byte)sendData.ArgumentMap["TMACRamKeyNo"][0];
                byte tmacRamKeyVer = (byte)sendData.ArgumentMap["TMACRamKeyVer"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] tmc = (byte[])sendData.ArgumentMap["TMC"][0];
                byte[] uid = (byte[])sendData.ArgumentMap["UID"][0];
                // TMI uses the same key name as EV1GetTMI's output, and TMC the same as the output
                // of the EV1 writes and transfers.
                byte[] tmi = (byte[])sendData.ArgumentMap["TMI"][0];
                byte[] tmv = null;
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // As in EV1DecryptReaderId, the byte values are cast to int to reach the int
                    // overload.
                    result = FormatSetKey(result, swKey, (int)tmacKeyVer, (int)tmacKeyNo, keyType);
                }
                // The computed value comes back through the out parameter and is stored under TMV.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.CalculateTMV((ushort)option, (ushort)tmacKeyNo, (ushort)tmacKeyVer, divInput, tmc, uid, tmi, out tmv));
                result.ArgumentMap.Add("TMV", new List<object> { tmv, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// ISO select on the EV1 virtual-card layer and return of the FCI. IsSAMMode is read but
        /// does not affect the call.
        /// </summary>
        public MfpData EV1MfpVcaISOSelect(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // IsSAMMode must be present and boxed as bool even though its value is not used.
                bool isSamMode = (bool)sendData.ArgumentMap["IsSAMMode"][0];
                byte selectionControl = (byte)sendData.ArgumentMap["SelectionControl"][0];
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] dfName = (byte[])sendData.ArgumentMap["DFName"][0];
                byte[] fci = null;
                // The FCI buffer is stored as the library returned it.
                result = CheckSuccess(CommObjects.Instance.m_vcamfpev1.IsoSelect(selectionControl, option, dfName, out fci));
                result.ArgumentMap.Add("FCI", new List<object> { fci, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// ISO external authenticate. With the software key store, the two 16-byte halves from
        /// DecryptResponse are joined into a 32-byte block: bytes 0 to 15 from the first half and
        /// bytes 16 to 31 from the second.
        /// </summary>
        public MfpData EV1MfpVcaISOExternalAuth(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            // Both halves are assigned only by DecryptResponse, inside the software-key branch.
            byte[] secondHalf, firstHalf;
            // Without the software key store, the 32 bytes stay zero when sent.
            byte[] authData = new byte[32];
            // secondIndex walks secondHalf from 0 while the loop index runs from 16 to 31, so
            // secondHalf[0] lands at authData[16].
            int secondIndex = 0;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // The key is UseSWKeystore with a lowercase s, unlike UseSWKeyStore elsewhere;
                // EV1MfpVcaProximityCheck uses the same spelling.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeystore"][0];
                ushort vcFciKeyNo = (ushort)sendData.ArgumentMap["VcFCIKeyNo"][0];
                ushort vcFciKeyVersion = (ushort)sendData.ArgumentMap["VcFCIKeyVersion"][0];
                // The plain data is read from the key plnData and is used only by DecryptResponse.
                byte[] plainData = (byte[])sendData.ArgumentMap["plnData"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                // SWKey is read outside the branch, so it must be present even when the software
                // store is not used.
                byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                if (useSwKeyStore)
                {
                    result = FormatSetKey(result, swKey, (int)vcFciKeyVersion, (int)vcFciKeyNo, keyType);
                    // The key number and version are passed to DecryptResponse as ushort, after
                    // the key was stored with their int forms.
                    result = CheckSuccess(CommObjects.Instance.m_vcamfpev1.DecryptResponse(vcFciKeyNo, vcFciKeyVersion, plainData, out firstHalf, out secondHalf));
                    // Each half must hold at least 16 bytes, or indexing throws and a failure is
                    // returned.
                    for (int index = 0; index < 16; index++)
                        authData[index] = firstHalf[index];
                    for (int index = 16; index < 32; index++)
                        authData[index] = secondHalf[secondIndex++];
                }
                // The same key number and version go to the external authenticate.
                result = CheckSuccess(CommObjects.Instance.m_vcamfpev1.IsoExternalAuthenticate(authData, vcFciKeyNo, vcFciKeyVersion));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Sets one virtual-card layer configuration value; SetConf must hold an alVca.Config
        /// value.
        /// </summary>
        public MfpData EV1MfpVcaSetConf(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // SetConf must be boxed as an alVca.Config value; a byte or ushort there fails the
                // unboxing.
                BraviNor.alVca.Config config = (BraviNor.alVca.Config)sendData.ArgumentMap["SetConf"][0];
                // Value must be boxed as ushort.
                ushort value = (ushort)sendData.ArgumentMap["Value"][0];
                result = CheckSuccess(CommObjects.Instance.m_vcamfpev1.SetConfig(config, value));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Virtual-card support last at ISO layer 3; the info byte is passed by reference and
        /// returned.
        /// </summary>
        public MfpData EV1MfpVCSupportLastISOL3(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // The marker is set before the try, so it is already in place when the arguments are
            // read.
            CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL1_VCSUPPORTLASTISOL3;
            try
            {
                // The keys are pIID and pPcdcapabilities, spelled differently from the IID and
                // PCDCaps keys of MfpVcaVCSL.
                byte[] iid = (byte[])sendData.ArgumentMap["pIID"][0];
                byte[] pcdCapabilities = (byte[])sendData.ArgumentMap["pPcdcapabilities"][0];
                // info starts at 0 and is passed by reference; whatever the library leaves there
                // is returned as a byte.
                byte info = 0;
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.VcSupportLastISOL3(iid, pcdCapabilities, ref info));
                result.ArgumentMap.Add("Info", new List<object> { info, typeof(byte) });
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Sets the EV1 SL1 configuration byte.
        /// </summary>
        public MfpData EV1MfpSL1SetConf(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.MFPEV1_SL1_SETCONFIG;
            try
            {
                // SetConf is a byte here. EV1UtilitiesSetConf unboxes the same key as ushort and
                // EV1MfpVcaSetConf as alVca.Config, so each method needs its own request map.
                byte config = (byte)sendData.ArgumentMap["SetConf"][0];
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.SetConfigSL1(config));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Sets an EV1 configuration value; both SetConf and Value are ushort.
        /// </summary>
        public MfpData EV1UtilitiesSetConf(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
            try
            {
                // Both values must be boxed as ushort.
                ushort config = (ushort)sendData.ArgumentMap["SetConf"][0];
                ushort value = (ushort)sendData.ArgumentMap["Value"][0];
                // This goes to the EV1 object's SetConfig, not the virtual-card layer used by
                // EV1MfpVcaSetConf.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.SetConfig(config, value));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                Reset_MFP_Log_vars();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reads an EV1 configuration value into "Value".
        /// </summary>
        public MfpData EV1UtilitiesGetConf(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
            try
            {
                // The key is GetConfig, not SetConf as in the setters.
                ushort config = (ushort)sendData.ArgumentMap["GetConfig"][0];
                ushort value = 0;
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.GetConfig(config, out value));
                // The value is boxed with typeof(ushort) beside it.
                result.ArgumentMap.Add("Value", new List<object> { value, typeof(ushort) });
            }
            catch (MfpException ex)
            {
                // The MfpException handler does not clear ProcessingTime, and the general handler
                // does not reset the marker.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// EV1 proximity check. Wrapped mode is switched on first, so the check is sent in wrapped
        /// form. Card selection is started only when a software key is loaded.
        /// </summary>
        public MfpData EV1MfpVcaProximityCheck(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            byte[] proximityResponse = null;
            byte[] rndRC = null;
            try
            {
                // UseSWKeystore is spelled with a lowercase s here, as in
                // EV1MfpVcaISOExternalAuth.
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeystore"][0];
                byte generateRndC = (byte)sendData.ArgumentMap["GenerateRndC"][0];
                byte[] rndC = (byte[])sendData.ArgumentMap["RndC"][0];
                byte numSteps = (byte)sendData.ArgumentMap["NumSteps"][0];
                // ProxKeyNo and ProxKeyVersion are ushort here, unlike the int keys of
                // MfpVcaProximityCheck. They are cast to int for both FormatSetKey and the
                // library.
                ushort proxKeyNo = (ushort)sendData.ArgumentMap["ProxKeyNo"][0];
                ushort proxKeyVersion = (ushort)sendData.ArgumentMap["ProxKeyVersion"][0];
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte pps1 = (byte)sendData.ArgumentMap["Pps1"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] proxKey = (byte[])sendData.ArgumentMap["ProxKey"][0];
                if (useSwKeyStore)
                {
                    result = FormatSetKey(result, proxKey, (int)proxKeyVersion, (int)proxKeyNo, keyType);
                    // Card selection starts only after a key has been stored in this branch.
                    result = CheckSuccess(CommObjects.Instance.m_vcamfpev1.StartCardSelection());
                }
                // WRAPPED_MODE is set to 1 on every call and is not switched back afterwards.
                result = CheckSuccess(CommObjects.Instance.m_vcamfpev1.SetConfig(BraviNor.alVca.Config.WRAPPED_MODE, (ushort)1));
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                // Option and Pps1 are passed by reference and may be changed by the library; they
                // are not returned to the caller.
                result = CheckSuccess(CommObjects.Instance.m_vcamfpev1.ProximityCheckNew(generateRndC, rndC, numSteps, (int)proxKeyNo, (int)proxKeyVersion, ref option, out proximityResponse, ref pps1, out rndRC));
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                Reset_MFP_Current_Transaction();
                return result;
            }
            // A parameter-overflow status returns with Status -1, so UseRndRC is left out in that
            // case, as in MfpVcaProximityCheck.
            if (result.Status == 0)
                result.ArgumentMap.Add("UseRndRC", new List<object> { rndRC, typeof(byte[]) });
            return result;
        }

        /// <summary>
        /// Reads the originality signature at address 0. "Data" is always added on success, as null
        /// when no signature came back.
        /// </summary>
        public MfpData EV1ReadSignature(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
            try
            {
                byte address = 0;
                // Layer4AuthState must be boxed as byte.
                byte layer4AuthState = (byte)sendData.ArgumentMap["Layer4AuthState"][0];
                byte[] signature = null;
                // The address is fixed in code, so no address key is read from the request.
                result = CheckSuccess(CommObjects.Instance.m_mfpEv1.ReadSign(layer4AuthState, address, out signature));
                if (signature != null)
                    result.ArgumentMap.Add("Data", new List<object> { signature.Clone(), typeof(byte[]) });
                else
                    result.ArgumentMap.Add("Data", new List<object> { null, typeof(byte[]) });
            }
            catch (MfpException ex)
            {
                // The marker was set to SL1_DECR before the try, which is also the reset value, so
                // this handler leaves it as it is.
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Same verification as MfcVerifySignature, using the secp224r1 curve and inside a try
        /// block, so process or path errors become failure results.
        /// </summary>
        public MfpData EV1VerifySignature(MfpData sendData)
        {
            MfpData result = new MfpData();
            result.Status = -1;
            try
            {
                byte[] uid = (byte[])sendData.ArgumentMap["UID"][0];
                byte[] signature = (byte[])sendData.ArgumentMap["Signature"][0];
                byte[] publicKey = (byte[])sendData.ArgumentMap["PublicKey"][0];
                string uidHex = HexStringConverter.ByteArrayToString2(uid, MaskType.NoSpace);
                string signatureHex = HexStringConverter.ByteArrayToString2(signature, MaskType.NoSpace);
                string publicKeyHex = HexStringConverter.ByteArrayToString2(publicKey, MaskType.NoSpace);
                // secp224r1 replaces the secp128r1 used by MfcVerifySignature; the curve name is
                // the last tool argument.
                string curveName = "secp224r1";
                string codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                string libraryPath = appDirectory + "\\libeay32.dll";
                if (File.Exists(libraryPath))
                {
                    string verifierPath = appDirectory + "\\verify_ecdsa_cli.exe";
                    if (File.Exists(verifierPath))
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.FileName = verifierPath;
                        startInfo.UseShellExecute = false;
                        startInfo.RedirectStandardOutput = true;
                        startInfo.CreateNoWindow = true;
                        // The argument order and the derived UID length match MfcVerifySignature.
                        startInfo.Arguments = uidHex + " " + (uidHex.Length / 2).ToString() + " " + signatureHex + " " + publicKeyHex + " " + curveName;
                        using (Process process = Process.Start(startInfo))
                        {
                            process.WaitForExit();
                            using (StreamReader reader = process.StandardOutput)
                            {
                                string output = reader.ReadToEnd();
                                // The same case-sensitive "success" test as MfcVerifySignature.
                                if (output.Contains("success"))
                                {
                                    result.Status = 0;
                                    result.ErrorMessage = "PASS";
                                }
                                else
                                {
                                    result.Status = -1;
                                    result.ErrorMessage = "Verify Signature Failed";
                                    result.ProcessingTime = "";
                                }
                            }
                        }
                    }
                }
                else
                {
                    result.Status = -1;
                    result.ErrorMessage = "libeay32.dll not found";
                    result.ProcessingTime = "";
                }
            }
            catch (MfpException ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.ErrorMessage = ex.Message;
                Reset_MFP_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Turns a library status into an MfpData result. On success, Status is 0 and
        /// ProcessingTime is filled when timing logging is on. A HAL parameter-overflow status also
        /// returns normally, with the time given in milliseconds. Any other status throws
        /// MfpException, so callers only reach their next statement after an accepted status.
        /// </summary>
        private MfpData CheckSuccess(Status_t status)
        {
            // timing is filled only by HAL GetConfig calls, and each use follows one of them.
            int timing;
            MfpData result = new MfpData();
            result.Status = -1;
            // The exception is built before the status is checked so that ErrorMessage carries the
            // library's text on every path, including success.
            MfpException exception = new MfpException(status);
            result.ErrorMessage = exception.Message;
            // This is the only branch that sets Status 0.
            if (status.Equals(Error_Gen.SUCCESS))
            {
                result.Status = 0;
                // With timing logging off, a successful result has Status 0 and the ProcessingTime
                // of a new MfpData.
                if (CommObjects.Instance.m_EnableTimingLog)
                {
                    Status_t halStatus;
                    // In this reader mode the time comes from a command sent through the BAL, not
                    // from the HAL timing counter.
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                    {
                        byte[] timingBytes = new byte[4];
                        int exchangeOption = 16;
                        // The command bytes are sent unchanged through the BAL on every timed call
                        // in this mode.
                        byte[] timingCommand = new byte[] { 0, 49, 32, 8, 160, 12, 4, 0, 1, 0, 0, 204 };
                        byte[] response = null;
                        // 16 is the receive limit passed to Exchange; the 10-byte reply checked
                        // below fits within it.
                        ushort rxBufferSize = 16;
                        // The reply length is checked before it is indexed. A reply of any other
                        // length leaves ProcessingTime unset rather than reading out of range.
                        CommObjects.Instance.m_Bal.Exchange(exchangeOption, timingCommand, (int)rxBufferSize, out response);
                        if (response.Length == 10)
                        {
                            // Bytes 6 to 9 of the 10-byte reply are read as a UInt32 in machine
                            // byte order. On a little-endian host, the bytes 10 27 00 00 give
                            // 10000, shown as "10000us".
                            timingBytes[0] = response[6];
                            timingBytes[1] = response[7];
                            timingBytes[2] = response[8];
                            timingBytes[3] = response[9];
                            uint samTime = BitConverter.ToUInt32(timingBytes, 0);
                            result.ProcessingTime = samTime.ToString() + "us";
                        }
                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                    {
                        byte[] timingBytes = new byte[4];
                        int exchangeOption = 16;
                        byte[] timingCommand = new byte[] { 0, 49, 32, 8, 160, 12, 4, 0, 1, 0, 0, 204 };
                        byte[] response = null;
                        ushort rxBufferSize = 16;
                        ((BraviNor.Bal.Generic)CommObjects.Instance.m_PCSCWin).Exchange(exchangeOption, timingCommand, (int)rxBufferSize, out response);
                        if (response.Length == 10)
                        {
                            timingBytes[0] = response[6];
                            timingBytes[1] = response[7];
                            timingBytes[2] = response[8];
                            timingBytes[3] = response[9];
                            uint samTime = BitConverter.ToUInt32(timingBytes, 0);
                            result.ProcessingTime = "SAM-Host = " + samTime.ToString() + "us";
                            // The SAM time and the reader-to-card time are joined into one string.
                            // The label set here is completed by the HAL timing value appended
                            // below.
                            result.ProcessingTime += "\nPCD-PIC = ";
                        }
                        // TIMING_US reports overflow when the microsecond counter cannot hold the
                        // elapsed time. The value is then read again in milliseconds, so the unit
                        // suffix always matches the number.
                        halStatus = CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TIMING_US, out timing);
                        // Example in S mode: a 10-byte reply giving 500, with a HAL time of 1200,
                        // yields "SAM-Host = 500us\nPCD-PIC = 1200us". With a reply of another
                        // length, the prefix is skipped and the text is "1200us".
                        if (halStatus.Equals(Error_CompCode.HAL, Error_Param.PARAMETER_OVERFLOW))
                        {
                            CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TIMING_MS, out timing);
                            result.ProcessingTime = result.ProcessingTime + timing.ToString() + "ms";
                        }
                        else
                        {
                            result.ProcessingTime = result.ProcessingTime + timing.ToString() + "us";
                        }
                    }
                    else
                    {
                        // Readers other than the two Pegoda2 modes report only the HAL timing.
                        halStatus = CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TIMING_US, out timing);
                        if (halStatus.Equals(Error_CompCode.HAL, Error_Param.PARAMETER_OVERFLOW))
                        {
                            CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TIMING_MS, out timing);
                            result.ProcessingTime = timing.ToString() + "ms";
                        }
                        else
                        {
                            result.ProcessingTime = timing.ToString() + "us";
                        }
                    }
                }
            }
            else if (status.Equals(Error_CompCode.HAL, Error_Param.PARAMETER_OVERFLOW))
            {
                // The overflow status returns normally with Status still -1, so callers get a
                // result, not an exception. The time is always read here in milliseconds, whatever
                // the timing-log setting.
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TIMING_MS, out timing);
                result.ProcessingTime = timing.ToString() + "ms";
            }
            else
            {
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TIMING_US, out timing);
                result.ProcessingTime = "";
                // Throwing here makes every caller's catch block the single place where failures
                // become Status -1 results.
                throw exception;
            }
            // Returned for success and for the overflow status only; every other status has thrown
            // by this point.
            return result;
        }

        /// <summary>
        /// Puts the step flags that drive the logging of each crypto stage back to their starting
        /// point: step1 true, later steps false. Layer-4 and diversification-input logging are
        /// cleared too. The next authentication then logs from its first step again.
        /// </summary>
        private void Reset_MFP_Log_vars()
        {
            // After this call, every group of step flags has exactly one true flag, its step1.
            CommObjects.Instance.log_MFP_SL3_CryptoSym_step1 = true;
            CommObjects.Instance.log_MFP_SL3_CryptoSym_step2 = false;
            CommObjects.Instance.log_MFP_SL3_CryptoSym_step3 = false;
            CommObjects.Instance.log_MFP_SL3_CryptoSym_step4 = false;
            CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step1 = true;
            CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step2 = false;
            CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step3 = false;
            CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step4 = false;
            CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step1 = true;
            CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step2 = false;
            CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step3 = false;
            CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step4 = false;
            CommObjects.Instance.log_MFP_SL1_CryptoSym_step1 = true;
            CommObjects.Instance.log_MFP_SL1_CryptoSym_step2 = false;
            CommObjects.Instance.log_MFP_SL1_CryptoSym_step3 = false;
            CommObjects.Instance.log_MFP_SL1_CryptoSym_step4 = false;
            CommObjects.Instance.log_MFP_SL1_SessionKey_step1 = true;
            CommObjects.Instance.log_MFP_SL1_SessionKey_step2 = false;
            CommObjects.Instance.log_MFP_SL1_SessionKey_step3 = false;
            CommObjects.Instance.log_MFP_SL1_SessionKey_step4 = false;
            CommObjects.Instance.log_MFP_SL2_CryptoSym_step1 = true;
            CommObjects.Instance.log_MFP_SL2_CryptoSym_step2 = false;
            CommObjects.Instance.log_MFP_SL2_CryptoSym_step3 = false;
            CommObjects.Instance.log_MFP_SL2_CryptoSym_step4 = false;
            CommObjects.Instance.log_MFP_SL2_SessionKey_step1 = true;
            CommObjects.Instance.log_MFP_SL2_SessionKey_step2 = false;
            CommObjects.Instance.log_MFP_SL2_SessionKey_step3 = false;
            CommObjects.Instance.log_MFP_SL2_SessionKey_step4 = false;
            CommObjects.Instance.log_MFP_SL3_SessionKey_step1 = true;
            CommObjects.Instance.log_MFP_SL3_SessionKey_step2 = false;
            CommObjects.Instance.log_MFP_SL3_SessionKey_step3 = false;
            CommObjects.Instance.log_MFP_SL3_SessionKey_step4 = false;
            // The LoadIV group has three steps, not four; the read LoadIv group below has two.
            CommObjects.Instance.log_MFP_SL3_LoadIV_step1 = true;
            CommObjects.Instance.log_MFP_SL3_LoadIV_step2 = false;
            CommObjects.Instance.log_MFP_SL3_LoadIV_step3 = false;
            // 0 matches a Layer4Authentication byte of 0, and false matches a request with no
            // diversification input.
            CommObjects.Instance.log_MFP_Layer4 = 0;
            CommObjects.Instance.log_MFP_DivInput = false;
            CommObjects.Instance.log_MFP_SL3_Read_CryptoSym_LoadIv_step1 = true;
            CommObjects.Instance.log_MFP_SL3_Read_CryptoSym_LoadIv_step2 = false;
            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step1 = true;
            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step2 = false;
            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step3 = false;
        }

        /// <summary>
        /// SL1_DECR is the value stored after a failure, and also what several operations set
        /// before calling the card.
        /// </summary>
        private void Reset_MFP_Current_Transaction()
        {
            // This is the only field written. The log flags and the des and ulc markers are left
            // as they are.
            CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
        }
    }
}
