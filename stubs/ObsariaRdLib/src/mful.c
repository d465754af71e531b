/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The Ultralight family: Ultralight (16 pages), Ultralight C (48 pages, AUTH0/AUTH1, 16-bit
 * counter, key compare in place of the 3DES authentication), Ultralight EV1 (41 pages,
 * password and PACK, three 24-bit counters, version, fast read, signature, virtual card select)
 * and Ultralight Nano (20 pages, writable and lockable signature), with the page rules of
 * mful.h, and the application layer phalMful_* the program calls on them. The frames are the
 * cards' own ISO14443-3 commands, so a raw exchange to the card gets the same answers.
 *
 * Page rules: pages 0 and 1 and bytes 0-1 of page 2 are the UID (read only); a write to page 2
 * sets lock bits (ORed, a block-lock bit freezes its lock bits), to page 3 OTP bits (ORed), to
 * a dynamic lock page lock bits (ORed). A page whose lock bit is set refuses a write. Pages from
 * AUTH0 on need the password (the Ultralight C key) for a write, and for a read too when ACCESS
 * PROT is set (AUTH1 bit 0 clear on an Ultralight C); PWD, PACK and the key read as zeros.
 * Every refusal is a NAK, after which the card is back in IDLE (HALT), as a card does.
 */
#include <stdlib.h>
#include <string.h>

#include "mful.h"

#define MFUL_CARD_TIMEOUT       SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT)
#define MFUL_TEARING_VALID      0xBD
#define MFUL_ULC_KEY_LENGTH     16

/* ------------------------------------------------------------------------------------------ */
/* The card types                                                                             */
/* ------------------------------------------------------------------------------------------ */

/* Ultralight C dynamic lock bytes (page 0x28, bytes 0 and 1). */
static const uint8_t s_aUlcDynLock[16][2] =
{
    { 0, 0 }, { 16, 4 }, { 20, 4 }, { 24, 4 }, { 0, 0 }, { 28, 4 }, { 32, 4 }, { 36, 4 },
    { 0, 0 }, { 0, 0 }, { 0, 0 }, { 0, 0 }, { 41, 1 }, { 42, 1 }, { 43, 1 }, { 44, 4 }
};

static const sim_mful_type_t s_sUltralight =
{
    16, 0, { 0 }, 0, 0, NULL, 0, 0, 0, 0, 0
};

static const sim_mful_type_t s_sUltralightC =
{
    48, MFUL_HAS_ULC_AUTH, { 0 }, 0x28, 0, s_aUlcDynLock, 0, 0x2A, 0x29, 0, 0
};

static const sim_mful_type_t s_sUltralightEV1 =
{
    41, MFUL_HAS_VERSION | MFUL_HAS_FAST_READ | MFUL_HAS_READ_CNT | MFUL_HAS_INCR_CNT | MFUL_HAS_PWD_AUTH |
        MFUL_HAS_READ_SIG | MFUL_HAS_TEARING | MFUL_HAS_VCSL,
    { 0x00, 0x04, 0x03, 0x01, 0x01, 0x00, 0x0E, 0x03 }, 0x24, 2, NULL, 0x25, 0, 0, 3, 0
};

static const sim_mful_type_t s_sUltralightNano =
{
    20, MFUL_HAS_VERSION | MFUL_HAS_FAST_READ | MFUL_HAS_READ_SIG | MFUL_HAS_WRITE_SIG | MFUL_HAS_VCSL,
    { 0x00, 0x04, 0x03, 0x01, 0x02, 0x00, 0x0B, 0x03 }, 0, 0, NULL, 0x10, 0, 0, 0, 0
};

/* ------------------------------------------------------------------------------------------ */
/* Pages                                                                                      */
/* ------------------------------------------------------------------------------------------ */

sim_mful_t *sim_mful_create(sim_card_t *pCard, const sim_mful_type_t *pType)
{
    sim_mful_t *pMful = (sim_mful_t *)calloc(1, sizeof(sim_mful_t));
    const uint8_t *pUid = pCard->pProfile->aUid;
    uint8_t i;

    if (pMful == NULL)
    {
        return NULL;
    }
    pMful->pPage = calloc(pType->wPages, SIM_MFUL_PAGE_SIZE);
    if (pMful->pPage == NULL)
    {
        free(pMful);
        return NULL;
    }
    pMful->pType = pType;

    /* UID0..2 and BCC0 (with the cascade tag), UID3..6, BCC1 and the internal byte. */
    memcpy(pMful->pPage[0], pUid, 3);
    pMful->pPage[0][3] = (uint8_t)(0x88 ^ pUid[0] ^ pUid[1] ^ pUid[2]);
    memcpy(pMful->pPage[1], &pUid[3], 4);
    pMful->pPage[2][0] = (uint8_t)(pUid[3] ^ pUid[4] ^ pUid[5] ^ pUid[6]);
    pMful->pPage[2][1] = 0x48;
    if (pType->bCfgPage != 0)
    {
        /* AUTH0 past the last page (no protection), ACCESS 0, VCTID 05, password FF FF FF FF. */
        pMful->pPage[pType->bCfgPage][3] = 0xFF;
        pMful->pPage[pType->bCfgPage + 1][1] = 0x05;
        memset(pMful->pPage[pType->bCfgPage + 2], 0xFF, SIM_MFUL_PAGE_SIZE);
    }
    if (pType->bUlcAuthPage != 0)
    {
        /* AUTH0 0x30: no page protected. The key of a new card is all zeros. */
        pMful->pPage[pType->bUlcAuthPage][0] = 0x30;
    }
    for (i = 0; i < SIM_MFUL_MAX_COUNTERS; i++)
    {
        pMful->abCntValid[i] = MFUL_TEARING_VALID;
    }
    /* The card's own signature, made from its UID (nothing here can check it). */
    for (i = 0; i < SIM_MFUL_SIG_LENGTH; i++)
    {
        pMful->aSig[i] = (uint8_t)(pUid[i % 7] ^ (i * 0x1D));
    }
    pCard->pMful = pMful;
    return pMful;
}

void sim_mful_power_on(sim_card_t *pCard)
{
    if (pCard->pMful != NULL)
    {
        pCard->pMful->bAuth = 0;
        pCard->pMful->wCompWrite = 0;
    }
}

/* Is the page beyond AUTH0 and so protected (for a read only when the read is protected too)? */
static int mful_protected(const sim_mful_t *pMful, uint16_t wPage, int bWrite)
{
    const sim_mful_type_t *pType = pMful->pType;

    if (pMful->bAuth)
    {
        return 0;
    }
    if (pType->bCfgPage != 0)
    {
        return wPage >= pMful->pPage[pType->bCfgPage][3] && (bWrite || (pMful->pPage[pType->bCfgPage + 1][0] & 0x80));
    }
    if (pType->bUlcAuthPage != 0)
    {
        return wPage >= pMful->pPage[pType->bUlcAuthPage][0] && (bWrite || !(pMful->pPage[pType->bUlcAuthPage + 1][0] & 0x01));
    }
    return 0;
}

/* Pages that read as zeros: the password and PACK, the Ultralight C key. */
static int mful_hidden(const sim_mful_t *pMful, uint16_t wPage)
{
    const sim_mful_type_t *pType = pMful->pType;

    return (pType->bCfgPage != 0 && wPage >= pType->bCfgPage + 2 && wPage <= pType->bCfgPage + 3) ||
           (pType->bUlcAuthPage != 0 && wPage >= pType->bUlcAuthPage + 2 && wPage < pType->bUlcAuthPage + 6);
}

/* Is the page locked against a write by its lock bit? */
static int mful_locked(const sim_mful_t *pMful, uint16_t wPage)
{
    const sim_mful_type_t *pType = pMful->pType;
    uint8_t i;

    if (wPage < 2)
    {
        return 1;
    }
    if (wPage == 3)
    {
        return (pMful->pPage[2][2] & 0x08) != 0;
    }
    if (wPage >= 4 && wPage < 8)
    {
        return (pMful->pPage[2][2] & (1 << wPage)) != 0;
    }
    if (wPage >= 8 && wPage < 16)
    {
        return (pMful->pPage[2][3] & (1 << (wPage - 8))) != 0;
    }
    if (pType->bCfgPage != 0 && wPage <= pType->bCfgPage + 1 && wPage >= pType->bCfgPage)
    {
        /* CFGLCK locks CFG0 and CFG1 for good. */
        return (pMful->pPage[pType->bCfgPage + 1][0] & 0x40) != 0;
    }
    if (pType->bDynLockPage == 0 || wPage == pType->bDynLockPage)
    {
        return 0;
    }
    for (i = 0; i < 16; i++)
    {
        uint8_t bFirst, bCount;

        if (!(pMful->pPage[pType->bDynLockPage][i / 8] & (1 << (i % 8))))
        {
            continue;
        }
        if (pType->pDynLockMap != NULL)
        {
            bFirst = pType->pDynLockMap[i][0];
            bCount = pType->pDynLockMap[i][1];
        }
        else
        {
            bFirst = (uint8_t)(16 + i * pType->bDynPagesPerBit);
            bCount = pType->bDynPagesPerBit;
        }
        /* Counted bits stop at the dynamic lock page; a table names what it locks. */
        if (wPage >= bFirst && wPage < bFirst + bCount && (pType->pDynLockMap != NULL || wPage < pType->bDynLockPage))
        {
            return 1;
        }
    }
    return 0;
}

/* Writes one page by its rules; returns the 4-bit answer. */
static uint8_t mful_write_page(sim_mful_t *pMful, uint16_t wPage, const uint8_t *pData)
{
    const sim_mful_type_t *pType = pMful->pType;
    uint8_t *pPage;
    uint8_t i;

    if (wPage >= pType->wPages || mful_protected(pMful, wPage, 1) || mful_locked(pMful, wPage))
    {
        return MFUL_NAK_ARGUMENT;
    }
    pPage = pMful->pPage[wPage];
    if (wPage == 2)
    {
        /* BL-OTP freezes L-OTP, BL 9-4 the lock bits of pages 4 to 9, BL 15-10 those of 10 to 15. */
        uint8_t bFrozen2 = (uint8_t)(((pPage[2] & 0x01) ? 0x08 : 0) | ((pPage[2] & 0x02) ? 0xF0 : 0));
        uint8_t bFrozen3 = (uint8_t)(((pPage[2] & 0x02) ? 0x03 : 0) | ((pPage[2] & 0x04) ? 0xFC : 0));

        pPage[2] |= (uint8_t)(pData[2] & ~bFrozen2);
        pPage[3] |= (uint8_t)(pData[3] & ~bFrozen3);
    }
    else if (wPage == 3 || wPage == pType->bDynLockPage)
    {
        for (i = 0; i < SIM_MFUL_PAGE_SIZE; i++)
        {
            pPage[i] |= pData[i];
        }
    }
    else if (wPage == pType->bUlcCntPage && pType->bUlcCntPage != 0)
    {
        uint32_t dwValue = (uint32_t)(pPage[0] | (pPage[1] << 8)) + (uint32_t)(pData[0] | (pData[1] << 8));

        if (dwValue > 0xFFFF)
        {
            return MFUL_NAK_ARGUMENT;
        }
        pPage[0] = (uint8_t)(dwValue & 0xFF);
        pPage[1] = (uint8_t)(dwValue >> 8);
    }
    else
    {
        memcpy(pPage, pData, SIM_MFUL_PAGE_SIZE);
    }
    return MFUL_ACK;
}

/* Copies bCount pages from wPage on into pRx, wrapping around to page 0 at the end of the card
 * and where a read-protected page follows; returns 0 when the first page may not be read. */
static int mful_read_pages(const sim_mful_t *pMful, uint16_t wPage, uint16_t wCount, int bWrap, uint8_t *pRx)
{
    uint16_t i;

    if (wPage >= pMful->pType->wPages || mful_protected(pMful, wPage, 0))
    {
        return 0;
    }
    for (i = 0; i < wCount; i++, wPage++)
    {
        if (wPage >= pMful->pType->wPages || mful_protected(pMful, wPage, 0))
        {
            if (!bWrap)
            {
                return 0;
            }
            wPage = 0;
        }
        if (mful_hidden(pMful, wPage))
        {
            memset(&pRx[i * SIM_MFUL_PAGE_SIZE], 0, SIM_MFUL_PAGE_SIZE);
        }
        else
        {
            memcpy(&pRx[i * SIM_MFUL_PAGE_SIZE], pMful->pPage[wPage], SIM_MFUL_PAGE_SIZE);
        }
    }
    return 1;
}

static int mful_counter(const sim_mful_t *pMful, uint8_t bCnt)
{
    const sim_mful_type_t *pType = pMful->pType;

    if (bCnt < pType->bFirstCounter || bCnt >= pType->bFirstCounter + pType->bNumCounters)
    {
        return -1;
    }
    return bCnt - pType->bFirstCounter;
}

/* ------------------------------------------------------------------------------------------ */
/* The card's commands                                                                        */
/* ------------------------------------------------------------------------------------------ */

uint16_t sim_mful_answer_4bit(sim_card_t *pCard, uint8_t bAnswer, uint8_t *pRx, uint16_t *pwRxLen)
{
    pRx[0] = bAnswer;
    *pwRxLen = 1;
    if (bAnswer != MFUL_ACK)
    {
        pCard->pMful->wCompWrite = 0;
        sim_card_unexpected(pCard);
    }
    return MFUL_STATUS_4BIT;
}

#define MFUL_HAS(flag)  ((pType->wCmds & (flag)) != 0)

uint16_t sim_mful_l3(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mful_t *pMful = pCard->pMful;
    const sim_mful_type_t *pType;
    uint16_t wBase;
    int iCnt;

    *pwRxLen = 0;
    if (pMful == NULL || wTxLen == 0)
    {
        sim_card_unexpected(pCard);
        return MFUL_CARD_TIMEOUT;
    }
    pType = pMful->pType;
    wBase = pMful->wSectorBase;

    /* Second part of a compatibility write: 16 bytes, the first 4 are written. */
    if (pMful->wCompWrite != 0)
    {
        uint16_t wPage = (uint16_t)(pMful->wCompWrite - 1);

        pMful->wCompWrite = 0;
        if (wTxLen != 16)
        {
            return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
        }
        return sim_mful_answer_4bit(pCard, mful_write_page(pMful, wPage, pTx), pRx, pwRxLen);
    }

    switch (pTx[0])
    {
    case MFUL_CMD_READ:
        if (wTxLen == 2 && mful_read_pages(pMful, (uint16_t)(wBase + pTx[1]), 4, 1, pRx))
        {
            *pwRxLen = 16;
            return ERR_SUCCESS;
        }
        break;
    case MFUL_CMD_FAST_READ:
        if (MFUL_HAS(MFUL_HAS_FAST_READ) && wTxLen == 3 && pTx[1] <= pTx[2] &&
            mful_read_pages(pMful, (uint16_t)(wBase + pTx[1]), (uint16_t)(pTx[2] - pTx[1] + 1), 0, pRx))
        {
            *pwRxLen = (uint16_t)((pTx[2] - pTx[1] + 1) * SIM_MFUL_PAGE_SIZE);
            return ERR_SUCCESS;
        }
        break;
    case MFUL_CMD_WRITE:
        if (wTxLen == 6)
        {
            return sim_mful_answer_4bit(pCard, mful_write_page(pMful, (uint16_t)(wBase + pTx[1]), &pTx[2]), pRx, pwRxLen);
        }
        break;
    case MFUL_CMD_COMP_WRITE:
        if (wTxLen == 2 && (uint16_t)(wBase + pTx[1]) < pType->wPages)
        {
            pMful->wCompWrite = (uint16_t)(wBase + pTx[1] + 1);
            return sim_mful_answer_4bit(pCard, MFUL_ACK, pRx, pwRxLen);
        }
        break;
    case MFUL_CMD_GET_VERSION:
        if (MFUL_HAS(MFUL_HAS_VERSION) && wTxLen == 1)
        {
            memcpy(pRx, pType->aVersion, sizeof(pType->aVersion));
            *pwRxLen = sizeof(pType->aVersion);
            return ERR_SUCCESS;
        }
        break;
    case MFUL_CMD_READ_CNT:
        if (MFUL_HAS(MFUL_HAS_READ_CNT) && wTxLen == 2 && (iCnt = mful_counter(pMful, pTx[1])) >= 0)
        {
            pRx[0] = (uint8_t)(pMful->adwCnt[iCnt] & 0xFF);
            pRx[1] = (uint8_t)((pMful->adwCnt[iCnt] >> 8) & 0xFF);
            pRx[2] = (uint8_t)(pMful->adwCnt[iCnt] >> 16);
            *pwRxLen = 3;
            return ERR_SUCCESS;
        }
        break;
    case MFUL_CMD_INCR_CNT:
        if (MFUL_HAS(MFUL_HAS_INCR_CNT) && wTxLen == 6 && (iCnt = mful_counter(pMful, pTx[1])) >= 0)
        {
            uint32_t dwValue = pMful->adwCnt[iCnt] + (uint32_t)(pTx[2] | (pTx[3] << 8) | (pTx[4] << 16));

            if (dwValue > 0xFFFFFF)
            {
                return sim_mful_answer_4bit(pCard, MFUL_NAK_COUNTER, pRx, pwRxLen);
            }
            pMful->adwCnt[iCnt] = dwValue;
            return sim_mful_answer_4bit(pCard, MFUL_ACK, pRx, pwRxLen);
        }
        break;
    case MFUL_CMD_CHECK_TEARING:
        if (MFUL_HAS(MFUL_HAS_TEARING) && wTxLen == 2 && (iCnt = mful_counter(pMful, pTx[1])) >= 0)
        {
            pRx[0] = pMful->abCntValid[iCnt];
            *pwRxLen = 1;
            return ERR_SUCCESS;
        }
        break;
    case MFUL_CMD_PWD_AUTH:
        if (MFUL_HAS(MFUL_HAS_PWD_AUTH) && wTxLen == 5)
        {
            uint8_t bAuthLim = (uint8_t)(pMful->pPage[pType->bCfgPage + 1][0] & 0x07);

            if (bAuthLim != 0 && pMful->bAuthFails >= bAuthLim)
            {
                return sim_mful_answer_4bit(pCard, MFUL_NAK_COUNTER, pRx, pwRxLen);
            }
            if (memcmp(&pTx[1], pMful->pPage[pType->bCfgPage + 2], SIM_MFUL_PAGE_SIZE) != 0)
            {
                if (pMful->bAuthFails < 0xFF)
                {
                    pMful->bAuthFails++;
                }
                return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
            }
            pMful->bAuthFails = 0;
            pMful->bAuth = 1;
            memcpy(pRx, pMful->pPage[pType->bCfgPage + 3], 2);
            *pwRxLen = 2;
            return ERR_SUCCESS;
        }
        break;
    case MFUL_CMD_ULC_AUTH:
        /* The stand-in's form: 1A 00 and the key in clear, compared with the key pages. */
        if (MFUL_HAS(MFUL_HAS_ULC_AUTH) && wTxLen == 2 + MFUL_ULC_KEY_LENGTH && pTx[1] == 0x00)
        {
            if (memcmp(&pTx[2], pMful->pPage[pType->bUlcAuthPage + 2], MFUL_ULC_KEY_LENGTH) != 0)
            {
                return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
            }
            pMful->bAuth = 1;
            return sim_mful_answer_4bit(pCard, MFUL_ACK, pRx, pwRxLen);
        }
        break;
    case MFUL_CMD_READ_SIG:
        if (MFUL_HAS(MFUL_HAS_READ_SIG) && wTxLen == 2 && pTx[1] == 0x00)
        {
            memcpy(pRx, pMful->aSig, SIM_MFUL_SIG_LENGTH);
            *pwRxLen = SIM_MFUL_SIG_LENGTH;
            return ERR_SUCCESS;
        }
        break;
    case MFUL_CMD_WRITE_SIG:
        if (MFUL_HAS(MFUL_HAS_WRITE_SIG) && wTxLen == 6 && pTx[1] < SIM_MFUL_SIG_LENGTH / SIM_MFUL_PAGE_SIZE)
        {
            if (pMful->bSigLock != 0)
            {
                return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
            }
            memcpy(&pMful->aSig[pTx[1] * SIM_MFUL_PAGE_SIZE], &pTx[2], SIM_MFUL_PAGE_SIZE);
            return sim_mful_answer_4bit(pCard, MFUL_ACK, pRx, pwRxLen);
        }
        break;
    case MFUL_CMD_LOCK_SIG:
        if (MFUL_HAS(MFUL_HAS_WRITE_SIG) && wTxLen == 2 && pTx[1] <= 2)
        {
            if (pMful->bSigLock == 2)
            {
                return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
            }
            pMful->bSigLock = pTx[1];
            return sim_mful_answer_4bit(pCard, MFUL_ACK, pRx, pwRxLen);
        }
        break;
    case MFUL_CMD_VCSL:
        /* The installation identifier (and PCD capabilities) in, the VCTID of CFG1 out. */
        if (MFUL_HAS(MFUL_HAS_VCSL) && wTxLen >= 2)
        {
            pRx[0] = pMful->pPage[pType->bCfgPage + 1][1];
            *pwRxLen = 1;
            return ERR_SUCCESS;
        }
        break;
    default:
        /* Not a command of the family: no answer. */
        sim_card_unexpected(pCard);
        return MFUL_CARD_TIMEOUT;
    }
    return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
}

static void mful_create_ul(sim_card_t *pCard)     { sim_mful_create(pCard, &s_sUltralight); }
static void mful_create_ulc(sim_card_t *pCard)    { sim_mful_create(pCard, &s_sUltralightC); }
static void mful_create_ulev1(sim_card_t *pCard)  { sim_mful_create(pCard, &s_sUltralightEV1); }
static void mful_create_ulnano(sim_card_t *pCard) { sim_mful_create(pCard, &s_sUltralightNano); }

const sim_card_ops_t sim_mful_ul_ops     = { mful_create_ul,     sim_mful_power_on, sim_mful_l3, NULL, NULL };
const sim_card_ops_t sim_mful_ulc_ops    = { mful_create_ulc,    sim_mful_power_on, sim_mful_l3, NULL, NULL };
const sim_card_ops_t sim_mful_ulev1_ops  = { mful_create_ulev1,  sim_mful_power_on, sim_mful_l3, NULL, NULL };
const sim_card_ops_t sim_mful_ulnano_ops = { mful_create_ulnano, sim_mful_power_on, sim_mful_l3, NULL, NULL };

/* ------------------------------------------------------------------------------------------ */
/* Application layer                                                                          */
/* ------------------------------------------------------------------------------------------ */

uint16_t sim_mful_exchange(void *pDataParams, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    uint16_t wStatus = MFUL_CARD_TIMEOUT;

    *pwRxLen = 0;
    if (sim_obj_find(pDataParams) == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (pCard != NULL && pCard->pMful != NULL && pCard->eState == CARD_ACTIVE && !pCard->bLayer4)
    {
        wStatus = pCard->pProfile->pOps->pfnL3(pCard, pTx, wTxLen, pRx, pwRxLen);
    }
    sim_clock(SIM_TECH_14443A, (uint16_t)(wTxLen + 2), (uint16_t)(*pwRxLen ? *pwRxLen + 2 : 0));
    if (wStatus == MFUL_STATUS_4BIT)
    {
        uint8_t bAnswer = pRx[0];

        *pwRxLen = 0;
        switch (bAnswer)
        {
        case MFUL_ACK:
            return ERR_SUCCESS;
        case MFUL_NAK_CRC:
            return SIM_STATUS(COMP_PAL_MIFARE, 0x81);
        case MFUL_NAK_COUNTER:
            return SIM_STATUS(COMP_PAL_MIFARE, 0x82);
        case MFUL_NAK_EEPROM:
            return SIM_STATUS(COMP_PAL_MIFARE, 0x83);
        default:
            return SIM_STATUS(COMP_PAL_MIFARE, 0x80);
        }
    }
    return wStatus;
}

/* A command whose answer is exactly wExpected bytes (0: an ACK) copied to pOut. */
static uint16_t mful_command(void *pDataParams, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pOut, uint16_t wExpected)
{
    static uint8_t aRx[SIM_RX_SIZE];
    uint16_t wRxLen;
    uint16_t wStatus = sim_mful_exchange(pDataParams, pTx, wTxLen, aRx, &wRxLen);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (wRxLen != wExpected)
    {
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_PROTOCOL_ERROR);
    }
    if (pOut != NULL && wExpected != 0)
    {
        memcpy(pOut, aRx, wExpected);
    }
    return ERR_SUCCESS;
}

SIM_LOGGED(phalMful_Read, (void *pDataParams, uint8_t bAddress, uint8_t *pData), (pDataParams, bAddress, pData))
{
    uint8_t aTx[2] = { MFUL_CMD_READ, bAddress };

    return mful_command(pDataParams, aTx, 2, pData, 16);
}

SIM_LOGGED(phalMful_Write, (void *pDataParams, uint8_t bAddress, const uint8_t *pData), (pDataParams, bAddress, pData))
{
    uint8_t aTx[2 + SIM_MFUL_PAGE_SIZE] = { MFUL_CMD_WRITE, bAddress };

    memcpy(&aTx[2], pData, SIM_MFUL_PAGE_SIZE);
    return mful_command(pDataParams, aTx, sizeof(aTx), NULL, 0);
}

SIM_LOGGED(phalMful_CompatibilityWrite, (void *pDataParams, uint8_t bAddress, const uint8_t *pData),
    (pDataParams, bAddress, pData))
{
    uint8_t aTx[2] = { MFUL_CMD_COMP_WRITE, bAddress };
    uint16_t wStatus = mful_command(pDataParams, aTx, 2, NULL, 0);

    return (wStatus == ERR_SUCCESS) ? mful_command(pDataParams, pData, 16, NULL, 0) : wStatus;
}

SIM_LOGGED(phalMful_GetVersion, (void *pDataParams, uint8_t *pVersion), (pDataParams, pVersion))
{
    uint8_t bCmd = MFUL_CMD_GET_VERSION;

    return mful_command(pDataParams, &bCmd, 1, pVersion, 8);
}

/* The data stays in the layer's buffer; *ppData points at it. */
SIM_LOGGED(phalMful_FastRead, (void *pDataParams, uint8_t bStartAddr, uint8_t bEndAddr, uint8_t **ppData, uint16_t *pwNumBytes),
    (pDataParams, bStartAddr, bEndAddr, ppData, pwNumBytes))
{
    static uint8_t aData[256 * SIM_MFUL_PAGE_SIZE];
    uint8_t aTx[3] = { MFUL_CMD_FAST_READ, bStartAddr, bEndAddr };
    uint16_t wStatus;

    *pwNumBytes = 0;
    if (bStartAddr > bEndAddr)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    wStatus = mful_command(pDataParams, aTx, 3, aData, (uint16_t)((bEndAddr - bStartAddr + 1) * SIM_MFUL_PAGE_SIZE));
    if (wStatus == ERR_SUCCESS)
    {
        *ppData = aData;
        *pwNumBytes = (uint16_t)((bEndAddr - bStartAddr + 1) * SIM_MFUL_PAGE_SIZE);
    }
    return wStatus;
}

/* pCnt: 3 bytes, LSB first; NULL adds 1. */
SIM_LOGGED(phalMful_IncrCnt, (void *pDataParams, uint8_t bCntNum, const uint8_t *pCnt), (pDataParams, bCntNum, pCnt))
{
    uint8_t aTx[6] = { MFUL_CMD_INCR_CNT, bCntNum, 0x01, 0x00, 0x00, 0x00 };

    if (pCnt != NULL)
    {
        memcpy(&aTx[2], pCnt, 3);
    }
    return mful_command(pDataParams, aTx, 6, NULL, 0);
}

SIM_LOGGED(phalMful_ReadCnt, (void *pDataParams, uint8_t bCntNum, uint8_t *pCntValue), (pDataParams, bCntNum, pCntValue))
{
    uint8_t aTx[2] = { MFUL_CMD_READ_CNT, bCntNum };

    return mful_command(pDataParams, aTx, 2, pCntValue, 3);
}

SIM_LOGGED(phalMful_ChkTearingEvent, (void *pDataParams, uint8_t bCntNum, uint8_t *pValidFlag),
    (pDataParams, bCntNum, pValidFlag))
{
    uint8_t aTx[2] = { MFUL_CMD_CHECK_TEARING, bCntNum };

    return mful_command(pDataParams, aTx, 2, pValidFlag, 1);
}

/* Option 0: the password given; else the first 4 bytes of key bKeyNo/bKeyVer of the layer's
 * key store (no diversification: no cryptography here). */
SIM_LOGGED(phalMful_PwdAuth, (void *pDataParams, uint8_t bOption, uint8_t bKeyNo, uint8_t bKeyVer,
    const uint8_t *pDivInput, uint8_t bDivInputLen, const uint8_t *pPwd, uint8_t *pPack),
    (pDataParams, bOption, bKeyNo, bKeyVer, pDivInput, bDivInputLen, pPwd, pPack))
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);
    uint8_t aTx[1 + SIM_MFUL_PAGE_SIZE] = { MFUL_CMD_PWD_AUTH };
    uint8_t aKey[24], bKeyLen;
    uint16_t wKeyType, wStatus;

    (void)pDivInput; (void)bDivInputLen;
    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (bOption == 0)
    {
        memcpy(&aTx[1], pPwd, SIM_MFUL_PAGE_SIZE);
    }
    else
    {
        wStatus = sim_keystore_get(pObj->apLower[1], bKeyNo, bKeyVer, aKey, &bKeyLen, &wKeyType);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
        memcpy(&aTx[1], aKey, SIM_MFUL_PAGE_SIZE);
    }
    return mful_command(pDataParams, aTx, sizeof(aTx), pPack, 2);
}

/* The key of the layer's key store compared with the card's (see mful.h). */
SIM_LOGGED(phalMful_UlcAuthenticate, (void *pDataParams, uint8_t bOption, uint16_t wKeyNo, uint16_t wKeyVer,
    const uint8_t *pDivInput, uint8_t bDivInputLen), (pDataParams, bOption, wKeyNo, wKeyVer, pDivInput, bDivInputLen))
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);
    uint8_t aTx[2 + 24] = { MFUL_CMD_ULC_AUTH, 0x00 };
    uint8_t bKeyLen;
    uint16_t wKeyType, wStatus;

    (void)bOption; (void)pDivInput; (void)bDivInputLen;
    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    wStatus = sim_keystore_get(pObj->apLower[1], wKeyNo, wKeyVer, &aTx[2], &bKeyLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bKeyLen != MFUL_ULC_KEY_LENGTH)
    {
        return SIM_STATUS(COMP_AL, ERR_KEY);
    }
    wStatus = mful_command(pDataParams, aTx, 2 + MFUL_ULC_KEY_LENGTH, NULL, 0);
    return (wStatus == SIM_STATUS(COMP_PAL_MIFARE, 0x80)) ? SIM_STATUS(COMP_AL, ERR_AUTH_ERROR) : wStatus;
}

/* The signature stays in the layer's buffer; *ppSignature points at it. */
SIM_LOGGED(phalMful_ReadSign, (void *pDataParams, uint8_t bAddr, uint8_t **ppSignature), (pDataParams, bAddr, ppSignature))
{
    static uint8_t aSig[SIM_MFUL_SIG_LENGTH];
    uint8_t aTx[2] = { MFUL_CMD_READ_SIG, bAddr };
    uint16_t wStatus = mful_command(pDataParams, aTx, 2, aSig, SIM_MFUL_SIG_LENGTH);

    if (wStatus == ERR_SUCCESS)
    {
        *ppSignature = aSig;
    }
    return wStatus;
}

/* 4 bytes of the signature at its relative address 0..7. */
SIM_LOGGED(phalMful_WriteSign, (void *pDataParams, uint8_t bAddress, const uint8_t *pSignature),
    (pDataParams, bAddress, pSignature))
{
    uint8_t aTx[2 + SIM_MFUL_PAGE_SIZE] = { MFUL_CMD_WRITE_SIG, bAddress };

    memcpy(&aTx[2], pSignature, SIM_MFUL_PAGE_SIZE);
    return mful_command(pDataParams, aTx, sizeof(aTx), NULL, 0);
}

SIM_LOGGED(phalMful_LockSign, (void *pDataParams, uint8_t bLockMode), (pDataParams, bLockMode))
{
    uint8_t aTx[2] = { MFUL_CMD_LOCK_SIG, bLockMode };

    return mful_command(pDataParams, aTx, 2, NULL, 0);
}

SIM_LOGGED(phalMful_VirtualCardSelect, (void *pDataParams, const uint8_t *pVCIID, uint8_t bVCIIDLen, uint8_t *pVCTID),
    (pDataParams, pVCIID, bVCIIDLen, pVCTID))
{
    uint8_t aTx[1 + 255] = { MFUL_CMD_VCSL };

    memcpy(&aTx[1], pVCIID, bVCIIDLen);
    return mful_command(pDataParams, aTx, (uint16_t)(1 + bVCIIDLen), pVCTID, 1);
}
