/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The PC/SC bus of the simulated reader. The reader shows two PC/SC interfaces: its SAM slot
 * (sam.c) and its contactless interface, PCSC_READER_NAME, which reaches the reader's one RF
 * field and the card in it. The core hands the PC/SC BAL's port calls here; each PC/SC BAL
 * remembers which of the two interfaces its port is.
 *
 * The contactless interface works as a PC/SC reader does. Opening its port connects to the
 * card: the reader powers the field (when the simulated reader's port has not already), brings
 * the card up, activates it (ISO14443-3A, and ISO14443-4 when the card has an ATS) and puts the
 * ATR built from it (PC/SC part 3) in the BAL's ATR buffer. The card on the reader is the one
 * the User field of a "Simulate ..." reader last named: it stays on the reader when that port
 * closes. With no card the port does not open. Only ISO14443A cards are served here.
 *
 * The PC/SC HAL exchanges what it is given in one of two modes, set by the HAL's
 * CURRENT_IS_14443_4_HEADER: 1 (as the HAL starts) is the normal mode, where the bytes are an APDU
 * to the reader: class FF is the reader's own (Get Data: UID or historical bytes), any other
 * goes in ISO14443-4 blocks to the card, which answers with its status word. 0 is the
 * transparent mode, where the bytes are the card's own frame: an ISO14443-4 block payload when
 * the card is in layer 4, else a raw ISO14443-3 frame; the answer is the card's as it is.
 */
#include <stdlib.h>
#include <string.h>

#include "card.h"

/* The program sorts PC/SC ports by reader model (SamX.GetReaderList): only a contactless model it
 * knows goes to the contactless list, and a name that starts with "Simulate" is opened by the
 * no-SAM stack, so the interface carries a known model's name after which "Simulate" follows. */
#define PCSC_READER_NAME            "Identiv uTrust 4701 F Simulate 0"

#define PCSC_BAL_ID                 ((COMP_BAL << 8) | 0x02)   /* the PC/SC BAL's id (reader.c) */
#define PCSC_HAL_ID                 ((COMP_HAL << 8) | 0x10)

/* What a PC/SC BAL's port is. */
#define PCSC_PORT_NONE              0
#define PCSC_PORT_SAM               1
#define PCSC_PORT_READER            2

/* Bal.PcscWin.Config */
#define PCSC_CFG_DEBUG_LEVEL        0xE000
#define PCSC_CFG_FSM_STATE_RESET    0xE001
#define PCSC_CFG_EMVCO_SUPPORT      0xE002
#define PCSC_CFG_EMVCO_START_FIELD  0xE003

#define HAL_CFG_14443_4_HEADER      0x0013  /* Hal.Config.CURRENT_IS_14443_4_HEADER */

/* PC/SC part 3 */
#define PCSC_CLA                    0xFF
#define PCSC_INS_GET_DATA           0xCA
#define SW_OK                       0x9000
#define SW_WRONG_LENGTH             0x6C00  /* | the right Le */
#define SW_NOT_SUPPORTED            0x6A81
#define SW_WRONG_P1P2               0x6B00
#define SW_INS_NOT_SUPPORTED        0x6D00
#define SW_CLA_NOT_SUPPORTED        0x6E00
#define ATR_MAX                     32

/* The ISO14443 layers this file drives (iso14443_3a.c, iso14443_4.c). */
uint16_t phpalI14443p3a_ActivateCard(void *pDataParams, const uint8_t *pUidIn, uint8_t bLenUidIn,
    uint8_t *pUidOut, uint8_t *pLenUidOut, uint8_t *pSak, uint8_t *pMoreCardsAvailable);
uint16_t phpalI14443p3a_Exchange(void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint16_t wTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength);
uint16_t phpalI14443p4a_Rats(void *pDataParams, uint8_t bFsdi, uint8_t bCid, uint8_t *pAts);
uint16_t phpalI14443p4_Exchange(void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint16_t wTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength);

/* Bal.PcscWin.DataParams_t */
typedef struct __attribute__((packed))
{
    uint16_t wId;
    uint8_t *pAtrBuffer;
    uint16_t wMaxAtrBufSize;
    uint16_t wAtrBufSize;
} pcsc_bal_params_t;

/* A PC/SC BAL: its port and, on the contactless interface, the connection. */
typedef struct
{
    uint8_t bPort;
    uint8_t bConnected;
} pcsc_bal_t;

/* The contactless interface's connection to the card. */
static struct
{
    uint8_t bPowered;                   /* the connection powered the simulated reader */
    uint8_t bHistLen;
    uint8_t aHist[15];                  /* historical bytes of the card's ATS */
    uint8_t aRx[SIM_RX_SIZE];           /* the answer that ref IntPtr outputs point to */
} s_reader;

static pcsc_bal_t *pcsc_bal(const void *pDataParams)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    return (pObj != NULL && pObj->wComp == PCSC_BAL_ID) ? (pcsc_bal_t *)pObj->pState : NULL;
}

static uint16_t pcsc_layer_init(void *pDataParams, uint16_t wSizeOfDataParams, uint16_t wComp, void *pLower0, void *pLower1)
{
    sim_obj_t *pObj = sim_obj_init(pDataParams, wSizeOfDataParams, wComp);

    if (pObj == NULL)
    {
        return SIM_STATUS(wComp >> 8, ERR_INVALID_DATA_PARAMS);
    }
    pObj->apLower[0] = pLower0;
    pObj->apLower[1] = pLower1;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Connecting to the card                                                                      */
/* ------------------------------------------------------------------------------------------ */

/* PC/SC part 3 ATR: 3B 8n 80 01, n historical bytes, TCK (XOR of T0 to the last historical
 * byte). A card with an ATS gives its ATS historical bytes; a storage card gives the RID
 * A0 00 00 03 06, the standard (03: ISO14443A part 3) and the card name its SAK stands for. */
static uint8_t pcsc_atr(uint8_t bSak, const uint8_t *pAts, uint8_t *pAtr)
{
    static const uint8_t aStorage[] = { 0x80, 0x4F, 0x0C, 0xA0, 0x00, 0x00, 0x03, 0x06, 0x03 };
    uint8_t bLen = 4;
    uint8_t bTck = 0;
    uint8_t i;

    s_reader.bHistLen = 0;
    if (pAts != NULL)
    {
        /* TL, T0, then TA, TB and TC as T0 says, then the historical bytes. */
        i = (uint8_t)(2 + ((pAts[1] >> 4) & 1) + ((pAts[1] >> 5) & 1) + ((pAts[1] >> 6) & 1));
        if (pAts[0] > i)
        {
            s_reader.bHistLen = (uint8_t)((pAts[0] - i > 15) ? 15 : pAts[0] - i);
            memcpy(s_reader.aHist, &pAts[i], s_reader.bHistLen);
        }
        memcpy(&pAtr[bLen], s_reader.aHist, s_reader.bHistLen);
        bLen = (uint8_t)(bLen + s_reader.bHistLen);
    }
    else
    {
        memcpy(&pAtr[bLen], aStorage, sizeof(aStorage));
        bLen = (uint8_t)(bLen + sizeof(aStorage));
        pAtr[bLen++] = 0x00;
        pAtr[bLen++] = (bSak == 0x08) ? 0x01 : (bSak == 0x18) ? 0x02 : (bSak == 0x00) ? 0x03 : 0x00;
        memset(&pAtr[bLen], 0, 4);
        bLen = (uint8_t)(bLen + 4);
    }
    pAtr[0] = 0x3B;
    pAtr[1] = (uint8_t)(0x80 | (bLen - 4));
    pAtr[2] = 0x80;
    pAtr[3] = 0x01;
    for (i = 1; i < bLen; i++)
    {
        bTck ^= pAtr[i];
    }
    pAtr[bLen++] = bTck;
    return bLen;
}

static void pcsc_power_off(void)
{
    if (s_reader.bPowered)
    {
        g_sim.bOpen = 0;
        g_sim.bField = 0;
        g_sim.pCard = NULL;
        s_reader.bPowered = 0;
    }
}

static uint16_t pcsc_connect(pcsc_bal_t *pBal, pcsc_bal_params_t *pParams)
{
    sim_card_t *pCard = g_sim.pCard;
    uint8_t aUid[10], aAts[20], aAtr[ATR_MAX];
    uint8_t bUidLen, bSak, bMore, bAtrLen;

    if (!g_sim.bOpen)
    {
        pCard = (g_sim.aUser[0] != 0) ? sim_card_get(g_sim.aUser) : NULL;
        if (pCard == NULL || pCard->pProfile->bTech != SIM_TECH_14443A)
        {
            return SIM_STATUS(COMP_BAL, ERR_IO_TIMEOUT);
        }
        g_sim.bOpen = 1;
        g_sim.pCard = pCard;
        g_sim.bSliUidValid = 0;
        s_reader.bPowered = 1;
    }
    /* The reader resets the field and brings the card up. */
    g_sim.bField = 1;
    if (pCard != NULL)
    {
        sim_card_power_on(pCard);
    }
    if (phpalI14443p3a_ActivateCard(NULL, NULL, 0, aUid, &bUidLen, &bSak, &bMore) != ERR_SUCCESS)
    {
        pcsc_power_off();
        return SIM_STATUS(COMP_BAL, ERR_IO_TIMEOUT);
    }
    bAtrLen = pcsc_atr(bSak, (phpalI14443p4a_Rats(NULL, 8, 0, aAts) == ERR_SUCCESS) ? aAts : NULL, aAtr);
    if (pParams->pAtrBuffer != NULL && bAtrLen <= pParams->wMaxAtrBufSize)
    {
        memcpy(pParams->pAtrBuffer, aAtr, bAtrLen);
        pParams->wAtrBufSize = bAtrLen;
    }
    pBal->bConnected = 1;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* The PC/SC BAL (the core's port calls of a PC/SC BAL come here)                              */
/* ------------------------------------------------------------------------------------------ */

SIM_EXPORT uint16_t phbalReg_PcscWin_Init(void *pDataParams, uint16_t wSizeOfDataParams, uint8_t *pAtrBuffer,
    uint16_t wAtrBufSize)
{
    sim_obj_t *pObj;
    pcsc_bal_params_t *pParams = (pcsc_bal_params_t *)pDataParams;

    if (wSizeOfDataParams < sizeof(pcsc_bal_params_t)
        || (pObj = sim_obj_init(pDataParams, wSizeOfDataParams, PCSC_BAL_ID)) == NULL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_DATA_PARAMS);
    }
    pObj->pState = calloc(1, sizeof(pcsc_bal_t));
    if (pObj->pState == NULL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERNAL_ERROR);
    }
    pParams->pAtrBuffer = pAtrBuffer;
    pParams->wMaxAtrBufSize = wAtrBufSize;
    pParams->wAtrBufSize = 0;
    return ERR_SUCCESS;
}

/* The SAM slot, then the contactless interface. */
uint16_t sim_pcsc_port_list(uint16_t wPortBufSize, uint8_t *pPortNames, uint16_t *pwNumOfPorts)
{
    uint16_t wStatus = sim_sam_port_list(wPortBufSize, pPortNames, pwNumOfPorts);
    size_t nUsed;

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    nUsed = strlen((const char *)pPortNames) + 1;
    if (nUsed + sizeof(PCSC_READER_NAME) > wPortBufSize)
    {
        return SIM_STATUS(COMP_BAL, ERR_BUFFER_OVERFLOW);
    }
    memcpy(&pPortNames[nUsed], PCSC_READER_NAME, sizeof(PCSC_READER_NAME));
    (*pwNumOfPorts)++;
    return ERR_SUCCESS;
}

uint16_t sim_pcsc_set_port(void *pDataParams, const char *pPortName)
{
    pcsc_bal_t *pBal = pcsc_bal(pDataParams);
    uint16_t wStatus;

    if (pBal == NULL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_DATA_PARAMS);
    }
    if (pPortName != NULL && strcmp(pPortName, PCSC_READER_NAME) == 0)
    {
        pBal->bPort = PCSC_PORT_READER;
        return ERR_SUCCESS;
    }
    wStatus = sim_sam_set_port(pPortName);
    pBal->bPort = (wStatus == ERR_SUCCESS) ? PCSC_PORT_SAM : PCSC_PORT_NONE;
    return wStatus;
}

uint16_t sim_pcsc_open_port(void *pDataParams)
{
    pcsc_bal_t *pBal = pcsc_bal(pDataParams);

    if (pBal == NULL || pBal->bPort == PCSC_PORT_NONE)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    return (pBal->bPort == PCSC_PORT_SAM) ? sim_sam_open_port() : pcsc_connect(pBal, (pcsc_bal_params_t *)pDataParams);
}

uint16_t sim_pcsc_close_port(void *pDataParams)
{
    pcsc_bal_t *pBal = pcsc_bal(pDataParams);

    if (pBal == NULL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_DATA_PARAMS);
    }
    if (pBal->bPort == PCSC_PORT_SAM)
    {
        return sim_sam_close_port();
    }
    if (pBal->bConnected)
    {
        pBal->bConnected = 0;
        pcsc_power_off();
    }
    return ERR_SUCCESS;
}

SIM_LOGGED(phbalReg_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL || (pObj->wComp >> 8) != COMP_BAL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_DATA_PARAMS);
    }
    if (pObj->wComp != PCSC_BAL_ID || (wConfig != PCSC_CFG_DEBUG_LEVEL && wConfig != PCSC_CFG_FSM_STATE_RESET
        && wConfig != PCSC_CFG_EMVCO_SUPPORT && wConfig != PCSC_CFG_EMVCO_START_FIELD))
    {
        return SIM_STATUS(COMP_BAL, ERR_UNSUPPORTED_PARAMETER);
    }
    if (sim_cfg_set(&pObj->sCfg, wConfig, wValue) != ERR_SUCCESS)
    {
        return SIM_STATUS(COMP_BAL, ERR_BUFFER_OVERFLOW);
    }
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Exchange                                                                                    */
/* ------------------------------------------------------------------------------------------ */

/* Answers an APDU the reader handles itself (class FF) with its data and status word. */
static void pcsc_reader_apdu(const sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    const uint8_t *pData = NULL;
    uint16_t wSw = SW_OK;
    uint16_t wLen = 0;

    if (wTxLen < 4 || pTx[1] != PCSC_INS_GET_DATA)
    {
        wSw = SW_INS_NOT_SUPPORTED;
    }
    else if (pTx[3] != 0x00 || pTx[2] > 0x01)
    {
        wSw = SW_WRONG_P1P2;
    }
    else if (pTx[2] == 0x00)
    {
        pData = pCard->pProfile->aUid;
        wLen = pCard->pProfile->bUidLen;
    }
    else if (pCard->bLayer4)
    {
        pData = s_reader.aHist;
        wLen = s_reader.bHistLen;
    }
    else
    {
        wSw = SW_NOT_SUPPORTED;
    }
    /* An Le shorter than the data is answered with the right one. */
    if (pData != NULL && wTxLen == 5 && pTx[4] != 0 && pTx[4] < wLen)
    {
        wSw = (uint16_t)(SW_WRONG_LENGTH | wLen);
        wLen = 0;
    }
    if (pData != NULL)
    {
        memcpy(pRx, pData, wLen);
    }
    pRx[wLen] = (uint8_t)(wSw >> 8);
    pRx[wLen + 1] = (uint8_t)wSw;
    *pwRxLen = (uint16_t)(wLen + 2);
}

/* What the contactless interface sends on from the PC/SC BAL of pBalDataParams. */
static uint16_t pcsc_exchange(void *pBalDataParams, uint16_t wOption, const uint8_t *pTx, uint16_t wTxLen,
    uint8_t **ppRx, uint16_t *pwRxLen)
{
    const pcsc_bal_t *pBal = pcsc_bal(pBalDataParams);
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    uint16_t wMode = 1;
    int bLayer4;

    *ppRx = s_reader.aRx;
    *pwRxLen = 0;
    if (pBal == NULL || pBal->bPort != PCSC_PORT_READER || !pBal->bConnected)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    if (pCard == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
    }
    bLayer4 = pCard->eState == CARD_ACTIVE && pCard->bLayer4;
    sim_cfg_get(&g_sim.sHalCfg, HAL_CFG_14443_4_HEADER, &wMode);
    if (wMode == 0)
    {
        return bLayer4 ? phpalI14443p4_Exchange(NULL, wOption, pTx, wTxLen, ppRx, pwRxLen)
                       : phpalI14443p3a_Exchange(NULL, wOption, pTx, wTxLen, ppRx, pwRxLen);
    }
    if (wTxLen >= 1 && pTx[0] == PCSC_CLA)
    {
        pcsc_reader_apdu(pCard, pTx, wTxLen, s_reader.aRx, pwRxLen);
        return ERR_SUCCESS;
    }
    if (!bLayer4)
    {
        s_reader.aRx[0] = (uint8_t)(SW_CLA_NOT_SUPPORTED >> 8);
        s_reader.aRx[1] = (uint8_t)SW_CLA_NOT_SUPPORTED;
        *pwRxLen = 2;
        return ERR_SUCCESS;
    }
    return phpalI14443p4_Exchange(NULL, EXCHANGE_DEFAULT, pTx, wTxLen, ppRx, pwRxLen);
}

/* The BAL exchange: on the contactless interface's port what the interface sends on, on the
 * other ports of a PC/SC BAL an APDU to the SAM (sam.c). */
SIM_LOGGED(phbalReg_Exchange, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer, uint16_t wTxLength,
    uint16_t wRxBufSize, uint8_t *pRxBuffer, uint16_t *pwRxLength),
    (pDataParams, wOption, pTxBuffer, wTxLength, wRxBufSize, pRxBuffer, pwRxLength))
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    const pcsc_bal_t *pBal = pcsc_bal(pDataParams);
    uint8_t *pRx;
    uint16_t wStatus;

    *pwRxLength = 0;
    if (pObj == NULL || (pObj->wComp >> 8) != COMP_BAL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INVALID_DATA_PARAMS);
    }
    if (pBal == NULL)
    {
        return SIM_STATUS(COMP_BAL, ERR_INTERFACE_ERROR);
    }
    if (pBal->bPort != PCSC_PORT_READER)
    {
        return sim_sam_exchange(pTxBuffer, wTxLength, wRxBufSize, pRxBuffer, pwRxLength);
    }
    wStatus = pcsc_exchange(pDataParams, wOption, pTxBuffer, wTxLength, &pRx, pwRxLength);
    if (wStatus == ERR_SUCCESS && *pwRxLength > wRxBufSize)
    {
        *pwRxLength = 0;
        return SIM_STATUS(COMP_BAL, ERR_BUFFER_OVERFLOW);
    }
    memcpy(pRxBuffer, pRx, *pwRxLength);
    return wStatus;
}

/* ------------------------------------------------------------------------------------------ */
/* The PC/SC HAL and the protocol layers on it                                                 */
/* ------------------------------------------------------------------------------------------ */

SIM_EXPORT uint16_t phhalHw_Pcsc_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pBalDataParams,
    void *pKeyStoreDataParams, uint8_t *pTxBuffer, uint16_t wTxBufSize, uint8_t *pRxBuffer, uint16_t wRxBufSize)
{
    (void)pTxBuffer; (void)wTxBufSize; (void)pRxBuffer; (void)wRxBufSize;
    if (pcsc_bal(pBalDataParams) == NULL)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    /* A new PC/SC HAL starts in the normal mode. */
    sim_cfg_set(&g_sim.sHalCfg, HAL_CFG_14443_4_HEADER, 1);
    return pcsc_layer_init(pDataParams, wSizeOfDataParams, PCSC_HAL_ID, pBalDataParams, pKeyStoreDataParams);
}

/* Only the PC/SC HAL exchanges bytes as they are; the simulator's HAL is driven through its
 * protocol layers. */
SIM_LOGGED_EXCHANGE(phhalHw_Exchange, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer, uint16_t wTxLength,
    uint8_t **ppRxBuffer, uint16_t *pRxLength), (pDataParams, wOption, pTxBuffer, wTxLength, ppRxBuffer, pRxLength))
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    *pRxLength = 0;
    if (pObj == NULL || (pObj->wComp >> 8) != COMP_HAL)
    {
        return SIM_STATUS(COMP_HAL, ERR_INVALID_DATA_PARAMS);
    }
    if (pObj->wComp != PCSC_HAL_ID)
    {
        return SIM_STATUS(COMP_HAL, ERR_INTERFACE_ERROR);
    }
    return pcsc_exchange(pObj->apLower[0], wOption, pTxBuffer, wTxLength, ppRxBuffer, pRxLength);
}

SIM_EXPORT uint16_t phpalI14443p3a_Pcsc_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    return pcsc_layer_init(pDataParams, wSizeOfDataParams, (COMP_PAL_ISO14443P3A << 8) | 2, pHalDataParams, NULL);
}

SIM_EXPORT uint16_t phpalI14443p4_Pcsc_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    return pcsc_layer_init(pDataParams, wSizeOfDataParams, (COMP_PAL_ISO14443P4 << 8) | 2, pHalDataParams, NULL);
}

SIM_EXPORT uint16_t phpalI14443p4a_Pcsc_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    return pcsc_layer_init(pDataParams, wSizeOfDataParams, (COMP_PAL_ISO14443P4A << 8) | 2, pHalDataParams, NULL);
}

SIM_EXPORT uint16_t phpalMifare_Pcsc_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams,
    void *pI14443p4DataParams)
{
    return pcsc_layer_init(pDataParams, wSizeOfDataParams, (COMP_PAL_MIFARE << 8) | 2, pHalDataParams, pI14443p4DataParams);
}

/* The MIFARE protocol layer's settings (exchange mode, debug level, direct commands) are kept
 * with the layer. */
SIM_LOGGED(phpalMifare_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL || (pObj->wComp >> 8) != COMP_PAL_MIFARE)
    {
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_INVALID_DATA_PARAMS);
    }
    if (sim_cfg_set(&pObj->sCfg, wConfig, wValue) != ERR_SUCCESS)
    {
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_UNSUPPORTED_PARAMETER);
    }
    return ERR_SUCCESS;
}
