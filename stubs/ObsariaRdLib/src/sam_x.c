/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The SAM in X mode (sam.c has its RC init, RF control and Activate Idle): the SAM drives the
 * reader IC of the simulated reader and talks to the card in its field itself, through the card
 * families' own code:
 * - RC commands: the reader IC's registers (rwd.c), read and written;
 * - ISO14443-3 (iso14443_3a.c): REQA or WUPA, anticollision and select per cascade level, wake-up
 *   of a named UID, HLTA and transparent frames;
 * - ISO14443-4 (iso14443_4.c): RATS, or PPS once the SAM holds the card in layer 4; the SAM's
 *   layer-4 context (the card and its CID) comes with RATS or Init and ends with Deselect, Free
 *   CID, the card leaving layer 4 or the SAM powering off; exchange and presence check;
 * - DESFire (mfdf.c), Classic (mfc.c) and Plus (mfp.c, and the virtual card as vca.c's families
 *   hand it over) commands, their keys from the SAM's key entries;
 * - the Ultralight C authentication (mful.c) with a 2K3DES key entry's key.
 * A card the SAM holds in layer 4 gets the commands in ISO14443-4 blocks, any other active card as
 * ISO14443-3 frames. No cryptography: the SAM puts its key into the card family's authentication
 * frame and the card compares it (mfdf.h, mfc.c, mfp.c); a MACed or encrypted DESFire read or
 * write goes plain, and the Plus gets each read, write and MACed value command as the plain one
 * it takes (0x33, 0xA3, the even value command). Key diversification derives a key: without
 * cryptography it is refused.
 *
 * The keys come from the SAM's key entries as sam.c's sam_key() finds them (a disabled entry is
 * refused); a Classic's keys A and B from a MIFARE entry (sam_mifare_key(), as in non-X mode), a
 * Plus's from an AES-128 entry (sam_aes_key()). The SAM comes with the delivery keys of entry 0 alone: a MIFARE
 * entry is one that Change Key Entry (sam_host.c) or Update Key Entries (sam_pki.c) wrote.
 */
#include <string.h>

#include "mfdf.h"
#include "mfp.h"
#include "mful.h"
#include "sam.h"

/* Hal.SamAV2.Error */
#define SAMX_ERR_UID_INCOMPLETE     0x96
#define SAMX_ERR_DESFIRE_GEN        0x97
#define SAMX_ERR_MIFARE_GEN         0x9C
#define SAMX_ERR_MIFARE_NAK4        0x9F

#define SAMX_FSDI                   8       /* the SAM takes frames of 256 bytes */
#define SAMX_MAX_CID                14
#define SAMX_DATA_MAX               4096

/* Options */
#define SAMX_DESELECT_FORCE_FREE    0x01
#define SAMX_MF_DIVERSIFY           0x01    /* MfAuthenticate */
#define SAMX_MF_KEY_INFO            0x01    /* MfAuthenticateRead / Write command settings: clear when the key is given */
#define SAMX_MF_RW_DIVERSIFY        0x02
#define SAMX_MF_CHANGE_DIVERSIFY    0x06    /* MfChangeKey: key A or key B diversified */
#define SAMX_MF_UL_WRITE            0x01    /* MfWrite: 4-byte pages */
#define SAMX_DF_DIVERSIFY           0x01    /* DESFire AuthenticatePICC */
#define SAMX_DF_CHANGE_DIVERSIFY    0x06    /* DESFire ChangeKeyPICC: new or current key diversified */
#define SAMX_DF_ISO_APDU            0x40    /* ISO mode / change key configuration: ISO 7816-4 wrapped */
#define SAMX_DF_ISO_COMPLIANT       0x80
#define SAMX_DF_CFG_KEY_NO          0x07
#define SAMX_DF_CFG_MASTER_KEY      0x10
#define SAMX_DF_CRYPTO_ENC          0x30    /* ReadX: the length of the data leads the command */
#define SAMX_MFP_FIRST_AUTH         0x01

/* Card commands and answers. */
#define DF_ISO_STATUS               0x91
#define MFC_CMD_UL_WRITE            0xA2
#define MFP_IID_LEN                 16

/* The protocol layers (iso14443_3a.c, iso14443_4.c), called without a layer of their own. */
uint16_t phpalI14443p3a_RequestA(void *pDataParams, uint8_t *pAtqA);
uint16_t phpalI14443p3a_WakeUpA(void *pDataParams, uint8_t *pAtqA);
uint16_t phpalI14443p3a_HaltA(void *pDataParams);
uint16_t phpalI14443p3a_Anticollision(void *pDataParams, uint8_t bCascadeLevel, const uint8_t *pUidIn, uint8_t bNvbUidIn,
    uint8_t *pUidOut, uint8_t *pNvbUidOut);
uint16_t phpalI14443p3a_Select(void *pDataParams, uint8_t bCascadeLevel, const uint8_t *pUidIn, uint8_t *pSak);
uint16_t phpalI14443p3a_Exchange(void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer, uint16_t wTxLength,
    uint8_t **ppRxBuffer, uint16_t *pRxLength);
uint16_t phpalI14443p4a_Rats(void *pDataParams, uint8_t bFsdi, uint8_t bCid, uint8_t *pAts);
uint16_t phpalI14443p4a_Pps(void *pDataParams, uint8_t bDri, uint8_t bDsi);
uint16_t phpalI14443p4_SetProtocol(void *pDataParams, uint8_t bCidEnable, uint8_t bCid, uint8_t bNadEnable, uint8_t bNad,
    uint8_t bFwi, uint8_t bFsdi, uint8_t bFsci);
uint16_t phpalI14443p4_Exchange(void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer, uint16_t wTxLength,
    uint8_t **ppRxBuffer, uint16_t *pRxLength);
uint16_t phpalI14443p4_Deselect(void *pDataParams);

/* The reader IC's registers (rwd.c). */
uint8_t *sim_rwd_register(uint8_t bAddress);

/* The SAM's ISO14443-4 context: the card it activated in layer 4 and its CID. */
static sim_card_t *s_pL4Card;
static uint8_t s_bL4Cid;

/* The virtual card support round: IIDs offered so far, and the one the card took (-1: none). */
static uint16_t s_wVcOffered;
static int16_t s_iVcTaken = -1;

/* What a read gathered from the card. */
static uint8_t s_aData[SAMX_DATA_MAX];

/* ------------------------------------------------------------------------------------------ */
/* Helpers                                                                                    */
/* ------------------------------------------------------------------------------------------ */

/* The SAM's ISO14443-4 context and virtual card support round end when it powers off (sam.h). */
void sam_x_power_off(void)
{
    s_pL4Card = NULL;
    s_wVcOffered = 0;
    s_iVcTaken = -1;
}

/* The SAM HAL can take the command (sam.h); its status in *pwStatus. */
static int x_hal(void *pDataParams, uint16_t *pwStatus)
{
    return sam_hal(pDataParams, pwStatus) != NULL;
}

/* A protocol layer's status as the SAM reports it: the error under the HAL's component. */
static uint16_t x_status(uint16_t wStatus)
{
    return (wStatus == ERR_SUCCESS) ? ERR_SUCCESS : SIM_STATUS(COMP_HAL, wStatus & 0xFF);
}

/* The key of version bKeyV in the SAM's key entry bKeyNo, its length and type, or the SAM's
 * refusal. */
static uint16_t x_key(uint8_t bKeyNo, uint8_t bKeyV, uint8_t *pKey, uint8_t *pbLen, uint16_t *pwKeyType)
{
    const uint8_t *pEntryKey;
    uint16_t wStatus = sam_key(bKeyNo, bKeyV, &pEntryKey, pbLen);

    if (wStatus == ERR_SUCCESS)
    {
        memcpy(pKey, pEntryKey, *pbLen);
        *pwKeyType = sam_get()->aKeys[bKeyNo].wKeyType;
    }
    return wStatus;
}

/* The card the SAM holds in layer 4, or NULL (none, or it left layer 4). */
static sim_card_t *x_l4_card(void)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);

    return (pCard != NULL && pCard == s_pL4Card && pCard->eState == CARD_ACTIVE && pCard->bLayer4) ? pCard : NULL;
}

/* One command to the card in the field: in an ISO14443-4 block (with the buffering wOption) when
 * the SAM holds the card in layer 4, else as an ISO14443-3 frame to the active card. The answer
 * is left in g_sim.aRx. */
static uint16_t x_card(uint16_t wOption, const uint8_t *pTx, uint16_t wTxLen, uint16_t *pwRxLen)
{
    uint8_t *pRx;

    *pwRxLen = 0;
    if (x_l4_card() != NULL)
    {
        return x_status(phpalI14443p4_Exchange(NULL, wOption, pTx, wTxLen, &pRx, pwRxLen));
    }
    return sim_card_l3(pTx, wTxLen, pwRxLen);
}

/* ------------------------------------------------------------------------------------------ */
/* RC: the reader IC's registers                                                               */
/* ------------------------------------------------------------------------------------------ */

/* Address and value pairs into the registers: all of them, or none when an address is not the
 * IC's. */
static uint16_t x_rc_write(const uint8_t *pData, uint8_t bLength)
{
    uint8_t i;

    if (!g_sim.bOpen)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    if (pData == NULL || bLength == 0 || (bLength & 1))
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bLength; i += 2)
    {
        if (sim_rwd_register(pData[i]) == NULL)
        {
            return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
        }
    }
    for (i = 0; i < bLength; i += 2)
    {
        *sim_rwd_register(pData[i]) = pData[i + 1];
    }
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_RC_ReadRegister, (void *pDataParams, const uint8_t *pRegAddress, uint8_t bRegAddressLength,
    uint8_t *pValue), (pDataParams, pRegAddress, bRegAddressLength, pValue))
{
    uint16_t wStatus;
    uint8_t i;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (!g_sim.bOpen)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    if (pRegAddress == NULL || bRegAddressLength == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bRegAddressLength; i++)
    {
        if (sim_rwd_register(pRegAddress[i]) == NULL)
        {
            return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
        }
        pValue[i] = *sim_rwd_register(pRegAddress[i]);
    }
    return ERR_SUCCESS;
}

/* [address, value] pairs. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_RC_WriteRegister, (void *pDataParams, const uint8_t *pData, uint8_t bDataLength),
    (pDataParams, pData, bDataLength))
{
    uint16_t wStatus;

    return x_hal(pDataParams, &wStatus) ? x_rc_write(pData, bDataLength) : wStatus;
}

/* The [address, value] pairs go into the registers; the register set number the SAM would keep
 * them under for RC_Init is not kept. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_RC_LoadRegisterValueSet, (void *pDataParams, uint8_t bStoreReg, const uint8_t *pData,
    uint8_t bDataLength), (pDataParams, bStoreReg, pData, bDataLength))
{
    uint16_t wStatus;

    (void)bStoreReg;
    return x_hal(pDataParams, &wStatus) ? x_rc_write(pData, bDataLength) : wStatus;
}

/* ------------------------------------------------------------------------------------------ */
/* ISO14443-3                                                                                  */
/* ------------------------------------------------------------------------------------------ */

/* REQA (0x26) or WUPA (0x52): the card's ATQA. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_3_RequestA_Wakeup, (void *pDataParams, uint8_t bReqaWakeupCode, uint8_t *pAtqa),
    (pDataParams, bReqaWakeupCode, pAtqa))
{
    uint16_t wStatus;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (bReqaWakeupCode == 0x26)
    {
        return x_status(phpalI14443p3a_RequestA(NULL, pAtqa));
    }
    if (bReqaWakeupCode == 0x52)
    {
        return x_status(phpalI14443p3a_WakeUpA(NULL, pAtqa));
    }
    return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
}

/* Anticollision and select at each cascade level given (0x93, 0x95, 0x97) until the UID is
 * complete: the UID gathered so far and the last SAK; a UID still incomplete is reported so. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_3_AnticollisionSelect, (void *pDataParams, const uint8_t *pSelCodes,
    uint8_t bSelCodesLength, uint8_t *pSak, uint8_t *pUid, uint8_t *pUidLength),
    (pDataParams, pSelCodes, bSelCodesLength, pSak, pUid, pUidLength))
{
    uint16_t wStatus;
    uint8_t aCln[4];
    uint8_t bNvb;
    uint8_t i;

    *pUidLength = 0;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pSelCodes == NULL || bSelCodesLength == 0 || bSelCodesLength > 3)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bSelCodesLength; i++)
    {
        wStatus = phpalI14443p3a_Anticollision(NULL, pSelCodes[i], NULL, 0, aCln, &bNvb);
        if (wStatus == ERR_SUCCESS)
        {
            wStatus = phpalI14443p3a_Select(NULL, pSelCodes[i], aCln, pSak);
        }
        if (wStatus != ERR_SUCCESS)
        {
            return x_status(wStatus);
        }
        if (!(*pSak & 0x04))
        {
            memcpy(&pUid[*pUidLength], aCln, 4);
            *pUidLength = (uint8_t)(*pUidLength + 4);
            return ERR_SUCCESS;
        }
        memcpy(&pUid[*pUidLength], &aCln[1], 3);
        *pUidLength = (uint8_t)(*pUidLength + 3);
    }
    return SIM_STATUS(COMP_HAL, SAMX_ERR_UID_INCOMPLETE);
}

/* WUPA and select of the UID named, so that a halted card comes back. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_3_ActivateWakeUp, (void *pDataParams, const uint8_t *pUid, uint8_t bUidLength),
    (pDataParams, pUid, bUidLength))
{
    uint16_t wStatus;
    uint8_t aUid[10], bLen, bSak, bMore;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pUid == NULL || bUidLength == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    return x_status(phpalI14443p3a_ActivateCard(NULL, pUid, bUidLength, aUid, &bLen, &bSak, &bMore));
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_3_HaltA, (void *pDataParams), (pDataParams))
{
    uint16_t wStatus;

    return x_hal(pDataParams, &wStatus) ? x_status(phpalI14443p3a_HaltA(NULL)) : wStatus;
}

/* A frame as given, with the reader's CRC settings; the answer comes in whole bytes. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_3_TransparentExchange, (void *pDataParams, const uint8_t *pTxBuffer,
    uint8_t bTxLength, uint8_t bTxBitLength, uint8_t **ppRxBuffer, uint16_t *pRxLength, uint8_t *pRxBitLength),
    (pDataParams, pTxBuffer, bTxLength, bTxBitLength, ppRxBuffer, pRxLength, pRxBitLength))
{
    uint16_t wStatus;

    (void)bTxBitLength;
    *pRxLength = 0;
    *pRxBitLength = 0;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    return x_status(phpalI14443p3a_Exchange(NULL, EXCHANGE_DEFAULT, pTxBuffer, bTxLength, ppRxBuffer, pRxLength));
}

/* ------------------------------------------------------------------------------------------ */
/* ISO14443-4                                                                                  */
/* ------------------------------------------------------------------------------------------ */

/* RATS with the CID given (DSI and DRI are not used then); once the SAM holds the card in
 * layer 4, PPS with DRI and DSI. The ATS in pAts. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_4_RATS_PPS, (void *pDataParams, uint8_t bCidIn, uint8_t bDsiIn, uint8_t bDriIn,
    uint8_t *pCidOut, uint8_t *pDsiOut, uint8_t *pDriOut, uint8_t *pAts),
    (pDataParams, bCidIn, bDsiIn, bDriIn, pCidOut, pDsiOut, pDriOut, pAts))
{
    uint16_t wStatus;
    sim_card_t *pCard;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    pCard = x_l4_card();
    if (pCard != NULL)
    {
        wStatus = x_status(phpalI14443p4a_Pps(NULL, bDriIn, bDsiIn));
        if (wStatus == ERR_SUCCESS)
        {
            *pCidOut = s_bL4Cid;
            *pDsiOut = bDsiIn;
            *pDriOut = bDriIn;
            memcpy(pAts, pCard->pProfile->aAts, pCard->pProfile->aAts[0]);
        }
        return wStatus;
    }
    wStatus = x_status(phpalI14443p4a_Rats(NULL, SAMX_FSDI, bCidIn, pAts));
    if (wStatus == ERR_SUCCESS)
    {
        s_pL4Card = sim_field_card(SIM_TECH_14443A);
        s_bL4Cid = bCidIn;
        *pCidOut = bCidIn;
        *pDsiOut = 0;
        *pDriOut = 0;
    }
    return wStatus;
}

/* The SAM takes the card in the field as its layer-4 card with these protocol parameters, as
 * when something other than its RATS activated it. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_4_Init, (void *pDataParams, uint8_t bCid, uint8_t bDri, uint8_t bDsi, uint8_t bFwi,
    uint8_t bFsci), (pDataParams, bCid, bDri, bDsi, bFwi, bFsci))
{
    uint16_t wStatus;

    (void)bDri; (void)bDsi;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    wStatus = x_status(phpalI14443p4_SetProtocol(NULL, 1, bCid, 0, 0, bFwi, SAMX_FSDI, bFsci));
    if (wStatus == ERR_SUCCESS)
    {
        s_pL4Card = sim_field_card(SIM_TECH_14443A);
        s_bL4Cid = bCid;
    }
    return wStatus;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_4_Exchange, (void *pDataParams, uint16_t wOption, const uint8_t *pAppDataIn,
    uint8_t bLenAppData, uint8_t **ppAppDataOut, uint16_t *pAppDataOutLength),
    (pDataParams, wOption, pAppDataIn, bLenAppData, ppAppDataOut, pAppDataOutLength))
{
    uint16_t wStatus;

    *pAppDataOutLength = 0;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (x_l4_card() == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    return x_status(phpalI14443p4_Exchange(NULL, wOption, pAppDataIn, bLenAppData, ppAppDataOut, pAppDataOutLength));
}

/* The card the SAM holds answers an R(NAK) while it is in layer 4. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_4_PresenceCheck, (void *pDataParams), (pDataParams))
{
    uint16_t wStatus;
    int bPresent;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    bPresent = x_l4_card() != NULL;
    sim_clock(SIM_TECH_14443A, 3, (uint16_t)(bPresent ? 3 : 0));
    return bPresent ? ERR_SUCCESS : SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
}

/* S(DESELECT) to the card the SAM holds; its CID is freed when the card took it, or always
 * with the force option. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_4_Deselect, (void *pDataParams, uint8_t bFreeCid), (pDataParams, bFreeCid))
{
    uint16_t wStatus;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    wStatus = (x_l4_card() != NULL) ? x_status(phpalI14443p4_Deselect(NULL)) : SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    if (wStatus == ERR_SUCCESS || (bFreeCid & SAMX_DESELECT_FORCE_FREE))
    {
        s_pL4Card = NULL;
    }
    return wStatus;
}

/* The SAM forgets the card of each CID listed. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_X_ISO14443_4_FreeCid, (void *pDataParams, const uint8_t *pCid, uint8_t bCidLength),
    (pDataParams, pCid, bCidLength))
{
    uint16_t wStatus;
    uint8_t i;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pCid == NULL || bCidLength == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bCidLength; i++)
    {
        if (pCid[i] > SAMX_MAX_CID)
        {
            return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
        }
    }
    for (i = 0; i < bCidLength; i++)
    {
        if (pCid[i] == s_bL4Cid)
        {
            s_pL4Card = NULL;
        }
    }
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* DESFire                                                                                     */
/* ------------------------------------------------------------------------------------------ */

/* A native DESFire command, or wrapped in ISO 7816-4 (90 cmd 00 00 Lc data 00, answered data 91
 * status): the card's status. */
static uint16_t x_desfire(const uint8_t *pCmd, uint8_t bLen, int bIso)
{
    uint8_t aTx[6 + 32];
    uint16_t wTxLen = 0, wRxLen;
    uint16_t wStatus;
    uint8_t bCardStatus;

    if (bIso)
    {
        aTx[wTxLen++] = 0x90;
        aTx[wTxLen++] = pCmd[0];
        aTx[wTxLen++] = 0x00;
        aTx[wTxLen++] = 0x00;
        aTx[wTxLen++] = (uint8_t)(bLen - 1);
        memcpy(&aTx[wTxLen], &pCmd[1], (size_t)(bLen - 1));
        wTxLen = (uint16_t)(wTxLen + bLen - 1);
        aTx[wTxLen++] = 0x00;
    }
    else
    {
        memcpy(aTx, pCmd, bLen);
        wTxLen = bLen;
    }
    wStatus = x_card(EXCHANGE_DEFAULT, aTx, wTxLen, &wRxLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bIso)
    {
        bCardStatus = (wRxLen >= 2 && g_sim.aRx[wRxLen - 2] == DF_ISO_STATUS) ? g_sim.aRx[wRxLen - 1] : 0xFF;
    }
    else
    {
        bCardStatus = (wRxLen >= 1) ? g_sim.aRx[0] : 0xFF;
    }
    return (bCardStatus == DF_OK) ? ERR_SUCCESS : SIM_STATUS(COMP_HAL, SAMX_ERR_DESFIRE_GEN);
}

/* The authentication of the card's key bDFKeyNo with the SAM's key: AES with an AES key, with a
 * DES key the native or (ISO compliant) the ISO authentication. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_DESFireAuthenticatePICC, (void *pDataParams, uint8_t bAuthMode, uint8_t bISOMode,
    uint8_t bDFKeyNo, uint8_t bKeyNo, uint8_t bKeyV, const uint8_t *pDivInput, uint8_t bDivInputLength),
    (pDataParams, bAuthMode, bISOMode, bDFKeyNo, bKeyNo, bKeyV, pDivInput, bDivInputLength))
{
    uint16_t wStatus;
    uint8_t aCmd[3 + SAM_KEY_MAX_LEN];
    uint16_t wKeyType;

    (void)pDivInput; (void)bDivInputLength;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (bAuthMode & SAMX_DF_DIVERSIFY)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = x_key(bKeyNo, bKeyV, &aCmd[3], &aCmd[2], &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    switch (wKeyType)
    {
    case KEY_TYPE_AES128:
        aCmd[0] = DF_CMD_AUTH_AES;
        break;
    case KEY_TYPE_2K3DES:
        aCmd[0] = (bISOMode & SAMX_DF_ISO_COMPLIANT) ? DF_CMD_AUTH_ISO : DF_CMD_AUTH_NATIVE;
        break;
    case KEY_TYPE_3K3DES:
        aCmd[0] = DF_CMD_AUTH_ISO;
        break;
    default:
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    aCmd[1] = bDFKeyNo;
    return x_desfire(aCmd, (uint8_t)(3 + aCmd[2]), (bISOMode & SAMX_DF_ISO_APDU) != 0);
}

/* Change Key: the card's key (Cfg: its number; the PICC master key takes the new key's type) gets
 * the SAM's new key, with the new key's version. The current key is checked in the SAM only:
 * without cryptography it enciphers nothing. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_DESFireChangeKeyPICC, (void *pDataParams, uint8_t bKeyCompMeth, uint8_t bCfg,
    uint8_t bKeyNoCurrent, uint8_t bKeyVCurrent, uint8_t bKeyNoNew, uint8_t bKeyVNew, const uint8_t *pDivInput,
    uint8_t bDivInputLength), (pDataParams, bKeyCompMeth, bCfg, bKeyNoCurrent, bKeyVCurrent, bKeyNoNew, bKeyVNew, pDivInput,
    bDivInputLength))
{
    uint16_t wStatus;
    uint8_t aCmd[4 + SAM_KEY_MAX_LEN];
    uint8_t aCurrent[SAM_KEY_MAX_LEN], bLen;
    uint16_t wKeyType;

    (void)pDivInput; (void)bDivInputLength;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (bKeyCompMeth & SAMX_DF_CHANGE_DIVERSIFY)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = x_key(bKeyNoCurrent, bKeyVCurrent, aCurrent, &bLen, &wKeyType);
    if (wStatus == ERR_SUCCESS)
    {
        wStatus = x_key(bKeyNoNew, bKeyVNew, &aCmd[3], &aCmd[2], &wKeyType);
    }
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    aCmd[0] = DF_CMD_CHANGE_KEY;
    aCmd[1] = (uint8_t)(bCfg & SAMX_DF_CFG_KEY_NO);
    if (bCfg & SAMX_DF_CFG_MASTER_KEY)
    {
        aCmd[1] |= (wKeyType == KEY_TYPE_AES128) ? 0x80 : ((wKeyType == KEY_TYPE_3K3DES) ? 0x40 : 0x00);
    }
    aCmd[3 + aCmd[2]] = bKeyVNew;
    return x_desfire(aCmd, (uint8_t)(4 + aCmd[2]), (bCfg & SAMX_DF_ISO_APDU) != 0);
}

/* A native command (ReadData, GetValue, ReadRecords): the data of all its frames. An encrypted
 * read gives the length of the data (3 bytes) before the command. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_DESFireReadX, (void *pDataParams, uint16_t wOption, uint8_t bCrypto, const uint8_t *pData,
    uint8_t bDataLength, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, bCrypto, pData, bDataLength, ppRxBuffer, pRxLength))
{
    uint16_t wStatus;
    uint8_t aCmd[256];
    uint16_t wLen, wRxLen, wTotal = 0;
    uint8_t bSkip = (uint8_t)(((bCrypto & SAMX_DF_CRYPTO_ENC) == SAMX_DF_CRYPTO_ENC) ? 3 : 0);

    (void)wOption;
    *pRxLength = 0;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pData == NULL || bDataLength <= bSkip)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    wLen = (uint16_t)(bDataLength - bSkip);
    memcpy(aCmd, &pData[bSkip], wLen);
    do
    {
        wStatus = x_card(EXCHANGE_DEFAULT, aCmd, wLen, &wRxLen);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
        if (wRxLen == 0 || (g_sim.aRx[0] != DF_OK && g_sim.aRx[0] != DF_CMD_MORE))
        {
            return SIM_STATUS(COMP_HAL, SAMX_ERR_DESFIRE_GEN);
        }
        if (wTotal + wRxLen - 1 > SAMX_DATA_MAX)
        {
            return SIM_STATUS(COMP_HAL, ERR_BUFFER_OVERFLOW);
        }
        memcpy(&s_aData[wTotal], &g_sim.aRx[1], (size_t)(wRxLen - 1));
        wTotal = (uint16_t)(wTotal + wRxLen - 1);
        aCmd[0] = DF_CMD_MORE;
        wLen = 1;
    }
    while (g_sim.aRx[0] == DF_CMD_MORE);
    *ppRxBuffer = s_aData;
    *pRxLength = wTotal;
    return ERR_SUCCESS;
}

/* A native command (WriteData, Credit, WriteRecord, ...) and the card's status. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_DESFireWriteX, (void *pDataParams, uint16_t wOption, uint8_t bCrypto, const uint8_t *pData,
    uint8_t bDataLength), (pDataParams, wOption, bCrypto, pData, bDataLength))
{
    uint16_t wStatus;
    uint16_t wRxLen;

    (void)wOption; (void)bCrypto;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pData == NULL || bDataLength == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    wStatus = x_card(EXCHANGE_DEFAULT, pData, bDataLength, &wRxLen);
    if (wStatus == ERR_SUCCESS && (wRxLen == 0 || g_sim.aRx[0] != DF_OK))
    {
        wStatus = SIM_STATUS(COMP_HAL, SAMX_ERR_DESFIRE_GEN);
    }
    return wStatus;
}

/* ------------------------------------------------------------------------------------------ */
/* MIFARE Classic                                                                              */
/* ------------------------------------------------------------------------------------------ */

/* A Classic frame the card acknowledges (an Ultralight with its 4-bit answer, mful.h); a NAK is
 * refused. */
static uint16_t x_mfc_acked(const uint8_t *pTx, uint16_t wTxLen)
{
    uint16_t wRxLen;
    uint16_t wStatus = x_card(EXCHANGE_DEFAULT, pTx, wTxLen, &wRxLen);

    if (wStatus == MFUL_STATUS_4BIT)
    {
        wStatus = ERR_SUCCESS;
    }
    if (wStatus == ERR_SUCCESS && (wRxLen != 1 || g_sim.aRx[0] != MFC_ACK))
    {
        wStatus = SIM_STATUS(COMP_HAL, (wRxLen == 1 && g_sim.aRx[0] == MFC_NAK) ? SAMX_ERR_MIFARE_NAK4 : SAMX_ERR_MIFARE_GEN);
    }
    return wStatus;
}

/* WRITE (or the Ultralight's 4-byte write) of one block. */
static uint16_t x_mfc_write(uint8_t bBlock, const uint8_t *pData, int bUltralight)
{
    uint8_t aTx[2 + 4] = { MFC_CMD_UL_WRITE, bBlock };
    uint16_t wStatus;

    if (bUltralight)
    {
        memcpy(&aTx[2], pData, 4);
        return x_mfc_acked(aTx, sizeof(aTx));
    }
    aTx[0] = MFC_CMD_WRITE;
    wStatus = x_mfc_acked(aTx, 2);
    return (wStatus == ERR_SUCCESS) ? x_mfc_acked(pData, SIM_MFC_BLOCK_SIZE) : wStatus;
}

/* INCREMENT, DECREMENT or RESTORE of bSource with the 4-byte operand (no answer when the card
 * takes it), then TRANSFER to bDest. */
static uint16_t x_mfc_value(uint8_t bCmd, uint8_t bSource, uint8_t bDest, const uint8_t *pValue)
{
    uint8_t aTx[2] = { bCmd, bSource };
    uint16_t wRxLen;
    uint16_t wStatus = x_mfc_acked(aTx, 2);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    wStatus = x_card(EXCHANGE_DEFAULT, pValue, 4, &wRxLen);
    if (wStatus != SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT))
    {
        return (wStatus == ERR_SUCCESS) ? SIM_STATUS(COMP_HAL, SAMX_ERR_MIFARE_NAK4) : wStatus;
    }
    aTx[0] = MFC_CMD_TRANSFER;
    aTx[1] = bDest;
    return x_mfc_acked(aTx, 2);
}

/* The Classic authentication of bBlock's sector: the SAM's key A or B in the card's frame with
 * the UID's 4 bytes; a card that goes silent refused the key. */
static uint16_t x_mfc_auth(int bDiversify, const uint8_t *pUid, uint8_t bKeyNo, uint8_t bKeyV, uint8_t bKeyType, uint8_t bBlock)
{
    uint8_t aTx[2 + MFC_KEY_LEN + 4];
    uint16_t wStatus;
    const uint8_t *pKey;
    const sim_card_t *pCard;

    if (bDiversify)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    if (pUid == NULL || (bKeyType != MFC_KEYA && bKeyType != MFC_KEYB))
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    wStatus = sam_mifare_key(bKeyNo, bKeyV, bKeyType, &pKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    aTx[0] = (uint8_t)((bKeyType == MFC_KEYA) ? MFC_CMD_AUTH_A : MFC_CMD_AUTH_B);
    aTx[1] = bBlock;
    memcpy(&aTx[2], pKey, MFC_KEY_LEN);
    memcpy(&aTx[2 + MFC_KEY_LEN], pUid, 4);
    pCard = sim_field_card(SIM_TECH_14443A);
    if (pCard == NULL || pCard->eState != CARD_ACTIVE)
    {
        pCard = NULL;
    }
    wStatus = x_mfc_acked(aTx, sizeof(aTx));
    return (wStatus == SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT) && pCard != NULL) ? SIM_STATUS(COMP_HAL, ERR_AUTH_ERROR) : wStatus;
}

/* READ of each block listed: 16 bytes each. */
static uint16_t x_mfc_read(const uint8_t *pBlocks, uint8_t bBlocksLength, uint8_t **ppData, uint16_t *pDataLength)
{
    uint8_t aTx[2] = { MFC_CMD_READ, 0 };
    uint16_t wRxLen, wStatus;
    uint8_t i;

    if (pBlocks == NULL || bBlocksLength == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bBlocksLength; i++)
    {
        aTx[1] = pBlocks[i];
        wStatus = x_card(EXCHANGE_DEFAULT, aTx, 2, &wRxLen);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
        if (wRxLen != SIM_MFC_BLOCK_SIZE)
        {
            return SIM_STATUS(COMP_HAL, (wRxLen == 1 && g_sim.aRx[0] == MFC_NAK) ? SAMX_ERR_MIFARE_NAK4 : SAMX_ERR_MIFARE_GEN);
        }
        memcpy(&s_aData[i * SIM_MFC_BLOCK_SIZE], g_sim.aRx, SIM_MFC_BLOCK_SIZE);
    }
    *ppData = s_aData;
    *pDataLength = (uint16_t)(bBlocksLength * SIM_MFC_BLOCK_SIZE);
    return ERR_SUCCESS;
}

/* [block, 16 bytes] (Ultralight: [page, 4 bytes]) each. */
static uint16_t x_mfc_write_blocks(const uint8_t *pData, uint8_t bDataLength, int bUltralight)
{
    uint8_t bRecord = (uint8_t)(bUltralight ? 5 : 1 + SIM_MFC_BLOCK_SIZE);
    uint16_t wStatus = ERR_SUCCESS;
    uint8_t i;

    if (pData == NULL || bDataLength == 0 || bDataLength % bRecord != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bDataLength && wStatus == ERR_SUCCESS; i = (uint8_t)(i + bRecord))
    {
        wStatus = x_mfc_write(pData[i], &pData[i + 1], bUltralight);
    }
    return wStatus;
}

/* [source, destination, value (4)] each. */
static uint16_t x_mfc_values(uint8_t bCmd, const uint8_t *pBlocks, uint8_t bBlockLength)
{
    uint16_t wStatus = ERR_SUCCESS;
    uint8_t i;

    if (pBlocks == NULL || bBlockLength == 0 || bBlockLength % 6 != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bBlockLength && wStatus == ERR_SUCCESS; i = (uint8_t)(i + 6))
    {
        wStatus = x_mfc_value(bCmd, pBlocks[i], pBlocks[i + 1], &pBlocks[i + 2]);
    }
    return wStatus;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_MfAuthenticate, (void *pDataParams, uint8_t bOption, const uint8_t *pUid, uint8_t bKeyNoM,
    uint8_t bKeyVM, uint8_t bKeyType, uint8_t bAuthBlockNo, uint8_t bDivBlockNo),
    (pDataParams, bOption, pUid, bKeyNoM, bKeyVM, bKeyType, bAuthBlockNo, bDivBlockNo))
{
    uint16_t wStatus;

    (void)bDivBlockNo;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    return x_mfc_auth(bOption & SAMX_MF_DIVERSIFY, pUid, bKeyNoM, bKeyVM, bKeyType, bAuthBlockNo);
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_MfRead, (void *pDataParams, uint8_t bOption, const uint8_t *pBlocks, uint8_t bBlocksLength,
    uint8_t **ppData, uint16_t *pDataLength), (pDataParams, bOption, pBlocks, bBlocksLength, ppData, pDataLength))
{
    uint16_t wStatus;

    (void)bOption;
    *pDataLength = 0;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    return x_mfc_read(pBlocks, bBlocksLength, ppData, pDataLength);
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_MfWrite, (void *pDataParams, uint16_t wOption, const uint8_t *pData, uint8_t bDataLength),
    (pDataParams, wOption, pData, bDataLength))
{
    uint16_t wStatus;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    return x_mfc_write_blocks(pData, bDataLength, (wOption & SAMX_MF_UL_WRITE) != 0);
}

/* [block, value (4), address byte, its inverse, twice] each: the value block value, its
 * inverse, value, then the address bytes. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfValueWrite, (void *pDataParams, const uint8_t *pBlocks, uint8_t bBlockLength),
    (pDataParams, pBlocks, bBlockLength))
{
    uint16_t wStatus = ERR_SUCCESS;
    uint8_t aBlock[SIM_MFC_BLOCK_SIZE];
    uint8_t i, k;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pBlocks == NULL || bBlockLength == 0 || bBlockLength % 9 != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bBlockLength && wStatus == ERR_SUCCESS; i = (uint8_t)(i + 9))
    {
        for (k = 0; k < 4; k++)
        {
            aBlock[k] = aBlock[k + 8] = pBlocks[i + 1 + k];
            aBlock[k + 4] = (uint8_t)~pBlocks[i + 1 + k];
        }
        memcpy(&aBlock[12], &pBlocks[i + 5], 4);
        wStatus = x_mfc_write(pBlocks[i], aBlock, 0);
    }
    return wStatus;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_MfIncrement, (void *pDataParams, const uint8_t *pBlocks, uint8_t bBlockLength),
    (pDataParams, pBlocks, bBlockLength))
{
    uint16_t wStatus;

    return x_hal(pDataParams, &wStatus) ? x_mfc_values(MFC_CMD_INCREMENT, pBlocks, bBlockLength) : wStatus;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_MfDecrement, (void *pDataParams, const uint8_t *pBlocks, uint8_t bBlockLength),
    (pDataParams, pBlocks, bBlockLength))
{
    uint16_t wStatus;

    return x_hal(pDataParams, &wStatus) ? x_mfc_values(MFC_CMD_DECREMENT, pBlocks, bBlockLength) : wStatus;
}

/* [source, destination] each. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfRestore, (void *pDataParams, const uint8_t *pBlocks, uint8_t bBlockLength),
    (pDataParams, pBlocks, bBlockLength))
{
    static const uint8_t aNone[4] = { 0 };
    uint16_t wStatus = ERR_SUCCESS;
    uint8_t i;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pBlocks == NULL || bBlockLength == 0 || bBlockLength % 2 != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bBlockLength && wStatus == ERR_SUCCESS; i = (uint8_t)(i + 2))
    {
        wStatus = x_mfc_value(MFC_CMD_RESTORE, pBlocks[i], pBlocks[i + 1], aNone);
    }
    return wStatus;
}

/* Authentication (when the command settings give the key), then READ of the blocks listed. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfAuthenticateRead, (void *pDataParams, uint16_t wOption, const uint8_t *pUid,
    uint8_t bCmdSettings, uint8_t bKeyNoM, uint8_t bKeyVM, uint8_t bKeyType, uint8_t bAuthBlockNo, uint8_t bDivBlockNo,
    const uint8_t *pBlocks, uint8_t bBlocksLength, uint8_t **ppData, uint16_t *pDataLength),
    (pDataParams, wOption, pUid, bCmdSettings, bKeyNoM, bKeyVM, bKeyType, bAuthBlockNo, bDivBlockNo, pBlocks, bBlocksLength,
    ppData, pDataLength))
{
    uint16_t wStatus;

    (void)wOption; (void)bDivBlockNo;
    *pDataLength = 0;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (!(bCmdSettings & SAMX_MF_KEY_INFO))
    {
        wStatus = x_mfc_auth(bCmdSettings & SAMX_MF_RW_DIVERSIFY, pUid, bKeyNoM, bKeyVM, bKeyType, bAuthBlockNo);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
    }
    return x_mfc_read(pBlocks, bBlocksLength, ppData, pDataLength);
}

/* Authentication (when the command settings give the key), then WRITE of [block, 16 bytes]
 * each. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfAuthenticateWrite, (void *pDataParams, uint16_t wOption, const uint8_t *pUid,
    uint8_t bCmdSettings, uint8_t bKeyNoM, uint8_t bKeyVM, uint8_t bKeyType, uint8_t bAuthBlockNo, uint8_t bDivBlockNo,
    const uint8_t *pBlocks, uint8_t bBlocksLength),
    (pDataParams, wOption, pUid, bCmdSettings, bKeyNoM, bKeyVM, bKeyType, bAuthBlockNo, bDivBlockNo, pBlocks, bBlocksLength))
{
    uint16_t wStatus;

    (void)wOption; (void)bDivBlockNo;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (!(bCmdSettings & SAMX_MF_KEY_INFO))
    {
        wStatus = x_mfc_auth(bCmdSettings & SAMX_MF_RW_DIVERSIFY, pUid, bKeyNoM, bKeyVM, bKeyType, bAuthBlockNo);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
    }
    return x_mfc_write_blocks(pBlocks, bBlocksLength, 0);
}

/* The sector trailer bBlockNo gets the SAM's key A of version bKeyVMA, the access conditions
 * (4 bytes with the general purpose byte) and its key B of version bKeyVMB, as far as the
 * authenticated key may write them. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfChangeKey, (void *pDataParams, uint8_t bKeyCompMeth, uint8_t bKeyNoM, uint8_t bKeyVMA,
    uint8_t bKeyVMB, uint8_t bBlockNo, const uint8_t *pAccessConditions, const uint8_t *pUid, uint8_t bDivBlockNo),
    (pDataParams, bKeyCompMeth, bKeyNoM, bKeyVMA, bKeyVMB, bBlockNo, pAccessConditions, pUid, bDivBlockNo))
{
    uint16_t wStatus;
    const uint8_t *pKeyA, *pKeyB;
    uint8_t aTrailer[SIM_MFC_BLOCK_SIZE];

    (void)pUid; (void)bDivBlockNo;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (bKeyCompMeth & SAMX_MF_CHANGE_DIVERSIFY)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    if (pAccessConditions == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    wStatus = sam_mifare_key(bKeyNoM, bKeyVMA, MFC_KEYA, &pKeyA);
    if (wStatus == ERR_SUCCESS)
    {
        wStatus = sam_mifare_key(bKeyNoM, bKeyVMB, MFC_KEYB, &pKeyB);
    }
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    memcpy(aTrailer, pKeyA, MFC_KEY_LEN);
    memcpy(&aTrailer[MFC_KEY_LEN], pAccessConditions, 4);
    memcpy(&aTrailer[MFC_KEY_LEN + 4], pKeyB, MFC_KEY_LEN);
    return x_mfc_write(bBlockNo, aTrailer, 0);
}

/* ------------------------------------------------------------------------------------------ */
/* MIFARE Ultralight C                                                                         */
/* ------------------------------------------------------------------------------------------ */

/* The Ultralight C's authentication in the stand-in's form (mful.h): the SAM's key in the
 * card's frame, which the card compares with its key and, when they match, stays authenticated
 * until the field goes down; a card that answers NAK refused the key. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_ULCAuthenticatePICC, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeyV,
    const uint8_t *pDivInput, uint8_t bDivInputLength), (pDataParams, bKeyNo, bKeyV, pDivInput, bDivInputLength))
{
    uint16_t wStatus;
    uint8_t aTx[2 + SAM_KEY_MAX_LEN] = { MFUL_CMD_ULC_AUTH, 0x00 };
    uint8_t bLen;
    uint16_t wKeyType, wRxLen;

    (void)pDivInput;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (bDivInputLength != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = x_key(bKeyNo, bKeyV, &aTx[2], &bLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (wKeyType != KEY_TYPE_2K3DES)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    wStatus = sim_mful_exchange(pDataParams, aTx, (uint16_t)(2 + bLen), g_sim.aRx, &wRxLen);
    return (wStatus == SIM_STATUS(COMP_PAL_MIFARE, 0x80)) ? SIM_STATUS(COMP_HAL, ERR_AUTH_ERROR) : x_status(wStatus);
}

/* ------------------------------------------------------------------------------------------ */
/* MIFARE Plus                                                                                 */
/* ------------------------------------------------------------------------------------------ */

/* A Plus command: the card's status byte in *pbReturn (0x90 = success), its data after it in
 * g_sim.aRx. */
static uint16_t x_mfp(const uint8_t *pTx, uint16_t wTxLen, uint8_t *pbReturn, uint16_t *pwRxLen)
{
    uint16_t wStatus = x_card(EXCHANGE_DEFAULT, pTx, wTxLen, pwRxLen);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (*pwRxLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_MFP_GEN);
    }
    *pbReturn = g_sim.aRx[0];
    return (g_sim.aRx[0] == MFP_RSP_OK) ? ERR_SUCCESS : SIM_STATUS(COMP_HAL, SAM_ERR_MFP_GEN);
}

/* The plain command the Plus takes for a read (0x30..0x37), a write (0xA0..0xA3) or a MACed
 * value command (the odd ones from 0xB1); others as they are. */
static uint8_t x_mfp_plain(uint8_t bCmd)
{
    if (bCmd >= 0x30 && bCmd <= 0x37)
    {
        return MFP_CMD_READ;
    }
    if (bCmd >= 0xA0 && bCmd <= 0xA3)
    {
        return MFP_CMD_WRITE;
    }
    return (uint8_t)((bCmd >= 0xB1 && bCmd <= 0xB9 && (bCmd & 1)) ? bCmd - 1 : bCmd);
}

/* [bCmd, block (2, LSB first), the SAM's AES key]: an authentication or a key change. */
static uint16_t x_mfp_key(uint8_t bCmd, uint16_t wBlockNo, uint8_t bKeyNo, uint8_t bKeyV, uint8_t bDivInputLength,
    uint8_t *pPiccReturnCode)
{
    uint8_t aTx[3 + MFP_BLOCK_SIZE] = { bCmd, (uint8_t)(wBlockNo & 0xFF), (uint8_t)(wBlockNo >> 8) };
    const uint8_t *pKey;
    uint16_t wRxLen, wStatus;

    if (bDivInputLength != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = sam_aes_key(bKeyNo, bKeyV, &pKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    memcpy(&aTx[3], pKey, MFP_BLOCK_SIZE);
    return x_mfp(aTx, sizeof(aTx), pPiccReturnCode, &wRxLen);
}

/* A command as given, its first byte the plain command the Plus takes. */
static uint16_t x_mfp_combined(const uint8_t *pCmd, uint8_t bLen, uint8_t *pPiccReturnCode, uint16_t *pwRxLen)
{
    uint8_t aTx[256];

    if (pCmd == NULL || bLen == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    memcpy(aTx, pCmd, bLen);
    aTx[0] = x_mfp_plain(aTx[0]);
    return x_mfp(aTx, bLen, pPiccReturnCode, pwRxLen);
}

/* [block (2, LSB first), 16 bytes] each, written in personalization (SL0). */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfpWritePerso, (void *pDataParams, const uint8_t *pValues, uint8_t bValuesLength,
    uint8_t *pPiccReturnCode), (pDataParams, pValues, bValuesLength, pPiccReturnCode))
{
    uint16_t wStatus = ERR_SUCCESS;
    uint8_t aTx[3 + MFP_BLOCK_SIZE] = { MFP_CMD_WRITE_PERSO };
    uint16_t wRxLen;
    uint8_t i;

    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pValues == NULL || bValuesLength == 0 || bValuesLength % (2 + MFP_BLOCK_SIZE) != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    for (i = 0; i < bValuesLength && wStatus == ERR_SUCCESS; i = (uint8_t)(i + 2 + MFP_BLOCK_SIZE))
    {
        memcpy(&aTx[1], &pValues[i], 2 + MFP_BLOCK_SIZE);
        wStatus = x_mfp(aTx, sizeof(aTx), pPiccReturnCode, &wRxLen);
    }
    return wStatus;
}

/* First (option bit 0) or following authentication with the key at block wBlockNo: the SAM's
 * AES key in the card's frame. The stand-in's card gives no capabilities: both come back 0. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfpAuthenticate, (void *pDataParams, uint8_t bOption, uint8_t bKeyNo, uint8_t bKeyV,
    uint16_t wBlockNo, const uint8_t *pPcdCapsIn, uint8_t bPcdCapsInLength, const uint8_t *pDivInput, uint8_t bDivInputLength,
    uint8_t *pPcdCapsOut, uint8_t *pPdCaps, uint8_t *pPiccReturnCode), (pDataParams, bOption, bKeyNo, bKeyV, wBlockNo,
    pPcdCapsIn, bPcdCapsInLength, pDivInput, bDivInputLength, pPcdCapsOut, pPdCaps, pPiccReturnCode))
{
    uint16_t wStatus;

    (void)pPcdCapsIn; (void)bPcdCapsInLength; (void)pDivInput;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    wStatus = x_mfp_key((uint8_t)((bOption & SAMX_MFP_FIRST_AUTH) ? MFP_CMD_FIRST_AUTH : MFP_CMD_FOLLOWING_AUTH), wBlockNo,
        bKeyNo, bKeyV, bDivInputLength, pPiccReturnCode);
    if (wStatus == ERR_SUCCESS)
    {
        memset(pPcdCapsOut, 0, 6);
        memset(pPdCaps, 0, 6);
    }
    return wStatus;
}

/* A read command (or another command whose answer is read): the data the card answers. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfpCombinedRead, (void *pDataParams, uint16_t wOption, const uint8_t *pPlainCommand,
    uint8_t bPlainCommandLength, uint8_t **ppData, uint16_t *pDataLength, uint8_t *pPiccReturnCode),
    (pDataParams, wOption, pPlainCommand, bPlainCommandLength, ppData, pDataLength, pPiccReturnCode))
{
    uint16_t wStatus;
    uint16_t wRxLen;

    (void)wOption;
    *pDataLength = 0;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    wStatus = x_mfp_combined(pPlainCommand, bPlainCommandLength, pPiccReturnCode, &wRxLen);
    if (wStatus == ERR_SUCCESS)
    {
        *ppData = &g_sim.aRx[1];
        *pDataLength = (uint16_t)(wRxLen - 1);
    }
    return wStatus;
}

/* A write or value command. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfpCombinedWrite, (void *pDataParams, uint16_t wOption, const uint8_t *pData,
    uint8_t bDataLength, uint8_t *pPiccReturnCode), (pDataParams, wOption, pData, bDataLength, pPiccReturnCode))
{
    uint16_t wStatus;
    uint16_t wRxLen;

    (void)wOption;
    return x_hal(pDataParams, &wStatus) ? x_mfp_combined(pData, bDataLength, pPiccReturnCode, &wRxLen) : wStatus;
}

/* The key block wBlockNo (0xA0, MACed 0xA1) gets the SAM's AES key. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfpChangeKey, (void *pDataParams, uint8_t bCmd, uint16_t wBlockNo, uint8_t bKeyNo,
    uint8_t bKeyV, const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t *pPiccReturnCode),
    (pDataParams, bCmd, wBlockNo, bKeyNo, bKeyV, pDivInput, bDivInputLength, pPiccReturnCode))
{
    uint16_t wStatus;

    (void)pDivInput;
    return x_hal(pDataParams, &wStatus)
        ? x_mfp_key(x_mfp_plain(bCmd), wBlockNo, bKeyNo, bKeyV, bDivInputLength, pPiccReturnCode) : wStatus;
}

/* The proximity check of the card the SAM holds in layer 4: its proximity check key (a Plus's
 * block 0xA001) is the SAM's, or the card refuses it. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfpProximityCheck, (void *pDataParams, uint8_t bOption, uint8_t bKeyNo, uint8_t bKeyV,
    uint8_t bBlCnt, const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t *pPiccReturnCode),
    (pDataParams, bOption, bKeyNo, bKeyV, bBlCnt, pDivInput, bDivInputLength, pPiccReturnCode))
{
    uint16_t wStatus;
    uint8_t bKeyLen, bIidLen;
    const uint8_t *pKey, *pCardKey, *pIid;
    sim_card_t *pCard;

    (void)bOption; (void)bBlCnt; (void)pDivInput;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (bDivInputLength != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = sam_aes_key(bKeyNo, bKeyV, &pKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if ((pCard = x_l4_card()) == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    sim_clock(SIM_TECH_14443A, 16, 16);
    pCardKey = sim_vc_key(pCard, MFP_VC_PROXIMITY_KEY, &bKeyLen, &pIid, &bIidLen);
    *pPiccReturnCode = (pCardKey != NULL && bKeyLen == MFP_BLOCK_SIZE && memcmp(pCardKey, pKey, MFP_BLOCK_SIZE) == 0)
        ? MFP_RSP_OK : MFP_RSP_AUTH;
    return (*pPiccReturnCode == MFP_RSP_OK) ? ERR_SUCCESS : SIM_STATUS(COMP_HAL, SAM_ERR_MFP_GEN);
}

/* IIDs (16 bytes each) offered to the card the SAM holds in layer 4; with TX chaining more
 * follow. The last part ends the round: the card answers, and when it took one of the IIDs (the
 * first that is its own) the card info is that IID's index and the card's UID. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfpVirtualCardSupport, (void *pDataParams, uint16_t wOption, const uint8_t *pData,
    uint8_t bDataLength, const uint8_t *pPcdCapabilities, uint8_t bPcdCapabilitiesLength, uint8_t **ppSupportedCardInfo,
    uint16_t *pSupportedCardInfoLength, uint8_t *pPiccReturnCode), (pDataParams, wOption, pData, bDataLength,
    pPcdCapabilities, bPcdCapabilitiesLength, ppSupportedCardInfo, pSupportedCardInfoLength, pPiccReturnCode))
{
    uint16_t wStatus;
    uint8_t bKeyLen, bIidLen, i;
    const uint8_t *pIid;
    sim_card_t *pCard;
    uint8_t *pInfo = sam_get()->aRx;

    (void)pPcdCapabilities; (void)bPcdCapabilitiesLength;
    *pSupportedCardInfoLength = 0;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (pData == NULL || bDataLength == 0 || bDataLength % MFP_IID_LEN != 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    if ((pCard = x_l4_card()) == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    sim_vc_key(pCard, MFP_VC_SELECT_KEY, &bKeyLen, &pIid, &bIidLen);
    for (i = 0; i < bDataLength; i = (uint8_t)(i + MFP_IID_LEN), s_wVcOffered++)
    {
        sim_clock(SIM_TECH_14443A, 1 + MFP_IID_LEN, 1);
        if (s_iVcTaken < 0 && pIid != NULL && bIidLen == MFP_IID_LEN && memcmp(&pData[i], pIid, MFP_IID_LEN) == 0)
        {
            s_iVcTaken = (int16_t)s_wVcOffered;
        }
    }
    if (wOption & EXCHANGE_TXCHAINING)
    {
        return ERR_SUCCESS;
    }
    *pPiccReturnCode = MFP_RSP_OK;
    if (s_iVcTaken >= 0)
    {
        pInfo[0] = (uint8_t)s_iVcTaken;
        memcpy(&pInfo[1], pCard->pProfile->aUid, pCard->pProfile->bUidLen);
        *ppSupportedCardInfo = pInfo;
        *pSupportedCardInfoLength = (uint16_t)(1 + pCard->pProfile->bUidLen);
    }
    s_wVcOffered = 0;
    s_iVcTaken = -1;
    return ERR_SUCCESS;
}

/* The card the SAM holds in layer 4 selects its virtual card of that IID when the SAM's key is
 * its select VC key (a Plus's block 0xA000). */
SIM_LOGGED(phhalHw_SamAV2_Cmd_MfpSelectVirtualCard, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeyV, const uint8_t *pIid,
    const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t *pPiccReturnCode),
    (pDataParams, bKeyNo, bKeyV, pIid, pDivInput, bDivInputLength, pPiccReturnCode))
{
    uint16_t wStatus;
    uint8_t bKeyLen, bIidLen;
    const uint8_t *pKey, *pCardKey, *pCardIid;
    sim_card_t *pCard;

    (void)pDivInput;
    if (!x_hal(pDataParams, &wStatus))
    {
        return wStatus;
    }
    if (bDivInputLength != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    if (pIid == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    wStatus = sam_aes_key(bKeyNo, bKeyV, &pKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if ((pCard = x_l4_card()) == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    sim_clock(SIM_TECH_14443A, 1 + MFP_IID_LEN + 8, 1);
    pCardKey = sim_vc_key(pCard, MFP_VC_SELECT_KEY, &bKeyLen, &pCardIid, &bIidLen);
    if (pCardIid == NULL || bIidLen != MFP_IID_LEN || memcmp(pIid, pCardIid, MFP_IID_LEN) != 0)
    {
        *pPiccReturnCode = MFP_RSP_NOT_ALLOWED;
    }
    else
    {
        *pPiccReturnCode = (pCardKey != NULL && bKeyLen == MFP_BLOCK_SIZE && memcmp(pCardKey, pKey, MFP_BLOCK_SIZE) == 0)
            ? MFP_RSP_OK : MFP_RSP_AUTH;
    }
    return (*pPiccReturnCode == MFP_RSP_OK) ? ERR_SUCCESS : SIM_STATUS(COMP_HAL, SAM_ERR_MFP_GEN);
}
