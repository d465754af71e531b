/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * EPC/UID labels: an inventory round of 1..256 slots. A label whose identifier starts with the
 * mask picks its slot from the hash value and its identifier, and answers with its identifier
 * when the reader reaches that slot. The program runs whole rounds (ActivateCard).
 */
#include <string.h>

#include "card.h"

#define EPC_TIMEOUT     SIM_STATUS(COMP_PAL_EPCUID, ERR_IO_TIMEOUT)   /* no tag found */
#define EPC_INVALID     SIM_STATUS(COMP_PAL_EPCUID, ERR_INVALID_PARAMETER)

#define LABEL_EPC       0x00
#define LABEL_UID       0x01
#define CLOSESLOT_LAST  0x01

static uint16_t answer(sim_card_t *pCard, uint8_t *pRxBuffer, uint8_t *pRxLength)
{
    *pRxLength = pCard->pProfile->bUidLen;
    memcpy(pRxBuffer, pCard->pProfile->aUid, *pRxLength);
    sim_clock(SIM_TECH_EPCUID, 1, *pRxLength);
    return ERR_SUCCESS;
}

static uint16_t phpalEpcUid_BeginRound(void *pDataParams, uint8_t bTagType, uint8_t bNumSlots, const uint8_t *pMask,
    uint8_t bMaskBitLength, uint8_t bHash, uint8_t *pRxBuffer, uint8_t *pRxLength)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_EPCUID);
    const uint8_t *pId;
    uint8_t i, bSum = bHash;

    (void)pDataParams;
    *pRxLength = 0;
    /* The slot count is a power of two, given as count - 1. */
    if (bTagType > LABEL_UID || (bNumSlots & (bNumSlots + 1)) != 0 || (bMaskBitLength != 0 && pMask == NULL))
    {
        return EPC_INVALID;
    }
    sim_clock(SIM_TECH_EPCUID, (uint16_t)(3 + (bMaskBitLength + 7) / 8), 0);
    /* The simulated labels are EPC labels. */
    if (pCard == NULL || bTagType != LABEL_EPC || bMaskBitLength > pCard->pProfile->bUidLen * 8)
    {
        return EPC_TIMEOUT;
    }
    pId = pCard->pProfile->aUid;
    for (i = 0; i < bMaskBitLength; i++)
    {
        if (((pMask[i / 8] ^ pId[i / 8]) >> (7 - i % 8)) & 1)
        {
            pCard->bEpcSlot = 0xFF;
            return EPC_TIMEOUT;
        }
    }
    for (i = 0; i < pCard->pProfile->bUidLen; i++)
    {
        bSum = (uint8_t)(bSum + pId[i]);
    }
    pCard->bEpcSlot = (uint8_t)(bSum & bNumSlots);
    pCard->bEpcCurSlot = 0;
    return (pCard->bEpcSlot == 0) ? answer(pCard, pRxBuffer, pRxLength) : EPC_TIMEOUT;
}

static uint16_t phpalEpcUid_CloseSlot(void *pDataParams, uint8_t bOption, uint8_t *pRxBuffer, uint8_t *pRxLength)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_EPCUID);

    (void)pDataParams;
    *pRxLength = 0;
    sim_clock(SIM_TECH_EPCUID, 1, 0);
    if (pCard == NULL || pCard->bEpcSlot == 0xFF)
    {
        return EPC_TIMEOUT;
    }
    if (bOption == CLOSESLOT_LAST)
    {
        pCard->bEpcSlot = 0xFF;
        return EPC_TIMEOUT;
    }
    pCard->bEpcCurSlot++;
    return (pCard->bEpcCurSlot == pCard->bEpcSlot) ? answer(pCard, pRxBuffer, pRxLength) : EPC_TIMEOUT;
}

/* A whole round: the first label that answers. */
SIM_LOGGED(phpalEpcUid_ActivateCard, (void *pDataParams, uint8_t bTagType, uint8_t bNumSlots, const uint8_t *pMask,
    uint8_t bMaskBitLength, uint8_t bHash, uint8_t *pRxBuffer, uint8_t *pRxLength, uint8_t *pMoreCardsAvailable),
    (pDataParams, bTagType, bNumSlots, pMask, bMaskBitLength, bHash, pRxBuffer, pRxLength, pMoreCardsAvailable))
{
    uint16_t wStatus = phpalEpcUid_BeginRound(pDataParams, bTagType, bNumSlots, pMask, bMaskBitLength, bHash,
        pRxBuffer, pRxLength);
    uint16_t wSlot;

    *pMoreCardsAvailable = 0;
    for (wSlot = 1; wStatus == EPC_TIMEOUT && wSlot <= bNumSlots; wSlot++)
    {
        wStatus = phpalEpcUid_CloseSlot(pDataParams, 0, pRxBuffer, pRxLength);
    }
    return wStatus;
}
