/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The SAM's own commands (sam.c holds the SAM, its key entries and its host sessions): key entries
 * changed, read back and disabled, online or offline; key usage counters (KUC); offline keys; data
 * processing (MAC, encipher, decipher) with the init vector; lock/unlock, sleep, disable crypto,
 * application selection and the secret key dump; the ISO authentication of the host to the SAM.
 * No cryptography:
 * - a key entry travels plain in the SAM's AV2 layout (the one Hal.SamAV2.KeyEntry.ToByteArray
 *   gives in AV2 mode: keys, DF AID, DF key number, change entry key, KUC number, SET, versions,
 *   ExtSET), a KUC entry as limit and change key; sent "plain", the SAM's UID follows. A change
 *   needs the channel's host session to be one with the entry's (KUC's) change key, whose key its
 *   session key is;
 * - an offline cryptogram is the data of that change (for a disable: the key number) followed by
 *   its MAC with the offline change key activated on the channel, which must be the change key;
 * - a MAC is the data folded into 16 bytes, mixed with the key: its first Num bytes (8 for 0), or
 *   the odd ones with MFP truncation;
 * - enciphering masks the data with the key, the init vector and each byte's place in the data
 *   (a chain of frames counts on), so deciphering is the same mask;
 * - ISO authentication: GetChallenge gives RSAM1; External Authenticate carries RPCD1 || RSAM1 ||
 *   key, the key compared with the key entry's; Internal Authenticate then answers RPCD2 with
 *   RSAM2 || RPCD2.
 * A key entry that names a KUC counts each use (offline key activation, ISO authentication, secret
 * key dump, lock/unlock); a key whose counter reached its limit is refused. A locked SAM takes none
 * of these commands but Lock/Unlock. What the commands keep between commands (lock, disabled
 * crypto, offline keys, init vectors, challenges, the selected application) lasts until the SAM is
 * powered off; Sleep drops the host sessions and all of it but the lock and the disabled crypto.
 * The SAM HAL reports the mode the SAM runs in (AV2), so the program sends key entries in the AV2
 * layout.
 */
#include <string.h>

#include "sam.h"

/* Hal.SamAV2.Error */
#define SAM_ERR_KEY_KUC_NO_INVALID  0x84
#define SAM_ERR_WRONG_PARAMS        0x8C
#define SAM_ERR_WRONG_LE            0x90

/* Hal.SamAV2.Config.AvxAV1CompatibilityMode and the mode the SAM runs in (HcMode.AV2). */
#define SAM_CFG_AV_MODE             0xE002
#define SAM_AV_MODE_AV2             0x0002

/* KeyEntry.KeySet (SET) and KeyEntry.KeyExtSet (ExtSET) */
#define SET_KEY_TYPE                0x0038
#define SET_DISABLED                0x0200
#define SET_DISABLE_CRYPTO          0xF800  /* change key PICC, decryption, encryption, MAC verify, MAC generate */
#define SET_DISABLE_DECRYPTION      0x1000
#define SET_DISABLE_ENCRYPTION      0x2000
#define SET_DISABLE_MAC_VERIFY      0x4000
#define SET_DISABLE_MAC_GENERATE    0x8000
#define EXTSET_KEY_CLASS            0x07
#define EXTSET_ALLOW_DUMP_SECRET    0x08

/* KeyEntry.KeyClass */
#define KEY_CLASS_PICC              0x01
#define KEY_CLASS_OFFLINE_CHANGE    0x02
#define KEY_CLASS_OFFLINE_CRYPTO    0x04

/* KeyEntry.KeyType (SAM key types) */
#define SAM_TYPE_DESFIRE            0x00
#define SAM_TYPE_ISO10116           0x08
#define SAM_TYPE_MIFARE             0x10
#define SAM_TYPE_3K3DES             0x18
#define SAM_TYPE_AES128             0x20
#define SAM_TYPE_AES192             0x28
#define SAM_TYPE_DES_CRC32          0x30

/* The key entry's AV2 layout */
#define ENTRY_LEN                   61
#define ENTRY_DF_AID                48
#define ENTRY_DF_KEY_NO             51
#define ENTRY_KEY_NO_CEK            52
#define ENTRY_KEY_V_CEK             53
#define ENTRY_REF_NO_KUC            54
#define ENTRY_SET                   55
#define ENTRY_VERSIONS              57
#define ENTRY_EXTSET                60

/* ChangeKeyEntry_ProMas / ChangeKUCEntry_ProMas / the options */
#define PROMAS_KEY_VA               0x80    /* then 0x40 for B, 0x20 for C */
#define PROMAS_DF_AID               0x10
#define PROMAS_CEK                  0x08
#define PROMAS_KUC                  0x04
#define PROMAS_SET                  0x02
#define PROMAS_VERSIONS             0x01
#define PROMAS_ALL                  0xFF
#define PROMAS_KUC_LIMIT            0x80
#define PROMAS_KUC_KEY_NO           0x40
#define PROMAS_KUC_KEY_V            0x20
#define OPTION_PLAIN                0x01
#define OPTION_TX_CHAINING          0x01
#define NUM_MFP_TRUNCATION          0x80
#define NUM_MAC_LEN                 0x1F
#define DUMP_SECRET_ENCRYPTED       0x01

/* LockUnlock_Mode */
#define LOCK_UNLOCK                 0x00
#define LOCK_WITHOUT_UNLOCK_KEY     0x01
#define LOCK_WITH_UNLOCK_KEY        0x02
#define LOCK_ACTIVATE_AV2           0x03

#define SAM_UID_LEN                 7
#define SAM_UID_OFFSET              14      /* in GetVersion's answer */
#define HOST_MAC_LEN                16
#define HOST_MAC_DEFAULT_LEN        8
#define HOST_OFFLINE_MAC_LEN        8
#define HOST_NUM_KUC                16
#define HOST_NO_KUC                 0xFF
#define HOST_KUC_LEN                6       /* limit (4, LSB first), change key number and version */
#define HOST_CHAL_MAX               0xD7

/* What a key entry holds beside its keys and versions (sam.h). */
typedef struct
{
    uint16_t wSet;
    uint8_t  bExtSet;
    uint8_t  aDfAid[3];
    uint8_t  bDfKeyNo;
    uint8_t  bKeyNoCek, bKeyVCek;       /* the change entry key */
    uint8_t  bRefNoKuc;                 /* HOST_NO_KUC: counted by none */
} host_info_t;

typedef struct
{
    uint32_t dwLimit;
    uint8_t  bKeyNoCKuc, bKeyVCKuc;     /* the change key */
    uint32_t dwValue;
} host_kuc_t;

/* A logical channel's state between commands. */
typedef struct
{
    uint8_t  bKeyLen;                   /* the activated offline key; 0: none */
    uint8_t  bKeyNo, bKeyV, bKeyClass;
    uint8_t  aKey[SAM_KEY_MAX_LEN];
    uint8_t  aIv[16];
    uint8_t  bIvLen;                    /* 0: the zero IV */
    uint8_t  bChaining;                 /* the last frame said more is to come */
    uint32_t dwPos;                     /* bytes masked so far in the chain */
    uint8_t  aChal[HOST_CHAL_MAX];      /* RSAM1; bChalLen 0: none given */
    uint8_t  bChalLen;
    uint8_t  bIsoAuth;                  /* External Authenticate passed */
    uint8_t  aAid[3];                   /* the selected DESFire application */
    uint8_t  bAidSelected;
} host_lc_t;

typedef struct
{
    uint8_t  bLocked;
    uint8_t  bUnlockKeyNo, bUnlockKeyV;
    uint16_t wCryptoDisabled;           /* SET_DISABLE_* bits */
    host_lc_t aLc[SAM_NUM_LC];
} host_state_t;

static host_info_t  s_aInfo[SAM_NUM_KEY_ENTRIES];
static host_kuc_t   s_aKuc[HOST_NUM_KUC];
static uint8_t      s_bInit;
static host_state_t s_state;            /* cleared when the SAM powers on */
static uint32_t     s_dwRandom;

/* ------------------------------------------------------------------------------------------ */
/* State                                                                                       */
/* ------------------------------------------------------------------------------------------ */

/* As delivered, entry 0 is an AES-128 host key and no entry names a KUC; the KUC limits are all
 * 0xFFFFFFFF. */
static void host_init(void)
{
    int i;

    if (!s_bInit)
    {
        for (i = 0; i < SAM_NUM_KEY_ENTRIES; i++)
        {
            s_aInfo[i].bRefNoKuc = HOST_NO_KUC;
        }
        for (i = 0; i < HOST_NUM_KUC; i++)
        {
            s_aKuc[i].dwLimit = 0xFFFFFFFF;
        }
        s_aInfo[0].wSet = SAM_TYPE_AES128;
        s_bInit = 1;
    }
}

/* The settings of key entry bKeyNo. */
static host_info_t *host_info(uint8_t bKeyNo)
{
    host_init();
    return &s_aInfo[bKeyNo];
}

/* KUC entry bKucNo. */
static host_kuc_t *host_kuc(uint8_t bKucNo)
{
    host_init();
    return &s_aKuc[bKucNo];
}

/* Powering the SAM on starts it unlocked, with no crypto disabled and nothing kept (sam.h). */
void sam_host_power_on(void)
{
    memset(&s_state, 0, sizeof(s_state));
}

/* The SAM HAL's own setting (sim.h): the mode it reports is the one the SAM runs in. */
int sim_sam_hal_config(const void *pDataParams, uint16_t wConfig, uint16_t *pwValue)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL || pObj->wComp != SAM_HAL_ID || wConfig != SAM_CFG_AV_MODE)
    {
        return 0;
    }
    *pwValue = SAM_AV_MODE_AV2;
    return 1;
}

/* The HAL's state when the SAM takes the command, i.e. is not locked. */
static sam_hal_t *host_hal(void *pDataParams, uint16_t *pwStatus)
{
    sam_hal_t *pHal = sam_hal(pDataParams, pwStatus);

    if (pHal != NULL && s_state.bLocked)
    {
        *pwStatus = SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
        return NULL;
    }
    return pHal;
}

static host_lc_t *host_lc(const sam_hal_t *pHal)
{
    return &s_state.aLc[pHal->bLogicalChannel];
}

/* The key store's key type, key length and number of versions of a SAM key type; 0 for none. */
static uint8_t host_key_type(uint8_t bSamType, uint16_t *pwKeyType, uint8_t *pbVersions)
{
    *pbVersions = 3;
    switch (bSamType)
    {
    case SAM_TYPE_AES128:
        *pwKeyType = KEY_TYPE_AES128;
        return 16;
    case SAM_TYPE_AES192:
        *pwKeyType = KEY_TYPE_AES192;
        *pbVersions = 2;
        return 24;
    case SAM_TYPE_3K3DES:
        *pwKeyType = KEY_TYPE_3K3DES;
        *pbVersions = 2;
        return 24;
    case SAM_TYPE_MIFARE:
        *pwKeyType = KEY_TYPE_MIFARE;
        return 12;                      /* key A and key B of a 16-byte key */
    case SAM_TYPE_DESFIRE:
    case SAM_TYPE_ISO10116:
    case SAM_TYPE_DES_CRC32:
        *pwKeyType = KEY_TYPE_2K3DES;
        return 16;
    default:
        return 0;
    }
}

/* A key entry disabled by Disable Key Entry (sam.h). */
int sam_host_disabled(uint8_t bKeyNo)
{
    return (host_info(bKeyNo)->wSet & SET_DISABLED) != 0;
}

/* One use of key entry bKeyNo: its KUC counts it, unless the limit is reached. */
static uint16_t host_use(uint8_t bKeyNo)
{
    host_kuc_t *pKuc;

    if (host_info(bKeyNo)->bRefNoKuc == HOST_NO_KUC)
    {
        return ERR_SUCCESS;
    }
    pKuc = host_kuc(host_info(bKeyNo)->bRefNoKuc);
    if (pKuc->dwValue >= pKuc->dwLimit)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    pKuc->dwValue++;
    return ERR_SUCCESS;
}

/* The MAC fold: the bytes folded into 16, then mixed with the key and the length. */
static void host_mac(const uint8_t *pKey, uint8_t bKeyLen, const uint8_t *pData, uint16_t wLen, uint8_t *pMac)
{
    uint16_t i;

    memset(pMac, 0, HOST_MAC_LEN);
    for (i = 0; i < wLen; i++)
    {
        pMac[i % HOST_MAC_LEN] = (uint8_t)((pMac[i % HOST_MAC_LEN] << 1 | pMac[i % HOST_MAC_LEN] >> 7) ^ pData[i]);
    }
    for (i = 0; i < HOST_MAC_LEN; i++)
    {
        pMac[i] ^= (uint8_t)(pKey[i % bKeyLen] ^ (wLen + 0x5A * i));
    }
}

/* ------------------------------------------------------------------------------------------ */
/* Who may change                                                                              */
/* ------------------------------------------------------------------------------------------ */

/* The channel's host session is one with version bKeyV of key entry bKeyNo. */
static uint16_t host_session_with(const sam_hal_t *pHal, uint8_t bKeyNo, uint8_t bKeyV)
{
    const sam_channel_t *pChannel = &sam_get()->aChannel[pHal->bLogicalChannel];
    const uint8_t *pKey;
    uint8_t bLen;
    uint16_t wStatus = sam_key(bKeyNo, bKeyV, &pKey, &bLen);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (!pChannel->bAuthenticated || pChannel->bSessionKeyLen != bLen || memcmp(pChannel->aSessionKey, pKey, bLen) != 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    return ERR_SUCCESS;
}

/* An offline cryptogram: wLen bytes of data and their MAC with the channel's activated offline
 * change key, which must be version bKeyV of key entry bKeyNo. */
static uint16_t host_offline(const sam_hal_t *pHal, uint8_t bKeyNo, uint8_t bKeyV, const uint8_t *pData, uint16_t wLen,
    const uint8_t *pMac)
{
    const host_lc_t *pLc = host_lc(pHal);
    uint8_t aMac[HOST_MAC_LEN];

    if (pLc->bKeyLen == 0 || pLc->bKeyClass != KEY_CLASS_OFFLINE_CHANGE || pLc->bKeyNo != bKeyNo || pLc->bKeyV != bKeyV)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    host_mac(pLc->aKey, pLc->bKeyLen, pData, wLen, aMac);
    if (memcmp(aMac, pMac, HOST_OFFLINE_MAC_LEN) != 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_INTEGRITY);
    }
    return ERR_SUCCESS;
}

/* The data of a change (bLen bytes, wDataLen of them the change itself) may be taken: sent plain
 * with the SAM's UID after it, or online with the change key's session, or offline as a
 * cryptogram of the change key. */
static uint16_t host_may_change(const sam_hal_t *pHal, uint8_t bOption, uint8_t bKeyNoC, uint8_t bKeyVC,
    const uint8_t *pData, uint8_t bLen, uint8_t bDataLen)
{
    uint8_t aTx[5] = { SAM_CLA, SAM_INS_GET_VERSION, 0x00, 0x00, 0x00 };
    uint8_t aRx[SAM_APDU_MAX];
    uint16_t wRxLen, wStatus;

    if (pData == NULL)
    {
        bLen = 0;
    }
    if (bOption & OPTION_PLAIN)
    {
        if (bLen != bDataLen + SAM_UID_LEN)
        {
            return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
        }
        wStatus = sam_hal_apdu(pHal, aTx, sizeof(aTx), aRx, &wRxLen);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
        if (memcmp(&aRx[SAM_UID_OFFSET], &pData[bDataLen], SAM_UID_LEN) != 0)
        {
            return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_PARAMS);
        }
        return host_session_with(pHal, bKeyNoC, bKeyVC);
    }
    if (bLen == bDataLen)
    {
        return host_session_with(pHal, bKeyNoC, bKeyVC);
    }
    if (bLen == bDataLen + HOST_OFFLINE_MAC_LEN)
    {
        return host_offline(pHal, bKeyNoC, bKeyVC, pData, bDataLen, &pData[bDataLen]);
    }
    return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
}

/* ------------------------------------------------------------------------------------------ */
/* Key entries                                                                                 */
/* ------------------------------------------------------------------------------------------ */

/* Writes the parts of key entry bKeyNo that ProMas names from the AV2 layout (with bCheckOnly
 * none, only the refusal). The keys are laid out for the SET's key type; an entry that takes
 * another type loses the keys not given. */
static uint16_t host_write_entry(uint8_t bKeyNo, uint8_t bProMas, const uint8_t *p, int bCheckOnly)
{
    sam_key_entry_t *pEntry = &sam_get()->aKeys[bKeyNo];
    host_info_t *pInfo = host_info(bKeyNo);
    uint16_t wSet = (uint16_t)(p[ENTRY_SET] | (p[ENTRY_SET + 1] << 8));
    uint8_t bType = (uint8_t)(wSet & SET_KEY_TYPE);
    uint8_t bOldType = (uint8_t)(pInfo->wSet & SET_KEY_TYPE);
    uint8_t bKeyLen, bVersions, bSlot, v;
    uint16_t wKeyType;

    if (!(bProMas & PROMAS_SET) && pEntry->bLen != 0)
    {
        if ((bProMas & (PROMAS_KEY_VA | PROMAS_KEY_VA >> 1 | PROMAS_KEY_VA >> 2)) && bType != bOldType)
        {
            return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_PARAMS);
        }
        bType = bOldType;
    }
    bKeyLen = host_key_type(bType, &wKeyType, &bVersions);
    if (bKeyLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_PARAMS);
    }
    if ((bProMas & PROMAS_KUC) && p[ENTRY_REF_NO_KUC] >= HOST_NUM_KUC && p[ENTRY_REF_NO_KUC] != HOST_NO_KUC)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_KUC_NO_INVALID);
    }
    if (bCheckOnly)
    {
        return ERR_SUCCESS;
    }
    if (pEntry->bLen == 0 || bType != bOldType)
    {
        memset(pEntry->aKey, 0, sizeof(pEntry->aKey));
        pEntry->wKeyType = wKeyType;
        pEntry->bLen = bKeyLen;
    }
    bSlot = (uint8_t)((bVersions == 2) ? 24 : 16);
    for (v = 0; v < bVersions; v++)
    {
        if (bProMas & (PROMAS_KEY_VA >> v))
        {
            memcpy(pEntry->aKey[v], &p[v * bSlot], bKeyLen);
            if (bProMas & PROMAS_VERSIONS)
            {
                pEntry->abVersion[v] = p[ENTRY_VERSIONS + v];
            }
        }
    }
    /* An entry of two versions answers for no third one: its third slot is its first. */
    if (bVersions == 2)
    {
        pEntry->abVersion[2] = pEntry->abVersion[0];
        memcpy(pEntry->aKey[2], pEntry->aKey[0], bKeyLen);
    }
    if (bProMas & PROMAS_DF_AID)
    {
        memcpy(pInfo->aDfAid, &p[ENTRY_DF_AID], 3);
        pInfo->bDfKeyNo = p[ENTRY_DF_KEY_NO];
    }
    if (bProMas & PROMAS_CEK)
    {
        pInfo->bKeyNoCek = p[ENTRY_KEY_NO_CEK];
        pInfo->bKeyVCek = p[ENTRY_KEY_V_CEK];
    }
    if (bProMas & PROMAS_KUC)
    {
        pInfo->bRefNoKuc = p[ENTRY_REF_NO_KUC];
    }
    if (bProMas & PROMAS_SET)
    {
        pInfo->wSet = wSet;
        pInfo->bExtSet = p[ENTRY_EXTSET];
    }
    else
    {
        pInfo->wSet = (uint16_t)((pInfo->wSet & ~SET_KEY_TYPE) | bType);
    }
    return ERR_SUCCESS;
}

/* Changes a key entry: the AV2 layout, plain with the SAM's UID, or an offline cryptogram of the
 * entry's change key. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ChangeKeyEntry, (void *pDataParams, uint8_t bOption, uint8_t bKeyNo, uint8_t bProMas,
    const uint8_t *pKeyData, uint8_t bKeyDataLength), (pDataParams, bOption, bKeyNo, bProMas, pKeyData, bKeyDataLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    const host_info_t *pInfo;

    if (pHal == NULL)
    {
        return wStatus;
    }
    if (bKeyNo >= SAM_NUM_KEY_ENTRIES)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
    }
    pInfo = host_info(bKeyNo);
    wStatus = host_may_change(pHal, bOption, pInfo->bKeyNoCek, pInfo->bKeyVCek, pKeyData, bKeyDataLength, ENTRY_LEN);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    return host_write_entry(bKeyNo, bProMas, pKeyData, 0);
}

/* Key entry bKeyNo written whole from the AV2 layout, or checked (sam.h). */
uint16_t sam_host_write_entry(uint8_t bKeyNo, const uint8_t *pEntry, int bCheckOnly)
{
    return host_write_entry(bKeyNo, PROMAS_ALL, pEntry, bCheckOnly);
}

/* A key entry without its keys: versions (two for the 24-byte types), DF AID, DF key number,
 * change entry key, KUC number, SET and ExtSET. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_GetKeyEntry, (void *pDataParams, uint8_t bKeyNo, uint8_t *pKeyEntry,
    uint8_t *pKeyEntryLength), (pDataParams, bKeyNo, pKeyEntry, pKeyEntryLength))
{
    uint16_t wStatus, wKeyType;
    const sam_key_entry_t *pEntry;
    const host_info_t *pInfo;
    uint8_t bVersions, v, n = 0;

    *pKeyEntryLength = 0;
    if (host_hal(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (bKeyNo >= SAM_NUM_KEY_ENTRIES || sam_get()->aKeys[bKeyNo].bLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
    }
    pEntry = &sam_get()->aKeys[bKeyNo];
    pInfo = host_info(bKeyNo);
    host_key_type((uint8_t)(pInfo->wSet & SET_KEY_TYPE), &wKeyType, &bVersions);
    for (v = 0; v < bVersions; v++)
    {
        pKeyEntry[n++] = pEntry->abVersion[v];
    }
    memcpy(&pKeyEntry[n], pInfo->aDfAid, 3);
    n += 3;
    pKeyEntry[n++] = pInfo->bDfKeyNo;
    pKeyEntry[n++] = pInfo->bKeyNoCek;
    pKeyEntry[n++] = pInfo->bKeyVCek;
    pKeyEntry[n++] = pInfo->bRefNoKuc;
    pKeyEntry[n++] = (uint8_t)pInfo->wSet;
    pKeyEntry[n++] = (uint8_t)(pInfo->wSet >> 8);
    pKeyEntry[n++] = pInfo->bExtSet;
    *pKeyEntryLength = n;
    return ERR_SUCCESS;
}

/* Disables a key entry (its SET says so and it is no longer used): online with the change key's
 * session, or offline with the MAC of the key number. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_DisableKeyEntry, (void *pDataParams, uint8_t bKeyNo, const uint8_t *pOfflineCryptogram,
    uint8_t bCryptogramLength), (pDataParams, bKeyNo, pOfflineCryptogram, bCryptogramLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    host_info_t *pInfo;

    if (pHal == NULL)
    {
        return wStatus;
    }
    if (bKeyNo >= SAM_NUM_KEY_ENTRIES || sam_get()->aKeys[bKeyNo].bLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
    }
    pInfo = host_info(bKeyNo);
    if (pOfflineCryptogram == NULL || bCryptogramLength == 0)
    {
        wStatus = host_session_with(pHal, pInfo->bKeyNoCek, pInfo->bKeyVCek);
    }
    else if (bCryptogramLength == HOST_OFFLINE_MAC_LEN)
    {
        wStatus = host_offline(pHal, pInfo->bKeyNoCek, pInfo->bKeyVCek, &bKeyNo, 1, pOfflineCryptogram);
    }
    else
    {
        wStatus = SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    if (wStatus == ERR_SUCCESS)
    {
        pInfo->wSet |= SET_DISABLED;
    }
    return wStatus;
}

/* ------------------------------------------------------------------------------------------ */
/* Key usage counters                                                                          */
/* ------------------------------------------------------------------------------------------ */

/* Changes a KUC entry's limit and change key: plain with the SAM's UID, online with the change
 * key's session, or an offline cryptogram of the change key. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ChangeKUCEntry, (void *pDataParams, uint8_t bOption, uint8_t bKucNo, uint8_t bProMas,
    const uint8_t *pKucData, uint8_t bKucDataLength), (pDataParams, bOption, bKucNo, bProMas, pKucData, bKucDataLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    host_kuc_t *pKuc;

    if (pHal == NULL)
    {
        return wStatus;
    }
    if (bKucNo >= HOST_NUM_KUC)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_KUC_NO_INVALID);
    }
    pKuc = host_kuc(bKucNo);
    wStatus = host_may_change(pHal, bOption, pKuc->bKeyNoCKuc, pKuc->bKeyVCKuc, pKucData, bKucDataLength, HOST_KUC_LEN);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bProMas & PROMAS_KUC_LIMIT)
    {
        pKuc->dwLimit = (uint32_t)pKucData[0] | ((uint32_t)pKucData[1] << 8) | ((uint32_t)pKucData[2] << 16)
            | ((uint32_t)pKucData[3] << 24);
    }
    if (bProMas & PROMAS_KUC_KEY_NO)
    {
        pKuc->bKeyNoCKuc = pKucData[4];
    }
    if (bProMas & PROMAS_KUC_KEY_V)
    {
        pKuc->bKeyVCKuc = pKucData[5];
    }
    return ERR_SUCCESS;
}

/* A KUC entry: limit, change key number and version, the value counted (limit and value LSB
 * first). */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_GetKUCEntry, (void *pDataParams, uint8_t bKucNo, uint8_t *pKucEntry),
    (pDataParams, bKucNo, pKucEntry))
{
    uint16_t wStatus;
    const host_kuc_t *pKuc;
    int i;

    if (host_hal(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (bKucNo >= HOST_NUM_KUC)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_KUC_NO_INVALID);
    }
    pKuc = host_kuc(bKucNo);
    for (i = 0; i < 4; i++)
    {
        pKucEntry[i] = (uint8_t)(pKuc->dwLimit >> (8 * i));
        pKucEntry[6 + i] = (uint8_t)(pKuc->dwValue >> (8 * i));
    }
    pKucEntry[4] = pKuc->bKeyNoCKuc;
    pKucEntry[5] = pKuc->bKeyVCKuc;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Offline keys and data processing                                                            */
/* ------------------------------------------------------------------------------------------ */

/* Activates an offline change or offline crypto key on the HAL's channel; a refused activation
 * leaves none activated. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_ActivateOfflineKey, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeyV,
    const uint8_t *pDivInput, uint8_t bDivInputLength), (pDataParams, bKeyNo, bKeyV, pDivInput, bDivInputLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    const uint8_t *pKey;
    host_lc_t *pLc;
    uint8_t bLen, bClass;

    (void)pDivInput;
    if (pHal == NULL)
    {
        return wStatus;
    }
    pLc = host_lc(pHal);
    pLc->bKeyLen = 0;
    /* Diversification derives a key: without cryptography it can't be done. */
    if (bDivInputLength != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = sam_key(bKeyNo, bKeyV, &pKey, &bLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    bClass = (uint8_t)(host_info(bKeyNo)->bExtSet & EXTSET_KEY_CLASS);
    if (bClass != KEY_CLASS_OFFLINE_CHANGE && bClass != KEY_CLASS_OFFLINE_CRYPTO)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    wStatus = host_use(bKeyNo);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    memcpy(pLc->aKey, pKey, bLen);
    pLc->bKeyLen = bLen;
    pLc->bKeyNo = bKeyNo;
    pLc->bKeyV = bKeyV;
    pLc->bKeyClass = bClass;
    return ERR_SUCCESS;
}

/* The channel's state for a data processing command: an offline crypto key is activated, and
 * neither its SET nor Disable Crypto disabled what the command does. */
static host_lc_t *host_crypto(void *pDataParams, uint16_t wDisabled, uint16_t *pwStatus)
{
    sam_hal_t *pHal = host_hal(pDataParams, pwStatus);
    host_lc_t *pLc;

    if (pHal == NULL)
    {
        return NULL;
    }
    pLc = host_lc(pHal);
    if (pLc->bKeyLen == 0 || pLc->bKeyClass != KEY_CLASS_OFFLINE_CRYPTO
        || ((s_state.wCryptoDisabled | host_info(pLc->bKeyNo)->wSet) & wDisabled))
    {
        *pwStatus = SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
        return NULL;
    }
    return pLc;
}

/* The length of the MAC Num asks for: 8 with MFP truncation, its length, 8 for 0; 0 when it asks
 * for more than there is. */
static uint8_t host_mac_len(uint8_t bNum)
{
    uint8_t bLen = (uint8_t)(bNum & NUM_MAC_LEN);

    if ((bNum & NUM_MFP_TRUNCATION) || bLen == 0)
    {
        return HOST_MAC_DEFAULT_LEN;
    }
    return (bLen > HOST_MAC_LEN) ? 0 : bLen;
}

/* The MAC Num asks for: the fold's odd bytes with MFP truncation, else its first bytes. */
static void host_mac_num(uint8_t bNum, const uint8_t *pMac, uint8_t *pOut)
{
    uint8_t i;

    if (bNum & NUM_MFP_TRUNCATION)
    {
        for (i = 0; i < HOST_MAC_LEN / 2; i++)
        {
            pOut[i] = pMac[2 * i + 1];
        }
        return;
    }
    memcpy(pOut, pMac, host_mac_len(bNum));
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_GenerateMAC, (void *pDataParams, uint16_t wOption, uint8_t bNum, const uint8_t *pTxBuffer,
    uint8_t bTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, bNum, pTxBuffer, bTxLength, ppRxBuffer, pRxLength))
{
    uint16_t wStatus;
    const host_lc_t *pLc = host_crypto(pDataParams, SET_DISABLE_MAC_GENERATE, &wStatus);
    uint8_t aMac[HOST_MAC_LEN];
    uint8_t bLen;

    (void)wOption;
    *pRxLength = 0;
    if (pLc == NULL)
    {
        return wStatus;
    }
    bLen = host_mac_len(bNum);
    if (bLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LE);
    }
    host_mac(pLc->aKey, pLc->bKeyLen, pTxBuffer, (pTxBuffer == NULL) ? 0 : bTxLength, aMac);
    host_mac_num(bNum, aMac, sam_get()->aRx);
    *ppRxBuffer = sam_get()->aRx;
    *pRxLength = bLen;
    return ERR_SUCCESS;
}

/* Verifies data followed by its MAC. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_VerifyMAC, (void *pDataParams, uint16_t wOption, uint8_t bNum, const uint8_t *pTxBuffer,
    uint8_t bTxLength), (pDataParams, wOption, bNum, pTxBuffer, bTxLength))
{
    uint16_t wStatus;
    const host_lc_t *pLc = host_crypto(pDataParams, SET_DISABLE_MAC_VERIFY, &wStatus);
    uint8_t aMac[HOST_MAC_LEN], aExpected[HOST_MAC_LEN];
    uint8_t bLen;

    (void)wOption;
    if (pLc == NULL)
    {
        return wStatus;
    }
    bLen = host_mac_len(bNum);
    if (bLen == 0 || pTxBuffer == NULL || bTxLength < bLen)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    host_mac(pLc->aKey, pLc->bKeyLen, pTxBuffer, (uint16_t)(bTxLength - bLen), aMac);
    host_mac_num(bNum, aMac, aExpected);
    if (memcmp(aExpected, &pTxBuffer[bTxLength - bLen], bLen) != 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_INTEGRITY);
    }
    return ERR_SUCCESS;
}

/* Enciphers or deciphers (the same mask) the data after bOffset into the SAM's answer; a frame
 * with TX chaining set answers with more to come, and the next frame counts on. */
static uint16_t host_mask(host_lc_t *pLc, uint16_t wOption, const uint8_t *pTx, uint16_t wTxLen, uint8_t bOffset,
    uint8_t **ppRxBuffer, uint16_t *pRxLength)
{
    uint8_t *pRx = sam_get()->aRx;
    uint16_t i;
    uint32_t n;

    if (pTx == NULL)
    {
        wTxLen = 0;
    }
    if (bOffset > wTxLen || wTxLen - bOffset > SAM_APDU_MAX)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_PARAMS);
    }
    if (!pLc->bChaining)
    {
        pLc->dwPos = 0;
    }
    for (i = 0; i < wTxLen - bOffset; i++)
    {
        n = pLc->dwPos++;
        pRx[i] = (uint8_t)(pTx[bOffset + i] ^ pLc->aKey[n % pLc->bKeyLen] ^ pLc->aIv[n % (pLc->bIvLen ? pLc->bIvLen : 16)]
            ^ (0x5A + 7 * n));
    }
    *ppRxBuffer = pRx;
    *pRxLength = i;
    pLc->bChaining = (uint8_t)(wOption & OPTION_TX_CHAINING);
    return pLc->bChaining ? SIM_STATUS(COMP_HAL, ERR_SUCCESS_CHAINING) : ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_EncipherData, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint8_t bTxLength, uint8_t bOffset, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, pTxBuffer, bTxLength, bOffset, ppRxBuffer, pRxLength))
{
    uint16_t wStatus;
    host_lc_t *pLc = host_crypto(pDataParams, SET_DISABLE_ENCRYPTION, &wStatus);

    *pRxLength = 0;
    return (pLc == NULL) ? wStatus : host_mask(pLc, wOption, pTxBuffer, bTxLength, bOffset, ppRxBuffer, pRxLength);
}

/* The length of the enciphered data (pLenEncInputData) only tells how much a chain brings. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_DecipherData, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint16_t wTxLength, const uint8_t *pLenEncInputData, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, pTxBuffer, wTxLength, pLenEncInputData, ppRxBuffer, pRxLength))
{
    uint16_t wStatus;
    host_lc_t *pLc = host_crypto(pDataParams, SET_DISABLE_DECRYPTION, &wStatus);

    (void)pLenEncInputData;
    *pRxLength = 0;
    return (pLc == NULL) ? wStatus : host_mask(pLc, wOption, pTxBuffer, wTxLength, 0, ppRxBuffer, pRxLength);
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_EncipherOfflineData, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint8_t bTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, pTxBuffer, bTxLength, ppRxBuffer, pRxLength))
{
    uint16_t wStatus;
    host_lc_t *pLc = host_crypto(pDataParams, SET_DISABLE_ENCRYPTION, &wStatus);

    *pRxLength = 0;
    return (pLc == NULL) ? wStatus : host_mask(pLc, wOption, pTxBuffer, bTxLength, 0, ppRxBuffer, pRxLength);
}

SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_DecipherOfflineData, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint8_t bTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, pTxBuffer, bTxLength, ppRxBuffer, pRxLength))
{
    uint16_t wStatus;
    host_lc_t *pLc = host_crypto(pDataParams, SET_DISABLE_DECRYPTION, &wStatus);

    *pRxLength = 0;
    return (pLc == NULL) ? wStatus : host_mask(pLc, wOption, pTxBuffer, bTxLength, 0, ppRxBuffer, pRxLength);
}

/* The init vector of the data processing on the HAL's channel: 8 or 16 bytes. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_LoadInitVector, (void *pDataParams, const uint8_t *pInitVector, uint8_t bInitVectorLength),
    (pDataParams, pInitVector, bInitVectorLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    host_lc_t *pLc;

    if (pHal == NULL)
    {
        return wStatus;
    }
    if (pInitVector == NULL || (bInitVectorLength != 8 && bInitVectorLength != 16))
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    pLc = host_lc(pHal);
    memcpy(pLc->aIv, pInitVector, bInitVectorLength);
    pLc->bIvLen = bInitVectorLength;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Configuration                                                                               */
/* ------------------------------------------------------------------------------------------ */

/* Lock and unlock: the host key from the HAL's key store against the SAM's key entry, as host
 * authentication does. Locked, the SAM unlocks only with the key that locked it, or with the
 * unlock key given; the SAM already runs in AV2 mode, which activating it keeps. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_LockUnlock, (void *pDataParams, uint8_t bMode, uint16_t wRdKeyNo, uint16_t wRdKeyV,
    uint8_t bSamKeyNo, uint8_t bSamKeyV, uint8_t bUnlockKeyNo, uint8_t bUnlockKeyV, uint32_t dwMaxChainBlocks),
    (pDataParams, bMode, wRdKeyNo, wRdKeyV, bSamKeyNo, bSamKeyV, bUnlockKeyNo, bUnlockKeyV, dwMaxChainBlocks))
{
    uint16_t wStatus;
    const uint8_t *pSamKey, *pUnlockKey;
    uint8_t aKey[SAM_KEY_MAX_LEN];
    uint8_t bKeyLen, bSamKeyLen, bUnlockKeyLen;
    uint16_t wKeyType;

    (void)dwMaxChainBlocks;
    if (sam_hal(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (bMode > LOCK_ACTIVATE_AV2)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_P1P2);
    }
    if (s_state.bLocked
        && (bMode != LOCK_UNLOCK || bSamKeyNo != s_state.bUnlockKeyNo || bSamKeyV != s_state.bUnlockKeyV))
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    wStatus = sam_key(bSamKeyNo, bSamKeyV, &pSamKey, &bSamKeyLen);
    if (wStatus == ERR_SUCCESS && bMode == LOCK_WITH_UNLOCK_KEY)
    {
        wStatus = sam_key(bUnlockKeyNo, bUnlockKeyV, &pUnlockKey, &bUnlockKeyLen);
    }
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    wStatus = sim_keystore_get(sim_obj_find(pDataParams)->apLower[2], wRdKeyNo, wRdKeyV, aKey, &bKeyLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (wKeyType != sam_get()->aKeys[bSamKeyNo].wKeyType || bKeyLen != bSamKeyLen || memcmp(aKey, pSamKey, bKeyLen) != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_AUTH_ERROR);
    }
    wStatus = host_use(bSamKeyNo);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    switch (bMode)
    {
    case LOCK_UNLOCK:
        s_state.bLocked = 0;
        break;
    case LOCK_WITHOUT_UNLOCK_KEY:
        s_state.bLocked = 1;
        s_state.bUnlockKeyNo = bSamKeyNo;
        s_state.bUnlockKeyV = bSamKeyV;
        break;
    case LOCK_WITH_UNLOCK_KEY:
        s_state.bLocked = 1;
        s_state.bUnlockKeyNo = bUnlockKeyNo;
        s_state.bUnlockKeyV = bUnlockKeyV;
        break;
    default:
        break;
    }
    return ERR_SUCCESS;
}

/* Sleep: the SAM's working memory is dropped (host sessions and what the channels keep: offline
 * keys, init vectors, challenges, the selected application); it wakes on the next command. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_Sleep, (void *pDataParams), (pDataParams))
{
    uint16_t wStatus;

    if (host_hal(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    memset(sam_get()->aChannel, 0, sizeof(sam_get()->aChannel));
    memset(s_state.aLc, 0, sizeof(s_state.aLc));
    return ERR_SUCCESS;
}

/* Disables what ProMas names (change key PICC, decryption, encryption, MAC verify, MAC generate)
 * for every key, until the SAM is powered off. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_DisableCrypto, (void *pDataParams, uint16_t wProMas), (pDataParams, wProMas))
{
    uint16_t wStatus;

    if (host_hal(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (wProMas & ~SET_DISABLE_CRYPTO)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_P1P2);
    }
    s_state.wCryptoDisabled |= wProMas;
    return ERR_SUCCESS;
}

/* Selects the DESFire application (3-byte AID) a PICC key entry belongs to on the HAL's
 * channel. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_SelectApplication, (void *pDataParams, const uint8_t *pDF_Aid), (pDataParams, pDF_Aid))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    host_lc_t *pLc;
    int i;

    if (pHal == NULL)
    {
        return wStatus;
    }
    for (i = 0; i < SAM_NUM_KEY_ENTRIES; i++)
    {
        if (sam_get()->aKeys[i].bLen != 0 && (host_info((uint8_t)i)->bExtSet & EXTSET_KEY_CLASS) == KEY_CLASS_PICC
            && memcmp(host_info((uint8_t)i)->aDfAid, pDF_Aid, 3) == 0)
        {
            pLc = host_lc(pHal);
            memcpy(pLc->aAid, pDF_Aid, 3);
            pLc->bAidSelected = 1;
            return ERR_SUCCESS;
        }
    }
    return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
}

/* The key of a key entry whose ExtSET allows its dump, plain only (an encrypted or diversified
 * dump needs cryptography). */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_DumpSecretKey, (void *pDataParams, uint8_t bCrypto, uint8_t bKeyNo, uint8_t bKeyV,
    const uint8_t *pDivInput, uint8_t bDivInputLength, uint8_t *pSecretKey, uint8_t *pSecretKeyLength),
    (pDataParams, bCrypto, bKeyNo, bKeyV, pDivInput, bDivInputLength, pSecretKey, pSecretKeyLength))
{
    uint16_t wStatus;
    const uint8_t *pKey;
    uint8_t bLen;

    (void)pDivInput;
    *pSecretKeyLength = 0;
    if (host_hal(pDataParams, &wStatus) == NULL)
    {
        return wStatus;
    }
    if ((bCrypto & DUMP_SECRET_ENCRYPTED) || bDivInputLength != 0)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    wStatus = sam_key(bKeyNo, bKeyV, &pKey, &bLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (!(host_info(bKeyNo)->bExtSet & EXTSET_ALLOW_DUMP_SECRET))
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    wStatus = host_use(bKeyNo);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    memcpy(pSecretKey, pKey, bLen);
    *pSecretKeyLength = bLen;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* ISO authentication of the host to the SAM                                                   */
/* ------------------------------------------------------------------------------------------ */

/* RSAM1: bExpL random bytes (1 to 0xD7). */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_GetChallenge, (void *pDataParams, uint8_t bExpL, uint8_t *pRnd), (pDataParams, bExpL, pRnd))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    host_lc_t *pLc;

    if (pHal == NULL)
    {
        return wStatus;
    }
    pLc = host_lc(pHal);
    pLc->bChalLen = 0;
    pLc->bIsoAuth = 0;
    if (bExpL == 0 || bExpL > HOST_CHAL_MAX)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LE);
    }
    sim_random(&s_dwRandom, pLc->aChal, bExpL);
    pLc->bChalLen = bExpL;
    memcpy(pRnd, pLc->aChal, bExpL);
    return ERR_SUCCESS;
}

/* RPCD1 || RSAM1 || key after GetChallenge: RSAM1 must be the challenge and the key the entry's
 * key of that version. A refused one takes the challenge back. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_IsoExternalAuthenticate, (void *pDataParams, uint8_t bKeyNo, uint8_t bKeyV,
    const uint8_t *pEncRnd, uint8_t bEncRndLength), (pDataParams, bKeyNo, bKeyV, pEncRnd, bEncRndLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    const uint8_t *pKey;
    host_lc_t *pLc;
    uint8_t bRnd, bLen;

    if (pHal == NULL)
    {
        return wStatus;
    }
    pLc = host_lc(pHal);
    bRnd = pLc->bChalLen;
    pLc->bIsoAuth = 0;
    if (bRnd == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    wStatus = sam_key(bKeyNo, bKeyV, &pKey, &bLen);
    if (wStatus != ERR_SUCCESS)
    {
        pLc->bChalLen = 0;
        return wStatus;
    }
    if (pEncRnd == NULL || bEncRndLength != 2 * bRnd + bLen || memcmp(&pEncRnd[bRnd], pLc->aChal, bRnd) != 0
        || memcmp(&pEncRnd[2 * bRnd], pKey, bLen) != 0)
    {
        pLc->bChalLen = 0;
        return SIM_STATUS(COMP_HAL, ERR_AUTH_ERROR);
    }
    wStatus = host_use(bKeyNo);
    if (wStatus != ERR_SUCCESS)
    {
        pLc->bChalLen = 0;
        return wStatus;
    }
    pLc->bIsoAuth = 1;
    return ERR_SUCCESS;
}

/* After External Authenticate: RPCD2 (as long as the challenge) answered with RSAM2 || RPCD2;
 * the authentication is then done. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_SAM_IsoInternalAuthenticate, (void *pDataParams, const uint8_t *pRPcd2, uint8_t bRPcd2Length,
    uint8_t **ppEncResp, uint16_t *pEncRespLength), (pDataParams, pRPcd2, bRPcd2Length, ppEncResp, pEncRespLength))
{
    uint16_t wStatus;
    sam_hal_t *pHal = host_hal(pDataParams, &wStatus);
    uint8_t *pRx = sam_get()->aRx;
    host_lc_t *pLc;
    uint8_t bRnd;

    *pEncRespLength = 0;
    if (pHal == NULL)
    {
        return wStatus;
    }
    pLc = host_lc(pHal);
    bRnd = pLc->bChalLen;
    if (!pLc->bIsoAuth)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    if (pRPcd2 == NULL || bRPcd2Length != bRnd)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    sim_random(&s_dwRandom, pRx, bRnd);
    memcpy(&pRx[bRnd], pRPcd2, bRnd);
    pLc->bIsoAuth = 0;
    pLc->bChalLen = 0;
    *ppEncResp = pRx;
    *pEncRespLength = (uint16_t)(2 * bRnd);
    return ERR_SUCCESS;
}
