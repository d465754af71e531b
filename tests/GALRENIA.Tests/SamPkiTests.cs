using System;
using System.Linq;
using ActionService;
using Xunit;
using static BraviNor.Hal.SamAV2;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The SAM's PKI pages (Lite-gated: their jobs start behind the gate) through the SAM
    /// Provider's command table, with the maps GenerateKeyPairModel, ExportKeyModel, ImportKeyModel
    /// and SignatureModel build.
    /// </summary>
    [Collection("Reader")]
    public class SamPkiTests : SamTest
    {
        #region Helpers

        /// <summary>
        /// GenerateKeyPairModel: a pair of 1024 bits with the e given and the settings ticked.
        /// </summary>
        private SamData GenerateKeyPair(byte keyNo, PKI_KeyEntry.PKI_Set settings = null)
        {
            return Run("PKI_CreateKeyPair", "Option", new PKIGenerateKey_Option { fixedExponent = true }, "KeyNo", keyNo, "PKISet", settings ?? new PKI_KeyEntry.PKI_Set(),
                "KeyNoCEK", (byte)0x00, "KeyVerCEK", (byte)0x00, "RefNoKUC", (byte)0xFF, "RSAKeyLengthN", 0x80, "RSAKeyLengthE", 3,
                "RSAKeyE", new byte[] { 0x01, 0x00, 0x01 });
        }

        /// <summary>
        /// ExportKeyModel's public export: one exchange, no buffering or chaining.
        /// </summary>
        private PKI_KeyEntry ExportPublicKey(byte keyNo)
        {
            return (PKI_KeyEntry)Simulate.Out(Run("PKI_ExportPublicKey", "Option", new Buffering_Option(), "KeyNo", keyNo), "KeyEntry");
        }

        /// <summary>
        /// SignatureModel's hash: the whole message in a first frame, SHA-256.
        /// </summary>
        private byte[] GenerateHash(byte[] message)
        {
            return (byte[])Simulate.Out(Run("PKI_GenerateHash", "Option", new PKI_GenerateHash_Option { firstFrame = true },
                "HashingAlg", PKI_HashAlgorithm.SHA_256, "MsgLength", (long)message.Length, "Message", message), "Hash");
        }

        /// <summary>
        /// SignatureModel's signature of the hash with the key pair: generated, then sent.
        /// </summary>
        private byte[] Sign(byte keyNo, byte[] hash)
        {
            Assert.Equal(0, Run("PKI_GenerateSignature", "HashingAlg", PKI_HashAlgorithm.SHA_256, "KeyNo", keyNo, "Hash", hash).Status);
            return (byte[])Simulate.Out(Run("PKI_SendSignature"), "Signature");
        }

        /// <summary>
        /// SignatureModel's verification.
        /// </summary>
        private SamData VerifySignature(byte keyNo, byte[] hash, byte[] signature)
        {
            return Run("PKI_VerifySignature", "KeyNo", keyNo, "HashingAlg", PKI_HashAlgorithm.SHA_256, "Hash", hash, "Signature", signature);
        }

        #endregion

        [Fact]
        public void ASignatureOfAGeneratedPairVerifiesWithItsPublicKeyImportedElsewhereAndIsRefusedForAChangedMessageOrAnotherKey()
        {
            OpenProfile();
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);

            // A key pair in entry 0 and another in entry 2; entry 0's public key exported.
            Assert.Equal(0, GenerateKeyPair(0x00).Status);
            Assert.Equal(0, GenerateKeyPair(0x02).Status);
            PKI_KeyEntry generated = ExportPublicKey(0x00);
            Assert.Equal(0x80, generated.N.Length);
            Assert.Equal(new byte[] { 0x01, 0x00, 0x01 }, generated.e);
            Assert.True(generated.PKISet.privateKeyIncluded);
            Assert.Null(generated.P);

            // ImportKeyModel: that public key into entry 1 (its private parts left at 0x00),
            // exported back as imported.
            PKI_KeyEntry imported = new PKI_KeyEntry { DP = new byte[] { 0x00 }, DQ = new byte[] { 0x00 }, e = generated.e,
                IPQ = new byte[] { 0x00 }, KeyNoCEK = 0x01, KeyVCEK = 0x02, N = generated.N, P = new byte[] { 0x00 },
                PKISet = new PKI_KeyEntry.PKI_Set(), Q = new byte[] { 0x00 }, RefNoKUC = 0x03 };
            Assert.Equal(0, Run("PKI_ImportKey", "Option", new PKI_ImportKey_Option(), "KeyNo", (byte)0x01, "PKIKeyEntry", imported).Status);
            PKI_KeyEntry exported = ExportPublicKey(0x01);
            Assert.Equal(imported.N, exported.N);
            Assert.Equal(imported.e, exported.e);
            Assert.Equal(0, (int)exported.PKISet);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, new byte[] { exported.KeyNoCEK, exported.KeyVCEK, exported.RefNoKUC });

            // The hash of a message is the same again and differs for another.
            byte[] hash = GenerateHash(new byte[] { 0x10, 0x20, 0x30, 0x40 });
            byte[] changed = GenerateHash(new byte[] { 0x10, 0x20, 0x30, 0x41 });
            Assert.Equal(32, hash.Length);
            Assert.Equal(hash, GenerateHash(new byte[] { 0x10, 0x20, 0x30, 0x40 }));
            Assert.NotEqual(hash, changed);

            // Signed with entry 0, sent, verified with entry 1's public key.
            byte[] signature = Sign(0x00, hash);
            Assert.Equal(0x80, signature.Length);
            Assert.Equal(0, VerifySignature(0x01, hash, signature).Status);

            Assert.Equal(-1, VerifySignature(0x01, changed, signature).Status);
            Assert.Equal(-1, VerifySignature(0x02, hash, signature).Status);
        }

        /// <summary>
        /// KeyManagementModel's Update Key Entries with a key frame of one symmetric key entry (its
        /// number, then the entry in the AV2 layout) signed with a pair that allows the update: a
        /// frame whose signature is not the pair's is refused, the signed one is taken, and the
        /// entry then reads back with the frame's key type, class and versions.
        /// </summary>
        [Fact]
        public void UpdateKeyEntriesTakesASignedFrameAndTheEntryReadsBackAsTheFrameGaveIt()
        {
            OpenProfile();
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            Assert.Equal(0, GenerateKeyPair(0x02, new PKI_KeyEntry.PKI_Set { enabledUpdateKeyEntries = true }).Status);
            byte[] entries = new byte[] { 0x50 }.Concat(Entry(Key(0x50), KeyEntry.KeyClass.PICC, 0, 0, 0xFF).ToByteArray(true, true))
                .ToArray();
            byte[] signature = Sign(0x02, GenerateHash(entries));
            Func<byte[], SamData> update = frame => Run("PKI_UpdateKeyEntries", "NumberOfKeyEntries", (byte)1,
                "HashingAlg", PKI_HashAlgorithm.SHA_256, "PKI_KeyNoEnc", (byte)0x02, "PKI_KeyNoSign", (byte)0x02, "KeyFrame", frame);

            Assert.Equal(-1, update(entries.Concat(new byte[0x80]).ToArray()).Status);
            Assert.Equal(0, update(entries.Concat(signature).ToArray()).Status);

            KeyEntry entry = (KeyEntry)Simulate.Out(Run("SAM_GetKeyEntry", "KeyNo", (byte)0x50), "KeyEntry");
            Assert.Equal(KeyEntry.KeyType.AES_128, entry.SET.keyType);
            Assert.Equal(KeyEntry.KeyClass.PICC, entry.ExtSET.keyClass);
            Assert.Equal(new byte[] { 1, 2, 3 }, new[] { entry.VersionA, entry.VersionB, entry.VersionC });
        }
    }
}
