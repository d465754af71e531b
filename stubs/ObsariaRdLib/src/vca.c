/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The virtual card layer (alVca Sw; its Init and SetApplicationType are in stack.c) and the
 * virtual card of the MIFARE Plus and the DESFire EV2 in the field: card selection by
 * installation identifier (IID), select and deselect of the virtual card, the proximity check,
 * and ISO SELECT of the IID with ISO EXTERNAL AUTHENTICATE. The card's side is answered here from
 * the card's own state, which its family hands over:
 * - a Plus (mfp.c) in SL3: the IID in block 0xB001 and the keys in 0xA000 (select VC), 0xA001
 *   (proximity check), 0xA080 and 0xA081 (VC polling ENC and MAC), as WritePerso put them;
 * - a DESFire EV2 (mfdf.c): the IID that Set Configuration option 0x06 stored; every VC key is its
 *   PICC master key, the one PICC-level key the card keeps.
 * No cryptography: a key matches when the key store's key is the card's; what the card would
 * encrypt (the FCI of the ISO SELECT) is masked with its select key (the mask is its own inverse),
 * and what it would check by a MAC it checks by comparing the data and the keys.
 */
#include <stdlib.h>
#include <string.h>

#include "mfp.h"

#define VCA_ID                  ((COMP_AL << 8) | 0x05)     /* the layer's id (stack.c) */

/* alVca.Error */
#define VCA_ERR_FORMAT          0x81
#define VCA_ERR_AUTH            0x82
#define VCA_ERR_ISO7816         0x86    /* the card's ISO 7816 status was not 9000 */

#define VCA_IID_LEN             16
#define VCA_CHAL_LEN            32      /* random challenge and VC data, 16 bytes each */
#define VCA_FCI_LEN             (4 + VCA_CHAL_LEN)
#define VCA_RESPONSE_US         86      /* the card's response time (reader.c's sim_clock) */

enum { VC_KEY_SELECT, VC_KEY_PROXIMITY, VC_KEY_POLL_ENC, VC_KEY_POLL_MAC, VC_NUM_KEYS };

/* What the DESFire family hands over (mfdf.c). */
const uint8_t *sim_mfdf_vc(sim_card_t *pCard, const uint8_t **ppIid, uint8_t *pbIidLen, uint8_t *pbKeyLen);

/* The virtual card of the card in the field. */
typedef struct
{
    sim_card_t    *pCard;
    const uint8_t *pIid;                /* NULL: the card has none */
    uint8_t        bIidLen;
    const uint8_t *apKey[VC_NUM_KEYS];  /* NULL: the card has no such key */
    uint8_t        abKeyLen[VC_NUM_KEYS];
} vc_card_t;

/* The layer's card selection. */
typedef struct
{
    uint16_t wOffered;                  /* IIDs offered in this round */
    int16_t  iMatch;                    /* the one the card took (its IID, with its polling keys), -1: none */
    uint8_t  bAnswered;                 /* VcSupportLast ended the round: the card answered */
    uint16_t wNumValid;                 /* what FinalizeCardSelection found: 0, or 1 (one card in the field) */
    uint16_t wValidIidIndex;
    uint8_t  aVcUid[7], bVcUidLen;
} vca_t;

/* The challenge the card's last ISO SELECT handed out, which ISO EXTERNAL AUTHENTICATE answers. */
static sim_card_t *s_pChalCard;
static uint8_t s_aChal[VCA_CHAL_LEN];

static uint32_t s_dwSeed = 0x5EED2F6Eu;

/* ------------------------------------------------------------------------------------------ */
/* Helpers                                                                                    */
/* ------------------------------------------------------------------------------------------ */

/* The virtual card of a card (card.h): a Plus's blocks, or a DESFire EV2's IID and PICC master
 * key. */
const uint8_t *sim_vc_key(sim_card_t *pCard, uint16_t wKeyBlock, uint8_t *pbKeyLen, const uint8_t **ppIid, uint8_t *pbIidLen)
{
    *ppIid = NULL;
    *pbIidLen = 0;
    if (pCard->pMfp != NULL)
    {
        *ppIid = sim_mfp_vc_block(pCard, MFP_INSTALLATION_ID);
        *pbIidLen = VCA_IID_LEN;
        *pbKeyLen = MFP_BLOCK_SIZE;
        return sim_mfp_vc_block(pCard, wKeyBlock);
    }
    return (pCard->pMfdf != NULL) ? sim_mfdf_vc(pCard, ppIid, pbIidLen, pbKeyLen) : NULL;
}

/* The card in the field, active in ISO14443-4, and its virtual card; one command of wTxLen
 * bytes answered with wRxLen. A card that is not there gives no answer. */
static uint16_t vc_card(vc_card_t *pVc, uint16_t wTxLen, uint16_t wRxLen)
{
    static const uint16_t awBlock[VC_NUM_KEYS] = { MFP_VC_SELECT_KEY, MFP_VC_PROXIMITY_KEY, MFP_VC_POLL_ENC_KEY, MFP_VC_POLL_MAC_KEY };
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    int i;

    memset(pVc, 0, sizeof(*pVc));
    if (pCard == NULL || pCard->eState != CARD_ACTIVE || !pCard->bLayer4)
    {
        sim_clock(SIM_TECH_14443A, (uint16_t)(wTxLen + 3), 0);
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    sim_clock(SIM_TECH_14443A, (uint16_t)(wTxLen + 3), (uint16_t)(wRxLen + 3));
    pVc->pCard = pCard;
    for (i = 0; i < VC_NUM_KEYS; i++)
    {
        pVc->apKey[i] = sim_vc_key(pCard, awBlock[i], &pVc->abKeyLen[i], &pVc->pIid, &pVc->bIidLen);
    }
    return ERR_SUCCESS;
}

/* The key store's key (wKeyNo, wKeyVersion) of the layer is the card's key. */
static int vc_key_ok(const sim_obj_t *pObj, uint16_t wKeyNo, uint16_t wKeyVersion, const vc_card_t *pVc, int iKey)
{
    uint8_t aKey[24], bLen;
    uint16_t wKeyType;

    return pVc->apKey[iKey] != NULL
        && sim_keystore_get(pObj->apLower[1], wKeyNo, wKeyVersion, aKey, &bLen, &wKeyType) == ERR_SUCCESS
        && bLen == pVc->abKeyLen[iKey] && memcmp(aKey, pVc->apKey[iKey], bLen) == 0;
}

/* The card's "encryption" of its challenge: masked with the key and a fixed run of bytes, so
 * that a zero key changes it too; it is its own inverse. */
static void vc_mask(const uint8_t *pKey, uint8_t bKeyLen, const uint8_t *pIn, uint8_t *pOut)
{
    uint8_t i;

    for (i = 0; i < VCA_CHAL_LEN; i++)
    {
        pOut[i] = (uint8_t)(pIn[i] ^ pKey[i % bKeyLen] ^ (uint8_t)(0xA5 + 11 * i));
    }
}

static vca_t *vca_state(void *pDataParams, sim_obj_t **ppObj)
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL || pObj->wComp != VCA_ID)
    {
        return NULL;
    }
    if (pObj->pState == NULL)
    {
        pObj->pState = calloc(1, sizeof(vca_t));
        if (pObj->pState != NULL)
        {
            ((vca_t *)pObj->pState)->iMatch = -1;
        }
    }
    *ppObj = pObj;
    return (vca_t *)pObj->pState;
}

/* One IID offered to the card (VC support): the card takes the first that is its own, when the
 * polling keys of that IID are its keys. The first offer after a VcSupportLast starts a new round. */
static uint16_t vc_offer(void *pDataParams, const uint8_t *pIid, uint16_t wKeyEncNumber, uint16_t wKeyEncVersion,
    uint16_t wKeyMacNumber, uint16_t wKeyMacVersion, vca_t **ppVca, vc_card_t *pVc)
{
    sim_obj_t *pObj;
    vca_t *pVca = vca_state(pDataParams, &pObj);
    uint16_t wStatus;

    if (pVca == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (pIid == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    wStatus = vc_card(pVc, 1 + VCA_IID_LEN, 1);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (pVca->bAnswered)
    {
        pVca->wOffered = 0;
        pVca->iMatch = -1;
        pVca->bAnswered = 0;
    }
    if (pVca->iMatch < 0 && pVc->pIid != NULL && pVc->bIidLen == VCA_IID_LEN && memcmp(pIid, pVc->pIid, VCA_IID_LEN) == 0
        && vc_key_ok(pObj, wKeyEncNumber, wKeyEncVersion, pVc, VC_KEY_POLL_ENC)
        && vc_key_ok(pObj, wKeyMacNumber, wKeyMacVersion, pVc, VC_KEY_POLL_MAC))
    {
        pVca->iMatch = (int16_t)pVca->wOffered;
    }
    pVca->wOffered++;
    *ppVca = pVca;
    return ERR_SUCCESS;
}

/* The proximity check: the card's key is the one the layer uses, or it is refused. The random
 * numbers exchanged come back as RndC, then the card's RndR. */
static uint16_t vc_proximity_check(void *pDataParams, uint8_t bGenerateRndC, const uint8_t *pRndC, uint8_t bLen,
    uint8_t bNumSteps, uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t *pRndRC)
{
    sim_obj_t *pObj;
    vc_card_t sVc;
    uint16_t wStatus;

    if (vca_state(pDataParams, &pObj) == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (bNumSteps == 0 || bNumSteps > bLen || (!bGenerateRndC && pRndC == NULL) || pRndRC == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    wStatus = vc_card(&sVc, (uint16_t)(bLen + 2 * bNumSteps + 8), (uint16_t)(bLen + 8));
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (!vc_key_ok(pObj, wKeyNumber, wKeyVersion, &sVc, VC_KEY_PROXIMITY))
    {
        return SIM_STATUS(COMP_AL, VCA_ERR_AUTH);
    }
    if (bGenerateRndC)
    {
        sim_random(&s_dwSeed, pRndRC, bLen);
    }
    else
    {
        memcpy(pRndRC, pRndC, bLen);
    }
    sim_random(&s_dwSeed, &pRndRC[bLen], bLen);
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Card selection                                                                             */
/* ------------------------------------------------------------------------------------------ */

/* The card keeps the IIDs of a round that has not ended with VcSupportLast. */
SIM_LOGGED(phalVca_StartCardSelection, (void *pDataParams), (pDataParams))
{
    sim_obj_t *pObj;

    if (vca_state(pDataParams, &pObj) == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    return ERR_SUCCESS;
}

SIM_LOGGED(phalVca_VcSupport, (void *pDataParams, const uint8_t *pIid, uint16_t wKeyEncNumber, uint16_t wKeyEncVersion,
    uint16_t wKeyMacNumber, uint16_t wKeyMacVersion), (pDataParams, pIid, wKeyEncNumber, wKeyEncVersion, wKeyMacNumber,
    wKeyMacVersion))
{
    vca_t *pVca;
    vc_card_t sVc;

    return vc_offer(pDataParams, pIid, wKeyEncNumber, wKeyEncVersion, wKeyMacNumber, wKeyMacVersion, &pVca, &sVc);
}

/* The last IID of the round: the card answers, with its UID when it took one of the IIDs. The
 * capabilities the reader gives change nothing here. */
SIM_LOGGED(phalVca_VcSupportLast, (void *pDataParams, const uint8_t *pIid, uint8_t bLenCap, const uint8_t *pPcdCapabilities,
    uint16_t wKeyEncNumber, uint16_t wKeyEncVersion, uint16_t wKeyMacNumber, uint16_t wKeyMacVersion), (pDataParams, pIid,
    bLenCap, pPcdCapabilities, wKeyEncNumber, wKeyEncVersion, wKeyMacNumber, wKeyMacVersion))
{
    vca_t *pVca;
    vc_card_t sVc;
    uint16_t wStatus = vc_offer(pDataParams, pIid, wKeyEncNumber, wKeyEncVersion, wKeyMacNumber, wKeyMacVersion, &pVca, &sVc);

    (void)bLenCap; (void)pPcdCapabilities;
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    pVca->bAnswered = 1;
    if (pVca->iMatch >= 0)
    {
        pVca->bVcUidLen = (uint8_t)((sVc.pCard->pProfile->bUidLen < 7) ? sVc.pCard->pProfile->bUidLen : 7);
        memcpy(pVca->aVcUid, sVc.pCard->pProfile->aUid, pVca->bVcUidLen);
    }
    return ERR_SUCCESS;
}

SIM_LOGGED(phalVca_FinalizeCardSelection, (void *pDataParams, uint16_t *pNumValidIids), (pDataParams, pNumValidIids))
{
    sim_obj_t *pObj;
    vca_t *pVca = vca_state(pDataParams, &pObj);

    if (pVca == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    pVca->wNumValid = (uint16_t)((pVca->bAnswered && pVca->iMatch >= 0) ? 1 : 0);
    pVca->wValidIidIndex = (uint16_t)pVca->iMatch;
    *pNumValidIids = pVca->wNumValid;
    return ERR_SUCCESS;
}

/* A valid IID of the last selection: its index among those offered and the card's UID. The
 * stand-in's cards give no info bits and no capabilities. */
SIM_LOGGED(phalVca_GetIidInfo, (void *pDataParams, uint16_t wValidIidIndex, uint16_t *pIidIndex, uint8_t *pVcUidSize,
    uint8_t *pVcUid, uint8_t *pInfo, uint8_t *pPdCapabilities), (pDataParams, wValidIidIndex, pIidIndex, pVcUidSize,
    pVcUid, pInfo, pPdCapabilities))
{
    sim_obj_t *pObj;
    vca_t *pVca = vca_state(pDataParams, &pObj);

    if (pVca == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (wValidIidIndex >= pVca->wNumValid)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    *pIidIndex = pVca->wValidIidIndex;
    *pVcUidSize = pVca->bVcUidLen;
    memcpy(pVcUid, pVca->aVcUid, pVca->bVcUidLen);
    *pInfo = 0x00;
    pPdCapabilities[0] = 0x00;
    pPdCapabilities[1] = 0x00;
    return ERR_SUCCESS;
}

/* Selects a valid IID of the last selection: the card takes its select VC key. */
SIM_LOGGED(phalVca_SelectVc, (void *pDataParams, uint16_t wValidIidIndex, uint16_t wKeyNumber, uint16_t wKeyVersion),
    (pDataParams, wValidIidIndex, wKeyNumber, wKeyVersion))
{
    sim_obj_t *pObj;
    vca_t *pVca = vca_state(pDataParams, &pObj);
    vc_card_t sVc;
    uint16_t wStatus;

    if (pVca == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (wValidIidIndex >= pVca->wNumValid)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    wStatus = vc_card(&sVc, 1 + 8, 1);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    return vc_key_ok(pObj, wKeyNumber, wKeyVersion, &sVc, VC_KEY_SELECT) ? ERR_SUCCESS : SIM_STATUS(COMP_AL, VCA_ERR_AUTH);
}

/* The card leaves its virtual card; nothing stays selected. */
SIM_LOGGED(phalVca_DeselectVc, (void *pDataParams), (pDataParams))
{
    sim_obj_t *pObj;
    vc_card_t sVc;

    if (vca_state(pDataParams, &pObj) == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    return vc_card(&sVc, 1, 1);
}

/* ------------------------------------------------------------------------------------------ */
/* Proximity check                                                                            */
/* ------------------------------------------------------------------------------------------ */

/* The MIFARE Plus check: 7 random bytes each way; pUsedRndC gets the 14. */
SIM_LOGGED(phalVca_ProximityCheck, (void *pDataParams, uint8_t bGenerateRndC, const uint8_t *pRndC, uint8_t bPps1,
    uint8_t bNumSteps, uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t *pUsedRndC), (pDataParams, bGenerateRndC, pRndC,
    bPps1, bNumSteps, wKeyNumber, wKeyVersion, pUsedRndC))
{
    (void)bPps1;
    return vc_proximity_check(pDataParams, bGenerateRndC, pRndC, 7, bNumSteps, wKeyNumber, wKeyVersion, pUsedRndC);
}

/* The EV1 / EV2 check: 8 random bytes each way (bit 0 of bOption: the layer makes RndC); the
 * card names no bit rate change (option 0, PPS1 left as given) and publishes its response time
 * in microseconds, MSB first; pResponse gets the 16 bytes. */
SIM_LOGGED(phalVca_ProximityCheckNew, (void *pDataParams, uint8_t bOption, const uint8_t *pPrndC, uint8_t bNumSteps,
    uint16_t wKeyNumber, uint16_t wKeyVersion, const uint8_t *pDivInput, uint8_t bDivInputLen, uint8_t *pOption,
    uint8_t *pPubRespTime, uint8_t *pPps1, uint8_t *pResponse, uint16_t *pRespLen), (pDataParams, bOption, pPrndC, bNumSteps,
    wKeyNumber, wKeyVersion, pDivInput, bDivInputLen, pOption, pPubRespTime, pPps1, pResponse, pRespLen))
{
    uint16_t wStatus = vc_proximity_check(pDataParams, (uint8_t)(bOption & 0x01), pPrndC, 8, bNumSteps, wKeyNumber,
        wKeyVersion, pResponse);

    (void)pDivInput; (void)bDivInputLen; (void)pPps1;
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    *pOption = 0x00;
    pPubRespTime[0] = (uint8_t)(VCA_RESPONSE_US >> 8);
    pPubRespTime[1] = (uint8_t)VCA_RESPONSE_US;
    *pRespLen = 16;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* ISO SELECT of the IID and ISO EXTERNAL AUTHENTICATE                                        */
/* ------------------------------------------------------------------------------------------ */

/* Selection by DF name (control 0x04) of the card's IID: the card answers the FCI
 * 6F 22 85 20 and 32 bytes, a fresh random challenge and its VC data (its UID, zero padded),
 * masked with its select key. Another name is not found. The keys given here are not used. */
SIM_LOGGED(phalVca_IsoSelect, (void *pDataParams, uint8_t bSelectionControl, uint8_t bOption, uint8_t bDFnameLen,
    const uint8_t *pDFname, const uint8_t *pDivInput, uint8_t bDivInputLen, uint8_t bEncKeyNo, uint8_t bEncKeyVer,
    uint8_t bMacKeyNo, uint8_t bMacKeyVer, uint8_t *pResponse, uint16_t *pRespLen), (pDataParams, bSelectionControl,
    bOption, bDFnameLen, pDFname, pDivInput, bDivInputLen, bEncKeyNo, bEncKeyVer, bMacKeyNo, bMacKeyVer, pResponse,
    pRespLen))
{
    sim_obj_t *pObj;
    vc_card_t sVc;
    uint16_t wStatus;

    (void)bOption; (void)pDivInput; (void)bDivInputLen; (void)bEncKeyNo; (void)bEncKeyVer; (void)bMacKeyNo; (void)bMacKeyVer;
    *pRespLen = 0;
    if (vca_state(pDataParams, &pObj) == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (bSelectionControl != 0x04 || pDFname == NULL || bDFnameLen == 0)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    wStatus = vc_card(&sVc, (uint16_t)(5 + bDFnameLen), VCA_FCI_LEN + 2);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    s_pChalCard = NULL;
    if (sVc.pIid == NULL || sVc.apKey[VC_KEY_SELECT] == NULL || bDFnameLen != sVc.bIidLen
        || memcmp(pDFname, sVc.pIid, bDFnameLen) != 0)
    {
        return SIM_STATUS(COMP_AL, VCA_ERR_ISO7816);
    }
    sim_random(&s_dwSeed, s_aChal, 16);
    memset(&s_aChal[16], 0, 16);
    memcpy(&s_aChal[16], sVc.pCard->pProfile->aUid, sVc.pCard->pProfile->bUidLen);
    s_pChalCard = sVc.pCard;
    pResponse[0] = 0x6F;
    pResponse[1] = VCA_FCI_LEN - 2;
    pResponse[2] = 0x85;
    pResponse[3] = VCA_CHAL_LEN;
    vc_mask(sVc.apKey[VC_KEY_SELECT], sVc.abKeyLen[VC_KEY_SELECT], s_aChal, &pResponse[4]);
    *pRespLen = VCA_FCI_LEN;
    return ERR_SUCCESS;
}

/* The FCI of the ISO SELECT unmasked with the key store's key: the random challenge and the VC
 * data, 16 bytes each. */
SIM_LOGGED(phalVca_DecryptResponse, (void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVersion, const uint8_t *pInData,
    uint8_t *pRandChal, uint8_t *pVCData), (pDataParams, wKeyNo, wKeyVersion, pInData, pRandChal, pVCData))
{
    sim_obj_t *pObj;
    uint8_t aKey[24], bLen, aPlain[VCA_CHAL_LEN];
    uint16_t wKeyType, wStatus;

    if (vca_state(pDataParams, &pObj) == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (pInData == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    if (pInData[0] != 0x6F || pInData[1] != VCA_FCI_LEN - 2 || pInData[2] != 0x85 || pInData[3] != VCA_CHAL_LEN)
    {
        return SIM_STATUS(COMP_AL, VCA_ERR_FORMAT);
    }
    wStatus = sim_keystore_get(pObj->apLower[1], wKeyNo, wKeyVersion, aKey, &bLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    vc_mask(aKey, bLen, &pInData[4], aPlain);
    memcpy(pRandChal, aPlain, 16);
    memcpy(pVCData, &aPlain[16], 16);
    return ERR_SUCCESS;
}

/* The challenge and VC data sent back under the key store's key: the card takes them when they
 * are what its last ISO SELECT handed out and the key is its select key; either way the
 * challenge is spent. */
SIM_LOGGED(phalVca_IsoExternalAuthenticate, (void *pDataParams, const uint8_t *pInData, uint16_t wKeyNumber,
    uint16_t wKeyVersion), (pDataParams, pInData, wKeyNumber, wKeyVersion))
{
    sim_obj_t *pObj;
    vc_card_t sVc;
    uint16_t wStatus;
    int bOk;

    if (vca_state(pDataParams, &pObj) == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (pInData == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    wStatus = vc_card(&sVc, 5 + VCA_CHAL_LEN, 2);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    bOk = s_pChalCard == sVc.pCard && memcmp(pInData, s_aChal, VCA_CHAL_LEN) == 0
        && vc_key_ok(pObj, wKeyNumber, wKeyVersion, &sVc, VC_KEY_SELECT);
    s_pChalCard = NULL;
    return bOk ? ERR_SUCCESS : SIM_STATUS(COMP_AL, VCA_ERR_AUTH);
}

/* The layer's settings (wrapped mode, extended APDU, ...); a setting never set reads 0. */
SIM_LOGGED(phalVca_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    return sim_obj_set_config(pDataParams, COMP_AL, wConfig, wValue);
}
