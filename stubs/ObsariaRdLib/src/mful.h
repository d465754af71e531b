/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The Ultralight family's pages (sim_mful_t): 4-byte pages, the UID in pages 0..2, the static
 * lock bytes (page 2, bytes 2 and 3), the OTP page 3, dynamic lock bytes, a configuration area
 * (AUTH0, ACCESS, password and PACK) or the Ultralight C's AUTH0/AUTH1 and key pages, one-way
 * counters and the originality signature. What a card type has is its sim_mful_type_t; mful.c
 * holds the Ultralight, Ultralight C, Ultralight EV1 and Ultralight Nano types, their card
 * commands (sim_mful_l3) and the application layer (phalMful_*) that reaches any card with a
 * pMful through its family's pfnL3. Another family of the same page model (NTAG) makes its card
 * with sim_mful_create and its own type, and hands the frames it does not handle itself to
 * sim_mful_l3; its own application-layer exports can send their frames with sim_mful_exchange.
 *
 * No cryptography: the Ultralight C authentication compares the key of the key store with the
 * card's key (frame 1A 00 followed by the 16 key bytes in clear, in this stand-in only).
 */
#ifndef MFUL_H
#define MFUL_H

#include "card.h"

#define SIM_MFUL_PAGE_SIZE          4
#define SIM_MFUL_MAX_COUNTERS       3
#define SIM_MFUL_SIG_LENGTH         32

/* Card commands. */
#define MFUL_CMD_GET_VERSION        0x60
#define MFUL_CMD_READ               0x30
#define MFUL_CMD_FAST_READ          0x3A
#define MFUL_CMD_WRITE              0xA2
#define MFUL_CMD_COMP_WRITE         0xA0
#define MFUL_CMD_READ_CNT           0x39
#define MFUL_CMD_INCR_CNT           0xA5
#define MFUL_CMD_PWD_AUTH           0x1B
#define MFUL_CMD_READ_SIG           0x3C
#define MFUL_CMD_WRITE_SIG          0xA9
#define MFUL_CMD_LOCK_SIG           0xAC
#define MFUL_CMD_CHECK_TEARING      0x3E
#define MFUL_CMD_VCSL               0x4B
#define MFUL_CMD_ULC_AUTH           0x1A

/* 4-bit answers: ACK, and the NAKs. */
#define MFUL_ACK                    0x0A
#define MFUL_NAK_ARGUMENT           0x00    /* invalid argument or address, page locked or protected */
#define MFUL_NAK_CRC                0x01
#define MFUL_NAK_COUNTER            0x04    /* counter overflow, password attempts used up */
#define MFUL_NAK_EEPROM             0x05

/* A 4-bit answer (ACK or NAK in pRx[0]) is handed on with this status, as a reader does. */
#define MFUL_STATUS_4BIT            SIM_STATUS(COMP_HAL, 0x73)

/* Commands a type understands besides READ, WRITE and COMPATIBILITY_WRITE. */
#define MFUL_HAS_VERSION            0x0001
#define MFUL_HAS_FAST_READ          0x0002
#define MFUL_HAS_READ_CNT           0x0004
#define MFUL_HAS_INCR_CNT           0x0008
#define MFUL_HAS_PWD_AUTH           0x0010
#define MFUL_HAS_READ_SIG           0x0020
#define MFUL_HAS_WRITE_SIG          0x0040  /* WRITE_SIG and LOCK_SIG */
#define MFUL_HAS_TEARING            0x0080
#define MFUL_HAS_VCSL               0x0100
#define MFUL_HAS_ULC_AUTH           0x0200

typedef struct
{
    uint16_t wPages;                /* pages 0 .. wPages - 1; READ wraps around to page 0 here */
    uint16_t wCmds;                 /* MFUL_HAS_* */
    uint8_t  aVersion[8];           /* GET_VERSION answer */
    uint8_t  bDynLockPage;          /* page of the dynamic lock bytes, 0 = none */
    uint8_t  bDynPagesPerBit;       /* each bit of dynamic lock bytes 0 and 1 locks that many pages
                                     * from page 16 on, up to the dynamic lock page ... */
    const uint8_t (*pDynLockMap)[2];/* ... or, when 0, this table: per bit of bytes 0 and 1 the
                                     * first page and the count it locks (count 0: block-lock bit) */
    uint8_t  bCfgPage;              /* CFG0 (AUTH0 in byte 3), CFG1 (ACCESS in byte 0, VCTID in
                                     * byte 1), PWD, PACK; 0 = none */
    uint8_t  bUlcAuthPage;          /* Ultralight C: AUTH0, AUTH1, then the four key pages; 0 = none */
    uint8_t  bUlcCntPage;           /* Ultralight C 16-bit counter page (WRITE adds), 0 = none */
    uint8_t  bNumCounters;          /* 24-bit one-way counters ... */
    uint8_t  bFirstCounter;         /* ... numbered from this one */
} sim_mful_type_t;

struct sim_mful
{
    const sim_mful_type_t *pType;
    uint8_t  (*pPage)[SIM_MFUL_PAGE_SIZE];      /* wPages pages */
    uint16_t wSectorBase;                       /* page the card's addresses start at (sectors) */
    uint32_t adwCnt[SIM_MFUL_MAX_COUNTERS];
    uint8_t  abCntValid[SIM_MFUL_MAX_COUNTERS]; /* 0xBD: no tearing event */
    uint8_t  aSig[SIM_MFUL_SIG_LENGTH];
    uint8_t  bSigLock;                          /* 0 unlocked, 1 locked, 2 locked for good */
    uint8_t  bAuthFails;                        /* wrong passwords given (AUTHLIM), kept */
    uint8_t  bAuth;                             /* authenticated since the field came up */
    uint16_t wCompWrite;                        /* COMPATIBILITY_WRITE: page + 1 of its second part */
    uint8_t  bSectorSelect;                     /* NTAG I2C: SECTOR_SELECT's first part answered */
    uint8_t  bNfcCounted;                       /* NTAG: the NFC counter counted a read since power-up */
};

/* Makes the card's pages as the type leaves the factory and hangs them on pCard->pMful. */
sim_mful_t *sim_mful_create(sim_card_t *pCard, const sim_mful_type_t *pType);

/* The field comes up: authentication and a half-done compatibility write are forgotten. */
void sim_mful_power_on(sim_card_t *pCard);

/* A 4-bit answer (ACK or NAK) in pRx; a NAK sends the card back to IDLE (HALT). */
uint16_t sim_mful_answer_4bit(sim_card_t *pCard, uint8_t bAnswer, uint8_t *pRx, uint16_t *pwRxLen);

/* The family's ISO14443-3 commands (pfnL3). A NAK sends the card back to IDLE (HALT). */
uint16_t sim_mful_l3(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen);

/* Sends a command frame to the active card of the family in the field, as the application
 * layer pDataParams does: an ACK gives success and no data, a NAK the PAL_MIFARE error. */
uint16_t sim_mful_exchange(void *pDataParams, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen);

#endif /* MFUL_H */
