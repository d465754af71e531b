using System;
using System.Linq;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Xunit;
using static BraviNor.Hal.SamAV2;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The SAM pages that authenticate or change the keys of a card in the contactless reader's
    /// field in non-X mode, through the SAM Provider's table with the maps the SAM models build:
    /// the SAM takes the key from its key entry (entry 0: AES 128, all zeros, versions 0, 1 and 2;
    /// the DESFire application's PICC entry 0x70 and the MIFARE entry 0x71, which the tests write
    /// through Change Key Entry) and the host carries the SAM's answer to the card and the card's
    /// answer back, as the user does through the protocol page's ISO14443-4 exchange and the Change
    /// Key MIFARE page's raw exchange. A key version the entry lacks is refused by the SAM, a key the
    /// card lacks by the card. The reader is one shared singleton, so these tests run in the reader
    /// collection.
    /// </summary>
    [Collection("Reader")]
    public class SamCardTests : SamTest
    {
        private const byte PiccKeys = 0x70, MifareKeys = 0x71;
        private static readonly byte[] s_zeroKey = new byte[16];

        private readonly Func<IsoLayersData, IsoLayersData> m_exchangeL4;

        public SamCardTests()
        {
            m_exchangeL4 = Simulate.Commands<IsoLayersData>(new GALRENIA.Modules.ModuleISOlayers.Provider(new EventAggregator(),
                new UnityContainer()), "m_isoLayersCommands")["ExchangeL4"];
        }

        #region Helpers

        /// <summary>
        /// The Simulate reader with the card, then the SAM through the profile; the card activated
        /// as the toolbars do (and to ISO14443-4 with RATS and PPS). Returns its UID.
        /// </summary>
        private byte[] Open(string card, bool layer4)
        {
            Open(card);
            OpenProfile();
            return Activate(layer4);
        }

        private static byte[] Activate(bool layer4)
        {
            byte[] uid = (byte[])Simulate.ActivateIdle().ArgumentMap["UID"][0];
            if (layer4)
                Simulate.ActivateCard();
            return uid;
        }

        /// <summary>The protocol page's ISO14443-4 exchange: the card's answer.</summary>
        private byte[] ToCard(params byte[][] parts)
        {
            IsoLayersData request = Simulate.Args<IsoLayersData>("Cid", (byte)0, "RXCRC", true, "TXCRC", true, "NoOfBits", (byte)0,
                "TxData", parts.SelectMany(p => p).ToArray());
            return (byte[])Simulate.Out(m_exchangeL4(request), "RxData");
        }

        /// <summary>The Change Key MIFARE page's raw exchange, nothing enciphered.</summary>
        private SamData RawExchange(params byte[][] parts)
        {
            return Run("SAM_RawExchange", "Data", parts.SelectMany(p => p).ToArray());
        }

        /// <summary>
        /// A Plus EV1 personalized in SL0 with the blocks given (address, data), then in SL3 and
        /// activated again. Returns its UID.
        /// </summary>
        private byte[] PersonalizeInSL3(params (ushort Block, byte[] Data)[] blocks)
        {
            foreach (var block in blocks)
                Assert.Equal(new byte[] { 0x90 }, ToCard(new byte[] { 0xA8, (byte)block.Block, (byte)(block.Block >> 8) }, block.Data));
            Assert.Equal(new byte[] { 0x90 }, ToCard(new byte[] { 0xAA, 0x03 }));
            return Activate(true);
        }

        /// <summary>AuthenticatePICCModel part 1 (native, or ISO with the card's challenge) with the entry's key.</summary>
        private SamData AuthenticatePicc(bool iso, byte keyNo, byte keyVersion, byte[] challenge)
        {
            return Run(iso ? "SAM_IsoAuthenticatePICC_Part1" : "SAM_AuthenticatePICC_Part1", "AuthMode", new AuthenticatePICC_AuthMode(),
                "KeyNo", keyNo, "KeyVer", keyVersion, "DivInp", null, iso ? "RndCardNo" : "EncRndB", challenge);
        }

        /// <summary>
        /// The native AES authentication of the card's key through the SAM with the PICC entry:
        /// [AA, key no] and part 1's answer to the card, then part 2 with the card's answer.
        /// </summary>
        private SamData AuthenticatePiccNative(byte cardKeyNo, byte keyVersion)
        {
            byte[] recData = (byte[])Simulate.Out(AuthenticatePicc(false, PiccKeys, keyVersion, new byte[16]), "RecData");
            return Run("SAM_AuthenticatePICC_Part2", "InpData", ToCard(new byte[] { 0xAA, cardKeyNo }, recData));
        }

        /// <summary>AuthenticateMFPModel, first authentication: part 1, the card's answer, part 2 with it.</summary>
        private SamData AuthenticateMfp(ushort keyBlock)
        {
            AuthenticateMFP_Option option = new AuthenticateMFP_Option { authenticateFirst = true, kdf = AuthenticateMFP_Option.KDF.SL3_KDF };
            SamData part1 = Run("SAM_AuthenticateMfpPart1", "Option", option, "KeyNumber", (byte)0, "KeyVersion", (byte)0, "DivInput", null,
                "RndB", new byte[16]);
            Assert.Equal(1, part1.Status);
            byte[] answer = ToCard(new byte[] { 0x70, (byte)keyBlock, (byte)(keyBlock >> 8) }, (byte[])part1.ArgumentMap["pRndARndB"][0]);
            return Run("SAM_AuthenticateMfpPart2", "RndA", answer);
        }

        /// <summary>DataProcessingMFPModel: the command, or the card's answer, through the SAM.</summary>
        private SamData Combined(string command, bool response, byte[] data)
        {
            CombinedReadWriteMfp_Option option = new CombinedReadWriteMfp_Option
            {
                commandResponse = response ? CombinedReadWriteMfp_Option.CmdResp.MFPResponse : CombinedReadWriteMfp_Option.CmdResp.MFPCommand
            };
            return Run(command, "Option", option, "Data", data);
        }

        private byte[] CombinedThroughTheCard(string command, byte[] cardCommand)
        {
            byte[] frame = (byte[])Simulate.Out(Combined(command, false, cardCommand), "Output");
            return (byte[])Simulate.Out(Combined(command, true, ToCard(frame)), "Output");
        }

        #endregion

        /// <summary>
        /// Authenticate PICC and Change Key PICC on an AES application of a DESFire, for which the
        /// user writes a PICC key entry naming it (zero key in version 1, 0xBB bytes in version 2)
        /// and selects it: the entry passes for the card's zero key 0 and is refused by the card for
        /// key 1 (another key) and by the SAM in a version it lacks; Change Key PICC needs the
        /// authentication, which a card-only Kill Authentication ends while the host session stays,
        /// and then puts the entry's version 2 key on key 1, whose old key the card then refuses; the
        /// file that only key 1 may read and write is written and read back.
        /// </summary>
        [Fact]
        public void DesfireKeysAuthenticateAndChangeThroughTheSam()
        {
            byte[] aid = { 0x5A, 0x3C, 0x01 }, oldKey = Simulate.Bytes(0x10, 16);
            Open("DESFire", true);
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0xCA }, aid, new byte[] { 0x0F, 0x82 }));
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0x5A }, aid));
            KeyEntry picc = Entry(s_zeroKey, KeyEntry.KeyClass.PICC, 0, 0, 0xFF);
            picc.DF_AID = aid;
            Assert.Equal(0, AuthenticateHost(s_zeroKey).Status);
            Assert.Equal(0, ChangeKeyEntry(PiccKeys, picc).Status);
            Assert.Equal(0, Run("SAM_SelectApplication", "DF_AID", aid).Status);

            Assert.Equal(-1, AuthenticatePicc(false, PiccKeys, 0, new byte[16]).Status);
            Assert.Equal(0, AuthenticatePiccNative(0x00, 1).Status);
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0xCD, 0x01, 0x00, 0x10, 0x11, 0x10, 0x00, 0x00 }));
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0xC4, 0x01, 0x10 }, oldKey, new byte[] { 0x00 }));
            Assert.Equal(-1, AuthenticatePiccNative(0x01, 1).Status);

            SamData changeKey = Args("KeyCompMeth", new ChangeKeyPICC_KeyCompMeth(), "Cfg", new ChangeKeyPICC_Cfg { desfireKeyNo = 1 },
                "KeyNoCurrent", PiccKeys, "KeyVCurrent", (byte)1, "KeyNoNew", PiccKeys, "KeyVNew", (byte)2, "DivInp", null);
            Assert.Equal(-1, m_commands["SAM_ChangeKeyPICC"](changeKey).Status);
            Assert.Equal(0, AuthenticatePiccNative(0x00, 1).Status);
            Assert.Equal(0, Run("SAM_KillAuthentication", "Option", new KillAuthentication_Option { killPICCAuthOnly = true }).Status);
            Assert.Equal(-1, m_commands["SAM_ChangeKeyPICC"](changeKey).Status);
            Assert.Equal(0, DumpSessionKey().Status);
            Assert.Equal(0, AuthenticatePiccNative(0x00, 1).Status);
            byte[] encStream = (byte[])Simulate.Out(m_commands["SAM_ChangeKeyPICC"](changeKey), "EncStream");
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0xC4, 0x01 }, encStream));

            Assert.Equal(new byte[] { 0xAE }, ToCard(new byte[] { 0xAA, 0x01, 0x10 }, oldKey));
            Assert.Equal(0, AuthenticatePiccNative(0x01, 2).Status);
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0x3D, 0x01, 0, 0, 0, 4, 0, 0, 0xDE, 0xAD, 0xBE, 0xEF }));
            Assert.Equal(new byte[] { 0x00, 0xDE, 0xAD, 0xBE, 0xEF }, ToCard(new byte[] { 0xBD, 0x01, 0, 0, 0, 4, 0, 0 }));
        }

        /// <summary>
        /// The ISO authentication through the SAM: GET CHALLENGE, part 1 with the card's
        /// challenge, EXTERNAL and INTERNAL AUTHENTICATE from its answer, part 2 with the card's
        /// answer, which must give back the SAM's RPCD2; then the file that only key 0 may write is
        /// written and read back. A version the entry lacks is refused.
        /// </summary>
        [Fact]
        public void DesfireIsoAuthenticationThroughTheSam()
        {
            byte[] aid = { 0x5A, 0x3C, 0x02 };
            Open("DESFire", true);
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0xCA }, aid, new byte[] { 0x0F, 0x81 }));
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0x5A }, aid));
            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0xCD, 0x01, 0x00, 0x00, 0x00, 0x10, 0x00, 0x00 }));
            Func<byte[]> cardsAnswer = () =>
            {
                byte[] rpicc1 = ToCard(new byte[] { 0x00, 0x84, 0x00, 0x00, 0x10 })[..16];
                byte[] recData = (byte[])Simulate.Out(AuthenticatePicc(true, 0, 0, rpicc1), "RecData");
                Assert.Equal(48, recData.Length);
                Assert.Equal(new byte[] { 0x90, 0x00 }, ToCard(new byte[] { 0x00, 0x82, 0x00, 0x00, 0x30 }, recData[..16], rpicc1, recData[32..]));
                byte[] answer = ToCard(new byte[] { 0x00, 0x88, 0x00, 0x00, 0x20 }, recData[16..], new byte[] { 0x00 });
                Assert.Equal(new byte[] { 0x90, 0x00 }, answer[32..]);
                return answer[..32];
            };

            Assert.Equal(-1, AuthenticatePicc(true, 0, 3, new byte[16]).Status);
            byte[] altered = cardsAnswer();
            altered[31] ^= 0xFF;
            Assert.Equal(-1, Run("SAM_IsoAuthenticatePICC_Part2", "InpData", altered).Status);
            Assert.Equal(0, Run("SAM_IsoAuthenticatePICC_Part2", "InpData", cardsAnswer()).Status);

            Assert.Equal(new byte[] { 0x00 }, ToCard(new byte[] { 0x3D, 0x01, 0, 0, 0, 2, 0, 0, 0xCA, 0xFE }));
            Assert.Equal(new byte[] { 0x00, 0xCA, 0xFE }, ToCard(new byte[] { 0xBD, 0x01, 0, 0, 0, 2, 0, 0 }));
        }

        /// <summary>
        /// Authenticate MIFARE and Change Key MIFARE on a Classic sector with the MIFARE key entry
        /// the user writes: entry 0 (no MIFARE entry) is refused by the SAM, and so is a version the
        /// entry lacks; the entry's keys are refused by the card while it keeps its transport keys;
        /// after the trailer Change Key MIFARE gives is written with the transport key, the
        /// transport key is refused and the SAM's token authenticates the sector, whose block is
        /// then written and read back. Once disabled, the entry is refused.
        /// </summary>
        [Fact]
        public void ClassicSectorAuthenticatesThroughTheSamAfterChangeKeyMifare()
        {
            byte[] transportKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, keyA = Simulate.Bytes(0xA0, 6), keyB = Simulate.Bytes(0xB0, 6);
            byte[] data = Simulate.Bytes(0x40, 16);
            byte[] uid = Open("Classic4K", false);
            Assert.Equal(0, AuthenticateHost(s_zeroKey).Status);
            Assert.Equal(0, ChangeKeyEntry(MifareKeys, MifareEntry(keyA, keyB)).Status);
            Func<byte, byte, SamData> part1 = (keyNo, keyVersion) => Run("SAM_AuthenticateMifarePart1", "Option", new AuthenticateMifare_Option(),
                "Uid", uid, "KeyNoM", keyNo, "KeyVM", keyVersion, "KeyType", (byte)0x0A, "BlockNr", (byte)0x24, "RndB", new byte[5],
                "DivBlockNr", (byte)0);

            Assert.Equal(-1, part1(0, 0).Status);
            Assert.Equal(-1, part1(MifareKeys, 0).Status);
            SamData token = part1(MifareKeys, 1);
            Assert.Equal(1, token.Status);
            byte[] frame = ((byte[])token.ArgumentMap["TokenAB"][0])[..8];
            Assert.Equal(-1, RawExchange(frame, uid).Status);

            Activate(false);
            Assert.Equal(new byte[] { 0x0A }, Simulate.Out(RawExchange(new byte[] { 0x60, 0x24 }, transportKey, uid), "outData"));
            byte[] trailer = (byte[])Simulate.Out(Run("SAM_ChangeKeyMIFARE", "Option", new ChangeKeyMifare_Option(), "KeyNoM", MifareKeys,
                "KeyVM_KeyA", (byte)1, "KeyVM_KeyB", (byte)1, "AccessConditions", new byte[] { 0xFF, 0x07, 0x80, 0x69 }, "MifareUID", uid,
                "DivBlockNum", (byte)0), "KeyData");
            Assert.Equal(keyA.Concat(new byte[] { 0xFF, 0x07, 0x80, 0x69 }).Concat(keyB), trailer);
            Assert.Equal(0, RawExchange(new byte[] { 0xA0, 0x27 }).Status);
            Assert.Equal(0, RawExchange(trailer).Status);

            Assert.Equal(-1, RawExchange(new byte[] { 0x60, 0x24 }, transportKey, uid).Status);
            Activate(false);
            byte[] ack = (byte[])Simulate.Out(RawExchange(((byte[])part1(MifareKeys, 1).ArgumentMap["TokenAB"][0])[..8], uid), "outData");
            Assert.Equal(0, Run("SAM_AuthenticateMifarePart2", "TokenAB", ack).Status);
            Assert.Equal(0, RawExchange(new byte[] { 0xA0, 0x25 }).Status);
            Assert.Equal(0, RawExchange(data).Status);
            Assert.Equal(data, Simulate.Out(RawExchange(new byte[] { 0x30, 0x25 }), "outData"));

            Assert.Equal(0, Run("SAM_DisableKeyEntry", "KeyNo", MifareKeys, "OfflineCryptogram", null).Status);
            Assert.Equal(-1, part1(MifareKeys, 1).Status);
        }

        /// <summary>
        /// Authenticate MFP, Change Key MFP and the combined write and read on a Plus EV1 in SL3
        /// whose sector 1 has key A zero and key B another: combined read needs the SAM's
        /// authentication, which the card refuses for key B and takes for key A; Change Key MFP
        /// then puts the entry's key on key B (the old one is refused, the SAM's passes), and a
        /// block of the sector written through the SAM is read back through it.
        /// </summary>
        [Fact]
        public void PlusSL3AuthenticatesChangesKeyAndWritesThroughTheSam()
        {
            byte[] keyB = Simulate.Bytes(0x20, 16), data = Simulate.Bytes(0x60, 16);
            Open("PlusEV1e", true);
            PersonalizeInSL3((0x4002, s_zeroKey.Concat(keyB).ToArray()));

            Assert.Equal(-1, Combined("SAM_CombinedReadMfp", false, new byte[] { 0x33, 0x04, 0x00, 0x01 }).Status);
            Assert.Equal(-1, AuthenticateMfp(0x4003).Status);
            SamData authenticated = AuthenticateMfp(0x4002);
            Assert.Equal(new byte[6], Simulate.Out(authenticated, "PdCap"));

            SamData changeKey = Run("SAM_ChangeKeyMfpCommand", "Cmd", ChangeKeyMfp_Cmd.Part1, "BlockNr", (ushort)0x4003, "KeyNumber", (byte)0,
                "KeyVersion", (byte)0, "DivInput", null);
            Assert.Equal(new byte[] { 0x90 }, ToCard((byte[])Simulate.Out(changeKey, "Output")));
            Assert.Equal(0, Run("SAM_ChangeKeyMfpResponse", "DataIn", new byte[] { 0x90 }).Status);

            // The EV1 answers a write with its TMC and TMV.
            Assert.Equal(12, CombinedThroughTheCard("SAM_CombinedWriteMfp", new byte[] { 0xA3, 0x04, 0x00 }.Concat(data).ToArray()).Length);
            Assert.Equal(data, CombinedThroughTheCard("SAM_CombinedReadMfp", new byte[] { 0x33, 0x04, 0x00, 0x01 }));

            Assert.Equal(new byte[] { 0x06 }, ToCard(new byte[] { 0x70, 0x03, 0x40 }, keyB));
            Assert.Equal(0, AuthenticateMfp(0x4003).Status);
        }

        /// <summary>
        /// DataProcessingVC_MFPModel on a Plus EV1 in SL3 whose WritePerso gave it an IID and zero
        /// virtual card keys: Virtual Card Support finds which of two IIDs is the card's, Select
        /// Virtual Card gives its MAC with the entry (and is refused in a version the entry lacks),
        /// and the proximity check's part 2 takes the card's MAC, the fold part 1 made with the
        /// same key, and refuses another.
        /// </summary>
        [Fact]
        public void PlusVirtualCardIsSelectedAndProximityCheckedThroughTheSam()
        {
            byte[] iid = Simulate.Bytes(0xC0, 16), keyRefs = { 0, 0, 0, 0 };
            Open("PlusEV1f", true);
            byte[] uid = PersonalizeInSL3((0xA000, new byte[32]), (0xA080, new byte[32]), (0xB001, iid));

            byte[] found = (byte[])Simulate.Out(Run("SAM_VirtualCardSupportMfp", "Option", new Buffering_Option(),
                "Data", Simulate.Bytes(0xD0, 16).Concat(keyRefs).Concat(iid).Concat(keyRefs).ToArray(), "PcdCapabilities", null), "SupportedCardInfo");
            Assert.Equal(new byte[] { 0x01 }.Concat(uid), found);

            Func<byte, SamData> select = keyVersion => Run("SAM_SelectVirtualCardMfp", "KeyNo", (byte)0, "KeyVersion", keyVersion,
                "DivInput", null, "RndQ", new byte[12]);
            Assert.Equal(8, ((byte[])Simulate.Out(select(0), "Mac")).Length);
            Assert.Equal(-1, select(3).Status);

            Func<byte[]> part1 = () => (byte[])Simulate.Out(Run("SAM_ProximityCheckMfp_Part1", "KeyNo", (byte)0, "KeyVersion", (byte)0,
                "Ppse", (byte)0, "DivInput", null, "RndRC", Simulate.Bytes(0x01, 16)), "Mac");
            byte[] altered = part1();
            altered[0] ^= 0xFF;
            Assert.Equal(-1, Run("SAM_ProximityCheckMfp_Part2", "Mac", altered).Status);
            Assert.Equal(0, Run("SAM_ProximityCheckMfp_Part2", "Mac", part1()).Status);
        }
    }
}
