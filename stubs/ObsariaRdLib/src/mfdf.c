/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The DESFire family (EV1, EV2 and Light): the PICC with its master key and configuration, the
 * applications with their key settings and keys (EV2: key sets, and delegated applications),
 * the files (standard and backup data, value, linear and cyclic record, transaction MAC) and the
 * transaction that commit keeps and abort drops. The card answers native commands (plain or
 * wrapped in ISO 7816-4, CLA 0x90), the ISO 7816-4 file commands (SELECT, READ/UPDATE BINARY,
 * READ/APPEND/UPDATE RECORD) and the ISO authentication (GET CHALLENGE, EXTERNAL and INTERNAL
 * AUTHENTICATE) in ISO14443-4 blocks. There is no secure messaging: mfdf.h says what stands in
 * for it.
 */
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#include "card.h"
#include "mfdf.h"

#define DF_MAX_APPS         28
#define DF_MAX_FILES        32
#define DF_MAX_KEYS         14
#define DF_MAX_KEYSETS      16
#define DF_MAX_DFNAME       16
#define DF_MAX_CFG          16
#define DF_FRAME            59      /* data bytes of one response frame; 0xAF asks for the next */
#define DF_BUF              4096
#define DF_NO_KEY           0xFF

enum { DF_EV1, DF_EV2, DF_LIGHT };

/* Key set states: Initialize makes a set, Finalize closes it, Roll makes it the active one. */
enum { KS_NONE, KS_INIT, KS_FINAL };

/* File types, as GetFileSettings reports them. */
#define FT_STD              0x00
#define FT_BACKUP           0x01
#define FT_VALUE            0x02
#define FT_LINEAR           0x03
#define FT_CYCLIC           0x04
#define FT_TMAC             0x05

/* Key types: the crypto bits (7..6) of key settings 2. */
#define KT_DES              0x00
#define KT_3K3DES           0x40
#define KT_AES              0x80

/* Access right nibbles. */
#define AR_FREE             0x0E
#define AR_NEVER            0x0F
enum { ACC_READ, ACC_WRITE, ACC_RW, ACC_CHANGE, ACC_READ_OR_WRITE };

typedef struct
{
    uint8_t  bType;                     /* KT_* */
    uint8_t  bVersion;
    uint8_t  aKey[24];
} df_key_t;

typedef struct
{
    uint8_t  bState;                    /* KS_* */
    uint8_t  bVersion;
    df_key_t aKeys[DF_MAX_KEYS];
} df_keyset_t;

typedef struct
{
    uint8_t  bUsed, bType, bComm, bHasFid;
    uint8_t  aAccess[2];                /* (RW << 4 | Change), (Read << 4 | Write) */
    uint16_t wFid;
    uint32_t dwSize;                    /* data size, or record size */
    uint32_t dwMaxRec, dwRecs, dwWorkRecs;
    int32_t  lLower, lUpper, lValue, lWorkValue, lLimited, lWorkDebits;
    uint8_t  bLimitedEnabled, bLimitedUsed, bNewRec, bDirty;
    uint8_t *pData;                     /* what commit made (or what a standard file holds) */
    uint8_t *pWork;                     /* what the open transaction changes */
    uint8_t  aTmKey[16], bTmKeyVer;     /* transaction MAC file */
    uint8_t  aTmc[4];
    uint8_t  aTmri[DF_TMRI_LEN];
} df_file_t;

typedef struct
{
    uint8_t   aAid[3];
    uint8_t   bKs1, bKs2;
    uint8_t   bHasFid;
    uint16_t  wFid;
    uint8_t   bDfNameLen, aDfName[DF_MAX_DFNAME];
    df_key_t  aKeys[DF_MAX_KEYS];       /* the active key set */
    df_keyset_t aKeySets[DF_MAX_KEYSETS];   /* from set 1 on: the sets Initialize made */
    uint8_t   bDelegated, aDamParams[5];    /* DAM slot no(2), slot version, quota(2) */
    df_file_t aFiles[DF_MAX_FILES];
} df_app_t;

struct sim_mfdf
{
    uint8_t   bVariant;
    df_key_t  sPiccKey;
    uint8_t   bPiccKs1;
    uint8_t   abCfgLen[DF_MAX_CFG], aCfg[DF_MAX_CFG][32];
    df_app_t *apApps[DF_MAX_APPS];
    uint32_t  dwMemSize;
    uint8_t   aSig[DF_SIG_LEN];
    uint8_t   aDamMacKey[16], aDamEncKey[16];   /* the PICC's DAM keys (AES), zero as delivered */
    uint8_t   bDappIdLen, aDappId[16];
    uint32_t  dwChallenges;             /* ISO randoms given, so that each is new */

    /* Session: lost when the field goes off. */
    int       iApp;                     /* -1: PICC level */
    uint8_t   bAuthKey;                 /* DF_NO_KEY: not authenticated */
    int       iEf;                      /* file ISO SELECT made current, -1: none */
    uint8_t   aChal[16], bChalLen;      /* GET CHALLENGE's RPICC1, 0: none pending */
    uint8_t   bIsoKey;                  /* the key EXTERNAL AUTHENTICATE passed */
    uint8_t   aTmi[DF_BUF];
    uint32_t  dwTmiLen;

    /* A response sent in frames: what is left, and the frame sizes when the command fixes them. */
    uint8_t   aResp[DF_BUF];
    uint16_t  wRespLen, wRespPos;
    uint8_t   abChunk[DF_MAX_APPS + 4];
    uint8_t   bChunks, bChunk;
};

/* ------------------------------------------------------------------------------------------ */
/* Helpers                                                                                    */
/* ------------------------------------------------------------------------------------------ */

static int32_t get32(const uint8_t *p) { return (int32_t)(get24(p) | ((uint32_t)p[3] << 24)); }
static void put32(uint8_t *p, int32_t v) { put24(p, (uint32_t)v); p[3] = (uint8_t)((uint32_t)v >> 24); }

static df_app_t *cur_app(sim_mfdf_t *p)
{
    return (p->iApp >= 0) ? p->apApps[p->iApp] : NULL;
}

static df_key_t *df_key(sim_mfdf_t *p, uint8_t bKeyNo)
{
    df_app_t *pApp = cur_app(p);

    if (pApp == NULL)
    {
        return (bKeyNo == 0) ? &p->sPiccKey : NULL;
    }
    return (bKeyNo < (pApp->bKs2 & 0x0F)) ? &pApp->aKeys[bKeyNo] : NULL;
}

static uint8_t key_len(uint8_t bType)
{
    return (bType == KT_3K3DES) ? 24 : 16;
}

/* A key as the host gave it, in the card's form (a single DES key is K || K). */
static int key_from_host(uint8_t bType, const uint8_t *pKey, uint8_t bLen, uint8_t *pOut)
{
    if (bType == KT_DES && bLen == 8)
    {
        memcpy(pOut, pKey, 8);
        memcpy(pOut + 8, pKey, 8);
        return 1;
    }
    if (bLen != key_len(bType))
    {
        return 0;
    }
    memcpy(pOut, pKey, bLen);
    return 1;
}

static int key_equal(const df_key_t *pKey, const uint8_t *pHost, uint8_t bLen)
{
    uint8_t aKey[24];

    return key_from_host(pKey->bType, pHost, bLen, aKey) && memcmp(aKey, pKey->aKey, key_len(pKey->bType)) == 0;
}

static void key_reset(df_key_t *pKey, uint8_t bType)
{
    memset(pKey, 0, sizeof(*pKey));
    pKey->bType = bType;
}

static df_file_t *df_file(sim_mfdf_t *p, uint8_t bFileNo)
{
    df_app_t *pApp = cur_app(p);

    if (pApp == NULL || bFileNo >= DF_MAX_FILES || !pApp->aFiles[bFileNo].bUsed)
    {
        return NULL;
    }
    return &pApp->aFiles[bFileNo];
}

static df_file_t *df_tmac_file(sim_mfdf_t *p)
{
    df_app_t *pApp = cur_app(p);
    int i;

    for (i = 0; pApp != NULL && i < DF_MAX_FILES; i++)
    {
        if (pApp->aFiles[i].bUsed && pApp->aFiles[i].bType == FT_TMAC)
        {
            return &pApp->aFiles[i];
        }
    }
    return NULL;
}

/* The right nibble grants the access: free, or the key this session authenticated with. */
static int right_ok(sim_mfdf_t *p, uint8_t bRight)
{
    return bRight == AR_FREE || (bRight < AR_FREE && bRight == p->bAuthKey);
}

static int df_access(sim_mfdf_t *p, const df_file_t *pFile, int iKind)
{
    uint8_t bRw = (uint8_t)(pFile->aAccess[0] >> 4), bCar = (uint8_t)(pFile->aAccess[0] & 0x0F);
    uint8_t bRead = (uint8_t)(pFile->aAccess[1] >> 4), bWrite = (uint8_t)(pFile->aAccess[1] & 0x0F);

    switch (iKind)
    {
    case ACC_READ:
        return right_ok(p, bRead) || right_ok(p, bRw);
    case ACC_WRITE:
        return right_ok(p, bWrite) || right_ok(p, bRw);
    case ACC_RW:
        return right_ok(p, bRw);
    case ACC_CHANGE:
        return right_ok(p, bCar);
    default:
        return right_ok(p, bRead) || right_ok(p, bWrite) || right_ok(p, bRw);
    }
}

/* Master key rights: creating/deleting (bit 2) or listing (bit 1) free, else key 0. */
static int master_ok(sim_mfdf_t *p, uint8_t bFreeBit)
{
    df_app_t *pApp = cur_app(p);
    uint8_t bKs1 = pApp ? pApp->bKs1 : p->bPiccKs1;

    return (bKs1 & bFreeBit) || p->bAuthKey == 0;
}

static uint32_t file_bytes(const df_file_t *pFile)
{
    uint32_t dwBytes;

    switch (pFile->bType)
    {
    case FT_STD:
        dwBytes = pFile->dwSize;
        break;
    case FT_BACKUP:
        dwBytes = 2 * pFile->dwSize;
        break;
    case FT_LINEAR:
    case FT_CYCLIC:
        dwBytes = pFile->dwSize * pFile->dwMaxRec;
        break;
    default:
        dwBytes = 32;
        break;
    }
    return (dwBytes + 31) / 32 * 32;
}

static uint32_t app_bytes(const df_app_t *pApp)
{
    uint32_t dwUsed = 64 + 32 * (pApp->bKs2 & 0x0F);
    int j;

    for (j = 0; j < DF_MAX_FILES; j++)
    {
        if (pApp->aFiles[j].bUsed)
        {
            dwUsed += file_bytes(&pApp->aFiles[j]);
        }
    }
    return dwUsed;
}

static uint32_t df_free_mem(sim_mfdf_t *p)
{
    uint32_t dwUsed = 0;
    int i;

    for (i = 0; i < DF_MAX_APPS; i++)
    {
        if (p->apApps[i] != NULL)
        {
            dwUsed += app_bytes(p->apApps[i]);
        }
    }
    return (dwUsed < p->dwMemSize) ? p->dwMemSize - dwUsed : 0;
}

/* ------------------------------------------------------------------------------------------ */
/* Transaction                                                                                */
/* ------------------------------------------------------------------------------------------ */

static uint32_t work_bytes(const df_file_t *pFile)
{
    return (pFile->bType == FT_BACKUP) ? pFile->dwSize : pFile->dwSize * pFile->dwMaxRec;
}

static void file_end_transaction(df_file_t *pFile, int bCommit)
{
    if (!pFile->bDirty)
    {
        return;
    }
    if (pFile->bType == FT_VALUE)
    {
        if (bCommit)
        {
            pFile->lValue = pFile->lWorkValue;
            if (pFile->bLimitedUsed)
            {
                pFile->lLimited = 0;
            }
            else if (pFile->lWorkDebits != 0)
            {
                pFile->lLimited = pFile->lWorkDebits;
            }
        }
        pFile->lWorkValue = pFile->lValue;
        pFile->lWorkDebits = 0;
        pFile->bLimitedUsed = 0;
    }
    else if (bCommit)
    {
        memcpy(pFile->pData, pFile->pWork, work_bytes(pFile));
        pFile->dwRecs = pFile->dwWorkRecs;
    }
    else
    {
        memcpy(pFile->pWork, pFile->pData, work_bytes(pFile));
        pFile->dwWorkRecs = pFile->dwRecs;
    }
    pFile->bNewRec = 0;
    pFile->bDirty = 0;
}

/* Ends the open transaction in every application (a transaction is only ever open in the
 * selected one). */
static void df_end_transaction(sim_mfdf_t *p, int bCommit)
{
    int i, j;

    for (i = 0; i < DF_MAX_APPS; i++)
    {
        for (j = 0; p->apApps[i] != NULL && j < DF_MAX_FILES; j++)
        {
            file_end_transaction(&p->apApps[i]->aFiles[j], bCommit);
        }
    }
    p->dwTmiLen = 0;
}

/* The card collects the transaction MAC input when the application has a transaction MAC file:
 * each file command as received and the data it answered. */
static void tmi_collect(sim_mfdf_t *p, const uint8_t *pData, uint32_t dwLen)
{
    if (df_tmac_file(p) != NULL && p->dwTmiLen + dwLen <= sizeof(p->aTmi))
    {
        memcpy(&p->aTmi[p->dwTmiLen], pData, dwLen);
        p->dwTmiLen += dwLen;
    }
}

/* ------------------------------------------------------------------------------------------ */
/* Applications, keys, configuration                                                          */
/* ------------------------------------------------------------------------------------------ */

static void df_select(sim_mfdf_t *p, int iApp)
{
    df_end_transaction(p, 0);
    p->iApp = iApp;
    p->bAuthKey = DF_NO_KEY;
    p->iEf = -1;
    p->bChalLen = 0;
}

static int find_app(sim_mfdf_t *p, const uint8_t *pAid)
{
    int i;

    for (i = 0; i < DF_MAX_APPS; i++)
    {
        if (p->apApps[i] != NULL && memcmp(p->apApps[i]->aAid, pAid, 3) == 0)
        {
            return i;
        }
    }
    return -1;
}

static void free_app(df_app_t *pApp)
{
    int i;

    for (i = 0; i < DF_MAX_FILES; i++)
    {
        free(pApp->aFiles[i].pData);
        free(pApp->aFiles[i].pWork);
    }
    free(pApp);
}

static uint8_t df_authenticate(sim_mfdf_t *p, uint8_t bCmd, const uint8_t *pIn, uint16_t wLen)
{
    df_key_t *pKey;

    if (wLen < 3 || wLen != 3 + pIn[2])
    {
        return DF_LENGTH_ERROR;
    }
    if (bCmd != DF_CMD_AUTH_EV2_NONFIRST)
    {
        df_end_transaction(p, 0);
    }
    p->bAuthKey = DF_NO_KEY;
    pKey = df_key(p, pIn[1]);
    if (pKey == NULL)
    {
        return DF_NO_SUCH_KEY;
    }
    if ((bCmd == DF_CMD_AUTH_NATIVE && pKey->bType != KT_DES)
        || (bCmd == DF_CMD_AUTH_ISO && pKey->bType == KT_AES)
        || (bCmd != DF_CMD_AUTH_NATIVE && bCmd != DF_CMD_AUTH_ISO && pKey->bType != KT_AES)
        || !key_equal(pKey, &pIn[3], pIn[2]))
    {
        return DF_AUTH_ERROR;
    }
    p->bAuthKey = pIn[1];
    return DF_OK;
}

/* [C4, key no (PICC level: key type in bits 7..6), length, key, version]. */
static uint8_t df_change_key(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    df_app_t *pApp = cur_app(p);
    uint8_t bKeyNo = (uint8_t)(pIn[1] & 0x3F), bType, bCar;
    df_key_t *pKey;
    uint8_t aKey[24];

    if (wLen < 4 || wLen != 4 + pIn[2])
    {
        return DF_LENGTH_ERROR;
    }
    if ((pKey = df_key(p, bKeyNo)) == NULL)
    {
        return DF_NO_SUCH_KEY;
    }
    if (bKeyNo == 0)
    {
        if (p->bAuthKey != 0 || !((pApp ? pApp->bKs1 : p->bPiccKs1) & 0x01))
        {
            return DF_PERMISSION_DENIED;
        }
    }
    else
    {
        bCar = (uint8_t)(pApp->bKs1 >> 4);
        if (bCar == AR_NEVER || p->bAuthKey != ((bCar == AR_FREE) ? bKeyNo : bCar))
        {
            return DF_PERMISSION_DENIED;
        }
    }
    bType = (pApp == NULL) ? (uint8_t)(pIn[1] & 0xC0) : pKey->bType;
    if (!key_from_host(bType, &pIn[3], pIn[2], aKey))
    {
        return DF_PARAMETER_ERROR;
    }
    pKey->bType = bType;
    memcpy(pKey->aKey, aKey, sizeof(aKey));
    pKey->bVersion = pIn[3 + pIn[2]];
    if (bKeyNo == p->bAuthKey)
    {
        p->bAuthKey = DF_NO_KEY;
    }
    return DF_OK;
}

/* Key set bSetNo (bit 7, the secondary application, apart) of the selected application; set 0
 * is the active one, its keys the application's. */
static df_keyset_t *df_keyset(sim_mfdf_t *p, uint8_t bSetNo)
{
    df_app_t *pApp = cur_app(p);

    bSetNo &= 0x7F;
    return (pApp != NULL && bSetNo > 0 && bSetNo < DF_MAX_KEYSETS) ? &pApp->aKeySets[bSetNo] : NULL;
}

/* [C6, key set no, then as C4]: the active key set as ChangeKey; a set that Initialize made and
 * Finalize has not closed takes its keys with the application master key. */
static uint8_t df_change_key_ev2(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    df_keyset_t *pSet;
    uint8_t bKeyNo;

    if (wLen >= 2 && pIn[1] == 0)
    {
        return df_change_key(p, &pIn[1], (uint16_t)(wLen - 1));
    }
    if (wLen < 5 || wLen != 5 + pIn[3])
    {
        return DF_LENGTH_ERROR;
    }
    bKeyNo = (uint8_t)(pIn[2] & 0x3F);
    if ((pSet = df_keyset(p, pIn[1])) == NULL || pSet->bState != KS_INIT || bKeyNo >= (cur_app(p)->bKs2 & 0x0F))
    {
        return DF_NO_SUCH_KEY;
    }
    if (p->bAuthKey != 0)
    {
        return DF_PERMISSION_DENIED;
    }
    if (!key_from_host(pSet->aKeys[bKeyNo].bType, &pIn[4], pIn[3], pSet->aKeys[bKeyNo].aKey))
    {
        return DF_PARAMETER_ERROR;
    }
    pSet->aKeys[bKeyNo].bVersion = pIn[4 + pIn[3]];
    return DF_OK;
}

/* InitializeKeySet [56, set no, key type (0 2K3DES, 1 3K3DES, 2 AES)], FinalizeKeySet [57, set
 * no, version] and RollKeySet [55, set no], with the application master key: Initialize makes
 * the set with zero keys, Finalize closes it, Roll makes its keys the application's. */
static uint8_t df_key_set(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    static const uint8_t aType[] = { KT_DES, KT_3K3DES, KT_AES };
    df_app_t *pApp = cur_app(p);
    df_keyset_t *pSet;
    uint8_t k;

    if (p->bVariant != DF_EV2)
    {
        return DF_ILLEGAL_COMMAND;
    }
    if (wLen != ((pIn[0] == DF_CMD_ROLL_KEY_SET) ? 2 : 3))
    {
        return DF_LENGTH_ERROR;
    }
    if (pApp == NULL || p->bAuthKey != 0)
    {
        return DF_PERMISSION_DENIED;
    }
    if ((pSet = df_keyset(p, pIn[1])) == NULL || (pIn[0] == DF_CMD_INIT_KEY_SET && pIn[2] >= sizeof(aType)))
    {
        return DF_PARAMETER_ERROR;
    }
    if (pIn[0] == DF_CMD_INIT_KEY_SET)
    {
        memset(pSet, 0, sizeof(*pSet));
        for (k = 0; k < DF_MAX_KEYS; k++)
        {
            key_reset(&pSet->aKeys[k], aType[pIn[2]]);
        }
        pSet->bState = KS_INIT;
        return DF_OK;
    }
    if (pSet->bState != ((pIn[0] == DF_CMD_FINALIZE_KEY_SET) ? KS_INIT : KS_FINAL))
    {
        return DF_NO_SUCH_KEY;
    }
    if (pIn[0] == DF_CMD_FINALIZE_KEY_SET)
    {
        pSet->bVersion = pIn[2];
        pSet->bState = KS_FINAL;
        return DF_OK;
    }
    memcpy(pApp->aKeys, pSet->aKeys, sizeof(pApp->aKeys));
    pApp->bKs2 = (uint8_t)((pApp->bKs2 & 0x3F) | pSet->aKeys[0].bType);
    memset(pSet, 0, sizeof(*pSet));
    p->bAuthKey = DF_NO_KEY;
    return DF_OK;
}

/* [CA, AID, KS1, KS2, (KS3 when KS2 bit 4), (ISO FID when KS2 bit 5), (DF name)]. */
static uint8_t df_create_app(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    uint16_t wPos = 6;
    df_app_t *pApp;
    int i, iFree = -1;
    uint8_t k;

    if (p->bVariant == DF_LIGHT)
    {
        return DF_ILLEGAL_COMMAND;
    }
    if (wLen < 6)
    {
        return DF_LENGTH_ERROR;
    }
    if (cur_app(p) != NULL || !master_ok(p, 0x04))
    {
        return DF_PERMISSION_DENIED;
    }
    wPos = (uint16_t)(wPos + ((pIn[5] & 0x10) ? 1 : 0));
    if ((pIn[5] & 0x20) && wLen < wPos + 2)
    {
        return DF_LENGTH_ERROR;
    }
    if ((pIn[1] | pIn[2] | pIn[3]) == 0 || (pIn[5] & 0x0F) == 0 || (pIn[5] & 0x0F) > DF_MAX_KEYS
        || (pIn[5] & 0xC0) == 0xC0 || wLen - wPos - ((pIn[5] & 0x20) ? 2 : 0) > DF_MAX_DFNAME)
    {
        return DF_PARAMETER_ERROR;
    }
    for (i = 0; i < DF_MAX_APPS; i++)
    {
        if (p->apApps[i] == NULL)
        {
            iFree = (iFree < 0) ? i : iFree;
        }
        else if (memcmp(p->apApps[i]->aAid, &pIn[1], 3) == 0
            || ((pIn[5] & 0x20) && p->apApps[i]->bHasFid && p->apApps[i]->wFid == (uint16_t)(pIn[wPos] | (pIn[wPos + 1] << 8))))
        {
            return DF_DUPLICATE_ERROR;
        }
    }
    if (iFree < 0)
    {
        return DF_COUNT_ERROR;
    }
    if (df_free_mem(p) < 64u + 32u * (pIn[5] & 0x0F))
    {
        return DF_OUT_OF_EEPROM;
    }
    if ((pApp = (df_app_t *)calloc(1, sizeof(df_app_t))) == NULL)
    {
        return DF_OUT_OF_EEPROM;
    }
    memcpy(pApp->aAid, &pIn[1], 3);
    pApp->bKs1 = pIn[4];
    pApp->bKs2 = pIn[5];
    if (pIn[5] & 0x20)
    {
        pApp->bHasFid = 1;
        pApp->wFid = (uint16_t)(pIn[wPos] | (pIn[wPos + 1] << 8));
        wPos = (uint16_t)(wPos + 2);
    }
    pApp->bDfNameLen = (uint8_t)(wLen - wPos);
    memcpy(pApp->aDfName, &pIn[wPos], pApp->bDfNameLen);
    for (k = 0; k < DF_MAX_KEYS; k++)
    {
        key_reset(&pApp->aKeys[k], (uint8_t)(pIn[5] & 0xC0));
    }
    p->apApps[iFree] = pApp;
    return DF_OK;
}

/* [C9, AID, DAM slot no(2), slot version, quota(2), KS1, KS2, (KS3), (ISO FID), (DF name), EncK,
 * DAM MAC]: the application the card's DAM MAC key vouches for, made as CreateApplication makes
 * one, with the default key that EncK carries as all its keys (mfdf.h). */
static uint8_t df_create_deleg_app(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    uint16_t wEncK = (uint16_t)(wLen - DF_ENCK_LEN - DF_TMV_LEN);
    uint8_t aFrame[DF_BUF], aMac[DF_TMV_LEN], aKey[DF_ENCK_LEN], bStatus, k;
    df_app_t *pApp;

    if (p->bVariant != DF_EV2)
    {
        return DF_ILLEGAL_COMMAND;
    }
    if (wLen < 11 + DF_ENCK_LEN + DF_TMV_LEN)
    {
        return DF_LENGTH_ERROR;
    }
    df_dam_mac(p->aDamMacKey, pIn, (uint32_t)(wEncK + DF_ENCK_LEN), aMac);
    if (memcmp(aMac, &pIn[wEncK + DF_ENCK_LEN], DF_TMV_LEN) != 0)
    {
        return DF_INTEGRITY_ERROR;
    }
    aFrame[0] = DF_CMD_CREATE_APP;
    memcpy(&aFrame[1], &pIn[1], 3);
    memcpy(&aFrame[4], &pIn[9], (size_t)(wEncK - 9));
    if ((bStatus = df_create_app(p, aFrame, (uint16_t)(wEncK - 5))) != DF_OK)
    {
        return bStatus;
    }
    pApp = p->apApps[find_app(p, &pIn[1])];
    pApp->bDelegated = 1;
    memcpy(pApp->aDamParams, &pIn[4], sizeof(pApp->aDamParams));
    df_mask_tmri(p->aDamEncKey, &pIn[wEncK], aKey);
    df_mask_tmri(p->aDamEncKey, &pIn[wEncK + 16], &aKey[16]);
    for (k = 0; k < DF_MAX_KEYS; k++)
    {
        memcpy(pApp->aKeys[k].aKey, aKey, key_len(pApp->aKeys[k].bType));
        pApp->aKeys[k].bVersion = aKey[24];
    }
    return DF_OK;
}

/* [69, DAM slot no(2)]: the slot's delegated application: slot version, quota, free blocks (of
 * 32 bytes) and AID. */
static uint8_t df_delegated_info(sim_mfdf_t *p, const uint8_t *pSlot, uint8_t *pOut, uint16_t *pwOut)
{
    uint32_t dwQuota, dwUsed;
    df_app_t *pApp;
    int i;

    for (i = 0; i < DF_MAX_APPS; i++)
    {
        pApp = p->apApps[i];
        if (pApp != NULL && pApp->bDelegated && memcmp(pApp->aDamParams, pSlot, 2) == 0)
        {
            dwQuota = (uint32_t)(pApp->aDamParams[3] | (pApp->aDamParams[4] << 8));
            dwUsed = app_bytes(pApp) / 32;
            pOut[0] = pApp->aDamParams[2];
            memcpy(&pOut[1], &pApp->aDamParams[3], 2);
            pOut[3] = (uint8_t)((dwQuota > dwUsed) ? dwQuota - dwUsed : 0);
            pOut[4] = (uint8_t)(((dwQuota > dwUsed) ? dwQuota - dwUsed : 0) >> 8);
            memcpy(&pOut[5], pApp->aAid, 3);
            *pwOut = 8;
            return DF_OK;
        }
    }
    return DF_APP_NOT_FOUND;
}

static uint8_t df_delete_app(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    int iApp;

    if (p->bVariant == DF_LIGHT)
    {
        return DF_ILLEGAL_COMMAND;
    }
    if (wLen != 4)
    {
        return DF_LENGTH_ERROR;
    }
    if ((iApp = find_app(p, &pIn[1])) < 0)
    {
        return DF_APP_NOT_FOUND;
    }
    /* The PICC master key, or the master key of that application while it is selected. */
    if (!(cur_app(p) == NULL && master_ok(p, 0x04)) && !(p->iApp == iApp && p->bAuthKey == 0))
    {
        return DF_PERMISSION_DENIED;
    }
    if (p->iApp == iApp)
    {
        df_select(p, -1);
    }
    free_app(p->apApps[iApp]);
    p->apApps[iApp] = NULL;
    return DF_OK;
}

static uint8_t df_format(sim_mfdf_t *p)
{
    int i;

    if (p->bVariant == DF_LIGHT)
    {
        return DF_ILLEGAL_COMMAND;
    }
    if (cur_app(p) != NULL || p->bAuthKey != 0 || (p->aCfg[0][0] & 0x01))
    {
        return DF_PERMISSION_DENIED;
    }
    df_end_transaction(p, 0);
    for (i = 0; i < DF_MAX_APPS; i++)
    {
        if (p->apApps[i] != NULL)
        {
            free_app(p->apApps[i]);
            p->apApps[i] = NULL;
        }
    }
    return DF_OK;
}

/* ------------------------------------------------------------------------------------------ */
/* Files                                                                                      */
/* ------------------------------------------------------------------------------------------ */

/* Creates a file of the given type; the caller checked the frame length. */
static uint8_t df_create_file(sim_mfdf_t *p, uint8_t bType, uint8_t bFileNo, int bHasFid, uint16_t wFid,
    uint8_t bComm, const uint8_t *pAccess, df_file_t **ppFile)
{
    df_app_t *pApp = cur_app(p);
    int i;

    if (pApp == NULL || !master_ok(p, 0x04))
    {
        return DF_PERMISSION_DENIED;
    }
    if (bFileNo >= DF_MAX_FILES || (bHasFid && !(pApp->bKs2 & 0x20)))
    {
        return DF_PARAMETER_ERROR;
    }
    for (i = 0; i < DF_MAX_FILES; i++)
    {
        if (pApp->aFiles[i].bUsed && (i == bFileNo || (bHasFid && pApp->aFiles[i].bHasFid && pApp->aFiles[i].wFid == wFid)
            || (bType == FT_TMAC && pApp->aFiles[i].bType == FT_TMAC)))
        {
            return DF_DUPLICATE_ERROR;
        }
    }
    *ppFile = &pApp->aFiles[bFileNo];
    memset(*ppFile, 0, sizeof(df_file_t));
    (*ppFile)->bType = bType;
    (*ppFile)->bComm = bComm;
    (*ppFile)->bHasFid = (uint8_t)(bHasFid ? 1 : 0);
    (*ppFile)->wFid = wFid;
    memcpy((*ppFile)->aAccess, pAccess, 2);
    return DF_OK;
}

/* Allocates the data images once the sizes are set; the file is used only when this succeeds. */
static uint8_t df_file_alloc(sim_mfdf_t *p, df_file_t *pFile)
{
    uint32_t dwBytes = work_bytes(pFile);

    if (dwBytes == 0 || dwBytes > 0x100000 || df_free_mem(p) < file_bytes(pFile))
    {
        return (dwBytes == 0) ? DF_PARAMETER_ERROR : DF_OUT_OF_EEPROM;
    }
    pFile->pData = (uint8_t *)calloc(1, dwBytes);
    pFile->pWork = (uint8_t *)calloc(1, dwBytes);
    if (pFile->pData == NULL || pFile->pWork == NULL)
    {
        free(pFile->pData);
        free(pFile->pWork);
        pFile->pData = pFile->pWork = NULL;
        return DF_OUT_OF_EEPROM;
    }
    pFile->bUsed = 1;
    return DF_OK;
}

/* [cmd, file no, (ISO FID), comm, access(2), size(3) | record size(3), max records(3)]. */
static uint8_t df_create_data_or_record(sim_mfdf_t *p, uint8_t bCmd, const uint8_t *pIn, uint16_t wLen)
{
    int bRecord = (bCmd == DF_CMD_CREATE_LINEAR_FILE || bCmd == DF_CMD_CREATE_CYCLIC_FILE);
    uint16_t wBase = (uint16_t)(bRecord ? 11 : 8);
    int bHasFid = (wLen == wBase + 2);
    const uint8_t *pRest = &pIn[bHasFid ? 4 : 2];
    df_file_t *pFile;
    uint8_t bStatus, bType;

    if (wLen != wBase && !bHasFid)
    {
        return DF_LENGTH_ERROR;
    }
    bType = (bCmd == DF_CMD_CREATE_STD_FILE) ? FT_STD : (bCmd == DF_CMD_CREATE_BACKUP_FILE) ? FT_BACKUP
        : (bCmd == DF_CMD_CREATE_LINEAR_FILE) ? FT_LINEAR : FT_CYCLIC;
    bStatus = df_create_file(p, bType, pIn[1], bHasFid, (uint16_t)(bHasFid ? (pIn[2] | (pIn[3] << 8)) : 0),
        pRest[0], &pRest[1], &pFile);
    if (bStatus != DF_OK)
    {
        return bStatus;
    }
    pFile->dwSize = get24(&pRest[3]);
    pFile->dwMaxRec = bRecord ? get24(&pRest[6]) : 1;
    if (pFile->dwMaxRec == 0 || (bType == FT_CYCLIC && pFile->dwMaxRec < 2))
    {
        return DF_PARAMETER_ERROR;
    }
    return df_file_alloc(p, pFile);
}

/* [CC, file no, comm, access(2), lower(4), upper(4), value(4), limited credit enabled]. */
static uint8_t df_create_value(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    df_file_t *pFile;
    uint8_t bStatus;

    if (wLen != 18)
    {
        return DF_LENGTH_ERROR;
    }
    if (get32(&pIn[5]) > get32(&pIn[9]) || get32(&pIn[13]) < get32(&pIn[5]) || get32(&pIn[13]) > get32(&pIn[9]))
    {
        return DF_BOUNDARY_ERROR;
    }
    bStatus = df_create_file(p, FT_VALUE, pIn[1], 0, 0, pIn[2], &pIn[3], &pFile);
    if (bStatus != DF_OK)
    {
        return bStatus;
    }
    if (df_free_mem(p) < 32)
    {
        return DF_OUT_OF_EEPROM;
    }
    pFile->lLower = get32(&pIn[5]);
    pFile->lUpper = get32(&pIn[9]);
    pFile->lValue = pFile->lWorkValue = get32(&pIn[13]);
    pFile->bLimitedEnabled = (uint8_t)(pIn[17] & 0x01);
    pFile->bUsed = 1;
    return DF_OK;
}

/* [CE, file no, comm, access(2), key type, key(16), key version]. */
static uint8_t df_create_tmac(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    df_file_t *pFile;
    uint8_t bStatus;

    if (p->bVariant == DF_EV1)
    {
        return DF_ILLEGAL_COMMAND;
    }
    if (wLen != 23)
    {
        return DF_LENGTH_ERROR;
    }
    bStatus = df_create_file(p, FT_TMAC, pIn[1], 0, 0, pIn[2], &pIn[3], &pFile);
    if (bStatus != DF_OK)
    {
        return bStatus;
    }
    memcpy(pFile->aTmKey, &pIn[6], 16);
    pFile->bTmKeyVer = pIn[22];
    pFile->bUsed = 1;
    return DF_OK;
}

static uint8_t df_delete_file(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    df_file_t *pFile;

    if (wLen != 2)
    {
        return DF_LENGTH_ERROR;
    }
    if (cur_app(p) == NULL || !master_ok(p, 0x04))
    {
        return DF_PERMISSION_DENIED;
    }
    if ((pFile = df_file(p, pIn[1])) == NULL)
    {
        return DF_FILE_NOT_FOUND;
    }
    free(pFile->pData);
    free(pFile->pWork);
    memset(pFile, 0, sizeof(*pFile));
    return DF_OK;
}

static uint16_t df_file_settings(const df_file_t *pFile, uint8_t *pOut)
{
    uint16_t wLen = 4;

    pOut[0] = pFile->bType;
    pOut[1] = pFile->bComm;
    memcpy(&pOut[2], pFile->aAccess, 2);
    switch (pFile->bType)
    {
    case FT_STD:
    case FT_BACKUP:
        put24(&pOut[wLen], pFile->dwSize);
        wLen += 3;
        break;
    case FT_VALUE:
        put32(&pOut[4], pFile->lLower);
        put32(&pOut[8], pFile->lUpper);
        put32(&pOut[12], pFile->lLimited);
        pOut[16] = pFile->bLimitedEnabled;
        wLen = 17;
        break;
    case FT_LINEAR:
    case FT_CYCLIC:
        put24(&pOut[4], pFile->dwSize);
        put24(&pOut[7], pFile->dwMaxRec);
        put24(&pOut[10], pFile->dwRecs);
        wLen = 13;
        break;
    default:
        pOut[4] = 0x02;                 /* AES */
        pOut[5] = pFile->bTmKeyVer;
        wLen = 6;
        break;
    }
    return wLen;
}

/* ------------------------------------------------------------------------------------------ */
/* Data, value and record access                                                              */
/* ------------------------------------------------------------------------------------------ */

static uint8_t data_file(sim_mfdf_t *p, uint8_t bFileNo, int iKind, df_file_t **ppFile)
{
    if ((*ppFile = df_file(p, bFileNo)) == NULL)
    {
        return DF_FILE_NOT_FOUND;
    }
    return df_access(p, *ppFile, iKind) ? DF_OK : DF_PERMISSION_DENIED;
}

static uint8_t df_read_data(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    df_file_t *pFile;
    uint32_t dwOff, dwLen;
    uint8_t bStatus;

    if (wLen != 8)
    {
        return DF_LENGTH_ERROR;
    }
    if ((bStatus = data_file(p, pIn[1], ACC_READ, &pFile)) != DF_OK)
    {
        return bStatus;
    }
    if (pFile->bType != FT_STD && pFile->bType != FT_BACKUP)
    {
        return DF_PARAMETER_ERROR;
    }
    dwOff = get24(&pIn[2]);
    dwLen = get24(&pIn[5]);
    if (dwOff >= pFile->dwSize || dwOff + dwLen > pFile->dwSize || (dwLen == 0 && pFile->dwSize - dwOff > DF_BUF))
    {
        return DF_BOUNDARY_ERROR;
    }
    dwLen = dwLen ? dwLen : pFile->dwSize - dwOff;
    if (dwLen > DF_BUF)
    {
        return DF_BOUNDARY_ERROR;
    }
    memcpy(pOut, &pFile->pData[dwOff], dwLen);
    *pwOut = (uint16_t)dwLen;
    return DF_OK;
}

static uint8_t df_write_data(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    df_file_t *pFile;
    uint32_t dwOff, dwLen;
    uint8_t bStatus;

    if (wLen < 8 || wLen != 8 + get24(&pIn[5]))
    {
        return DF_LENGTH_ERROR;
    }
    if ((bStatus = data_file(p, pIn[1], ACC_WRITE, &pFile)) != DF_OK)
    {
        return bStatus;
    }
    if (pFile->bType != FT_STD && pFile->bType != FT_BACKUP)
    {
        return DF_PARAMETER_ERROR;
    }
    dwOff = get24(&pIn[2]);
    dwLen = get24(&pIn[5]);
    if (dwLen == 0 || dwOff + dwLen > pFile->dwSize)
    {
        return DF_BOUNDARY_ERROR;
    }
    if (pFile->bType == FT_STD)
    {
        memcpy(&pFile->pData[dwOff], &pIn[8], dwLen);
    }
    else
    {
        memcpy(&pFile->pWork[dwOff], &pIn[8], dwLen);
        pFile->bDirty = 1;
    }
    return DF_OK;
}

/* GetValue, Credit, Debit and LimitedCredit: [cmd, file no, (value(4))]. */
static uint8_t df_value(sim_mfdf_t *p, uint8_t bCmd, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    int iKind = (bCmd == DF_CMD_CREDIT) ? ACC_RW : (bCmd == DF_CMD_LIMITED_CREDIT) ? ACC_WRITE : ACC_READ_OR_WRITE;
    df_file_t *pFile;
    int64_t llNew;
    int32_t lAmount;
    uint8_t bStatus;

    if (wLen != ((bCmd == DF_CMD_GET_VALUE) ? 2 : 6))
    {
        return DF_LENGTH_ERROR;
    }
    if ((bStatus = data_file(p, pIn[1], iKind, &pFile)) != DF_OK)
    {
        return bStatus;
    }
    if (pFile->bType != FT_VALUE)
    {
        return DF_PARAMETER_ERROR;
    }
    if (bCmd == DF_CMD_GET_VALUE)
    {
        put32(pOut, pFile->lValue);
        *pwOut = 4;
        return DF_OK;
    }
    if ((lAmount = get32(&pIn[2])) < 0)
    {
        return DF_PARAMETER_ERROR;
    }
    if (bCmd == DF_CMD_LIMITED_CREDIT && (!pFile->bLimitedEnabled || pFile->bLimitedUsed || lAmount > pFile->lLimited))
    {
        return pFile->bLimitedEnabled ? DF_BOUNDARY_ERROR : DF_PERMISSION_DENIED;
    }
    llNew = (int64_t)pFile->lWorkValue + ((bCmd == DF_CMD_DEBIT) ? -(int64_t)lAmount : (int64_t)lAmount);
    if (llNew < pFile->lLower || llNew > pFile->lUpper)
    {
        return DF_BOUNDARY_ERROR;
    }
    pFile->lWorkValue = (int32_t)llNew;
    pFile->lWorkDebits += (bCmd == DF_CMD_DEBIT) ? lAmount : 0;
    pFile->bLimitedUsed = (uint8_t)(pFile->bLimitedUsed || bCmd == DF_CMD_LIMITED_CREDIT);
    pFile->bDirty = 1;
    return DF_OK;
}

static int is_record(const df_file_t *pFile)
{
    return pFile->bType == FT_LINEAR || pFile->bType == FT_CYCLIC;
}

/* Opens the record a transaction writes: the first write of a transaction appends it (a full
 * cyclic file drops its oldest record, a full linear file refuses). */
static uint8_t record_open(df_file_t *pFile)
{
    if (!pFile->bNewRec)
    {
        if (pFile->dwWorkRecs == pFile->dwMaxRec)
        {
            if (pFile->bType == FT_LINEAR)
            {
                return DF_BOUNDARY_ERROR;
            }
            memmove(pFile->pWork, &pFile->pWork[pFile->dwSize], (pFile->dwMaxRec - 1) * pFile->dwSize);
            pFile->dwWorkRecs--;
        }
        memset(&pFile->pWork[pFile->dwWorkRecs * pFile->dwSize], 0, pFile->dwSize);
        pFile->dwWorkRecs++;
        pFile->bNewRec = 1;
    }
    pFile->bDirty = 1;
    return DF_OK;
}

/* WriteRecord [3B, file no, offset(3), length(3), data] and UpdateRecord [DB, file no, record
 * no(3, 0 = newest), offset(3), length(3), data]. */
static uint8_t df_write_record(sim_mfdf_t *p, uint8_t bCmd, const uint8_t *pIn, uint16_t wLen)
{
    uint16_t wHead = (uint16_t)((bCmd == DF_CMD_UPDATE_RECORD) ? 11 : 8);
    df_file_t *pFile;
    uint32_t dwOff, dwLen, dwRec;
    uint8_t bStatus;

    if (wLen < wHead || wLen != wHead + get24(&pIn[wHead - 3]))
    {
        return DF_LENGTH_ERROR;
    }
    if ((bStatus = data_file(p, pIn[1], ACC_WRITE, &pFile)) != DF_OK)
    {
        return bStatus;
    }
    if (!is_record(pFile))
    {
        return DF_PARAMETER_ERROR;
    }
    dwOff = get24(&pIn[wHead - 6]);
    dwLen = get24(&pIn[wHead - 3]);
    if (dwLen == 0 || dwOff + dwLen > pFile->dwSize)
    {
        return DF_BOUNDARY_ERROR;
    }
    if (bCmd == DF_CMD_UPDATE_RECORD)
    {
        if (get24(&pIn[2]) >= pFile->dwWorkRecs)
        {
            return DF_BOUNDARY_ERROR;
        }
        dwRec = pFile->dwWorkRecs - 1 - get24(&pIn[2]);
        pFile->bDirty = 1;
    }
    else
    {
        if ((bStatus = record_open(pFile)) != DF_OK)
        {
            return bStatus;
        }
        dwRec = pFile->dwWorkRecs - 1;
    }
    memcpy(&pFile->pWork[dwRec * pFile->dwSize + dwOff], &pIn[wHead], dwLen);
    return DF_OK;
}

/* Committed records, dwCount of them (0: all) ending dwFromNewest records before the newest,
 * oldest first. */
static uint8_t read_records(const df_file_t *pFile, uint32_t dwFromNewest, uint32_t dwCount, uint8_t *pOut, uint16_t *pwOut)
{
    if (dwFromNewest >= pFile->dwRecs)
    {
        return DF_BOUNDARY_ERROR;
    }
    dwCount = dwCount ? dwCount : pFile->dwRecs - dwFromNewest;
    if (dwCount > pFile->dwRecs - dwFromNewest || dwCount * pFile->dwSize > DF_BUF)
    {
        return DF_BOUNDARY_ERROR;
    }
    memcpy(pOut, &pFile->pData[(pFile->dwRecs - dwFromNewest - dwCount) * pFile->dwSize], dwCount * pFile->dwSize);
    *pwOut = (uint16_t)(dwCount * pFile->dwSize);
    return DF_OK;
}

static uint8_t df_read_records(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    df_file_t *pFile;
    uint8_t bStatus;

    if (wLen != 8)
    {
        return DF_LENGTH_ERROR;
    }
    if ((bStatus = data_file(p, pIn[1], ACC_READ, &pFile)) != DF_OK)
    {
        return bStatus;
    }
    return is_record(pFile) ? read_records(pFile, get24(&pIn[2]), get24(&pIn[5]), pOut, pwOut) : DF_PARAMETER_ERROR;
}

static uint8_t df_clear_records(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    df_file_t *pFile;
    uint8_t bStatus;

    if (wLen != 2)
    {
        return DF_LENGTH_ERROR;
    }
    if ((bStatus = data_file(p, pIn[1], ACC_RW, &pFile)) != DF_OK)
    {
        return bStatus;
    }
    if (!is_record(pFile))
    {
        return DF_PARAMETER_ERROR;
    }
    pFile->dwWorkRecs = 0;
    pFile->bNewRec = 0;
    pFile->bDirty = 1;
    return DF_OK;
}

/* [C7, (option)]: option bit 0 asks for the transaction MAC counter and value. */
static uint8_t df_commit(sim_card_t *pCard, sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    df_file_t *pTmac = df_tmac_file(p);
    uint32_t dwTmc;

    if (pTmac != NULL)
    {
        dwTmc = get24(pTmac->aTmc) + 1;
        put24(pTmac->aTmc, dwTmc);
        if (wLen > 1 && (pIn[1] & 0x01))
        {
            memcpy(pOut, pTmac->aTmc, 4);
            df_fold_tmv(pTmac->aTmKey, pTmac->aTmc, pCard->pProfile->aUid, DF_UID_LEN, p->aTmi, p->dwTmiLen, &pOut[4]);
            *pwOut = 4 + DF_TMV_LEN;
        }
    }
    df_end_transaction(p, 1);
    return DF_OK;
}

/* [C8, TMRI(16)]: the card keeps the reader ID and answers the one before it, masked. */
static uint8_t df_commit_reader_id(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    df_file_t *pTmac = df_tmac_file(p);

    if (wLen != 1 + DF_TMRI_LEN)
    {
        return DF_LENGTH_ERROR;
    }
    if (pTmac == NULL)
    {
        return DF_PERMISSION_DENIED;
    }
    df_mask_tmri(pTmac->aTmKey, pTmac->aTmri, pOut);
    memcpy(pTmac->aTmri, &pIn[1], DF_TMRI_LEN);
    *pwOut = DF_TMRI_LEN;
    return DF_OK;
}

/* ------------------------------------------------------------------------------------------ */
/* Native command set                                                                         */
/* ------------------------------------------------------------------------------------------ */

static void version_info(sim_card_t *pCard, sim_mfdf_t *p, uint8_t *pOut)
{
    static const uint8_t aHw[3][7] =
    {
        { 0x04, 0x01, 0x01, 0x01, 0x00, 0x18, 0x05 },
        { 0x04, 0x01, 0x01, 0x12, 0x00, 0x1A, 0x05 },
        { 0x04, 0x08, 0x01, 0x30, 0x00, 0x13, 0x05 }
    };

    memcpy(pOut, aHw[p->bVariant], 7);
    memcpy(&pOut[7], aHw[p->bVariant], 7);
    memcpy(&pOut[14], pCard->pProfile->aUid, DF_UID_LEN);
    memset(&pOut[21], 0, 5);                    /* batch number */
    pOut[26] = 0x21;                            /* calendar week and year of production */
    pOut[27] = 0x24;
}

static uint8_t df_list(sim_mfdf_t *p, uint8_t bCmd, uint8_t *pOut, uint16_t *pwOut)
{
    df_app_t *pApp = cur_app(p);
    uint16_t wLen = 0;
    int i;

    if (!master_ok(p, 0x02))
    {
        return DF_PERMISSION_DENIED;
    }
    if (bCmd == DF_CMD_GET_APP_IDS || bCmd == DF_CMD_GET_DF_NAMES)
    {
        if (pApp != NULL)
        {
            return DF_PERMISSION_DENIED;
        }
        for (i = 0; i < DF_MAX_APPS; i++)
        {
            if (p->apApps[i] == NULL || (bCmd == DF_CMD_GET_DF_NAMES && !p->apApps[i]->bHasFid))
            {
                continue;
            }
            memcpy(&pOut[wLen], p->apApps[i]->aAid, 3);
            if (bCmd == DF_CMD_GET_DF_NAMES)
            {
                pOut[wLen + 3] = (uint8_t)p->apApps[i]->wFid;
                pOut[wLen + 4] = (uint8_t)(p->apApps[i]->wFid >> 8);
                memcpy(&pOut[wLen + 5], p->apApps[i]->aDfName, p->apApps[i]->bDfNameLen);
                p->abChunk[p->bChunks++] = (uint8_t)(5 + p->apApps[i]->bDfNameLen);
                wLen = (uint16_t)(wLen + 5 + p->apApps[i]->bDfNameLen);
            }
            else
            {
                wLen = (uint16_t)(wLen + 3);
            }
        }
        *pwOut = wLen;
        return DF_OK;
    }
    if (pApp == NULL)
    {
        return DF_PERMISSION_DENIED;
    }
    for (i = 0; i < DF_MAX_FILES; i++)
    {
        if (!pApp->aFiles[i].bUsed || (bCmd == DF_CMD_GET_ISO_FILE_IDS && !pApp->aFiles[i].bHasFid))
        {
            continue;
        }
        if (bCmd == DF_CMD_GET_FILE_IDS)
        {
            pOut[wLen++] = (uint8_t)i;
        }
        else
        {
            pOut[wLen++] = (uint8_t)pApp->aFiles[i].wFid;
            pOut[wLen++] = (uint8_t)(pApp->aFiles[i].wFid >> 8);
        }
    }
    *pwOut = wLen;
    return DF_OK;
}

/* [5C, option, data]: the PICC master key (DESFire Light: the application master key). A new
 * DAPPID (option 6, [00, length, the DAPPID right-aligned in 16 bytes, DAM MAC]) is taken only
 * with the DAM MAC of the old and the new DAPPID. */
static uint8_t df_set_configuration(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen)
{
    uint8_t aIn[32], aMac[DF_TMV_LEN], bLen;

    if (wLen < 3 || wLen - 2 > (int)sizeof(p->aCfg[0]) || pIn[1] >= DF_MAX_CFG)
    {
        return (wLen < 3) ? DF_LENGTH_ERROR : DF_PARAMETER_ERROR;
    }
    if (p->bAuthKey != 0 || ((cur_app(p) != NULL) != (p->bVariant == DF_LIGHT)))
    {
        return DF_PERMISSION_DENIED;
    }
    if (pIn[1] == 0x06 && wLen == 28)
    {
        if ((bLen = pIn[3]) > sizeof(p->aDappId))
        {
            return DF_PARAMETER_ERROR;
        }
        memcpy(aIn, p->aDappId, p->bDappIdLen);
        memcpy(&aIn[p->bDappIdLen], &pIn[20 - bLen], bLen);
        df_dam_mac(p->aDamMacKey, aIn, (uint32_t)(p->bDappIdLen + bLen), aMac);
        if (memcmp(aMac, &pIn[20], DF_TMV_LEN) != 0)
        {
            return DF_INTEGRITY_ERROR;
        }
        memcpy(p->aDappId, &pIn[20 - bLen], bLen);
        p->bDappIdLen = bLen;
    }
    memcpy(p->aCfg[pIn[1]], &pIn[2], (size_t)(wLen - 2));
    p->abCfgLen[pIn[1]] = (uint8_t)(wLen - 2);
    return DF_OK;
}

static uint8_t df_key_settings(sim_mfdf_t *p, uint8_t bCmd, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    df_app_t *pApp = cur_app(p);
    uint8_t *pKs1 = pApp ? &pApp->bKs1 : &p->bPiccKs1;

    if (bCmd == DF_CMD_GET_KEY_SETTINGS)
    {
        if (!master_ok(p, 0x02))
        {
            return DF_PERMISSION_DENIED;
        }
        pOut[0] = *pKs1;
        pOut[1] = pApp ? pApp->bKs2 : (uint8_t)(p->sPiccKey.bType | 0x01);
        *pwOut = 2;
        return DF_OK;
    }
    if (wLen != 2)
    {
        return DF_LENGTH_ERROR;
    }
    if (p->bAuthKey != 0 || !(*pKs1 & 0x08))
    {
        return DF_PERMISSION_DENIED;
    }
    *pKs1 = pIn[1];
    return DF_OK;
}

/* A native command and its answer (status apart). */
static uint8_t df_native(sim_card_t *pCard, sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    df_file_t *pFile;
    df_key_t *pKey;
    uint8_t bStatus;
    int iApp;

    *pwOut = 0;
    switch (pIn[0])
    {
    case DF_CMD_AUTH_NATIVE:
    case DF_CMD_AUTH_ISO:
    case DF_CMD_AUTH_AES:
        return df_authenticate(p, pIn[0], pIn, wLen);
    case DF_CMD_AUTH_EV2_FIRST:
    case DF_CMD_AUTH_EV2_NONFIRST:
        return (p->bVariant == DF_EV1) ? DF_ILLEGAL_COMMAND : df_authenticate(p, pIn[0], pIn, wLen);
    case DF_CMD_CHANGE_KEY_SETTINGS:
    case DF_CMD_GET_KEY_SETTINGS:
        return df_key_settings(p, pIn[0], pIn, wLen, pOut, pwOut);
    case DF_CMD_CHANGE_KEY:
        return df_change_key(p, pIn, wLen);
    case DF_CMD_CHANGE_KEY_EV2:
        return df_change_key_ev2(p, pIn, wLen);
    case DF_CMD_INIT_KEY_SET:
    case DF_CMD_FINALIZE_KEY_SET:
    case DF_CMD_ROLL_KEY_SET:
        return df_key_set(p, pIn, wLen);
    case DF_CMD_GET_KEY_VERSION:
        if (wLen < 2 || (pKey = df_key(p, (uint8_t)(pIn[1] & 0x3F))) == NULL)
        {
            return (wLen < 2) ? DF_LENGTH_ERROR : DF_NO_SUCH_KEY;
        }
        pOut[0] = pKey->bVersion;
        *pwOut = 1;
        return DF_OK;
    case DF_CMD_CREATE_APP:
        return df_create_app(p, pIn, wLen);
    case DF_CMD_CREATE_DELEG_APP:
        return df_create_deleg_app(p, pIn, wLen);
    case DF_CMD_DELETE_APP:
        return df_delete_app(p, pIn, wLen);
    case DF_CMD_GET_APP_IDS:
    case DF_CMD_GET_DF_NAMES:
    case DF_CMD_GET_FILE_IDS:
    case DF_CMD_GET_ISO_FILE_IDS:
        return df_list(p, pIn[0], pOut, pwOut);
    case DF_CMD_SELECT_APP:
        if (wLen < 4)
        {
            return DF_LENGTH_ERROR;
        }
        iApp = ((pIn[1] | pIn[2] | pIn[3]) == 0) ? -1 : find_app(p, &pIn[1]);
        if (iApp < 0 && (pIn[1] | pIn[2] | pIn[3]) != 0)
        {
            return DF_APP_NOT_FOUND;
        }
        df_select(p, iApp);
        return DF_OK;
    case DF_CMD_FORMAT:
        return df_format(p);
    case DF_CMD_GET_VERSION:
        version_info(pCard, p, pOut);
        p->abChunk[0] = 7;
        p->abChunk[1] = 7;
        p->abChunk[2] = 14;
        p->bChunks = 3;
        *pwOut = 28;
        return DF_OK;
    case DF_CMD_FREE_MEM:
        put24(pOut, df_free_mem(p));
        *pwOut = 3;
        return DF_OK;
    case DF_CMD_SET_CONFIGURATION:
        return df_set_configuration(p, pIn, wLen);
    case DF_CMD_GET_CARD_UID:
        if (p->bAuthKey == DF_NO_KEY)
        {
            return DF_PERMISSION_DENIED;
        }
        memcpy(pOut, pCard->pProfile->aUid, DF_UID_LEN);
        *pwOut = DF_UID_LEN;
        return DF_OK;
    case DF_CMD_GET_FILE_SETTINGS:
        if (wLen != 2 || (pFile = df_file(p, pIn[1])) == NULL)
        {
            return (wLen != 2) ? DF_LENGTH_ERROR : DF_FILE_NOT_FOUND;
        }
        *pwOut = df_file_settings(pFile, pOut);
        return DF_OK;
    case DF_CMD_CHANGE_FILE_SETTINGS:
        /* [5F, file no, comm, access(2), (additional information)] */
        if (wLen < 5 || (pFile = df_file(p, pIn[1])) == NULL)
        {
            return (wLen < 5) ? DF_LENGTH_ERROR : DF_FILE_NOT_FOUND;
        }
        if ((pFile->aAccess[0] & 0x0F) == AR_NEVER || !df_access(p, pFile, ACC_CHANGE))
        {
            return DF_PERMISSION_DENIED;
        }
        pFile->bComm = pIn[2];
        memcpy(pFile->aAccess, &pIn[3], 2);
        return DF_OK;
    case DF_CMD_CREATE_STD_FILE:
    case DF_CMD_CREATE_BACKUP_FILE:
    case DF_CMD_CREATE_LINEAR_FILE:
    case DF_CMD_CREATE_CYCLIC_FILE:
        return df_create_data_or_record(p, pIn[0], pIn, wLen);
    case DF_CMD_CREATE_VALUE_FILE:
        return df_create_value(p, pIn, wLen);
    case DF_CMD_CREATE_TMAC_FILE:
        return df_create_tmac(p, pIn, wLen);
    case DF_CMD_DELETE_FILE:
        return df_delete_file(p, pIn, wLen);
    case DF_CMD_READ_DATA:
        bStatus = df_read_data(p, pIn, wLen, pOut, pwOut);
        break;
    case DF_CMD_WRITE_DATA:
        bStatus = df_write_data(p, pIn, wLen);
        break;
    case DF_CMD_GET_VALUE:
    case DF_CMD_CREDIT:
    case DF_CMD_DEBIT:
    case DF_CMD_LIMITED_CREDIT:
        bStatus = df_value(p, pIn[0], pIn, wLen, pOut, pwOut);
        break;
    case DF_CMD_WRITE_RECORD:
        bStatus = df_write_record(p, pIn[0], pIn, wLen);
        break;
    case DF_CMD_UPDATE_RECORD:
        bStatus = (p->bVariant == DF_EV1) ? DF_ILLEGAL_COMMAND : df_write_record(p, pIn[0], pIn, wLen);
        break;
    case DF_CMD_READ_RECORDS:
        bStatus = df_read_records(p, pIn, wLen, pOut, pwOut);
        break;
    case DF_CMD_CLEAR_RECORD_FILE:
        bStatus = df_clear_records(p, pIn, wLen);
        break;
    case DF_CMD_COMMIT:
        return df_commit(pCard, p, pIn, wLen, pOut, pwOut);
    case DF_CMD_ABORT:
        df_end_transaction(p, 0);
        return DF_OK;
    case DF_CMD_COMMIT_READER_ID:
        bStatus = (p->bVariant == DF_EV1) ? DF_ILLEGAL_COMMAND : df_commit_reader_id(p, pIn, wLen, pOut, pwOut);
        break;
    case DF_CMD_GET_DELEGATED_INFO:
        if (p->bVariant != DF_EV2)
        {
            return DF_ILLEGAL_COMMAND;
        }
        return (wLen == 3) ? df_delegated_info(p, &pIn[1], pOut, pwOut) : DF_LENGTH_ERROR;
    case DF_CMD_READ_SIG:
        if (p->bVariant == DF_EV1)
        {
            return DF_ILLEGAL_COMMAND;
        }
        memcpy(pOut, p->aSig, DF_SIG_LEN);
        *pwOut = DF_SIG_LEN;
        return DF_OK;
    default:
        return DF_ILLEGAL_COMMAND;
    }
    if (bStatus == DF_OK)
    {
        tmi_collect(p, pIn, wLen);
        tmi_collect(p, pOut, *pwOut);
    }
    return bStatus;
}

/* ------------------------------------------------------------------------------------------ */
/* ISO 7816-4 file commands                                                                   */
/* ------------------------------------------------------------------------------------------ */

static df_file_t *iso_file(sim_mfdf_t *p, uint8_t bSfi)
{
    if (bSfi != 0)
    {
        return df_file(p, bSfi);
    }
    return (p->iEf >= 0) ? df_file(p, (uint8_t)p->iEf) : NULL;
}

static uint16_t iso_select(sim_mfdf_t *p, uint8_t bP1, uint8_t bP2, const uint8_t *pData, uint8_t bLc, uint8_t *pOut, uint16_t *pwOut)
{
    df_app_t *pApp;
    uint16_t wFid = (bLc == 2) ? (uint16_t)((pData[0] << 8) | pData[1]) : 0;
    int i;

    for (i = 0; bP1 == 0x04 && i < DF_MAX_APPS; i++)
    {
        pApp = p->apApps[i];
        if (pApp != NULL && pApp->bDfNameLen == bLc && memcmp(pApp->aDfName, pData, bLc) == 0)
        {
            df_select(p, i);
            *pwOut = (bP2 != 0x0C) ? df_fci(pData, bLc, pOut) : 0;
            return SW_OK;
        }
    }
    if (bP1 == 0x04)
    {
        return SW_NOT_FOUND;
    }
    if ((bP1 != 0x00 && bP1 != 0x02) || bLc != 2)
    {
        return SW_WRONG_P1P2;
    }
    if (bP1 == 0x00 && wFid == 0x3F00)
    {
        df_select(p, -1);
        return SW_OK;
    }
    for (i = 0; bP1 == 0x00 && i < DF_MAX_APPS; i++)
    {
        if (p->apApps[i] != NULL && p->apApps[i]->bHasFid && p->apApps[i]->wFid == wFid)
        {
            df_select(p, i);
            return SW_OK;
        }
    }
    pApp = cur_app(p);
    for (i = 0; pApp != NULL && i < DF_MAX_FILES; i++)
    {
        if (pApp->aFiles[i].bUsed && pApp->aFiles[i].bHasFid && pApp->aFiles[i].wFid == wFid)
        {
            p->iEf = i;
            return SW_OK;
        }
    }
    return SW_NOT_FOUND;
}

/* A random of the card: its signature bytes mixed with the count of randoms it gave. */
static void df_random(sim_mfdf_t *p, uint8_t *pOut, uint8_t bLen)
{
    uint8_t i;

    p->dwChallenges++;
    for (i = 0; i < bLen; i++)
    {
        pOut[i] = (uint8_t)(p->aSig[i] ^ (p->dwChallenges * 0x9D + i * 0x3B));
    }
}

/* EXTERNAL AUTHENTICATE [82, algo, key no, RPCD1 || RPICC1 || key] after GET CHALLENGE, then
 * INTERNAL AUTHENTICATE [88, algo, key no, RPCD2 || key] with the same key, answered RPICC2 ||
 * RPCD2: the card is then authenticated with that key as after the native Authenticate. The
 * algorithm (2 2K3DES, 4 3K3DES, 9 AES, 0 the key's own) must be the key's. */
static uint16_t iso_authenticate(sim_mfdf_t *p, uint8_t bIns, uint8_t bAlgo, uint8_t bKeyNo, const uint8_t *pData, uint8_t bLc,
    uint8_t *pOut, uint16_t *pwOut)
{
    uint8_t bRnd = (uint8_t)((bIns == 0x82) ? 2 * p->bChalLen : p->bChalLen);
    df_key_t *pKey = df_key(p, bKeyNo);

    df_end_transaction(p, 0);
    p->bAuthKey = DF_NO_KEY;
    if (p->bChalLen == 0 || (bIns == 0x88 && p->bIsoKey != bKeyNo))
    {
        return SW_CONDITIONS;
    }
    if (pKey == NULL)
    {
        return SW_KEY_NOT_FOUND;
    }
    if (bLc < bRnd)
    {
        return SW_WRONG_LENGTH;
    }
    if ((bAlgo != 0 && bAlgo != ((pKey->bType == KT_DES) ? 0x02 : (pKey->bType == KT_3K3DES) ? 0x04 : 0x09))
        || !key_equal(pKey, &pData[bRnd], (uint8_t)(bLc - bRnd))
        || (bIns == 0x82 && memcmp(&pData[p->bChalLen], p->aChal, p->bChalLen) != 0))
    {
        p->bChalLen = 0;
        return SW_AUTH_FAILED;
    }
    if (bIns == 0x82)
    {
        p->bIsoKey = bKeyNo;
        return SW_OK;
    }
    df_random(p, pOut, bRnd);
    memcpy(&pOut[bRnd], pData, bRnd);
    *pwOut = (uint16_t)(2 * bRnd);
    p->bAuthKey = bKeyNo;
    p->bChalLen = 0;
    return SW_OK;
}

static uint16_t df_iso(sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pOut, uint16_t *pwOut)
{
    uint8_t bIns = pIn[1], bP1 = pIn[2], bP2 = pIn[3], bLc = 0;
    const uint8_t *pData = NULL;
    uint32_t dwLe = 0, dwOff;
    df_file_t *pFile;
    int bHasLe = 0;

    *pwOut = 0;
    if (wLen == 5)
    {
        dwLe = pIn[4] ? pIn[4] : 256;
        bHasLe = 1;
    }
    else if (wLen > 5)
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
        return iso_select(p, bP1, bP2, pData, bLc, pOut, pwOut);
    case 0x84:
        /* GET CHALLENGE: RPICC1, 8 or 16 bytes. */
        if (!bHasLe || (dwLe != 8 && dwLe != 16))
        {
            return SW_WRONG_LENGTH;
        }
        df_random(p, p->aChal, (uint8_t)dwLe);
        p->bChalLen = (uint8_t)dwLe;
        p->bIsoKey = DF_NO_KEY;
        memcpy(pOut, p->aChal, dwLe);
        *pwOut = (uint16_t)dwLe;
        return SW_OK;
    case 0x82:
    case 0x88:
        return iso_authenticate(p, bIns, bP1, bP2, pData, bLc, pOut, pwOut);
    case 0xB0:
    case 0xD6:
        pFile = iso_file(p, (bP1 & 0x80) ? (uint8_t)(bP1 & 0x1F) : 0);
        dwOff = (bP1 & 0x80) ? bP2 : (uint32_t)(((bP1 & 0x7F) << 8) | bP2);
        if (pFile == NULL)
        {
            return SW_NOT_FOUND;
        }
        if (pFile->bType != FT_STD && pFile->bType != FT_BACKUP)
        {
            return SW_INCOMPATIBLE;
        }
        if (!df_access(p, pFile, (bIns == 0xB0) ? ACC_READ : ACC_WRITE))
        {
            return SW_SECURITY;
        }
        if (bIns == 0xD6)
        {
            if (bLc == 0 || dwOff + bLc > pFile->dwSize)
            {
                return SW_WRONG_OFFSET;
            }
            memcpy(((pFile->bType == FT_STD) ? pFile->pData : pFile->pWork) + dwOff, pData, bLc);
            pFile->bDirty = (uint8_t)(pFile->bType == FT_BACKUP);
            return SW_OK;
        }
        if (!bHasLe || pIn[4] == 0)
        {
            dwLe = (dwOff < pFile->dwSize && pFile->dwSize - dwOff < 256) ? pFile->dwSize - dwOff : 256;
        }
        if (dwOff >= pFile->dwSize || dwOff + dwLe > pFile->dwSize)
        {
            return SW_WRONG_OFFSET;
        }
        memcpy(pOut, &pFile->pData[dwOff], dwLe);
        *pwOut = (uint16_t)dwLe;
        return SW_OK;
    case 0xB2:
    case 0xE2:
    case 0xDC:
        pFile = iso_file(p, (uint8_t)(bP2 >> 3));
        if (pFile == NULL)
        {
            return SW_NOT_FOUND;
        }
        if (!is_record(pFile))
        {
            return SW_INCOMPATIBLE;
        }
        if (!df_access(p, pFile, (bIns == 0xB2) ? ACC_READ : ACC_WRITE))
        {
            return SW_SECURITY;
        }
        if (bIns == 0xB2)
        {
            /* Record 1 is the newest; P2 mode 4 reads record P1, mode 5 reads P1 to the oldest. */
            if (bP1 == 0 || bP1 > pFile->dwRecs)
            {
                return SW_RECORD_NOT_FOUND;
            }
            return (read_records(pFile, (uint32_t)(bP1 - 1), ((bP2 & 0x07) == 0x05) ? pFile->dwRecs - (bP1 - 1u) : 1, pOut, pwOut)
                == DF_OK) ? SW_OK : SW_WRONG_LENGTH;
        }
        if (bLc == 0 || bLc > pFile->dwSize)
        {
            return SW_WRONG_LENGTH;
        }
        if (bIns == 0xE2)
        {
            pFile->bNewRec = 0;
            if (record_open(pFile) != DF_OK)
            {
                return SW_RECORD_NOT_FOUND;
            }
            memcpy(&pFile->pWork[(pFile->dwWorkRecs - 1) * pFile->dwSize], pData, bLc);
            pFile->bNewRec = 0;
            return SW_OK;
        }
        if (bP1 == 0 || bP1 > pFile->dwWorkRecs)
        {
            return SW_RECORD_NOT_FOUND;
        }
        memcpy(&pFile->pWork[(pFile->dwWorkRecs - bP1) * pFile->dwSize], pData, bLc);
        pFile->bDirty = 1;
        return SW_OK;
    default:
        return SW_INS_UNKNOWN;
    }
}

/* ------------------------------------------------------------------------------------------ */
/* The card in ISO14443-4                                                                     */
/* ------------------------------------------------------------------------------------------ */

/* The next frame of the response the card holds; the status says whether more follow. */
static uint16_t next_frame(sim_mfdf_t *p, uint8_t *pData)
{
    uint16_t wLen = (uint16_t)(p->wRespLen - p->wRespPos);

    if (p->bChunks > 0)
    {
        wLen = (p->bChunk < p->bChunks) ? p->abChunk[p->bChunk++] : 0;
    }
    else if (wLen > DF_FRAME)
    {
        wLen = DF_FRAME;
    }
    memcpy(pData, &p->aResp[p->wRespPos], wLen);
    p->wRespPos = (uint16_t)(p->wRespPos + wLen);
    return wLen;
}

/* A native command (pIn[0] is the command code): status, then data. */
static uint16_t df_native_frame(sim_card_t *pCard, sim_mfdf_t *p, const uint8_t *pIn, uint16_t wLen, uint8_t *pRx)
{
    uint16_t wOut = 0;
    uint8_t bStatus;

    if (pIn[0] == DF_CMD_MORE)
    {
        if (p->wRespPos >= p->wRespLen)
        {
            pRx[0] = DF_ILLEGAL_COMMAND;
            return 1;
        }
    }
    else
    {
        p->wRespLen = p->wRespPos = 0;
        p->bChunks = p->bChunk = 0;
        bStatus = df_native(pCard, p, pIn, wLen, p->aResp, &wOut);
        if (bStatus != DF_OK)
        {
            p->bChunks = 0;
            pRx[0] = bStatus;
            return 1;
        }
        p->wRespLen = wOut;
    }
    wOut = next_frame(p, &pRx[1]);
    pRx[0] = (p->wRespPos < p->wRespLen) ? DF_ADDITIONAL_FRAME : DF_OK;
    return (uint16_t)(1 + wOut);
}

static uint16_t mfdf_l4(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mfdf_t *p = pCard->pMfdf;
    uint8_t aNative[DF_BUF];
    uint16_t wSw, wLen;

    if (wTxLen == 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    if (pTx[0] == 0x90 && wTxLen >= 5 && pTx[2] == 0 && pTx[3] == 0)
    {
        /* Native command wrapped in ISO 7816-4: 90 cmd 00 00 [Lc data] [00]; answer data 91 status. */
        wLen = (uint16_t)((wTxLen > 5) ? pTx[4] : 0);
        if (wTxLen != 5 + wLen && wTxLen != 6 + wLen)
        {
            pRx[0] = 0x67;
            pRx[1] = 0x00;
            *pwRxLen = 2;
            return ERR_SUCCESS;
        }
        aNative[0] = pTx[1];
        memcpy(&aNative[1], &pTx[5], wLen);
        wLen = df_native_frame(pCard, p, aNative, (uint16_t)(wLen + 1), aNative);
        memcpy(pRx, &aNative[1], (size_t)(wLen - 1));
        pRx[wLen - 1] = 0x91;
        pRx[wLen] = aNative[0];
        *pwRxLen = (uint16_t)(wLen + 1);
        return ERR_SUCCESS;
    }
    if (pTx[0] == 0x00 && wTxLen >= 4)
    {
        p->wRespLen = p->wRespPos = 0;
        wSw = df_iso(p, pTx, wTxLen, pRx, &wLen);
        pRx[wLen] = (uint8_t)(wSw >> 8);
        pRx[wLen + 1] = (uint8_t)wSw;
        *pwRxLen = (uint16_t)(wLen + 2);
        return ERR_SUCCESS;
    }
    *pwRxLen = df_native_frame(pCard, p, pTx, wTxLen, pRx);
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Creation and power-up                                                                      */
/* ------------------------------------------------------------------------------------------ */

/* DESFire Light comes with its one application and files in place. */
static void light_layout(sim_mfdf_t *p)
{
    static const uint8_t aDfName[] = { 0xA0, 0x00, 0x00, 0x03, 0x96, 0x56, 0x43, 0x41, 0x03, 0xF0, 0x15, 0x40, 0x00, 0x00, 0x00, 0x0B };
    static const uint8_t aApp[] = { DF_CMD_CREATE_APP, 0x01, 0x00, 0x00, 0x0B, 0xA5, 0x01, 0xDF };
    static const uint8_t aStd00[] = { DF_CMD_CREATE_STD_FILE, 0x00, 0x00, 0xEF, 0x00, 0x00, 0xE0, 0x00, 0x01, 0x00 };
    static const uint8_t aCyc01[] = { DF_CMD_CREATE_CYCLIC_FILE, 0x01, 0x01, 0xEF, 0x00, 0x00, 0xE0, 0x10, 0x00, 0x00, 0x05, 0x00, 0x00 };
    static const uint8_t aVal03[] = { DF_CMD_CREATE_VALUE_FILE, 0x03, 0x00, 0x00, 0xE0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0x7F, 0, 0, 0, 0, 0x01 };
    static const uint8_t aStd04[] = { DF_CMD_CREATE_STD_FILE, 0x04, 0x04, 0xEF, 0x00, 0x00, 0xE0, 0x20, 0x00, 0x00 };
    uint8_t aFrame[sizeof(aApp) + sizeof(aDfName)];
    uint16_t wOut;

    memcpy(aFrame, aApp, sizeof(aApp));
    memcpy(&aFrame[sizeof(aApp)], aDfName, sizeof(aDfName));
    p->bVariant = DF_EV2;
    df_create_app(p, aFrame, sizeof(aFrame));
    p->iApp = find_app(p, &aApp[1]);
    p->bAuthKey = 0;
    df_native(NULL, p, aStd00, sizeof(aStd00), p->aResp, &wOut);
    df_native(NULL, p, aCyc01, sizeof(aCyc01), p->aResp, &wOut);
    df_native(NULL, p, aVal03, sizeof(aVal03), p->aResp, &wOut);
    df_native(NULL, p, aStd04, sizeof(aStd04), p->aResp, &wOut);
    p->bVariant = DF_LIGHT;
}

static void mfdf_power_on(sim_card_t *pCard)
{
    sim_mfdf_t *p = pCard->pMfdf;

    df_end_transaction(p, 0);
    p->iApp = -1;
    p->bAuthKey = DF_NO_KEY;
    p->iEf = -1;
    p->bChalLen = 0;
    p->wRespLen = p->wRespPos = 0;
    p->bChunks = p->bChunk = 0;
}

static void mfdf_create(sim_card_t *pCard)
{
    const char *pName = pCard->pProfile->pName;
    sim_mfdf_t *p = (sim_mfdf_t *)calloc(1, sizeof(sim_mfdf_t));
    int i;

    if (p == NULL)
    {
        return;
    }
    pCard->pMfdf = p;
    p->bVariant = (strcasecmp(pName, "DESFireLight") == 0) ? DF_LIGHT : (strcasecmp(pName, "DESFireEV2") == 0) ? DF_EV2 : DF_EV1;
    p->dwMemSize = (p->bVariant == DF_EV1) ? 4096 : 8192;
    p->bPiccKs1 = 0x0F;
    p->bDappIdLen = sizeof(p->aDappId);
    key_reset(&p->sPiccKey, KT_DES);
    for (i = 0; i < DF_SIG_LEN; i++)
    {
        p->aSig[i] = (uint8_t)(pCard->pProfile->aUid[i % DF_UID_LEN] ^ (uint8_t)(i * 0x3B + 0x11));
    }
    if (p->bVariant == DF_LIGHT)
    {
        light_layout(p);
    }
    mfdf_power_on(pCard);
}

void sim_mfdf_reset_auth(void)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);

    if (pCard != NULL && pCard->pMfdf != NULL)
    {
        pCard->pMfdf->bAuthKey = DF_NO_KEY;
        pCard->pMfdf->bChalLen = 0;
    }
}

const sim_card_ops_t sim_mfdf_ops = { mfdf_create, mfdf_power_on, NULL, mfdf_l4, NULL };

/* The virtual card (vca.c) of a DESFire EV2: its keys are the PICC master key (returned, in the
 * card's form, *pbKeyLen bytes), the one PICC-level key the card keeps; its installation
 * identifier is what Set Configuration option 0x06 stored (data[1] bytes, right-aligned in
 * data[2..17]), *ppIid NULL for none. NULL for another DESFire. */
const uint8_t *sim_mfdf_vc(sim_card_t *pCard, const uint8_t **ppIid, uint8_t *pbIidLen, uint8_t *pbKeyLen)
{
    sim_mfdf_t *p = pCard->pMfdf;
    uint8_t bLen;

    if (p == NULL || p->bVariant != DF_EV2)
    {
        return NULL;
    }
    bLen = p->aCfg[6][1];
    *ppIid = (p->abCfgLen[6] == 18 && bLen > 0 && bLen <= 16) ? &p->aCfg[6][18 - bLen] : NULL;
    *pbIidLen = bLen;
    *pbKeyLen = key_len(p->sPiccKey.bType);
    return p->sPiccKey.aKey;
}
