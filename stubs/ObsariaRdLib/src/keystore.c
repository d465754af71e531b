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

/* KeyStore.KeyType (sim.h) of an entry never formatted. */
#define KEY_TYPE_INVALID        0xFFFF

#define KEY_MAX_LEN             24

typedef struct
{
    uint16_t wVersion;
    uint8_t  bLen;
    uint8_t  aKey[KEY_MAX_LEN];
} ks_pos_t;

typedef struct
{
    uint16_t wNumEntries;
    uint16_t wNumVersions;
    uint16_t wNumKucEntries;
    uint16_t *pwKeyType;                /* per entry */
    ks_pos_t *pPos;                     /* wNumVersions per entry */
} ks_t;

static int key_len_ok(uint16_t wKeyType, uint16_t wLen)
{
    switch (wKeyType)
    {
    case KEY_TYPE_MIFARE:
        return wLen == 6 || wLen == 12;
    case KEY_TYPE_2K3DES:
        return wLen == 8 || wLen == 16;
    case KEY_TYPE_3K3DES:
    case KEY_TYPE_AES192:
        return wLen == 24;
    case KEY_TYPE_AES128:
        return wLen == 16;
    default:
        return 0;
    }
}

static ks_t *ks_find(void *pDataParams)
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);

    return (pObj != NULL && (pObj->wComp >> 8) == COMP_KEYSTORE) ? (ks_t *)pObj->pState : NULL;
}

static ks_pos_t *ks_pos(ks_t *pKs, uint16_t wKeyNo, uint16_t wPos)
{
    return &pKs->pPos[(size_t)wKeyNo * pKs->wNumVersions + wPos];
}

static int ks_find_version(ks_t *pKs, uint16_t wKeyNo, uint16_t wKeyVersion)
{
    uint16_t i;

    for (i = 0; i < pKs->wNumVersions; i++)
    {
        if (ks_pos(pKs, wKeyNo, i)->wVersion == wKeyVersion)
        {
            return (int)i;
        }
    }
    return -1;
}

SIM_EXPORT uint16_t phKeyStore_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, uint16_t wNoOfKeyEntries,
    uint16_t wNoOfKeyVersionPairs, uint16_t wNoOfKUCEntries)
{
    sim_obj_t *pObj;
    ks_t *pKs;

    if (wNoOfKeyEntries == 0 || wNoOfKeyVersionPairs == 0)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    pObj = sim_obj_init(pDataParams, wSizeOfDataParams, (COMP_KEYSTORE << 8) | 1);
    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    /* One allocation, so that freeing pState frees all of it (ks_pos_t needs 2-byte alignment). */
    pKs = (ks_t *)calloc(1, sizeof(ks_t) + sizeof(uint16_t) * wNoOfKeyEntries
        + sizeof(ks_pos_t) * wNoOfKeyEntries * wNoOfKeyVersionPairs);
    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INTERNAL_ERROR);
    }
    pKs->wNumEntries = wNoOfKeyEntries;
    pKs->wNumVersions = wNoOfKeyVersionPairs;
    pKs->wNumKucEntries = wNoOfKUCEntries;
    pKs->pwKeyType = (uint16_t *)(pKs + 1);
    pKs->pPos = (ks_pos_t *)(pKs->pwKeyType + wNoOfKeyEntries);
    memset(pKs->pwKeyType, 0xFF, sizeof(uint16_t) * wNoOfKeyEntries);   /* KEY_TYPE_INVALID */
    pObj->pState = pKs;
    return ERR_SUCCESS;
}

SIM_LOGGED(phKeyStore_FormatKeyEntry, (void *pDataParams, uint16_t wKeyNo, uint16_t wNewKeyType),
    (pDataParams, wKeyNo, wNewKeyType))
{
    ks_t *pKs = ks_find(pDataParams);

    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    if (wKeyNo >= pKs->wNumEntries || wNewKeyType > KEY_TYPE_MIFARE
        || (wNewKeyType > KEY_TYPE_AES192 && wNewKeyType < KEY_TYPE_2K3DES))
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    pKs->pwKeyType[wKeyNo] = wNewKeyType;
    memset(ks_pos(pKs, wKeyNo, 0), 0, sizeof(ks_pos_t) * pKs->wNumVersions);
    return ERR_SUCCESS;
}

static uint16_t ks_store(ks_t *pKs, uint16_t wKeyNo, int iPos, uint16_t wKeyType, const uint8_t *pNewKey,
    uint16_t wNewKeyLength, uint16_t wNewKeyVersion)
{
    ks_pos_t *pPos;

    if (pKs->pwKeyType[wKeyNo] != wKeyType || iPos < 0)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_KEY);
    }
    if (pNewKey == NULL || !key_len_ok(wKeyType, wNewKeyLength))
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    pPos = ks_pos(pKs, wKeyNo, (uint16_t)iPos);
    memcpy(pPos->aKey, pNewKey, wNewKeyLength);
    pPos->bLen = (uint8_t)wNewKeyLength;
    pPos->wVersion = wNewKeyVersion;
    return ERR_SUCCESS;
}

SIM_LOGGED(phKeyStore_SetKeyAtPos, (void *pDataParams, uint16_t wKeyNo, uint16_t wPos, uint16_t wKeyType,
    const uint8_t *pNewKey, uint16_t wNewKeyLength, uint16_t wNewKeyVersion),
    (pDataParams, wKeyNo, wPos, wKeyType, pNewKey, wNewKeyLength, wNewKeyVersion))
{
    ks_t *pKs = ks_find(pDataParams);

    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    if (wKeyNo >= pKs->wNumEntries || wPos >= pKs->wNumVersions)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    return ks_store(pKs, wKeyNo, wPos, wKeyType, pNewKey, wNewKeyLength, wNewKeyVersion);
}

/* Replaces the key of version wKeyVersion. */
SIM_LOGGED(phKeyStore_SetKey, (void *pDataParams, uint16_t wKeyNo, uint16_t wKeyVersion, uint16_t wKeyType,
    const uint8_t *pNewKey, uint16_t wNewKeyLength, uint16_t wNewKeyVersion),
    (pDataParams, wKeyNo, wKeyVersion, wKeyType, pNewKey, wNewKeyLength, wNewKeyVersion))
{
    ks_t *pKs = ks_find(pDataParams);

    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    if (wKeyNo >= pKs->wNumEntries)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    return ks_store(pKs, wKeyNo, ks_find_version(pKs, wKeyNo, wKeyVersion), wKeyType, pNewKey, wNewKeyLength,
        wNewKeyVersion);
}

uint16_t sim_keystore_get(void *pKeyStore, uint16_t wKeyNo, uint16_t wKeyVersion, uint8_t *pKey, uint8_t *pbKeyLen, uint16_t *pwKeyType)
{
    ks_t *pKs = ks_find(pKeyStore);
    int iPos;

    if (pKs == NULL)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_DATA_PARAMS);
    }
    if (wKeyNo >= pKs->wNumEntries)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_INVALID_PARAMETER);
    }
    iPos = ks_find_version(pKs, wKeyNo, wKeyVersion);
    if (pKs->pwKeyType[wKeyNo] == KEY_TYPE_INVALID || iPos < 0 || ks_pos(pKs, wKeyNo, (uint16_t)iPos)->bLen == 0)
    {
        return SIM_STATUS(COMP_KEYSTORE, ERR_KEY);
    }
    *pbKeyLen = ks_pos(pKs, wKeyNo, (uint16_t)iPos)->bLen;
    *pwKeyType = pKs->pwKeyType[wKeyNo];
    memcpy(pKey, ks_pos(pKs, wKeyNo, (uint16_t)iPos)->aKey, *pbKeyLen);
    return ERR_SUCCESS;
}
