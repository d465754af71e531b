/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * ISO15693: inventory, activation, and the addressed commands select, stay quiet (also the
 * persistent kind) and reset to ready. The UID of the last inventory is the one the pal
 * addresses (GetSerialNo / SetSerialNo). UIDs travel LSB first, as on the air.
 */
#include <string.h>

#include "card.h"

#define SLI_TIMEOUT             SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT)
#define SLI_INVALID             SIM_STATUS(COMP_PAL_SLI15693, ERR_INVALID_PARAMETER)

/* Request flags of an inventory (ISO15693-3). */
#define SLI_FLAG_INVENTORY      0x04
#define SLI_FLAG_AFI            0x10

/* Command codes. */
#define SLI_CMD_INVENTORY       0x01

/* ActivateCard options. */
#define SLI_ACTIVATE_SELECTED   0x01

/* The random ID an ICODE tag answers with once it picked one (icode.c). */
void sim_icode_random_id(const sim_card_t *pCard, uint8_t *pUid);

/* The card's UID in air order (LSB first). */
static void air_uid(const sim_card_t *pCard, uint8_t *pUid)
{
    uint8_t i;

    for (i = 0; i < 8; i++)
    {
        pUid[i] = pCard->pProfile->aUid[7 - i];
    }
    sim_icode_random_id(pCard, pUid);
}

/* The card the addressed commands reach: the one whose UID the pal holds. */
static sim_card_t *addressed_card(uint16_t *pwStatus)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_15693);
    uint8_t aUid[8];

    sim_clock(SIM_TECH_15693, 12, 0);
    if (!g_sim.bSliUidValid)
    {
        *pwStatus = SIM_STATUS(COMP_PAL_SLI15693, ERR_USE_CONDITION);
        return NULL;
    }
    *pwStatus = SLI_TIMEOUT;
    if (pCard == NULL)
    {
        return NULL;
    }
    air_uid(pCard, aUid);
    if (memcmp(aUid, g_sim.aSliUid, 8) != 0)
    {
        return NULL;
    }
    *pwStatus = ERR_SUCCESS;
    return pCard;
}

SIM_LOGGED(phpalSli15693_Inventory, (void *pDataParams, uint8_t bFlags, uint8_t bAfi, const uint8_t *pMask,
    uint8_t bMaskBitLength, uint8_t *pDsfid, uint8_t *pUid),
    (pDataParams, bFlags, bAfi, pMask, bMaskBitLength, pDsfid, pUid))
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_15693);
    uint8_t aUid[8];
    uint8_t i;

    (void)pDataParams;
    bFlags |= SLI_FLAG_INVENTORY;
    if (bMaskBitLength > 64 || (bMaskBitLength != 0 && pMask == NULL))
    {
        return SLI_INVALID;
    }
    sim_clock(SIM_TECH_15693, (uint16_t)(3 + ((bFlags & SLI_FLAG_AFI) ? 1 : 0) + (bMaskBitLength + 7) / 8 + 2), 0);
    if (pCard == NULL || pCard->eSliState == SLI_QUIET)
    {
        return SLI_TIMEOUT;
    }
    /* AFI 0 in the request asks every card. */
    if ((bFlags & SLI_FLAG_AFI) && bAfi != 0 && bAfi != pCard->pProfile->bAfi)
    {
        return SLI_TIMEOUT;
    }
    air_uid(pCard, aUid);
    for (i = 0; i < bMaskBitLength; i++)
    {
        if (((pMask[i / 8] ^ aUid[i / 8]) >> (i % 8)) & 1)
        {
            return SLI_TIMEOUT;
        }
    }
    *pDsfid = pCard->pProfile->bDsfid;
    memcpy(pUid, aUid, 8);
    memcpy(g_sim.aSliUid, aUid, 8);
    g_sim.bSliUidValid = 1;
    sim_clock(SIM_TECH_15693, (uint16_t)(3 + (bMaskBitLength + 7) / 8 + 2), 12);
    return ERR_SUCCESS;
}

SIM_LOGGED(phpalSli15693_Select, (void *pDataParams), (pDataParams))
{
    uint16_t wStatus;
    sim_card_t *pCard = addressed_card(&wStatus);

    (void)pDataParams;
    if (pCard != NULL)
    {
        pCard->eSliState = SLI_SELECTED;
    }
    return wStatus;
}

SIM_LOGGED(phpalSli15693_ActivateCard, (void *pDataParams, uint8_t bOptions, uint8_t bFlags, uint8_t bAfi,
    const uint8_t *pMask, uint8_t bMaskBitLength, uint8_t *pDsfid, uint8_t *pUid, uint8_t *pMoreCardsAvailable),
    (pDataParams, bOptions, bFlags, bAfi, pMask, bMaskBitLength, pDsfid, pUid, pMoreCardsAvailable))
{
    uint16_t wStatus;

    if (bOptions > SLI_ACTIVATE_SELECTED)
    {
        return SLI_INVALID;
    }
    *pMoreCardsAvailable = 0;
    wStatus = phpalSli15693_Inventory(pDataParams, bFlags, bAfi, pMask, bMaskBitLength, pDsfid, pUid);
    if (wStatus == ERR_SUCCESS && bOptions == SLI_ACTIVATE_SELECTED)
    {
        wStatus = phpalSli15693_Select(pDataParams);
    }
    return wStatus;
}

/* Stay quiet is not answered: it succeeds whether or not the card heard it. */
static uint16_t stay_quiet(uint8_t bPersistent)
{
    uint16_t wStatus;
    sim_card_t *pCard = addressed_card(&wStatus);

    if (pCard != NULL)
    {
        pCard->eSliState = SLI_QUIET;
        pCard->bQuietPersistent = bPersistent;
    }
    return (wStatus == SLI_TIMEOUT) ? ERR_SUCCESS : wStatus;
}

SIM_LOGGED(phpalSli15693_StayQuiet, (void *pDataParams), (pDataParams))
{
    (void)pDataParams;
    return stay_quiet(0);
}

SIM_LOGGED(phpalSli15693_StayQuietPersistent, (void *pDataParams), (pDataParams))
{
    (void)pDataParams;
    return stay_quiet(1);
}

SIM_LOGGED(phpalSli15693_ResetToReady, (void *pDataParams), (pDataParams))
{
    uint16_t wStatus;
    sim_card_t *pCard = addressed_card(&wStatus);

    (void)pDataParams;
    if (pCard != NULL)
    {
        pCard->eSliState = SLI_READY;
        pCard->bQuietPersistent = 0;
    }
    return wStatus;
}

SIM_LOGGED(phpalSli15693_GetSerialNo, (void *pDataParams, uint8_t *pUid, uint8_t *pUidLength),
    (pDataParams, pUid, pUidLength))
{
    (void)pDataParams;
    if (!g_sim.bSliUidValid)
    {
        return SIM_STATUS(COMP_PAL_SLI15693, ERR_USE_CONDITION);
    }
    memcpy(pUid, g_sim.aSliUid, 8);
    *pUidLength = 8;
    return ERR_SUCCESS;
}

SIM_LOGGED(phpalSli15693_SetSerialNo, (void *pDataParams, const uint8_t *pUid, uint8_t bUidLength),
    (pDataParams, pUid, bUidLength))
{
    (void)pDataParams;
    if (bUidLength != 8 || pUid == NULL)
    {
        return SLI_INVALID;
    }
    memcpy(g_sim.aSliUid, pUid, 8);
    g_sim.bSliUidValid = 1;
    return ERR_SUCCESS;
}

SIM_LOGGED(phpalSli15693_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    (void)pDataParams;
    return (sim_cfg_set(&g_sim.sSliCfg, wConfig, wValue) == ERR_SUCCESS) ? ERR_SUCCESS : SLI_INVALID;
}

SIM_LOGGED(phpalSli15693_GetConfig, (void *pDataParams, uint16_t wConfig, uint16_t *pwValue),
    (pDataParams, wConfig, pwValue))
{
    (void)pDataParams;
    if (!sim_cfg_get(&g_sim.sSliCfg, wConfig, pwValue))
    {
        *pwValue = 0;
    }
    return ERR_SUCCESS;
}

/* The inventory request as a raw frame (flags, 01, AFI when its flag is set, mask length,
 * mask): the answer is flags 00, the DSFID and the UID. */
static uint16_t inventory_frame(const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    uint16_t i = 2;
    uint8_t bAfi = 0;
    uint16_t wStatus;

    if (pTx[0] & SLI_FLAG_AFI)
    {
        bAfi = (wTxLen > i) ? pTx[i] : 0;
        i++;
    }
    if (wTxLen <= i || wTxLen < i + 1 + (pTx[i] + 7) / 8)
    {
        return SLI_INVALID;
    }
    wStatus = phpalSli15693_Inventory(NULL, pTx[0], bAfi, &pTx[i + 1], pTx[i], &pRx[1], &pRx[2]);
    if (wStatus == ERR_SUCCESS)
    {
        pRx[0] = 0x00;
        *pwRxLen = 10;
    }
    return wStatus;
}

/* A request to the card: an inventory is answered here, the rest by the card's family, or the
 * card reports "command not supported" (error flag, error code 01). A quiet card answers only
 * requests addressed to it. */
SIM_LOGGED_EXCHANGE(phpalSli15693_Exchange, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint16_t wTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, pTxBuffer, wTxLength, ppRxBuffer, pRxLength))
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_15693);
    uint16_t wStatus;
    uint16_t wLen;

    (void)pDataParams;
    *ppRxBuffer = g_sim.aRx;
    *pRxLength = 0;
    if (!sim_buffer_tx(wOption, pTxBuffer, wTxLength, COMP_PAL_SLI15693, &wStatus))
    {
        return wStatus;
    }
    wLen = g_sim.wTxBufLen;
    g_sim.wTxBufLen = 0;
    sim_clock(SIM_TECH_15693, (uint16_t)(wLen + 2), 0);
    if (pCard == NULL || wLen < 2 || (pCard->eSliState == SLI_QUIET && !(g_sim.aTxBuf[0] & 0x20)))
    {
        return SLI_TIMEOUT;
    }
    if ((g_sim.aTxBuf[0] & SLI_FLAG_INVENTORY) && g_sim.aTxBuf[1] == SLI_CMD_INVENTORY)
    {
        wStatus = inventory_frame(g_sim.aTxBuf, wLen, g_sim.aRx, pRxLength);
    }
    else if (pCard->pProfile->pOps != NULL && pCard->pProfile->pOps->pfnSli != NULL)
    {
        wStatus = pCard->pProfile->pOps->pfnSli(pCard, g_sim.aTxBuf, wLen, g_sim.aRx, pRxLength);
    }
    else
    {
        g_sim.aRx[0] = 0x01;
        g_sim.aRx[1] = 0x01;
        *pRxLength = 2;
        wStatus = ERR_SUCCESS;
    }
    sim_clock(SIM_TECH_15693, (uint16_t)(wLen + 2), (uint16_t)(*pRxLength + 2));
    return wStatus;
}
