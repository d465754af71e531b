/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The RD70x reader on USB, with its RC632 reader IC: the one port its BAL lists (RD70X_PORT_NAME),
 * its HAL with the firmware version and the IC's EEPROM, the hardware ISO14443-3A layer and the key
 * store it binds to its HAL. Opening the port powers the simulated reader's RF field (reader.c),
 * which is empty: no card lies on this reader. Its HAL is the simulated reader's HAL otherwise
 * (configuration, timing, field, protocol settings, and the IC's registers in rwd.c), and the
 * protocol and application layers stacked on it (stack.c) and its ISO14443-3A layer work as on the
 * simulator's HAL. Only its block is kept for the key store: no key entries are held in it.
 *
 * The EEPROM is 512 bytes, all 00 at start as the registers are; what Cmd_PcdWriteE2 writes,
 * Cmd_PcdReadE2 reads back while the process runs, whether or not the port was closed in between.
 * An access past its end is refused, and so is any command while the port is closed.
 */
#include <string.h>

#include "card.h"

#define RD70X_PORT_NAME             "USB Simulate 0"
#define RD70X_FW_VERSION            "RD70x V1.0"     /* fits the 16 bytes the program reads */
#define RD70X_E2_SIZE               0x200

#define RD70X_BAL_ID                ((COMP_BAL << 8) | 0x04)   /* the RD70x BAL's id (reader.c) */
#define RD70X_HAL_ID                ((COMP_HAL << 8) | 0x20)

static struct
{
    uint8_t bPortSet;
    uint8_t bOpen;
    uint8_t aE2[RD70X_E2_SIZE];
} s_rd70x;

/* ------------------------------------------------------------------------------------------ */
/* The RD70x BAL (the core's port calls of an RD70x BAL come here)                             */
/* ------------------------------------------------------------------------------------------ */

uint16_t sim_rd70x_port_list(uint16_t wPortBufSize, uint8_t *pPortNames, uint16_t *pwNumOfPorts)
{
    *pwNumOfPorts = 0;
    if (pPortNames == NULL || wPortBufSize < sizeof(RD70X_PORT_NAME))
    {
        return SIM_STATUS(COMP_BAL, ERR_BUFFER_OVERFLOW);
    }
    memcpy(pPortNames, RD70X_PORT_NAME, sizeof(RD70X_PORT_NAME));
    *pwNumOfPorts = 1;
    return ERR_SUCCESS;
}

uint16_t sim_rd70x_set_port(const char *pPortName)
{
    if (pPortName == NULL || strcmp(pPortName, RD70X_PORT_NAME) != 0)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_PARAMETER);
    }
    s_rd70x.bPortSet = 1;
    return ERR_SUCCESS;
}

uint16_t sim_rd70x_open_port(void)
{
    if (!s_rd70x.bPortSet)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    s_rd70x.bOpen = 1;
    g_sim.bOpen = 1;
    g_sim.bField = 1;
    g_sim.pCard = NULL;
    g_sim.bSliUidValid = 0;
    return ERR_SUCCESS;
}

uint16_t sim_rd70x_close_port(void)
{
    if (s_rd70x.bOpen)
    {
        s_rd70x.bOpen = 0;
        g_sim.bOpen = 0;
        g_sim.bField = 0;
        g_sim.pCard = NULL;
    }
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* HAL, ISO14443-3A layer and key store                                                        */
/* ------------------------------------------------------------------------------------------ */

static uint16_t rd70x_init(void *pDataParams, uint16_t wSizeOfDataParams, uint16_t wComp, void *pLower)
{
    sim_obj_t *pObj = sim_obj_init(pDataParams, wSizeOfDataParams, wComp);

    if (pObj == NULL)
    {
        return SIM_STATUS(wComp >> 8, ERR_INVALID_DATA_PARAMS);
    }
    pObj->apLower[0] = pLower;
    return ERR_SUCCESS;
}

SIM_EXPORT uint16_t phhalHw_Rd70x_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pBalDataParams,
    uint8_t *pTxBuffer, uint16_t wTxBufSize, uint8_t *pRxBuffer, uint16_t wRxBufSize)
{
    const sim_obj_t *pBal = sim_obj_find(pBalDataParams);

    (void)pTxBuffer; (void)wTxBufSize; (void)pRxBuffer; (void)wRxBufSize;
    if (pBal == NULL || pBal->wComp != RD70X_BAL_ID)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    return rd70x_init(pDataParams, wSizeOfDataParams, RD70X_HAL_ID, pBalDataParams);
}

SIM_EXPORT uint16_t phpalI14443p3a_Rd70x_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    return rd70x_init(pDataParams, wSizeOfDataParams, (COMP_PAL_ISO14443P3A << 8) | 3, pHalDataParams);
}

SIM_EXPORT uint16_t phKeyStore_Rc632_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    return rd70x_init(pDataParams, wSizeOfDataParams, (COMP_KEYSTORE << 8) | 2, pHalDataParams);
}

/* An RD70x HAL whose port is open. */
static uint16_t rd70x_check(void *pDataParams)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL || pObj->wComp != RD70X_HAL_ID)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_DATA_PARAMS);
    }
    return s_rd70x.bOpen ? ERR_SUCCESS : SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
}

SIM_LOGGED(phhalHw_Rd70x_Cmd_PcdGetFwVersion, (void *pDataParams, uint8_t *pFwVersion, uint8_t *pFwVersionLength),
    (pDataParams, pFwVersion, pFwVersionLength))
{
    uint16_t wStatus = rd70x_check(pDataParams);

    *pFwVersionLength = 0;
    if (wStatus == ERR_SUCCESS)
    {
        memcpy(pFwVersion, RD70X_FW_VERSION, sizeof(RD70X_FW_VERSION) - 1);
        *pFwVersionLength = sizeof(RD70X_FW_VERSION) - 1;
    }
    return wStatus;
}

static uint16_t e2_check(void *pDataParams, uint16_t wStartAddress, uint8_t bLength)
{
    uint16_t wStatus = rd70x_check(pDataParams);

    if (wStatus == ERR_SUCCESS && (uint32_t)wStartAddress + bLength > RD70X_E2_SIZE)
    {
        wStatus = SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    return wStatus;
}

SIM_LOGGED(phhalHw_Rd70x_Cmd_PcdReadE2, (void *pDataParams, uint16_t wStartAddress, uint8_t bLength, uint8_t *pData),
    (pDataParams, wStartAddress, bLength, pData))
{
    uint16_t wStatus = e2_check(pDataParams, wStartAddress, bLength);

    if (wStatus == ERR_SUCCESS)
    {
        memcpy(pData, &s_rd70x.aE2[wStartAddress], bLength);
    }
    return wStatus;
}

SIM_LOGGED(phhalHw_Rd70x_Cmd_PcdWriteE2, (void *pDataParams, uint16_t wStartAddress, uint8_t bLength, const uint8_t *pData),
    (pDataParams, wStartAddress, bLength, pData))
{
    uint16_t wStatus = e2_check(pDataParams, wStartAddress, bLength);

    if (wStatus == ERR_SUCCESS)
    {
        memcpy(&s_rd70x.aE2[wStartAddress], pData, bLength);
    }
    return wStatus;
}
