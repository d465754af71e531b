/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The NTAG 413 DNA, NTAG 424 DNA and NTAG 424 DNA TagTamper cards and the two application
 * layers the program reaches them through (phalMfprimeNtag_* for the 413, phalMfNtag42XDna_*
 * for the 424). The card is the DESFire file model of mfdf.c cut to what these tags have: one
 * NDEF application (ISO DF name D2760000850101, FID E110) made at creation, with five AES keys
 * and three standard data files (capability container E103, NDEF E104, proprietary E105). It
 * answers the native commands in ISO14443-4 blocks, [command, parameters] in and [status,
 * data] out in one frame, and the ISO 7816-4 SELECT, READ BINARY and UPDATE BINARY.
 *
 * Secure dynamic messaging (SDM): a read of a file with SDM on counts the read counter and
 * mirrors into the data it answers, in ASCII hex: the UID and counter (meta data read in plain),
 * or the encrypted PICC data (meta data read with a key), the tamper status, the encrypted part
 * of the file and the MAC. No cryptography, as in mfdf.h: authentication is one frame [command,
 * card key number, key length, key] that the card compares with its key; the SDM MAC is mfdf.h's
 * transaction MAC fold over the read counter, the UID and the MAC input, and "encryption" masks
 * the data with the key and the counter, so the host calculates and decrypts them alike.
 */
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#include "card.h"
#include "mfdf.h"

#define ND_CMD_WRITE_DATA       0x8D
#define ND_CMD_GET_FILE_CTRS    0xF6
#define ND_CMD_GET_TT_STATUS    0xF7

#define ND_KEYS                 5
#define ND_FILES                3
#define ND_MAX_FILE             256
#define ND_PICC_LEN             16
#define ND_NO_KEY               0xFF
#define ND_AR_FREE              0x0E
#define ND_AR_NEVER             0x0F

/* File option and SDM options. */
#define ND_FO_SDM               0x40
#define ND_SDM_UID              0x80
#define ND_SDM_READ_CTR         0x40
#define ND_SDM_CTR_LIMIT        0x20
#define ND_SDM_ENC_FILE         0x10
#define ND_SDM_TT_STATUS        0x08

#define SW_OK                   0x9000
#define SW_WRONG_LENGTH         0x6700
#define SW_SECURITY             0x6982
#define SW_NOT_FOUND            0x6A82
#define SW_WRONG_P1P2           0x6A86
#define SW_WRONG_OFFSET         0x6B00
#define SW_INS_UNKNOWN          0x6D00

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
/* Shared by the card and the host: the SDM MAC and the data mask                             */
/* ------------------------------------------------------------------------------------------ */

static void nd_mac(const uint8_t *pKey, const uint8_t *pCtr, const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pIn,
    uint32_t dwInLen, uint8_t *pMac)
{
    uint8_t aCtr[4] = { 0, 0, 0, 0 };

    if (pCtr != NULL)
    {
        memcpy(aCtr, pCtr, 3);
    }
    df_fold_tmv(pKey, aCtr, pUid, bUidLen, pIn, dwInLen, pMac);
}

/* The stand-in's encryption: the data masked with the key, the read counter and a fixed run of
 * bytes, so that even the default (zero) key changes it; it is its own inverse. */
static void nd_mask(const uint8_t *pKey, const uint8_t *pCtr, const uint8_t *pIn, uint32_t dwLen, uint8_t *pOut)
{
    uint32_t i;

    for (i = 0; i < dwLen; i++)
    {
        pOut[i] = (uint8_t)(pIn[i] ^ pKey[i % 16] ^ ((pCtr != NULL) ? pCtr[i % 3] : 0) ^ (uint8_t)(0x5A + 7 * i));
    }
}

static uint32_t get24(const uint8_t *p)
{
    return (p != NULL) ? ((uint32_t)p[0] | ((uint32_t)p[1] << 8) | ((uint32_t)p[2] << 16)) : 0;
}

static void put24(uint8_t *p, uint32_t v)
{
    p[0] = (uint8_t)v;
    p[1] = (uint8_t)(v >> 8);
    p[2] = (uint8_t)(v >> 16);
}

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
            if (bP2 != 0x0C)
            {
                pOut[0] = 0x6F;
                pOut[1] = (uint8_t)(2 + bLc);
                pOut[2] = 0x84;
                pOut[3] = bLc;
                memcpy(&pOut[4], pData, bLc);
                *pwOut = (uint16_t)(4 + bLc);
            }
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

/* ------------------------------------------------------------------------------------------ */
/* The application layers                                                                     */
/* ------------------------------------------------------------------------------------------ */

/* The component the program's error handling reads the card's statuses under. */
#define COMP_AL_NTAGDNA         0x07
#define AL_STATUS(err)          SIM_STATUS(COMP_AL_NTAGDNA, (err))
#define ERR_FORMAT              0x80
#define ERR_CARD                0x8C    /* card error: GetConfig(0xA1) gives its code */
#define ERR_ISO7816             0x8D    /* ISO 7816 error: GetConfig(0xA1) gives the status word */
#define CFG_ADDITIONAL_INFO     0x00A1
#define LOWER_PAL               0
#define LOWER_KEYSTORE          1
#define AL_BUF                  1024

uint16_t phpalI14443p4_Exchange(void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer, uint16_t wTxLength,
    uint8_t **ppRxBuffer, uint16_t *pRxLength);

static uint8_t s_aTx[AL_BUF];           /* the frame being built */
static uint8_t s_aOut[AL_BUF];          /* answers that ref IntPtr outputs point to */

static uint16_t al_status(sim_obj_t *pAl, uint8_t bStatus)
{
    static const uint8_t aMap[][2] =
    {
        { DF_NO_SUCH_KEY, 0x82 }, { DF_PERMISSION_DENIED, 0x83 }, { DF_BOUNDARY_ERROR, 0x85 }, { DF_FILE_NOT_FOUND, 0x89 },
        { DF_PARAMETER_ERROR, 0x8B }, { DF_ILLEGAL_COMMAND, 0x8E }, { DF_INTEGRITY_ERROR, 0x8A },
        { DF_AUTH_ERROR, ERR_AUTH_ERROR }, { DF_LENGTH_ERROR, ERR_PROTOCOL_ERROR }
    };
    size_t i;

    sim_cfg_set(&pAl->sCfg, CFG_ADDITIONAL_INFO, bStatus);
    for (i = 0; i < sizeof(aMap) / sizeof(aMap[0]); i++)
    {
        if (aMap[i][0] == bStatus)
        {
            return AL_STATUS(aMap[i][1]);
        }
    }
    return AL_STATUS(ERR_CARD);
}

/* Sends s_aTx (wTxLen bytes) to the card in the field; a native answer's data, or an APDU
 * answer's data without the status word, lands in s_aOut. */
static uint16_t al_run(void *pDataParams, uint16_t wTxLen, uint16_t *pwOut)
{
    sim_obj_t *pAl = sim_obj_find(pDataParams), *pPal;
    uint16_t wStatus, wLen, wSw;
    uint8_t *pRx;

    *pwOut = 0;
    if (pAl == NULL)
    {
        return AL_STATUS(ERR_INVALID_DATA_PARAMS);
    }
    pPal = sim_obj_find(pAl->apLower[LOWER_PAL]);
    wStatus = phpalI14443p4_Exchange((pPal != NULL) ? pPal->apLower[1] : NULL, 0, s_aTx, wTxLen, &pRx, &wLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (s_aTx[0] == 0x00)
    {
        if (wLen < 2 || wLen - 2 > AL_BUF)
        {
            return AL_STATUS(ERR_FORMAT);
        }
        wSw = (uint16_t)((pRx[wLen - 2] << 8) | pRx[wLen - 1]);
        if (wSw != SW_OK)
        {
            sim_cfg_set(&pAl->sCfg, CFG_ADDITIONAL_INFO, wSw);
            return AL_STATUS(ERR_ISO7816);
        }
        memcpy(s_aOut, pRx, (size_t)(wLen - 2));
        *pwOut = (uint16_t)(wLen - 2);
    }
    else
    {
        if (wLen == 0 || wLen - 1 > AL_BUF)
        {
            return AL_STATUS(ERR_FORMAT);
        }
        if (pRx[0] != DF_OK)
        {
            return al_status(pAl, pRx[0]);
        }
        memcpy(s_aOut, &pRx[1], (size_t)(wLen - 1));
        *pwOut = (uint16_t)(wLen - 1);
    }
    sim_cfg_set(&pAl->sCfg, CFG_ADDITIONAL_INFO, *pwOut);
    return ERR_SUCCESS;
}

/* A native command of the given parameters; its answer (up to wMax bytes) goes to pOut. */
static uint16_t al_cmd(void *pDataParams, uint8_t bCmd, const uint8_t *pParams, uint16_t wLen, uint8_t *pOut, uint16_t wMax,
    uint16_t *pwOut)
{
    uint16_t wStatus, wOut;

    s_aTx[0] = bCmd;
    if (wLen != 0)
    {
        memcpy(&s_aTx[1], pParams, wLen);
    }
    wStatus = al_run(pDataParams, (uint16_t)(1 + wLen), &wOut);
    if (wStatus == ERR_SUCCESS && pOut != NULL)
    {
        memcpy(pOut, s_aOut, (wOut < wMax) ? wOut : wMax);
    }
    if (pwOut != NULL)
    {
        *pwOut = (wOut < wMax) ? wOut : wMax;
    }
    return wStatus;
}

static uint16_t al_key(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t *pKey)
{
    sim_obj_t *pAl = sim_obj_find(pDataParams);
    uint16_t wStatus, wType;
    uint8_t aKey[24], bLen;

    if (pAl == NULL)
    {
        return AL_STATUS(ERR_INVALID_DATA_PARAMS);
    }
    if ((wStatus = sim_keystore_get(pAl->apLower[LOWER_KEYSTORE], wKeyNo, wKeyVer, aKey, &bLen, &wType)) != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bLen != 16)
    {
        return AL_STATUS(ERR_KEY);
    }
    memcpy(pKey, aKey, 16);
    return ERR_SUCCESS;
}

static uint16_t al_auth(void *pDataParams, uint8_t bFirstAuth, uint16_t wKeyNo, uint16_t wKeyVer, uint8_t bKeyNoCard,
    uint8_t *pPcdCapsOut, uint8_t *pPdCapsOut)
{
    uint16_t wStatus, wOut;

    if ((wStatus = al_key(pDataParams, wKeyNo, wKeyVer, &s_aTx[3])) != ERR_SUCCESS)
    {
        return wStatus;
    }
    /* EV2 and LRP alike; bit 0 says first authentication (LRP adds bit 1). */
    s_aTx[0] = (bFirstAuth & 0x01) ? DF_CMD_AUTH_EV2_FIRST : DF_CMD_AUTH_EV2_NONFIRST;
    s_aTx[1] = bKeyNoCard;
    s_aTx[2] = 16;
    if (pPcdCapsOut != NULL)
    {
        memset(pPcdCapsOut, 0, 6);
    }
    if (pPdCapsOut != NULL)
    {
        memset(pPdCapsOut, 0, 6);
    }
    return al_run(pDataParams, 3 + 16, &wOut);
}

/* [C4, card key no, 16, new key, new version (, 16, old key)]. */
static uint16_t al_change_key(void *pDataParams, uint16_t wOldKeyNo, uint16_t wOldKeyVer, uint16_t wNewKeyNo, uint16_t wNewKeyVer,
    uint8_t bKeyNoCard)
{
    int bOld = (bKeyNoCard & 0x3F) != 0;
    uint16_t wStatus, wOut;

    s_aTx[0] = DF_CMD_CHANGE_KEY;
    s_aTx[1] = bKeyNoCard;
    s_aTx[2] = 16;
    if ((wStatus = al_key(pDataParams, wNewKeyNo, wNewKeyVer, &s_aTx[3])) != ERR_SUCCESS
        || (bOld && (wStatus = al_key(pDataParams, wOldKeyNo, wOldKeyVer, &s_aTx[3 + 16 + 2])) != ERR_SUCCESS))
    {
        return wStatus;
    }
    s_aTx[3 + 16] = (uint8_t)wNewKeyVer;
    s_aTx[3 + 16 + 1] = 16;
    return al_run(pDataParams, (uint16_t)(bOld ? 4 + 16 + 1 + 16 : 4 + 16), &wOut);
}

static uint16_t al_read_data(void *pDataParams, uint8_t bFileNo, const uint8_t *pOffset, const uint8_t *pLength, uint8_t **ppRx,
    uint16_t *pwRxLen)
{
    uint8_t aParams[7];

    aParams[0] = bFileNo;
    memcpy(&aParams[1], pOffset, 3);
    memcpy(&aParams[4], pLength, 3);
    *ppRx = s_aOut;
    s_aTx[0] = DF_CMD_READ_DATA;
    memcpy(&s_aTx[1], aParams, 7);
    return al_run(pDataParams, 8, pwRxLen);
}

static uint16_t al_write_data(void *pDataParams, uint8_t bFileNo, const uint8_t *pOffset, const uint8_t *pData, const uint8_t *pLength)
{
    uint32_t dwLen = get24(pLength);
    uint16_t wOut;

    if (dwLen > AL_BUF - 8)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    s_aTx[0] = ND_CMD_WRITE_DATA;
    s_aTx[1] = bFileNo;
    memcpy(&s_aTx[2], pOffset, 3);
    memcpy(&s_aTx[5], pLength, 3);
    memcpy(&s_aTx[8], pData, dwLen);
    return al_run(pDataParams, (uint16_t)(8 + dwLen), &wOut);
}

/* The file number, option and rights, then (SDM) the options, rights and the offsets given. */
static uint16_t al_change_file_settings(void *pDataParams, uint8_t bFileNo, uint8_t bFileOption, const uint8_t *pAccess,
    uint8_t bSdmOptions, const uint8_t *pSdmAccess, const uint8_t *const *ppOffsets, int iOffsets)
{
    uint16_t wPos = 5, wOut;
    int i;

    s_aTx[0] = DF_CMD_CHANGE_FILE_SETTINGS;
    s_aTx[1] = bFileNo;
    s_aTx[2] = bFileOption;
    memcpy(&s_aTx[3], pAccess, 2);
    if (bFileOption & ND_FO_SDM)
    {
        s_aTx[wPos++] = bSdmOptions;
        memcpy(&s_aTx[wPos], pSdmAccess, 2);
        wPos += 2;
        for (i = 0; i < iOffsets; i++)
        {
            if (ppOffsets[i] != NULL)
            {
                memcpy(&s_aTx[wPos], ppOffsets[i], 3);
                wPos += 3;
            }
        }
    }
    return al_run(pDataParams, wPos, &wOut);
}

static uint16_t al_iso_select(void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid, const uint8_t *pDFname,
    uint8_t bDFnameLen, uint8_t **ppFCI, uint16_t *pwFCILen)
{
    uint16_t wLen = 5;

    s_aTx[0] = 0x00;
    s_aTx[1] = 0xA4;
    s_aTx[2] = bSelector;
    s_aTx[3] = bOption;
    if (bSelector == 0x04)
    {
        s_aTx[4] = bDFnameLen;
        memcpy(&s_aTx[5], pDFname, bDFnameLen);
        wLen = (uint16_t)(5 + bDFnameLen);
    }
    else if (bSelector != 0x03)
    {
        /* The FID comes least significant byte first. */
        s_aTx[4] = 2;
        s_aTx[5] = pFid[1];
        s_aTx[6] = pFid[0];
        wLen = 7;
    }
    else
    {
        wLen = 4;
    }
    if (bOption != 0x0C)
    {
        s_aTx[wLen++] = 0x00;
    }
    *ppFCI = s_aOut;
    return al_run(pDataParams, wLen, pwFCILen);
}

static uint16_t al_iso_read(void *pDataParams, uint16_t wOption, uint8_t bOffset, uint8_t bSfid, uint32_t dwBytesToRead,
    uint8_t **ppRx, uint32_t *pdwRead)
{
    uint16_t wStatus, wOut;

    *ppRx = s_aOut;
    *pdwRead = 0;
    if ((wOption & EXCHANGE_MODE_MASK) == EXCHANGE_RXCHAINING)
    {
        return ERR_SUCCESS;             /* the whole answer came at once */
    }
    s_aTx[0] = 0x00;
    s_aTx[1] = 0xB0;
    s_aTx[2] = (uint8_t)((bSfid != 0) ? (0x80 | bSfid) : 0x00);
    s_aTx[3] = bOffset;
    s_aTx[4] = (uint8_t)dwBytesToRead;
    wStatus = al_run(pDataParams, 5, &wOut);
    *pdwRead = wOut;
    return wStatus;
}

static uint16_t al_iso_update(void *pDataParams, uint8_t bOffset, uint8_t bSfid, const uint8_t *pData, uint32_t dwDataLen)
{
    uint16_t wOut;

    if (dwDataLen == 0 || dwDataLen > 255)
    {
        return AL_STATUS(ERR_INVALID_PARAMETER);
    }
    s_aTx[0] = 0x00;
    s_aTx[1] = 0xD6;
    s_aTx[2] = (uint8_t)((bSfid != 0) ? (0x80 | bSfid) : 0x00);
    s_aTx[3] = bOffset;
    s_aTx[4] = (uint8_t)dwDataLen;
    memcpy(&s_aTx[5], pData, dwDataLen);
    return al_run(pDataParams, (uint16_t)(5 + dwDataLen), &wOut);
}

static uint16_t al_get_config(void *pDataParams, uint16_t wConfig, uint16_t *pValue)
{
    sim_obj_t *pAl = sim_obj_find(pDataParams);

    if (pAl == NULL)
    {
        return AL_STATUS(ERR_INVALID_DATA_PARAMS);
    }
    if (!sim_cfg_get(&pAl->sCfg, wConfig, pValue))
    {
        *pValue = 0;
    }
    return ERR_SUCCESS;
}

static uint16_t al_set_config(void *pDataParams, uint16_t wConfig, uint16_t wValue)
{
    sim_obj_t *pAl = sim_obj_find(pDataParams);

    return (pAl != NULL) ? sim_cfg_set(&pAl->sCfg, wConfig, wValue) : AL_STATUS(ERR_INVALID_DATA_PARAMS);
}

/* The host's side of SDM: the MAC the card mirrors, and the data it encrypts. */
static uint16_t al_calculate_mac(void *pDataParams, uint8_t bSdmOption, uint16_t wKeyNo, uint16_t wKeyVer, const uint8_t *pUid,
    uint8_t bUidLen, const uint8_t *pSDMReadCtr, const uint8_t *pIndata, uint16_t wInDataLen, uint8_t *pRespMac)
{
    uint16_t wStatus;
    uint8_t aKey[16];

    if ((wStatus = al_key(pDataParams, wKeyNo, wKeyVer, aKey)) != ERR_SUCCESS)
    {
        return wStatus;
    }
    nd_mac(aKey, (bSdmOption & ND_SDM_READ_CTR) ? pSDMReadCtr : NULL, (bSdmOption & ND_SDM_UID) ? pUid : NULL,
        (uint8_t)((bSdmOption & ND_SDM_UID) && pUid != NULL ? bUidLen : 0), pIndata, wInDataLen, pRespMac);
    return ERR_SUCCESS;
}

static uint16_t al_decrypt(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVer, const uint8_t *pSDMReadCtr, const uint8_t *pEnc,
    uint16_t wLen, uint8_t *pPlain)
{
    uint16_t wStatus;
    uint8_t aKey[16];

    if ((wStatus = al_key(pDataParams, wKeyNo, wKeyVer, aKey)) != ERR_SUCCESS)
    {
        return wStatus;
    }
    nd_mask(aKey, pSDMReadCtr, pEnc, wLen, pPlain);
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* NTAG 424 DNA (and TagTamper)                                                               */
/* ------------------------------------------------------------------------------------------ */

SIM_EXPORT uint16_t phalMfNtag42XDna_AuthenticateEv2(void *pDataParams, uint8_t bFirstAuth, uint16_t wOption, uint16_t wKeyNo,
    uint16_t wKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen, uint8_t bLenPcdCapsIn,
    const uint8_t *pPcdCapsIn, uint8_t *pPcdCapsOut, uint8_t *pPdCapsOut)
{
    (void)wOption; (void)pDivInput; (void)bDivLen; (void)bLenPcdCapsIn; (void)pPcdCapsIn;
    return al_auth(pDataParams, bFirstAuth, wKeyNo, wKeyVer, bKeyNoCard, pPcdCapsOut, pPdCapsOut);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_SetConfiguration(void *pDataParams, uint8_t bOption, const uint8_t *pData, uint8_t bDataLen)
{
    uint8_t aParams[33];

    aParams[0] = bOption;
    if (pData != NULL)
    {
        memcpy(&aParams[1], pData, (bDataLen < 32) ? bDataLen : 32);
    }
    return al_cmd(pDataParams, DF_CMD_SET_CONFIGURATION, aParams, (uint16_t)(1 + ((bDataLen < 32) ? bDataLen : 32)), NULL, 0, NULL);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_GetVersion(void *pDataParams, uint8_t *pVerInfo)
{
    return al_cmd(pDataParams, DF_CMD_GET_VERSION, NULL, 0, pVerInfo, 33, NULL);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_GetCardUID(void *pDataParams, uint8_t *pUid)
{
    return al_cmd(pDataParams, DF_CMD_GET_CARD_UID, NULL, 0, pUid, 10, NULL);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_ChangeKey(void *pDataParams, uint16_t wOption, uint16_t wOldKeyNo, uint16_t wOldKeyVer,
    uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen)
{
    (void)wOption; (void)pDivInput; (void)bDivLen;
    return al_change_key(pDataParams, wOldKeyNo, wOldKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_GetKeyVersion(void *pDataParams, uint8_t bKeyNo, uint8_t bKeySetNo, uint8_t *pKeyVersion,
    uint8_t *pbRxLen)
{
    uint16_t wStatus, wOut = 0;

    (void)bKeySetNo;
    wStatus = al_cmd(pDataParams, DF_CMD_GET_KEY_VERSION, &bKeyNo, 1, pKeyVersion, 16, &wOut);
    *pbRxLen = (uint8_t)((wStatus == ERR_SUCCESS) ? wOut : 0);
    return wStatus;
}

SIM_EXPORT uint16_t phalMfNtag42XDna_GetFileSettings(void *pDataParams, uint8_t bFileNo, uint8_t *pFSBuffer, uint8_t *pbBufferLen)
{
    uint16_t wStatus, wOut = 0;

    wStatus = al_cmd(pDataParams, DF_CMD_GET_FILE_SETTINGS, &bFileNo, 1, pFSBuffer, 35, &wOut);
    *pbBufferLen = (uint8_t)((wStatus == ERR_SUCCESS) ? wOut : 0);
    return wStatus;
}

/* The counter only: the card's two reserved bytes are dropped. */
SIM_EXPORT uint16_t phalMfNtag42XDna_GetFileCounters(void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t *pFileCounters,
    uint8_t *pRxLen)
{
    uint16_t wStatus, wOut = 0;

    (void)bOption;
    wStatus = al_cmd(pDataParams, ND_CMD_GET_FILE_CTRS, &bFileNo, 1, pFileCounters, 3, &wOut);
    *pRxLen = (uint8_t)((wStatus == ERR_SUCCESS) ? wOut : 0);
    return wStatus;
}

SIM_EXPORT uint16_t phalMfNtag42XDna_ChangeFileSettings(void *pDataParams, uint8_t bCommMode, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bAdditionalInfoLen, const uint8_t *pAdditionalInfo)
{
    (void)bCommMode; (void)bAdditionalInfoLen; (void)pAdditionalInfo;
    return al_change_file_settings(pDataParams, bFileNo, (uint8_t)(bFileOption & ~ND_FO_SDM), pAccessRights, 0, NULL, NULL, 0);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_ChangeFileSettingsSDM(void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bSdmOptions, const uint8_t *pSdmAccessRights, const uint8_t *pVCUIDOffset,
    const uint8_t *pSDMReadCtrOffset, const uint8_t *pPICCDataOffset, const uint8_t *pTTPermStatusOffset,
    const uint8_t *pSDMMACInputOffset, const uint8_t *pSDMENCOffset, const uint8_t *pSDMENCLen, const uint8_t *pSDMMACOffset,
    const uint8_t *pSDMReadCtrLimit)
{
    const uint8_t *apOffsets[] = { pVCUIDOffset, pSDMReadCtrOffset, pPICCDataOffset, pTTPermStatusOffset, pSDMMACInputOffset,
        pSDMENCOffset, pSDMENCLen, pSDMMACOffset, pSDMReadCtrLimit };

    (void)bOption;
    return al_change_file_settings(pDataParams, bFileNo, bFileOption, pAccessRights, bSdmOptions, pSdmAccessRights, apOffsets, 9);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_ReadData(void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pLength, uint8_t **ppRxdata, uint16_t *pRxdataLen)
{
    (void)bOption; (void)bIns;
    return al_read_data(pDataParams, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_WriteData(void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pTxData, const uint8_t *pTxDataLen)
{
    (void)bOption; (void)bIns;
    return al_write_data(pDataParams, bFileNo, pOffset, pTxData, pTxDataLen);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_IsoSelectFile(void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid,
    const uint8_t *pDFname, uint8_t bDFnameLen, uint8_t bExtendedLenApdu, uint8_t **ppFCI, uint16_t *pwFCILen)
{
    (void)bExtendedLenApdu;
    return al_iso_select(pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, ppFCI, pwFCILen);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_IsoReadBinary(void *pDataParams, uint16_t wOption, uint8_t bOffset, uint8_t bSfid,
    uint32_t dwBytesToRead, uint8_t bExtendedLenApdu, uint8_t **ppRxBuffer, uint32_t *pBytesRead)
{
    (void)bExtendedLenApdu;
    return al_iso_read(pDataParams, wOption, bOffset, bSfid, dwBytesToRead, ppRxBuffer, pBytesRead);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_IsoUpdateBinary(void *pDataParams, uint8_t bOffset, uint8_t bSfid, uint8_t bExtendedLenApdu,
    const uint8_t *pData, uint32_t dwDataLen)
{
    (void)bExtendedLenApdu;
    return al_iso_update(pDataParams, bOffset, bSfid, pData, dwDataLen);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_ReadSign(void *pDataParams, uint8_t bAddr, uint8_t **ppSignature)
{
    *ppSignature = s_aOut;
    return al_cmd(pDataParams, DF_CMD_READ_SIG, &bAddr, 1, NULL, 0, NULL);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_GetTagTamperStatus(void *pDataParams, uint8_t *pRxBuffer, uint8_t *pRxLen)
{
    uint16_t wStatus, wOut = 0;

    wStatus = al_cmd(pDataParams, ND_CMD_GET_TT_STATUS, NULL, 0, pRxBuffer, 2, &wOut);
    *pRxLen = (uint8_t)((wStatus == ERR_SUCCESS) ? wOut : 0);
    return wStatus;
}

SIM_EXPORT uint16_t phalMfNtag42XDna_GetConfig(void *pDataParams, uint16_t wConfig, uint16_t *pValue)
{
    return al_get_config(pDataParams, wConfig, pValue);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_SetConfig(void *pDataParams, uint16_t wConfig, uint16_t wValue)
{
    return al_set_config(pDataParams, wConfig, wValue);
}

/* The card forgets its authentication with the next selection; the layer keeps no session. */
SIM_EXPORT uint16_t phalMfNtag42XDna_ResetAuthentication(void *pDataParams)
{
    return (sim_obj_find(pDataParams) != NULL) ? ERR_SUCCESS : AL_STATUS(ERR_INVALID_DATA_PARAMS);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_CalculateMACSDM(void *pDataParams, uint8_t bSdmOption, uint16_t wSDMMacKeyNo,
    uint16_t wSDMMacKeyVer, uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pUid, uint8_t bUidLen,
    const uint8_t *pSDMReadCtr, const uint8_t *pIndata, uint16_t wInDataLen, uint8_t *pRespMac)
{
    (void)wRamKeyNo; (void)wRamKeyVer;
    return al_calculate_mac(pDataParams, bSdmOption, wSDMMacKeyNo, wSDMMacKeyVer, pUid, bUidLen, pSDMReadCtr, pIndata,
        wInDataLen, pRespMac);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_DecryptSDMENCFileData(void *pDataParams, uint16_t bSdmOption, uint16_t wEncKeyNo,
    uint16_t wEncKeyVer, uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pUid, uint8_t bUidLen,
    const uint8_t *pSDMReadCtr, const uint8_t *pEncdata, uint16_t wInDataLen, uint8_t *pPlainData)
{
    (void)bSdmOption; (void)wRamKeyNo; (void)wRamKeyVer; (void)pUid; (void)bUidLen;
    return al_decrypt(pDataParams, wEncKeyNo, wEncKeyVer, pSDMReadCtr, pEncdata, wInDataLen, pPlainData);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_DecryptSDMPICCData(void *pDataParams, uint16_t wEncKeyNo, uint16_t wEncKeyVer,
    const uint8_t *pEncdata, uint16_t wEncDataLen, uint8_t *pPlainData)
{
    return al_decrypt(pDataParams, wEncKeyNo, wEncKeyVer, NULL, pEncdata, (wEncDataLen < ND_PICC_LEN) ? wEncDataLen : ND_PICC_LEN,
        pPlainData);
}

/* ------------------------------------------------------------------------------------------ */
/* NTAG 413 DNA                                                                               */
/* ------------------------------------------------------------------------------------------ */

SIM_EXPORT uint16_t phalMfprimeNtag_AuthenticateEv2(void *pDataParams, uint8_t bFirstAuth, uint16_t wOption, uint16_t wKeyNo,
    uint16_t wKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen, uint8_t bLenPcdCapsIn,
    const uint8_t *pPcdCapsIn, uint8_t *pPcdCapsOut, uint8_t *pPdCapsOut)
{
    return phalMfNtag42XDna_AuthenticateEv2(pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, bDivLen,
        bLenPcdCapsIn, pPcdCapsIn, pPcdCapsOut, pPdCapsOut);
}

SIM_EXPORT uint16_t phalMfprimeNtag_SetConfiguration(void *pDataParams, uint8_t bOption, const uint8_t *pData, uint8_t bDataLen)
{
    return phalMfNtag42XDna_SetConfiguration(pDataParams, bOption, pData, bDataLen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_GetVersion(void *pDataParams, uint8_t *pVerInfo)
{
    return al_cmd(pDataParams, DF_CMD_GET_VERSION, NULL, 0, pVerInfo, 28, NULL);
}

SIM_EXPORT uint16_t phalMfprimeNtag_ChangeKey(void *pDataParams, uint16_t wOption, uint16_t wOldKeyNo, uint16_t wOldKeyVer,
    uint16_t wNewKeyNo, uint16_t wNewKeyVer, uint8_t bKeyNoCard, const uint8_t *pDivInput, uint8_t bDivLen)
{
    return phalMfNtag42XDna_ChangeKey(pDataParams, wOption, wOldKeyNo, wOldKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, bDivLen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_GetKeyVersion(void *pDataParams, uint8_t bKeyNo, uint8_t bKeySetNo, uint8_t *pKeyVersion,
    uint8_t *pbRxLen)
{
    return phalMfNtag42XDna_GetKeyVersion(pDataParams, bKeyNo, bKeySetNo, pKeyVersion, pbRxLen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_GetFileSettings(void *pDataParams, uint8_t bFileNo, uint8_t *pFSBuffer, uint8_t *pbBufferLen)
{
    return phalMfNtag42XDna_GetFileSettings(pDataParams, bFileNo, pFSBuffer, pbBufferLen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_GetFileCountersSDM(void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t *pFSBuffer,
    uint8_t *pbBufferLen)
{
    return phalMfNtag42XDna_GetFileCounters(pDataParams, bOption, bFileNo, pFSBuffer, pbBufferLen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_ChangeFileSettings(void *pDataParams, uint8_t bCommMode, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bNumAddARs, const uint8_t *pAddARs)
{
    return phalMfNtag42XDna_ChangeFileSettings(pDataParams, bCommMode, bFileNo, bFileOption, pAccessRights, bNumAddARs, pAddARs);
}

SIM_EXPORT uint16_t phalMfprimeNtag_ChangeFileSettingsSDM(void *pDataParams, uint8_t bOption, uint8_t bFileNo, uint8_t bFileOption,
    const uint8_t *pAccessRights, uint8_t bSdmOptions, const uint8_t *pSdmAccessRights, const uint8_t *pVCUIDOffset,
    const uint8_t *pSDMReadCtrOffset, const uint8_t *pSDMMACInputOffset, const uint8_t *pSDMMACOffset)
{
    const uint8_t *apOffsets[] = { pVCUIDOffset, pSDMReadCtrOffset, pSDMMACInputOffset, pSDMMACOffset };

    (void)bOption;
    return al_change_file_settings(pDataParams, bFileNo, bFileOption, pAccessRights, bSdmOptions, pSdmAccessRights, apOffsets, 4);
}

SIM_EXPORT uint16_t phalMfprimeNtag_ReadData(void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pLength, uint8_t **ppRxdata, uint16_t *pRxdataLen)
{
    return phalMfNtag42XDna_ReadData(pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ppRxdata, pRxdataLen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_WriteData(void *pDataParams, uint8_t bOption, uint8_t bIns, uint8_t bFileNo,
    const uint8_t *pOffset, const uint8_t *pTxData, const uint8_t *pTxDataLen)
{
    return phalMfNtag42XDna_WriteData(pDataParams, bOption, bIns, bFileNo, pOffset, pTxData, pTxDataLen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_IsoSelectFile(void *pDataParams, uint8_t bOption, uint8_t bSelector, const uint8_t *pFid,
    const uint8_t *pDFname, uint8_t bDFnameLen, uint8_t bExtendedLenApdu, uint8_t **ppFCI, uint16_t *pwFCILen)
{
    return phalMfNtag42XDna_IsoSelectFile(pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ppFCI, pwFCILen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_IsoReadBinary(void *pDataParams, uint16_t wOption, uint8_t bOffset, uint8_t bSfid,
    uint32_t dwBytesToRead, uint8_t bExtendedLenApdu, uint8_t **ppRxBuffer, uint32_t *pBytesRead)
{
    return phalMfNtag42XDna_IsoReadBinary(pDataParams, wOption, bOffset, bSfid, dwBytesToRead, bExtendedLenApdu, ppRxBuffer, pBytesRead);
}

SIM_EXPORT uint16_t phalMfprimeNtag_IsoUpdateBinary(void *pDataParams, uint8_t bOffset, uint8_t bSfid, uint8_t bExtendedLenApdu,
    const uint8_t *pData, uint32_t dwDataLen)
{
    return phalMfNtag42XDna_IsoUpdateBinary(pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, dwDataLen);
}

SIM_EXPORT uint16_t phalMfprimeNtag_ReadSign(void *pDataParams, uint8_t bAddr, uint8_t **ppSignature)
{
    return phalMfNtag42XDna_ReadSign(pDataParams, bAddr, ppSignature);
}

SIM_EXPORT uint16_t phalMfprimeNtag_GetConfig(void *pDataParams, uint16_t wConfig, uint16_t *pValue)
{
    return al_get_config(pDataParams, wConfig, pValue);
}

SIM_EXPORT uint16_t phalMfprimeNtag_ResetAuthentication(void *pDataParams)
{
    return phalMfNtag42XDna_ResetAuthentication(pDataParams);
}

SIM_EXPORT uint16_t phalMfprimeNtag_CalculateMACSDM(void *pDataParams, uint16_t wOption, uint8_t bSdmOption,
    uint16_t wSDMFileReadKeyNo, uint16_t wSDMFileReadKeyVer, uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pDivInput,
    uint8_t bDivInputLen, const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pSDMReadCtr, const uint8_t *pIndata,
    uint16_t wInDataLen, uint8_t *pRespMac)
{
    (void)wOption; (void)wRamKeyNo; (void)wRamKeyVer; (void)pDivInput; (void)bDivInputLen;
    return al_calculate_mac(pDataParams, bSdmOption, wSDMFileReadKeyNo, wSDMFileReadKeyVer, pUid, bUidLen, pSDMReadCtr, pIndata,
        wInDataLen, pRespMac);
}
