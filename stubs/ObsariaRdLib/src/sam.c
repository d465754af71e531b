/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The SAM in the simulated reader's SAM slot: a SAM in AV2 mode, listed on PC/SC as
 * SAM_PORT_NAME and reached through the PC/SC BAL (the PC/SC bus, pcsc.c, hands that BAL's port calls here).
 * Opening the port powers the SAM; closing it powers it off, which ends every session.
 *
 * The SAM answers the ISO 7816-4 APDUs sent to its port (only GetVersion here); the SAM HAL
 * sends them with its logical channel (0 to 3, given at Init) in the low bits of the class byte.
 * Each logical channel keeps its own host session. There is no cryptography: host
 * authentication compares the host's key (from the key store the HAL was given) with the SAM's
 * key entry, and the session key of a channel is the key it authenticated with.
 * The key of an entry's version is found here for every part of the SAM (sam_key(), and
 * sam_mifare_key() for key A or B of a MIFARE entry, sam_aes_key() for the key of an AES-128
 * entry): a disabled entry is refused. Kill
 * Authentication ends a channel's host session and card authentication, or with the card-only
 * option the card authentication alone.
 *
 * In X mode the SAM drives the reader IC of the simulated reader: RC commands and card
 * activation act on the simulated reader's RF field and the card in it.
 */
#include <stdlib.h>
#include <string.h>

#include "sam.h"

/* The SAM's ISO 7816-4 status words. */
#define SW_OK                   0x9000
#define SW_WRONG_P1P2           0x6B00
#define SW_INS_NOT_SUPPORTED    0x6D00
#define SW_CLA_NOT_SUPPORTED    0x6E00

/* Version: hardware (vendor, type, subtype, major, minor, storage size, protocol), software
 * (the same fields), UID (7), batch number (5), production day, month, year, crypto settings,
 * and the mode the SAM runs in (0xA2: AV2). */
static const uint8_t s_aVersion[31] =
{
    0x53, 0x01, 0x01, 0x02, 0x01, 0x1A, 0x05,
    0x53, 0x01, 0x01, 0x02, 0x01, 0x1A, 0x05,
    0x53, 0x5A, 0x4D, 0x10, 0x22, 0x3B, 0x80,
    0x00, 0x00, 0x00, 0x12, 0x34,
    0x0C, 0x06, 0x1A,
    0x00,
    0xA2
};

static sim_sam_t s_sam;

/* The SAM of the reader; its key entry 0 holds the delivery keys. */
sim_sam_t *sam_get(void)
{
    if (g_sim.pSam == NULL)
    {
        s_sam.aKeys[0].wKeyType = KEY_TYPE_AES128;
        s_sam.aKeys[0].bLen = 16;
        s_sam.aKeys[0].abVersion[0] = 0;
        s_sam.aKeys[0].abVersion[1] = 1;
        s_sam.aKeys[0].abVersion[2] = 2;
        g_sim.pSam = &s_sam;
    }
    return g_sim.pSam;
}

/* The key of a key entry's version (sam.h). */
uint16_t sam_key(uint8_t bKeyNo, uint8_t bKeyV, const uint8_t **ppKey, uint8_t *pbLen)
{
    const sam_key_entry_t *pEntry;
    int i;

    if (bKeyNo >= SAM_NUM_KEY_ENTRIES || sam_get()->aKeys[bKeyNo].bLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
    }
    if (sam_host_disabled(bKeyNo))
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    pEntry = &s_sam.aKeys[bKeyNo];
    for (i = 0; i < SAM_NUM_KEY_VERSIONS && pEntry->abVersion[i] != bKeyV; i++)
    {
    }
    if (i == SAM_NUM_KEY_VERSIONS)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_VERSION_INVALID);
    }
    *ppKey = pEntry->aKey[i];
    *pbLen = pEntry->bLen;
    return ERR_SUCCESS;
}

/* Key A or key B of a MIFARE key entry's version (sam.h). */
uint16_t sam_mifare_key(uint8_t bKeyNo, uint8_t bKeyV, uint8_t bKeyType, const uint8_t **ppKey)
{
    uint8_t bLen;
    uint16_t wStatus = sam_key(bKeyNo, bKeyV, ppKey, &bLen);

    if (wStatus == ERR_SUCCESS && s_sam.aKeys[bKeyNo].wKeyType != KEY_TYPE_MIFARE)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    if (bKeyType == MFC_KEYB)
    {
        *ppKey += MFC_KEY_LEN;
    }
    return wStatus;
}

/* The key of an AES-128 key entry's version (sam.h). */
uint16_t sam_aes_key(uint8_t bKeyNo, uint8_t bKeyV, const uint8_t **ppKey)
{
    uint8_t bLen;
    uint16_t wStatus = sam_key(bKeyNo, bKeyV, ppKey, &bLen);

    return (wStatus == ERR_SUCCESS && s_sam.aKeys[bKeyNo].wKeyType != KEY_TYPE_AES128)
        ? SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE) : wStatus;
}

/* ------------------------------------------------------------------------------------------ */
/* The SAM slot on PC/SC                                                                       */
/* ------------------------------------------------------------------------------------------ */

uint16_t sim_sam_port_list(uint16_t wPortBufSize, uint8_t *pPortNames, uint16_t *pwNumOfPorts)
{
    *pwNumOfPorts = 0;
    if (pPortNames == NULL || wPortBufSize < sizeof(SAM_PORT_NAME))
    {
        return SIM_STATUS(COMP_BAL, ERR_BUFFER_OVERFLOW);
    }
    memcpy(pPortNames, SAM_PORT_NAME, sizeof(SAM_PORT_NAME));
    *pwNumOfPorts = 1;
    return ERR_SUCCESS;
}

uint16_t sim_sam_set_port(const char *pPortName)
{
    if (pPortName == NULL || strcmp(pPortName, SAM_PORT_NAME) != 0)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_PARAMETER);
    }
    sam_get()->bPortSet = 1;
    return ERR_SUCCESS;
}

uint16_t sim_sam_open_port(void)
{
    sim_sam_t *pSam = sam_get();

    if (!pSam->bPortSet)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    pSam->bPowered = 1;
    memset(pSam->aChannel, 0, sizeof(pSam->aChannel));
    sam_host_power_on();    /* sam_host.c */
    return ERR_SUCCESS;
}

uint16_t sim_sam_close_port(void)
{
    sim_sam_t *pSam = sam_get();

    pSam->bPowered = 0;
    memset(pSam->aChannel, 0, sizeof(pSam->aChannel));
    sam_x_power_off();
    sam_pki_power_off();
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* APDUs                                                                                       */
/* ------------------------------------------------------------------------------------------ */

/* Answers one command APDU (CLA INS P1 P2 [Lc data] [Le]) with data and SW1 SW2 in pRx. */
static void sam_apdu(const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    uint16_t wSw = SW_OK;
    uint16_t wLen = 0;

    if (wTxLen < 4 || (pTx[0] & ~SAM_CLA_LC_MASK) != SAM_CLA)
    {
        wSw = SW_CLA_NOT_SUPPORTED;
    }
    else if (pTx[1] != SAM_INS_GET_VERSION)
    {
        wSw = SW_INS_NOT_SUPPORTED;
    }
    else if (pTx[2] != 0 || pTx[3] != 0)
    {
        wSw = SW_WRONG_P1P2;
    }
    else
    {
        memcpy(pRx, s_aVersion, sizeof(s_aVersion));
        wLen = sizeof(s_aVersion);
    }
    pRx[wLen++] = (uint8_t)(wSw >> 8);
    pRx[wLen++] = (uint8_t)wSw;
    *pwRxLen = wLen;
}

/* The BAL exchange on the SAM's PC/SC port (pcsc.c hands it here): an APDU to the SAM. */
uint16_t sim_sam_exchange(const uint8_t *pTxBuffer, uint16_t wTxLength, uint16_t wRxBufSize, uint8_t *pRxBuffer,
    uint16_t *pwRxLength)
{
    uint8_t aRx[SAM_APDU_MAX];
    uint16_t wRxLen;

    if (!sam_get()->bPowered)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    sam_apdu(pTxBuffer, wTxLength, aRx, &wRxLen);
    if (wRxLen > wRxBufSize)
    {
        return SIM_STATUS(COMP_BAL, ERR_BUFFER_OVERFLOW);
    }
    memcpy(pRxBuffer, aRx, wRxLen);
    *pwRxLength = wRxLen;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* SAM HAL                                                                                     */
/* ------------------------------------------------------------------------------------------ */

/* The HAL's state, or NULL when it can't take a command (sam.h). */
sam_hal_t *sam_hal(void *pDataParams, uint16_t *pwStatus)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL || pObj->wComp != SAM_HAL_ID || pObj->pState == NULL)
    {
        *pwStatus = SIM_STATUS(COMP_HAL, ERR_INVALID_DATA_PARAMS);
        return NULL;
    }
    if (!sam_get()->bPowered)
    {
        *pwStatus = SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
        return NULL;
    }
    *pwStatus = ERR_SUCCESS;
    return (sam_hal_t *)pObj->pState;
}

/* Sends an APDU on the HAL's logical channel (sam.h). */
uint16_t sam_hal_apdu(const sam_hal_t *pHal, uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    uint16_t wSw;

    pTx[0] = (uint8_t)((pTx[0] & ~SAM_CLA_LC_MASK) | pHal->bLogicalChannel);
    sam_apdu(pTx, wTxLen, pRx, pwRxLen);
    *pwRxLen = (uint16_t)(*pwRxLen - 2);
    wSw = (uint16_t)((pRx[*pwRxLen] << 8) | pRx[*pwRxLen + 1]);
    switch (wSw)
    {
    case SW_OK:
        return ERR_SUCCESS;
    case SW_WRONG_P1P2:
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_P1P2);
    case SW_INS_NOT_SUPPORTED:
        return SIM_STATUS(COMP_HAL, SAM_ERR_UNKNOWN_INS);
    default:
        return SIM_STATUS(COMP_HAL, SAM_ERR_UNKNOWN_CLASS);
    }
}

SIM_EXPORT uint16_t phhalHw_SamAV2_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pBalDataParams,
    void *pReaderHalDataParams, void *pKeyStoreDataParams, void *pCryptoENCDataParams, void *pCryptoMACDataParams,
    void *pCryptoRngDataParams, uint8_t bOpMode, uint8_t bLogicalChannel, uint8_t *pTxBuffer, uint16_t wTxBufSize,
    uint8_t *pRxBuffer, uint16_t wRxBufSize)
{
    sim_obj_t *pObj;
    sam_hal_t *pHal;

    (void)bOpMode; (void)pTxBuffer; (void)wTxBufSize; (void)pRxBuffer; (void)wRxBufSize;
    if (pBalDataParams == NULL || sim_obj_find(pBalDataParams) == NULL || bLogicalChannel >= SAM_NUM_LC)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    pObj = sim_obj_init(pDataParams, wSizeOfDataParams, SAM_HAL_ID);
    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_DATA_PARAMS);
    }
    pHal = (sam_hal_t *)calloc(1, sizeof(sam_hal_t));
    if (pHal == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_INTERNAL_ERROR);
    }
    pHal->bLogicalChannel = bLogicalChannel;
    pObj->pState = pHal;
    pObj->apLower[0] = pBalDataParams;
    pObj->apLower[1] = pReaderHalDataParams;
    pObj->apLower[2] = pKeyStoreDataParams;
    pObj->apLower[3] = pCryptoENCDataParams;
    pObj->apLower[4] = pCryptoMACDataParams;
    pObj->apLower[5] = pCryptoRngDataParams;
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_GetVersion, (void *pDataParams, uint8_t *pVersion, uint8_t *pVersionLength),
    (pDataParams, pVersion, pVersionLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = sam_hal(pDataParams, &wStatus);
    uint8_t aTx[5] = { SAM_CLA, SAM_INS_GET_VERSION, 0x00, 0x00, 0x00 };
    uint8_t aRx[SAM_APDU_MAX];
    uint16_t wRxLen;

    *pVersionLength = 0;
    if (pHal == NULL)
    {
        return wStatus;
    }
    wStatus = sam_hal_apdu(pHal, aTx, sizeof(aTx), aRx, &wRxLen);
    if (wStatus == ERR_SUCCESS)
    {
        memcpy(pVersion, aRx, wRxLen);
        *pVersionLength = (uint8_t)wRxLen;
    }
    return wStatus;
}

/* The SAM runs in AV2 mode, which its version says; asking it needs the SAM powered. */
SIM_LOGGED(phhalHw_SamAV2_DetectMode, (void *pDataParams), (pDataParams))
{
    uint8_t aVersion[SAM_APDU_MAX], bLen;

    return phhalHw_SamAV2_Cmd_SAM_GetVersion(pDataParams, aVersion, &bLen);
}

/* A raw APDU on the HAL's logical channel; the answer keeps its status word. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_7816Exchange, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint16_t wTxLength, uint8_t **ppRxBuffer, uint16_t *pwRxLength),
    (pDataParams, wOption, pTxBuffer, wTxLength, ppRxBuffer, pwRxLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = sam_hal(pDataParams, &wStatus);
    uint8_t aTx[SAM_APDU_MAX];

    (void)wOption;
    *pwRxLength = 0;
    if (pHal == NULL)
    {
        return wStatus;
    }
    if (pTxBuffer == NULL || wTxLength < 4 || wTxLength > sizeof(aTx))
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    memcpy(aTx, pTxBuffer, wTxLength);
    aTx[0] = (uint8_t)((aTx[0] & ~SAM_CLA_LC_MASK) | pHal->bLogicalChannel);
    sam_apdu(aTx, wTxLength, s_sam.aRx, pwRxLength);
    *ppRxBuffer = s_sam.aRx;
    return ERR_SUCCESS;
}

/* Host authentication on the HAL's logical channel: the host key from the HAL's key store
 * against the SAM's key entry. A refused authentication ends the channel's session. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_AuthenticateHost, (void *pDataParams, uint8_t bHostMode, uint16_t wRdKeyNo,
    uint16_t wRdKeyV, uint8_t bSamKeyNo, uint8_t bSamKeyV, const uint8_t *pDivInput, uint8_t bDivInputLength),
    (pDataParams, bHostMode, wRdKeyNo, wRdKeyV, bSamKeyNo, bSamKeyV, pDivInput, bDivInputLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = sam_hal(pDataParams, &wStatus);
    const uint8_t *pSamKey;
    sam_channel_t *pChannel;
    uint8_t aKey[SAM_KEY_MAX_LEN];
    uint8_t bKeyLen, bSamKeyLen;
    uint16_t wKeyType;

    (void)bHostMode; (void)pDivInput;
    if (pHal == NULL)
    {
        return wStatus;
    }
    /* Diversification derives a key: without cryptography it can't be done. */
    if (bDivInputLength != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = sam_key(bSamKeyNo, bSamKeyV, &pSamKey, &bSamKeyLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    wStatus = sim_keystore_get(sim_obj_find(pDataParams)->apLower[2], wRdKeyNo, wRdKeyV, aKey, &bKeyLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    pChannel = &s_sam.aChannel[pHal->bLogicalChannel];
    memset(pChannel, 0, sizeof(*pChannel));
    if (wKeyType != s_sam.aKeys[bSamKeyNo].wKeyType || bKeyLen != bSamKeyLen || memcmp(aKey, pSamKey, bKeyLen) != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_AUTH_ERROR);
    }
    pChannel->bAuthenticated = 1;
    pChannel->bSessionKeyLen = bKeyLen;
    memcpy(pChannel->aSessionKey, aKey, bKeyLen);
    return ERR_SUCCESS;
}

/* Ends the host session and the card authentication of the HAL's logical channel; a card-only
 * kill ends the card authentication alone. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_KillAuthentication, (void *pDataParams, uint8_t bOption), (pDataParams, bOption))
{
    uint16_t wStatus;
    sam_hal_t *pHal = sam_hal(pDataParams, &wStatus);
    sam_channel_t *pChannel = (pHal != NULL) ? &s_sam.aChannel[pHal->bLogicalChannel] : NULL;

    if (pChannel != NULL && (bOption & SAM_KILL_PICC_ONLY))
    {
        pChannel->bCardPart1 = 0;
        pChannel->bCardSession = 0;
    }
    else if (pChannel != NULL)
    {
        memset(pChannel, 0, sizeof(sam_channel_t));
    }
    return wStatus;
}

/* The session key of the HAL's logical channel, in plain only (an encrypted dump needs
 * cryptography). */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_DumpSessionKey, (void *pDataParams, void *pDataParamsEnc, uint8_t bCrypto,
    uint8_t *pSessionKey, uint8_t *pSessionKeyLength),
    (pDataParams, pDataParamsEnc, bCrypto, pSessionKey, pSessionKeyLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = sam_hal(pDataParams, &wStatus);
    const sam_channel_t *pChannel;

    (void)pDataParamsEnc;
    *pSessionKeyLength = 0;
    if (pHal == NULL)
    {
        return wStatus;
    }
    if (bCrypto & SAM_DUMP_ENCRYPTED)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    pChannel = &s_sam.aChannel[pHal->bLogicalChannel];
    if (!pChannel->bAuthenticated)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    memcpy(pSessionKey, pChannel->aSessionKey, pChannel->bSessionKeyLen);
    *pSessionKeyLength = pChannel->bSessionKeyLen;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* X mode: the reader IC of the simulated reader                                               */
/* ------------------------------------------------------------------------------------------ */

SIM_LOGGED(phhalHw_SamAV2_Cmd_RC_Init, (void *pDataParams, uint8_t bLoadReg), (pDataParams, bLoadReg))
{
    uint16_t wStatus;

    (void)bLoadReg;
    sam_hal(pDataParams, &wStatus);
    return wStatus;
}

/* Switches the field off for wTime ms and on again: the card in it powers up anew. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_RC_RFControl, (void *pDataParams, uint16_t wTime), (pDataParams, wTime))
{
    uint16_t wStatus;

    (void)wTime;
    if (sam_hal(pDataParams, &wStatus) != NULL && g_sim.bOpen)
    {
        wStatus = phhalHw_FieldReset(NULL);
    }
    return wStatus;
}

/* Activates the card in the field (REQA, anticollision, select) when it passes the filters:
 * ATQA mask/value for each byte, SAK mask/value. The answer is ATQA, SAK, UID length and UID,
 * after a count byte when more than one card was asked for. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_3_ActivateIdle, (void *pDataParams, uint8_t bOption, uint8_t bNumCards,
    uint16_t wTime, const uint8_t *pAtqaIn, const uint8_t *pSakIn, uint8_t **ppRxBuffer, uint16_t *pwRxLength),
    (pDataParams, bOption, bNumCards, wTime, pAtqaIn, pSakIn, ppRxBuffer, pwRxLength))
{
    uint16_t wStatus;
    const sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    const uint8_t *pAtqa;
    uint8_t aUid[10];
    uint8_t bUidLen = 0;
    uint8_t bSak = 0;
    uint8_t bMore = 0;
    uint16_t wLen = 0;

    (void)wTime;
    *pwRxLength = 0;
    if (sam_hal(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (bNumCards == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    if (pCard == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    pAtqa = pCard->pProfile->aAtqa;
    if ((bOption & SAM_ACTIVATE_ATQA_FILTER) && pAtqaIn != NULL
        && ((pAtqa[0] & pAtqaIn[0]) != pAtqaIn[1] || (pAtqa[1] & pAtqaIn[2]) != pAtqaIn[3]))
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    wStatus = phpalI14443p3a_ActivateCard(NULL, NULL, 0, aUid, &bUidLen, &bSak, &bMore);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if ((bOption & SAM_ACTIVATE_SAK_FILTER) && pSakIn != NULL && (bSak & pSakIn[0]) != pSakIn[1])
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    if (bNumCards > 1)
    {
        s_sam.aRx[wLen++] = 1;
    }
    s_sam.aRx[wLen++] = pAtqa[0];
    s_sam.aRx[wLen++] = pAtqa[1];
    s_sam.aRx[wLen++] = bSak;
    s_sam.aRx[wLen++] = bUidLen;
    memcpy(&s_sam.aRx[wLen], aUid, bUidLen);
    *ppRxBuffer = s_sam.aRx;
    *pwRxLength = (uint16_t)(wLen + bUidLen);
    return ERR_SUCCESS;
}
