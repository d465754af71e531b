/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The NTAG family on the Ultralight family's pages (mful.h): NTAG203, NTAG210u, NTAG213, NTAG215,
 * NTAG216, NTAG213 TT, NTAG I2C 1k and NTAG I2C plus 1k. mful.c does what they share with the
 * Ultralight cards (pages, lock bits, AUTH0/ACCESS, password and PACK, counters, version, fast
 * read, signature); this file adds what NTAG has beyond it:
 *  - the NFC counter (counter 2) that counts the first READ or FAST_READ after the field came up
 *    when ACCESS NFC_CNT_EN is set, and asks for the password when NFC_CNT_PWD_PROT is set;
 *  - the NTAG213 TT's tamper status (READ_TT_STATUS: the TT message page and 'C', loop closed);
 *  - the NTAG I2C sectors (SECTOR_SELECT, a two-part command whose second part the card takes
 *    without answering), its configuration registers (pages E8h-E9h, locked by REG_LOCK) and the
 *    read-only session registers they load at power-on (sector 3 pages F8h-F9h, pages ECh-EDh
 *    on the plus), and the SRAM at pages F0h-FFh that the plus's FAST_WRITE fills.
 * The application layer exports the commands mful.c leaves to this family: phalMful_SectorSelect,
 * phalMful_FastWrite and phalMful_ReadTTStatus.
 */
#include <string.h>

#include "mful.h"

#define NTAG_CMD_SECTOR_SELECT      0xC2
#define NTAG_CMD_FAST_WRITE         0xA6
#define NTAG_CMD_READ_TT_STATUS     0xA4

/* The card takes the sector number without an answer (passive ACK). */
#define NTAG_NO_ANSWER              SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT)

#define NTAG_SECTOR_PAGES           0x100
#define NTAG_SRAM_PAGE              0xF0
#define NTAG_SRAM_LENGTH            64
#define NTAG_I2C_CONFIG_PAGE        0xE8

/* What a type has besides its pages. */
#define NTAG_NFC_COUNTER            0x01    /* counter 2 is the NFC counter (ACCESS bits 4 and 3) */
#define NTAG_TT                     0x02    /* READ_TT_STATUS; the TT message is the last page */
#define NTAG_I2C                    0x04    /* sectors 0 and 3, configuration and session registers */
#define NTAG_I2C_PLUS               0x08    /* FAST_WRITE; session registers in sector 0 */

typedef struct
{
    sim_mful_type_t sMful;          /* first, so pMful->pType points at the NTAG type too */
    uint8_t         bFlags;         /* NTAG_* */
    uint8_t         bCcSize;        /* capability container byte 2: data area size / 8 */
    uint16_t        wSessionPage;   /* NTAG I2C: first of the two session register pages */
} ntag_type_t;

/* NTAG203 dynamic lock bytes (page 28h): bits 0-5 lock pages 16-39 four at a time. */
static const uint8_t s_aNtag203DynLock[16][2] =
{
    { 16, 4 }, { 20, 4 }, { 24, 4 }, { 28, 4 }, { 32, 4 }, { 36, 4 }, { 0, 0 }, { 0, 0 },
    { 0, 0 }, { 0, 0 }, { 0, 0 }, { 0, 0 }, { 0, 0 }, { 0, 0 }, { 0, 0 }, { 0, 0 }
};

#define NTAG21X_CMDS (MFUL_HAS_VERSION | MFUL_HAS_FAST_READ | MFUL_HAS_READ_CNT | MFUL_HAS_PWD_AUTH | MFUL_HAS_READ_SIG)

static const ntag_type_t s_sNtag203 =
{
    { 42, 0, { 0 }, 0x28, 0, s_aNtag203DynLock, 0, 0, 0x29, 0, 0 }, 0, 0x12, 0
};

static const ntag_type_t s_sNtag210u =
{
    { 20, MFUL_HAS_VERSION | MFUL_HAS_FAST_READ | MFUL_HAS_PWD_AUTH | MFUL_HAS_READ_SIG | MFUL_HAS_WRITE_SIG,
      { 0x00, 0x04, 0x04, 0x01, 0x01, 0x00, 0x0B, 0x03 }, 0, 0, NULL, 0x10, 0, 0, 0, 0 }, 0, 0x06, 0
};

static const ntag_type_t s_sNtag213 =
{
    { 45, NTAG21X_CMDS, { 0x00, 0x04, 0x04, 0x02, 0x01, 0x00, 0x0F, 0x03 }, 0x28, 2, NULL, 0x29, 0, 0, 1, 2 },
    NTAG_NFC_COUNTER, 0x12, 0
};

static const ntag_type_t s_sNtag215 =
{
    { 135, NTAG21X_CMDS, { 0x00, 0x04, 0x04, 0x02, 0x01, 0x00, 0x11, 0x03 }, 0x82, 16, NULL, 0x83, 0, 0, 1, 2 },
    NTAG_NFC_COUNTER, 0x3E, 0
};

static const ntag_type_t s_sNtag216 =
{
    { 231, NTAG21X_CMDS, { 0x00, 0x04, 0x04, 0x02, 0x01, 0x00, 0x13, 0x03 }, 0xE2, 16, NULL, 0xE3, 0, 0, 1, 2 },
    NTAG_NFC_COUNTER, 0x6D, 0
};

static const ntag_type_t s_sNtag213TT =
{
    { 46, NTAG21X_CMDS, { 0x00, 0x04, 0x04, 0x04, 0x01, 0x00, 0x0F, 0x03 }, 0x28, 2, NULL, 0x29, 0, 0, 1, 2 },
    NTAG_NFC_COUNTER | NTAG_TT, 0x12, 0
};

/* The NTAG I2C pages span the four sectors; sectors 1 and 2 are not there on the 1k. */
static const ntag_type_t s_sNtagI2C =
{
    { 4 * NTAG_SECTOR_PAGES, MFUL_HAS_VERSION | MFUL_HAS_FAST_READ | MFUL_HAS_READ_SIG,
      { 0x00, 0x04, 0x04, 0x05, 0x02, 0x01, 0x13, 0x03 }, 0xE2, 16, NULL, 0, 0, 0, 0, 0 },
    NTAG_I2C, 0x6D, 3 * NTAG_SECTOR_PAGES + 0xF8
};

static const ntag_type_t s_sNtagI2CPlus =
{
    { 4 * NTAG_SECTOR_PAGES, MFUL_HAS_VERSION | MFUL_HAS_FAST_READ | MFUL_HAS_READ_SIG | MFUL_HAS_PWD_AUTH,
      { 0x00, 0x04, 0x04, 0x05, 0x02, 0x02, 0x13, 0x03 }, 0xE2, 16, NULL, 0xE3, 0, 0, 0, 0 },
    NTAG_I2C | NTAG_I2C_PLUS, 0x6D, 0xEC
};

static const ntag_type_t *ntag_type(const sim_card_t *pCard)
{
    return (const ntag_type_t *)pCard->pMful->pType;
}

/* ------------------------------------------------------------------------------------------ */
/* The card                                                                                   */
/* ------------------------------------------------------------------------------------------ */

static void ntag_create(sim_card_t *pCard, const ntag_type_t *pType)
{
    sim_mful_t *pMful = sim_mful_create(pCard, &pType->sMful);
    static const uint8_t aEmptyNdef[SIM_MFUL_PAGE_SIZE] = { 0x03, 0x00, 0xFE, 0x00 };

    if (pMful == NULL)
    {
        return;
    }
    /* The capability container (NDEF 1.0, read/write) and an empty NDEF message. */
    pMful->pPage[3][0] = 0xE1;
    pMful->pPage[3][1] = 0x10;
    pMful->pPage[3][2] = pType->bCcSize;
    memcpy(pMful->pPage[4], aEmptyNdef, SIM_MFUL_PAGE_SIZE);
    if (pType->bFlags & NTAG_TT)
    {
        /* The message READ_TT_STATUS shows with the loop closed. */
        memcpy(pMful->pPage[pType->sMful.wPages - 1], "CCCC", SIM_MFUL_PAGE_SIZE);
    }
    if (pType->bFlags & NTAG_I2C)
    {
        /* NC_REG, LAST_NDEF_BLOCK, SRAM_MIRROR_BLOCK, WDT_LS, WDT_MS, I2C_CLOCK_STR, REG_LOCK. */
        static const uint8_t aConfig[8] = { 0x01, 0x00, 0xF8, 0x48, 0x08, 0x01, 0x00, 0x00 };

        memcpy(pMful->pPage[NTAG_I2C_CONFIG_PAGE], aConfig, sizeof(aConfig));
    }
}

static void ntag_power_on(sim_card_t *pCard)
{
    sim_mful_t *pMful = pCard->pMful;
    const ntag_type_t *pType = ntag_type(pCard);

    sim_mful_power_on(pCard);
    pMful->bSectorSelect = 0;
    pMful->bNfcCounted = 0;
    pMful->wSectorBase = 0;
    if (pType->bFlags & NTAG_I2C)
    {
        /* The session registers take the configuration; NS_REG says the RF field is on. */
        memcpy(pMful->pPage[pType->wSessionPage], pMful->pPage[NTAG_I2C_CONFIG_PAGE], 2 * SIM_MFUL_PAGE_SIZE);
        pMful->pPage[pType->wSessionPage + 1][2] = 0x01;
    }
}

/* Is the page (sector base included) on the card? Only the NTAG I2C has gaps: sector 0 up to
 * its configuration (and the plus's session registers), the SRAM, and sector 3's session
 * registers. */
static int ntag_page_exists(const ntag_type_t *pType, uint16_t wPage)
{
    if (!(pType->bFlags & NTAG_I2C))
    {
        return 1;
    }
    if (wPage >= 3 * NTAG_SECTOR_PAGES)
    {
        return wPage == pType->wSessionPage || wPage == pType->wSessionPage + 1;
    }
    return wPage <= NTAG_I2C_CONFIG_PAGE + 1 || wPage >= NTAG_SRAM_PAGE ||
           ((pType->bFlags & NTAG_I2C_PLUS) && wPage >= pType->wSessionPage && wPage <= pType->wSessionPage + 1);
}

static uint16_t ntag_l3(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mful_t *pMful = pCard->pMful;
    const ntag_type_t *pType = ntag_type(pCard);
    uint8_t bAccess = pType->sMful.bCfgPage ? pMful->pPage[pType->sMful.bCfgPage + 1][0] : 0;
    uint16_t wStatus, wPage;

    *pwRxLen = 0;
    if (wTxLen == 0)
    {
        return sim_mful_l3(pCard, pTx, wTxLen, pRx, pwRxLen);
    }

    /* Second part of SECTOR_SELECT: the sector and three bytes, taken without an answer. */
    if (pMful->bSectorSelect)
    {
        pMful->bSectorSelect = 0;
        if (wTxLen != 4 || (pTx[0] != 0 && pTx[0] != 3))
        {
            return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
        }
        pMful->wSectorBase = (uint16_t)(pTx[0] * NTAG_SECTOR_PAGES);
        return NTAG_NO_ANSWER;
    }

    wPage = (wTxLen >= 2) ? (uint16_t)(pMful->wSectorBase + pTx[1]) : 0;
    switch (pTx[0])
    {
    case NTAG_CMD_SECTOR_SELECT:
        if (!(pType->bFlags & NTAG_I2C) || wTxLen != 2 || pTx[1] != 0xFF)
        {
            return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
        }
        pMful->bSectorSelect = 1;
        return sim_mful_answer_4bit(pCard, MFUL_ACK, pRx, pwRxLen);

    case NTAG_CMD_FAST_WRITE:
        /* The plus's SRAM only: pages F0h to FFh of sector 0, 64 bytes. */
        if (!(pType->bFlags & NTAG_I2C_PLUS) || wTxLen != 3 + NTAG_SRAM_LENGTH || pMful->wSectorBase != 0 ||
            pTx[1] != NTAG_SRAM_PAGE || pTx[2] != 0xFF)
        {
            return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
        }
        memcpy(pMful->pPage[NTAG_SRAM_PAGE], &pTx[3], NTAG_SRAM_LENGTH);
        return sim_mful_answer_4bit(pCard, MFUL_ACK, pRx, pwRxLen);

    case NTAG_CMD_READ_TT_STATUS:
        if (!(pType->bFlags & NTAG_TT) || wTxLen != 2 || pTx[1] != 0x00)
        {
            return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
        }
        memcpy(pRx, pMful->pPage[pType->sMful.wPages - 1], SIM_MFUL_PAGE_SIZE);
        pRx[SIM_MFUL_PAGE_SIZE] = 'C';
        *pwRxLen = SIM_MFUL_PAGE_SIZE + 1;
        return ERR_SUCCESS;

    case MFUL_CMD_READ:
    case MFUL_CMD_FAST_READ:
        if (!ntag_page_exists(pType, wPage))
        {
            return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
        }
        wStatus = sim_mful_l3(pCard, pTx, wTxLen, pRx, pwRxLen);
        /* NFC_CNT_EN: the first read since the field came up counts. */
        if (wStatus == ERR_SUCCESS && (pType->bFlags & NTAG_NFC_COUNTER) && (bAccess & 0x10) && !pMful->bNfcCounted)
        {
            pMful->bNfcCounted = 1;
            if (pMful->adwCnt[0] < 0xFFFFFF)
            {
                pMful->adwCnt[0]++;
            }
        }
        return wStatus;

    case MFUL_CMD_WRITE:
        /* The session registers are read only from RF; REG_LOCK_NFC locks the configuration. */
        if (!ntag_page_exists(pType, wPage) || ((pType->bFlags & NTAG_I2C) &&
            ((wPage >= pType->wSessionPage && wPage <= pType->wSessionPage + 1) ||
             ((wPage == NTAG_I2C_CONFIG_PAGE || wPage == NTAG_I2C_CONFIG_PAGE + 1) && (pMful->pPage[NTAG_I2C_CONFIG_PAGE + 1][2] & 0x01)))))
        {
            return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
        }
        return sim_mful_l3(pCard, pTx, wTxLen, pRx, pwRxLen);

    case MFUL_CMD_READ_CNT:
        /* NFC_CNT_PWD_PROT: the counter is read after a password authentication only. */
        if ((pType->bFlags & NTAG_NFC_COUNTER) && (bAccess & 0x08) && !pMful->bAuth)
        {
            return sim_mful_answer_4bit(pCard, MFUL_NAK_ARGUMENT, pRx, pwRxLen);
        }
        return sim_mful_l3(pCard, pTx, wTxLen, pRx, pwRxLen);

    default:
        return sim_mful_l3(pCard, pTx, wTxLen, pRx, pwRxLen);
    }
}

static void ntag_create_203(sim_card_t *pCard)    { ntag_create(pCard, &s_sNtag203); }
static void ntag_create_210u(sim_card_t *pCard)   { ntag_create(pCard, &s_sNtag210u); }
static void ntag_create_213(sim_card_t *pCard)    { ntag_create(pCard, &s_sNtag213); }
static void ntag_create_215(sim_card_t *pCard)    { ntag_create(pCard, &s_sNtag215); }
static void ntag_create_216(sim_card_t *pCard)    { ntag_create(pCard, &s_sNtag216); }
static void ntag_create_213tt(sim_card_t *pCard)  { ntag_create(pCard, &s_sNtag213TT); }
static void ntag_create_i2c(sim_card_t *pCard)    { ntag_create(pCard, &s_sNtagI2C); }
static void ntag_create_i2cp(sim_card_t *pCard)   { ntag_create(pCard, &s_sNtagI2CPlus); }

const sim_card_ops_t sim_ntag203_ops    = { ntag_create_203,   ntag_power_on, ntag_l3, NULL, NULL };
const sim_card_ops_t sim_ntag210u_ops   = { ntag_create_210u,  ntag_power_on, ntag_l3, NULL, NULL };
const sim_card_ops_t sim_ntag213_ops    = { ntag_create_213,   ntag_power_on, ntag_l3, NULL, NULL };
const sim_card_ops_t sim_ntag215_ops    = { ntag_create_215,   ntag_power_on, ntag_l3, NULL, NULL };
const sim_card_ops_t sim_ntag216_ops    = { ntag_create_216,   ntag_power_on, ntag_l3, NULL, NULL };
const sim_card_ops_t sim_ntag213tt_ops  = { ntag_create_213tt, ntag_power_on, ntag_l3, NULL, NULL };
const sim_card_ops_t sim_ntagi2c_ops    = { ntag_create_i2c,   ntag_power_on, ntag_l3, NULL, NULL };
const sim_card_ops_t sim_ntagi2cplus_ops = { ntag_create_i2cp, ntag_power_on, ntag_l3, NULL, NULL };

/* ------------------------------------------------------------------------------------------ */
/* Application layer                                                                          */
/* ------------------------------------------------------------------------------------------ */

SIM_LOGGED(phalMful_SectorSelect, (void *pDataParams, uint8_t bSecNo), (pDataParams, bSecNo))
{
    uint8_t aTx[4] = { NTAG_CMD_SECTOR_SELECT, 0xFF };
    uint8_t aRx[SIM_MFUL_PAGE_SIZE];
    uint16_t wRxLen, wStatus;

    wStatus = sim_mful_exchange(pDataParams, aTx, 2, aRx, &wRxLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    aTx[0] = bSecNo;
    aTx[1] = 0x00;
    wStatus = sim_mful_exchange(pDataParams, aTx, 4, aRx, &wRxLen);
    /* No answer is the card's yes; an answer (a NAK) refuses the sector. */
    if (wStatus == NTAG_NO_ANSWER)
    {
        return ERR_SUCCESS;
    }
    return (wStatus == ERR_SUCCESS) ? SIM_STATUS(COMP_PAL_MIFARE, 0x80) : wStatus;
}

/* pData: the 64 bytes of the SRAM (pages F0h to FFh). */
SIM_LOGGED(phalMful_FastWrite, (void *pDataParams, const uint8_t *pData), (pDataParams, pData))
{
    uint8_t aTx[3 + NTAG_SRAM_LENGTH] = { NTAG_CMD_FAST_WRITE, NTAG_SRAM_PAGE, 0xFF };
    uint8_t aRx[SIM_MFUL_PAGE_SIZE];
    uint16_t wRxLen;

    memcpy(&aTx[3], pData, NTAG_SRAM_LENGTH);
    return sim_mful_exchange(pDataParams, aTx, sizeof(aTx), aRx, &wRxLen);
}

/* pData: 5 bytes, the TT message and the status. */
SIM_LOGGED(phalMful_ReadTTStatus, (void *pDataParams, uint8_t bAddr, uint8_t *pData), (pDataParams, bAddr, pData))
{
    uint8_t aTx[2] = { NTAG_CMD_READ_TT_STATUS, bAddr };
    uint8_t aRx[SIM_RX_SIZE];
    uint16_t wRxLen;
    uint16_t wStatus = sim_mful_exchange(pDataParams, aTx, 2, aRx, &wRxLen);

    if (wStatus == ERR_SUCCESS && wRxLen != SIM_MFUL_PAGE_SIZE + 1)
    {
        return SIM_STATUS(COMP_PAL_MIFARE, ERR_PROTOCOL_ERROR);
    }
    if (wStatus == ERR_SUCCESS)
    {
        memcpy(pData, aRx, SIM_MFUL_PAGE_SIZE + 1);
    }
    return wStatus;
}
