/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * ISO14443-4: RATS (the card's ATS), PPS, activation, protocol parameters, block exchange and
 * DESELECT. The protocol parameters come from the ATS and the RATS/PPS values, or from
 * SetProtocol. A block's payload goes to the card family; a card whose family knows no command
 * answers "instruction not supported".
 */
#include <string.h>

#include "card.h"

#define P4_TIMEOUT      SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT)

/* ATS format byte T0 and interface byte TC. */
#define ATS_TA_PRESENT  0x10
#define ATS_TB_PRESENT  0x20
#define ATS_TC_PRESENT  0x40
#define ATS_TC_NAD      0x01
#define ATS_TC_CID      0x02

static sim_card_t *layer4_card(void)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);

    return (pCard != NULL && pCard->eState == CARD_ACTIVE && pCard->bLayer4) ? pCard : NULL;
}

SIM_LOGGED(phpalI14443p4a_Rats, (void *pDataParams, uint8_t bFsdi, uint8_t bCid, uint8_t *pAts),
    (pDataParams, bFsdi, bCid, pAts))
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    const uint8_t *pCardAts;
    uint8_t bT0, bTb = 0x40, bTc = ATS_TC_CID, i = 2;

    (void)pDataParams;
    if (bFsdi > 8 || bCid > 14)
    {
        return SIM_STATUS(COMP_PAL_ISO14443P4A, ERR_INVALID_PARAMETER);
    }
    sim_clock(SIM_TECH_14443A, 4, 0);
    if (pCard == NULL)
    {
        return P4_TIMEOUT;
    }
    pCardAts = pCard->pProfile->aAts;
    if (pCard->eState != CARD_ACTIVE || pCard->bLayer4 || pCardAts[0] == 0)
    {
        sim_card_unexpected(pCard);
        return P4_TIMEOUT;
    }
    memcpy(pAts, pCardAts, pCardAts[0]);
    pCard->bLayer4 = 1;
    pCard->bPpsDone = 0;

    /* Interface bytes that are absent take their ISO14443-4 defaults. */
    bT0 = (pCardAts[0] > 1) ? pCardAts[1] : 0x02;
    i = (uint8_t)(i + ((bT0 & ATS_TA_PRESENT) ? 1 : 0));
    if (bT0 & ATS_TB_PRESENT)
    {
        bTb = pCardAts[i++];
    }
    if (bT0 & ATS_TC_PRESENT)
    {
        bTc = pCardAts[i];
    }
    g_sim.bFsdi = bFsdi;
    g_sim.bCid = bCid;
    g_sim.bFsci = (uint8_t)(bT0 & 0x0F);
    g_sim.bFwi = (uint8_t)(bTb >> 4);
    g_sim.bCidEnabled = (bTc & ATS_TC_CID) ? 1 : 0;
    g_sim.bNadSupported = (bTc & ATS_TC_NAD) ? 1 : 0;
    g_sim.bTxChaining = 0;
    sim_clock(SIM_TECH_14443A, 4, (uint16_t)(pCardAts[0] + 2));
    return ERR_SUCCESS;
}

/* PPS is taken once, right after the ATS, and only for divisors the ATS (TA) offers. */
SIM_LOGGED(phpalI14443p4a_Pps, (void *pDataParams, uint8_t bDri, uint8_t bDsi), (pDataParams, bDri, bDsi))
{
    sim_card_t *pCard;
    const uint8_t *pCardAts;
    uint8_t bTa = 0;

    (void)pDataParams;
    if (bDri > 3 || bDsi > 3)
    {
        return SIM_STATUS(COMP_PAL_ISO14443P4A, ERR_INVALID_PARAMETER);
    }
    sim_clock(SIM_TECH_14443A, 5, 0);
    pCard = layer4_card();
    if (pCard == NULL || pCard->bPpsDone)
    {
        return P4_TIMEOUT;
    }
    pCardAts = pCard->pProfile->aAts;
    if (pCardAts[0] > 2 && (pCardAts[1] & ATS_TA_PRESENT))
    {
        bTa = pCardAts[2];
    }
    if ((bDri != 0 && !(bTa & (1 << (bDri - 1)))) || (bDsi != 0 && !(bTa & (0x10 << (bDsi - 1)))))
    {
        return SIM_STATUS(COMP_PAL_ISO14443P4A, ERR_INVALID_PARAMETER);
    }
    pCard->bPpsDone = 1;
    sim_clock(SIM_TECH_14443A, 5, 3);
    return ERR_SUCCESS;
}

SIM_LOGGED(phpalI14443p4a_ActivateCard, (void *pDataParams, uint8_t bFsdi, uint8_t bCid, uint8_t bDri,
    uint8_t bDsi, uint8_t *pAts), (pDataParams, bFsdi, bCid, bDri, bDsi, pAts))
{
    uint16_t wStatus = phpalI14443p4a_Rats(pDataParams, bFsdi, bCid, pAts);

    if (wStatus == ERR_SUCCESS && (bDri != 0 || bDsi != 0))
    {
        wStatus = phpalI14443p4a_Pps(pDataParams, bDri, bDsi);
    }
    return wStatus;
}

SIM_LOGGED(phpalI14443p4a_GetProtocolParams, (void *pDataParams, uint8_t *pCidEnabled, uint8_t *pCid,
    uint8_t *pNadSupported, uint8_t *pFwi, uint8_t *pFsdi, uint8_t *pFsci),
    (pDataParams, pCidEnabled, pCid, pNadSupported, pFwi, pFsdi, pFsci))
{
    (void)pDataParams;
    *pCidEnabled = g_sim.bCidEnabled;
    *pCid = g_sim.bCid;
    *pNadSupported = g_sim.bNadSupported;
    *pFwi = g_sim.bFwi;
    *pFsdi = g_sim.bFsdi;
    *pFsci = g_sim.bFsci;
    return ERR_SUCCESS;
}

SIM_LOGGED(phpalI14443p4_SetProtocol, (void *pDataParams, uint8_t bCidEnable, uint8_t bCid, uint8_t bNadEnable,
    uint8_t bNad, uint8_t bFwi, uint8_t bFsdi, uint8_t bFsci),
    (pDataParams, bCidEnable, bCid, bNadEnable, bNad, bFwi, bFsdi, bFsci))
{
    (void)pDataParams; (void)bNadEnable; (void)bNad;
    if (bCid > 14 || bFwi > 14 || bFsdi > 8 || bFsci > 8)
    {
        return SIM_STATUS(COMP_PAL_ISO14443P4, ERR_INVALID_PARAMETER);
    }
    g_sim.bCidEnabled = bCidEnable ? 1 : 0;
    g_sim.bCid = bCid;
    g_sim.bFwi = bFwi;
    g_sim.bFsdi = bFsdi;
    g_sim.bFsci = bFsci;
    return ERR_SUCCESS;
}

/* TXCHAINING parts are gathered until the last part; the answer comes back whole, so an
 * RXCHAINING call has nothing more to give. */
SIM_LOGGED_EXCHANGE(phpalI14443p4_Exchange, (void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint16_t wTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength),
    (pDataParams, wOption, pTxBuffer, wTxLength, ppRxBuffer, pRxLength))
{
    uint16_t wMode = (uint16_t)(wOption & EXCHANGE_MODE_MASK);
    sim_card_t *pCard;
    uint16_t wStatus;
    uint16_t wLen;

    (void)pDataParams;
    *ppRxBuffer = g_sim.aRx;
    *pRxLength = 0;
    if (wMode == EXCHANGE_RXCHAINING || wMode == EXCHANGE_RXCHAINING_BUFSIZE)
    {
        return ERR_SUCCESS;
    }
    if (g_sim.bTxChaining)
    {
        wOption |= EXCHANGE_LEAVE_BUFFER_BIT;
    }
    g_sim.bTxChaining = (wMode == EXCHANGE_TXCHAINING);
    if (g_sim.bTxChaining)
    {
        wOption |= EXCHANGE_BUFFERED_BIT;
    }
    if (!sim_buffer_tx(wOption, pTxBuffer, wTxLength, COMP_PAL_ISO14443P4, &wStatus))
    {
        return wStatus;
    }
    wLen = g_sim.wTxBufLen;
    g_sim.wTxBufLen = 0;
    pCard = layer4_card();
    if (pCard == NULL)
    {
        sim_clock(SIM_TECH_14443A, (uint16_t)(wLen + 3), 0);
        return P4_TIMEOUT;
    }
    pCard->bPpsDone = 1;
    if (pCard->pProfile->pOps != NULL && pCard->pProfile->pOps->pfnL4 != NULL)
    {
        wStatus = pCard->pProfile->pOps->pfnL4(pCard, g_sim.aTxBuf, wLen, g_sim.aRx, pRxLength);
    }
    else
    {
        g_sim.aRx[0] = 0x6D;
        g_sim.aRx[1] = 0x00;
        *pRxLength = 2;
        wStatus = ERR_SUCCESS;
    }
    sim_clock(SIM_TECH_14443A, (uint16_t)(wLen + 3), (uint16_t)(*pRxLength + 3));
    return wStatus;
}

/* S(DESELECT): the card leaves layer 4 for HALT. */
SIM_LOGGED(phpalI14443p4_Deselect, (void *pDataParams), (pDataParams))
{
    sim_card_t *pCard = layer4_card();

    (void)pDataParams;
    sim_clock(SIM_TECH_14443A, 3, 0);
    if (pCard == NULL)
    {
        return P4_TIMEOUT;
    }
    pCard->bLayer4 = 0;
    pCard->eState = CARD_HALT;
    g_sim.bTxChaining = 0;
    sim_clock(SIM_TECH_14443A, 3, 3);
    return ERR_SUCCESS;
}
