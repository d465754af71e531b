/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The NTAG 413 DNA, NTAG 424 DNA and NTAG 424 DNA TagTamper cards; the two application layers
 * the program reaches them through (phalMfprimeNtag_* for the 413, phalMfNtag42XDna_* for the
 * 424) are in mfdf_al.c. The card is the DESFire file model of mfdf.c cut to what these tags have: one
 * NDEF application (ISO DF name D2760000850101, FID E110) made at creation, with five AES keys
 * and three standard data files (capability container E103, NDEF E104, proprietary E105). It
 * answers the native commands in ISO14443-4 blocks, [command, parameters] in and [status,
 * data] out in one frame, and the ISO 7816-4 SELECT, READ BINARY and UPDATE BINARY.
 *
 * Secure dynamic messaging (SDM): a read of a file with SDM on counts the read counter and
 * mirrors into the data it answers, in ASCII hex: the UID and counter (meta data read in plain),
 * or the encrypted PICC data (meta data read with a key), the tamper status, the encrypted part
 * of the file and the MAC. No cryptography: mfdf.h says what stands in for it, so the host
 * calculates and decrypts them alike.
 */
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#include "card.h"
#include "mfdf.h"

#define ND_KEYS                 5
#define ND_FILES                3
#define ND_MAX_FILE             256
#define ND_NO_KEY               0xFF
#define ND_AR_FREE              0x0E

enum { ND_413, ND_424, ND_424TT };

static const uint8_t s_aDfName[] = { 0xD2, 0x76, 0x00, 0x00, 0x85, 0x01, 0x01 };

typedef struct
{
    uint8_t  bVersion;
    uint8_t  aKey[16];
} nd_key_t;

typedef struct
{
    uint16_t wFid;
    uint16_t wSize;
    uint8_t  bOption;                   /* communication mode (bits 1..0), SDM (bit 6) */
    uint8_t  aAccess[2];                /* (RW << 4 | Change), (Read << 4 | Write) */
    uint8_t  bSdmOptions;
    uint8_t  aSdmAccess[2];             /* (RFU << 4 | CtrRet), (MetaRead << 4 | FileRead) */
    uint32_t dwVcuid, dwCtr, dwPicc, dwTt, dwMacIn, dwEnc, dwEncLen, dwMac, dwLimit;
    uint32_t dwReadCtr;
    uint8_t  aData[ND_MAX_FILE];
} nd_file_t;

struct sim_ntagdna
{
    uint8_t   bVariant;
    nd_key_t  aKeys[ND_KEYS];
    nd_file_t aFiles[ND_FILES];
    uint8_t   abCfgLen[16], aCfg[16][32];
    uint8_t   aSig[DF_SIG_LEN];

    /* Session: lost when the field goes off. */
    uint8_t   bAppSelected;
    int       iEf;
    uint8_t   bAuthKey;
};

/* ------------------------------------------------------------------------------------------ */
/* The card                                                                                   */
/* ------------------------------------------------------------------------------------------ */

static int nd_right(const sim_ntagdna_t *p, uint8_t bRight)
{
    return bRight == ND_AR_FREE || (bRight < ND_KEYS && bRight == p->bAuthKey);
}

/* Read (bWrite 0) or write (1): the read or write right, or the read/write right. */
static int nd_access(const sim_ntagdna_t *p, const nd_file_t *pFile, int bWrite)
{
    uint8_t bRight = bWrite ? (uint8_t)(pFile->aAccess[1] & 0x0F) : (uint8_t)(pFile->aAccess[1] >> 4);

    return nd_right(p, bRight) || nd_right(p, (uint8_t)(pFile->aAccess[0] >> 4));
}

static nd_file_t *nd_file(sim_ntagdna_t *p, uint8_t bFileNo)
{
    return (p->bAppSelected && bFileNo >= 1 && bFileNo <= ND_FILES) ? &p->aFiles[bFileNo - 1] : NULL;
}

static void put_hex(uint8_t *pOut, const uint8_t *pData, uint32_t dwLen)
{
    static const char aHex[] = "0123456789ABCDEF";
    uint32_t i;

    for (i = 0; i < dwLen; i++)
    {
        pOut[2 * i] = (uint8_t)aHex[pData[i] >> 4];
        pOut[2 * i + 1] = (uint8_t)aHex[pData[i] & 0x0F];
    }
}

/* A read of a file with SDM on: the counter counts the read and pImg (a copy of the file)
 * gets the mirrors. Returns 0 when the read counter limit is reached. */
static int nd_sdm_read(const sim_card_t *pCard, sim_ntagdna_t *p, nd_file_t *pFile, uint8_t *pImg)
{
    const uint8_t *pUid = pCard->pProfile->aUid;
    uint8_t bOpt = pFile->bSdmOptions, bMeta = (uint8_t)(pFile->aSdmAccess[1] >> 4), bFileRead = (uint8_t)(pFile->aSdmAccess[1] & 0x0F);
    uint8_t aCtr[3], aCtrMsb[3], aPicc[ND_PICC_LEN], aMac[DF_TMV_LEN], aEnc[ND_MAX_FILE / 2];

    if (!(pFile->bOption & ND_FO_SDM))
    {
        return 1;
    }
    if ((bOpt & ND_SDM_CTR_LIMIT) && pFile->dwReadCtr >= pFile->dwLimit)
    {
        return 0;
    }
    pFile->dwReadCtr++;
    put24(aCtr, pFile->dwReadCtr);
    aCtrMsb[0] = aCtr[2];
    aCtrMsb[1] = aCtr[1];
    aCtrMsb[2] = aCtr[0];
    if (bMeta == ND_AR_FREE)
    {
        if (bOpt & ND_SDM_UID)
        {
            put_hex(&pImg[pFile->dwVcuid], pUid, DF_UID_LEN);
        }
        if (bOpt & ND_SDM_READ_CTR)
        {
            put_hex(&pImg[pFile->dwCtr], aCtrMsb, 3);
        }
    }
    else if (bMeta < ND_KEYS)
    {
        /* PICC data: tag (UID, counter, UID length), UID, counter, padding. */
        memset(aPicc, 0, sizeof(aPicc));
        aPicc[0] = (uint8_t)((bOpt & (ND_SDM_UID | ND_SDM_READ_CTR)) | DF_UID_LEN);
        memcpy(&aPicc[1], pUid, DF_UID_LEN);
        memcpy(&aPicc[1 + DF_UID_LEN], aCtr, 3);
        nd_mask(p->aKeys[bMeta].aKey, NULL, aPicc, ND_PICC_LEN, aPicc);
        put_hex(&pImg[pFile->dwPicc], aPicc, ND_PICC_LEN);
    }
    if (bOpt & ND_SDM_TT_STATUS)
    {
        pImg[pFile->dwTt] = 'C';
        pImg[pFile->dwTt + 1] = 'C';
    }
    if (bFileRead < ND_KEYS)
    {
        if (bOpt & ND_SDM_ENC_FILE)
        {
            nd_mask(p->aKeys[bFileRead].aKey, aCtr, &pImg[pFile->dwEnc], pFile->dwEncLen / 2, aEnc);
            put_hex(&pImg[pFile->dwEnc], aEnc, pFile->dwEncLen / 2);
        }
        nd_mac(p->aKeys[bFileRead].aKey, (bOpt & ND_SDM_READ_CTR) ? aCtr : NULL, (bOpt & ND_SDM_UID) ? pUid : NULL,
            (bOpt & ND_SDM_UID) ? DF_UID_LEN : 0, &pImg[pFile->dwMacIn], pFile->dwMac - pFile->dwMacIn, aMac);
        put_hex(&pImg[pFile->dwMac], aMac, DF_TMV_LEN);
    }
    return 1;
}

/* Offset (3 bytes) that has to leave room for wLen bytes of the file. */
static int nd_take(const uint8_t **ppIn, const uint8_t *pEnd, const nd_file_t *pFile, uint32_t dwLen, uint32_t *pdwOff)
{
    if (*ppIn + 3 > pEnd)
    {
        return 0;
    }
    *pdwOff = get24(*ppIn);
    *ppIn += 3;
    return dwLen == 0 || *pdwOff + dwLen <= pFile->wSize;
}

/* [5F, file no, file option, access rights (2), then with SDM: SDM options, SDM access rights
 * (2) and the offsets the options and rights call for, in GetFileSettings' order]. */
static uint8_t nd_change_file_settings(sim_ntagdna_t *p, const uint8_t *pIn, uint16_t wLen)
{
    const uint8_t *pPos = &pIn[5], *pEnd = &pIn[wLen];
    nd_file_t *pFile = (wLen >= 5) ? nd_file(p, pIn[1]) : NULL;
    nd_file_t sNew;
    uint8_t bMeta, bFileRead;
    int bOk = 1;

    if (wLen < 5)
    {
        return DF_LENGTH_ERROR;
    }
    if (pFile == NULL)
    {
        return DF_FILE_NOT_FOUND;
    }
    if (!nd_right(p, (uint8_t)(pFile->aAccess[0] & 0x0F)))
    {
        return DF_PERMISSION_DENIED;
    }
    sNew = *pFile;
    sNew.bOption = pIn[2];
    memcpy(sNew.aAccess, &pIn[3], 2);
    if (sNew.bOption & ND_FO_SDM)
    {
        if (wLen < 8)
        {
            return DF_LENGTH_ERROR;
        }
        sNew.bSdmOptions = pIn[5];
        memcpy(sNew.aSdmAccess, &pIn[6], 2);
        pPos = &pIn[8];
        bMeta = (uint8_t)(sNew.aSdmAccess[1] >> 4);
        bFileRead = (uint8_t)(sNew.aSdmAccess[1] & 0x0F);
        if (bMeta == ND_AR_FREE && (sNew.bSdmOptions & ND_SDM_UID))
        {
            bOk &= nd_take(&pPos, pEnd, &sNew, 2 * DF_UID_LEN, &sNew.dwVcuid);
        }
        if (bMeta == ND_AR_FREE && (sNew.bSdmOptions & ND_SDM_READ_CTR))
        {
            bOk &= nd_take(&pPos, pEnd, &sNew, 6, &sNew.dwCtr);
        }
        if (bMeta < ND_KEYS)
        {
            bOk &= nd_take(&pPos, pEnd, &sNew, 2 * ND_PICC_LEN, &sNew.dwPicc);
        }
        if (sNew.bSdmOptions & ND_SDM_TT_STATUS)
        {
            bOk &= (p->bVariant == ND_424TT) && nd_take(&pPos, pEnd, &sNew, 2, &sNew.dwTt);
        }
        if (bFileRead < ND_KEYS)
        {
            bOk &= nd_take(&pPos, pEnd, &sNew, 0, &sNew.dwMacIn);
            if (sNew.bSdmOptions & ND_SDM_ENC_FILE)
            {
                bOk &= nd_take(&pPos, pEnd, &sNew, 0, &sNew.dwEnc);
                bOk &= nd_take(&pPos, pEnd, &sNew, 0, &sNew.dwEncLen) && sNew.dwEnc + sNew.dwEncLen <= sNew.wSize;
            }
            bOk &= nd_take(&pPos, pEnd, &sNew, 2 * DF_TMV_LEN, &sNew.dwMac) && sNew.dwMacIn <= sNew.dwMac;
        }
        if (sNew.bSdmOptions & ND_SDM_CTR_LIMIT)
        {
            bOk &= nd_take(&pPos, pEnd, &sNew, 0, &sNew.dwLimit);
        }
    }
    if (!bOk || pPos != pEnd)
    {
        return DF_PARAMETER_ERROR;
    }
    *pFile = sNew;
    return DF_OK;
}

static uint16_t nd_file_settings(const nd_file_t *pFile, uint8_t *pOut)
{
    uint8_t bMeta = (uint8_t)(pFile->aSdmAccess[1] >> 4), bFileRead = (uint8_t)(pFile->aSdmAccess[1] & 0x0F);
    uint16_t wLen = 7;

    pOut[0] = 0x00;                     /* standard data file */
    pOut[1] = pFile->bOption;
    memcpy(&pOut[2], pFile->aAccess, 2);
    put24(&pOut[4], pFile->wSize);
    if (!(pFile->bOption & ND_FO_SDM))
    {
        return wLen;
    }
    pOut[wLen++] = pFile->bSdmOptions;
    memcpy(&pOut[wLen], pFile->aSdmAccess, 2);
    wLen += 2;
#define PUT_OFFSET(cond, value) if (cond) { put24(&pOut[wLen], (value)); wLen += 3; }
    PUT_OFFSET(bMeta == ND_AR_FREE && (pFile->bSdmOptions & ND_SDM_UID), pFile->dwVcuid)
    PUT_OFFSET(bMeta == ND_AR_FREE && (pFile->bSdmOptions & ND_SDM_READ_CTR), pFile->dwCtr)
    PUT_OFFSET(bMeta < ND_KEYS, pFile->dwPicc)
    PUT_OFFSET(pFile->bSdmOptions & ND_SDM_TT_STATUS, pFile->dwTt)
    PUT_OFFSET(bFileRead < ND_KEYS, pFile->dwMacIn)
    PUT_OFFSET(bFileRead < ND_KEYS && (pFile->bSdmOptions & ND_SDM_ENC_FILE), pFile->dwEnc)
    PUT_OFFSET(bFileRead < ND_KEYS && (pFile->bSdmOptions & ND_SDM_ENC_FILE), pFile->dwEncLen)
    PUT_OFFSET(bFileRead < ND_KEYS, pFile->dwMac)
    PUT_OFFSET(pFile->bSdmOptions & ND_SDM_CTR_LIMIT, pFile->dwLimit)
#undef PUT_OFFSET
    return wLen;
}

/* Reads dwLen bytes from dwOff (0: to the end) of the file as the card answers them. */
static uint8_t nd_read(const sim_card_t *pCard, sim_ntagdna_t *p, nd_file_t *pFile, uint32_t dwOff, uint32_t dwLen,
    uint8_t *pOut, uint16_t *pwOut)
{
    uint8_t aImg[ND_MAX_FILE];

    if (!nd_access(p, pFile, 0))
    {
        return DF_PERMISSION_DENIED;
    }
    if (dwLen == 0 && dwOff < pFile->wSize)
    {
        dwLen = pFile->wSize - dwOff;
    }
    if (dwOff + dwLen > pFile->wSize || dwLen == 0)
    {
        return DF_BOUNDARY_ERROR;
    }
    memcpy(aImg, pFile->aData, pFile->wSize);
    if (!nd_sdm_read(pCard, p, pFile, aImg))
    {
        return DF_PERMISSION_DENIED;
    }
    memcpy(pOut, &aImg[dwOff], dwLen);
    *pwOut = (uint16_t)dwLen;
    return DF_OK;
}

static uint8_t nd_write(sim_ntagdna_t *p, nd_file_t *pFile, uint32_t dwOff, const uint8_t *pData, uint32_t dwLen)
{
    if (!nd_access(p, pFile, 1))
    {
        return DF_PERMISSION_DENIED;
    }
    if (dwLen == 0 || dwOff + dwLen > pFile->wSize)
    {
        return DF_BOUNDARY_ERROR;
    }
    memcpy(&pFile->aData[dwOff], pData, dwLen);
    return DF_OK;
}

/* [C4, card key no, new key length, new key, new version, then for a key other than the one
 * authenticated with: old key length, old key]. */
static uint8_t nd_change_key(sim_ntagdna_t *p, const uint8_t *pIn, uint16_t wLen)
{
    uint8_t bKeyNo = (uint8_t)(pIn[1] & 0x3F);
    const uint8_t *pOld = &pIn[4 + 16];

    if (wLen < 4 || pIn[2] != 16 || wLen < 4 + 16)
    {
        return DF_LENGTH_ERROR;
    }
    if (bKeyNo >= ND_KEYS)
    {
        return DF_NO_SUCH_KEY;
    }
    if (!p->bAppSelected || p->bAuthKey != 0)
    {
        return DF_PERMISSION_DENIED;
    }
    if (bKeyNo != p->bAuthKey && (wLen != 4 + 16 + 1 + 16 || pOld[0] != 16 || memcmp(&pOld[1], p->aKeys[bKeyNo].aKey, 16) != 0))
    {
        return DF_INTEGRITY_ERROR;
    }
    memcpy(p->aKeys[bKeyNo].aKey, &pIn[3], 16);
    p->aKeys[bKeyNo].bVersion = pIn[3 + 16];
    if (bKeyNo == p->bAuthKey)
    {
        p->bAuthKey = ND_NO_KEY;
    }
    return DF_OK;
}

static void nd_version(const sim_card_t *pCard, const sim_ntagdna_t *p, uint8_t *pOut)
{
    /* Vendor, type, subtype, major, minor, storage size, protocol: hardware, then software. */
    static const uint8_t aHw[3][7] =
    {
        { 0x04, 0x04, 0x02, 0x10, 0x00, 0x0F, 0x05 },
        { 0x04, 0x04, 0x02, 0x30, 0x00, 0x11, 0x05 },
        { 0x04, 0x04, 0x08, 0x30, 0x00, 0x11, 0x05 }
    };

    memcpy(pOut, aHw[p->bVariant], 7);
    memcpy(&pOut[7], aHw[p->bVariant], 7);
    pOut[10] = 0x01;
    pOut[11] = 0x02;
    memcpy(&pOut[14], pCard->pProfile->aUid, DF_UID_LEN);
    memset(&pOut[21], 0, 5);
    pOut[26] = 0x21;
    pOut[27] = 0x24;
}

/* A native command and its answer (status apart). */
static uint8_t nd_native(const sim_card_t *pCard, sim_ntagdna_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    nd_file_t *pFile = (wLen >= 2) ? nd_file(p, pIn[1]) : NULL;

    *pwOut = 0;
    switch (pIn[0])
    {
    case DF_CMD_AUTH_EV2_FIRST:
    case DF_CMD_AUTH_EV2_NONFIRST:
        if (wLen < 3 || wLen != 3 + pIn[2])
        {
            return DF_LENGTH_ERROR;
        }
        p->bAuthKey = ND_NO_KEY;
        if (!p->bAppSelected)
        {
            return DF_PERMISSION_DENIED;
        }
        if (pIn[1] >= ND_KEYS)
        {
            return DF_NO_SUCH_KEY;
        }
        if (pIn[2] != 16 || memcmp(&pIn[3], p->aKeys[pIn[1]].aKey, 16) != 0)
        {
            return DF_AUTH_ERROR;
        }
        p->bAuthKey = pIn[1];
        return DF_OK;
    case DF_CMD_GET_VERSION:
        nd_version(pCard, p, pOut);
        *pwOut = 28;
        return DF_OK;
    case DF_CMD_READ_SIG:
        memcpy(pOut, p->aSig, DF_SIG_LEN);
        *pwOut = DF_SIG_LEN;
        return DF_OK;
    case DF_CMD_GET_CARD_UID:
        if (p->bAuthKey == ND_NO_KEY)
        {
            return DF_PERMISSION_DENIED;
        }
        memcpy(pOut, pCard->pProfile->aUid, DF_UID_LEN);
        *pwOut = DF_UID_LEN;
        return DF_OK;
    case DF_CMD_SET_CONFIGURATION:
        if (wLen < 3 || wLen - 2 > (int)sizeof(p->aCfg[0]) || pIn[1] >= 16)
        {
            return (wLen < 3) ? DF_LENGTH_ERROR : DF_PARAMETER_ERROR;
        }
        if (p->bAuthKey != 0)
        {
            return DF_PERMISSION_DENIED;
        }
        memcpy(p->aCfg[pIn[1]], &pIn[2], (size_t)(wLen - 2));
        p->abCfgLen[pIn[1]] = (uint8_t)(wLen - 2);
        return DF_OK;
    case DF_CMD_CHANGE_KEY:
        return nd_change_key(p, pIn, wLen);
    case DF_CMD_GET_KEY_VERSION:
        if (wLen != 2)
        {
            return DF_LENGTH_ERROR;
        }
        if (!p->bAppSelected || pIn[1] >= ND_KEYS)
        {
            return DF_NO_SUCH_KEY;
        }
        pOut[0] = p->aKeys[pIn[1]].bVersion;
        *pwOut = 1;
        return DF_OK;
    case ND_CMD_GET_TT_STATUS:
        if (p->bVariant != ND_424TT)
        {
            return DF_ILLEGAL_COMMAND;
        }
        /* The simulated tamper loop is closed: permanent and current status 'C'. */
        pOut[0] = 'C';
        pOut[1] = 'C';
        *pwOut = 2;
        return DF_OK;
    default:
        break;
    }
    if (wLen < 2)
    {
        return DF_LENGTH_ERROR;
    }
    if (pFile == NULL)
    {
        return DF_FILE_NOT_FOUND;
    }
    switch (pIn[0])
    {
    case DF_CMD_GET_FILE_SETTINGS:
        *pwOut = nd_file_settings(pFile, pOut);
        return DF_OK;
    case ND_CMD_GET_FILE_CTRS:
        if (!(pFile->bOption & ND_FO_SDM) || !nd_right(p, (uint8_t)(pFile->aSdmAccess[0] & 0x0F)))
        {
            return DF_PERMISSION_DENIED;
        }
        put24(pOut, pFile->dwReadCtr);
        pOut[3] = pOut[4] = 0;
        *pwOut = 5;
        return DF_OK;
    case DF_CMD_CHANGE_FILE_SETTINGS:
        return nd_change_file_settings(p, pIn, wLen);
    case DF_CMD_READ_DATA:
        return (wLen != 8) ? DF_LENGTH_ERROR : nd_read(pCard, p, pFile, get24(&pIn[2]), get24(&pIn[5]), pOut, pwOut);
    case ND_CMD_WRITE_DATA:
        return (wLen < 8 || wLen != 8 + get24(&pIn[5])) ? DF_LENGTH_ERROR : nd_write(p, pFile, get24(&pIn[2]), &pIn[8], get24(&pIn[5]));
    default:
        return DF_ILLEGAL_COMMAND;
    }
}

/* SELECT by DF name (P1 4), by FID (P1 0 to 3: the MF 3F00, the application E110 or one of its
 * files); READ BINARY and UPDATE BINARY of the selected file or of the short file ID in P1. */
static uint16_t nd_iso(const sim_card_t *pCard, sim_ntagdna_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    uint8_t bIns = pIn[1], bP1 = pIn[2], bP2 = pIn[3], bLc = 0, bStatus;
    const uint8_t *pData = NULL;
    uint16_t wFid;
    nd_file_t *pFile;
    int i;

    *pwOut = 0;
    if (wLen > 5 && bIns != 0xB0)
    {
        bLc = pIn[4];
        pData = &pIn[5];
        if (wLen != 5 + bLc && wLen != 6 + bLc)
        {
            return SW_WRONG_LENGTH;
        }
    }
    switch (bIns)
    {
    case 0xA4:
        if (bP1 == 0x04)
        {
            if (bLc != sizeof(s_aDfName) || memcmp(pData, s_aDfName, bLc) != 0)
            {
                return SW_NOT_FOUND;
            }
            p->bAppSelected = 1;
            p->iEf = -1;
            p->bAuthKey = ND_NO_KEY;
            *pwOut = (bP2 != 0x0C) ? df_fci(pData, bLc, pOut) : 0;
            return SW_OK;
        }
        if (bP1 > 0x03 || (bLc != 2 && bP1 != 0x03))
        {
            return SW_WRONG_P1P2;
        }
        wFid = (bLc == 2) ? (uint16_t)((pData[0] << 8) | pData[1]) : 0;
        if (bP1 == 0x03 || wFid == 0x3F00 || wFid == 0xE110)
        {
            p->bAppSelected = (uint8_t)(bP1 != 0x03 && wFid == 0xE110);
            p->iEf = -1;
            p->bAuthKey = ND_NO_KEY;
            return SW_OK;
        }
        for (i = 0; p->bAppSelected && i < ND_FILES; i++)
        {
            if (p->aFiles[i].wFid == wFid)
            {
                p->iEf = i;
                return SW_OK;
            }
        }
        return SW_NOT_FOUND;
    case 0xB0:
    case 0xD6:
        pFile = (bP1 & 0x80) ? nd_file(p, (uint8_t)(bP1 & 0x1F)) : ((p->iEf >= 0) ? &p->aFiles[p->iEf] : NULL);
        if (pFile == NULL)
        {
            return SW_NOT_FOUND;
        }
        if (bP1 & 0x80)
        {
            p->iEf = (int)(pFile - p->aFiles);
        }
        bStatus = (bIns == 0xB0)
            ? nd_read(pCard, p, pFile, (bP1 & 0x80) ? bP2 : (uint32_t)(((bP1 & 0x7F) << 8) | bP2), (wLen == 5) ? pIn[4] : 0, pOut, pwOut)
            : nd_write(p, pFile, (bP1 & 0x80) ? bP2 : (uint32_t)(((bP1 & 0x7F) << 8) | bP2), pData, bLc);
        return (bStatus == DF_OK) ? SW_OK : (bStatus == DF_PERMISSION_DENIED) ? SW_SECURITY : SW_WRONG_OFFSET;
    default:
        return SW_INS_UNKNOWN;
    }
}

static uint16_t ntagdna_l4(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    uint16_t wSw, wLen;

    if (wTxLen == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    if (pTx[0] == 0x00 && wTxLen >= 4)
    {
        wSw = nd_iso(pCard, pCard->pNtagDna, pTx, wTxLen, pRx, &wLen);
        pRx[wLen] = (uint8_t)(wSw >> 8);
        pRx[wLen + 1] = (uint8_t)wSw;
        *pwRxLen = (uint16_t)(wLen + 2);
        return ERR_SUCCESS;
    }
    pRx[0] = nd_native(pCard, pCard->pNtagDna, pTx, wTxLen, &pRx[1], &wLen);
    *pwRxLen = (uint16_t)((pRx[0] == DF_OK) ? 1 + wLen : 1);
    return ERR_SUCCESS;
}

static void ntagdna_power_on(sim_card_t *pCard)
{
    pCard->pNtagDna->bAppSelected = 0;
    pCard->pNtagDna->iEf = -1;
    pCard->pNtagDna->bAuthKey = ND_NO_KEY;
}

static void ntagdna_create(sim_card_t *pCard)
{
    static const uint8_t aCc[] = { 0x00, 0x17, 0x20, 0x01, 0x00, 0x00, 0xFF, 0x04, 0x06, 0xE1, 0x04, 0x01, 0x00, 0x00, 0x00,
        0x05, 0x06, 0xE1, 0x05, 0x00, 0x80, 0x82, 0x83 };
    const char *pName = pCard->pProfile->pName;
    sim_ntagdna_t *p = (sim_ntagdna_t *)calloc(1, sizeof(sim_ntagdna_t));
    int i;

    if (p == NULL)
    {
        return;
    }
    pCard->pNtagDna = p;
    p->bVariant = (strcasecmp(pName, "NTAG413DNA") == 0) ? ND_413 : (strcasecmp(pName, "NTAG424DNATT") == 0) ? ND_424TT : ND_424;
    /* CC: read free, the rest with key 0. NDEF: read and write free. Proprietary: fully
     * enciphered, read with key 2, write and read/write with key 3. Change with key 0. */
    p->aFiles[0] = (nd_file_t){ .wFid = 0xE103, .wSize = 32, .aAccess = { 0x00, 0xE0 } };
    p->aFiles[1] = (nd_file_t){ .wFid = 0xE104, .wSize = (p->bVariant == ND_413) ? 160 : 256, .aAccess = { 0xE0, 0xEE } };
    p->aFiles[2] = (nd_file_t){ .wFid = 0xE105, .wSize = 128, .bOption = 0x03, .aAccess = { 0x30, 0x23 } };
    memcpy(p->aFiles[0].aData, aCc, sizeof(aCc));
    for (i = 0; i < DF_SIG_LEN; i++)
    {
        p->aSig[i] = (uint8_t)(pCard->pProfile->aUid[i % DF_UID_LEN] ^ (uint8_t)(i * 0x2D + 0x5A));
    }
    ntagdna_power_on(pCard);
}

const sim_card_ops_t sim_ntagdna_ops = { ntagdna_create, ntagdna_power_on, NULL, ntagdna_l4, NULL };
