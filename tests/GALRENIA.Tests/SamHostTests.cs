/*
 * Exercises the simulated SAM's own commands: key entry writing and offline changes, key usage
 * counters, offline key activation, MAC and cipher processing, lock and unlock, sleep, application
 * selection, secret key dumping and ISO authentication. Each helper turns one command name and its
 * named arguments into a call through the inherited Run, and Cryptogram chains ActivateOfflineKey
 * and GenerateMac to build what the offline change commands check. Key entries and counters
 * written on the SAM stay for the whole run, and the activated offline key stays in effect until
 * another activation replaces it, so the order of calls within each test matters.
 */
using System.Linq;
using ActionService;
using Xunit;
using static BraviNor.Hal.SamAV2;
using KeyType = BraviNor.KeyStore.KeyType;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The SAM's own commands on the native stand-in's SAM, opened through the profile's SAM reader:
    /// each command goes through the SAM Provider's command table with the map its model builds. The
    /// key entries the tests write are their own (0x40 to 0x4C); entry 0 stays the delivery key, with
    /// which the host session is opened.
    /// </summary>
    [Collection("Reader")]
    public class SamHostTests : SamTest
    {
        /// <summary>
        /// Opening the profile here means every test starts with the SAM reader open; the inherited
        /// Dispose closes it again after the test.
        /// </summary>
        public SamHostTests()
        {
            OpenProfile();
        }

        #region Helpers

        /// <summary>
        /// ActivateOfflineKeyModel, key version A, no diversification.
        /// </summary>
        private SamData ActivateOfflineKey(byte keyNo)
        {
            // Version 1 is the VersionA that Entry gives every entry, so key A is activated; a
            // Host-class, disabled or over-limit entry is refused with status -1, as the tests
            // below show.
            return Run("SAM_ActivateOfflineKey", "KeyNo", keyNo, "KeyV", (byte)1, "DivInput", null);
        }

        /// <summary>
        /// DataProcessingSAMModel's Generate MAC: one frame, the MAC length chosen (0: the
        /// default), no MFP truncation.
        /// </summary>
        private SamData GenerateMac(byte[] data, byte numMacBytes = 0)
        {
            // With numMacBytes 0 the MAC comes back 8 bytes long, and with 16 it comes back 16
            // bytes long, as the MAC test checks.
            return Run("SAM_GenerateMAC", "Option", new Buffering_Option(), "Num",
                new VerifyGenerateMAC_Num { numMACBytes = numMacBytes, useMFPTruncation = false }, "TxBuffer", data);
        }

        /// <summary>
        /// DataProcessingSAMModel's Verify MAC: the data followed by the MAC.
        /// </summary>
        private SamData VerifyMac(byte[] data, byte[] mac)
        {
            // Num is 0 here, so the MAC at the end of the buffer is read at the default length,
            // the 8 bytes GenerateMac returns with 0.
            return Run("SAM_VerifyMAC", "Option", new Buffering_Option(), "Num",
                new VerifyGenerateMAC_Num { numMACBytes = 0, useMFPTruncation = false }, "TxBuffer", data.Concat(mac).ToArray());
        }

        private SamData EncipherData(byte[] data)
        {
            // Works with whatever offline key was activated last, and with the init vector loaded
            // by SAM_LoadInitVector, if any.
            return Run("SAM_EncipherData", "Option", new Buffering_Option(), "TxBuffer", data, "Offset", (byte)0);
        }

        private SamData DecipherData(byte[] data)
        {
            // Decrypts with the same activated key, so the result only matches the plaintext while
            // the key EncipherData used is still active.
            return Run("SAM_DecipherData", "Option", new DecipherData_Option { withEncDataLength = false }, "TxBuffer", data,
                "LenEncInputData", 0);
        }

        /// <summary>
        /// An offline cryptogram of the data as an offline host makes it: the data and its MAC with
        /// the offline change key, here made by the SAM with an offline crypto key of the same key.
        /// </summary>
        private byte[] Cryptogram(byte macKeyNo, byte[] data)
        {
            // Asserting the activation here makes a refused key fail at this point, not in the
            // command that later checks the cryptogram.
            Assert.Equal(0, ActivateOfflineKey(macKeyNo).Status);
            // For one data byte 0x40 the result is 1 + 8 = 9 bytes, which is why the disable
            // cryptogram skips its first byte to keep only the MAC. The MAC key stays activated
            // afterwards, so callers must activate the change key again before sending the
            // cryptogram.
            byte[] mac = (byte[])Simulate.Out(GenerateMac(data), "RxBuffer");
            return data.Concat(mac).ToArray();
        }

        private KeyEntry GetKeyEntry(byte keyNo)
        {
            // Reads the entry back through the same command table, so the assertions see what the
            // SAM stored, not the object that was sent.
            return (KeyEntry)Simulate.Out(Run("SAM_GetKeyEntry", "KeyNo", keyNo), "KeyEntry");
        }

        /// <summary>
        /// ChangeKUCEntryModel's Change KUC, not plain: limit and change key.
        /// </summary>
        private SamData ChangeKuc(byte kucNo, long limit, byte keyNoCKuc, byte keyVCKuc)
        {
            // Only the three fields that ProMas marks for update are taken from this entry; the
            // counter's Value is left as the SAM holds it.
            KucEntry entry = new KucEntry(null) { Limit = limit, KeyNoCKUC = keyNoCKuc, KeyVCKUC = keyVCKuc };
            return Run("SAM_ChangeKeyUsageCounter", "Option", new ChangeKUCEntry_Option { sentPlain = false }, "KucNo", kucNo,
                "ProMas", new ChangeKUCEntry_ProMas { updateLimit = true, updateKeyNoCKUC = true, updateKeyVCKUC = true },
                "KucEntry", entry, "SamUid", null);
        }

        private KucEntry GetKuc(byte kucNo)
        {
            return (KucEntry)Simulate.Out(Run("SAM_GetKeyUsageCounter", "KucNo", kucNo), "KucEntry");
        }

        /// <summary>
        /// LockUnlockModel with the key store's entry 0 (AES-128, version 0) as reader key and SAM key.
        /// </summary>
        private SamData LockUnlock(LockUnlock_Mode mode, byte[] key)
        {
            // Every reference is entry 0, version 0, and the key given here must match that
            // entry's key for an unlock to pass.
            return Run("SAM_LockUnlock", "Mode", mode, "RdKeyRefNo", (byte)0, "RdKeyRefVer", (byte)0, "KeyNo", (byte)0,
                "KeyVer", (byte)0, "UnlockKeyNo", (byte)0, "UnlockKeyVer", (byte)0, "MaxChainBlocks", 0L,
                "RdKeyRefType", KeyType.KeyAES128, "RdKeyRefPos", (byte)0, "RdKeyRefKey", key);
        }

        #endregion

        [Fact]
        public void AKeyEntryIsWrittenReadBackChangedOfflineWithItsActivatedChangeKeyAndDisabled()
        {
            // Entry 0 holds an all-zero AES-128 key, and this session is what authorises the
            // non-plain ChangeKeyEntry calls that follow.
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            // The offline change key (0x41), and an offline crypto key of the same key (0x42) that
            // makes the cryptograms as an offline host would.
            Assert.Equal(0, ChangeKeyEntry(0x41, Entry(Key(0x41), KeyEntry.KeyClass.OfflineChange, 0, 0, 0xFF)).Status);
            // Same key material as 0x41 but the OfflineCrypto class, so it can produce the MAC
            // that 0x41, as an offline change key, later verifies.
            Assert.Equal(0, ChangeKeyEntry(0x42, Entry(Key(0x41), KeyEntry.KeyClass.OfflineCrypto, 0, 0, 0xFF)).Status);
            // 0x40 names 0x41 version 1 as its change key, so after this write only cryptograms
            // verified with 0x41 can change it.
            SamData written = ChangeKeyEntry(0x40, Entry(Key(0x40), KeyEntry.KeyClass.Host, 0x41, 1, 0xFF));
            Assert.True(written.Status == 0, written.ErrorMessage);

            KeyEntry entry = GetKeyEntry(0x40);
            // Versions 1, 2 and 3, DF key 5 and the AID bytes all come from Entry's fixed layout,
            // not from anything the SAM assigns.
            Assert.Equal(new byte[] { 1, 2, 3 }, new[] { entry.VersionA, entry.VersionB, entry.VersionC });
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33 }, entry.DF_AID);
            Assert.Equal(new byte[] { 5, 0x41, 1, 0xFF }, new[] { entry.DF_KeyNo, entry.KeyNoCEK, entry.KeyVCEK, entry.RefNoKUC });
            Assert.Equal(KeyEntry.KeyType.AES_128, entry.SET.keyType);
            Assert.Equal(KeyEntry.KeyClass.Host, entry.ExtSET.keyClass);

            // Its change key is now 0x41: the host session with entry 0 may change it no more,
            // nor may a cryptogram without 0x41 activated.
            Assert.Equal(-1, ChangeKeyEntry(0x40, Entry(Key(0x43), KeyEntry.KeyClass.Host, 0x41, 1, 0xFF)).Status);
            // Sets VersionA to 7 so that a successful offline change can be seen on read-back, and
            // switches the class to OfflineCrypto.
            KeyEntry changed = Entry(Key(0x43), KeyEntry.KeyClass.OfflineCrypto, 0x41, 1, 0xFF);
            changed.VersionA = 7;
            // Cryptogram leaves 0x42 activated rather than the change key 0x41, so the offline
            // change just below is refused.
            byte[] cryptogram = Cryptogram(0x42, changed.ToByteArray(true, true));
            SamData offline = Run("SAM_ChangeKeyEntryOffline", "KeyNo", (byte)0x40, "ProMas", AllOfTheEntry(),
                "OfflineCryptogram", cryptogram);
            Assert.Equal(-1, offline.Status);

            // The change key is now activated. Flipping one bit of byte 3 breaks the MAC, so that
            // send is refused. Restoring the bit then lets the same cryptogram pass.
            Assert.Equal(0, ActivateOfflineKey(0x41).Status);
            cryptogram[3] ^= 0x01;
            Assert.Equal(-1, Run("SAM_ChangeKeyEntryOffline", "KeyNo", (byte)0x40, "ProMas", AllOfTheEntry(),
                "OfflineCryptogram", cryptogram).Status);
            cryptogram[3] ^= 0x01;
            offline = Run("SAM_ChangeKeyEntryOffline", "KeyNo", (byte)0x40, "ProMas", AllOfTheEntry(),
                "OfflineCryptogram", cryptogram);
            Assert.True(offline.Status == 0, offline.ErrorMessage);
            // Two separate reads show the whole entry was replaced: version 7 and the
            // OfflineCrypto class both come from the cryptogram.
            Assert.Equal(7, GetKeyEntry(0x40).VersionA);
            Assert.Equal(KeyEntry.KeyClass.OfflineCrypto, GetKeyEntry(0x40).ExtSET.keyClass);

            // OfflineChangeDisableKeyModel's Disable: the MAC of the key number.
            byte[] disable = Cryptogram(0x42, new byte[] { 0x40 }).Skip(1).ToArray();
            // Building the disable MAC activated 0x42 again, so 0x41 has to be reactivated before
            // the disable.
            Assert.Equal(0, ActivateOfflineKey(0x41).Status);
            Assert.Equal(0, Run("SAM_DisableKeyEntry", "KeyNo", (byte)0x40, "OfflineCryptogram", disable).Status);
            Assert.True(GetKeyEntry(0x40).SET.disabledKeyEntry);
            // KeyV 7 is the entry's current VersionA, so the only reason for refusal here is the
            // disabled flag.
            Assert.Equal(-1, Run("SAM_ActivateOfflineKey", "KeyNo", (byte)0x40, "KeyV", (byte)7, "DivInput", null).Status);

            // ChangeKeyEntryModel's Disable: online, with the change key's (entry 0's) session.
            Assert.Equal(0, Run("SAM_DisableKeyEntry", "KeyNo", (byte)0x42, "OfflineCryptogram", null).Status);
            // Online disabling goes through the entry 0 session, and the disabled 0x42 can no
            // longer be activated.
            Assert.Equal(-1, ActivateOfflineKey(0x42).Status);
        }

        [Fact]
        public void AKeyUsageCounterIsSetAndReadBackAndItsLimitRefusesTheKeyOnceReached()
        {
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            // Counter 5 may already hold a count from earlier tests, so the limit is set relative
            // to it. For example, a count of 3 gives a limit of 4, and exactly one activation
            // brings the count to 4.
            long counted = GetKuc(5).Value;
            Assert.Equal(0, ChangeKuc(5, counted + 1, 0, 0).Status);
            KucEntry kuc = GetKuc(5);
            // Read back, the counter keeps its count, and the limit and change key are the ones
            // just written.
            Assert.Equal(new long[] { counted + 1, 0, 0, counted }, new[] { kuc.Limit, kuc.KeyNoCKUC, kuc.KeyVCKUC, kuc.Value });

            // Links entry 0x44 to counter 5, so each activation of it adds one to that counter.
            Assert.Equal(0, ChangeKeyEntry(0x44, Entry(Key(0x44), KeyEntry.KeyClass.OfflineCrypto, 0, 0, 5)).Status);
            Assert.Equal(0, ActivateOfflineKey(0x44).Status);
            Assert.Equal(counted + 1, GetKuc(5).Value);
            // The count has reached the limit, so a second activation is refused.
            Assert.Equal(-1, ActivateOfflineKey(0x44).Status);

            // OfflineChangeKUCModel: the limit raised offline with the KUC's change key, the
            // offline change key 0x45 (0x46 makes the cryptogram).
            Assert.Equal(0, ChangeKeyEntry(0x45, Entry(Key(0x45), KeyEntry.KeyClass.OfflineChange, 0, 0, 0xFF)).Status);
            Assert.Equal(0, ChangeKeyEntry(0x46, Entry(Key(0x45), KeyEntry.KeyClass.OfflineCrypto, 0, 0, 0xFF)).Status);
            // Makes 0x45 version 1 (the VersionA from Entry) the counter's change key, keeping the
            // limit unchanged.
            Assert.Equal(0, ChangeKuc(5, counted + 1, 0x45, 1).Status);
            // Only Limit is set, because the offline ProMas below asks for the limit alone.
            byte[] kucData = new KucEntry(null) { Limit = counted + 2 }.ToByteArray();
            byte[] cryptogram = Cryptogram(0x46, kucData);
            // Cryptogram left 0x46 activated, so the change key 0x45 is activated here; its entry
            // has no counter (0xFF), so this does not change counter 5.
            Assert.Equal(0, ActivateOfflineKey(0x45).Status);
            SamData raised = Run("SAM_ChangeKeyUsageCounterOffline", "ProMas", new ChangeKUCEntry_ProMas { updateLimit = true },
                "KucNo", (byte)5, "KucData", cryptogram, "SamUid", null);
            Assert.True(raised.Status == 0, raised.ErrorMessage);
            Assert.Equal(counted + 2, GetKuc(5).Limit);
            Assert.Equal(0x45, GetKuc(5).KeyNoCKUC);
            // With the limit raised to counted + 2, 0x44 can be activated one more time.
            Assert.Equal(0, ActivateOfflineKey(0x44).Status);
        }

        [Fact]
        public void AnActivatedOfflineKeyIsTheKeyDataProcessingUsesAndAHostKeyIsNotActivated()
        {
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            Assert.Equal(0, ChangeKeyEntry(0x47, Entry(Key(0x47), KeyEntry.KeyClass.OfflineCrypto, 0, 0, 0xFF)).Status);
            Assert.Equal(0, ChangeKeyEntry(0x48, Entry(Key(0x48), KeyEntry.KeyClass.OfflineCrypto, 0, 0, 0xFF)).Status);
            byte[] data = { 0x01, 0x02, 0x03, 0x04 };

            // Each activation replaces the key that GenerateMac uses, so the same data gives
            // different MACs under 0x47 and 0x48.
            Assert.Equal(0, ActivateOfflineKey(0x47).Status);
            byte[] mac47 = (byte[])Simulate.Out(GenerateMac(data), "RxBuffer");
            Assert.Equal(0, ActivateOfflineKey(0x48).Status);
            byte[] mac48 = (byte[])Simulate.Out(GenerateMac(data), "RxBuffer");
            Assert.NotEqual(mac47, mac48);

            // Entry 0 is a host key; the refused activation leaves no key activated.
            Assert.Equal(-1, Run("SAM_ActivateOfflineKey", "KeyNo", (byte)0, "KeyV", (byte)0, "DivInput", null).Status);
            // The refused host-key activation cleared 0x48, so MAC generation fails because no key
            // is active.
            Assert.Equal(-1, GenerateMac(data).Status);
        }

        [Fact]
        public void AMacVerifiesWithTheSameKeyEntryButNotForChangedDataAndEncipheredDataDeciphersBack()
        {
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            Assert.Equal(0, ChangeKeyEntry(0x49, Entry(Key(0x49), KeyEntry.KeyClass.OfflineCrypto, 0, 0, 0xFF)).Status);
            Assert.Equal(0, ActivateOfflineKey(0x49).Status);
            byte[] data = Simulate.Bytes(0, 20);

            byte[] mac = (byte[])Simulate.Out(GenerateMac(data), "RxBuffer");
            // Shows that with Num 0 the SAM returns the 8-byte default.
            Assert.Equal(8, mac.Length);
            Assert.Equal(16, ((byte[])Simulate.Out(GenerateMac(data, 16), "RxBuffer")).Length);
            Assert.Equal(0, VerifyMac(data, mac).Status);
            byte[] changed = (byte[])data.Clone();
            // Flipping the top bit of the last of the 20 bytes changes the data, so the same MAC
            // no longer verifies.
            changed[19] ^= 0x80;
            Assert.Equal(-1, VerifyMac(changed, mac).Status);

            byte[] enciphered = (byte[])Simulate.Out(EncipherData(data), "RxBuffer");
            Assert.NotEqual(data, enciphered);
            Assert.Equal(data, (byte[])Simulate.Out(DecipherData(enciphered), "RxBuffer"));

            // The offline encipher and decipher commands use the same activated key 0x49 and
            // should round-trip the data in the same way.
            byte[] offline = (byte[])Simulate.Out(Run("SAM_EncipherOfflineData", "Option", new Buffering_Option(), "TxBuffer", data),
                "RxBuffer");
            Assert.NotEqual(data, offline);
            Assert.Equal(data, (byte[])Simulate.Out(Run("SAM_DecipherOfflineData", "Option", new Buffering_Option(),
                "TxBuffer", offline), "RxBuffer"));
        }

        [Fact]
        public void TheLoadedInitVectorAndDisableCryptoChangeWhatTheDataProcessingGives()
        {
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            Assert.Equal(0, ChangeKeyEntry(0x4A, Entry(Key(0x4A), KeyEntry.KeyClass.OfflineCrypto, 0, 0, 0xFF)).Status);
            Assert.Equal(0, ActivateOfflineKey(0x4A).Status);
            // One 16-byte zero block, so the only difference between the two results comes from
            // the init vector.
            byte[] data = new byte[16];
            byte[] withZeroIv = (byte[])Simulate.Out(EncipherData(data), "RxBuffer");

            Assert.Equal(0, Run("SAM_LoadInitVector", "InitVector", Key(0x5C)).Status);
            byte[] withIv = (byte[])Simulate.Out(EncipherData(data), "RxBuffer");
            Assert.NotEqual(withZeroIv, withIv);
            // Decrypting under the loaded vector gives the zero block back.
            Assert.Equal(data, (byte[])Simulate.Out(DecipherData(withIv), "RxBuffer"));
            // A 5-byte vector is refused.
            Assert.Equal(-1, Run("SAM_LoadInitVector", "InitVector", new byte[5]).Status);

            DisableCrypto_ProMas proMas = new DisableCrypto_ProMas { disableEncryption = true };
            // Turns off encryption only: the encipher below fails, but decryption of the earlier
            // result still works.
            Assert.Equal(0, Run("SAM_DisableCrypto", "ProMas", proMas).Status);
            Assert.Equal(-1, EncipherData(data).Status);
            Assert.Equal(data, (byte[])Simulate.Out(DecipherData(withIv), "RxBuffer"));
        }

        [Fact]
        public void ALockedSamTakesNoCommandUntilTheKeyThatLockedItUnlocksItAndSleepEndsTheSessions()
        {
            // Locks with the all-zero key, and after that even reading an entry is refused.
            Assert.Equal(0, LockUnlock(LockUnlock_Mode.LockWithoutUnlockKey, new byte[16]).Status);
            Assert.Equal(-1, Run("SAM_GetKeyEntry", "KeyNo", (byte)0).Status);
            // A wrong key does not unlock, and the SAM stays locked, as the repeated read shows.
            Assert.Equal(-1, LockUnlock(LockUnlock_Mode.Unlock, Key(0x01)).Status);
            Assert.Equal(-1, Run("SAM_GetKeyEntry", "KeyNo", (byte)0).Status);

            Assert.Equal(0, LockUnlock(LockUnlock_Mode.Unlock, new byte[16]).Status);
            Assert.Equal(0, Run("SAM_GetKeyEntry", "KeyNo", (byte)0).Status);

            // PowerSavingModel's Sleep: the host session is gone when the SAM wakes.
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            // The session key can be dumped before sleep; after SAM_Sleep the host session is
            // gone, so the dump is refused.
            Assert.Equal(0, DumpSessionKey().Status);
            Assert.Equal(0, Run("SAM_Sleep").Status);
            Assert.Equal(-1, DumpSessionKey().Status);
        }

        [Fact]
        public void SelectApplicationTakesAnApplicationOfAPiccKeyAndDumpSecretKeyOnlyAnEntryThatAllowsIt()
        {
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            // Only this entry allows dumping its secret, and it gets its own AID so that selection
            // can tell it apart.
            KeyEntry picc = Entry(Key(0x4B), KeyEntry.KeyClass.PICC, 0, 0, 0xFF, allowDumpSecret: true);
            picc.DF_AID = new byte[] { 0xA1, 0xA2, 0xA3 };
            Assert.Equal(0, ChangeKeyEntry(0x4B, picc).Status);
            Assert.Equal(0, ChangeKeyEntry(0x4C, Entry(Key(0x4C), KeyEntry.KeyClass.PICC, 0, 0, 0xFF)).Status);

            Assert.Equal(0, Run("SAM_SelectApplication", "DF_AID", new byte[] { 0xA1, 0xA2, 0xA3 }).Status);
            // The AID differs from 0x4B's in its last byte, so this selection is refused.
            Assert.Equal(-1, Run("SAM_SelectApplication", "DF_AID", new byte[] { 0xA1, 0xA2, 0xA4 }).Status);

            SamData dumped = Run("SAM_DumpSecretKey", "Crypto", new DumpSecretKey_Crypto(), "KeyNo", (byte)0x4B, "KeyV", (byte)1,
                "DivInput", null);
            // The dumped secret is key A, the one activated by version 1.
            Assert.Equal(Key(0x4B), (byte[])Simulate.Out(dumped, "SecretKey"));
            // 0x4C was written without allowDumpSecret, so the same dump is refused.
            Assert.Equal(-1, Run("SAM_DumpSecretKey", "Crypto", new DumpSecretKey_Crypto(), "KeyNo", (byte)0x4C, "KeyV", (byte)1,
                "DivInput", null).Status);
        }

        [Fact]
        public void IsoAuthenticationPassesWithTheKeyOfTheEntryAndIsRefusedWithAnother()
        {
            // IsoAuthenticationModel with entry 0, version 0 (AES-128, zeros): RPCD1 || RSAM1 || key.
            byte[] rsam1 = (byte[])Simulate.Out(Run("SAM_GetChallenge", "NumRndBytes", (byte)8), "RndBytes");
            // The SAM's challenge is 8 bytes, as requested.
            Assert.Equal(8, rsam1.Length);
            byte[] rpcd1 = Key(0x31).Take(8).ToArray();
            // EncRnd is 8 + 8 + 16 = 32 bytes: the reader's random, the SAM's challenge and entry
            // 0's all-zero key.
            Assert.Equal(0, Run("SAM_IsoExternalAuthenticate", "KeyNo", (byte)0, "KeyV", (byte)0,
                "EncRnd", rpcd1.Concat(rsam1).Concat(new byte[16]).ToArray()).Status);
            byte[] rpcd2 = Key(0x32).Take(8).ToArray();
            byte[] answer = (byte[])Simulate.Out(Run("SAM_IsoInternalAuthenticate", "RPcd2", rpcd2), "EncResp");
            // The bytes after the first 8 of the answer are the reader's second random.
            Assert.Equal(rpcd2, answer.Skip(8).ToArray());

            // Each external authentication needs a new challenge.
            rsam1 = (byte[])Simulate.Out(Run("SAM_GetChallenge", "NumRndBytes", (byte)8), "RndBytes");
            // The key part is 0x01 bytes instead of entry 0's zeros, so the authentication is
            // refused.
            Assert.Equal(-1, Run("SAM_IsoExternalAuthenticate", "KeyNo", (byte)0, "KeyV", (byte)0,
                "EncRnd", rpcd1.Concat(rsam1).Concat(Key(0x01)).ToArray()).Status);
            // The internal step is refused after that failed external authentication.
            Assert.Equal(-1, Run("SAM_IsoInternalAuthenticate", "RPcd2", rpcd2).Status);
        }
    }
}
