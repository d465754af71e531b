/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The SAM's state that sam.c and its parts share: key entries, logical channels with their host
 * sessions, the HAL a SAM command comes through, and the APDU the SAM answers.
 */
#ifndef SAM_H
#define SAM_H

#include "mfc.h"

#define SAM_PORT_NAME               "Simulate SAM 0"

#define SAM_NUM_LC                  4
#define SAM_NUM_KEY_ENTRIES         128
#define SAM_NUM_KEY_VERSIONS        3
#define SAM_KEY_MAX_LEN             24
#define SAM_APDU_MAX                261

#define SAM_HAL_ID                  ((COMP_HAL << 8) | 0x20)   /* the SAM HAL's id in its DataParams */

/* ISO 7816-4 */
#define SAM_CLA                     0x80
#define SAM_CLA_LC_MASK             0x03
#define SAM_INS_GET_VERSION         0x60

/* Hal.SamAV2.Error */
#define SAM_ERR_KEY_REF_NO_INVALID  0x83
#define SAM_ERR_WRONG_LENGTH        0x86
#define SAM_ERR_INTEGRITY           0x88
#define SAM_ERR_COND_USE            0x8A
#define SAM_ERR_KEY_VERSION_INVALID 0x8D
#define SAM_ERR_WRONG_P1P2          0x8F
#define SAM_ERR_UNKNOWN_INS         0x91
#define SAM_ERR_UNKNOWN_CLASS       0x92
#define SAM_ERR_MFP_GEN             0x95    /* the Plus answered an error */

/* Hal.SamAV2 options */
#define SAM_KILL_PICC_ONLY          0x01
#define SAM_DUMP_ENCRYPTED          0x01
#define SAM_ACTIVATE_ATQA_FILTER    0x01
#define SAM_ACTIVATE_SAK_FILTER     0x02

/* The reader's field and the ISO14443-3A layer (reader.c, iso14443_3a.c). */
uint16_t phhalHw_FieldReset(void *pDataParams);
uint16_t phpalI14443p3a_ActivateCard(void *pDataParams, const uint8_t *pUidIn, uint8_t bLenUidIn,
    uint8_t *pUidOut, uint8_t *pLenUidOut, uint8_t *pSak, uint8_t *pMoreCardsAvailable);

typedef struct
{
    uint16_t wKeyType;
    uint8_t  bLen;                      /* 0: the entry holds no key */
    uint8_t  abVersion[SAM_NUM_KEY_VERSIONS];
    uint8_t  aKey[SAM_NUM_KEY_VERSIONS][SAM_KEY_MAX_LEN];
} sam_key_entry_t;

typedef struct
{
    uint8_t  bAuthenticated;            /* a host session is open on the channel */
    uint8_t  bSessionKeyLen;
    uint8_t  aSessionKey[SAM_KEY_MAX_LEN];

    /* The card commands in non-X mode (sam_card.c): the part 1 that waits for its part 2, the
     * card authentication that holds and what part 2 checks. */
    uint8_t  bCardPart1;
    uint8_t  bCardSession;
    uint8_t  bCardDataLen;
    uint8_t  aCardData[16];
} sam_channel_t;

struct sim_sam
{
    uint8_t  bPortSet;
    uint8_t  bPowered;
    sam_channel_t aChannel[SAM_NUM_LC];
    sam_key_entry_t aKeys[SAM_NUM_KEY_ENTRIES];
    uint8_t  aRx[SAM_APDU_MAX];         /* the answer that ref IntPtr outputs point to */
};

/* What a SAM HAL was initialised with. */
typedef struct
{
    uint8_t bLogicalChannel;
} sam_hal_t;

/* The SAM of the reader; its key entry 0 holds the delivery keys: AES-128, all zeros,
 * versions 0, 1 and 2. */
sim_sam_t *sam_get(void);

/* The HAL's state, or NULL (with the status in *pwStatus) when it was not initialised or the
 * SAM is not powered. */
sam_hal_t *sam_hal(void *pDataParams, uint16_t *pwStatus);

/* The key of version bKeyV in key entry bKeyNo and its length, or the SAM's refusal: no such
 * entry or version, or the entry is disabled. */
uint16_t sam_key(uint8_t bKeyNo, uint8_t bKeyV, const uint8_t **ppKey, uint8_t *pbLen);

/* Key A or key B (bKeyType 0x0A or 0x0B) of version bKeyV in a MIFARE key entry, as sam_key()
 * finds it; an entry of another type is refused. */
uint16_t sam_mifare_key(uint8_t bKeyNo, uint8_t bKeyV, uint8_t bKeyType, const uint8_t **ppKey);

/* The key of version bKeyV in an AES-128 key entry (a Plus's keys), as sam_key() finds it; an
 * entry of another type is refused. */
uint16_t sam_aes_key(uint8_t bKeyNo, uint8_t bKeyV, const uint8_t **ppKey);

/* Sends an APDU on the HAL's logical channel; the status word becomes the HAL status and the
 * answer's data is left in pRx. */
uint16_t sam_hal_apdu(const sam_hal_t *pHal, uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen);

/* X mode (sam_x.c): ends what the SAM holds of the card in the field (its ISO14443-4 context, a
 * virtual card support round) when the SAM powers off. */
void sam_x_power_off(void);

/* PKI (sam_pki.c): ends what the logical channels have under way (a hash, a signature to send,
 * an export) when the SAM powers off; its PKI key entries stay. */
void sam_pki_power_off(void);

/* ---- The SAM's own commands (sam_host.c) ---- */

/* Powering the SAM on starts it unlocked, with no crypto disabled, and with nothing kept of what
 * its own commands keep between commands (sam.c's port open calls it). */
void sam_host_power_on(void);

/* A key entry disabled by Disable Key Entry (its SET says so). */
int sam_host_disabled(uint8_t bKeyNo);

/* Key entry bKeyNo written whole from the AV2 layout, as Change Key Entry writes it with every
 * part named; with bCheckOnly nothing is written, only the SAM's refusal given. */
uint16_t sam_host_write_entry(uint8_t bKeyNo, const uint8_t *pEntry, int bCheckOnly);

#endif /* SAM_H */
