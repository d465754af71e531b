/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The software key store: numbered key entries of one key type, each holding a few
 * (key, version) pairs. The entries belong to the key store block Init was given, so every key
 * store object of the program keeps its own keys. The card families read keys through
 * sim_keystore_get to compare them with the keys stored on the card.
 */
#include <stdlib.h>
#include <string.h>

#include "sim.h"

/* KeyStore.KeyType */
#define KEY_TYPE_AES128         0x00
#define KEY_TYPE_AES192         0x01
#define KEY_TYPE_AES256         0x02
#define KEY_TYPE_DES            0x03
#define KEY_TYPE_2K3DES         0x04
#define KEY_TYPE_3K3DES         0x05
#define KEY_TYPE_MIFARE         0x06    /* key A followed by key B */
#define KEY_TYPE_KEY_A          0x07
#define KEY_TYPE_INVALID        0xFF

#define KEY_MAX_LEN             32

typedef struct
{
    uint16_t wKeyType;
    uint16_t awVersion[1];              /* wNumVersions entries, then the keys */
} ks_entry_t;

typedef struct
{
    uint16_t wNumEntries;
    uint16_t wNumVersions;
    uint16_t wNumKucEntries;
    size_t   nEntrySize;
    uint8_t  aEntries[];
} ks_t;

static uint8_t key_len(uint16_t wKeyType)
{
    switch (wKeyType)
    {
    case KEY_TYPE_AES128:
    case KEY_TYPE_2K3DES:
        return 16;
    case KEY_TYPE_AES192:
    case KEY_TYPE_3K3DES:
        return 24;
    case KEY_TYPE_AES256:
        return 32;
    case KEY_TYPE_DES:
        return 8;
    case KEY_TYPE_MIFARE:
        return 12;
    case KEY_TYPE_KEY_A:
        return 6;
    default:
        return 0;
    }
}

static ks_entry_t *ks_entry(ks_t *pKs, uint16_t wKeyNo)
{
    return (ks_entry_t *)&pKs->aEntries[pKs->nEntrySize * wKeyNo];
}

static uint8_t *ks_key(ks_t *pKs, ks_entry_t *pEntry, uint16_t wPos)
{
    return (uint8_t *)&pEntry->awVersion[pKs->wNumVersions] + (size_t)wPos * KEY_MAX_LEN;
}

static ks_t *ks_find(void *pDataParams)
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);

    return (pObj != NULL && (pObj->wComp >> 8) == COMP_KEYSTORE) ? (ks_t *)pObj->pState : NULL;
}

static void ks_format(ks_t *pKs, uint16_t wKeyNo, uint16_t wKeyType)
{
    ks_entry_t *pEntry = ks_entry(pKs, wKeyNo);

    memset(pEntry, 0, pKs->nEntrySize);
    pEntry->wKeyType = wKeyType;
}

SIM_EXPORT uint16_t phKeyStore_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, uint16_t wNumKeyEntries,
    uint16_t wNumKeyVersionPairs, uint16_t wNumKucEntries)
{
    sim_obj_t *pObj;
    ks_t *pKs;
    size_t nEntrySize;
    uint16_t i;

    if (wNumKeyEntries == 0 || wNumKeyVersionPairs == 0)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    pObj = sim_obj_init(pDataParams, wSizeOfDataParams, (COMP_KEYSTORE << 8) | 1);
    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    nEntrySize = sizeof(uint16_t) * (1 + wNumKeyVersionPairs) + (size_t)wNumKeyVersionPairs * KEY_MAX_LEN;
    nEntrySize = (nEntrySize + 1) & ~(size_t)1;
    pKs = (ks_t *)calloc(1, sizeof(ks_t) + nEntrySize * wNumKeyEntries);
    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INTERNAL_ERROR);
    }
    pKs->wNumEntries = wNumKeyEntries;
    pKs->wNumVersions = wNumKeyVersionPairs;
    pKs->wNumKucEntries = wNumKucEntries;
    pKs->nEntrySize = nEntrySize;
    for (i = 0; i < wNumKeyEntries; i++)
    {
        ks_format(pKs, i, KEY_TYPE_INVALID);
    }
    pObj->pState = pKs;
    return ERR_SUCCESS;
}

SIM_EXPORT uint16_t phKeyStore_FormatKeyEntry(void *pDataParams, uint16_t wKeyNo, uint16_t wNewKeyType)
{
    ks_t *pKs = ks_find(pDataParams);

    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    if (wKeyNo >= pKs->wNumEntries || key_len(wNewKeyType) == 0)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    ks_format(pKs, wKeyNo, wNewKeyType);
    return ERR_SUCCESS;
}

SIM_EXPORT uint16_t phKeyStore_SetKeyAtPos(void *pDataParams, uint16_t wKeyNo, uint16_t wPos, uint16_t wKeyType,
    const uint8_t *pNewKey, uint16_t wNewKeyVersion)
{
    ks_t *pKs = ks_find(pDataParams);
    ks_entry_t *pEntry;

    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    if (wKeyNo >= pKs->wNumEntries || wPos >= pKs->wNumVersions || pNewKey == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    pEntry = ks_entry(pKs, wKeyNo);
    if (pEntry->wKeyType != wKeyType)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_KEY);
    }
    memcpy(ks_key(pKs, pEntry, wPos), pNewKey, key_len(wKeyType));
    pEntry->awVersion[wPos] = wNewKeyVersion;
    return ERR_SUCCESS;
}

static int ks_find_version(ks_t *pKs, ks_entry_t *pEntry, uint16_t wKeyVersion)
{
    uint16_t i;

    for (i = 0; i < pKs->wNumVersions; i++)
    {
        if (pEntry->awVersion[i] == wKeyVersion)
        {
            return (int)i;
        }
    }
    return -1;
}

SIM_EXPORT uint16_t phKeyStore_SetKey(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVersion, uint16_t wKeyType,
    const uint8_t *pNewKey, uint16_t wNewKeyVersion)
{
    ks_t *pKs = ks_find(pDataParams);
    ks_entry_t *pEntry;
    int iPos;

    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    if (wKeyNo >= pKs->wNumEntries || pNewKey == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    pEntry = ks_entry(pKs, wKeyNo);
    iPos = ks_find_version(pKs, pEntry, wKeyVersion);
    if (pEntry->wKeyType != wKeyType || iPos < 0)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_KEY);
    }
    memcpy(ks_key(pKs, pEntry, (uint16_t)iPos), pNewKey, key_len(wKeyType));
    pEntry->awVersion[iPos] = wNewKeyVersion;
    return ERR_SUCCESS;
}

uint16_t sim_keystore_get(void *pKeyStore, uint16_t wKeyNo, uint16_t wKeyVersion, uint8_t *pKey, uint8_t *pbKeyLen, uint16_t *pwKeyType)
{
    ks_t *pKs = ks_find(pKeyStore);
    ks_entry_t *pEntry;
    int iPos;

    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    if (wKeyNo >= pKs->wNumEntries)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    pEntry = ks_entry(pKs, wKeyNo);
    iPos = ks_find_version(pKs, pEntry, wKeyVersion);
    if (pEntry->wKeyType == KEY_TYPE_INVALID || iPos < 0)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_KEY);
    }
    *pbKeyLen = key_len(pEntry->wKeyType);
    *pwKeyType = pEntry->wKeyType;
    memcpy(pKey, ks_key(pKs, pEntry, (uint16_t)iPos), *pbKeyLen);
    return ERR_SUCCESS;
}

SIM_EXPORT uint16_t phKeyStore_GetKey(void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVersion, uint8_t bKeyBufSize,
    uint8_t *pKey, uint16_t *pwKeyType)
{
    uint8_t aKey[KEY_MAX_LEN];
    uint8_t bLen = 0;
    uint16_t wStatus = sim_keystore_get(pDataParams, wKeyNo, wKeyVersion, aKey, &bLen, pwKeyType);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bLen > bKeyBufSize)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_BUFFER_OVERFLOW);
    }
    memcpy(pKey, aKey, bLen);
    return ERR_SUCCESS;
}
