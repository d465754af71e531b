/*
 * Declares the SAM command set as one method per command. Every command takes a SamData request
 * and returns a SamData response, so the signatures do not separate which fields each command
 * reads or fills. The prefixes group the commands: DESFire, Mf and Mfp card operations, PKI, RC,
 * SAM_ host-side commands, a ULC authentication, and X_ISO14443 part 3 and part 4 commands.
 * Multi-step operations are separate Part1 and Part2 methods, so the caller and the implementation
 * handle their order and any state passed between them. CanExecuteCommands is the only member that
 * does not exchange SamData.
 */
using System.Runtime.CompilerServices;

namespace ActionService
{
    public interface ISamDao
    {
        /// <summary>
        /// Returns a bool rather than SamData, so a caller can check availability before building a
        /// request.
        /// </summary>
        bool CanExecuteCommands();
        SamData Cmd_DESFireResetReader(SamData sendData);
        SamData Cmd_DESFireSelectLogicalChannel(SamData sendData);
        SamData Cmd_DESFireAuthenticatePICC(SamData sendData);
        SamData Cmd_DESFireChangeKeyPICC(SamData sendData);
        SamData Cmd_DESFireReadX(SamData sendData);
        SamData Cmd_DESFireWriteX(SamData sendData);
        SamData Cmd_MfAuthenticate(SamData sendData);
        SamData Cmd_MfAuthenticateRead(SamData sendData);
        SamData Cmd_MfAuthenticateWrite(SamData sendData);
        SamData Cmd_MfChangeKey(SamData sendData);
        SamData Cmd_MfDecrement(SamData sendData);
        SamData Cmd_MfIncrement(SamData sendData);
        SamData Cmd_MfpAuthenticate(SamData sendData);
        SamData Cmd_MfpChangeKey(SamData sendData);
        SamData Cmd_MfpCombinedRead(SamData sendData);
        SamData Cmd_MfpCombinedWrite(SamData sendData);
        SamData Cmd_MfpProximityCheck(SamData sendData);
        SamData Cmd_MfpSelectVirtualCard(SamData sendData);
        SamData Cmd_MfpVirtualCardSupport(SamData sendData);
        SamData Cmd_MfpWritePerso(SamData sendData);
        SamData Cmd_MfRead(SamData sendData);
        SamData Cmd_MfRestore(SamData sendData);
        SamData Cmd_MfValueWrite(SamData sendData);
        SamData Cmd_MfWrite(SamData sendData);
        /// <summary>
        /// The PKI group covers creating key pairs, importing and exporting keys, hashing, and
        /// generating, sending and verifying signatures.
        /// </summary>
        SamData Cmd_PKI_CreateKeyPair(SamData sendData);
        SamData Cmd_PKI_ExportPrivateKey(SamData sendData);
        SamData Cmd_PKI_ExportPublicKey(SamData sendData);
        SamData Cmd_PKI_GenerateHash(SamData sendData);
        SamData Cmd_PKI_GenerateSignature(SamData sendData);
        SamData Cmd_PKI_ImportKey(SamData sendData);
        SamData Cmd_PKI_SendSignature(SamData sendData);
        SamData Cmd_PKI_UpdateKeyEntries(SamData sendData);
        SamData Cmd_PKI_VerifySignature(SamData sendData);
        SamData Cmd_RC_Init(SamData sendData);
        SamData Cmd_RC_LoadRegisterValueSet(SamData sendData);
        SamData Cmd_RC_ReadRegister(SamData sendData);
        SamData Cmd_RC_RFControl(SamData sendData);
        SamData Cmd_RC_WriteRegister(SamData sendData);
        SamData Cmd_SAM_ActivateOfflineKey(SamData sendData);
        SamData Cmd_SAM_AuthenticateHost(SamData sendData);
        /// <summary>
        /// These Part1 and Part2 pairs, like the Mifare, PICC, IsoAuthenticatePICC and
        /// ProximityCheckMfp pairs, are independent calls; nothing in the signatures ties a Part2
        /// to the Part1 before it.
        /// </summary>
        SamData Cmd_SAM_AuthenticateMfpPart1(SamData sendData);
        SamData Cmd_SAM_AuthenticateMfpPart2(SamData sendData);
        SamData Cmd_SAM_AuthenticateMifarePart1(SamData sendData);
        SamData Cmd_SAM_AuthenticateMifarePart2(SamData sendData);
        SamData Cmd_SAM_AuthenticatePICC_Part1(SamData sendData);
        SamData Cmd_SAM_AuthenticatePICC_Part2(SamData sendData);
        SamData Cmd_SAM_ChangeKeyEntry(SamData sendData);
        SamData Cmd_SAM_ChangeKeyEntryOffline(SamData sendData);
        /// <summary>
        /// The Command and Response halves of this key change are likewise two unrelated calls.
        /// </summary>
        SamData Cmd_SAM_ChangeKeyMfpCommand(SamData sendData);
        SamData Cmd_SAM_ChangeKeyMfpResponse(SamData sendData);
        SamData Cmd_SAM_ChangeKeyMIFARE(SamData sendData);
        SamData Cmd_SAM_ChangeKeyPICC(SamData sendData);
        SamData Cmd_SAM_ChangeKeyUsageCounter(SamData sendData);
        SamData Cmd_SAM_ChangeKeyUsageCounterOffline(SamData sendData);
        SamData Cmd_SAM_CombinedReadMfp(SamData sendData);
        SamData Cmd_SAM_CombinedWriteMfp(SamData sendData);
        SamData Cmd_SAM_DecipherData(SamData sendData);
        /// <summary>
        /// The Offline variants of ChangeKeyEntry, ChangeKeyUsageCounter, DisableKeyEntry,
        /// EncipherData and DecipherData have the same signatures as their online counterparts, so
        /// only the method chosen tells them apart.
        /// </summary>
        SamData Cmd_SAM_DecipherOfflineData(SamData sendData);
        SamData Cmd_SAM_DisableCrypto(SamData sendData);
        SamData Cmd_SAM_DisableKeyEntry(SamData sendData);
        SamData Cmd_SAM_DisableKeyEntryOffline(SamData sendData);
        SamData Cmd_SAM_DumpSecretKey(SamData sendData);
        SamData Cmd_SAM_DumpSessionKey(SamData sendData);
        SamData Cmd_SAM_EncipherData(SamData sendData);
        SamData Cmd_SAM_EncipherOfflineData(SamData sendData);
        SamData Cmd_SAM_ExchangeData(SamData sendData);
        SamData Cmd_SAM_GenerateMAC(SamData sendData);
        SamData Cmd_SAM_GetChallenge(SamData sendData);
        SamData Cmd_SAM_GetKeyEntry(SamData sendData);
        SamData Cmd_SAM_GetKeyUsageCounter(SamData sendData);
        SamData Cmd_SAM_GetVersion(SamData sendData);
        SamData Cmd_SAM_IsoAuthenticatePICC_Part1(SamData sendData);
        SamData Cmd_SAM_IsoAuthenticatePICC_Part2(SamData sendData);
        SamData Cmd_SAM_IsoExternalAuthenticate(SamData sendData);
        SamData Cmd_SAM_IsoInternalAuthenticate(SamData sendData);
        SamData Cmd_SAM_KillAuthentication(SamData sendData);
        SamData Cmd_SAM_LoadInitVector(SamData sendData);
        SamData Cmd_SAM_LockUnlock(SamData sendData);
        SamData Cmd_SAM_ProximityCheckMfp_Part1(SamData sendData);
        SamData Cmd_SAM_ProximityCheckMfp_Part2(SamData sendData);
        SamData Cmd_SAM_SelectApplication(SamData sendData);
        SamData Cmd_SAM_SelectVirtualCardMfp(SamData sendData);
        SamData Cmd_SAM_Sleep(SamData sendData);
        SamData Cmd_SAM_VerifyMAC(SamData sendData);
        SamData Cmd_SAM_VirtualCardSupportMfp(SamData sendData);
        SamData Cmd_ULCAuthenticatePICC(SamData sendData);
        /// <summary>
        /// ISO/IEC 14443 part 3 covers activation and anticollision, and part 4, prefixed
        /// ISO14443_4 below, covers the block transmission protocol.
        /// </summary>
        SamData Cmd_X_ISO14443_3_ActivateIdle(SamData sendData);
        SamData Cmd_X_ISO14443_3_ActivateWakeUp(SamData sendData);
        SamData Cmd_X_ISO14443_3_AnticollisionSelect(SamData sendData);
        SamData Cmd_X_ISO14443_3_HaltA(SamData sendData);
        SamData Cmd_X_ISO14443_3_RequestA_Wakeup(SamData sendData);
        SamData Cmd_X_ISO14443_3_TransparentExchange(SamData sendData);
        SamData Cmd_X_ISO14443_4_Deselect(SamData sendData);
        SamData Cmd_X_ISO14443_4_Exchange(SamData sendData);
        SamData Cmd_X_ISO14443_4_FreeCid(SamData sendData);
        SamData Cmd_X_ISO14443_4_Init(SamData sendData);
        SamData Cmd_X_ISO14443_4_PresenceCheck(SamData sendData);
        SamData Cmd_X_ISO14443_4_RATS_PPS(SamData sendData);
        SamData Cmd_SAM_RawExchange(SamData sendData);
    }
}
