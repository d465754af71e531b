/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The MIFARE Plus card's native commands, status bytes and virtual card blocks: the Plus family
 * (mfp.c) answers them, the SAM (sam_card.c, sam_x.c) and the virtual card layer (vca.c) send
 * and read them too.
 */
#ifndef MFP_H
#define MFP_H

#include "card.h"

/* Native commands. */
#define MFP_CMD_GET_VERSION     0x60
#define MFP_CMD_ADDITIONAL      0xAF
#define MFP_CMD_READ_SIG        0x3C
#define MFP_CMD_VC_SUPPORT      0x42
#define MFP_CMD_RESET_AUTH      0x78
#define MFP_CMD_WRITE_PERSO     0xA8
#define MFP_CMD_COMMIT_PERSO    0xAA
#define MFP_CMD_FIRST_AUTH      0x70
#define MFP_CMD_FOLLOWING_AUTH  0x76
#define MFP_CMD_SS_AUTH         0x7A        /* [7A, SS key block, key, count, (key B block, key) each] */
#define MFP_CMD_READ            0x33        /* [33, block, count] */
#define MFP_CMD_READ_TM         0x3A        /* [3A, block]: EV1 in SL1 */
#define MFP_CMD_MB_READ         0x38        /* SL2: [38, block (1 byte), count] */
#define MFP_CMD_MB_WRITE        0xA8        /* SL2: [A8, block (1 byte), count, data] (WRITE PERSO in SL0) */
#define MFP_CMD_WRITE           0xA3        /* [A3, block, data] */
#define MFP_CMD_INCREMENT       0xB0        /* [B0, block, value] */
#define MFP_CMD_DECREMENT       0xB2
#define MFP_CMD_TRANSFER        0xB4        /* [B4, block] */
#define MFP_CMD_INCR_TRANSFER   0xB6        /* [B6, source block, destination block, value] */
#define MFP_CMD_DECR_TRANSFER   0xB8
#define MFP_CMD_RESTORE         0xC2        /* [C2, block] */
#define MFP_CMD_COMMIT_READER_ID 0xC8       /* [C8, block, TMRI] */
#define MFP_CMD_SET_CONFIG_SL1  0x44        /* [44, option]: EV1 in SL1 */
#define MFP_CMD_VC_SUPPORT_L3   0x4B        /* [4B, IID, PCD capabilities (4)]: EV1 in SL1 */

/* Card status bytes. */
#define MFP_RSP_OK              0x90
#define MFP_RSP_AUTH            0x06
#define MFP_RSP_BNR             0x09
#define MFP_RSP_NOT_ALLOWED     0x0B
#define MFP_RSP_LENGTH          0x0C

#define MFP_BLOCK_SIZE          16

/* The virtual card's blocks: its select VC, proximity check, VC polling ENC and MAC keys and its
 * installation identifier (IID). */
#define MFP_VC_SELECT_KEY       0xA000
#define MFP_VC_PROXIMITY_KEY    0xA001
#define MFP_VC_POLL_ENC_KEY     0xA080
#define MFP_VC_POLL_MAC_KEY     0xA081
#define MFP_INSTALLATION_ID     0xB001

/* One of those blocks of a Plus in SL3, as WritePerso put it (mfp.c); NULL in another level or
 * for a block never written. */
const uint8_t *sim_mfp_vc_block(sim_card_t *pCard, uint16_t wAddr);

#endif /* MFP_H */
