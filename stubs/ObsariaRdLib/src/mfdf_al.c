/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The DESFire application layers the program calls (EV1, EV2 and Light), the NTAG 413 DNA and
 * 424 DNA layers, and the TMI collection the EV2 and Light layers feed. Each function builds the
 * card's native command or ISO 7816-4 APDU, sends it through the ISO14443-4 layer to the card in
 * the field (mfdf.c, ntagdna.c), follows 0xAF frames and turns the card's status into the layer's
 * status; the card's own error code (or ISO status word) is then read with GetConfig(0xA1),
 * which after a success holds the length of the answer. Keys come from the key store the layer was given; mfdf.h says what stands in for
 * the card's secure messaging. Diversification and the communication modes have no effect.
 */
#include <stdlib.h>
#include <string.h>

#include "sim.h"
#include "mfdf.h"

/* The component the program's error handling reads DESFire statuses under. */
#define COMP_AL_MFDF            0x07
#define AL_STATUS(err)          SIM_STATUS(COMP_AL_MFDF, (err))
#define ERR_FORMAT              0x80
#define ERR_CARD                0x8C    /* card error: GetConfig(0xA1) gives its code */
#define ERR_ISO7816             0x8D    /* ISO 7816 error: GetConfig(0xA1) gives the status word */
#define CFG_ADDITIONAL_INFO     0x00A1
#define AL_MFDF_ID              ((COMP_AL << 8) | 0x06)     /* the EV1 layer (stack.c): it keeps no TMI */

/* Lower layers, in the order each Init got them. */
#define LOWER_PAL               0
#define LOWER_KEYSTORE          1
#define LOWER_TMI               5       /* EV2 and Light */

/* Flags of al_run. */
#define AL_ONE_FRAME            0x01    /* do not follow 0xAF: answer SUCCESS_CHAINING */
#define AL_TMI                  0x02    /* the command and its answer go into the TMI */

/* TMI collection options. */
#define TMI_DEACTIVATE          0x00
#define TMI_ACTIVATE            0x01
#define TMI_PAUSE               0x02
#define TMI_RESUME              0x03
#define TMI_RESET               0x04

#define AL_BUF                  4096

typedef struct
{
    uint8_t  bActive;
    uint32_t dwLen;
    uint8_t  aBuf[AL_BUF];
} tmi_t;

uint16_t phpalI14443p4_Exchange(void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer, uint16_t wTxLength,
    uint8_t **ppRxBuffer, uint16_t *pRxLength);

static uint8_t s_aTx[AL_BUF];           /* the frame being built */
static uint8_t s_aOut[AL_BUF];          /* answers that ref IntPtr outputs point to */

/* ------------------------------------------------------------------------------------------ */
/* Helpers                                                                                    */
/* ------------------------------------------------------------------------------------------ */

static void set_info(sim_obj_t *pAl, uint16_t wValue)
{
    sim_cfg_set(&pAl->sCfg, CFG_ADDITIONAL_INFO, wValue);
}

static uint16_t card_status(sim_obj_t *pAl, uint8_t bStatus)
{
    static const uint8_t aMap[][2] =
    {
        { DF_OUT_OF_EEPROM, 0x81 }, { DF_NO_SUCH_KEY, 0x82 }, { DF_PERMISSION_DENIED, 0x83 },
        { DF_APP_NOT_FOUND, 0x84 }, { DF_BOUNDARY_ERROR, 0x85 }, { DF_COMMAND_ABORTED, 0x86 },
        { DF_COUNT_ERROR, 0x87 }, { DF_DUPLICATE_ERROR, 0x88 }, { DF_FILE_NOT_FOUND, 0x89 },
        { DF_PARAMETER_ERROR, 0x8B }, { DF_ILLEGAL_COMMAND, 0x8E }, { DF_INTEGRITY_ERROR, 0x8A },
        { DF_AUTH_ERROR, ERR_AUTH_ERROR }, { DF_LENGTH_ERROR, ERR_PROTOCOL_ERROR }
    };
    size_t i;

    if (bStatus == DF_OK || bStatus == DF_NO_CHANGES)
    {
        return ERR_SUCCESS;
    }
    if (bStatus == DF_ADDITIONAL_FRAME)
    {
        return AL_STATUS(ERR_SUCCESS_CHAINING);
    }
    set_info(pAl, bStatus);
    for (i = 0; i < sizeof(aMap) / sizeof(aMap[0]); i++)
    {
        if (aMap[i][0] == bStatus)
        {
            return AL_STATUS(aMap[i][1]);
        }
    }
    return AL_STATUS(ERR_CARD);
}

static void *pal_iso4(sim_obj_t *pAl)
{
    sim_obj_t *pPal = sim_obj_find(pAl->apLower[LOWER_PAL]);

    return (pPal != NULL) ? pPal->apLower[1] : NULL;
}

static tmi_t *tmi_state(void *pDataParams)
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL || (pObj->wComp >> 8) != COMP_TMIUTILS)
    {
        return NULL;
    }
    if (pObj->pState == NULL)
    {
        pObj->pState = calloc(1, sizeof(tmi_t));
    }
    return (tmi_t *)pObj->pState;
}

/* Collects into a TMI object while its collection is active (the MIFARE Plus EV1 layer's too,
 * mfp.c). */
void sim_tmi_collect(void *pTmiDataParams, const uint8_t *pData, uint16_t wLen)
{
    tmi_t *pTmi = tmi_state(pTmiDataParams);

    if (pTmi != NULL && pTmi->bActive && pTmi->dwLen + wLen <= sizeof(pTmi->aBuf))
    {
        memcpy(&pTmi->aBuf[pTmi->dwLen], pData, wLen);
        pTmi->dwLen += wLen;
    }
}

static void tmi_add(sim_obj_t *pAl, const uint8_t *pData, uint16_t wLen)
{
    if (pAl->wComp != AL_MFDF_ID)
    {
        sim_tmi_collect(pAl->apLower[LOWER_TMI], pData, wLen);
    }
}

/* Sends a native command (s_aTx, wTxLen bytes) and gathers the answer, 0xAF frames included,
 * into s_aOut. */
static uint16_t al_run(void *pDataParams, uint16_t wTxLen, uint16_t *pwOut, int iFlags)
{
    sim_obj_t *pAl = sim_obj_find(pDataParams);
    static const uint8_t bMore = DF_CMD_MORE;
    const uint8_t *pSend = s_aTx;
    uint16_t wSend = wTxLen, wStatus, wLen, wTotal = 0;
    uint8_t *pRx;

    *pwOut = 0;
    if (pAl == NULL)
    {
        return AL_STATUS(ERR_INVALID_DATA_PARAMS);
    }
    for (;;)
    {
        wStatus = phpalI14443p4_Exchange(pal_iso4(pAl), 0, pSend, wSend, &pRx, &wLen);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
        if (wLen == 0 || wTotal + wLen - 1 > AL_BUF)
        {
            return AL_STATUS(ERR_FORMAT);
        }
        memcpy(&s_aOut[wTotal], &pRx[1], (size_t)(wLen - 1));
        wTotal = (uint16_t)(wTotal + wLen - 1);
        if (pRx[0] != DF_ADDITIONAL_FRAME || (iFlags & AL_ONE_FRAME))
        {
            break;
        }
        pSend = &bMore;
        wSend = 1;
    }
    *pwOut = wTotal;
    wStatus = card_status(pAl, pRx[0]);
    if ((wStatus & 0xFF) == ERR_SUCCESS || (wStatus & 0xFF) == ERR_SUCCESS_CHAINING)
    {
        set_info(pAl, wTotal);
        if (iFlags & AL_TMI)
        {
            tmi_add(pAl, s_aTx, wTxLen);
            tmi_add(pAl, s_aOut, wTotal);
        }
    }
    return wStatus;
}

/* Sends an ISO 7816-4 APDU (s_aTx); the data of the answer lands in s_aOut. */
static uint16_t al_iso(void *pDataParams, uint16_t wTxLen, uint16_t *pwOut)
{
    sim_obj_t *pAl = sim_obj_find(pDataParams);
    uint16_t wStatus, wLen, wSw;
    uint8_t *pRx;

    *pwOut = 0;
    if (pAl == NULL)
    {
        return AL_STATUS(ERR_INVALID_DATA_PARAMS);
    }
    wStatus = phpalI14443p4_Exchange(pal_iso4(pAl), 0, s_aTx, wTxLen, &pRx, &wLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (wLen < 2)
    {
        return AL_STATUS(ERR_FORMAT);
    }
    wSw = (uint16_t)((pRx[wLen - 2] << 8) | pRx[wLen - 1]);
    memcpy(s_aOut, pRx, (size_t)(wLen - 2));
    if (wSw != SW_OK)
    {
        set_info(pAl, wSw);
        return AL_STATUS(ERR_ISO7816);
    }
    *pwOut = (uint16_t)(wLen - 2);
    set_info(pAl, *pwOut);
    return ERR_SUCCESS;
}

static uint16_t get_key(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t *pKey, uint8_t *pbLen, uint16_t *pwType)
{
    sim_obj_t *pAl = sim_obj_find(pDataParams);

    if (pAl == NULL)
    {
        return AL_STATUS(ERR_INVALID_DATA_PARAMS);
    }
    return sim_keystore_get(pAl->apLower[LOWER_KEYSTORE], wKeyNo, wKeyVer, pKey, pbLen, pwType);
}

/* The stand-in authentication frame: [command, card key number, key length, key]. */
static uint16_t al_auth(void *pDataParams, uint8_t bCmd, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t bKeyNoCard)
{
    uint16_t wStatus, wType, wOut;
    uint8_t bLen;

    if ((wStatus = get_key(pDataParams, wKeyNo, wKeyVer, &s_aTx[3], &bLen, &wType)) != ERR_SUCCESS)
    {
        return wStatus;
    }
    s_aTx[0] = bCmd;
    s_aTx[1] = bKeyNoCard;
    s_aTx[2] = bLen;
    return al_run(pDataParams, (uint16_t)(3 + bLen), &wOut, 0);
}

/* [C4 (or C6, key set no), key no with the key type in bits 7..6, length, key, version]. */
static uint16_t al_change_key(void *pDataParams, int bEv2, uint8_t bKeySetNo, uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeyNoCard)
{
    uint8_t *p = &s_aTx[bEv2 ? 2 : 1];
    uint16_t wStatus, wType, wOut;
    uint8_t bLen;

    if ((wStatus = get_key(pDataParams, wNewKeyNo, wNewKeyVer, &p[2], &bLen, &wType)) != ERR_SUCCESS)
    {
        return wStatus;
    }
    s_aTx[0] = bEv2 ? DF_CMD_CHANGE_KEY_EV2 : DF_CMD_CHANGE_KEY;
    s_aTx[1] = bKeySetNo;
    p[0] = (uint8_t)((bKeyNoCard & 0x3F) | ((wType == KEY_TYPE_3K3DES) ? 0x40 : (wType == KEY_TYPE_AES128) ? 0x80 : 0x00));
    p[1] = bLen;
    p[2 + bLen] = (uint8_t)wNewKeyVer;
    return al_run(pDataParams, (uint16_t)((p - s_aTx) + 3 + bLen), &wOut, 0);
}

/* A command of a code and the given parameters; the answer stays in s_aOut. */
static uint16_t al_cmd(void *pDataParams, uint8_t bCmd, const uint8_t *pParams, uint16_t wLen, uint16_t *pwOut, int iFlags)
{
    uint16_t wOut;

    s_aTx[0] = bCmd;
    if (wLen != 0)
    {
        memcpy(&s_aTx[1], pParams, wLen);
    }
    return al_run(pDataParams, (uint16_t)(1 + wLen), (pwOut != NULL) ? pwOut : &wOut, iFlags);
}

static uint16_t al_copy(uint16_t wStatus, uint8_t *pOut, uint16_t wLen, uint16_t wMax)
{
    if (pOut != NULL)
    {
        memcpy(pOut, s_aOut, (wLen < wMax) ? wLen : wMax);
    }
    return wStatus;
}

static uint16_t append(uint16_t wPos, const uint8_t *pData, uint16_t wLen)
{
    if (pData != NULL && wLen != 0)
    {
        memcpy(&s_aTx[wPos], pData, wLen);
    }
    return (uint16_t)(wPos + ((pData != NULL) ? wLen : 0));
}

/* ------------------------------------------------------------------------------------------ */
/* Commands the three layers share                                                            */
/* ------------------------------------------------------------------------------------------ */

static uint16_t create_app(void *pDataParams, uint8_t bOption, const uint8_t *pAid, uint8_t bKs1, uint8_t bKs2,
    const uint8_t *pKs3, const uint8_t *pIsoFid, const uint8_t *pDfName, uint8_t bDfNameLen)
{
    uint16_t wPos = 6, wOut;

    s_aTx[0] = DF_CMD_CREATE_APP;
    memcpy(&s_aTx[1], pAid, 3);
    s_aTx[4] = bKs1;
    s_aTx[5] = bKs2;
    if (bKs2 & 0x10)
    {
        wPos = append(wPos, pKs3, 1);
    }
    wPos = append(wPos, (bOption & 0x01) ? pIsoFid : NULL, 2);
    wPos = append(wPos, (bOption & 0x02) ? pDfName : NULL, bDfNameLen);
    return al_run(pDataParams, wPos, &wOut, 0);
}

/* A file's communication setting as the pages give it, 0x10 (MACed) or 0x30 (enciphered), goes to
 * the card as 0x01 or 0x03; one already in the card's form stays. */
static uint8_t card_comm(uint8_t bComm)
{
    return (uint8_t)(((bComm & 0x13) == 0x10) ? ((bComm & 0xCC) | ((bComm >> 4) & 0x03)) : bComm);
}

static uint16_t create_file(void *pDataParams, uint8_t bCmd, uint8_t bOption, uint8_t bFileNo, const uint8_t *pIsoFid,
    uint8_t bComm, const uint8_t *pAccess, const uint8_t *pSize, const uint8_t *pMaxRec)
{
    uint16_t wPos = 2, wOut;

    s_aTx[0] = bCmd;
    s_aTx[1] = bFileNo;
    wPos = append(wPos, (bOption & 0x01) ? pIsoFid : NULL, 2);
    s_aTx[wPos++] = card_comm(bComm);
    wPos = append(wPos, pAccess, 2);
    wPos = append(wPos, pSize, 3);
    wPos = append(wPos, pMaxRec, 3);
    return al_run(pDataParams, wPos, &wOut, 0);
}

static uint16_t create_value(void *pDataParams, uint8_t bFileNo, uint8_t bComm, const uint8_t *pAccess,
    const uint8_t *pLower, const uint8_t *pUpper, const uint8_t *pValue, uint8_t bLimitedCredit)
{
    uint16_t wOut;

    s_aTx[0] = DF_CMD_CREATE_VALUE_FILE;
    s_aTx[1] = bFileNo;
    s_aTx[2] = card_comm(bComm);
    memcpy(&s_aTx[3], pAccess, 2);
    memcpy(&s_aTx[5], pLower, 4);
    memcpy(&s_aTx[9], pUpper, 4);
    memcpy(&s_aTx[13], pValue, 4);
    s_aTx[17] = bLimitedCredit;
    return al_run(pDataParams, 18, &wOut, 0);
}

static uint16_t create_tmac(void *pDataParams, uint8_t bFileNo, uint8_t bComm, const uint8_t *pAccess, uint8_t bKeyType,
    const uint8_t *pTmKey, uint16_t wKeyNo, uint8_t bTmKeyVer)
{
    uint16_t wStatus, wType, wOut;
    uint8_t bLen = 16;

    s_aTx[0] = DF_CMD_CREATE_TMAC_FILE;
    s_aTx[1] = bFileNo;
    s_aTx[2] = card_comm(bComm);
    memcpy(&s_aTx[3], pAccess, 2);
    s_aTx[5] = bKeyType;
    if (pTmKey != NULL)
    {
        memcpy(&s_aTx[6], pTmKey, 16);
    }
    else if ((wStatus = get_key(pDataParams, wKeyNo, bTmKeyVer, &s_aTx[6], &bLen, &wType)) != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bLen != 16)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    s_aTx[22] = bTmKeyVer;
    return al_run(pDataParams, 23, &wOut, 0);
}

static uint16_t read_data(void *pDataParams, uint8_t bFileNo, const uint8_t *pOffset, const uint8_t *pLength,
    uint8_t **ppRx, uint16_t *pwRxLen)
{
    uint8_t aParams[7];

    aParams[0] = bFileNo;
    memcpy(&aParams[1], pOffset, 3);
    memcpy(&aParams[4], pLength, 3);
    *ppRx = s_aOut;
    return al_cmd(pDataParams, DF_CMD_READ_DATA, aParams, 7, pwRxLen, AL_TMI);
}

/* WriteData and WriteRecord [cmd, file no, offset(3), length(3), data]; UpdateRecord has the
 * record number before the offset. */
static uint16_t write_data(void *pDataParams, uint8_t bCmd, uint8_t bFileNo, const uint8_t *pRecNo, const uint8_t *pOffset,
    const uint8_t *pData, const uint8_t *pLength)
{
    uint16_t wPos = 2, wOut;
    uint32_t dwLen = (uint32_t)pLength[0] | ((uint32_t)pLength[1] << 8) | ((uint32_t)pLength[2] << 16);

    if (dwLen > AL_BUF - 16)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    s_aTx[0] = bCmd;
    s_aTx[1] = bFileNo;
    wPos = append(wPos, pRecNo, 3);
    wPos = append(wPos, pOffset, 3);
    wPos = append(wPos, pLength, 3);
    wPos = append(wPos, pData, (uint16_t)dwLen);
    return al_run(pDataParams, wPos, &wOut, AL_TMI);
}

static uint16_t value_cmd(void *pDataParams, uint8_t bCmd, uint8_t bFileNo, uint8_t *pValue)
{
    uint8_t aParams[5];
    uint16_t wOut;

    aParams[0] = bFileNo;
    if (bCmd != DF_CMD_GET_VALUE)
    {
        memcpy(&aParams[1], pValue, 4);
    }
    uint16_t wStatus = al_cmd(pDataParams, bCmd, aParams, (uint16_t)((bCmd == DF_CMD_GET_VALUE) ? 1 : 5), &wOut, AL_TMI);

    return al_copy(wStatus, (bCmd == DF_CMD_GET_VALUE) ? pValue : NULL, wOut, 4);
}

static uint16_t read_records(void *pDataParams, uint8_t bFileNo, const uint8_t *pRecNo, const uint8_t *pCount,
    uint8_t **ppRx, uint16_t *pwRxLen)
{
    uint8_t aParams[7];

    aParams[0] = bFileNo;
    memcpy(&aParams[1], pRecNo, 3);
    memcpy(&aParams[4], pCount, 3);
    *ppRx = s_aOut;
    return al_cmd(pDataParams, DF_CMD_READ_RECORDS, aParams, 7, pwRxLen, AL_TMI);
}

static uint16_t file_no_cmd(void *pDataParams, uint8_t bCmd, uint8_t bFileNo, int iFlags)
{
    return al_cmd(pDataParams, bCmd, &bFileNo, 1, NULL, iFlags);
}

static uint16_t get_ids(void *pDataParams, uint8_t bCmd, uint8_t *pOut, uint8_t *pbNum, uint16_t wMax, uint8_t bSize)
{
    uint16_t wOut, wStatus = al_cmd(pDataParams, bCmd, NULL, 0, &wOut, 0);

    wOut = (wOut < wMax) ? wOut : wMax;
    *pbNum = (uint8_t)(wOut / bSize);
    return al_copy(wStatus, pOut, wOut, wMax);
}

static uint16_t get_file_settings(void *pDataParams, uint8_t bFileNo, uint8_t *pOut, uint8_t *pbLen, uint8_t bMax)
{
    uint16_t wOut, wStatus = al_cmd(pDataParams, DF_CMD_GET_FILE_SETTINGS, &bFileNo, 1, &wOut, 0);

    *pbLen = (uint8_t)((wOut < bMax) ? wOut : bMax);
    return al_copy(wStatus, pOut, wOut, bMax);
}

/* [5F, file no, comm or file option, access(2), additional information]. */
static uint16_t change_file_settings(void *pDataParams, uint8_t bFileNo, uint8_t bFileOption, const uint8_t *pAccess,
    uint8_t bAddLen, const uint8_t *pAdd)
{
    uint16_t wPos = 3, wOut;

    s_aTx[0] = DF_CMD_CHANGE_FILE_SETTINGS;
    s_aTx[1] = bFileNo;
    s_aTx[2] = card_comm(bFileOption);
    wPos = append(wPos, pAccess, 2);
    wPos = append(wPos, pAdd, bAddLen);
    return al_run(pDataParams, wPos, &wOut, 0);
}

static uint16_t commit(void *pDataParams, uint8_t bOption, uint8_t *pTmc, uint8_t *pTmv)
{
    uint16_t wOut, wStatus = al_cmd(pDataParams, DF_CMD_COMMIT, &bOption, 1, &wOut, 0);

    if (wStatus == ERR_SUCCESS && wOut == 4 + DF_TMV_LEN)
    {
        al_copy(wStatus, pTmc, 4, 4);
        if (pTmv != NULL)
        {
            memcpy(pTmv, &s_aOut[4], DF_TMV_LEN);
        }
    }
    return wStatus;
}

static uint16_t commit_reader_id(void *pDataParams, const uint8_t *pTmri, uint8_t *pEncTmri)
{
    uint16_t wOut;
    uint16_t wStatus = al_cmd(pDataParams, DF_CMD_COMMIT_READER_ID, pTmri, DF_TMRI_LEN, &wOut, AL_TMI);

    return al_copy(wStatus, pEncTmri, wOut, DF_TMRI_LEN);
}

/* The transaction MAC the card computes at commit, from the same TMI. */
static uint16_t calculate_tmv(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, const uint8_t *pTmc,
    const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pTmi, uint32_t dwTmiLen, uint8_t *pTmv)
{
    uint8_t aKey[24], bLen;
    uint16_t wType, wStatus = get_key(pDataParams, wKeyNo, wKeyVer, aKey, &bLen, &wType);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bLen != 16 || pTmc == NULL || (pTmi == NULL && dwTmiLen != 0))
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    df_fold_tmv(aKey, pTmc, pUid, bUidLen, pTmi, dwTmiLen, pTmv);
    return ERR_SUCCESS;
}

static uint16_t decrypt_reader_id(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, const uint8_t *pEncTmri, uint8_t *pTmriPrev)
{
    uint8_t aKey[24], bLen;
    uint16_t wType, wStatus = get_key(pDataParams, wKeyNo, wKeyVer, aKey, &bLen, &wType);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bLen != 16 || pEncTmri == NULL)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    df_mask_tmri(aKey, pEncTmri, pTmriPrev);
    return ERR_SUCCESS;
}

/* ISO SELECT: bSelector is P1, bOption P2 (0x0C: no FCI); a file ID comes least significant
 * byte first, as the native commands take it. */
static uint16_t iso_select(void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid,
    const uint8_t *pDfName, uint8_t bDfNameLen, uint8_t **ppFci, uint16_t *pwFciLen)
{
    uint16_t wPos = 5;

    s_aTx[0] = 0x00;
    s_aTx[1] = 0xA4;
    s_aTx[2] = bSelector;
    s_aTx[3] = bOption;
    if (bSelector == 0x04)
    {
        s_aTx[4] = bDfNameLen;
        wPos = append(wPos, pDfName, bDfNameLen);
    }
    else if (pFid != NULL)
    {
        s_aTx[4] = 2;
        s_aTx[5] = pFid[1];
        s_aTx[6] = pFid[0];
        wPos = 7;
    }
    else if (bSelector == 0x03)
    {
        wPos = 4;                       /* the parent DF: no file ID */
    }
    else
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    if (bOption != 0x0C)
    {
        s_aTx[wPos++] = 0x00;
    }
    *ppFci = s_aOut;
    return al_iso(pDataParams, wPos, pwFciLen);
}

/* READ BINARY: P1 is the short file ID with bit 7 set, or the high byte of the offset. */
static uint16_t iso_read_binary(void *pDataParams, uint8_t bOffset, uint8_t bSfid, uint32_t dwBytesToRead,
    uint8_t **ppRx, uint16_t *pwRxLen)
{
    s_aTx[0] = 0x00;
    s_aTx[1] = 0xB0;
    s_aTx[2] = bSfid;
    s_aTx[3] = bOffset;
    s_aTx[4] = (uint8_t)dwBytesToRead;
    *ppRx = s_aOut;
    return al_iso(pDataParams, 5, pwRxLen);
}

static uint16_t iso_write(void *pDataParams, uint8_t bIns, uint8_t bP1, uint8_t bP2, const uint8_t *pData, uint32_t dwLen)
{
    uint16_t wOut;

    if (dwLen == 0 || dwLen > 255 || pData == NULL)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    s_aTx[0] = 0x00;
    s_aTx[1] = bIns;
    s_aTx[2] = bP1;
    s_aTx[3] = bP2;
    s_aTx[4] = (uint8_t)dwLen;
    memcpy(&s_aTx[5], pData, dwLen);
    return al_iso(pDataParams, (uint16_t)(5 + dwLen), &wOut);
}

/* READ RECORD(S): record P1 (1 is the newest), P2 the short file ID and whether to read on to
 * the oldest. */
static uint16_t iso_read_records(void *pDataParams, uint8_t bRecNo, uint8_t bReadAllFromP1, uint8_t bSfid,
    uint32_t dwBytesToRead, uint8_t **ppRx, uint16_t *pwRxLen)
{
    s_aTx[0] = 0x00;
    s_aTx[1] = 0xB2;
    s_aTx[2] = bRecNo;
    s_aTx[3] = (uint8_t)((bSfid << 3) | (bReadAllFromP1 ? 0x05 : 0x04));
    s_aTx[4] = (uint8_t)dwBytesToRead;
    *ppRx = s_aOut;
    return al_iso(pDataParams, 5, pwRxLen);
}

/* GET CHALLENGE: the card's RPICC1, dwLe bytes (8 or 16). */
static uint16_t iso_get_challenge(void *pDataParams, uint32_t dwLe, uint8_t *pRPICC1)
{
    uint16_t wOut, wStatus;

    s_aTx[0] = 0x00;
    s_aTx[1] = 0x84;
    s_aTx[2] = 0x00;
    s_aTx[3] = 0x00;
    s_aTx[4] = (uint8_t)dwLe;
    wStatus = al_iso(pDataParams, 5, &wOut);
    return al_copy(wStatus, pRPICC1, wOut, 16);
}

/* EXTERNAL (0x82) and INTERNAL (0x88) AUTHENTICATE from the input the pages build: [algo, PICC
 * or DF key, card key no, random length, RPCD, (external: RPICC1), key store no(2), version(2)].
 * The APDU carries the randoms and the key store key (mfdf.h); INTERNAL AUTHENTICATE gives the
 * card's answer. */
static uint16_t iso_authenticate(void *pDataParams, uint8_t bIns, const uint8_t *pInput, uint8_t bInputLen, uint8_t *pDataOut,
    uint8_t *pbOutLen)
{
    uint16_t wStatus, wType, wOut, wPos;
    uint8_t bRnd, bLen;

    *pbOutLen = 0;
    if (pInput == NULL || bInputLen < 4)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    bRnd = (uint8_t)((bIns == 0x82) ? 2 * pInput[3] : pInput[3]);
    if (bInputLen != 8 + bRnd)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    wStatus = get_key(pDataParams, (uint16_t)(pInput[4 + bRnd] | (pInput[5 + bRnd] << 8)),
        (uint16_t)(pInput[6 + bRnd] | (pInput[7 + bRnd] << 8)), &s_aTx[5 + bRnd], &bLen, &wType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    s_aTx[0] = 0x00;
    s_aTx[1] = bIns;
    s_aTx[2] = pInput[0];
    s_aTx[3] = pInput[2];
    s_aTx[4] = (uint8_t)(bRnd + bLen);
    memcpy(&s_aTx[5], &pInput[4], bRnd);
    wPos = (uint16_t)(5 + bRnd + bLen);
    if (bIns == 0x88)
    {
        s_aTx[wPos++] = 0x00;
    }
    wStatus = al_iso(pDataParams, wPos, &wOut);
    *pbOutLen = (uint8_t)wOut;
    return al_copy(wStatus, pDataOut, wOut, 0xFF);
}

/* CreateDelegatedApplication up to the DAM MAC: [C9, AID, DAM slot no(2), slot version,
 * quota(2), KS1, KS2, (KS3), (ISO FID), (DF name), EncK]. Returns its length. */
static uint16_t deleg_app_frame(uint8_t bOption, const uint8_t *pAid, const uint8_t *pDamParams, uint8_t bKs1, uint8_t bKs2,
    const uint8_t *pKs3, const uint8_t *pIsoFid, const uint8_t *pDfName, uint8_t bDfNameLen, const uint8_t *pEncK)
{
    uint16_t wPos;

    s_aTx[0] = DF_CMD_CREATE_DELEG_APP;
    memcpy(&s_aTx[1], pAid, 3);
    memcpy(&s_aTx[4], pDamParams, 5);
    s_aTx[9] = bKs1;
    s_aTx[10] = bKs2;
    wPos = append(11, (bKs2 & 0x10) ? pKs3 : NULL, 1);
    wPos = append(wPos, (bOption & 0x01) ? pIsoFid : NULL, 2);
    wPos = append(wPos, (bOption & 0x02) ? pDfName : NULL, bDfNameLen);
    return append(wPos, pEncK, DF_ENCK_LEN);
}

/* The DAM MAC (mfdf.h) of the first wLen bytes of s_aTx, with the key store's DAM MAC key. */
static uint16_t dam_mac(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, uint16_t wLen, uint8_t *pMac)
{
    uint8_t aKey[24], bLen;
    uint16_t wType, wStatus = get_key(pDataParams, wKeyNo, wKeyVer, aKey, &bLen, &wType);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bLen != 16)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    df_dam_mac(aKey, s_aTx, wLen, pMac);
    return ERR_SUCCESS;
}

static void caps_out(uint8_t *pPcdCapsOut, uint8_t *pPdCapsOut)
{
    if (pPcdCapsOut != NULL)
    {
        memset(pPcdCapsOut, 0, 6);
    }
    if (pPdCapsOut != NULL)
    {
        memset(pPdCapsOut, 0, 6);
    }
}

/* ------------------------------------------------------------------------------------------ */
/* TMI collection                                                                             */
/* ------------------------------------------------------------------------------------------ */

SIM_LOGGED(phTMIUtils_ActivateTMICollection, (void *pDataParams, uint8_t bOption), (pDataParams, bOption))
{
    tmi_t *pTmi = tmi_state(pDataParams);

    if (pTmi == NULL)
    {
        return SIM_STATUS(COMP_TMIUTILS, ERR_INVALID_DATA_PARAMS);
    }
    switch (bOption)
    {
    case TMI_ACTIVATE:
    case TMI_RESUME:
        pTmi->bActive = 1;
        break;
    case TMI_DEACTIVATE:
    case TMI_PAUSE:
        pTmi->bActive = 0;
        break;
    case TMI_RESET:
        pTmi->dwLen = 0;
        break;
    default:
        return SIM_STATUS(COMP_TMIUTILS, ERR_INVALID_PARAMETER);
    }
    return ERR_SUCCESS;
}

SIM_LOGGED(phTMIUtils_GetTMI, (void *pDataParams, uint8_t **ppTMIBuffer, uint32_t *pdwTMILen),
    (pDataParams, ppTMIBuffer, pdwTMILen))
{
    tmi_t *pTmi = tmi_state(pDataParams);

    if (pTmi == NULL)
    {
        return SIM_STATUS(COMP_TMIUTILS, ERR_INVALID_DATA_PARAMS);
    }
    *ppTMIBuffer = pTmi->aBuf;
    *pdwTMILen = pTmi->dwLen;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* DESFire EV1                                                                                */
/* ------------------------------------------------------------------------------------------ */

SIM_LOGGED(phalMfdf_Authenticate, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    (void)wOption; (void)pDivInput; (void)bDivLen;
    return al_auth(pDataParams, DF_CMD_AUTH_NATIVE, wKeyNo, wKeyVer, bKeyNoCard);
}

SIM_LOGGED(phalMfdf_AuthenticateISO, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    (void)wOption; (void)pDivInput; (void)bDivLen;
    return al_auth(pDataParams, DF_CMD_AUTH_ISO, wKeyNo, wKeyVer, bKeyNoCard);
}

SIM_LOGGED(phalMfdf_AuthenticateAES, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    (void)wOption; (void)pDivInput; (void)bDivLen;
    return al_auth(pDataParams, DF_CMD_AUTH_AES, wKeyNo, wKeyVer, bKeyNoCard);
}

SIM_LOGGED(phalMfdf_IsoAuthenticate, (void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t bKeyNoCard,
    uint8_t bIsPICCkey), (pDataParams, wKeyNo, wKeyVer, bKeyNoCard, bIsPICCkey))
{
    (void)bIsPICCkey;
    return al_auth(pDataParams, DF_CMD_AUTH_ISO, wKeyNo, wKeyVer, bKeyNoCard);
}

SIM_LOGGED(phalMfdf_ChangeKeySettings, (void *pDataParams, uint8_t bKeySettings), (pDataParams, bKeySettings))
{
    return al_cmd(pDataParams, DF_CMD_CHANGE_KEY_SETTINGS, &bKeySettings, 1, NULL, 0);
}

SIM_LOGGED(phalMfdf_GetKeySettings, (void *pDataParams, uint8_t *pResponse), (pDataParams, pResponse))
{
    uint16_t wOut;
    uint16_t wStatus = al_cmd(pDataParams, DF_CMD_GET_KEY_SETTINGS, NULL, 0, &wOut, 0);

    return al_copy(wStatus, pResponse, wOut, 2);
}

SIM_LOGGED(phalMfdf_ChangeKey, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    (void)wOption; (void)wKeyNo; (void)wKeyVer; (void)pDivInput; (void)bDivLen;
    return al_change_key(pDataParams, 0, 0, wNewKeyNo, wNewKeyVer, bKeyNoCard);
}

SIM_LOGGED(phalMfdf_GetKeyVersion, (void *pDataParams, uint8_t bKeyNo, uint8_t *pResponse),
    (pDataParams, bKeyNo, pResponse))
{
    uint16_t wOut;
    uint16_t wStatus = al_cmd(pDataParams, DF_CMD_GET_KEY_VERSION, &bKeyNo, 1, &wOut, 0);

    return al_copy(wStatus, pResponse, wOut, 1);
}

SIM_LOGGED(phalMfdf_CreateApplication, (void *pDataParams, uint8_t bOption, const uint8_t *pAid, uint8_t bKeySettings1,
    uint8_t bKeySettings2, const uint8_t *pISOFileId, const uint8_t *pISODFName, uint8_t bISODFNameLen),
    (pDataParams, bOption, pAid, bKeySettings1, bKeySettings2, pISOFileId, pISODFName, bISODFNameLen))
{
    return create_app(pDataParams, bOption, pAid, bKeySettings1, (uint8_t)(bKeySettings2 & ~0x10), NULL, pISOFileId,
        pISODFName, bISODFNameLen);
}

SIM_LOGGED(phalMfdf_DeleteApplication, (void *pDataParams, const uint8_t *pAid), (pDataParams, pAid))
{
    return al_cmd(pDataParams, DF_CMD_DELETE_APP, pAid, 3, NULL, 0);
}

SIM_LOGGED(phalMfdf_GetApplicationIDs, (void *pDataParams, uint8_t *pAidBuff, uint8_t *pNumAIDs),
    (pDataParams, pAidBuff, pNumAIDs))
{
    return get_ids(pDataParams, DF_CMD_GET_APP_IDS, pAidBuff, pNumAIDs, 96, 3);
}

/* One DF per call: the first call sends the command, later ones (RXCHAINING) ask for the next. */
static uint16_t get_df_names(void *pDataParams, uint8_t bOption, uint8_t *pDFBuffer, uint8_t *pbSize)
{
    uint16_t wOut, wStatus;

    s_aTx[0] = (bOption == 0x02) ? DF_CMD_MORE : DF_CMD_GET_DF_NAMES;
    wStatus = al_run(pDataParams, 1, &wOut, AL_ONE_FRAME);
    *pbSize = (uint8_t)((wOut < 21) ? wOut : 21);
    return al_copy(wStatus, pDFBuffer, wOut, 21);
}

SIM_LOGGED(phalMfdf_GetDFNames, (void *pDataParams, uint8_t bOption, uint8_t *pDFBuffer, uint8_t *pbSize),
    (pDataParams, bOption, pDFBuffer, pbSize))
{
    return get_df_names(pDataParams, bOption, pDFBuffer, pbSize);
}

SIM_LOGGED(phalMfdf_SelectApplication, (void *pDataParams, const uint8_t *pAppId), (pDataParams, pAppId))
{
    return al_cmd(pDataParams, DF_CMD_SELECT_APP, pAppId, 3, NULL, 0);
}

SIM_LOGGED(phalMfdf_FormatPICC, (void *pDataParams), (pDataParams))
{
    return al_cmd(pDataParams, DF_CMD_FORMAT, NULL, 0, NULL, 0);
}

SIM_LOGGED(phalMfdf_GetVersion, (void *pDataParams, uint8_t *pVerInfo), (pDataParams, pVerInfo))
{
    uint16_t wOut;
    uint16_t wStatus = al_cmd(pDataParams, DF_CMD_GET_VERSION, NULL, 0, &wOut, 0);

    return al_copy(wStatus, pVerInfo, wOut, 28);
}

SIM_LOGGED(phalMfdf_FreeMem, (void *pDataParams, uint8_t *pMemInfo), (pDataParams, pMemInfo))
{
    uint16_t wOut;
    uint16_t wStatus = al_cmd(pDataParams, DF_CMD_FREE_MEM, NULL, 0, &wOut, 0);

    return al_copy(wStatus, pMemInfo, wOut, 3);
}

static uint16_t set_configuration(void *pDataParams, uint8_t bOption, const uint8_t *pData, uint8_t bDataSize)
{
    uint16_t wOut;

    s_aTx[0] = DF_CMD_SET_CONFIGURATION;
    s_aTx[1] = bOption;
    memcpy(&s_aTx[2], pData, bDataSize);
    return al_run(pDataParams, (uint16_t)(2 + bDataSize), &wOut, 0);
}

SIM_LOGGED(phalMfdf_SetConfiguration, (void *pDataParams, uint8_t bOption, const uint8_t *pData, uint8_t bDataSize),
    (pDataParams, bOption, pData, bDataSize))
{
    return set_configuration(pDataParams, bOption, pData, bDataSize);
}

SIM_LOGGED(phalMfdf_GetCardUID, (void *pDataParams, uint8_t *pUid), (pDataParams, pUid))
{
    uint16_t wOut;
    uint16_t wStatus = al_cmd(pDataParams, DF_CMD_GET_CARD_UID, NULL, 0, &wOut, 0);

    return al_copy(wStatus, pUid, wOut, DF_UID_LEN);
}

SIM_LOGGED(phalMfdf_GetFileIDs, (void *pDataParams, uint8_t *pFid, uint8_t *pbNumFIDs), (pDataParams, pFid, pbNumFIDs))
{
    return get_ids(pDataParams, DF_CMD_GET_FILE_IDS, pFid, pbNumFIDs, 32, 1);
}

SIM_LOGGED(phalMfdf_GetISOFileIDs, (void *pDataParams, uint8_t *pFidBuffer, uint8_t *pbNumFIDs),
    (pDataParams, pFidBuffer, pbNumFIDs))
{
    return get_ids(pDataParams, DF_CMD_GET_ISO_FILE_IDS, pFidBuffer, pbNumFIDs, 64, 2);
}

SIM_LOGGED(phalMfdf_GetFileSettings, (void *pDataParams, uint8_t bFileNo, uint8_t *pFSBuffer, uint8_t *pbBufferLen),
    (pDataParams, bFileNo, pFSBuffer, pbBufferLen))
{
    return get_file_settings(pDataParams, bFileNo, pFSBuffer, pbBufferLen, 17);
}

SIM_LOGGED(phalMfdf_ChangeFileSettings, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t bCommSett,
    const uint8_t *pAccessRights), (pDataParams, bOption, bFileNo, bCommSett, pAccessRights))
{
    (void)bOption;
    return change_file_settings(pDataParams, bFileNo, bCommSett, pAccessRights, 0, NULL);
}

SIM_LOGGED(phalMfdf_CreateStdDataFile, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pISOFileId,
    uint8_t bCommSett, const uint8_t *pAccessRights, const uint8_t *pFileSize),
    (pDataParams, bOption, bFileNo, pISOFileId, bCommSett, pAccessRights, pFileSize))
{
    return create_file(pDataParams, DF_CMD_CREATE_STD_FILE, bOption, bFileNo, pISOFileId, bCommSett, pAccessRights, pFileSize, NULL);
}

SIM_LOGGED(phalMfdf_CreateBackupDataFile, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pISOFileId,
    uint8_t bCommSett, const uint8_t *pAccessRights, const uint8_t *pFileSize),
    (pDataParams, bOption, bFileNo, pISOFileId, bCommSett, pAccessRights, pFileSize))
{
    return create_file(pDataParams, DF_CMD_CREATE_BACKUP_FILE, bOption, bFileNo, pISOFileId, bCommSett, pAccessRights, pFileSize, NULL);
}

SIM_LOGGED(phalMfdf_CreateValueFile, (void *pDataParams, uint8_t bFileNo, uint8_t bCommSett, const uint8_t *pAccessRights,
    const uint8_t *pLowerLimit, const uint8_t *pUpperLimit, const uint8_t *pValue, uint8_t bLimitedCredit),
    (pDataParams, bFileNo, bCommSett, pAccessRights, pLowerLimit, pUpperLimit, pValue, bLimitedCredit))
{
    return create_value(pDataParams, bFileNo, bCommSett, pAccessRights, pLowerLimit, pUpperLimit, pValue, bLimitedCredit);
}

SIM_LOGGED(phalMfdf_CreateLinearRecordFile, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pIsoFileId,
    uint8_t bCommSett, const uint8_t *pAccessRights, const uint8_t *pRecordSize, const uint8_t *pMaxNoOfRec),
    (pDataParams, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec))
{
    return create_file(pDataParams, DF_CMD_CREATE_LINEAR_FILE, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec);
}

SIM_LOGGED(phalMfdf_CreateCyclicRecordFile, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pIsoFileId,
    uint8_t bCommSett, const uint8_t *pAccessRights, const uint8_t *pRecordSize, const uint8_t *pMaxNoOfRec),
    (pDataParams, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec))
{
    return create_file(pDataParams, DF_CMD_CREATE_CYCLIC_FILE, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec);
}

SIM_LOGGED(phalMfdf_DeleteFile, (void *pDataParams, uint8_t bFileNo), (pDataParams, bFileNo))
{
    return file_no_cmd(pDataParams, DF_CMD_DELETE_FILE, bFileNo, 0);
}

SIM_LOGGED(phalMfdf_ReadData, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pOffset,
    const uint8_t *pLength, uint8_t **ppRxdata, uint16_t *pRxdataLen),
    (pDataParams, bOption, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen))
{
    (void)bOption;
    return read_data(pDataParams, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen);
}

SIM_LOGGED(phalMfdf_WriteData, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pOffset,
    const uint8_t *pTxData, const uint8_t *pTxDataLen), (pDataParams, bOption, bFileNo, pOffset, pTxData, pTxDataLen))
{
    (void)bOption;
    return write_data(pDataParams, DF_CMD_WRITE_DATA, bFileNo, NULL, pOffset, pTxData, pTxDataLen);
}

SIM_LOGGED(phalMfdf_GetValue, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    (void)bCommOption;
    return value_cmd(pDataParams, DF_CMD_GET_VALUE, bFileNo, pValue);
}

SIM_LOGGED(phalMfdf_Credit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    (void)bCommOption;
    return value_cmd(pDataParams, DF_CMD_CREDIT, bFileNo, pValue);
}

SIM_LOGGED(phalMfdf_Debit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    (void)bCommOption;
    return value_cmd(pDataParams, DF_CMD_DEBIT, bFileNo, pValue);
}

SIM_LOGGED(phalMfdf_LimitedCredit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    (void)bCommOption;
    return value_cmd(pDataParams, DF_CMD_LIMITED_CREDIT, bFileNo, pValue);
}

SIM_LOGGED(phalMfdf_WriteRecord, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, const uint8_t *pOffset,
    const uint8_t *pData, const uint8_t *pDataLen), (pDataParams, bCommOption, bFileNo, pOffset, pData, pDataLen))
{
    (void)bCommOption;
    return write_data(pDataParams, DF_CMD_WRITE_RECORD, bFileNo, NULL, pOffset, pData, pDataLen);
}

SIM_LOGGED(phalMfdf_ReadRecords, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pOffset,
    const uint8_t *pNumRec, const uint8_t *pRecSize, uint8_t **ppRxdata, uint16_t *pRxdataLen),
    (pDataParams, bOption, bFileNo, pOffset, pNumRec, pRecSize, ppRxdata, pRxdataLen))
{
    (void)bOption; (void)pRecSize;
    return read_records(pDataParams, bFileNo, pOffset, pNumRec, ppRxdata, pRxdataLen);
}

SIM_LOGGED(phalMfdf_ClearRecordFile, (void *pDataParams, uint8_t bFileNo), (pDataParams, bFileNo))
{
    return file_no_cmd(pDataParams, DF_CMD_CLEAR_RECORD_FILE, bFileNo, 0);
}

SIM_LOGGED(phalMfdf_CommitTransaction, (void *pDataParams), (pDataParams))
{
    return al_cmd(pDataParams, DF_CMD_COMMIT, NULL, 0, NULL, 0);
}

SIM_LOGGED(phalMfdf_AbortTransaction, (void *pDataParams), (pDataParams))
{
    return al_cmd(pDataParams, DF_CMD_ABORT, NULL, 0, NULL, 0);
}

SIM_LOGGED(phalMfdf_IsoSelectFile, (void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid,
    const uint8_t *pDFname, uint8_t bDFnameLen, uint8_t **ppFCI, uint16_t *pwFCILen),
    (pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, ppFCI, pwFCILen))
{
    return iso_select(pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, ppFCI, pwFCILen);
}

SIM_LOGGED(phalMfdf_IsoReadBinary, (void *pDataParams, uint16_t wOption, uint8_t bOffset, uint8_t bSfid,
    uint8_t bBytesToRead, uint8_t **ppRxBuffer, uint16_t *pwBytesRead),
    (pDataParams, wOption, bOffset, bSfid, bBytesToRead, ppRxBuffer, pwBytesRead))
{
    (void)wOption;
    return iso_read_binary(pDataParams, bOffset, bSfid, bBytesToRead, ppRxBuffer, pwBytesRead);
}

SIM_LOGGED(phalMfdf_IsoUpdateBinary, (void *pDataParams, uint8_t bOffset, uint8_t bSfid, const uint8_t *pData, uint8_t bDataLen),
    (pDataParams, bOffset, bSfid, pData, bDataLen))
{
    return iso_write(pDataParams, 0xD6, bSfid, bOffset, pData, bDataLen);
}

SIM_LOGGED(phalMfdf_IsoReadRecords, (void *pDataParams, uint16_t wOption, uint8_t bRecNo, uint8_t bReadAllFromP1,
    uint8_t bSfid, uint8_t bBytesToRead, uint8_t **ppRxBuffer, uint16_t *pwBytesRead),
    (pDataParams, wOption, bRecNo, bReadAllFromP1, bSfid, bBytesToRead, ppRxBuffer, pwBytesRead))
{
    (void)wOption;
    return iso_read_records(pDataParams, bRecNo, bReadAllFromP1, bSfid, bBytesToRead, ppRxBuffer, pwBytesRead);
}

SIM_LOGGED(phalMfdf_IsoAppendRecord, (void *pDataParams, uint8_t bSfid, const uint8_t *pData, uint8_t bDataLen),
    (pDataParams, bSfid, pData, bDataLen))
{
    return iso_write(pDataParams, 0xE2, 0x00, (uint8_t)(bSfid << 3), pData, bDataLen);
}

/* The ISO authentication: GET CHALLENGE, then EXTERNAL and INTERNAL AUTHENTICATE, whose input
 * names the key store key (GET CHALLENGE's key number and version are not needed here). */
SIM_LOGGED(phalMfdf_IsoGetChallenge, (void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t bLe, uint8_t *pRPICC1),
    (pDataParams, wKeyNo, wKeyVer, bLe, pRPICC1))
{
    (void)wKeyNo; (void)wKeyVer;
    return iso_get_challenge(pDataParams, bLe, pRPICC1);
}

SIM_LOGGED(phalMfdf_IsoExternalAuthenticate, (void *pDataParams, const uint8_t *pInput, uint8_t bInputLen, uint8_t *pDataOut,
    uint8_t *pOutLen), (pDataParams, pInput, bInputLen, pDataOut, pOutLen))
{
    return iso_authenticate(pDataParams, 0x82, pInput, bInputLen, pDataOut, pOutLen);
}

SIM_LOGGED(phalMfdf_IsoInternalAuthenticate, (void *pDataParams, const uint8_t *pInput, uint8_t bInputLen, uint8_t *pDataOut,
    uint8_t *pOutLen), (pDataParams, pInput, bInputLen, pDataOut, pOutLen))
{
    return iso_authenticate(pDataParams, 0x88, pInput, bInputLen, pDataOut, pOutLen);
}

SIM_LOGGED(phalMfdf_GetConfig, (void *pDataParams, uint16_t wConfig, uint16_t *pwValue), (pDataParams, wConfig, pwValue))
{
    return sim_obj_get_config(pDataParams, COMP_AL_MFDF, wConfig, pwValue);
}

SIM_LOGGED(phalMfdf_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    return sim_obj_set_config(pDataParams, COMP_AL_MFDF, wConfig, wValue);
}

/* Ends the session. With no secure messaging here the session is the card's: the card in the
 * field forgets its authentication. */
SIM_LOGGED(phalMfdf_ResetAuthStatus, (void *pDataParams), (pDataParams))
{
    if (sim_obj_find(pDataParams) == NULL)
    {
        return AL_STATUS(ERR_INVALID_DATA_PARAMS);
    }
    sim_mfdf_reset_auth();
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* DESFire EV2                                                                                */
/* ------------------------------------------------------------------------------------------ */

SIM_LOGGED(phalMfdfEv2_Authenticate, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    return phalMfdf_Authenticate(pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen);
}

SIM_LOGGED(phalMfdfEv2_AuthenticateISO, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    return phalMfdf_AuthenticateISO(pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen);
}

SIM_LOGGED(phalMfdfEv2_AuthenticateAES, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    return phalMfdf_AuthenticateAES(pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen);
}

SIM_LOGGED(phalMfdfEv2_AuthenticateEv2, (void *pDataParams, uint8_t bFirstAuth, uint16_t wOption, uint16_t wKeyNo,
    uint16_t wKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen, uint8_t bLenPcdCapsIn,
    const uint8_t *pPcdCapsIn, uint8_t *pPcdCapsOut, uint8_t *pPdCapsOut),
    (pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen, bLenPcdCapsIn, pPcdCapsIn, pPcdCapsOut, pPdCapsOut))
{
    (void)wOption; (void)pDivInput; (void)bDivLen; (void)bLenPcdCapsIn; (void)pPcdCapsIn;
    caps_out(pPcdCapsOut, pPdCapsOut);
    return al_auth(pDataParams, (bFirstAuth & 0x01) ? DF_CMD_AUTH_EV2_FIRST : DF_CMD_AUTH_EV2_NONFIRST, wKeyNo, wKeyVer, bKeyNoCard);
}

SIM_LOGGED(phalMfdfEv2_IsoAuthenticate, (void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t bKeyNoCard,
    uint8_t bIsPICCkey), (pDataParams, wKeyNo, wKeyVer, bKeyNoCard, bIsPICCkey))
{
    return phalMfdf_IsoAuthenticate(pDataParams, wKeyNo, wKeyVer, bKeyNoCard, bIsPICCkey);
}

SIM_LOGGED(phalMfdfEv2_ChangeKeySettings, (void *pDataParams, uint8_t bKeySettings), (pDataParams, bKeySettings))
{
    return phalMfdf_ChangeKeySettings(pDataParams, bKeySettings);
}

SIM_LOGGED(phalMfdfEv2_GetKeySettings, (void *pDataParams, uint8_t *pResponse, uint8_t *pbRespLen),
    (pDataParams, pResponse, pbRespLen))
{
    uint16_t wOut, wStatus = al_cmd(pDataParams, DF_CMD_GET_KEY_SETTINGS, NULL, 0, &wOut, 0);

    *pbRespLen = (uint8_t)((wOut < 6) ? wOut : 6);
    return al_copy(wStatus, pResponse, wOut, 6);
}

SIM_LOGGED(phalMfdfEv2_ChangeKey, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    return phalMfdf_ChangeKey(pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen);
}

SIM_LOGGED(phalMfdfEv2_ChangeKeyEv2, (void *pDataParams, uint16_t wOption, uint16_t wOldKeyNo, uint16_t wOldKeyVer,
    uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeySetNo, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wOldKeyNo, wOldKeyVer, wNewKeyNo, wNewKeyVer, bKeySetNo, bKeyNoCard, pDivInput, bDivLen))
{
    (void)wOption; (void)wOldKeyNo; (void)wOldKeyVer; (void)pDivInput; (void)bDivLen;
    return al_change_key(pDataParams, 1, bKeySetNo, wNewKeyNo, wNewKeyVer, bKeyNoCard);
}

static uint16_t get_key_version(void *pDataParams, uint8_t bKeyNo, uint8_t *pResponse, uint8_t *pbRxLen)
{
    uint16_t wOut, wStatus = al_cmd(pDataParams, DF_CMD_GET_KEY_VERSION, &bKeyNo, 1, &wOut, 0);

    *pbRxLen = (uint8_t)((wOut < 16) ? wOut : 16);
    return al_copy(wStatus, pResponse, wOut, 16);
}

SIM_LOGGED(phalMfdfEv2_GetKeyVersion, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeySetNo, uint8_t *pResponse, uint8_t *pbRxLen),
    (pDataParams, bKeyNo, bKeySetNo, pResponse, pbRxLen))
{
    (void)bKeySetNo;
    return get_key_version(pDataParams, bKeyNo, pResponse, pbRxLen);
}

SIM_LOGGED(phalMfdfEv2_InitializeKeySet, (void *pDataParams, uint8_t bKeySetNo, uint8_t bKeyType),
    (pDataParams, bKeySetNo, bKeyType))
{
    uint8_t aParams[2];

    aParams[0] = bKeySetNo;
    aParams[1] = bKeyType;
    return al_cmd(pDataParams, DF_CMD_INIT_KEY_SET, aParams, 2, NULL, 0);
}

SIM_LOGGED(phalMfdfEv2_FinalizeKeySet, (void *pDataParams, uint8_t bKeySetNo, uint8_t bKeySetVersion),
    (pDataParams, bKeySetNo, bKeySetVersion))
{
    uint8_t aParams[2];

    aParams[0] = bKeySetNo;
    aParams[1] = bKeySetVersion;
    return al_cmd(pDataParams, DF_CMD_FINALIZE_KEY_SET, aParams, 2, NULL, 0);
}

SIM_LOGGED(phalMfdfEv2_RollKeySet, (void *pDataParams, uint8_t bKeySetNo), (pDataParams, bKeySetNo))
{
    return al_cmd(pDataParams, DF_CMD_ROLL_KEY_SET, &bKeySetNo, 1, NULL, 0);
}

SIM_LOGGED(phalMfdfEv2_CreateApplication, (void *pDataParams, uint8_t bOption, const uint8_t *pAid, uint8_t bKeySettings1,
    uint8_t bKeySettings2, uint8_t bKeySettings3, const uint8_t *pKeySetValues, const uint8_t *pISOFileId,
    const uint8_t *pISODFName, uint8_t bISODFNameLen),
    (pDataParams, bOption, pAid, bKeySettings1, bKeySettings2, bKeySettings3, pKeySetValues, pISOFileId, pISODFName, bISODFNameLen))
{
    (void)pKeySetValues;
    return create_app(pDataParams, bOption, pAid, bKeySettings1, bKeySettings2, &bKeySettings3, pISOFileId, pISODFName, bISODFNameLen);
}

SIM_LOGGED(phalMfdfEv2_CreateDelegatedApplication, (void *pDataParams, uint8_t bOption, const uint8_t *pAid,
    const uint8_t *pDamParams, uint8_t bKeySettings1, uint8_t bKeySettings2, uint8_t bKeySettings3, const uint8_t *pKeySetValues,
    const uint8_t *pISOFileId, const uint8_t *pISODFName, uint8_t bISODFNameLen, const uint8_t *pEncK, const uint8_t *pDAMMAC),
    (pDataParams, bOption, pAid, pDamParams, bKeySettings1, bKeySettings2, bKeySettings3, pKeySetValues, pISOFileId, pISODFName, bISODFNameLen, pEncK, pDAMMAC))
{
    uint16_t wOut, wPos;

    (void)pKeySetValues;
    wPos = deleg_app_frame(bOption, pAid, pDamParams, bKeySettings1, bKeySettings2, &bKeySettings3, pISOFileId, pISODFName,
        bISODFNameLen, pEncK);
    return al_run(pDataParams, append(wPos, pDAMMAC, DF_TMV_LEN), &wOut, 0);
}

SIM_LOGGED(phalMfdfEv2_DeleteApplication, (void *pDataParams, const uint8_t *pAid), (pDataParams, pAid))
{
    return phalMfdf_DeleteApplication(pDataParams, pAid);
}

SIM_LOGGED(phalMfdfEv2_GetApplicationIDs, (void *pDataParams, uint8_t bOption, uint8_t **ppAidBuff, uint8_t *pNumAIDs),
    (pDataParams, bOption, ppAidBuff, pNumAIDs))
{
    (void)bOption;
    *ppAidBuff = s_aOut;
    return get_ids(pDataParams, DF_CMD_GET_APP_IDS, NULL, pNumAIDs, AL_BUF, 3);
}

SIM_LOGGED(phalMfdfEv2_GetDFNames, (void *pDataParams, uint8_t bOption, uint8_t *pDFBuffer, uint8_t *pbSize),
    (pDataParams, bOption, pDFBuffer, pbSize))
{
    return get_df_names(pDataParams, bOption, pDFBuffer, pbSize);
}

SIM_LOGGED(phalMfdfEv2_SelectApplication, (void *pDataParams, uint8_t bOption, const uint8_t *pAid, const uint8_t *pAid2),
    (pDataParams, bOption, pAid, pAid2))
{
    (void)bOption; (void)pAid2;
    return phalMfdf_SelectApplication(pDataParams, pAid);
}

SIM_LOGGED(phalMfdfEv2_Format, (void *pDataParams), (pDataParams))
{
    return phalMfdf_FormatPICC(pDataParams);
}

SIM_LOGGED(phalMfdfEv2_GetVersion, (void *pDataParams, uint8_t *pVerInfo), (pDataParams, pVerInfo))
{
    return phalMfdf_GetVersion(pDataParams, pVerInfo);
}

SIM_LOGGED(phalMfdfEv2_FreeMem, (void *pDataParams, uint8_t *pMemInfo), (pDataParams, pMemInfo))
{
    return phalMfdf_FreeMem(pDataParams, pMemInfo);
}

SIM_LOGGED(phalMfdfEv2_SetConfiguration, (void *pDataParams, uint8_t bOption, const uint8_t *pData, uint8_t bDataSize),
    (pDataParams, bOption, pData, bDataSize))
{
    return set_configuration(pDataParams, bOption, pData, bDataSize);
}

SIM_LOGGED(phalMfdfEv2_GetCardUID, (void *pDataParams, uint8_t *pUid), (pDataParams, pUid))
{
    return phalMfdf_GetCardUID(pDataParams, pUid);
}

SIM_LOGGED(phalMfdfEv2_GetFileIDs, (void *pDataParams, uint8_t *pFid, uint8_t *pbNumFIDs), (pDataParams, pFid, pbNumFIDs))
{
    return phalMfdf_GetFileIDs(pDataParams, pFid, pbNumFIDs);
}

SIM_LOGGED(phalMfdfEv2_GetISOFileIDs, (void *pDataParams, uint8_t *pFidBuffer, uint8_t *pbNumFIDs),
    (pDataParams, pFidBuffer, pbNumFIDs))
{
    return phalMfdf_GetISOFileIDs(pDataParams, pFidBuffer, pbNumFIDs);
}

SIM_LOGGED(phalMfdfEv2_GetFileSettings, (void *pDataParams, uint8_t bFileNo, uint8_t *pFSBuffer, uint8_t *pbBufferLen),
    (pDataParams, bFileNo, pFSBuffer, pbBufferLen))
{
    return get_file_settings(pDataParams, bFileNo, pFSBuffer, pbBufferLen, 35);
}

SIM_LOGGED(phalMfdfEv2_ChangeFileSettings, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bAddInfoLen, const uint8_t *pAddInfo),
    (pDataParams, bOption, bFileNo, bFileOption, pAccessRights, bAddInfoLen, pAddInfo))
{
    (void)bOption;
    return change_file_settings(pDataParams, bFileNo, bFileOption, pAccessRights, bAddInfoLen, pAddInfo);
}

SIM_LOGGED(phalMfdfEv2_CreateStdDataFile, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pISOFileId,
    uint8_t bFileOption, const uint8_t *pAccessRights, const uint8_t *pFileSize),
    (pDataParams, bOption, bFileNo, pISOFileId, bFileOption, pAccessRights, pFileSize))
{
    return create_file(pDataParams, DF_CMD_CREATE_STD_FILE, bOption, bFileNo, pISOFileId, bFileOption, pAccessRights, pFileSize, NULL);
}

SIM_LOGGED(phalMfdfEv2_CreateBackupDataFile, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pISOFileId,
    uint8_t bFileOption, const uint8_t *pAccessRights, const uint8_t *pFileSize),
    (pDataParams, bOption, bFileNo, pISOFileId, bFileOption, pAccessRights, pFileSize))
{
    return create_file(pDataParams, DF_CMD_CREATE_BACKUP_FILE, bOption, bFileNo, pISOFileId, bFileOption, pAccessRights, pFileSize, NULL);
}

SIM_LOGGED(phalMfdfEv2_CreateValueFile, (void *pDataParams, uint8_t bFileNo, uint8_t bCommSett, const uint8_t *pAccessRights,
    const uint8_t *pLowerLimit, const uint8_t *pUpperLimit, const uint8_t *pValue, uint8_t bLimitedCredit),
    (pDataParams, bFileNo, bCommSett, pAccessRights, pLowerLimit, pUpperLimit, pValue, bLimitedCredit))
{
    return create_value(pDataParams, bFileNo, bCommSett, pAccessRights, pLowerLimit, pUpperLimit, pValue, bLimitedCredit);
}

SIM_LOGGED(phalMfdfEv2_CreateLinearRecordFile, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pIsoFileId,
    uint8_t bCommSett, const uint8_t *pAccessRights, const uint8_t *pRecordSize, const uint8_t *pMaxNoOfRec),
    (pDataParams, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec))
{
    return create_file(pDataParams, DF_CMD_CREATE_LINEAR_FILE, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec);
}

SIM_LOGGED(phalMfdfEv2_CreateCyclicRecordFile, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, const uint8_t *pIsoFileId,
    uint8_t bCommSett, const uint8_t *pAccessRights, const uint8_t *pRecordSize, const uint8_t *pMaxNoOfRec),
    (pDataParams, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec))
{
    return create_file(pDataParams, DF_CMD_CREATE_CYCLIC_FILE, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec);
}

/* The key is given, or (no key) taken from the key store entry wKeyNo. */
SIM_LOGGED(phalMfdfEv2_CreateTransactionMacFile, (void *pDataParams, uint16_t wOption, uint8_t bFileNo, uint8_t bCommSett,
    const uint8_t *pAccessRights, uint16_t wKeyNo, uint8_t bKeyType, const uint8_t *pTMKey, uint8_t bTMKeyVer,
    const uint8_t *pDivInput, uint8_t bDivInputLength),
    (pDataParams, wOption, bFileNo, bCommSett, pAccessRights, wKeyNo, bKeyType, pTMKey, bTMKeyVer, pDivInput, bDivInputLength))
{
    (void)wOption; (void)pDivInput; (void)bDivInputLength;
    return create_tmac(pDataParams, bFileNo, bCommSett, pAccessRights, bKeyType, pTMKey, wKeyNo, bTMKeyVer);
}

SIM_LOGGED(phalMfdfEv2_DeleteFile, (void *pDataParams, uint8_t bFileNo), (pDataParams, bFileNo))
{
    return phalMfdf_DeleteFile(pDataParams, bFileNo);
}

SIM_LOGGED(phalMfdfEv2_ReadData, (void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo, const uint8_t *pOffset,
    const uint8_t *pLength, uint8_t **ppRxdata, uint16_t *pRxdataLen),
    (pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen))
{
    (void)bOption; (void)bIns;
    return read_data(pDataParams, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen);
}

SIM_LOGGED(phalMfdfEv2_WriteData, (void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo, const uint8_t *pOffset,
    const uint8_t *pTxData, const uint8_t *pTxDataLen), (pDataParams, bOption, bIns, bFileNo, pOffset, pTxData, pTxDataLen))
{
    (void)bOption; (void)bIns;
    return write_data(pDataParams, DF_CMD_WRITE_DATA, bFileNo, NULL, pOffset, pTxData, pTxDataLen);
}

SIM_LOGGED(phalMfdfEv2_GetValue, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    return phalMfdf_GetValue(pDataParams, bCommOption, bFileNo, pValue);
}

SIM_LOGGED(phalMfdfEv2_Credit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    return phalMfdf_Credit(pDataParams, bCommOption, bFileNo, pValue);
}

SIM_LOGGED(phalMfdfEv2_Debit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    return phalMfdf_Debit(pDataParams, bCommOption, bFileNo, pValue);
}

SIM_LOGGED(phalMfdfEv2_LimitedCredit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    return phalMfdf_LimitedCredit(pDataParams, bCommOption, bFileNo, pValue);
}

SIM_LOGGED(phalMfdfEv2_WriteRecord, (void *pDataParams, uint8_t bCommOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pData, const uint8_t *pDataLen),
    (pDataParams, bCommOption, bIns, bFileNo, pOffset, pData, pDataLen))
{
    (void)bCommOption; (void)bIns;
    return write_data(pDataParams, DF_CMD_WRITE_RECORD, bFileNo, NULL, pOffset, pData, pDataLen);
}

SIM_LOGGED(phalMfdfEv2_ReadRecords, (void *pDataParams, uint8_t bCommOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pRecNo, const uint8_t *pRecCount, const uint8_t *pRecSize, uint8_t **ppRxdata, uint16_t *pRxdataLen),
    (pDataParams, bCommOption, bIns, bFileNo, pRecNo, pRecCount, pRecSize, ppRxdata, pRxdataLen))
{
    (void)bCommOption; (void)bIns; (void)pRecSize;
    return read_records(pDataParams, bFileNo, pRecNo, pRecCount, ppRxdata, pRxdataLen);
}

SIM_LOGGED(phalMfdfEv2_UpdateRecord, (void *pDataParams, uint8_t bCommOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pRecNo, const uint8_t *pOffset, const uint8_t *pData, const uint8_t *pDataLen),
    (pDataParams, bCommOption, bIns, bFileNo, pRecNo, pOffset, pData, pDataLen))
{
    (void)bCommOption; (void)bIns;
    return write_data(pDataParams, DF_CMD_UPDATE_RECORD, bFileNo, pRecNo, pOffset, pData, pDataLen);
}

SIM_LOGGED(phalMfdfEv2_ClearRecordFile, (void *pDataParams, uint8_t bFileNo), (pDataParams, bFileNo))
{
    return file_no_cmd(pDataParams, DF_CMD_CLEAR_RECORD_FILE, bFileNo, AL_TMI);
}

SIM_LOGGED(phalMfdfEv2_CommitReaderID, (void *pDataParams, const uint8_t *pTMRI, uint8_t *pEncTMRI),
    (pDataParams, pTMRI, pEncTMRI))
{
    return commit_reader_id(pDataParams, pTMRI, pEncTMRI);
}

SIM_LOGGED(phalMfdfEv2_CommitTransaction, (void *pDataParams, uint8_t bOption, uint8_t *pTMC, uint8_t *pTMV),
    (pDataParams, bOption, pTMC, pTMV))
{
    return commit(pDataParams, bOption, pTMC, pTMV);
}

SIM_LOGGED(phalMfdfEv2_AbortTransaction, (void *pDataParams), (pDataParams))
{
    return phalMfdf_AbortTransaction(pDataParams);
}

SIM_LOGGED(phalMfdfEv2_IsoSelectFile, (void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid,
    const uint8_t *pDFname, uint8_t bDFnameLen, uint8_t bExtendedLenApdu, uint8_t **ppFCI, uint16_t *pwFCILen),
    (pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ppFCI, pwFCILen))
{
    (void)bExtendedLenApdu;
    return iso_select(pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, ppFCI, pwFCILen);
}

SIM_LOGGED(phalMfdfEv2_IsoReadBinary, (void *pDataParams, uint16_t wOption, uint8_t bOffset, uint8_t bSfid,
    uint32_t dwBytesToRead, uint8_t bExtendedLenApdu, uint8_t **ppRxBuffer, uint32_t *pdwBytesRead),
    (pDataParams, wOption, bOffset, bSfid, dwBytesToRead, bExtendedLenApdu, ppRxBuffer, pdwBytesRead))
{
    uint16_t wRead = 0, wStatus;

    (void)wOption; (void)bExtendedLenApdu;
    wStatus = iso_read_binary(pDataParams, bOffset, bSfid, dwBytesToRead, ppRxBuffer, &wRead);
    *pdwBytesRead = wRead;
    return wStatus;
}

SIM_LOGGED(phalMfdfEv2_IsoUpdateBinary, (void *pDataParams, uint8_t bOffset, uint8_t bSfid, uint8_t bExtendedLenApdu,
    const uint8_t *pData, uint32_t dwDataLen), (pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, dwDataLen))
{
    (void)bExtendedLenApdu;
    return iso_write(pDataParams, 0xD6, bSfid, bOffset, pData, dwDataLen);
}

SIM_LOGGED(phalMfdfEv2_IsoReadRecords, (void *pDataParams, uint16_t wOption, uint8_t bRecNo, uint8_t bReadAllFromP1,
    uint8_t bSfid, uint32_t dwBytesToRead, uint8_t bExtendedLenApdu, uint8_t **ppRxBuffer, uint32_t *pdwBytesRead),
    (pDataParams, wOption, bRecNo, bReadAllFromP1, bSfid, dwBytesToRead, bExtendedLenApdu, ppRxBuffer, pdwBytesRead))
{
    uint16_t wRead = 0, wStatus;

    (void)wOption; (void)bExtendedLenApdu;
    wStatus = iso_read_records(pDataParams, bRecNo, bReadAllFromP1, bSfid, dwBytesToRead, ppRxBuffer, &wRead);
    *pdwBytesRead = wRead;
    return wStatus;
}

SIM_LOGGED(phalMfdfEv2_IsoAppendRecord, (void *pDataParams, uint8_t bSfid, const uint8_t *pData, uint32_t dwDataLen,
    uint8_t bExtendedLenApdu), (pDataParams, bSfid, pData, dwDataLen, bExtendedLenApdu))
{
    (void)bExtendedLenApdu;
    return iso_write(pDataParams, 0xE2, 0x00, (uint8_t)(bSfid << 3), pData, dwDataLen);
}

SIM_LOGGED(phalMfdfEv2_IsoUpdateRecord, (void *pDataParams, uint8_t bIns, uint8_t bRecNo, uint8_t bSfid, uint8_t bRefCtrl,
    const uint8_t *pData, uint8_t bDataLen), (pDataParams, bIns, bRecNo, bSfid, bRefCtrl, pData, bDataLen))
{
    (void)bIns; (void)bRefCtrl;
    return iso_write(pDataParams, 0xDC, bRecNo, (uint8_t)((bSfid << 3) | 0x04), pData, bDataLen);
}

SIM_LOGGED(phalMfdfEv2_IsoGetChallenge, (void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t bExtendedLenApdu,
    uint32_t dwLe, uint8_t *pRPICC1), (pDataParams, wKeyNo, wKeyVer, bExtendedLenApdu, dwLe, pRPICC1))
{
    (void)wKeyNo; (void)wKeyVer; (void)bExtendedLenApdu;
    return iso_get_challenge(pDataParams, dwLe, pRPICC1);
}

SIM_LOGGED(phalMfdfEv2_IsoExternalAuthenticate, (void *pDataParams, const uint8_t *pInput, uint8_t bInputLen,
    uint8_t bExtendedLenApdu, uint8_t *pDataOut, uint8_t *pOutLen),
    (pDataParams, pInput, bInputLen, bExtendedLenApdu, pDataOut, pOutLen))
{
    (void)bExtendedLenApdu;
    return iso_authenticate(pDataParams, 0x82, pInput, bInputLen, pDataOut, pOutLen);
}

SIM_LOGGED(phalMfdfEv2_IsoInternalAuthenticate, (void *pDataParams, const uint8_t *pInput, uint8_t bInputLen,
    uint8_t bExtendedLenApdu, uint8_t *pDataOut, uint8_t *pOutLen),
    (pDataParams, pInput, bInputLen, bExtendedLenApdu, pDataOut, pOutLen))
{
    (void)bExtendedLenApdu;
    return iso_authenticate(pDataParams, 0x88, pInput, bInputLen, pDataOut, pOutLen);
}

SIM_LOGGED(phalMfdfEv2_GetConfig, (void *pDataParams, uint16_t wConfig, uint16_t *pwValue), (pDataParams, wConfig, pwValue))
{
    return sim_obj_get_config(pDataParams, COMP_AL_MFDF, wConfig, pwValue);
}

SIM_LOGGED(phalMfdfEv2_ResetAuthentication, (void *pDataParams), (pDataParams))
{
    return phalMfdf_ResetAuthStatus(pDataParams);
}

SIM_LOGGED(phalMfdfEv2_CalculateTMV, (void *pDataParams, uint16_t wOption, uint16_t wKeyNoTMACKey, uint16_t wKeyVerTMACKey,
    uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pDivInput, uint8_t bDivInputLen, const uint8_t *pTMC,
    const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pTMI, uint32_t dwTMILen, uint8_t *pTMV),
    (pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, pDivInput, bDivInputLen, pTMC, pUid, bUidLen, pTMI, dwTMILen, pTMV))
{
    (void)wOption; (void)wRamKeyNo; (void)wRamKeyVer; (void)pDivInput; (void)bDivInputLen;
    return calculate_tmv(pDataParams, wKeyNoTMACKey, wKeyVerTMACKey, pTMC, pUid, bUidLen, pTMI, dwTMILen, pTMV);
}

SIM_LOGGED(phalMfdfEv2_DecryptReaderID, (void *pDataParams, uint16_t wOption, uint16_t wKeyNoTMACKey, uint16_t wKeyVerTMACKey,
    uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pDivInput, uint8_t bDivInputLen, const uint8_t *pTMC,
    const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pEncTMRI, uint8_t *pTMRIPrev),
    (pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, pDivInput, bDivInputLen, pTMC, pUid, bUidLen, pEncTMRI, pTMRIPrev))
{
    (void)wOption; (void)wRamKeyNo; (void)wRamKeyVer; (void)pDivInput; (void)bDivInputLen; (void)pTMC; (void)pUid; (void)bUidLen;
    return decrypt_reader_id(pDataParams, wKeyNoTMACKey, wKeyVerTMACKey, pEncTMRI, pTMRIPrev);
}

/* EncK: the default key of the key store entry (zero-padded to 24 bytes) and the version,
 * masked with the DAM ENC key (mfdf.h). */
SIM_LOGGED(phalMfdfEv2_GenerateDAMEncKey, (void *pDataParams, uint16_t wKeyNoDAMEnc, uint16_t wKeyVerDAMEnc,
    uint16_t wKeyNoAppDAMDefault, uint16_t wKeyVerAppDAMDefault, uint8_t bAppDAMDefaultKeyVer, uint8_t *pDAMEncKey),
    (pDataParams, wKeyNoDAMEnc, wKeyVerDAMEnc, wKeyNoAppDAMDefault, wKeyVerAppDAMDefault, bAppDAMDefaultKeyVer, pDAMEncKey))
{
    uint8_t aEncKey[24], aPlain[DF_ENCK_LEN], bLen;
    uint16_t wType, wStatus = get_key(pDataParams, wKeyNoDAMEnc, wKeyVerDAMEnc, aEncKey, &bLen, &wType);

    if (wStatus == ERR_SUCCESS && bLen != 16)
    {
        wStatus = AL_STATUS(ERR_INVALID_PARAMETER);
    }
    memset(aPlain, 0, sizeof(aPlain));
    if (wStatus == ERR_SUCCESS)
    {
        wStatus = get_key(pDataParams, wKeyNoAppDAMDefault, wKeyVerAppDAMDefault, aPlain, &bLen, &wType);
    }
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    aPlain[24] = bAppDAMDefaultKeyVer;
    df_mask_tmri(aEncKey, aPlain, pDAMEncKey);
    df_mask_tmri(aEncKey, &aPlain[16], &pDAMEncKey[16]);
    return ERR_SUCCESS;
}

/* The DAM MAC over the CreateDelegatedApplication command that carries these parameters. */
SIM_LOGGED(phalMfdfEv2_GenerateDAMMAC, (void *pDataParams, uint8_t bOption, uint16_t wKeyNoDAMMAC, uint16_t wKeyVerDAMMAC,
    const uint8_t *pAid, const uint8_t *pDamParams, uint8_t bKeySettings1, uint8_t bKeySettings2, uint8_t bKeySettings3,
    const uint8_t *pKeySetValues, const uint8_t *pISOFileId, const uint8_t *pISODFName, uint8_t bISODFNameLen, const uint8_t *pEncK,
    uint8_t *pDAMMAC),
    (pDataParams, bOption, wKeyNoDAMMAC, wKeyVerDAMMAC, pAid, pDamParams, bKeySettings1, bKeySettings2, bKeySettings3, pKeySetValues, pISOFileId, pISODFName, bISODFNameLen, pEncK, pDAMMAC))
{
    uint16_t wLen;

    (void)pKeySetValues;
    wLen = deleg_app_frame(bOption, pAid, pDamParams, bKeySettings1, bKeySettings2, &bKeySettings3, pISOFileId, pISODFName,
        bISODFNameLen, pEncK);
    return dam_mac(pDataParams, wKeyNoDAMMAC, wKeyVerDAMMAC, wLen, pDAMMAC);
}

/* The DAM MAC of the old and the new DAPPID, which Set Configuration sends with the new one. */
SIM_LOGGED(phalMfdfEv2_GenerateDAMMACSetConfig, (void *pDataParams, uint16_t wKeyNoDAMMAC, uint16_t wKeyVerDAMMAC,
    uint16_t wOldDFNameLen, const uint8_t *pOldISODFName, uint16_t wNewDFNameLen, const uint8_t *pNewISODFName, uint8_t *pDAMMAC),
    (pDataParams, wKeyNoDAMMAC, wKeyVerDAMMAC, wOldDFNameLen, pOldISODFName, wNewDFNameLen, pNewISODFName, pDAMMAC))
{
    return dam_mac(pDataParams, wKeyNoDAMMAC, wKeyVerDAMMAC, append(append(0, pOldISODFName, wOldDFNameLen), pNewISODFName,
        wNewDFNameLen), pDAMMAC);
}

/* The DAM slot's version, quota, free blocks and AID: [69, slot no(2)] answers them in that
 * order. */
SIM_LOGGED(phalMfdfEv2_GetDelegatedInfo, (void *pDataParams, const uint8_t *pDAMSlot, uint8_t *pDamSlotVer,
    uint8_t *pQuotaLimit, uint8_t *pFreeBlocks, uint8_t *pAid),
    (pDataParams, pDAMSlot, pDamSlotVer, pQuotaLimit, pFreeBlocks, pAid))
{
    uint16_t wOut, wStatus = al_cmd(pDataParams, DF_CMD_GET_DELEGATED_INFO, pDAMSlot, 2, &wOut, 0);

    if (wStatus == ERR_SUCCESS && wOut == 8)
    {
        *pDamSlotVer = s_aOut[0];
        memcpy(pQuotaLimit, &s_aOut[1], 2);
        memcpy(pFreeBlocks, &s_aOut[3], 2);
        memcpy(pAid, &s_aOut[5], 3);
    }
    return wStatus;
}

static uint16_t read_sign(void *pDataParams, uint8_t bAddr, uint8_t **ppSignature)
{
    *ppSignature = s_aOut;
    return al_cmd(pDataParams, DF_CMD_READ_SIG, &bAddr, 1, NULL, 0);
}

SIM_LOGGED(phalMfdfEv2_ReadSign, (void *pDataParams, uint8_t bAddr, uint8_t **ppSignature),
    (pDataParams, bAddr, ppSignature))
{
    return read_sign(pDataParams, bAddr, ppSignature);
}

/* ------------------------------------------------------------------------------------------ */
/* DESFire Light                                                                              */
/* ------------------------------------------------------------------------------------------ */

SIM_LOGGED(phalMfdfLight_AuthenticateEv2, (void *pDataParams, uint8_t bFirstAuth, uint16_t wOption, uint16_t wKeyNo,
    uint16_t wKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen, uint8_t bLenPcdCapsIn,
    const uint8_t *pPcdCapsIn, uint8_t *pPcdCapsOut, uint8_t *pPdCapsOut),
    (pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen, bLenPcdCapsIn, pPcdCapsIn, pPcdCapsOut, pPdCapsOut))
{
    return phalMfdfEv2_AuthenticateEv2(pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen,
        bLenPcdCapsIn, pPcdCapsIn, pPcdCapsOut, pPdCapsOut);
}

SIM_LOGGED(phalMfdfLight_ChangeKey, (void *pDataParams, uint16_t wOption, uint16_t wKeyNo, uint16_t wKeyVer,
    uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    return phalMfdf_ChangeKey(pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen);
}

SIM_LOGGED(phalMfdfLight_GetKeyVersion, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeySetNo, uint8_t *pResponse, uint8_t *pbRxLen),
    (pDataParams, bKeyNo, bKeySetNo, pResponse, pbRxLen))
{
    (void)bKeySetNo;
    return get_key_version(pDataParams, bKeyNo, pResponse, pbRxLen);
}

SIM_LOGGED(phalMfdfLight_GetVersion, (void *pDataParams, uint8_t *pVerInfo), (pDataParams, pVerInfo))
{
    return phalMfdf_GetVersion(pDataParams, pVerInfo);
}

SIM_LOGGED(phalMfdfLight_SetConfiguration, (void *pDataParams, uint8_t bOption, const uint8_t *pData, uint8_t bDataSize),
    (pDataParams, bOption, pData, bDataSize))
{
    return set_configuration(pDataParams, bOption, pData, bDataSize);
}

SIM_LOGGED(phalMfdfLight_GetCardUID, (void *pDataParams, uint8_t *pUid), (pDataParams, pUid))
{
    return phalMfdf_GetCardUID(pDataParams, pUid);
}

SIM_LOGGED(phalMfdfLight_GetFileIDs, (void *pDataParams, uint8_t *pFid, uint8_t *pbNumFIDs), (pDataParams, pFid, pbNumFIDs))
{
    return phalMfdf_GetFileIDs(pDataParams, pFid, pbNumFIDs);
}

SIM_LOGGED(phalMfdfLight_GetISOFileIDs, (void *pDataParams, uint8_t *pFidBuffer, uint8_t *pbNumFIDs),
    (pDataParams, pFidBuffer, pbNumFIDs))
{
    return phalMfdf_GetISOFileIDs(pDataParams, pFidBuffer, pbNumFIDs);
}

SIM_LOGGED(phalMfdfLight_GetFileSettings, (void *pDataParams, uint8_t bFileNo, uint8_t *pFSBuffer, uint8_t *pbBufferLen),
    (pDataParams, bFileNo, pFSBuffer, pbBufferLen))
{
    return get_file_settings(pDataParams, bFileNo, pFSBuffer, pbBufferLen, 35);
}

SIM_LOGGED(phalMfdfLight_ChangeFileSettings, (void *pDataParams, uint8_t bCommMode, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bAddInfoLen, const uint8_t *pAddInfo),
    (pDataParams, bCommMode, bFileNo, bFileOption, pAccessRights, bAddInfoLen, pAddInfo))
{
    (void)bCommMode;
    return change_file_settings(pDataParams, bFileNo, bFileOption, pAccessRights, bAddInfoLen, pAddInfo);
}

SIM_LOGGED(phalMfdfLight_CreateTransactionMacFile, (void *pDataParams, uint8_t bFileNo, uint8_t bCommMode,
    const uint8_t *pAccessRights, uint8_t bKeyType, const uint8_t *pTMKey, uint16_t wKeyNo, uint8_t bTMKeyVer,
    const uint8_t *pDivInput, uint8_t bDivInputLen),
    (pDataParams, bFileNo, bCommMode, pAccessRights, bKeyType, pTMKey, wKeyNo, bTMKeyVer, pDivInput, bDivInputLen))
{
    (void)pDivInput; (void)bDivInputLen;
    return create_tmac(pDataParams, bFileNo, bCommMode, pAccessRights, bKeyType, pTMKey, wKeyNo, bTMKeyVer);
}

SIM_LOGGED(phalMfdfLight_DeleteFile, (void *pDataParams, uint8_t bFileNo), (pDataParams, bFileNo))
{
    return phalMfdf_DeleteFile(pDataParams, bFileNo);
}

SIM_LOGGED(phalMfdfLight_ReadData, (void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo, const uint8_t *pOffset,
    const uint8_t *pLength, uint8_t **ppRxdata, uint16_t *pRxdataLen),
    (pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen))
{
    return phalMfdfEv2_ReadData(pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen);
}

SIM_LOGGED(phalMfdfLight_WriteData, (void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo, const uint8_t *pOffset,
    const uint8_t *pTxData, const uint8_t *pTxDataLen), (pDataParams, bOption, bIns, bFileNo, pOffset, pTxData, pTxDataLen))
{
    return phalMfdfEv2_WriteData(pDataParams, bOption, bIns, bFileNo, pOffset, pTxData, pTxDataLen);
}

SIM_LOGGED(phalMfdfLight_GetValue, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    return phalMfdf_GetValue(pDataParams, bCommOption, bFileNo, pValue);
}

SIM_LOGGED(phalMfdfLight_Credit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    return phalMfdf_Credit(pDataParams, bCommOption, bFileNo, pValue);
}

SIM_LOGGED(phalMfdfLight_Debit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    return phalMfdf_Debit(pDataParams, bCommOption, bFileNo, pValue);
}

SIM_LOGGED(phalMfdfLight_LimitedCredit, (void *pDataParams, uint8_t bCommOption, uint8_t bFileNo, uint8_t *pValue),
    (pDataParams, bCommOption, bFileNo, pValue))
{
    return phalMfdf_LimitedCredit(pDataParams, bCommOption, bFileNo, pValue);
}

SIM_LOGGED(phalMfdfLight_WriteRecord, (void *pDataParams, uint8_t bCommOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pData, const uint8_t *pDataLen),
    (pDataParams, bCommOption, bIns, bFileNo, pOffset, pData, pDataLen))
{
    return phalMfdfEv2_WriteRecord(pDataParams, bCommOption, bIns, bFileNo, pOffset, pData, pDataLen);
}

SIM_LOGGED(phalMfdfLight_ReadRecords, (void *pDataParams, uint8_t bCommOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pRecNo, const uint8_t *pRecCount, const uint8_t *pRecSize, uint8_t **ppRxdata, uint16_t *pRxdataLen),
    (pDataParams, bCommOption, bIns, bFileNo, pRecNo, pRecCount, pRecSize, ppRxdata, pRxdataLen))
{
    return phalMfdfEv2_ReadRecords(pDataParams, bCommOption, bIns, bFileNo, pRecNo, pRecCount, pRecSize, ppRxdata, pRxdataLen);
}

SIM_LOGGED(phalMfdfLight_UpdateRecord, (void *pDataParams, uint8_t bCommOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pRecNo, const uint8_t *pOffset, const uint8_t *pData, const uint8_t *pDataLen),
    (pDataParams, bCommOption, bIns, bFileNo, pRecNo, pOffset, pData, pDataLen))
{
    return phalMfdfEv2_UpdateRecord(pDataParams, bCommOption, bIns, bFileNo, pRecNo, pOffset, pData, pDataLen);
}

SIM_LOGGED(phalMfdfLight_ClearRecordFile, (void *pDataParams, uint8_t bFileNo), (pDataParams, bFileNo))
{
    return phalMfdfEv2_ClearRecordFile(pDataParams, bFileNo);
}

SIM_LOGGED(phalMfdfLight_CommitReaderID, (void *pDataParams, const uint8_t *pTMRI, uint8_t *pEncTMRI),
    (pDataParams, pTMRI, pEncTMRI))
{
    return commit_reader_id(pDataParams, pTMRI, pEncTMRI);
}

SIM_LOGGED(phalMfdfLight_CommitTransaction, (void *pDataParams, uint8_t bOption, uint8_t *pTMC, uint8_t *pTMV),
    (pDataParams, bOption, pTMC, pTMV))
{
    return commit(pDataParams, bOption, pTMC, pTMV);
}

SIM_LOGGED(phalMfdfLight_AbortTransaction, (void *pDataParams), (pDataParams))
{
    return phalMfdf_AbortTransaction(pDataParams);
}

SIM_LOGGED(phalMfdfLight_IsoSelectFile, (void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid,
    const uint8_t *pDFname, uint8_t bDFnameLen, uint8_t bExtendedLenApdu, uint8_t **ppFCI, uint16_t *pwFCILen),
    (pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ppFCI, pwFCILen))
{
    (void)bExtendedLenApdu;
    return iso_select(pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, ppFCI, pwFCILen);
}

SIM_LOGGED(phalMfdfLight_IsoReadBinary, (void *pDataParams, uint16_t wOption, uint8_t bOffset, uint8_t bSfid,
    uint32_t dwBytesToRead, uint8_t bExtendedLenApdu, uint8_t **ppRxBuffer, uint32_t *pdwBytesRead),
    (pDataParams, wOption, bOffset, bSfid, dwBytesToRead, bExtendedLenApdu, ppRxBuffer, pdwBytesRead))
{
    return phalMfdfEv2_IsoReadBinary(pDataParams, wOption, bOffset, bSfid, dwBytesToRead, bExtendedLenApdu, ppRxBuffer, pdwBytesRead);
}

SIM_LOGGED(phalMfdfLight_IsoUpdateBinary, (void *pDataParams, uint8_t bOffset, uint8_t bSfid, uint8_t bExtendedLenApdu,
    const uint8_t *pData, uint32_t dwDataLen), (pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, dwDataLen))
{
    return phalMfdfEv2_IsoUpdateBinary(pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, dwDataLen);
}

SIM_LOGGED(phalMfdfLight_GetConfig, (void *pDataParams, uint16_t wConfig, uint16_t *pwValue),
    (pDataParams, wConfig, pwValue))
{
    return sim_obj_get_config(pDataParams, COMP_AL_MFDF, wConfig, pwValue);
}

SIM_LOGGED(phalMfdfLight_ResetAuthentication, (void *pDataParams), (pDataParams))
{
    return phalMfdf_ResetAuthStatus(pDataParams);
}

SIM_LOGGED(phalMfdfLight_CalculateTMV, (void *pDataParams, uint16_t wOption, uint16_t wKeyNoTMACKey, uint16_t wKeyVerTMACKey,
    uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pDivInput, uint8_t bDivInputLen, const uint8_t *pTMC,
    const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pTMI, uint32_t dwTMILen, uint8_t *pTMV),
    (pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, pDivInput, bDivInputLen, pTMC, pUid, bUidLen, pTMI, dwTMILen, pTMV))
{
    return phalMfdfEv2_CalculateTMV(pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, pDivInput,
        bDivInputLen, pTMC, pUid, bUidLen, pTMI, dwTMILen, pTMV);
}

SIM_LOGGED(phalMfdfLight_DecryptReaderID, (void *pDataParams, uint16_t wOption, uint16_t wKeyNoTMACKey, uint16_t wKeyVerTMACKey,
    uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pDivInput, uint8_t bDivInputLen, const uint8_t *pTMC,
    const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pEncTMRI, uint8_t *pTMRIPrev),
    (pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, pDivInput, bDivInputLen, pTMC, pUid, bUidLen, pEncTMRI, pTMRIPrev))
{
    return phalMfdfEv2_DecryptReaderID(pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, pDivInput,
        bDivInputLen, pTMC, pUid, bUidLen, pEncTMRI, pTMRIPrev);
}

SIM_LOGGED(phalMfdfLight_ReadSign, (void *pDataParams, uint8_t bAddr, uint8_t **ppSignature),
    (pDataParams, bAddr, ppSignature))
{
    return read_sign(pDataParams, bAddr, ppSignature);
}

/* ------------------------------------------------------------------------------------------ */
/* NTAG 424 DNA (and TagTamper) and NTAG 413 DNA (ntagdna.c): what the tag shares with DESFire */
/* EV2 goes as for EV2; its key change, file counters, tamper status and SDM are its own.      */
/* ------------------------------------------------------------------------------------------ */

/* An AES key of the layer's key store (pKey has room for 24 bytes). */
static uint16_t nd_key(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t *pKey)
{
    uint8_t bLen;
    uint16_t wType, wStatus = get_key(pDataParams, wKeyNo, wKeyVer, pKey, &bLen, &wType);

    return (wStatus == ERR_SUCCESS && bLen != 16) ? AL_STATUS(ERR_KEY) : wStatus;
}

/* [C4, card key no, 16, new key, new version (, 16, old key)]: a key other than key 0 comes
 * with the key it replaces. */
static uint16_t nd_change_key(void *pDataParams, uint16_t wOldKeyNo, uint16_t wOldKeyVer, uint16_t wNewKeyNo, uint16_t wNewKeyVer,
    uint8_t bKeyNoCard)
{
    int bOld = (bKeyNoCard & 0x3F) != 0;
    uint16_t wStatus, wOut;

    if ((wStatus = nd_key(pDataParams, wNewKeyNo, wNewKeyVer, &s_aTx[3])) != ERR_SUCCESS
        || (bOld && (wStatus = nd_key(pDataParams, wOldKeyNo, wOldKeyVer, &s_aTx[3 + 16 + 2])) != ERR_SUCCESS))
    {
        return wStatus;
    }
    s_aTx[0] = DF_CMD_CHANGE_KEY;
    s_aTx[1] = bKeyNoCard;
    s_aTx[2] = 16;
    s_aTx[3 + 16] = (uint8_t)wNewKeyVer;
    s_aTx[3 + 16 + 1] = 16;
    return al_run(pDataParams, (uint16_t)(bOld ? 4 + 16 + 1 + 16 : 4 + 16), &wOut, 0);
}

/* The file option and rights, then (SDM) the SDM options, rights and the offsets given. */
static uint16_t nd_change_file_settings(void *pDataParams, uint8_t bFileNo, uint8_t bFileOption, const uint8_t *pAccess,
    uint8_t bSdmOptions, const uint8_t *pSdmAccess, const uint8_t *const *ppOffsets, int iOffsets)
{
    uint8_t aSdm[3 + 9 * 3];
    uint8_t bLen = 0;
    int i;

    if (bFileOption & ND_FO_SDM)
    {
        aSdm[bLen++] = bSdmOptions;
        memcpy(&aSdm[bLen], pSdmAccess, 2);
        bLen += 2;
        for (i = 0; i < iOffsets; i++)
        {
            if (ppOffsets[i] != NULL)
            {
                memcpy(&aSdm[bLen], ppOffsets[i], 3);
                bLen += 3;
            }
        }
    }
    return change_file_settings(pDataParams, bFileNo, bFileOption, pAccess, bLen, aSdm);
}

/* A native command of the tag's own; its answer, up to wMax bytes, goes to pOut. */
static uint16_t nd_cmd(void *pDataParams, uint8_t bCmd, const uint8_t *pParams, uint16_t wLen, uint8_t *pOut, uint8_t bMax,
    uint8_t *pbOutLen)
{
    uint16_t wOut, wStatus = al_cmd(pDataParams, bCmd, pParams, wLen, &wOut, 0);

    *pbOutLen = (uint8_t)((wStatus != ERR_SUCCESS) ? 0 : (wOut < bMax) ? wOut : bMax);
    return al_copy(wStatus, pOut, wOut, bMax);
}

/* The host's side of SDM: the MAC the card mirrors, and the data it encrypts. */
static uint16_t nd_calculate_mac(void *pDataParams, uint8_t bSdmOption, uint16_t wKeyNo, uint16_t wKeyVer, const uint8_t *pUid,
    uint8_t bUidLen, const uint8_t *pSDMReadCtr, const uint8_t *pIndata, uint16_t wInDataLen, uint8_t *pRespMac)
{
    uint16_t wStatus;
    uint8_t aKey[24];

    if ((wStatus = nd_key(pDataParams, wKeyNo, wKeyVer, aKey)) != ERR_SUCCESS)
    {
        return wStatus;
    }
    nd_mac(aKey, (bSdmOption & ND_SDM_READ_CTR) ? pSDMReadCtr : NULL, (bSdmOption & ND_SDM_UID) ? pUid : NULL,
        (uint8_t)((bSdmOption & ND_SDM_UID) && pUid != NULL ? bUidLen : 0), pIndata, wInDataLen, pRespMac);
    return ERR_SUCCESS;
}

static uint16_t nd_decrypt(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, const uint8_t *pSDMReadCtr, const uint8_t *pEnc,
    uint16_t wLen, uint8_t *pPlain)
{
    uint16_t wStatus;
    uint8_t aKey[24];

    if ((wStatus = nd_key(pDataParams, wKeyNo, wKeyVer, aKey)) != ERR_SUCCESS)
    {
        return wStatus;
    }
    nd_mask(aKey, pSDMReadCtr, pEnc, wLen, pPlain);
    return ERR_SUCCESS;
}

/* The ISO short file ID goes in P1 with bit 7 set. */
static uint8_t nd_sfid(uint8_t bSfid)
{
    return (uint8_t)((bSfid != 0) ? (0x80 | bSfid) : 0x00);
}

SIM_LOGGED(phalMfNtag42XDna_AuthenticateEv2, (void *pDataParams, uint8_t bFirstAuth, uint16_t wOption, uint16_t wKeyNo,
    uint16_t wKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen, uint8_t bLenPcdCapsIn,
    const uint8_t *pPcdCapsIn, uint8_t *pPcdCapsOut, uint8_t *pPdCapsOut),
    (pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen, bLenPcdCapsIn, pPcdCapsIn, pPcdCapsOut, pPdCapsOut))
{
    uint16_t wStatus, wOut;

    (void)wOption; (void)pDivInput; (void)bDivLen; (void)bLenPcdCapsIn; (void)pPcdCapsIn;
    if ((wStatus = nd_key(pDataParams, wKeyNo, wKeyVer, &s_aTx[3])) != ERR_SUCCESS)
    {
        return wStatus;
    }
    /* EV2 and LRP alike; bit 0 says first authentication (LRP adds bit 1). */
    s_aTx[0] = (bFirstAuth & 0x01) ? DF_CMD_AUTH_EV2_FIRST : DF_CMD_AUTH_EV2_NONFIRST;
    s_aTx[1] = bKeyNoCard;
    s_aTx[2] = 16;
    caps_out(pPcdCapsOut, pPdCapsOut);
    return al_run(pDataParams, 3 + 16, &wOut, 0);
}

/* At most 32 bytes of data go to the card. */
SIM_LOGGED(phalMfNtag42XDna_SetConfiguration, (void *pDataParams, uint8_t bOption, const uint8_t *pData, uint8_t bDataLen),
    (pDataParams, bOption, pData, bDataLen))
{
    return set_configuration(pDataParams, bOption, pData, (uint8_t)((pData == NULL) ? 0 : (bDataLen < 32) ? bDataLen : 32));
}

SIM_LOGGED(phalMfNtag42XDna_GetVersion, (void *pDataParams, uint8_t *pVerInfo), (pDataParams, pVerInfo))
{
    return phalMfdf_GetVersion(pDataParams, pVerInfo);
}

SIM_LOGGED(phalMfNtag42XDna_GetCardUID, (void *pDataParams, uint8_t *pUid), (pDataParams, pUid))
{
    return phalMfdf_GetCardUID(pDataParams, pUid);
}

SIM_LOGGED(phalMfNtag42XDna_ChangeKey, (void *pDataParams, uint16_t wOption, uint16_t wOldKeyNo, uint16_t wOldKeyVer,
    uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wOldKeyNo, wOldKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    (void)wOption; (void)pDivInput; (void)bDivLen;
    return nd_change_key(pDataParams, wOldKeyNo, wOldKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard);
}

SIM_LOGGED(phalMfNtag42XDna_GetKeyVersion, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeySetNo, uint8_t *pKeyVersion,
    uint8_t *pbRxLen), (pDataParams, bKeyNo, bKeySetNo, pKeyVersion, pbRxLen))
{
    return phalMfdfEv2_GetKeyVersion(pDataParams, bKeyNo, bKeySetNo, pKeyVersion, pbRxLen);
}

SIM_LOGGED(phalMfNtag42XDna_GetFileSettings, (void *pDataParams, uint8_t bFileNo, uint8_t *pFSBuffer, uint8_t *pbBufferLen),
    (pDataParams, bFileNo, pFSBuffer, pbBufferLen))
{
    return phalMfdfEv2_GetFileSettings(pDataParams, bFileNo, pFSBuffer, pbBufferLen);
}

/* The counter only: the card's two reserved bytes are dropped. */
SIM_LOGGED(phalMfNtag42XDna_GetFileCounters, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t *pFileCounters,
    uint8_t *pRxLen), (pDataParams, bOption, bFileNo, pFileCounters, pRxLen))
{
    (void)bOption;
    return nd_cmd(pDataParams, ND_CMD_GET_FILE_CTRS, &bFileNo, 1, pFileCounters, 3, pRxLen);
}

SIM_LOGGED(phalMfNtag42XDna_ChangeFileSettings, (void *pDataParams, uint8_t bCommMode, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bAdditionalInfoLen, const uint8_t *pAdditionalInfo),
    (pDataParams, bCommMode, bFileNo, bFileOption, pAccessRights, bAdditionalInfoLen, pAdditionalInfo))
{
    (void)bCommMode; (void)bAdditionalInfoLen; (void)pAdditionalInfo;
    return nd_change_file_settings(pDataParams, bFileNo, (uint8_t)(bFileOption & ~ND_FO_SDM), pAccessRights, 0, NULL, NULL, 0);
}

SIM_LOGGED(phalMfNtag42XDna_ChangeFileSettingsSDM, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bSdmOptions, const uint8_t *pSdmAccessRights, const uint8_t *pVCUIDOffset,
    const uint8_t *pSDMReadCtrOffset, const uint8_t *pPICCDataOffset, const uint8_t *pTTPermStatusOffset,
    const uint8_t *pSDMMACInputOffset, const uint8_t *pSDMENCOffset, const uint8_t *pSDMENCLen, const uint8_t *pSDMMACOffset,
    const uint8_t *pSDMReadCtrLimit),
    (pDataParams, bOption, bFileNo, bFileOption, pAccessRights, bSdmOptions, pSdmAccessRights, pVCUIDOffset, pSDMReadCtrOffset, pPICCDataOffset, pTTPermStatusOffset, pSDMMACInputOffset, pSDMENCOffset, pSDMENCLen, pSDMMACOffset, pSDMReadCtrLimit))
{
    const uint8_t *apOffsets[] = { pVCUIDOffset, pSDMReadCtrOffset, pPICCDataOffset, pTTPermStatusOffset, pSDMMACInputOffset,
        pSDMENCOffset, pSDMENCLen, pSDMMACOffset, pSDMReadCtrLimit };

    (void)bOption;
    return nd_change_file_settings(pDataParams, bFileNo, bFileOption, pAccessRights, bSdmOptions, pSdmAccessRights, apOffsets, 9);
}

SIM_LOGGED(phalMfNtag42XDna_ReadData, (void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pLength, uint8_t **ppRxdata, uint16_t *pRxdataLen),
    (pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen))
{
    return phalMfdfEv2_ReadData(pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen);
}

SIM_LOGGED(phalMfNtag42XDna_WriteData, (void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pTxData, const uint8_t *pTxDataLen),
    (pDataParams, bOption, bIns, bFileNo, pOffset, pTxData, pTxDataLen))
{
    (void)bOption; (void)bIns;
    return write_data(pDataParams, ND_CMD_WRITE_DATA, bFileNo, NULL, pOffset, pTxData, pTxDataLen);
}

SIM_LOGGED(phalMfNtag42XDna_IsoSelectFile, (void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid,
    const uint8_t *pDFname, uint8_t bDFnameLen, uint8_t bExtendedLenApdu, uint8_t **ppFCI, uint16_t *pwFCILen),
    (pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ppFCI, pwFCILen))
{
    return phalMfdfEv2_IsoSelectFile(pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ppFCI, pwFCILen);
}

SIM_LOGGED(phalMfNtag42XDna_IsoReadBinary, (void *pDataParams, uint16_t wOption, uint8_t bOffset, uint8_t bSfid,
    uint32_t dwBytesToRead, uint8_t bExtendedLenApdu, uint8_t **ppRxBuffer, uint32_t *pBytesRead),
    (pDataParams, wOption, bOffset, bSfid, dwBytesToRead, bExtendedLenApdu, ppRxBuffer, pBytesRead))
{
    if ((wOption & EXCHANGE_MODE_MASK) == EXCHANGE_RXCHAINING)
    {
        *ppRxBuffer = s_aOut;
        *pBytesRead = 0;
        return ERR_SUCCESS;             /* the whole answer came at once */
    }
    return phalMfdfEv2_IsoReadBinary(pDataParams, wOption, bOffset, nd_sfid(bSfid), dwBytesToRead, bExtendedLenApdu, ppRxBuffer,
        pBytesRead);
}

SIM_LOGGED(phalMfNtag42XDna_IsoUpdateBinary, (void *pDataParams, uint8_t bOffset, uint8_t bSfid, uint8_t bExtendedLenApdu,
    const uint8_t *pData, uint32_t dwDataLen), (pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, dwDataLen))
{
    return phalMfdfEv2_IsoUpdateBinary(pDataParams, bOffset, nd_sfid(bSfid), bExtendedLenApdu, pData, dwDataLen);
}

SIM_LOGGED(phalMfNtag42XDna_ReadSign, (void *pDataParams, uint8_t bAddr, uint8_t **ppSignature),
    (pDataParams, bAddr, ppSignature))
{
    return read_sign(pDataParams, bAddr, ppSignature);
}

SIM_LOGGED(phalMfNtag42XDna_GetTagTamperStatus, (void *pDataParams, uint8_t *pRxBuffer, uint8_t *pRxLen),
    (pDataParams, pRxBuffer, pRxLen))
{
    return nd_cmd(pDataParams, ND_CMD_GET_TT_STATUS, NULL, 0, pRxBuffer, 2, pRxLen);
}

SIM_LOGGED(phalMfNtag42XDna_GetConfig, (void *pDataParams, uint16_t wConfig, uint16_t *pValue),
    (pDataParams, wConfig, pValue))
{
    return sim_obj_get_config(pDataParams, COMP_AL_MFDF, wConfig, pValue);
}

SIM_LOGGED(phalMfNtag42XDna_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue),
    (pDataParams, wConfig, wValue))
{
    return phalMfdf_SetConfig(pDataParams, wConfig, wValue);
}

SIM_LOGGED(phalMfNtag42XDna_CalculateMACSDM, (void *pDataParams, uint8_t bSdmOption, uint16_t wSDMMacKeyNo,
    uint16_t wSDMMacKeyVer, uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pUid, uint8_t bUidLen,
    const uint8_t *pSDMReadCtr, const uint8_t *pIndata, uint16_t wInDataLen, uint8_t *pRespMac),
    (pDataParams, bSdmOption, wSDMMacKeyNo, wSDMMacKeyVer, wRamKeyNo, wRamKeyVer, pUid, bUidLen, pSDMReadCtr, pIndata, wInDataLen, pRespMac))
{
    (void)wRamKeyNo; (void)wRamKeyVer;
    return nd_calculate_mac(pDataParams, bSdmOption, wSDMMacKeyNo, wSDMMacKeyVer, pUid, bUidLen, pSDMReadCtr, pIndata,
        wInDataLen, pRespMac);
}

SIM_LOGGED(phalMfNtag42XDna_DecryptSDMENCFileData, (void *pDataParams, uint16_t bSdmOption, uint16_t wEncKeyNo,
    uint16_t wEncKeyVer, uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pUid, uint8_t bUidLen,
    const uint8_t *pSDMReadCtr, const uint8_t *pEncdata, uint16_t wInDataLen, uint8_t *pPlainData),
    (pDataParams, bSdmOption, wEncKeyNo, wEncKeyVer, wRamKeyNo, wRamKeyVer, pUid, bUidLen, pSDMReadCtr, pEncdata, wInDataLen, pPlainData))
{
    (void)bSdmOption; (void)wRamKeyNo; (void)wRamKeyVer; (void)pUid; (void)bUidLen;
    return nd_decrypt(pDataParams, wEncKeyNo, wEncKeyVer, pSDMReadCtr, pEncdata, wInDataLen, pPlainData);
}

SIM_LOGGED(phalMfNtag42XDna_DecryptSDMPICCData, (void *pDataParams, uint16_t wEncKeyNo, uint16_t wEncKeyVer,
    const uint8_t *pEncdata, uint16_t wEncDataLen, uint8_t *pPlainData),
    (pDataParams, wEncKeyNo, wEncKeyVer, pEncdata, wEncDataLen, pPlainData))
{
    return nd_decrypt(pDataParams, wEncKeyNo, wEncKeyVer, NULL, pEncdata, (wEncDataLen < ND_PICC_LEN) ? wEncDataLen : ND_PICC_LEN,
        pPlainData);
}

/* NTAG 413 DNA */

SIM_LOGGED(phalMfprimeNtag_AuthenticateEv2, (void *pDataParams, uint8_t bFirstAuth, uint16_t wOption, uint16_t wKeyNo,
    uint16_t wKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen, uint8_t bLenPcdCapsIn,
    const uint8_t *pPcdCapsIn, uint8_t *pPcdCapsOut, uint8_t *pPdCapsOut),
    (pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen, bLenPcdCapsIn, pPcdCapsIn, pPcdCapsOut, pPdCapsOut))
{
    return phalMfNtag42XDna_AuthenticateEv2(pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen,
        bLenPcdCapsIn, pPcdCapsIn, pPcdCapsOut, pPdCapsOut);
}

SIM_LOGGED(phalMfprimeNtag_SetConfiguration, (void *pDataParams, uint8_t bOption, const uint8_t *pData, uint8_t bDataLen),
    (pDataParams, bOption, pData, bDataLen))
{
    return phalMfNtag42XDna_SetConfiguration(pDataParams, bOption, pData, bDataLen);
}

SIM_LOGGED(phalMfprimeNtag_GetVersion, (void *pDataParams, uint8_t *pVerInfo), (pDataParams, pVerInfo))
{
    return phalMfdf_GetVersion(pDataParams, pVerInfo);
}

SIM_LOGGED(phalMfprimeNtag_ChangeKey, (void *pDataParams, uint16_t wOption, uint16_t wOldKeyNo, uint16_t wOldKeyVer,
    uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, wOption, wOldKeyNo, wOldKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    return phalMfNtag42XDna_ChangeKey(pDataParams, wOption, wOldKeyNo, wOldKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen);
}

SIM_LOGGED(phalMfprimeNtag_GetKeyVersion, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeySetNo, uint8_t *pKeyVersion,
    uint8_t *pbRxLen), (pDataParams, bKeyNo, bKeySetNo, pKeyVersion, pbRxLen))
{
    return phalMfNtag42XDna_GetKeyVersion(pDataParams, bKeyNo, bKeySetNo, pKeyVersion, pbRxLen);
}

SIM_LOGGED(phalMfprimeNtag_GetFileSettings, (void *pDataParams, uint8_t bFileNo, uint8_t *pFSBuffer, uint8_t *pbBufferLen),
    (pDataParams, bFileNo, pFSBuffer, pbBufferLen))
{
    return phalMfNtag42XDna_GetFileSettings(pDataParams, bFileNo, pFSBuffer, pbBufferLen);
}

SIM_LOGGED(phalMfprimeNtag_GetFileCountersSDM, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t *pFSBuffer,
    uint8_t *pbBufferLen), (pDataParams, bOption, bFileNo, pFSBuffer, pbBufferLen))
{
    return phalMfNtag42XDna_GetFileCounters(pDataParams, bOption, bFileNo, pFSBuffer, pbBufferLen);
}

SIM_LOGGED(phalMfprimeNtag_ChangeFileSettings, (void *pDataParams, uint8_t bCommMode, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bNumAddARs, const uint8_t *pAddARs),
    (pDataParams, bCommMode, bFileNo, bFileOption, pAccessRights, bNumAddARs, pAddARs))
{
    return phalMfNtag42XDna_ChangeFileSettings(pDataParams, bCommMode, bFileNo, bFileOption, pAccessRights, bNumAddARs, pAddARs);
}

SIM_LOGGED(phalMfprimeNtag_ChangeFileSettingsSDM, (void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bSdmOptions, const uint8_t *pSdmAccessRights, const uint8_t *pVCUIDOffset,
    const uint8_t *pSDMReadCtrOffset, const uint8_t *pSDMMACInputOffset, const uint8_t *pSDMMACOffset),
    (pDataParams, bOption, bFileNo, bFileOption, pAccessRights, bSdmOptions, pSdmAccessRights, pVCUIDOffset, pSDMReadCtrOffset, pSDMMACInputOffset, pSDMMACOffset))
{
    const uint8_t *apOffsets[] = { pVCUIDOffset, pSDMReadCtrOffset, pSDMMACInputOffset, pSDMMACOffset };

    (void)bOption;
    return nd_change_file_settings(pDataParams, bFileNo, bFileOption, pAccessRights, bSdmOptions, pSdmAccessRights, apOffsets, 4);
}

SIM_LOGGED(phalMfprimeNtag_ReadData, (void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pLength, uint8_t **ppRxdata, uint16_t *pRxdataLen),
    (pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen))
{
    return phalMfNtag42XDna_ReadData(pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen);
}

SIM_LOGGED(phalMfprimeNtag_WriteData, (void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pTxData, const uint8_t *pTxDataLen),
    (pDataParams, bOption, bIns, bFileNo, pOffset, pTxData, pTxDataLen))
{
    return phalMfNtag42XDna_WriteData(pDataParams, bOption, bIns, bFileNo, pOffset, pTxData, pTxDataLen);
}

SIM_LOGGED(phalMfprimeNtag_IsoSelectFile, (void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid,
    const uint8_t *pDFname, uint8_t bDFnameLen, uint8_t bExtendedLenApdu, uint8_t **ppFCI, uint16_t *pwFCILen),
    (pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ppFCI, pwFCILen))
{
    return phalMfNtag42XDna_IsoSelectFile(pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ppFCI, pwFCILen);
}

SIM_LOGGED(phalMfprimeNtag_IsoReadBinary, (void *pDataParams, uint16_t wOption, uint8_t bOffset, uint8_t bSfid,
    uint32_t dwBytesToRead, uint8_t bExtendedLenApdu, uint8_t **ppRxBuffer, uint32_t *pBytesRead),
    (pDataParams, wOption, bOffset, bSfid, dwBytesToRead, bExtendedLenApdu, ppRxBuffer, pBytesRead))
{
    return phalMfNtag42XDna_IsoReadBinary(pDataParams, wOption, bOffset, bSfid, dwBytesToRead, bExtendedLenApdu, ppRxBuffer, pBytesRead);
}

SIM_LOGGED(phalMfprimeNtag_IsoUpdateBinary, (void *pDataParams, uint8_t bOffset, uint8_t bSfid, uint8_t bExtendedLenApdu,
    const uint8_t *pData, uint32_t dwDataLen), (pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, dwDataLen))
{
    return phalMfNtag42XDna_IsoUpdateBinary(pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, dwDataLen);
}

SIM_LOGGED(phalMfprimeNtag_ReadSign, (void *pDataParams, uint8_t bAddr, uint8_t **ppSignature),
    (pDataParams, bAddr, ppSignature))
{
    return phalMfNtag42XDna_ReadSign(pDataParams, bAddr, ppSignature);
}

SIM_LOGGED(phalMfprimeNtag_CalculateMACSDM, (void *pDataParams, uint16_t wOption, uint8_t bSdmOption,
    uint16_t wSDMFileReadKeyNo, uint16_t wSDMFileReadKeyVer, uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pDivInput,
    uint8_t bDivInputLen, const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pSDMReadCtr, const uint8_t *pIndata,
    uint16_t wInDataLen, uint8_t *pRespMac),
    (pDataParams, wOption, bSdmOption, wSDMFileReadKeyNo, wSDMFileReadKeyVer, wRamKeyNo, wRamKeyVer, pDivInput, bDivInputLen, pUid, bUidLen, pSDMReadCtr, pIndata, wInDataLen, pRespMac))
{
    (void)wOption; (void)wRamKeyNo; (void)wRamKeyVer; (void)pDivInput; (void)bDivInputLen;
    return nd_calculate_mac(pDataParams, bSdmOption, wSDMFileReadKeyNo, wSDMFileReadKeyVer, pUid, bUidLen, pSDMReadCtr, pIndata,
        wInDataLen, pRespMac);
}
