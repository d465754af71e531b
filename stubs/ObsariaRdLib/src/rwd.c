/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The reader IC's registers: the 64 addresses (0x00..0x3F) of the register table that the
 * reader module reads and writes, and the SAM in X mode through its RC commands (sam_x.c). They
 * are stored as written and read back as stored; they steer nothing (the RF field is switched by
 * FieldOn/FieldOff). They keep their values for the whole process, as the reader keeps them
 * while it stays powered.
 *
 * The MIFARE keys that the reader module downloads go to the key store (keystore.c), the one
 * the simulated reader's HAL and its Classic application layer were given at Init, so Classic
 * authentication (mfc.c) compares that key with the sector trailer's.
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

SIM_LOGGED(phhalHw_ReadRegister, (void *pDataParams, uint8_t bAddress, uint8_t *pValue), (pDataParams, bAddress, pValue))
{
    uint16_t wStatus = rwd_check(pDataParams, bAddress);

    if (wStatus == ERR_SUCCESS)
    {
        *pValue = s_aRegisters[bAddress];
    }
    return wStatus;
}

SIM_LOGGED(phhalHw_WriteRegister, (void *pDataParams, uint8_t bAddress, uint8_t bValue), (pDataParams, bAddress, bValue))
{
    uint16_t wStatus = rwd_check(pDataParams, bAddress);

    if (wStatus == ERR_SUCCESS)
    {
        s_aRegisters[bAddress] = bValue;
    }
    return wStatus;
}

/* The register at bAddress, or NULL for an address the IC lacks (the SAM's RC commands). */
uint8_t *sim_rwd_register(uint8_t bAddress)
{
    return (bAddress < RWD_NUM_REGISTERS) ? &s_aRegisters[bAddress] : NULL;
}
