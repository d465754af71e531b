/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The core: the object registry, the simulated reader behind the socket BAL (port, open/close,
 * the reader lists), the HAL (configuration, timing, RF field, protocol settings) and the log:
 * the callback the program registered, which each export of a registered component calls with
 * its name on entry and its status on leave (SIM_LOGGED in sim.h).
 */
#include <stdlib.h>
#include <string.h>

#include "card.h"

sim_reader_t g_sim;

/* BAL variants, the low byte of the id written into the BAL's DataParams. */
#define BAL_SOCKETWIN   1
#define BAL_PCSCWIN     2
#define BAL_SERIALWIN   3
#define BAL_RD70XUSBWIN 4

/* ------------------------------------------------------------------------------------------ */
/* Registry                                                                                    */
/* ------------------------------------------------------------------------------------------ */

static sim_obj_t *s_pObjs;
static size_t     s_nObjs;
static size_t     s_nObjsMax;

sim_obj_t *sim_obj_find(const void *pDataParams)
{
    size_t i;

    for (i = 0; i < s_nObjs; i++)
    {
        if (s_pObjs[i].pDataParams == pDataParams)
        {
            return &s_pObjs[i];
        }
    }
    return NULL;
}

sim_obj_t *sim_obj_init(void *pDataParams, uint16_t wSizeOfDataParams, uint16_t wComp)
{
    sim_obj_t *pObj;

    if (pDataParams == NULL || wSizeOfDataParams == 1)
    {
        return NULL;
    }
    pObj = sim_obj_find(pDataParams);
    if (pObj == NULL)
    {
        if (s_nObjs == s_nObjsMax)
        {
            size_t nMax = s_nObjsMax ? s_nObjsMax * 2 : 256;
            sim_obj_t *pNew = (sim_obj_t *)realloc(s_pObjs, nMax * sizeof(sim_obj_t));
            if (pNew == NULL)
            {
                return NULL;
            }
            s_pObjs = pNew;
            s_nObjsMax = nMax;
        }
        pObj = &s_pObjs[s_nObjs++];
    }
    else
    {
        free(pObj->pState);
    }
    memset(pObj, 0, sizeof(*pObj));
    pObj->pDataParams = pDataParams;
    pObj->wComp = wComp;
    if (wSizeOfDataParams != 0)
    {
        memcpy(pDataParams, &wComp, sizeof(wComp));
    }
    return pObj;
}

uint16_t sim_cfg_set(sim_cfg_t *pCfg, uint16_t wId, uint16_t wValue)
{
    uint8_t i;

    for (i = 0; i < pCfg->bCount; i++)
    {
        if (pCfg->awId[i] == wId)
        {
            pCfg->awValue[i] = wValue;
            return ERR_SUCCESS;
        }
    }
    if (pCfg->bCount == SIM_MAX_CFG)
    {
        return ERR_BUFFER_OVERFLOW;
    }
    pCfg->awId[pCfg->bCount] = wId;
    pCfg->awValue[pCfg->bCount++] = wValue;
    return ERR_SUCCESS;
}

int sim_cfg_get(const sim_cfg_t *pCfg, uint16_t wId, uint16_t *pwValue)
{
    uint8_t i;

    for (i = 0; i < pCfg->bCount; i++)
    {
        if (pCfg->awId[i] == wId)
        {
            *pwValue = pCfg->awValue[i];
            return 1;
        }
    }
    return 0;
}

uint16_t sim_obj_set_config(void *pDataParams, uint8_t bComp, uint16_t wConfig, uint16_t wValue)
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL)
    {
        return SIM_STATUS(bComp, ERR_INVALID_DATA_PARAMS);
    }
    return (sim_cfg_set(&pObj->sCfg, wConfig, wValue) == ERR_SUCCESS) ? ERR_SUCCESS : SIM_STATUS(bComp, ERR_UNSUPPORTED_PARAMETER);
}

uint16_t sim_obj_get_config(void *pDataParams, uint8_t bComp, uint16_t wConfig, uint16_t *pwValue)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL)
    {
        return SIM_STATUS(bComp, ERR_INVALID_DATA_PARAMS);
    }
    if (!sim_cfg_get(&pObj->sCfg, wConfig, pwValue))
    {
        *pwValue = 0;
    }
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Helpers of the exchange functions                                                           */
/* ------------------------------------------------------------------------------------------ */

struct sim_card *sim_field_card(uint8_t bTech)
{
    if (!g_sim.bOpen || !g_sim.bField || g_sim.pCard == NULL || g_sim.pCard->pProfile->bTech != bTech)
    {
        return NULL;
    }
    return g_sim.pCard;
}

void sim_clock(uint8_t bTech, uint16_t wTxBytes, uint16_t wRxBytes)
{
    /* Bit time in ns: 106 kbit/s for ISO14443A, 26.48 kbit/s for ISO15693 and EPC/UID; a byte
     * is 9 bits with parity (ISO14443A) or 8 (the others). */
    uint32_t dwBitNs = (bTech == SIM_TECH_14443A) ? 9440 : 37760;
    uint32_t dwBits = (uint32_t)(wTxBytes + wRxBytes) * ((bTech == SIM_TECH_14443A) ? 9 : 8);
    uint32_t dwResponseUs = (bTech == SIM_TECH_14443A) ? 86 : 320;

    g_sim.dwLastUs = (uint32_t)(((uint64_t)dwBits * dwBitNs) / 1000) + (wRxBytes ? dwResponseUs : 0);
}

int sim_buffer_tx(uint16_t wOption, const uint8_t *pTx, uint16_t wTxLen, uint16_t wComp, uint16_t *pwStatus)
{
    *pwStatus = ERR_SUCCESS;
    if (!(wOption & EXCHANGE_LEAVE_BUFFER_BIT))
    {
        g_sim.wTxBufLen = 0;
    }
    if ((uint32_t)g_sim.wTxBufLen + wTxLen > sizeof(g_sim.aTxBuf))
    {
        g_sim.wTxBufLen = 0;
        *pwStatus = SIM_STATUS(wComp, ERR_BUFFER_OVERFLOW);
        return 0;
    }
    if (wTxLen > 0 && pTx != NULL)
    {
        memcpy(&g_sim.aTxBuf[g_sim.wTxBufLen], pTx, wTxLen);
        g_sim.wTxBufLen = (uint16_t)(g_sim.wTxBufLen + wTxLen);
    }
    return (wOption & EXCHANGE_BUFFERED_BIT) ? 0 : 1;
}

uint16_t sim_crc_a(const uint8_t *pData, uint16_t wLen)
{
    uint16_t wCrc = 0x6363;
    uint16_t i;

    for (i = 0; i < wLen; i++)
    {
        uint8_t b = (uint8_t)(pData[i] ^ (uint8_t)(wCrc & 0xFF));
        b = (uint8_t)(b ^ (b << 4));
        wCrc = (uint16_t)((wCrc >> 8) ^ ((uint16_t)b << 8) ^ ((uint16_t)b << 3) ^ (b >> 4));
    }
    return wCrc;
}

void sim_random(uint32_t *pdwSeed, uint8_t *pOut, uint8_t bLen)
{
    while (bLen-- > 0)
    {
        *pdwSeed = *pdwSeed * 1103515245u + 12345u;
        *pOut++ = (uint8_t)(*pdwSeed >> 16);
    }
}

/* ------------------------------------------------------------------------------------------ */
/* BAL: the socket the simulator is reached by, and the lists of the other readers            */
/* ------------------------------------------------------------------------------------------ */

static uint16_t bal_init(void *pDataParams, uint16_t wSizeOfDataParams, uint8_t bVariant)
{
    if (sim_obj_init(pDataParams, wSizeOfDataParams, (uint16_t)((COMP_BAL << 8) | bVariant)) == NULL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_DATA_PARAMS);
    }
    return ERR_SUCCESS;
}

static int bal_is_socket(const void *pDataParams)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    return pObj != NULL && pObj->wComp == ((COMP_BAL << 8) | BAL_SOCKETWIN);
}

/* The PC/SC BAL reaches the SAM in the reader's slot and its contactless interface (pcsc.c). */
static int bal_is_pcsc(const void *pDataParams)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    return pObj != NULL && pObj->wComp == ((COMP_BAL << 8) | BAL_PCSCWIN);
}

/* The RD70x BAL reaches the RD70x reader (rd70x.c). */
static int bal_is_rd70x(const void *pDataParams)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    return pObj != NULL && pObj->wComp == ((COMP_BAL << 8) | BAL_RD70XUSBWIN);
}

SIM_EXPORT uint16_t phbalReg_SocketWin_Init(void *pDataParams, uint16_t wSizeOfDataParams, uint8_t bMode,
    uint16_t wTxBufSize, uint8_t *pTxBuffer, uint16_t wWsaBufferSize, uint8_t *pWsaBuffer)
{
    (void)bMode; (void)wTxBufSize; (void)pTxBuffer; (void)wWsaBufferSize; (void)pWsaBuffer;
    return bal_init(pDataParams, wSizeOfDataParams, BAL_SOCKETWIN);
}

SIM_EXPORT uint16_t phbalReg_SerialWin_Init(void *pDataParams, uint16_t wSizeOfDataParams)
{
    return bal_init(pDataParams, wSizeOfDataParams, BAL_SERIALWIN);
}

SIM_EXPORT uint16_t phbalReg_Rd70xUsbWin_Init(void *pDataParams, uint16_t wSizeOfDataParams)
{
    return bal_init(pDataParams, wSizeOfDataParams, BAL_RD70XUSBWIN);
}

/* No serial reader is attached to this machine: its list is empty. PC/SC lists the simulated
 * reader's SAM slot and contactless interface, the RD70x BAL the RD70x reader's port. */
SIM_LOGGED(phbalReg_GetPortList, (void *pDataParams, uint16_t wPortBufSize, uint8_t *pPortNames, uint16_t *pwNumOfPorts),
    (pDataParams, wPortBufSize, pPortNames, pwNumOfPorts))
{
    (void)wPortBufSize;
    if (sim_obj_find(pDataParams) == NULL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_DATA_PARAMS);
    }
    if (bal_is_pcsc(pDataParams))
    {
        return sim_pcsc_port_list(wPortBufSize, pPortNames, pwNumOfPorts);
    }
    if (bal_is_rd70x(pDataParams))
    {
        return sim_rd70x_port_list(wPortBufSize, pPortNames, pwNumOfPorts);
    }
    if (pPortNames != NULL && wPortBufSize > 0)
    {
        pPortNames[0] = 0;
    }
    *pwNumOfPorts = 0;
    return ERR_SUCCESS;
}

static void copy_field(char *pDst, const char *pSrc)
{
    strncpy(pDst, pSrc, SIM_PORT_FIELD - 1);
    pDst[SIM_PORT_FIELD - 1] = 0;
}

/* The socket port is "host\0port\0card": the simulator's address and the card in its field. */
SIM_LOGGED(phbalReg_SetPort, (void *pDataParams, const char *pPortName), (pDataParams, pPortName))
{
    const char *pPort;
    const char *pUser;

    if (bal_is_pcsc(pDataParams))
    {
        return sim_pcsc_set_port(pDataParams, pPortName);
    }
    if (bal_is_rd70x(pDataParams))
    {
        return sim_rd70x_set_port(pPortName);
    }
    if (!bal_is_socket(pDataParams))
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    if (pPortName == NULL || pPortName[0] == 0)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_PARAMETER);
    }
    pPort = pPortName + strlen(pPortName) + 1;
    pUser = pPort + strlen(pPort) + 1;
    if (pUser[0] != 0 && sim_card_get(pUser) == NULL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_PARAMETER);
    }
    copy_field(g_sim.aUser, pUser);
    g_sim.bPortSet = 1;
    return ERR_SUCCESS;
}

SIM_LOGGED(phbalReg_OpenPort, (void *pDataParams), (pDataParams))
{
    if (bal_is_pcsc(pDataParams))
    {
        return sim_pcsc_open_port(pDataParams);
    }
    if (bal_is_rd70x(pDataParams))
    {
        return sim_rd70x_open_port();
    }
    if (!bal_is_socket(pDataParams) || !g_sim.bPortSet)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    g_sim.bOpen = 1;
    g_sim.bField = 1;
    g_sim.pCard = (g_sim.aUser[0] != 0) ? sim_card_get(g_sim.aUser) : NULL;
    if (g_sim.pCard != NULL)
    {
        sim_card_power_on(g_sim.pCard);
    }
    g_sim.bSliUidValid = 0;
    return ERR_SUCCESS;
}

SIM_LOGGED(phbalReg_ClosePort, (void *pDataParams), (pDataParams))
{
    if (bal_is_pcsc(pDataParams))
    {
        return sim_pcsc_close_port(pDataParams);
    }
    if (bal_is_rd70x(pDataParams))
    {
        return sim_rd70x_close_port();
    }
    if (!bal_is_socket(pDataParams))
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    g_sim.bOpen = 0;
    g_sim.bField = 0;
    g_sim.pCard = NULL;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* HAL                                                                                         */
/* ------------------------------------------------------------------------------------------ */

static void hal_protocol_defaults(void)
{
    sim_cfg_set(&g_sim.sHalCfg, HAL_CFG_TXCRC, 1);
    sim_cfg_set(&g_sim.sHalCfg, HAL_CFG_RXCRC, 1);
    sim_cfg_set(&g_sim.sHalCfg, HAL_CFG_TXLASTBITS, 0);
    sim_cfg_set(&g_sim.sHalCfg, HAL_CFG_PARITY, 1);
}

static uint16_t hal_init(void *pDataParams, uint16_t wSizeOfDataParams, void *pLower0, void *pLower1)
{
    sim_obj_t *pObj = sim_obj_init(pDataParams, wSizeOfDataParams, COMP_HAL << 8);

    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_DATA_PARAMS);
    }
    pObj->apLower[0] = pLower0;
    pObj->apLower[1] = pLower1;
    hal_protocol_defaults();
    return ERR_SUCCESS;
}

SIM_EXPORT uint16_t phhalHw_RdCardSim_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pBalDataParams,
    void *pKeyStoreDataParams)
{
    return hal_init(pDataParams, wSizeOfDataParams, pBalDataParams, pKeyStoreDataParams);
}

SIM_EXPORT uint16_t phhalHw_MfcCrypto_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams,
    uint8_t *pTxBuffer, uint16_t wTxBufSize)
{
    (void)pTxBuffer; (void)wTxBufSize;
    return hal_init(pDataParams, wSizeOfDataParams, pHalDataParams, NULL);
}

SIM_LOGGED(phhalHw_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    (void)pDataParams;
    if (wConfig == HAL_CFG_TIMING_MODE)
    {
        g_sim.dwLastUs = 0;
    }
    if (sim_cfg_set(&g_sim.sHalCfg, wConfig, wValue) != ERR_SUCCESS)
    {
        return SIM_STATUS(COMP_HAL, ERR_UNSUPPORTED_PARAMETER);
    }
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_GetConfig, (void *pDataParams, uint16_t wConfig, uint16_t *pwValue), (pDataParams, wConfig, pwValue))
{
    if (sim_sam_hal_config(pDataParams, wConfig, pwValue))
    {
        return ERR_SUCCESS;
    }
    switch (wConfig)
    {
    case HAL_CFG_TIMING_US:
        if (g_sim.dwLastUs > 0xFFFF)
        {
            return SIM_STATUS(COMP_HAL, ERR_PARAMETER_OVERFLOW);
        }
        *pwValue = (uint16_t)g_sim.dwLastUs;
        return ERR_SUCCESS;
    case HAL_CFG_TIMING_MS:
        *pwValue = (uint16_t)((g_sim.dwLastUs + 999) / 1000);
        return ERR_SUCCESS;
    default:
        if (!sim_cfg_get(&g_sim.sHalCfg, wConfig, pwValue))
        {
            *pwValue = 0;
        }
        return ERR_SUCCESS;
    }
}

SIM_LOGGED(phhalHw_ApplyProtocolSettings, (void *pDataParams, uint8_t bCardType), (pDataParams, bCardType))
{
    (void)pDataParams; (void)bCardType;
    if (!g_sim.bOpen)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    hal_protocol_defaults();
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_FieldOn, (void *pDataParams), (pDataParams))
{
    (void)pDataParams;
    if (!g_sim.bOpen)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    if (!g_sim.bField && g_sim.pCard != NULL)
    {
        sim_card_power_on(g_sim.pCard);
    }
    g_sim.bField = 1;
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_FieldOff, (void *pDataParams), (pDataParams))
{
    (void)pDataParams;
    if (!g_sim.bOpen)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    g_sim.bField = 0;
    return ERR_SUCCESS;
}

SIM_LOGGED(phhalHw_FieldReset, (void *pDataParams), (pDataParams))
{
    uint16_t wStatus = phhalHw_FieldOff(pDataParams);

    return (wStatus != ERR_SUCCESS) ? wStatus : phhalHw_FieldOn(pDataParams);
}

/* ------------------------------------------------------------------------------------------ */
/* Log: the program's callback and the entries it registered per component                    */
/* ------------------------------------------------------------------------------------------ */

/* The layouts BraviNor.Log marshals with Pack = 1 (LogEntryInt_t, RegisterEntryInt_t): 20 and 22
 * bytes with 64-bit pointers. */
typedef struct __attribute__((packed))
{
    uint8_t     bLogType;
    const char *pString;
    const void *pData;
    uint16_t    wDataLen;
    uint8_t     bDataType;
} log_entry_t;

typedef struct __attribute__((packed))
{
    void        *pDataParams;
    log_entry_t *pLogEntries;
    uint16_t     wNumEntries;
    uint16_t     wMaxEntries;
    uint16_t     wLogEntriesStart;
} log_register_t;

#define LOG_TYPE_INFO       0x00
#define LOG_TYPE_DEBUG      0x03
#define LOG_DATA_BUFFER     0x00
#define LOG_DATA_VALUE      0x01    /* pData points at a number, least significant byte first */

typedef void (*log_callback_t)(void *pDataParams, uint8_t bOption, log_entry_t *pEntries, uint16_t wEntries);

static log_callback_t  s_pfnLog;
static log_register_t *s_pLogRegister;
static uint16_t        s_wLogRegisterMax;

/* The register entry of pDataParams, else the first free one (the table fills from its start);
 * NULL when the table is full. */
static log_register_t *log_slot(const void *pDataParams)
{
    uint16_t i;

    for (i = 0; i < s_wLogRegisterMax; i++)
    {
        if (s_pLogRegister[i].pDataParams == pDataParams || s_pLogRegister[i].pDataParams == NULL)
        {
            return &s_pLogRegister[i];
        }
    }
    return NULL;
}

static void log_add(log_register_t *pReg, uint8_t bLogType, const char *pName, const void *pData, uint16_t wLen,
    uint8_t bDataType)
{
    if (pReg->wNumEntries < pReg->wMaxEntries)
    {
        log_entry_t *pEntry = &pReg->pLogEntries[pReg->wNumEntries];

        pEntry->bLogType = bLogType;
        pEntry->pString = pName;
        pEntry->pData = pData;
        pEntry->wDataLen = wLen;
        pEntry->bDataType = bDataType;
        pReg->wNumEntries++;
    }
}

void sim_log(void *pDataParams, uint8_t bOption, const char *pFunction, const uint16_t *pwValue, const uint8_t *pData,
    uint16_t wLen)
{
    log_register_t *pReg = log_slot(pDataParams);

    if (s_pfnLog == NULL || pDataParams == NULL || pReg == NULL || pReg->pDataParams != pDataParams)
    {
        return;
    }
    pReg->wNumEntries = 0;
    log_add(pReg, LOG_TYPE_INFO, pFunction, NULL, 0, LOG_DATA_BUFFER);
    if (bOption == LOG_ENTER && pwValue != NULL)
    {
        log_add(pReg, LOG_TYPE_DEBUG, "wOption", pwValue, 2, LOG_DATA_VALUE);
    }
    if (pData != NULL && wLen > 0)
    {
        log_add(pReg, LOG_TYPE_DEBUG, (bOption == LOG_ENTER) ? "pTxBuffer" : "ppRxBuffer", pData, wLen, LOG_DATA_BUFFER);
    }
    if (bOption == LOG_LEAVE)
    {
        log_add(pReg, LOG_TYPE_INFO, "status", pwValue, 2, LOG_DATA_VALUE);
    }
    s_pfnLog(pDataParams, bOption, pReg->pLogEntries, pReg->wNumEntries);
}

/* The callback gets the entries of the component that reports, in the array it registered;
 * the register table is the program's and holds one entry per component. */
SIM_EXPORT uint16_t phLog_Init(void *pLogCallback, void *pRegisterEntries, uint16_t wNumRegisterEntries)
{
    s_pfnLog = (log_callback_t)pLogCallback;
    s_pLogRegister = (log_register_t *)pRegisterEntries;
    s_wLogRegisterMax = (pRegisterEntries != NULL) ? wNumRegisterEntries : 0;
    return ERR_SUCCESS;
}

/* A component registered again takes its new entries; a full table is refused. */
SIM_EXPORT uint16_t phLog_Register(void *pDataParams, void *pLogEntries, uint16_t wNumEntries)
{
    log_register_t *pReg = log_slot(pDataParams);

    if (pReg == NULL)
    {
        return ERR_BUFFER_OVERFLOW;
    }
    pReg->pDataParams = pDataParams;
    pReg->pLogEntries = (log_entry_t *)pLogEntries;
    pReg->wNumEntries = 0;
    pReg->wMaxEntries = wNumEntries;
    pReg->wLogEntriesStart = 0;
    return ERR_SUCCESS;
}
