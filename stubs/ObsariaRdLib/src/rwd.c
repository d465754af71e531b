/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The reader IC's registers: the 64 addresses (0x00..0x3F) of the register table that the
 * reader module reads and writes. They are stored as written and read back as stored; they
 * steer nothing (the RF field is switched by FieldOn/FieldOff). They keep their values for the
 * whole process, as the reader keeps them while it stays powered.
 *
 * The MIFARE keys that the reader module downloads go to the key store (keystore.c), the one
 * the simulated reader's HAL and its Classic application layer were given at Init. Until the
 * Classic card family brings its sectors and trailers, phalMfc_Authenticate below is the least
 * a Classic authentication needs to use that key: a simulated Classic card still holds its
 * transport keys (A and B of every sector FF FF FF FF FF FF), and authentication compares the
 * key store's key with them. The Classic family replaces it with its own.
 */
#include <string.h>

#include "card.h"

#define RWD_NUM_REGISTERS           0x40

static uint8_t s_aRegisters[RWD_NUM_REGISTERS];

static uint16_t rwd_check(void *pDataParams, uint8_t bAddress)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL || (pObj->wComp >> 8) != COMP_HAL)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_DATA_PARAMS);
    }
    if (!g_sim.bOpen)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    if (bAddress >= RWD_NUM_REGISTERS)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    return ERR_SUCCESS;
}

SIM_EXPORT uint16_t phhalHw_ReadRegister(void *pDataParams, uint8_t bAddress, uint8_t *pValue)
{
    uint16_t wStatus = rwd_check(pDataParams, bAddress);

    if (wStatus == ERR_SUCCESS)
    {
        *pValue = s_aRegisters[bAddress];
    }
    return wStatus;
}

SIM_EXPORT uint16_t phhalHw_WriteRegister(void *pDataParams, uint8_t bAddress, uint8_t bValue)
{
    uint16_t wStatus = rwd_check(pDataParams, bAddress);

    if (wStatus == ERR_SUCCESS)
    {
        s_aRegisters[bAddress] = bValue;
    }
    return wStatus;
}

/* ------------------------------------------------------------------------------------------ */
/* Classic authentication with a key of the key store.                                        */
/* ------------------------------------------------------------------------------------------ */

#define RWD_AL_MFC                  ((COMP_AL << 8) | 0x01)     /* phalMfc_Sw_Init's id (stack.c) */
#define RWD_KEY_TYPE_MIFARE         0x0001
#define RWD_MFC_KEYA                0x0A
#define RWD_MFC_KEYB                0x0B
#define RWD_SAK_MIFARE_CLASSIC      0x08
#define RWD_MFC_KEY_LEN             6

static const uint8_t s_aTransportKey[RWD_MFC_KEY_LEN] = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

SIM_EXPORT uint16_t phalMfc_Authenticate(void *pDataParams, uint8_t bBlockNo, uint8_t bKeyType, uint16_t wKeyNumber,
    uint16_t wKeyVersion, const uint8_t *pUid, uint8_t bUidLength)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    const sim_profile_t *pProfile;
    uint8_t aKey[24];
    uint8_t bKeyLen;
    uint16_t wKeyType;
    uint16_t wStatus;

    (void)bBlockNo;
    if (pObj == NULL || pObj->wComp != RWD_AL_MFC)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (bKeyType != RWD_MFC_KEYA && bKeyType != RWD_MFC_KEYB)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    /* Only an active Classic card of that UID takes part. */
    if (pCard == NULL || pCard->eState != CARD_ACTIVE)
    {
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_IO_TIMEOUT);
    }
    pProfile = pCard->pProfile;
    if (!(pProfile->bSak & RWD_SAK_MIFARE_CLASSIC) || pUid == NULL || bUidLength < 4
        || memcmp(pUid + bUidLength - 4, pProfile->aUid + pProfile->bUidLen - 4, 4) != 0)
    {
        sim_card_unexpected(pCard);
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_IO_TIMEOUT);
    }
    wStatus = sim_keystore_get(pObj->apLower[1], wKeyNumber, wKeyVersion, aKey, &bKeyLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    /* A MIFARE entry holds key A, or keys A and B one after the other. */
    if (wKeyType != RWD_KEY_TYPE_MIFARE || (bKeyType == RWD_MFC_KEYB && bKeyLen < 2 * RWD_MFC_KEY_LEN))
    {
        return SIM_STATUS(COMP_AL, ERR_KEY);
    }
    if (memcmp(aKey + ((bKeyType == RWD_MFC_KEYB) ? RWD_MFC_KEY_LEN : 0), s_aTransportKey, RWD_MFC_KEY_LEN) != 0)
    {
        /* A card refused by the authentication drops out of the active state. */
        sim_card_unexpected(pCard);
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_AUTH_ERROR);
    }
    return ERR_SUCCESS;
}
