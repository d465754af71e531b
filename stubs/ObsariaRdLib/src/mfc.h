/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * MIFARE Classic sector data (sim_mfc_t), in the Classic card's own layout: 16-byte blocks,
 * four to a sector in the first 32 sectors and sixteen to a sector above, the last block of each
 * sector its trailer (key A, access bits, general purpose byte, key B). A MIFARE Plus card keeps
 * its SL1 sectors here too (pCard->pMfc), so that the Classic family's commands serve it in SL1
 * and the blocks its SL0 personalization wrote are the ones those commands read. The Classic
 * family adds its own state after the blocks; it owns its commands.
 */
#ifndef MFC_H
#define MFC_H

#include <stdlib.h>
#include <string.h>

#include "card.h"

#define SIM_MFC_BLOCK_SIZE          16
#define SIM_MFC_MAX_BLOCKS          256

/* The card's commands and answers (mfc.c), which the Plus in SL1 and the SAM send it too. */
#define MFC_CMD_AUTH_A              0x60
#define MFC_CMD_AUTH_B              0x61
#define MFC_CMD_READ                0x30
#define MFC_CMD_WRITE               0xA0
#define MFC_CMD_DECREMENT           0xC0
#define MFC_CMD_INCREMENT           0xC1
#define MFC_CMD_RESTORE             0xC2
#define MFC_CMD_TRANSFER            0xB0
#define MFC_CMD_PERSO_UID           0x40
#define MFC_ACK                     0x0A
#define MFC_NAK                     0x04

#define MFC_KEY_LEN                 6
#define MFC_KEYA                    0x0A    /* key A or key B, as the layers and the SAM name them */
#define MFC_KEYB                    0x0B

struct sim_mfc
{
    uint16_t wNumBlocks;                                    /* 64 (1K), 128 (2K), 256 (4K) */
    uint8_t  aBlock[SIM_MFC_MAX_BLOCKS][SIM_MFC_BLOCK_SIZE];

    /* The Classic family's state (mfc.c); zero is a card fresh in the field. */
    uint8_t  bSigSector;                                    /* the originality signature sector 17 of an EV1 1K */
    uint8_t  bAuthSector;                                   /* authenticated sector + 1, 0 = none */
    uint8_t  bAuthKeyB;                                     /* authenticated with key B */
    uint8_t  bPending;                                      /* command whose data part is awaited, 0 = none */
    uint8_t  bPendingBlock;
    uint8_t  bTransferValid;                                /* aTransfer holds a value to transfer */
    uint8_t  aTransfer[SIM_MFC_BLOCK_SIZE];                 /* value block the last increment, decrement or restore made */
};

/* What INCREMENT (0xC1), DECREMENT (0xC0) or RESTORE (0xC2) of bBlock with the 4-byte operand
 * makes, put in the transfer buffer (mfc.c; the MIFARE Plus SL3 value commands use it too);
 * 0 when the block holds no value. */
int sim_mfc_value(sim_mfc_t *pMfc, uint8_t bCmd, uint8_t bBlock, const uint8_t *pData);

/* The AUTHENTICATE frame the application layers send (mfc.c; mfp.c in SL1 and SL2): 60 or 61,
 * the block, key A or B of the key store's MIFARE entry and the UID's last 4 bytes, 12 bytes in
 * pTx; the layer's refusal of a wrong key type or UID, or of a key that is no MIFARE key. */
uint16_t sim_mfc_auth_frame(void *pKeyStore, uint8_t bBlockNo, uint8_t bKeyType, uint16_t wKeyNumber, uint16_t wKeyVersion,
    const uint8_t *pUid, uint8_t bUidLength, uint8_t *pTx);

/* The sector trailer block of the sector that holds bBlock. */
static inline uint8_t sim_mfc_trailer(uint8_t bBlock)
{
    return (uint8_t)((bBlock < 128) ? (bBlock | 0x03) : (bBlock | 0x0F));
}

/* New sectors as a card leaves the factory: block 0 holds the UID, the BCC of a 4-byte UID,
 * the SAK and the ATQA; every trailer has keys A and B all 0xFF and the transport access bits
 * FF 07 80 (69); the other blocks are zero. */
static inline sim_mfc_t *sim_mfc_create(const sim_card_t *pCard, uint16_t wNumBlocks)
{
    sim_mfc_t *pMfc = (sim_mfc_t *)calloc(1, sizeof(sim_mfc_t));
    const sim_profile_t *pProfile = pCard->pProfile;
    static const uint8_t aTransport[SIM_MFC_BLOCK_SIZE] =
        { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x07, 0x80, 0x69, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
    uint16_t i;
    uint8_t n;

    if (pMfc == NULL)
    {
        return NULL;
    }
    pMfc->wNumBlocks = wNumBlocks;
    n = pProfile->bUidLen;
    memcpy(pMfc->aBlock[0], pProfile->aUid, n);
    if (n == 4)
    {
        pMfc->aBlock[0][n++] = (uint8_t)(pProfile->aUid[0] ^ pProfile->aUid[1] ^ pProfile->aUid[2] ^ pProfile->aUid[3]);
    }
    pMfc->aBlock[0][n++] = pCard->bSak;
    pMfc->aBlock[0][n++] = pProfile->aAtqa[0];
    pMfc->aBlock[0][n] = pProfile->aAtqa[1];
    for (i = 0; i < wNumBlocks; i++)
    {
        if (sim_mfc_trailer((uint8_t)i) == i)
        {
            memcpy(pMfc->aBlock[i], aTransport, SIM_MFC_BLOCK_SIZE);
        }
    }
    return pMfc;
}

#endif /* MFC_H */
