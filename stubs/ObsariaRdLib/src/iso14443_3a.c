/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * ISO14443-3 type A: request, wake-up, anticollision and select per cascade level, halt, and
 * raw frames. The card in the field follows the ISO14443-3 states: REQA wakes it only from
 * IDLE, WUPA also from HALT, and a frame it does not expect sends it back to IDLE (or HALT).
 */
#include <string.h>

#include "card.h"

#define P3A_TIMEOUT     SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT)
#define P3A_INVALID     SIM_STATUS(COMP_PAL_ISO14443P3A, ERR_INVALID_PARAMETER)

#define CMD_REQA        0x26
#define CMD_WUPA        0x52
#define CMD_HLTA        0x50
#define CMD_RATS        0xE0
#define SAK_UID_NOT_COMPLETE 0x04

static int cascade_index(uint8_t bCascadeLevel)
{
    switch (bCascadeLevel)
    {
    case 0x93: return 0;
    case 0x95: return 1;
    case 0x97: return 2;
    default:   return -1;
    }
}

static uint16_t card_request(int bWakeUp, uint8_t *pAtqA)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);

    sim_clock(SIM_TECH_14443A, 1, 0);
    if (pCard == NULL)
    {
        return P3A_TIMEOUT;
    }
    if (pCard->eState == CARD_IDLE || (bWakeUp && pCard->eState == CARD_HALT))
    {
        pCard->bFromHalt = (pCard->eState == CARD_HALT);
        pCard->eState = CARD_READY;
        pCard->bLevel = 0;
        memcpy(pAtqA, pCard->pProfile->aAtqa, 2);
        sim_clock(SIM_TECH_14443A, 1, 2);
        return ERR_SUCCESS;
    }
    sim_card_unexpected(pCard);
    return P3A_TIMEOUT;
}

/* REQA or WUPA. The protocol layer pDataParams (NULL: none) reports it as its HAL's exchange,
 * with the card's ATQA as the answer. */
static uint16_t request(void *pDataParams, int bWakeUp, uint8_t *pAtqA)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    void *pHal = (pObj != NULL) ? pObj->apLower[0] : NULL;
    const uint8_t bCmd = bWakeUp ? CMD_WUPA : CMD_REQA;
    const uint16_t wOption = EXCHANGE_DEFAULT;
    uint16_t wStatus;

    sim_log(pHal, LOG_ENTER, "phhalHw_Exchange", &wOption, &bCmd, 1);
    wStatus = card_request(bWakeUp, pAtqA);
    sim_log(pHal, LOG_LEAVE, "phhalHw_Exchange", &wStatus, pAtqA, (wStatus == ERR_SUCCESS) ? 2 : 0);
    return wStatus;
}

/* The card in READY at the given level, or NULL (a card at another level drops out). */
static sim_card_t *ready_card(int iLevel)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);

    if (pCard != NULL && (pCard->eState != CARD_READY || pCard->bLevel != iLevel))
    {
        sim_card_unexpected(pCard);
        pCard = NULL;
    }
    return pCard;
}

static uint16_t select_level(int iLevel, const uint8_t *pUid, uint8_t *pSak)
{
    sim_card_t *pCard = ready_card(iLevel);
    uint8_t aCln[4];
    int bComplete;

    sim_clock(SIM_TECH_14443A, 9, 0);
    if (pCard == NULL)
    {
        return P3A_TIMEOUT;
    }
    bComplete = sim_card_cln(pCard, (uint8_t)iLevel, aCln);
    if (memcmp(pUid, aCln, 4) != 0)
    {
        return P3A_TIMEOUT;
    }
    if (bComplete)
    {
        *pSak = (uint8_t)(pCard->bSak & ~SAK_UID_NOT_COMPLETE);
        pCard->eState = CARD_ACTIVE;
    }
    else
    {
        *pSak = SAK_UID_NOT_COMPLETE;
        pCard->bLevel++;
    }
    sim_clock(SIM_TECH_14443A, 9, 3);
    return ERR_SUCCESS;
}

/* The card answers with the bits of its UID at this level that the reader did not send; here
 * the whole 4 bytes of the level are given back. bBits counts the UID bits the reader knows. */
static uint16_t anticollision_level(int iLevel, const uint8_t *pUidIn, uint8_t bBits, uint8_t *pCln)
{
    sim_card_t *pCard = ready_card(iLevel);
    uint8_t i;

    sim_clock(SIM_TECH_14443A, (uint16_t)(2 + (bBits + 7) / 8), 0);
    if (pCard == NULL)
    {
        return P3A_TIMEOUT;
    }
    sim_card_cln(pCard, (uint8_t)iLevel, pCln);
    for (i = 0; i < bBits; i++)
    {
        if (((pUidIn[i / 8] ^ pCln[i / 8]) >> (i % 8)) & 1)
        {
            return P3A_TIMEOUT;
        }
    }
    sim_clock(SIM_TECH_14443A, (uint16_t)(2 + (bBits + 7) / 8), (uint16_t)(5 - bBits / 8));
    return ERR_SUCCESS;
}

SIM_LOGGED(phpalI14443p3a_RequestA, (void *pDataParams, uint8_t *pAtqA), (pDataParams, pAtqA))
{
    return request(pDataParams, 0, pAtqA);
}

SIM_LOGGED(phpalI14443p3a_WakeUpA, (void *pDataParams, uint8_t *pAtqA), (pDataParams, pAtqA))
{
    return request(pDataParams, 1, pAtqA);
}

/* HLTA is answered by silence, so it succeeds whether or not a card heard it. */
SIM_LOGGED(phpalI14443p3a_HaltA, (void *pDataParams), (pDataParams))
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);

    (void)pDataParams;
    if (pCard != NULL)
    {
        if (pCard->eState == CARD_ACTIVE)
        {
            pCard->eState = CARD_HALT;
            pCard->bLayer4 = 0;
        }
        else
        {
            sim_card_unexpected(pCard);
        }
    }
    sim_clock(SIM_TECH_14443A, 4, 0);
    return ERR_SUCCESS;
}

/* bNvbUidIn counts the UID bits of pUidIn the reader knows (high nibble bytes, low nibble
 * bits); 0x40 (all 4 bytes) selects the card and gives its SAK in pUidOut[0]. */
SIM_LOGGED(phpalI14443p3a_Anticollision, (void *pDataParams, uint8_t bCascadeLevel, const uint8_t *pUidIn,
    uint8_t bNvbUidIn, uint8_t *pUidOut, uint8_t *pNvbUidOut),
    (pDataParams, bCascadeLevel, pUidIn, bNvbUidIn, pUidOut, pNvbUidOut))
{
    int iLevel = cascade_index(bCascadeLevel);
    uint8_t bBytes = (uint8_t)(bNvbUidIn >> 4);
    uint8_t bBits = (uint8_t)(bNvbUidIn & 0x0F);
    uint16_t wStatus;

    (void)pDataParams;
    if (iLevel < 0 || bBytes > 4 || bBits > 7 || (bBytes == 4 && bBits != 0) || (bNvbUidIn != 0 && pUidIn == NULL))
    {
        return P3A_INVALID;
    }
    if (bBytes == 4)
    {
        wStatus = select_level(iLevel, pUidIn, &pUidOut[0]);
    }
    else
    {
        wStatus = anticollision_level(iLevel, pUidIn, (uint8_t)(bBytes * 8 + bBits), pUidOut);
    }
    if (wStatus == ERR_SUCCESS)
    {
        *pNvbUidOut = 0x40;
    }
    return wStatus;
}

SIM_LOGGED(phpalI14443p3a_Select, (void *pDataParams, uint8_t bCascadeLevel, const uint8_t *pUidIn, uint8_t *pSak),
    (pDataParams, bCascadeLevel, pUidIn, pSak))
{
    int iLevel = cascade_index(bCascadeLevel);

    (void)pDataParams;
    if (iLevel < 0 || pUidIn == NULL)
    {
        return P3A_INVALID;
    }
    return select_level(iLevel, pUidIn, pSak);
}

/* Without a UID: REQA and anticollision. With a UID (4, 7 or 10 bytes): WUPA and select of
 * that UID, so a halted card comes back only when it is named. */
SIM_LOGGED(phpalI14443p3a_ActivateCard, (void *pDataParams, const uint8_t *pUidIn, uint8_t bLenUidIn,
    uint8_t *pUidOut, uint8_t *pLenUidOut, uint8_t *pSak, uint8_t *pMoreCardsAvailable),
    (pDataParams, pUidIn, bLenUidIn, pUidOut, pLenUidOut, pSak, pMoreCardsAvailable))
{
    static const uint8_t abSel[3] = { 0x93, 0x95, 0x97 };
    uint8_t aAtqa[2];
    uint8_t aCln[4];
    uint8_t bSak = 0;
    uint8_t bNvb = 0;
    uint8_t bLen = 0;
    uint16_t wStatus;
    int iLevel;

    *pLenUidOut = 0;
    *pMoreCardsAvailable = 0;
    if ((bLenUidIn != 0 && bLenUidIn != 4 && bLenUidIn != 7 && bLenUidIn != 10) || (bLenUidIn != 0 && pUidIn == NULL))
    {
        return P3A_INVALID;
    }
    wStatus = request(pDataParams, bLenUidIn != 0, aAtqa);
    for (iLevel = 0; wStatus == ERR_SUCCESS && iLevel < 3; iLevel++)
    {
        if (bLenUidIn == 0)
        {
            wStatus = phpalI14443p3a_Anticollision(pDataParams, abSel[iLevel], NULL, 0, aCln, &bNvb);
        }
        else if (bLenUidIn == 4 + 3 * iLevel)
        {
            memcpy(aCln, &pUidIn[3 * iLevel], 4);
        }
        else
        {
            aCln[0] = 0x88;
            memcpy(&aCln[1], &pUidIn[3 * iLevel], 3);
        }
        if (wStatus == ERR_SUCCESS)
        {
            wStatus = select_level(iLevel, aCln, &bSak);
        }
        if (wStatus == ERR_SUCCESS)
        {
            int bComplete = !(bSak & SAK_UID_NOT_COMPLETE);

            memcpy(&pUidOut[bLen], bComplete ? aCln : &aCln[1], bComplete ? 4 : 3);
            bLen = (uint8_t)(bLen + (bComplete ? 4 : 3));
            if (bComplete)
            {
                *pLenUidOut = bLen;
                *pSak = bSak;
                return ERR_SUCCESS;
            }
        }
    }
    return (wStatus != ERR_SUCCESS) ? wStatus : SIM_STATUS(COMP_PAL_ISO14443P3A, ERR_PROTOCOL_ERROR);
}

/* Short frames (REQA, WUPA) and anticollision frames carry no CRC_A. */
static int frame_has_crc(const uint8_t *pTx, uint16_t wTxLen)
{
    return wTxLen > 2 && !(cascade_index(pTx[0]) >= 0 && pTx[1] < 0x70);
}

/* The ISO14443-3 frames of the card itself; the rest goes to the card family. */
static uint16_t raw_frame(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen, int *pbCrc)
{
    int iLevel = (wTxLen >= 2) ? cascade_index(pTx[0]) : -1;
    uint16_t wStatus;

    *pbCrc = 0;
    if (wTxLen == 1 && (pTx[0] == CMD_REQA || pTx[0] == CMD_WUPA))
    {
        wStatus = request(NULL, pTx[0] == CMD_WUPA, pRx);
        *pwRxLen = (wStatus == ERR_SUCCESS) ? 2 : 0;
        return wStatus;
    }
    if (wTxLen == 2 && pTx[0] == CMD_HLTA && pTx[1] == 0x00)
    {
        phpalI14443p3a_HaltA(NULL);
        return P3A_TIMEOUT;
    }
    if (iLevel >= 0 && pTx[1] == 0x70 && wTxLen == 7)
    {
        *pbCrc = 1;
        wStatus = select_level(iLevel, &pTx[2], pRx);
        *pwRxLen = (wStatus == ERR_SUCCESS) ? 1 : 0;
        return wStatus;
    }
    if (iLevel >= 0 && pTx[1] >= 0x20 && pTx[1] < 0x70 && wTxLen == 2 + ((pTx[1] >> 4) - 2) + ((pTx[1] & 0x0F) ? 1 : 0))
    {
        uint8_t bBits = (uint8_t)(((pTx[1] >> 4) - 2) * 8 + (pTx[1] & 0x0F));
        uint8_t aCln[4];

        wStatus = anticollision_level(iLevel, &pTx[2], bBits, aCln);
        if (wStatus == ERR_SUCCESS)
        {
            /* The rest of the level from the first byte not wholly known, then BCC. */
            uint8_t bFirst = (uint8_t)(bBits / 8);

            memcpy(pRx, &aCln[bFirst], (size_t)(4 - bFirst));
            pRx[4 - bFirst] = (uint8_t)(aCln[0] ^ aCln[1] ^ aCln[2] ^ aCln[3]);
            *pwRxLen = (uint16_t)(5 - bFirst);
        }
        return wStatus;
    }
    if (pTx[0] == CMD_RATS && wTxLen == 2 && pCard->eState == CARD_ACTIVE && !pCard->bLayer4 && pCard->pProfile->aAts[0] != 0)
    {
        *pbCrc = 1;
        pCard->bLayer4 = 1;
        *pwRxLen = pCard->pProfile->aAts[0];
        memcpy(pRx, pCard->pProfile->aAts, *pwRxLen);
        return ERR_SUCCESS;
    }
    if (pCard->eState == CARD_ACTIVE && !pCard->bLayer4 && pCard->pProfile->pOps != NULL && pCard->pProfile->pOps->pfnL3 != NULL)
    {
        *pbCrc = 1;
        return pCard->pProfile->pOps->pfnL3(pCard, pTx, wTxLen, pRx, pwRxLen);
    }
    sim_card_unexpected(pCard);
    return P3A_TIMEOUT;
}

SIM_LOGGED_EXCHANGE(phpalI14443p3a_Exchange, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint16_t wTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, pTxBuffer, wTxLength, ppRxBuffer, pRxLength))
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    uint16_t wLen;
    uint16_t wValue = 1;
    uint16_t wStatus;
    int bCrc;

    (void)pDataParams;
    *ppRxBuffer = g_sim.aRx;
    *pRxLength = 0;
    if (!sim_buffer_tx(wOption, pTxBuffer, wTxLength, COMP_PAL_ISO14443P3A, &wStatus))
    {
        return wStatus;
    }
    wLen = g_sim.wTxBufLen;
    g_sim.wTxBufLen = 0;
    /* With the reader's TX CRC off the frame carries its own CRC_A: a card ignores a wrong one. */
    sim_cfg_get(&g_sim.sHalCfg, HAL_CFG_TXCRC, &wValue);
    if (!wValue && frame_has_crc(g_sim.aTxBuf, wLen))
    {
        if (sim_crc_a(g_sim.aTxBuf, (uint16_t)(wLen - 2)) != (uint16_t)(g_sim.aTxBuf[wLen - 2] | (g_sim.aTxBuf[wLen - 1] << 8)))
        {
            return P3A_TIMEOUT;
        }
        wLen = (uint16_t)(wLen - 2);
    }
    if (pCard == NULL || wLen == 0)
    {
        sim_clock(SIM_TECH_14443A, wLen, 0);
        return P3A_TIMEOUT;
    }
    wStatus = raw_frame(pCard, g_sim.aTxBuf, wLen, g_sim.aRx, pRxLength, &bCrc);
    /* With the reader's RX CRC off the answer is handed on with its CRC_A. */
    wValue = 1;
    sim_cfg_get(&g_sim.sHalCfg, HAL_CFG_RXCRC, &wValue);
    if (wStatus == ERR_SUCCESS && bCrc && !wValue && *pRxLength + 2 <= SIM_RX_SIZE)
    {
        uint16_t wCrc = sim_crc_a(g_sim.aRx, *pRxLength);

        g_sim.aRx[(*pRxLength)++] = (uint8_t)(wCrc & 0xFF);
        g_sim.aRx[(*pRxLength)++] = (uint8_t)(wCrc >> 8);
    }
    sim_clock(SIM_TECH_14443A, wLen, *pRxLength);
    return wStatus;
}
