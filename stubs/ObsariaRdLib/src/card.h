/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The simulated cards. A card keeps its identity (UID, ATQA, SAK, ATS, DSFID/AFI), its protocol
 * state and its family data; cards live for the whole process, so what a job writes stays on
 * the card when the reader is closed and opened again with the same card.
 *
 * Card families add themselves without touching the core: a family defines its data struct
 * (declared below) and a sim_card_ops_t, and names that ops in its rows of the profile table in
 * card.c. The core passes it every frame it does not handle itself.
 */
#ifndef CARD_H
#define CARD_H

#include "sim.h"

/* Technologies. */
#define SIM_TECH_14443A             1
#define SIM_TECH_15693              2
#define SIM_TECH_EPCUID             3

/* ISO14443-3 states. READY counts the cascade level being selected in bLevel. */
typedef enum
{
    CARD_IDLE,
    CARD_READY,
    CARD_ACTIVE,
    CARD_HALT
} card_state_t;

/* ISO15693 states. */
typedef enum
{
    SLI_READY,
    SLI_QUIET,
    SLI_SELECTED
} sli_state_t;

/* Family data, defined by each family (mfc.h, mful.h, mfdf.c, icode.c, mfp.c, ntagdna.c). */
typedef struct sim_mfc   sim_mfc_t;     /* Classic: 16-byte blocks, keys A/B and access bits in the sector trailers */
typedef struct sim_mful  sim_mful_t;    /* Ultralight / NTAG: 4-byte pages, lock and OTP bits, counters, password */
typedef struct sim_mfdf  sim_mfdf_t;    /* DESFire: applications, files, keys */
typedef struct sim_icode sim_icode_t;   /* ICODE: blocks and their locks */
typedef struct sim_mfp   sim_mfp_t;     /* Plus: security level, AES sector keys, blocks */
typedef struct sim_ntagdna sim_ntagdna_t; /* NTAG 413/424 DNA: NDEF application, keys, files, SDM */

typedef struct sim_card sim_card_t;

typedef struct
{
    /* Sets the family data up when the card is first created. */
    void (*pfnCreate)(sim_card_t *pCard);
    /* The field powers the card up: forget sessions and authentication. */
    void (*pfnPowerOn)(sim_card_t *pCard);
    /* A raw ISO14443-3 frame (CRC removed) to the active card. Returns the status; a card that
     * does not answer returns HAL IO_TIMEOUT. */
    uint16_t (*pfnL3)(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen);
    /* An ISO14443-4 block payload (APDU or native command) to the card in layer 4. */
    uint16_t (*pfnL4)(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen);
    /* An ISO15693 request (flags, command code, parameters) addressed to this card. */
    uint16_t (*pfnSli)(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen);
} sim_card_ops_t;

typedef struct
{
    const char *pName;                  /* the User field of "Simulate ..." */
    uint8_t     bTech;
    uint8_t     bUidLen;
    uint8_t     aUid[19];               /* 14443A as numbered (UID0 first); ISO15693 MSB (0xE0) first; EPC/IDD */
    uint8_t     aAtqa[2];               /* as sent, LSB first */
    uint8_t     bSak;
    uint8_t     aAts[20];               /* TL first; TL 0 = no ISO14443-4 */
    uint8_t     bDsfid, bAfi;           /* ISO15693 */
    const sim_card_ops_t *pOps;         /* family behaviour, NULL = identity only */
} sim_profile_t;

struct sim_card
{
    const sim_profile_t *pProfile;
    sim_card_t   *pNext;

    /* ISO14443-3A */
    card_state_t  eState;
    uint8_t       bLevel;               /* cascade level being selected (0..2) */
    uint8_t       bFromHalt;            /* woken from HALT: a wrong command sends it back there */
    uint8_t       bLayer4;              /* RATS answered: ISO14443-4 frames are understood */
    uint8_t       bPpsDone;
    uint8_t       bSak;                 /* SAK the card answers: the profile's, unless its family changes it */

    /* ISO15693 */
    sli_state_t   eSliState;
    uint8_t       bQuietPersistent;

    /* EPC/UID: the slot the label answers in during an inventory round (0xFF = none). */
    uint8_t       bEpcSlot;
    uint8_t       bEpcCurSlot;

    /* Family data. */
    sim_mfc_t    *pMfc;
    sim_mful_t   *pMful;
    sim_mfdf_t   *pMfdf;
    sim_icode_t  *pIcode;
    sim_mfp_t    *pMfp;
    sim_ntagdna_t *pNtagDna;
};

/* The card of that name (case does not matter), created on first use; NULL for an unknown name. */
sim_card_t *sim_card_get(const char *pName);

/* The field comes up: the card starts in IDLE / READY, volatile state is lost. */
void sim_card_power_on(sim_card_t *pCard);

/* A card in READY or ACTIVE that gets a frame it does not expect falls back to IDLE (HALT when
 * it was woken from HALT). */
void sim_card_unexpected(sim_card_t *pCard);

/* UID bytes of ISO14443-3 cascade level bLevel (0..2), cascade tag included: 4 bytes. Returns
 * 1 when the UID is complete at that level. */
int sim_card_cln(const sim_card_t *pCard, uint8_t bLevel, uint8_t *pCln);

/* One ISO14443-3 frame (CRC removed) to the card of the field that is active and not in layer 4,
 * as its family takes it; the answer is left in g_sim.aRx. No such card: HAL IO_TIMEOUT. */
uint16_t sim_card_l3(const uint8_t *pTx, uint16_t wTxLen, uint16_t *pwRxLen);

/* The virtual card of a card (vca.c): the key at the Plus's block wKeyBlock (mfp.h; a DESFire
 * EV2's keys are all its PICC master key) and its length, and the card's IID; NULL for none. */
const uint8_t *sim_vc_key(sim_card_t *pCard, uint16_t wKeyBlock, uint8_t *pbKeyLen, const uint8_t **ppIid, uint8_t *pbIidLen);

#endif /* CARD_H */
