/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The SAM's card commands in non-X mode: the SAM takes a key from its key entry (entry number and
 * version, as sam.c's sam_key() finds it: a disabled entry is refused) for a DESFire, MIFARE
 * Classic or MIFARE Plus card in the contactless reader's field, and the host carries the SAM's
 * answer to the card and the card's answer back to the SAM. There is no cryptography: where a
 * real SAM gives a cryptogram, this one gives the plain frame the card families (mfdf.c, mfc.c,
 * mfp.c) and the software layers already use, the key in it; where it checks the card's
 * cryptogram, it checks the card's answer.
 * - DESFire: Authenticate PICC part 1 gives [key length, key], the rest of the card's native
 *   authentication after the command and the card's key number; part 2 takes the card's answer
 *   (status 0x00: authenticated). ISO Authenticate PICC part 1 takes the card's GET CHALLENGE
 *   (RPICC1, 8 or 16 bytes) and gives RPCD1 || RPCD2 || key: EXTERNAL AUTHENTICATE carries
 *   RPCD1 || RPICC1 || key, INTERNAL AUTHENTICATE RPCD2 || key; part 2 takes the card's answer
 *   RPICC2 || RPCD2 and checks RPCD2. Change Key PICC, after either authentication, gives
 *   [key length, new key, new key version], the rest of the card's Change Key after the command
 *   and the key number. Keys are chosen by entry number only: the DESFire application of Select
 *   Application (sam_host.c) and the entry's DF AID and DF key number are not read here.
 * - MIFARE Classic: the keys come from a MIFARE key entry (key A, then key B, in each version;
 *   sam.c's sam_mifare_key(), as in X mode); an entry of another type is refused. Authenticate
 *   MIFARE part 1 gives the token [0x60 or 0x61, block, key (6), 0], whose first 8 bytes and the
 *   card's UID make the card's authentication frame (part 1 answers chaining, as the page
 *   expects); part 2 takes the card's answer (its ACK). Change Key MIFARE gives the sector
 *   trailer: key A, the access conditions (4 bytes), key B; or the key alone when it is
 *   retrieved. The raw exchange of the Change Key MIFARE page (palMifare ExchangeRaw) carries the
 *   frames to the card.
 * - MIFARE Plus: Authenticate MFP part 1 gives the AES key (of an AES-128 entry, as the virtual
 *   card's keys below), the rest of the card's authentication after the command and the key block
 *   (part 1 answers chaining); part 2 takes the card's answer (0x90). Then Change Key MFP gives
 *   the card's write of the key block [A3, block, key] and checks the card's answer, and the
 *   combined read and write give the card's command back and take the data out of its answer.
 * - The virtual card of a Plus in SL3: it has no frames of its own in the stand-in (vca.c answers
 *   from the card's WritePerso blocks), so the SAM reads the card in the field the same way:
 *   Virtual Card Support finds which IID is the card's, with its polling keys in the entries
 *   named; Select Virtual Card and the proximity check need the entry to hold the card's select
 *   and proximity check keys. Their MACs are plain folds of the data with the key; the card's MAC
 *   of the proximity check is the same fold with its key, which part 2 compares.
 * Diversification derives keys: without cryptography it is refused, as in sam.c.
 */
#include <string.h>

#include "mfdf.h"
#include "mfp.h"
#include "sam.h"

/* What a channel's part 1 waits for (bCardPart1) and which card authentication holds
 * (bCardSession). */
#define PART1_PICC              1
#define PART1_PICC_ISO          2
#define PART1_MIFARE            3
#define PART1_MFP               4
#define PART1_MFP_CHANGE_KEY    5
#define PART1_PROXIMITY_CHECK   6
#define SESSION_PICC            1
#define SESSION_MFP             2

/* Hal.SamAV2.Error */
#define SAM_STATUS(err)         SIM_STATUS(COMP_HAL, (err))

/* Option bits the pages set. */
#define PICC_DIVERSIFY          0x01    /* AuthenticatePICC_AuthMode */
#define PICC_BY_DESFIRE_KEY_NO  0x02
#define CHANGE_PICC_DIVERSIFY   0x06    /* ChangeKeyPICC_KeyCompMeth: new key, current key */
#define MIFARE_DIVERSIFY        0x01    /* AuthenticateMifare_Option */
#define CHANGE_MIFARE_RETRIEVE  0x01    /* ChangeKeyMifare_Option */
#define CHANGE_MIFARE_DIVERSIFY 0x06
#define CHANGE_MIFARE_ENCRYPTED 0x08
#define COMBINED_RESPONSE       0x04    /* CombinedReadWriteMfp_Option: command 0, response 4 */
#define COMBINED_CMD_RESP_MASK  0x0C
#define MFP_CHANGE_KEY          0xA0    /* ChangeKeyMfp_Cmd: A0, or A1 with the response MAC */
#define MFP_CHANGE_KEY_MAC      0xA1

#define KEY_AES_LEN             16
#define ISO_DATA_MAX            48      /* the answer of ISO Authenticate PICC part 1 */
#define MAC_LEN                 8
#define TOKEN_LEN               9
#define CAP_LEN                 6
#define VC_IID_LEN              16
#define VC_ENTRY_LEN            (VC_IID_LEN + 4)    /* IID, ENC key no and version, MAC key no and version */
#define VC_RNDQ_LEN             12
#define VC_RNDRC_LEN            16

static uint32_t s_dwSeed = 0x53414D31u;

/* ------------------------------------------------------------------------------------------ */
/* Helpers                                                                                    */
/* ------------------------------------------------------------------------------------------ */

/* The channel of the HAL, or NULL (with the status in *pwStatus) as sam_hal() says. */
static sam_channel_t *card_channel(void *pDataParams, uint16_t *pwStatus)
{
    sam_hal_t *pHal = sam_hal(pDataParams, pwStatus);

    return (pHal != NULL) ? &sam_get()->aChannel[pHal->bLogicalChannel] : NULL;
}

/* The stand-in's MAC: the data folded into 8 bytes, then mixed with the 16-byte key. */
static void card_mac(const uint8_t *pKey, const uint8_t *pData, uint16_t wLen, uint8_t *pMac)
{
    uint16_t i;

    memset(pMac, 0, MAC_LEN);
    for (i = 0; i < wLen; i++)
    {
        pMac[i % MAC_LEN] = (uint8_t)((pMac[i % MAC_LEN] << 1 | pMac[i % MAC_LEN] >> 7) ^ pData[i]);
    }
    for (i = 0; i < MAC_LEN; i++)
    {
        pMac[i] ^= (uint8_t)(pKey[i] ^ pKey[i + MAC_LEN]);
    }
}

/* A block of the virtual card of the Plus in the field, active in ISO14443-4, as vca.c reads
 * it; NULL when there is none. */
static const uint8_t *card_vc_block(uint16_t wAddr)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);

    if (pCard == NULL || pCard->eState != CARD_ACTIVE || !pCard->bLayer4 || pCard->pMfp == NULL)
    {
        return NULL;
    }
    return sim_mfp_vc_block(pCard, wAddr);
}

/* The key entry's version holds the card's virtual card key of that block. */
static uint16_t card_vc_key(uint8_t bKeyNo, uint8_t bKeyV, uint16_t wAddr, const uint8_t **ppKey)
{
    const uint8_t *pCardKey = card_vc_block(wAddr);
    uint16_t wStatus = sam_aes_key(bKeyNo, bKeyV, ppKey);

    if (wStatus == ERR_SUCCESS && (pCardKey == NULL || memcmp(*ppKey, pCardKey, KEY_AES_LEN) != 0))
    {
        return SAM_STATUS(ERR_AUTH_ERROR);
    }
    return wStatus;
}

/* Part 2 of a card authentication: the part 1 it follows is spent either way. */
static uint16_t card_part2(sam_channel_t *pChannel, uint8_t bPart1, int bCardOk, uint8_t bSession)
{
    uint8_t bWaiting = pChannel->bCardPart1;

    pChannel->bCardPart1 = 0;
    if (bWaiting != bPart1)
    {
        return SAM_STATUS(SAM_ERR_COND_USE);
    }
    if (!bCardOk)
    {
        return SAM_STATUS(ERR_AUTH_ERROR);
    }
    if (bSession != 0)
    {
        pChannel->bCardSession = bSession;
    }
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* DESFire                                                                                    */
/* ------------------------------------------------------------------------------------------ */

/* A card authentication ends the one before it; diversification and selection by DESFire key
 * number are refused. */
static uint16_t picc_part1(sam_channel_t *pChannel, uint8_t bAuthMode, uint8_t bKeyNo, uint8_t bKeyV, uint8_t bDivLength,
    const uint8_t **ppKey, uint8_t *pbLen)
{
    pChannel->bCardPart1 = 0;
    pChannel->bCardSession = 0;
    if (((bAuthMode & PICC_DIVERSIFY) && bDivLength != 0) || (bAuthMode & PICC_BY_DESFIRE_KEY_NO))
    {
        return SAM_STATUS(ERR_UNSUPPORTED_PARAMETER);
    }
    return sam_key(bKeyNo, bKeyV, ppKey, pbLen);
}

/* The card's challenge is not used: the stand-in's DESFire takes its key in one frame. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_AuthenticatePICC_Part1, (void *pDataParams, uint8_t bAuthMode, uint8_t bKeyNo, uint8_t bKeyV,
    const uint8_t *pEncRndB, uint8_t bEncRndBLength, const uint8_t *pDivInput, uint8_t bDivInpLength, uint8_t *pEncRndAB,
    uint8_t *pEncRndABLength), (pDataParams, bAuthMode, bKeyNo, bKeyV, pEncRndB, bEncRndBLength, pDivInput, bDivInpLength,
    pEncRndAB, pEncRndABLength))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    const uint8_t *pKey;
    uint8_t bLen;

    (void)pEncRndB; (void)bEncRndBLength; (void)pDivInput;
    *pEncRndABLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    wStatus = picc_part1(pChannel, bAuthMode, bKeyNo, bKeyV, bDivInpLength, &pKey, &bLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    pEncRndAB[0] = bLen;
    memcpy(&pEncRndAB[1], pKey, bLen);
    *pEncRndABLength = (uint8_t)(1 + bLen);
    pChannel->bCardPart1 = PART1_PICC;
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_AuthenticatePICC_Part2, (void *pDataParams, const uint8_t *pEncRndA, uint8_t bEncRndALength),
    (pDataParams, pEncRndA, bEncRndALength))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);

    if (pChannel == NULL)
    {
        return wStatus;
    }
    return card_part2(pChannel, PART1_PICC, pEncRndA != NULL && bEncRndALength > 0 && pEncRndA[0] == DF_OK, SESSION_PICC);
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_IsoAuthenticatePICC_Part1, (void *pDataParams, uint8_t bAuthMode, uint8_t bKeyNo, uint8_t bKeyV,
    const uint8_t *pRndCard, uint8_t bRndCardLength, const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t *pEncData,
    uint8_t *pEncDataLength), (pDataParams, bAuthMode, bKeyNo, bKeyV, pRndCard, bRndCardLength, pDivInput, bDivInputLength,
    pEncData, pEncDataLength))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    const uint8_t *pKey;
    uint8_t bLen;

    (void)pRndCard; (void)pDivInput;
    *pEncDataLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    wStatus = picc_part1(pChannel, bAuthMode, bKeyNo, bKeyV, bDivInputLength, &pKey, &bLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if ((bRndCardLength != 8 && bRndCardLength != 16) || 2 * bRndCardLength + bLen > ISO_DATA_MAX)
    {
        return SAM_STATUS(SAM_ERR_WRONG_LENGTH);
    }
    sim_random(&s_dwSeed, pEncData, (uint8_t)(2 * bRndCardLength));
    memcpy(&pEncData[2 * bRndCardLength], pKey, bLen);
    *pEncDataLength = (uint8_t)(2 * bRndCardLength + bLen);
    memcpy(pChannel->aCardData, &pEncData[bRndCardLength], bRndCardLength);
    pChannel->bCardDataLen = bRndCardLength;
    pChannel->bCardPart1 = PART1_PICC_ISO;
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_IsoAuthenticatePICC_Part2, (void *pDataParams, const uint8_t *pRnd, uint8_t bRndLength),
    (pDataParams, pRnd, bRndLength))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    uint8_t bLen;

    if (pChannel == NULL)
    {
        return wStatus;
    }
    bLen = pChannel->bCardDataLen;
    return card_part2(pChannel, PART1_PICC_ISO,
        pRnd != NULL && bRndLength == 2 * bLen && memcmp(&pRnd[bLen], pChannel->aCardData, bLen) == 0, SESSION_PICC);
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ChangeKeyPICC, (void *pDataParams, uint8_t bKeyCompMeth, uint8_t bCfg, uint8_t bKeyNoCurrent,
    uint8_t bKeyVCurrent, uint8_t bKeyNoNew, uint8_t bKeyVNew, const uint8_t *pDivInput, uint8_t bDivInputLength,
    uint8_t *pEncStream, uint8_t *pEncStreamLength), (pDataParams, bKeyCompMeth, bCfg, bKeyNoCurrent, bKeyVCurrent, bKeyNoNew,
    bKeyVNew, pDivInput, bDivInputLength, pEncStream, pEncStreamLength))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    const uint8_t *pKey;
    uint8_t bLen;

    (void)bCfg; (void)bKeyNoCurrent; (void)bKeyVCurrent; (void)pDivInput; (void)bDivInputLength;
    *pEncStreamLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    if (bKeyCompMeth & CHANGE_PICC_DIVERSIFY)
    {
        return SAM_STATUS(ERR_UNSUPPORTED_PARAMETER);
    }
    if (pChannel->bCardSession != SESSION_PICC)
    {
        return SAM_STATUS(SAM_ERR_COND_USE);
    }
    wStatus = sam_key(bKeyNoNew, bKeyVNew, &pKey, &bLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    pEncStream[0] = bLen;
    memcpy(&pEncStream[1], pKey, bLen);
    pEncStream[1 + bLen] = bKeyVNew;
    *pEncStreamLength = (uint8_t)(2 + bLen);
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* MIFARE Classic                                                                             */
/* ------------------------------------------------------------------------------------------ */

/* The card's nonce is not used: the stand-in's Classic takes its key in one frame. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_AuthenticateMifare_Part1, (void *pDataParams, uint8_t bOption, const uint8_t *pUid,
    uint8_t bKeyNoM, uint8_t bKeyVM, uint8_t bKeyType, uint8_t bBlockNo, const uint8_t *pRndB, uint8_t bDivBlockNo,
    uint8_t *pTokenAB), (pDataParams, bOption, pUid, bKeyNoM, bKeyVM, bKeyType, bBlockNo, pRndB, bDivBlockNo, pTokenAB))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    const uint8_t *pKey;

    (void)pUid; (void)pRndB; (void)bDivBlockNo;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    pChannel->bCardPart1 = 0;
    pChannel->bCardSession = 0;
    if (bOption & MIFARE_DIVERSIFY)
    {
        return SAM_STATUS(ERR_UNSUPPORTED_PARAMETER);
    }
    if (bKeyType != MFC_KEYA && bKeyType != MFC_KEYB)
    {
        return SAM_STATUS(ERR_INVALID_PARAMETER);
    }
    wStatus = sam_mifare_key(bKeyNoM, bKeyVM, bKeyType, &pKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    pTokenAB[0] = (uint8_t)((bKeyType == MFC_KEYA) ? MFC_CMD_AUTH_A : MFC_CMD_AUTH_B);
    pTokenAB[1] = bBlockNo;
    memcpy(&pTokenAB[2], pKey, MFC_KEY_LEN);
    pTokenAB[TOKEN_LEN - 1] = 0x00;
    pChannel->bCardPart1 = PART1_MIFARE;
    return SAM_STATUS(ERR_SUCCESS_CHAINING);
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_AuthenticateMifare_Part2, (void *pDataParams, const uint8_t *pTokenAB), (pDataParams, pTokenAB))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);

    if (pChannel == NULL)
    {
        return wStatus;
    }
    return card_part2(pChannel, PART1_MIFARE, pTokenAB != NULL && pTokenAB[0] == MFC_ACK, 0);
}

/* bKeyVM_KeyVMA is key A's version; bKeyAorB_KeyVMB key B's version, or when the key is
 * retrieved which of the two (0x0A, 0x0B). A retrieved key can't be encrypted here. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ChangeKeyMifare, (void *pDataParams, uint8_t bOption, uint8_t bKeyNoM, uint8_t bKeyVM_KeyVMA,
    uint8_t bKeyAorB_KeyVMB, const uint8_t *pAccessConditions, const uint8_t *pUid, uint8_t bDivBlockNo, uint8_t *pKeyData,
    uint8_t *pKeyDataLength), (pDataParams, bOption, bKeyNoM, bKeyVM_KeyVMA, bKeyAorB_KeyVMB, pAccessConditions, pUid,
    bDivBlockNo, pKeyData, pKeyDataLength))
{
    uint16_t wStatus;
    const uint8_t *pKeyA, *pKeyB;

    (void)pUid; (void)bDivBlockNo;
    *pKeyDataLength = 0;
    if (card_channel(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (bOption & (CHANGE_MIFARE_DIVERSIFY | CHANGE_MIFARE_ENCRYPTED))
    {
        return SAM_STATUS(ERR_UNSUPPORTED_PARAMETER);
    }
    if (bOption & CHANGE_MIFARE_RETRIEVE)
    {
        if (bKeyAorB_KeyVMB != MFC_KEYA && bKeyAorB_KeyVMB != MFC_KEYB)
        {
            return SAM_STATUS(ERR_INVALID_PARAMETER);
        }
        wStatus = sam_mifare_key(bKeyNoM, bKeyVM_KeyVMA, bKeyAorB_KeyVMB, &pKeyA);
        if (wStatus == ERR_SUCCESS)
        {
            memcpy(pKeyData, pKeyA, MFC_KEY_LEN);
            *pKeyDataLength = MFC_KEY_LEN;
        }
        return wStatus;
    }
    if (pAccessConditions == NULL)
    {
        return SAM_STATUS(ERR_INVALID_PARAMETER);
    }
    wStatus = sam_mifare_key(bKeyNoM, bKeyVM_KeyVMA, MFC_KEYA, &pKeyA);
    if (wStatus == ERR_SUCCESS)
    {
        wStatus = sam_mifare_key(bKeyNoM, bKeyAorB_KeyVMB, MFC_KEYB, &pKeyB);
    }
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    memcpy(pKeyData, pKeyA, MFC_KEY_LEN);
    memcpy(&pKeyData[MFC_KEY_LEN], pAccessConditions, 4);
    memcpy(&pKeyData[MFC_KEY_LEN + 4], pKeyB, MFC_KEY_LEN);
    *pKeyDataLength = 2 * MFC_KEY_LEN + 4;
    return ERR_SUCCESS;
}

/* A raw ISO14443-3 frame to the card in the field (CRC removed, whole bytes), as the Classic
 * family takes it; wOption (which of the frame the SAM would encipher) changes nothing here. */
SIM_LOGGED_EXCHANGE(phpalMifare_ExchangeRaw, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer, uint16_t wTxLength,
    uint8_t bTxLastBits, uint8_t **ppRxBuffer, uint16_t *pRxLength, uint8_t *pRxLastBits),
    (pDataParams, wOption, pTxBuffer, wTxLength, bTxLastBits, ppRxBuffer, pRxLength, pRxLastBits))
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    (void)bTxLastBits;
    *ppRxBuffer = g_sim.aRx;
    *pRxLength = 0;
    *pRxLastBits = 0;
    if (pObj == NULL || (pObj->wComp >> 8) != COMP_PAL_MIFARE)
    {
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_INVALID_DATA_PARAMS);
    }
    if (pTxBuffer == NULL || wTxLength == 0)
    {
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_INVALID_PARAMETER);
    }
    return sim_card_l3(pTxBuffer, wTxLength, pRxLength);
}

/* ------------------------------------------------------------------------------------------ */
/* MIFARE Plus                                                                                */
/* ------------------------------------------------------------------------------------------ */

/* The card's challenge is not used: the stand-in's Plus takes its key in one frame. The part
 * answers chaining: the SAM waits for part 2. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_AuthenticateMfp_Part1, (void *pDataParams, uint8_t bOption, uint8_t bKeyNo, uint8_t bKeyV,
    const uint8_t *pRndB, const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t *pRndARndB, uint8_t *pRndARndBLength),
    (pDataParams, bOption, bKeyNo, bKeyV, pRndB, pDivInput, bDivInputLength, pRndARndB, pRndARndBLength))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    const uint8_t *pKey;

    (void)bOption; (void)pRndB; (void)pDivInput;
    *pRndARndBLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    pChannel->bCardPart1 = 0;
    pChannel->bCardSession = 0;
    if (bDivInputLength != 0)
    {
        return SAM_STATUS(ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = sam_aes_key(bKeyNo, bKeyV, &pKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    memcpy(pRndARndB, pKey, KEY_AES_LEN);
    *pRndARndBLength = KEY_AES_LEN;
    pChannel->bCardPart1 = PART1_MFP;
    return SAM_STATUS(ERR_SUCCESS_CHAINING);
}

/* The card names no capabilities here: both come back zero. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_AuthenticateMfp_Part2, (void *pDataParams, const uint8_t *pEncData, uint8_t bEncDataLength,
    uint8_t *pPdCap, uint8_t *pPcdCap), (pDataParams, pEncData, bEncDataLength, pPdCap, pPcdCap))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);

    if (pChannel == NULL)
    {
        return wStatus;
    }
    wStatus = card_part2(pChannel, PART1_MFP, pEncData != NULL && bEncDataLength > 0 && pEncData[0] == MFP_RSP_OK, SESSION_MFP);
    if (wStatus == ERR_SUCCESS)
    {
        memset(pPdCap, 0, CAP_LEN);
        memset(pPcdCap, 0, CAP_LEN);
    }
    return wStatus;
}

/* Every write of the stand-in's Plus is A3: a key change with or without the response MAC too. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ChangeKeyMfp_Part1, (void *pDataParams, uint8_t bCmd, uint16_t wBlockNo, uint8_t bKeyNo,
    uint8_t bKeyV, const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t **ppOutput, uint16_t *pOutputLength),
    (pDataParams, bCmd, wBlockNo, bKeyNo, bKeyV, pDivInput, bDivInputLength, ppOutput, pOutputLength))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    uint8_t *pOut = sam_get()->aRx;
    const uint8_t *pKey;

    (void)pDivInput;
    *pOutputLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    if (bCmd != MFP_CHANGE_KEY && bCmd != MFP_CHANGE_KEY_MAC)
    {
        return SAM_STATUS(ERR_INVALID_PARAMETER);
    }
    if (bDivInputLength != 0)
    {
        return SAM_STATUS(ERR_UNSUPPORTED_PARAMETER);
    }
    if (pChannel->bCardSession != SESSION_MFP)
    {
        return SAM_STATUS(SAM_ERR_COND_USE);
    }
    wStatus = sam_aes_key(bKeyNo, bKeyV, &pKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    pOut[0] = MFP_CMD_WRITE;
    pOut[1] = (uint8_t)(wBlockNo & 0xFF);
    pOut[2] = (uint8_t)(wBlockNo >> 8);
    memcpy(&pOut[3], pKey, KEY_AES_LEN);
    *ppOutput = pOut;
    *pOutputLength = 3 + KEY_AES_LEN;
    pChannel->bCardPart1 = PART1_MFP_CHANGE_KEY;
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ChangeKeyMfp_Part2, (void *pDataParams, const uint8_t *pDataIn, uint8_t bDataInLength),
    (pDataParams, pDataIn, bDataInLength))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);

    if (pChannel == NULL)
    {
        return wStatus;
    }
    wStatus = card_part2(pChannel, PART1_MFP_CHANGE_KEY, pDataIn != NULL && bDataInLength > 0 && pDataIn[0] == MFP_RSP_OK, 0);
    return (wStatus == SAM_STATUS(ERR_AUTH_ERROR)) ? SAM_STATUS(SAM_ERR_MFP_GEN) : wStatus;
}

/* Combined read and write after an MFP authentication: the command comes back as the frame for
 * the card; the card's answer gives its data after the status. */
static uint16_t mfp_combined(void *pDataParams, uint16_t wOption, const uint8_t *pData, uint8_t bDataLength, uint8_t **ppOutput,
    uint16_t *pOutputLength)
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    uint8_t *pOut = sam_get()->aRx;

    *pOutputLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    if (pChannel->bCardSession != SESSION_MFP)
    {
        return SAM_STATUS(SAM_ERR_COND_USE);
    }
    if ((wOption & COMBINED_CMD_RESP_MASK) > COMBINED_RESPONSE)
    {
        return SAM_STATUS(SAM_ERR_WRONG_P1P2);
    }
    if (pData == NULL || bDataLength == 0)
    {
        return SAM_STATUS(SAM_ERR_WRONG_LENGTH);
    }
    if ((wOption & COMBINED_CMD_RESP_MASK) == COMBINED_RESPONSE)
    {
        if (pData[0] != MFP_RSP_OK)
        {
            return SAM_STATUS(SAM_ERR_MFP_GEN);
        }
        pData++;
        bDataLength--;
    }
    memcpy(pOut, pData, bDataLength);
    *ppOutput = pOut;
    *pOutputLength = bDataLength;
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_CombinedReadMfp, (void *pDataParams, uint16_t wOption, const uint8_t *pData, uint8_t bDataLength,
    uint8_t **ppOutput, uint16_t *pOutputLength), (pDataParams, wOption, pData, bDataLength, ppOutput, pOutputLength))
{
    return mfp_combined(pDataParams, wOption, pData, bDataLength, ppOutput, pOutputLength);
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_CombinedWriteMfp, (void *pDataParams, uint16_t wOption, const uint8_t *pData, uint8_t bDataLength,
    uint8_t **ppOutput, uint16_t *pOutputLength), (pDataParams, wOption, pData, bDataLength, ppOutput, pOutputLength))
{
    return mfp_combined(pDataParams, wOption, pData, bDataLength, ppOutput, pOutputLength);
}

/* ------------------------------------------------------------------------------------------ */
/* The virtual card of a MIFARE Plus                                                          */
/* ------------------------------------------------------------------------------------------ */

/* Data: IIDs, each with the entry numbers and versions of its polling ENC and MAC keys. The
 * answer: the index of the IID that is the card's, with its polling keys in those entries, and
 * the card's UID; nothing when none is. The capabilities change nothing here. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_VirtualCardSupportMfp, (void *pDataParams, uint16_t wOption, const uint8_t *pData,
    uint8_t bDataLength, const uint8_t *pPcdCapabilities, uint8_t bPcdCapabilitiesLength, uint8_t **ppSupportedCardInfo,
    uint16_t *pSupportedCardInfoLength), (pDataParams, wOption, pData, bDataLength, pPcdCapabilities, bPcdCapabilitiesLength,
    ppSupportedCardInfo, pSupportedCardInfoLength))
{
    uint16_t wStatus;
    const sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    const uint8_t *pIid = card_vc_block(MFP_INSTALLATION_ID);
    const uint8_t *pEntry, *pKey;
    uint8_t *pOut = sam_get()->aRx;
    uint8_t i;

    (void)wOption; (void)pPcdCapabilities; (void)bPcdCapabilitiesLength;
    *pSupportedCardInfoLength = 0;
    if (card_channel(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (pData == NULL || bDataLength == 0 || bDataLength % VC_ENTRY_LEN != 0)
    {
        return SAM_STATUS(SAM_ERR_WRONG_LENGTH);
    }
    for (i = 0; i < bDataLength / VC_ENTRY_LEN; i++)
    {
        pEntry = &pData[i * VC_ENTRY_LEN];
        if (pIid == NULL || memcmp(pEntry, pIid, VC_IID_LEN) != 0)
        {
            continue;
        }
        wStatus = card_vc_key(pEntry[VC_IID_LEN], pEntry[VC_IID_LEN + 1], MFP_VC_POLL_ENC_KEY, &pKey);
        if (wStatus == ERR_SUCCESS)
        {
            wStatus = card_vc_key(pEntry[VC_IID_LEN + 2], pEntry[VC_IID_LEN + 3], MFP_VC_POLL_MAC_KEY, &pKey);
        }
        if (wStatus == SAM_STATUS(ERR_AUTH_ERROR))
        {
            continue;
        }
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
        pOut[0] = i;
        memcpy(&pOut[1], pCard->pProfile->aUid, pCard->pProfile->bUidLen);
        *ppSupportedCardInfo = pOut;
        *pSupportedCardInfoLength = (uint16_t)(1 + pCard->pProfile->bUidLen);
        break;
    }
    return ERR_SUCCESS;
}

/* The MAC of the card's Select VC over RndQ (12 bytes), with the card's select VC key. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_SelectVirtualCardMfp, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeyV, const uint8_t *pRndQ,
    const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t *pMac), (pDataParams, bKeyNo, bKeyV, pRndQ, pDivInput,
    bDivInputLength, pMac))
{
    uint16_t wStatus;
    const uint8_t *pKey;

    (void)pDivInput;
    if (card_channel(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (bDivInputLength != 0)
    {
        return SAM_STATUS(ERR_UNSUPPORTED_PARAMETER);
    }
    if (pRndQ == NULL)
    {
        return SAM_STATUS(ERR_INVALID_PARAMETER);
    }
    wStatus = card_vc_key(bKeyNo, bKeyV, MFP_VC_SELECT_KEY, &pKey);
    if (wStatus == ERR_SUCCESS)
    {
        card_mac(pKey, pRndQ, VC_RNDQ_LEN, pMac);
    }
    return wStatus;
}

/* Part 1: the MAC over PPSE and RndR || RndC (16 bytes) with the card's proximity check key;
 * the card's MAC is the same fold with its key, which part 2 checks. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ProximityCheckMfp_Part1, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeyV, uint8_t bPpse,
    const uint8_t *pRndQ, const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t *pMac), (pDataParams, bKeyNo, bKeyV,
    bPpse, pRndQ, pDivInput, bDivInputLength, pMac))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);
    const uint8_t *pKey;
    uint8_t aData[1 + VC_RNDRC_LEN];

    (void)pDivInput;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    pChannel->bCardPart1 = 0;
    if (bDivInputLength != 0)
    {
        return SAM_STATUS(ERR_UNSUPPORTED_PARAMETER);
    }
    if (pRndQ == NULL)
    {
        return SAM_STATUS(ERR_INVALID_PARAMETER);
    }
    wStatus = card_vc_key(bKeyNo, bKeyV, MFP_VC_PROXIMITY_KEY, &pKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    aData[0] = bPpse;
    memcpy(&aData[1], pRndQ, VC_RNDRC_LEN);
    card_mac(pKey, aData, sizeof(aData), pMac);
    memcpy(pChannel->aCardData, pMac, MAC_LEN);
    pChannel->bCardDataLen = MAC_LEN;
    pChannel->bCardPart1 = PART1_PROXIMITY_CHECK;
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ProximityCheckMfp_Part2, (void *pDataParams, const uint8_t *pMac), (pDataParams, pMac))
{
    uint16_t wStatus;
    sam_channel_t *pChannel = card_channel(pDataParams, &wStatus);

    if (pChannel == NULL)
    {
        return wStatus;
    }
    return card_part2(pChannel, PART1_PROXIMITY_CHECK, pMac != NULL && memcmp(pMac, pChannel->aCardData, MAC_LEN) == 0, 0);
}
