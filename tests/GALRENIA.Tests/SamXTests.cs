using System;
using System.Linq;
using ActionService;
using Xunit;
using static BraviNor.Hal.SamAV2;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The X-mode SAM pages (behind the Lite gate): the SAM opened in X mode through the profile,
    /// the card in the field of the simulated reader whose reader IC the SAM drives, and the SAM
    /// Provider's command table with the maps the pages' models build. The keys are the SAM's:
    /// entry 0 (AES 128, zero, versions 0 to 2), the MIFARE entry 0x60 the Classic test writes
    /// through Change Key Entry, and the 2K3DES entry 0x61 the Ultralight C test writes so.
    /// </summary>
    [Collection("Reader")]
    public class SamXTests : SamTest
    {
        private const byte MifareKeys = 0x60;
        private const byte UltralightCKeys = 0x61;

        #region Helpers

        /// <summary>
        /// The card in the simulated reader's field, then the profile with the SAM reader in X mode.
        /// </summary>
        private void OpenX(string card)
        {
            Open(card);
            m_dialog.Model.XMode = true;
            OpenProfile();
        }

        /// <summary>ISO14443_3Model's Activate Idle with no filters.</summary>
        private void Activate()
        {
            Simulate.Ok(m_commands["X_ISO14443_3_Activate_Card"](Args("Option", new ActivateIdle_Option(), "NumCardsToActivate", (byte)1,
                "Time", 0, "AtqaIn", null, "SakIn", null)));
        }

        /// <summary>ISO14443_4Model's RATS/PPS with CID 0 and no bit rate change.</summary>
        private SamData Rats()
        {
            return Simulate.Ok(m_commands["X_ISO14443_4_RATS_PPS"](Args("Cid", (byte)0, "Dsi", (byte)0, "Dri", (byte)0)));
        }

        /// <summary>ISO14443_4Model's exchange of up to 255 bytes.</summary>
        private SamData Exchange(byte[] data)
        {
            return m_commands["X_ISO14443_4_Exchange"](Args("Option", new Buffering_Option(), "AppDataIn", data));
        }

        private byte[] ExchangeOk(byte[] data)
        {
            return (byte[])Simulate.Out(Exchange(data), "AppDataOut");
        }

        #endregion

        [Fact]
        public void Iso14443_3SelectsTheCardsUidAndAHaltedCardComesBackOnlyWhenWokenByItsUid()
        {
            OpenX("DESFireEV2");
            Assert.Equal(new byte[] { 0x44, 0x03 },
                (byte[])Simulate.Out(m_commands["X_ISO14443_3_RequestA_Wakeup"](Args("ReqaWakeupCode", (byte)0x26)), "Atqa"));
            SamData selected = m_commands["X_ISO14443_3_AnticollisionSelect"](Args("SelData", new byte[] { 0x93, 0x95 }));
            byte[] uid = (byte[])Simulate.Out(selected, "UidOut");
            Assert.Equal(new byte[] { 0x53, 0x0A, 0x97, 0x3F, 0x6C, 0x21, 0x91 }, uid);
            Assert.Equal((byte)0x20, (byte)selected.ArgumentMap["Sak"][0]);
            // RATS as a transparent frame: the card's ATS.
            Assert.Equal(new byte[] { 0x06, 0x75, 0x77, 0x81, 0x02, 0x80 }, (byte[])Simulate.Out(
                m_commands["X_ISO14443_3_TransparentExchange"](Args("TxBuffer", new byte[] { 0xE0, 0x80 }, "TxBitLength", (byte)0)), "RxBuffer"));

            Simulate.Ok(m_commands["X_ISO14443_3_HaltA"](new SamData()));

            Assert.Equal(-1, m_commands["X_ISO14443_3_RequestA_Wakeup"](Args("ReqaWakeupCode", (byte)0x26)).Status);
            Simulate.Ok(m_commands["X_ISO14443_3_ActivateWakeUp"](Args("UidIn", uid)));
        }

        [Fact]
        public void Iso14443_4CarriesAnApduToTheDesfireUntilItIsDeselected()
        {
            OpenX("DESFire");
            Activate();
            Assert.Equal(new byte[] { 0x06, 0x75, 0x77, 0x81, 0x02, 0x80 }, (byte[])Rats().ArgumentMap["Ats"][0]);

            // GetVersion wrapped in ISO 7816-4: the first part of the version, more to come.
            byte[] version = ExchangeOk(new byte[] { 0x90, 0x60, 0x00, 0x00, 0x00 });
            Assert.Equal(new byte[] { 0x91, 0xAF }, version[^2..]);
            Simulate.Ok(m_commands["X_ISO14443_4_PresenceCheck"](new SamData()));

            Simulate.Ok(m_commands["X_ISO14443_4_Deselect"](Args("FreeCid", new Deselect_FreeCid())));

            Assert.Equal(-1, m_commands["X_ISO14443_4_PresenceCheck"](new SamData()).Status);
            Assert.Equal(-1, Exchange(new byte[] { 0x90, 0x60, 0x00, 0x00, 0x00 }).Status);
        }

        [Fact]
        public void ReaderIcRegistersWrittenThroughTheSamReadBackAndAnAddressOutsideTheIcChangesNone()
        {
            OpenX("Classic1K");
            Simulate.Ok(m_commands["RC_WriteRegister"](Args("Data", new byte[] { 0x12, 0x5A, 0x13, 0xA5 })));
            Simulate.Ok(m_commands["RC_LoadRegisterValueSet"](Args("StoreReg", (byte)0x00, "Value", new byte[] { 0x14, 0x3C })));

            Assert.Equal(new byte[] { 0xA5, 0x5A, 0x3C },
                (byte[])Simulate.Out(m_commands["RC_ReadRegister"](Args("Address", new byte[] { 0x13, 0x12, 0x14 })), "Value"));

            Assert.Equal(-1, m_commands["RC_WriteRegister"](Args("Data", new byte[] { 0x12, 0x00, 0x40, 0x01 })).Status);
            Assert.Equal(-1, m_commands["RC_ReadRegister"](Args("Address", new byte[] { 0x40 })).Status);
            Assert.Equal(new byte[] { 0x5A },
                (byte[])Simulate.Out(m_commands["RC_ReadRegister"](Args("Address", new byte[] { 0x12 })), "Value"));
        }

        [Fact]
        public void DesfireAuthenticationWithTheSamsKeyOpensTheFileThatWriteXAndReadXThenUse()
        {
            OpenX("DESFire");
            Func<byte, SamData> authenticate = samKeyVersion => m_commands["DESFireAuthenticatePICC"](Args(
                "AuthMode", new AuthenticatePICC_AuthMode(), "ISOMode", AuthenticatePICC_ISOMode.PICC_MF3_MODE_NATIVE,
                "DESFireKeyNo", (byte)0x00, "SamKeyRefNum", (byte)0x00, "SamKeyRefVer", samKeyVersion, "DivInp", null));
            byte[] data = Simulate.Bytes(0x40, 16);
            Activate();
            Rats();

            // The PICC master key is a DES key: the card refuses the SAM's AES key.
            Assert.Equal(-1, authenticate(0x00).Status);
            // An application with one AES key (zero as made), and in it a file for key 0 alone.
            Assert.Equal(new byte[] { 0x00 }, ExchangeOk(new byte[] { 0xCA, 0x58, 0x53, 0x01, 0x0F, 0x81 }));
            Assert.Equal(new byte[] { 0x00 }, ExchangeOk(new byte[] { 0x5A, 0x58, 0x53, 0x01 }));
            Assert.Equal(-1, authenticate(0x05).Status);
            Simulate.Ok(authenticate(0x00));
            Assert.Equal(new byte[] { 0x00 }, ExchangeOk(new byte[] { 0xCD, 0x01, 0x00, 0x00, 0x00, 0x20, 0x00, 0x00 }));

            Simulate.Ok(m_commands["DESFireWriteX"](Args("Option", new Buffering_Option(), "Crypto", new DESFireReadWriteX_Crypto(),
                "Data", new byte[] { 0x3D, 0x01, 0x04, 0x00, 0x00, 0x10, 0x00, 0x00 }.Concat(data).ToArray())));
            SamData read = m_commands["DESFireReadX"](Args("Option", new Buffering_Option(), "Crypto", new DESFireReadWriteX_Crypto(),
                "Data", new byte[] { 0xBD, 0x01, 0x00, 0x00, 0x00, 0x14, 0x00, 0x00 }));

            Assert.Equal(new byte[4].Concat(data).ToArray(), (byte[])Simulate.Out(read, "ReceiveBuffer"));

            // Change Key: the card's key 0 takes the SAM's key of version 1, and that version.
            DESFireChangeKeyPICC_Cfg cfg = new DESFireChangeKeyPICC_Cfg();
            cfg.desfireKeyNo = 0x00;
            Simulate.Ok(m_commands["DESFireChangeKeyPICC"](Args("KeyCompMeth", new ChangeKeyPICC_KeyCompMeth(), "Cfg", cfg, "KeyNoCurrent", (byte)0x00,
                "KeyVCurrent", (byte)0x00, "KeyNoNew", (byte)0x00, "KeyVNew", (byte)0x01, "DivInp", null)));
            Assert.Equal(new byte[] { 0x00, 0x01 }, ExchangeOk(new byte[] { 0x64, 0x00 }));
        }

        [Fact]
        public void AnEncryptedWriteXLongerThanOneChunkLandsAtTheTypedOffset()
        {
            OpenX("DESFire");
            byte[] data = Simulate.Bytes(0x40, 40);
            DESFireReadWriteX_Crypto crypto = new DESFireReadWriteX_Crypto();
            crypto.writeMode = DESFireReadWriteX_Crypto.WriteMode.DESFIRE_READWRITEX_WRITE_ENC;
            Activate();
            Rats();
            Assert.Equal(new byte[] { 0x00 }, ExchangeOk(new byte[] { 0xCA, 0x58, 0x53, 0x02, 0x0F, 0x81 }));
            Assert.Equal(new byte[] { 0x00 }, ExchangeOk(new byte[] { 0x5A, 0x58, 0x53, 0x02 }));
            Simulate.Ok(m_commands["DESFireAuthenticatePICC"](Args("AuthMode", new AuthenticatePICC_AuthMode(), "ISOMode", AuthenticatePICC_ISOMode.PICC_MF3_MODE_NATIVE,
                "DESFireKeyNo", (byte)0x00, "SamKeyRefNum", (byte)0x00, "SamKeyRefVer", (byte)0x00, "DivInp", null)));
            Assert.Equal(new byte[] { 0x00 }, ExchangeOk(new byte[] { 0xCD, 0x01, 0x00, 0x00, 0x00, 0x40, 0x00, 0x00 }));

            // WriteData of 40 bytes at 0x10 as DESFireModel sends it encrypted: 32 bytes at 0x10, the tail at 0x30.
            foreach (int chunk in new[] { 0, 32 })
                Simulate.Ok(m_commands["DESFireWriteX"](Args("Option", new Buffering_Option(), "Crypto", crypto, "Data",
                    new byte[] { 0x3D, 0x01, (byte)(0x10 + chunk), 0x00, 0x00, (byte)Math.Min(32, 40 - chunk), 0x00, 0x00 }.Concat(data.Skip(chunk).Take(32)).ToArray())));

            Assert.Equal(new byte[16].Concat(data).ToArray(), (byte[])Simulate.Out(m_commands["DESFireReadX"](Args("Option", new Buffering_Option(),
                "Crypto", new DESFireReadWriteX_Crypto(), "Data", new byte[] { 0xBD, 0x01, 0x00, 0x00, 0x00, 0x38, 0x00, 0x00 })), "ReceiveBuffer"));
        }

        [Fact]
        public void ClassicAuthenticationWithTheSamsMifareKeyLetsBlocksBeWrittenIncrementedAndReadBack()
        {
            OpenX("Classic4K");
            byte[] uid = { 0x3B, 0x6D, 0x8F, 0xA2 }, transportKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            Func<byte, SamData> authenticate = keyNo => m_commands["MFAuthenticate"](Args("Option", new MfAuthenticate_Option(),
                "Uid", uid, "KeyNoM", keyNo, "KeyVM", (byte)0x01, "KeyType", (byte)0x0A, "AuthBlockNo", (byte)0x04, "DivBlockNo", (byte)0x00));
            byte[] data = Simulate.Bytes(0x60, 16), data89 = Simulate.Bytes(0x80, 32);
            MfAuthenticateReadWrite_CmdSetting settings = new MfAuthenticateReadWrite_CmdSetting();
            settings.keyInformationProvided = true;
            Func<string, byte, byte[], SamData> authenticated = (command, keyVersion, blocks) => m_commands[command](Args("Option",
                new Buffering_Option(), "Uid", uid, "CmdSettings", settings, "KeyNoM", MifareKeys, "KeyVM", keyVersion, "KeyType", (byte)0x0A,
                "AuthBlockNo", blocks[0], "DivBlockNo", (byte)0x00, "Blocks", blocks));
            Simulate.Ok(AuthenticateHost(new byte[16]));
            Simulate.Ok(ChangeKeyEntry(MifareKeys, MifareEntry(transportKey, transportKey)));
            Activate();

            // Authenticate-write and -read in one command on the freshly activated card; the entry's
            // version 2 holds another key A, which the card refuses.
            Simulate.Ok(authenticated("MFAuthenticateWrite", 0x01,
                new byte[] { 0x08 }.Concat(data89[..16]).Concat(new byte[] { 0x09 }).Concat(data89[16..]).ToArray()));
            Assert.Equal(data89, (byte[])Simulate.Out(authenticated("MFAuthenticateRead", 0x01, new byte[] { 0x08, 0x09 }), "Data"));
            Assert.Equal(-1, authenticated("MFAuthenticateWrite", 0x02, new byte[] { 0x08 }.Concat(data).ToArray()).Status);
            Activate();
            Assert.Equal(-1, authenticated("MFAuthenticateRead", 0x02, new byte[] { 0x08, 0x09 }).Status);
            Activate();

            // Entry 0 holds an AES key, no MIFARE key.
            Assert.Equal(-1, authenticate(0x00).Status);
            Simulate.Ok(authenticate(MifareKeys));
            Simulate.Ok(m_commands["MFWrite"](Args("Option", new MfWrite_Option(), "Blocks", new byte[] { 0x05 }.Concat(data).ToArray())));
            // Value block 6 holds 100, then 5 more.
            Simulate.Ok(m_commands["MFValueWrite"](Args("Blocks", new byte[] { 0x06, 100, 0, 0, 0, 0x06, 0xF9, 0x06, 0xF9 })));
            Simulate.Ok(m_commands["MFIncrement"](Args("Blocks", new byte[] { 0x06, 0x06, 5, 0, 0, 0 })));

            SamData read = authenticated("MFAuthenticateRead", 0x01, new byte[] { 0x05, 0x06 });

            Assert.Equal(data.Concat(new byte[] { 105, 0, 0, 0, 0x96, 0xFF, 0xFF, 0xFF, 105, 0, 0, 0, 0x06, 0xF9, 0x06, 0xF9 }).ToArray(),
                (byte[])Simulate.Out(read, "Data"));
        }

        [Fact]
        public void PlusWrittenInSL0ThroughTheSamAuthenticatesWithItsKeyWritesReadsBackAndSelectsItsVirtualCard()
        {
            OpenX("PlusEV1d");
            byte[] iid = Simulate.Bytes(0xC0, 16);
            byte[] data = Simulate.Bytes(0x20, 16);
            Func<ushort, byte, SamData> authenticate = (block, keyVersion) =>
            {
                AuthenticateMFP_Option option = new AuthenticateMFP_Option();
                option.authenticateFirst = true;
                return m_commands["MFPAuthenticate"](Args("Option", option, "KeyNo", (byte)0x00, "KeyVersion", keyVersion,
                    "BlockNr", block, "PcdCapsIn", null, "DivInput", null));
            };
            Func<byte[], SamData> selectVc = vciid => m_commands["MFPSelectVirtualCard"](Args("KeyNo", (byte)0x00,
                "KeyVersion", (byte)0x00, "Vciid", vciid, "DivInput", null));
            Activate();
            Rats();

            // Sector 0's key A, the VC select and proximity check keys (zero, as the SAM's entry 0),
            // the IID; the ISO14443-4 page's exchange then commits the card to SL3.
            byte[] perso = new byte[] { 0x00, 0x40 }.Concat(new byte[16]).Concat(new byte[] { 0x00, 0xA0 }).Concat(new byte[16])
                .Concat(new byte[] { 0x01, 0xA0 }).Concat(new byte[16]).Concat(new byte[] { 0x01, 0xB0 }).Concat(iid).ToArray();
            Assert.Equal((byte)0x90, (byte)Simulate.Out(m_commands["MFPWritePerso"](Args("Data", perso)), "PiccReturnCode"));
            Assert.Equal(new byte[] { 0x90 }, ExchangeOk(new byte[] { 0xAA, 0x03 }));

            // The SAM has no key version 5; the card no key at sector 0's key B until Change Key puts it there.
            Assert.Equal(-1, authenticate(0x4000, 0x05).Status);
            Assert.Equal(-1, authenticate(0x4001, 0x00).Status);
            Simulate.Ok(authenticate(0x4000, 0x00));
            Simulate.Ok(m_commands["MFPCombinedWrite"](Args("Option", new Buffering_Option(),
                "Data", new byte[] { 0xA1, 0x01, 0x00 }.Concat(data).ToArray())));
            SamData read = m_commands["MFPCombinedRead"](Args("Option", new Buffering_Option(), "PlainCommand", new byte[] { 0x31, 0x01, 0x00, 0x01 }));
            Assert.Equal(data, (byte[])Simulate.Out(read, "Data"));
            Simulate.Ok(m_commands["MFPChangeKey"](Args("Cmd", (byte)0xA0, "BlockNr", (ushort)0x4001, "KeyNo", (byte)0x00, "KeyVersion", (byte)0x00,
                "DivInput", null)));
            Simulate.Ok(authenticate(0x4001, 0x00));

            // The virtual card page: the card takes its IID and the SAM's keys.
            SamData support = m_commands["MFPVirtualCardSupport"](Args("Option", new Buffering_Option(),
                "Data", new byte[16].Concat(iid).ToArray(), "PcdCapabilities", null));
            Assert.Equal(new byte[] { 0x01, 0x53, 0x2A, 0x6F, 0xD3, 0x48, 0xB7, 0x9C }, (byte[])Simulate.Out(support, "SupportedCardInfo"));
            Assert.Equal(-1, selectVc(new byte[16]).Status);
            Simulate.Ok(selectVc(iid));
            Simulate.Ok(m_commands["MFPProximityCheck"](Args("Option", new MfpProximityCheck_Option(), "KeyNo", (byte)0x00, "KeyV", (byte)0x00,
                "BlCnt", (byte)0x00, "DivInput", null)));
        }

        [Fact]
        public void XUltralightAuthenticatesTheUltralightCWithTheEntrysVersionHoldingItsKeyAndNoOther()
        {
            OpenX("UltralightC");
            Func<byte, SamData> authenticate = keyVersion => Run("ULCAuthenticatePICC", "KeyNo", UltralightCKeys, "KeyV", keyVersion,
                "DivInp", null);
            KeyEntry entry = Entry(new byte[16], KeyEntry.KeyClass.Host, 0, 0, 0xFF);
            entry.SET = new KeyEntry.KeySet { keyType = KeyEntry.KeyType.ISO_10116 };
            Simulate.Ok(AuthenticateHost(new byte[16]));
            Simulate.Ok(ChangeKeyEntry(UltralightCKeys, entry));
            Activate();

            // Version 1 holds the card's key (zero as made), version 2 Entry's 0xBB bytes; there is no version 5.
            Assert.Equal(-1, authenticate(0x05).Status);
            Simulate.Ok(authenticate(0x01));
            Assert.Equal(-1, authenticate(0x02).Status);
        }
    }
}
