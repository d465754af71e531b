/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The ICODE family: the tag side answers the ISO15693 requests the core passes it (blocks and
 * their locks, AFI, DSFID, system information, block security status) and the ICODE custom
 * commands (inventory read, EAS, passwords, page protection, privacy, destroy, signature, AES
 * authentication, configuration blocks, random ID). The application layer (phalICode_*) builds
 * those requests, sends them through the ISO15693 pal to the tag the pal addresses (the UID of
 * the last inventory or SetSerialNo) and returns the answer. No cryptography: a password is
 * checked by comparing it, once the XOR mask with the tag's last random number is taken off; an
 * AES key likewise, and the answer to a challenge is the challenge folded into the key. A MAM
 * with a purpose also switches privacy or destroys the tag once the key matches. The SLIX-S and
 * SLIX-L (the IC type in the UID's third byte) have fewer blocks and protect page by page.
 */
#include <stdlib.h>
#include <string.h>

#include "card.h"

/* ISO15693 request flags. */
#define FLAG_INVENTORY          0x04
#define FLAG_SELECT             0x10    /* not in inventory requests */
#define FLAG_AFI                0x10    /* in inventory requests */
#define FLAG_ADDRESS            0x20
#define FLAG_OPTION             0x40
#define FLAG_DATARATE           0x02

/* The ISO15693 layer's configuration that holds the request flags. */
#define SLI_CONFIG_FLAGS        0x0000

/* Commands. */
#define CMD_READ_BLOCK          0x20
#define CMD_WRITE_BLOCK         0x21
#define CMD_LOCK_BLOCK          0x22
#define CMD_READ_MULTIPLE       0x23
#define CMD_WRITE_AFI           0x27
#define CMD_LOCK_AFI            0x28
#define CMD_WRITE_DSFID         0x29
#define CMD_LOCK_DSFID          0x2A
#define CMD_SYSTEM_INFO         0x2B
#define CMD_SECURITY_STATUS     0x2C
#define CMD_INVENTORY_READ      0xA0
#define CMD_FAST_INVENTORY_READ 0xA1
#define CMD_SET_EAS             0xA2
#define CMD_RESET_EAS           0xA3
#define CMD_LOCK_EAS            0xA4
#define CMD_EAS_ALARM           0xA5
#define CMD_PROTECT_EAS_AFI     0xA6
#define CMD_WRITE_EAS_ID        0xA7
#define CMD_EXT_SYSTEM_INFO     0xAB
#define CMD_INVENTORY_PAGE_READ 0xB0
#define CMD_FAST_INV_PAGE_READ  0xB1
#define CMD_GET_RANDOM          0xB2
#define CMD_SET_PASSWORD        0xB3
#define CMD_WRITE_PASSWORD      0xB4
#define CMD_LOCK_PASSWORD       0xB5
#define CMD_PROTECT_PAGE        0xB6
#define CMD_LOCK_PAGE_PROT      0xB7
#define CMD_PROTECTION_STATUS   0xB8
#define CMD_DESTROY             0xB9
#define CMD_ENABLE_PRIVACY      0xBA
#define CMD_64BIT_PROTECTION    0xBB
#define CMD_READ_SIGNATURE      0xBD

/* The stand-in's own numbers for the authentication, configuration, random ID and extended
 * inventory read commands. */
#define CMD_AUTHENTICATE        0x35
#define CMD_CHALLENGE           0x39
#define CMD_READ_BUFFER         0x3A
#define CMD_INVENTORY_READ_EXT  0xAC
#define CMD_FAST_INV_READ_EXT   0xAD
#define CMD_READ_CONFIG         0xC0
#define CMD_WRITE_CONFIG        0xC1
#define CMD_PICK_RANDOM_ID      0xC2

/* Authenticate: the kind, then the tag's key number, the MAM purpose and the key. */
#define AUTH_TAM1               0x00
#define AUTH_MAM                0x02

/* MAM purposes besides 0 (authentication only). */
#define MAM_PRIVACY_OFF_HF      0x08    /* privacy off until the field is reset */
#define MAM_PRIVACY_ON          0x09
#define MAM_PRIVACY_OFF         0x0A
#define MAM_DESTROY             0x0B

/* Extended inventory read options. */
#define EXT_EAS                 0x01    /* only a tag with EAS set answers */
#define EXT_UID                 0x02    /* the answer carries the UID */
#define EXT_SKIP_DATA           0x10    /* the answer carries no blocks */
#define EXT_QUIET               0x20    /* the tag stays quiet after answering */
#define EXT_PERSISTENT_QUIET    0x40    /* ... until it is reset to ready */

/* Error codes of an error answer (flags 01, code). */
#define TAG_NOT_SUPPORTED       0x01
#define TAG_NOT_RECOGNIZED      0x02
#define TAG_OPTION              0x03
#define TAG_UNKNOWN             0x0F
#define TAG_NO_BLOCK            0x10
#define TAG_ALREADY_LOCKED      0x11
#define TAG_LOCKED              0x12
#define TAG_READ_PROTECTED      0x15

/* Password identifiers; one bit each. */
#define PWD_READ                0x01
#define PWD_WRITE               0x02
#define PWD_PRIVACY             0x04
#define PWD_DESTROY             0x08
#define PWD_EAS_AFI             0x10

/* Page protection condition bits (ProtectPage, the extended system information). */
#define PROT_READ_LOW           0x01
#define PROT_WRITE_LOW          0x02
#define PROT_READ_HIGH          0x10
#define PROT_WRITE_HIGH         0x20

/* The SLIX-S's page protection status (Protect Page, the page reads): the page wants the read
 * password to be read, the write password to be written. */
#define PAGE_READ               0x01
#define PAGE_WRITE              0x10

/* Lock bits of the extended system information. */
#define LOCK_AFI                0x01
#define LOCK_EAS                0x02
#define LOCK_DSFID              0x04
#define LOCK_PROTECTION         0x08

/* The manufacturer code of the stand-in's ICODE tags (the UID's second byte in card.c), which
 * the custom commands carry. */
#define ICODE_MFR_CODE          0x53

/* The tag: 80 blocks of 4 bytes; the SLIX-S (IC type 02) 40, the SLIX-L (IC type 03) 8. */
#define ICODE_BLOCKS            80
#define ICODE_BLOCK_SIZE        4
#define ICODE_PAGE_BLOCKS       4
#define ICODE_IC_SLIX_S         0x02
#define ICODE_IC_SLIX_L         0x03

/* Its configuration: 64 blocks of 4 bytes; the signature in the first 8 (locked when the tag was
 * made), the AES keys KEY_0 to KEY_3 in 4 blocks each from ICODE_CFG_KEYS on (read and written
 * only while the tag is mutually authenticated; 0 until written). */
#define ICODE_CFG_BLOCKS        64
#define ICODE_CFG_KEYS          0x20
#define ICODE_KEYS              4
#define ICODE_KEY_LEN           16
#define ICODE_CHALLENGE_LEN     10
#define ICODE_ANSWER_LEN        16

/* A tag error, as the application layer reports it: the tag's error code in the low byte. */
#define ICODE_TAG_ERROR(code)   SIM_STATUS(COMP_PAL_SLI15693, 0x80 | (code))
#define ICODE_INVALID           SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER)
#define ICODE_PROTOCOL          SIM_STATUS(COMP_AL, ERR_PROTOCOL_ERROR)
#define SLI_TIMEOUT             SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT)

struct sim_icode
{
    uint8_t  aBlock[ICODE_BLOCKS][ICODE_BLOCK_SIZE];
    uint8_t  aLocked[ICODE_BLOCKS];
    uint8_t  bBlocks;                       /* the blocks the product has */
    uint8_t  bByPage;                       /* SLIX-S, SLIX-L: protection by page, not by pointer */
    uint8_t  aPageProt[ICODE_BLOCKS / ICODE_PAGE_BLOCKS];   /* PAGE_* of each page */
    uint8_t  aPageLocked[ICODE_BLOCKS / ICODE_PAGE_BLOCKS];
    uint8_t  bAfi, bDsfid, bLocks;          /* LOCK_* */
    uint8_t  bEas, abEasId[2], bEasAfiProtected;  /* bEasAfiProtected: bit 0 EAS, bit 1 AFI */
    uint8_t  aPwd[5][4];                    /* by the bit number of the identifier */
    uint8_t  bPwdLocked;                    /* PWD_* bits */
    uint8_t  bPwdOpen;                      /* PWD_* bits given since the field came up */
    uint8_t  abRnd[2], bRndValid;
    uint16_t wRndSeed;
    uint8_t  bPpPointer, bPpCondition;      /* page protection: first block of the high area */
    uint8_t  b64Bit;
    uint8_t  bPrivacy, bDestroyed;
    uint8_t  bPrivacyAtReset;               /* privacy is back when the field comes up again */
    uint8_t  aSignature[32];
    uint8_t  aCfg[ICODE_CFG_BLOCKS][ICODE_BLOCK_SIZE];
    uint8_t  aCfgLocked[ICODE_CFG_BLOCKS];
    uint8_t  bMutual;                       /* MAM passed since the field came up */
    uint8_t  aBuffer[ICODE_ANSWER_LEN], bBufferValid;   /* the answer to the last challenge */
    uint8_t  aRandomId[4], bRandomId;       /* the serial bytes of the random ID it answers with */
};

/* ------------------------------------------------------------------------------------------ */
/* The tag.                                                                                   */
/* ------------------------------------------------------------------------------------------ */

static void icode_create(sim_card_t *pCard)
{
    sim_icode_t *pIcode = (sim_icode_t *)calloc(1, sizeof(sim_icode_t));
    uint8_t bIcType = pCard->pProfile->aUid[2];
    int i;

    if (pIcode == NULL)
    {
        return;
    }
    pIcode->bAfi = pCard->pProfile->bAfi;
    pIcode->bDsfid = pCard->pProfile->bDsfid;
    pIcode->bByPage = (uint8_t)(bIcType == ICODE_IC_SLIX_S || bIcType == ICODE_IC_SLIX_L);
    pIcode->bBlocks = (uint8_t)(bIcType == ICODE_IC_SLIX_S ? 40 : (bIcType == ICODE_IC_SLIX_L ? 8 : ICODE_BLOCKS));
    pIcode->bPpPointer = pIcode->bBlocks;
    /* The passwords the security pages start with: privacy and destroy 0F0F0F0F, the others 0. */
    memset(pIcode->aPwd[2], 0x0F, 4);
    memset(pIcode->aPwd[3], 0x0F, 4);
    pIcode->wRndSeed = (uint16_t)((pCard->pProfile->aUid[6] << 8) | pCard->pProfile->aUid[7]);
    /* The signature the tag was given when it was made (a fixed value of its own). */
    for (i = 0; i < 32; i++)
    {
        pIcode->aSignature[i] = (uint8_t)(pCard->pProfile->aUid[i % 8] ^ (i * 0x1D));
    }
    memcpy(pIcode->aCfg[0], pIcode->aSignature, 32);
    memset(pIcode->aCfgLocked, 1, 32 / ICODE_BLOCK_SIZE);
    pCard->pIcode = pIcode;
}

/* A tag in privacy mode, or destroyed, stays out of every inventory: it is kept quiet. */
static void icode_power_on(sim_card_t *pCard)
{
    if (pCard->pIcode == NULL)
    {
        return;
    }
    pCard->pIcode->bPwdOpen = 0;
    pCard->pIcode->bRndValid = 0;
    pCard->pIcode->bMutual = 0;
    pCard->pIcode->bBufferValid = 0;
    pCard->pIcode->bRandomId = 0;
    if (pCard->pIcode->bPrivacyAtReset)
    {
        pCard->pIcode->bPrivacy = 1;
        pCard->pIcode->bPrivacyAtReset = 0;
    }
    if (pCard->pIcode->bPrivacy || pCard->pIcode->bDestroyed)
    {
        pCard->eSliState = SLI_QUIET;
    }
}

static uint16_t tag_error(uint8_t *pRx, uint16_t *pwRxLen, uint8_t bCode)
{
    pRx[0] = 0x01;
    pRx[1] = bCode;
    *pwRxLen = 2;
    return ERR_SUCCESS;
}

static uint16_t tag_ok(uint8_t *pRx, uint16_t *pwRxLen, uint16_t wLen)
{
    pRx[0] = 0x00;
    *pwRxLen = (uint16_t)(wLen + 1);
    return ERR_SUCCESS;
}

/* While the tag answers with a random ID, the serial bytes of its UID (the first four on the
 * air) are the random ones. The ISO15693 inventory (iso15693.c) asks too. */
void sim_icode_random_id(const sim_card_t *pCard, uint8_t *pUid)
{
    if (pCard->pIcode != NULL && pCard->pIcode->bRandomId)
    {
        memcpy(pUid, pCard->pIcode->aRandomId, 4);
    }
}

static void card_air_uid(const sim_card_t *pCard, uint8_t *pUid)
{
    int i;

    for (i = 0; i < 8; i++)
    {
        pUid[i] = pCard->pProfile->aUid[7 - i];
    }
    sim_icode_random_id(pCard, pUid);
}

/* The tag's AES key of that number (ICODE_KEY_LEN bytes in its configuration blocks). */
static const uint8_t *icode_key(const sim_icode_t *pIcode, uint8_t bKeyNo)
{
    return pIcode->aCfg[ICODE_CFG_KEYS + bKeyNo * (ICODE_KEY_LEN / ICODE_BLOCK_SIZE)];
}

static int cfg_key_block(uint8_t bBlock)
{
    return bBlock >= ICODE_CFG_KEYS && bBlock < ICODE_CFG_KEYS + ICODE_KEYS * (ICODE_KEY_LEN / ICODE_BLOCK_SIZE);
}

/* The answer to a challenge with a key: the challenge folded into the key. The same challenge
 * and key give the same answer, another key another answer. */
static void icode_answer(const uint8_t *pKey, const uint8_t *pChallenge, uint8_t *pAnswer)
{
    int i;

    for (i = 0; i < ICODE_ANSWER_LEN; i++)
    {
        pAnswer[i] = (uint8_t)(pKey[i] ^ pChallenge[i % ICODE_CHALLENGE_LEN]);
    }
}

/* The block is in the high area of the page protection. */
static int block_high(const sim_icode_t *pIcode, uint8_t bBlock)
{
    return bBlock >= pIcode->bPpPointer;
}

static int block_read_protected(const sim_icode_t *pIcode, uint8_t bBlock)
{
    uint8_t bProt = block_high(pIcode, bBlock) ? PROT_READ_HIGH : PROT_READ_LOW;

    if (pIcode->bByPage)
    {
        return (pIcode->aPageProt[bBlock / ICODE_PAGE_BLOCKS] & PAGE_READ) && !(pIcode->bPwdOpen & PWD_READ);
    }
    return (pIcode->bPpCondition & bProt) && !(pIcode->bPwdOpen & PWD_READ);
}

static int block_write_protected(const sim_icode_t *pIcode, uint8_t bBlock)
{
    uint8_t bProt = block_high(pIcode, bBlock) ? PROT_WRITE_HIGH : PROT_WRITE_LOW;

    if (pIcode->bByPage)
    {
        return (pIcode->aPageProt[bBlock / ICODE_PAGE_BLOCKS] & PAGE_WRITE) && !(pIcode->bPwdOpen & PWD_WRITE);
    }
    return (pIcode->bPpCondition & bProt) && !(pIcode->bPwdOpen & PWD_WRITE);
}

/* The security status byte of a block: bit 0 locked. */
static uint8_t block_security(const sim_icode_t *pIcode, uint8_t bBlock)
{
    return pIcode->aLocked[bBlock] ? 0x01 : 0x00;
}

/* The protection status byte of a block: bit 0 read, bit 1 write protected; on the SLIX-S and
 * SLIX-L bit 0 locked, as their memory pages read it. */
static uint8_t block_protection(const sim_icode_t *pIcode, uint8_t bBlock)
{
    uint8_t bHigh = (uint8_t)(block_high(pIcode, bBlock) ? 4 : 0);

    if (pIcode->bByPage)
    {
        return block_security(pIcode, bBlock);
    }
    return (uint8_t)((pIcode->bPpCondition >> bHigh) & 0x03);
}

static int pwd_index(uint8_t bPwdId)
{
    int i;

    for (i = 0; i < 5; i++)
    {
        if (bPwdId == (1 << i))
        {
            return i;
        }
    }
    return -1;
}

/* The password sent XORed with the last random number (twice) matches the stored one. */
static int pwd_matches(sim_icode_t *pIcode, uint8_t bPwdId, const uint8_t *pXorPwd)
{
    int iPwd = pwd_index(bPwdId);
    int i;

    if (iPwd < 0 || !pIcode->bRndValid)
    {
        return 0;
    }
    for (i = 0; i < 4; i++)
    {
        if ((uint8_t)(pXorPwd[i] ^ pIcode->abRnd[i % 2]) != pIcode->aPwd[iPwd][i])
        {
            return 0;
        }
    }
    return 1;
}

/* An EAS or AFI change needs the EAS/AFI password when it is protected. */
static int eas_afi_blocked(const sim_icode_t *pIcode, uint8_t bWhich)
{
    return (pIcode->bEasAfiProtected & bWhich) && !(pIcode->bPwdOpen & PWD_EAS_AFI);
}

/* Inventory read and inventory page read: answered only by a tag the mask and AFI select. The
 * answer is the UID (air order) and the blocks, or the pages of four blocks (on the SLIX-S and
 * SLIX-L each after its protection status). The extended read carries its options (EXT_*) after
 * the mask. */
static uint16_t tag_inventory_read(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_icode_t *pIcode = pCard->pIcode;
    uint8_t aUid[8];
    uint16_t i = 3;
    uint8_t bMaskLen;
    uint16_t wFirst, wCount, wOut = 1, j;
    int bPages = (pTx[1] == CMD_INVENTORY_PAGE_READ || pTx[1] == CMD_FAST_INV_PAGE_READ);
    int bExt = (pTx[1] == CMD_INVENTORY_READ_EXT || pTx[1] == CMD_FAST_INV_READ_EXT);
    uint8_t bOptions = EXT_UID;

    if (pTx[0] & FLAG_AFI)
    {
        if (wTxLen <= i || (pTx[i] != 0 && pTx[i] != pIcode->bAfi))
        {
            return SLI_TIMEOUT;
        }
        i++;
    }
    if (wTxLen <= i)
    {
        return SLI_TIMEOUT;
    }
    bMaskLen = pTx[i++];
    card_air_uid(pCard, aUid);
    if (bMaskLen > 64 || wTxLen < i + (bMaskLen + 7) / 8 + 2 + bExt)
    {
        return SLI_TIMEOUT;
    }
    for (j = 0; j < bMaskLen; j++)
    {
        if (((pTx[i + j / 8] ^ aUid[j / 8]) >> (j % 8)) & 1)
        {
            return SLI_TIMEOUT;
        }
    }
    i = (uint16_t)(i + (bMaskLen + 7) / 8);
    if (bExt)
    {
        bOptions = pTx[i++];
    }
    if ((bOptions & EXT_EAS) && !pIcode->bEas)
    {
        return SLI_TIMEOUT;
    }
    wFirst = (uint16_t)(pTx[i] * (bPages ? ICODE_PAGE_BLOCKS : 1));
    wCount = (uint16_t)((pTx[i + 1] + 1) * (bPages ? ICODE_PAGE_BLOCKS : 1));
    if (wFirst + wCount > pIcode->bBlocks)
    {
        return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
    }
    if (bOptions & EXT_UID)
    {
        memcpy(&pRx[wOut], aUid, 8);
        wOut += 8;
    }
    for (j = wFirst; j < wFirst + wCount && !(bOptions & EXT_SKIP_DATA); j++)
    {
        if (block_read_protected(pIcode, (uint8_t)j))
        {
            return tag_error(pRx, pwRxLen, TAG_READ_PROTECTED);
        }
        if (bPages && pIcode->bByPage && j % ICODE_PAGE_BLOCKS == 0)
        {
            pRx[wOut++] = pIcode->aPageProt[j / ICODE_PAGE_BLOCKS];
        }
        memcpy(&pRx[wOut], pIcode->aBlock[j], ICODE_BLOCK_SIZE);
        wOut += ICODE_BLOCK_SIZE;
    }
    if (bOptions & (EXT_QUIET | EXT_PERSISTENT_QUIET))
    {
        pCard->eSliState = SLI_QUIET;
        pCard->bQuietPersistent = (uint8_t)((bOptions & EXT_PERSISTENT_QUIET) != 0);
    }
    return tag_ok(pRx, pwRxLen, (uint16_t)(wOut - 1));
}

/* Reads wCount blocks from wFirst into pRx (after the flags), with the security status byte
 * before each block when bOption is set. */
static uint16_t tag_read_blocks(sim_icode_t *pIcode, uint16_t wFirst, uint16_t wCount, int bOption, uint8_t *pRx, uint16_t *pwRxLen)
{
    uint16_t wOut = 1, j;

    if (wCount == 0 || wFirst + wCount > pIcode->bBlocks)
    {
        return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
    }
    for (j = wFirst; j < wFirst + wCount; j++)
    {
        if (block_read_protected(pIcode, (uint8_t)j))
        {
            return tag_error(pRx, pwRxLen, TAG_READ_PROTECTED);
        }
        if (bOption)
        {
            pRx[wOut++] = block_security(pIcode, (uint8_t)j);
        }
        memcpy(&pRx[wOut], pIcode->aBlock[j], ICODE_BLOCK_SIZE);
        wOut += ICODE_BLOCK_SIZE;
    }
    return tag_ok(pRx, pwRxLen, (uint16_t)(wOut - 1));
}

/* The custom commands after inventory: p points at their parameters, wLen counts them. */
static uint16_t tag_custom(sim_card_t *pCard, uint8_t bCmd, uint8_t bFlags, const uint8_t *p, uint16_t wLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_icode_t *pIcode = pCard->pIcode;
    uint16_t j;
    int iPwd;

    switch (bCmd)
    {
    case CMD_SET_EAS:
    case CMD_RESET_EAS:
        if (eas_afi_blocked(pIcode, 0x01) || (pIcode->bLocks & LOCK_EAS))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        pIcode->bEas = (uint8_t)(bCmd == CMD_SET_EAS);
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_LOCK_EAS:
        if (eas_afi_blocked(pIcode, 0x01))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        if (pIcode->bLocks & LOCK_EAS)
        {
            return tag_error(pRx, pwRxLen, TAG_ALREADY_LOCKED);
        }
        pIcode->bLocks |= LOCK_EAS;
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_EAS_ALARM:
        /* Only a tag with EAS set answers: its EAS ID and its 32-byte EAS sequence. With the
         * option the request carries an EAS ID mask (length in bits, then the mask) and the tag
         * answers its EAS ID alone. */
        if (!pIcode->bEas)
        {
            return SLI_TIMEOUT;
        }
        if (bFlags & FLAG_OPTION)
        {
            uint8_t bBits = (wLen > 0) ? p[0] : 0;
            uint16_t wEasId = (uint16_t)(pIcode->abEasId[0] | (pIcode->abEasId[1] << 8));
            uint16_t wMask;

            if (bBits > 16 || wLen < 1 + (bBits + 7) / 8)
            {
                return tag_error(pRx, pwRxLen, TAG_NOT_RECOGNIZED);
            }
            wMask = (uint16_t)((bBits > 0 ? p[1] : 0) | ((bBits > 8) ? p[2] << 8 : 0));
            if (bBits > 0 && ((wEasId ^ wMask) & ((1u << bBits) - 1)) != 0)
            {
                return SLI_TIMEOUT;
            }
        }
        pRx[1] = pIcode->abEasId[0];
        pRx[2] = pIcode->abEasId[1];
        if (bFlags & FLAG_OPTION)
        {
            return tag_ok(pRx, pwRxLen, 2);
        }
        for (j = 0; j < 32; j++)
        {
            pRx[3 + j] = pIcode->aSignature[31 - j];
        }
        return tag_ok(pRx, pwRxLen, 34);
    case CMD_PROTECT_EAS_AFI:
        /* The option protects the AFI, else the EAS; it needs the EAS/AFI password given. */
        if (!(pIcode->bPwdOpen & PWD_EAS_AFI))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        pIcode->bEasAfiProtected |= (uint8_t)((bFlags & FLAG_OPTION) ? 0x02 : 0x01);
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_WRITE_EAS_ID:
        if (wLen < 2)
        {
            return tag_error(pRx, pwRxLen, TAG_NOT_RECOGNIZED);
        }
        if (eas_afi_blocked(pIcode, 0x01) || (pIcode->bLocks & LOCK_EAS))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        pIcode->abEasId[0] = p[0];
        pIcode->abEasId[1] = p[1];
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_EXT_SYSTEM_INFO:
        pRx[1] = pIcode->bPpPointer;
        pRx[2] = pIcode->bPpCondition;
        pRx[3] = pIcode->bLocks;
        /* Feature flags: EAS, AFI protection, destroy, privacy, page protection, 64-bit mode. */
        pRx[4] = 0x3F;
        pRx[5] = pIcode->b64Bit;
        pRx[6] = 0x00;
        pRx[7] = 0x00;
        return tag_ok(pRx, pwRxLen, 7);
    case CMD_GET_RANDOM:
        pIcode->wRndSeed = (uint16_t)(pIcode->wRndSeed * 25173u + 13849u);
        pIcode->abRnd[0] = (uint8_t)(pIcode->wRndSeed >> 8);
        pIcode->abRnd[1] = (uint8_t)pIcode->wRndSeed;
        pIcode->bRndValid = 1;
        pRx[1] = pIcode->abRnd[0];
        pRx[2] = pIcode->abRnd[1];
        return tag_ok(pRx, pwRxLen, 2);
    case CMD_SET_PASSWORD:
        /* A wrong password gets no answer. The privacy password also ends privacy mode. */
        if (wLen < 5 || !pwd_matches(pIcode, p[0], &p[1]))
        {
            return SLI_TIMEOUT;
        }
        pIcode->bPwdOpen |= p[0];
        if (p[0] == PWD_PRIVACY)
        {
            pIcode->bPrivacy = 0;
        }
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_WRITE_PASSWORD:
        /* The new password, plain; the old one must have been given and not be locked. */
        iPwd = (wLen >= 5) ? pwd_index(p[0]) : -1;
        if (iPwd < 0)
        {
            return tag_error(pRx, pwRxLen, TAG_OPTION);
        }
        if ((pIcode->bPwdLocked & p[0]) || !(pIcode->bPwdOpen & p[0]))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        memcpy(pIcode->aPwd[iPwd], &p[1], 4);
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_LOCK_PASSWORD:
        iPwd = (wLen >= 1) ? pwd_index(p[0]) : -1;
        if (iPwd < 0)
        {
            return tag_error(pRx, pwRxLen, TAG_OPTION);
        }
        if (!(pIcode->bPwdOpen & p[0]))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        pIcode->bPwdLocked |= p[0];
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_PROTECT_PAGE:
        /* The first block of the high area and the protection of both areas (SLIX-S, SLIX-L: a page
         * and its protection); it needs the read and write passwords given, and a protection that
         * is not locked. */
        if (wLen < 2 || p[0] > (pIcode->bByPage ? pIcode->bBlocks / ICODE_PAGE_BLOCKS - 1 : pIcode->bBlocks))
        {
            return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
        }
        if ((pIcode->bLocks & LOCK_PROTECTION) || (pIcode->bByPage && pIcode->aPageLocked[p[0]]) ||
            (pIcode->bPwdOpen & (PWD_READ | PWD_WRITE)) != (PWD_READ | PWD_WRITE))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        if (pIcode->bByPage)
        {
            pIcode->aPageProt[p[0]] = (uint8_t)(p[1] & (PAGE_READ | PAGE_WRITE));
            return tag_ok(pRx, pwRxLen, 0);
        }
        pIcode->bPpPointer = p[0];
        pIcode->bPpCondition = (uint8_t)(p[1] & (PROT_READ_LOW | PROT_WRITE_LOW | PROT_READ_HIGH | PROT_WRITE_HIGH));
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_LOCK_PAGE_PROT:
        /* The page protection as a whole (SLIX-S, SLIX-L: the given page's). */
        if (pIcode->bByPage && (wLen < 1 || p[0] >= pIcode->bBlocks / ICODE_PAGE_BLOCKS))
        {
            return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
        }
        if (pIcode->bByPage ? pIcode->aPageLocked[p[0]] : (pIcode->bLocks & LOCK_PROTECTION))
        {
            return tag_error(pRx, pwRxLen, TAG_ALREADY_LOCKED);
        }
        if ((pIcode->bPwdOpen & (PWD_READ | PWD_WRITE)) != (PWD_READ | PWD_WRITE))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        if (pIcode->bByPage)
        {
            pIcode->aPageLocked[p[0]] = 1;
            return tag_ok(pRx, pwRxLen, 0);
        }
        pIcode->bLocks |= LOCK_PROTECTION;
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_PROTECTION_STATUS:
        if (wLen < 2 || p[0] + p[1] + 1 > pIcode->bBlocks)
        {
            return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
        }
        for (j = 0; j <= p[1]; j++)
        {
            pRx[1 + j] = block_protection(pIcode, (uint8_t)(p[0] + j));
        }
        return tag_ok(pRx, pwRxLen, (uint16_t)(p[1] + 1));
    case CMD_DESTROY:
    case CMD_ENABLE_PRIVACY:
        if (wLen < 4 || !pwd_matches(pIcode, (uint8_t)(bCmd == CMD_DESTROY ? PWD_DESTROY : PWD_PRIVACY), p))
        {
            return SLI_TIMEOUT;
        }
        if (bCmd == CMD_DESTROY)
        {
            pIcode->bDestroyed = 1;
        }
        else
        {
            pIcode->bPrivacy = 1;
        }
        pCard->eSliState = SLI_QUIET;
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_64BIT_PROTECTION:
        /* Read and write password together: both must have been given. */
        if ((pIcode->bPwdOpen & (PWD_READ | PWD_WRITE)) != (PWD_READ | PWD_WRITE))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        pIcode->b64Bit = 1;
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_READ_SIGNATURE:
        memcpy(&pRx[1], pIcode->aSignature, 32);
        return tag_ok(pRx, pwRxLen, 32);
    case CMD_AUTHENTICATE:
        /* TAM1 or MAM with one of the tag's keys: the key sent is compared with it. A MAM that
         * passes leaves the tag mutually authenticated, and does what its purpose names. */
        if (wLen < 3 + ICODE_KEY_LEN || (p[0] != AUTH_TAM1 && p[0] != AUTH_MAM) || p[1] >= ICODE_KEYS ||
            (p[2] != 0 && (p[0] != AUTH_MAM || p[2] < MAM_PRIVACY_OFF_HF || p[2] > MAM_DESTROY)))
        {
            return tag_error(pRx, pwRxLen, TAG_OPTION);
        }
        pIcode->bMutual = 0;
        if (memcmp(&p[3], icode_key(pIcode, p[1]), ICODE_KEY_LEN) != 0)
        {
            return tag_error(pRx, pwRxLen, TAG_UNKNOWN);
        }
        pIcode->bMutual = (uint8_t)(p[0] == AUTH_MAM);
        if (p[2] == MAM_PRIVACY_ON || p[2] == MAM_DESTROY)
        {
            /* As Enable Privacy and Destroy do: the tag leaves every inventory. */
            *(p[2] == MAM_DESTROY ? &pIcode->bDestroyed : &pIcode->bPrivacy) = 1;
            pCard->eSliState = SLI_QUIET;
        }
        else if (p[2] != 0)
        {
            /* Privacy off: the tag takes part in the inventory again. */
            pIcode->bPrivacy = 0;
            pIcode->bPrivacyAtReset = (uint8_t)(p[2] == MAM_PRIVACY_OFF_HF);
            pCard->eSliState = SLI_READY;
        }
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_CHALLENGE:
        /* The tag answers the challenge with its key and keeps the answer for Read Buffer. */
        if (wLen < 1 + ICODE_CHALLENGE_LEN || p[0] >= ICODE_KEYS)
        {
            return tag_error(pRx, pwRxLen, TAG_OPTION);
        }
        icode_answer(icode_key(pIcode, p[0]), &p[1], pIcode->aBuffer);
        pIcode->bBufferValid = 1;
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_READ_BUFFER:
        if (!pIcode->bBufferValid)
        {
            return tag_error(pRx, pwRxLen, TAG_UNKNOWN);
        }
        memcpy(&pRx[1], pIcode->aBuffer, ICODE_ANSWER_LEN);
        return tag_ok(pRx, pwRxLen, ICODE_ANSWER_LEN);
    case CMD_READ_CONFIG:
        if (wLen < 2 || p[0] + p[1] + 1 > ICODE_CFG_BLOCKS)
        {
            return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
        }
        for (j = 0; j <= p[1]; j++)
        {
            if (cfg_key_block((uint8_t)(p[0] + j)) && !pIcode->bMutual)
            {
                return tag_error(pRx, pwRxLen, TAG_READ_PROTECTED);
            }
            memcpy(&pRx[1 + j * ICODE_BLOCK_SIZE], pIcode->aCfg[p[0] + j], ICODE_BLOCK_SIZE);
        }
        return tag_ok(pRx, pwRxLen, (uint16_t)((p[1] + 1) * ICODE_BLOCK_SIZE));
    case CMD_WRITE_CONFIG:
        if (wLen < 1 + ICODE_BLOCK_SIZE || p[0] >= ICODE_CFG_BLOCKS)
        {
            return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
        }
        if (pIcode->aCfgLocked[p[0]] || (cfg_key_block(p[0]) && !pIcode->bMutual))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        memcpy(pIcode->aCfg[p[0]], &p[1], ICODE_BLOCK_SIZE);
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_PICK_RANDOM_ID:
        /* From now on until the field is reset the tag answers with new serial bytes. */
        for (j = 0; j < 4; j++)
        {
            pIcode->wRndSeed = (uint16_t)(pIcode->wRndSeed * 25173u + 13849u);
            pIcode->aRandomId[j] = (uint8_t)(pIcode->wRndSeed >> 8);
        }
        pIcode->bRandomId = 1;
        return tag_ok(pRx, pwRxLen, 0);
    default:
        return tag_error(pRx, pwRxLen, TAG_NOT_SUPPORTED);
    }
}

/* A request to the tag: flags, command, the manufacturer code of a custom command, the UID of an
 * addressed request, then the parameters. */
static uint16_t icode_sli(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_icode_t *pIcode = pCard->pIcode;
    uint8_t bFlags = pTx[0];
    uint8_t bCmd = pTx[1];
    uint16_t i = 2;
    uint8_t aUid[8];
    const uint8_t *p;
    uint16_t wLen;

    if (pIcode == NULL || pIcode->bDestroyed)
    {
        return SLI_TIMEOUT;
    }
    if (bCmd >= 0xA0)
    {
        if (wTxLen <= i || pTx[i] != ICODE_MFR_CODE)
        {
            return tag_error(pRx, pwRxLen, TAG_NOT_SUPPORTED);
        }
        i++;
    }
    if (bFlags & FLAG_INVENTORY)
    {
        if (pIcode->bPrivacy || pCard->eSliState == SLI_QUIET || (bCmd != CMD_INVENTORY_READ && bCmd != CMD_FAST_INVENTORY_READ &&
            bCmd != CMD_INVENTORY_PAGE_READ && bCmd != CMD_FAST_INV_PAGE_READ && bCmd != CMD_INVENTORY_READ_EXT &&
            bCmd != CMD_FAST_INV_READ_EXT))
        {
            return SLI_TIMEOUT;
        }
        return tag_inventory_read(pCard, pTx, wTxLen, pRx, pwRxLen);
    }
    if (bFlags & FLAG_ADDRESS)
    {
        card_air_uid(pCard, aUid);
        if (wTxLen < i + 8 || memcmp(&pTx[i], aUid, 8) != 0)
        {
            return SLI_TIMEOUT;
        }
        i += 8;
    }
    else if ((bFlags & FLAG_SELECT) && pCard->eSliState != SLI_SELECTED)
    {
        return SLI_TIMEOUT;
    }
    /* In privacy mode the tag only hands out a random number and takes a password or a MAM. */
    if (pIcode->bPrivacy && bCmd != CMD_GET_RANDOM && bCmd != CMD_SET_PASSWORD && bCmd != CMD_AUTHENTICATE)
    {
        return SLI_TIMEOUT;
    }
    p = &pTx[i];
    wLen = (uint16_t)(wTxLen - i);

    switch (bCmd)
    {
    case CMD_READ_BLOCK:
        if (wLen < 1)
        {
            return tag_error(pRx, pwRxLen, TAG_NOT_RECOGNIZED);
        }
        return tag_read_blocks(pIcode, p[0], 1, bFlags & FLAG_OPTION, pRx, pwRxLen);
    case CMD_READ_MULTIPLE:
        if (wLen < 2)
        {
            return tag_error(pRx, pwRxLen, TAG_NOT_RECOGNIZED);
        }
        return tag_read_blocks(pIcode, p[0], (uint16_t)(p[1] + 1), bFlags & FLAG_OPTION, pRx, pwRxLen);
    case CMD_WRITE_BLOCK:
        if (wLen < 1 + ICODE_BLOCK_SIZE)
        {
            return tag_error(pRx, pwRxLen, TAG_NOT_RECOGNIZED);
        }
        if (p[0] >= pIcode->bBlocks)
        {
            return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
        }
        if (pIcode->aLocked[p[0]] || block_write_protected(pIcode, p[0]))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        memcpy(pIcode->aBlock[p[0]], &p[1], ICODE_BLOCK_SIZE);
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_LOCK_BLOCK:
        if (wLen < 1 || p[0] >= pIcode->bBlocks)
        {
            return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
        }
        if (pIcode->aLocked[p[0]])
        {
            return tag_error(pRx, pwRxLen, TAG_ALREADY_LOCKED);
        }
        if (block_write_protected(pIcode, p[0]))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        pIcode->aLocked[p[0]] = 1;
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_WRITE_AFI:
    case CMD_WRITE_DSFID:
        if (wLen < 1)
        {
            return tag_error(pRx, pwRxLen, TAG_NOT_RECOGNIZED);
        }
        if ((pIcode->bLocks & (bCmd == CMD_WRITE_AFI ? LOCK_AFI : LOCK_DSFID)) ||
            (bCmd == CMD_WRITE_AFI && eas_afi_blocked(pIcode, 0x02)))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        *(bCmd == CMD_WRITE_AFI ? &pIcode->bAfi : &pIcode->bDsfid) = p[0];
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_LOCK_AFI:
    case CMD_LOCK_DSFID:
        if (pIcode->bLocks & (bCmd == CMD_LOCK_AFI ? LOCK_AFI : LOCK_DSFID))
        {
            return tag_error(pRx, pwRxLen, TAG_ALREADY_LOCKED);
        }
        if (bCmd == CMD_LOCK_AFI && eas_afi_blocked(pIcode, 0x02))
        {
            return tag_error(pRx, pwRxLen, TAG_LOCKED);
        }
        pIcode->bLocks |= (uint8_t)(bCmd == CMD_LOCK_AFI ? LOCK_AFI : LOCK_DSFID);
        return tag_ok(pRx, pwRxLen, 0);
    case CMD_SYSTEM_INFO:
        /* Information flags (DSFID, AFI, memory size, IC reference), UID, DSFID, AFI, number of
         * blocks - 1, block size - 1, IC reference. */
        pRx[1] = 0x0F;
        card_air_uid(pCard, &pRx[2]);
        pRx[10] = pIcode->bDsfid;
        pRx[11] = pIcode->bAfi;
        pRx[12] = (uint8_t)(pIcode->bBlocks - 1);
        pRx[13] = ICODE_BLOCK_SIZE - 1;
        pRx[14] = pCard->pProfile->aUid[2];
        return tag_ok(pRx, pwRxLen, 14);
    case CMD_SECURITY_STATUS:
        if (wLen < 2 || p[0] + p[1] + 1 > pIcode->bBlocks)
        {
            return tag_error(pRx, pwRxLen, TAG_NO_BLOCK);
        }
        for (i = 0; i <= p[1]; i++)
        {
            pRx[1 + i] = block_security(pIcode, (uint8_t)(p[0] + i));
        }
        return tag_ok(pRx, pwRxLen, (uint16_t)(p[1] + 1));
    default:
        return tag_custom(pCard, bCmd, bFlags, p, wLen, pRx, pwRxLen);
    }
}

const sim_card_ops_t sim_icode_ops = { icode_create, icode_power_on, NULL, NULL, icode_sli };

/* ------------------------------------------------------------------------------------------ */
/* The application layer.                                                                     */
/* ------------------------------------------------------------------------------------------ */

SIM_EXPORT uint16_t phpalSli15693_Exchange(void *pDataParams, uint16_t wOption, const uint8_t *pTxBuffer,
    uint16_t wTxLength, uint8_t **ppRxBuffer, uint16_t *pRxLength);

/* Sends a request to the tag the pal addresses and gives its answer after the flags byte. An
 * error answer becomes ICODE_TAG_ERROR(code). */
static uint16_t al_request(uint8_t bCmd, uint8_t bOption, const uint8_t *pParams, uint16_t wParamsLen,
    uint8_t **ppData, uint16_t *pwDataLen)
{
    uint8_t aTx[64];
    uint16_t wLen = 0;
    uint8_t *pRx = NULL;
    uint16_t wRxLen = 0;
    uint16_t wStatus;
    int i;

    if (!g_sim.bSliUidValid)
    {
        return SIM_STATUS(COMP_PAL_SLI15693, ERR_USE_CONDITION);
    }
    if (wParamsLen > sizeof(aTx) - 11)
    {
        return ICODE_INVALID;
    }
    aTx[wLen++] = (uint8_t)(FLAG_DATARATE | FLAG_ADDRESS | (bOption ? FLAG_OPTION : 0));
    aTx[wLen++] = bCmd;
    if (bCmd >= 0xA0)
    {
        aTx[wLen++] = ICODE_MFR_CODE;
    }
    for (i = 0; i < 8; i++)
    {
        aTx[wLen++] = g_sim.aSliUid[i];
    }
    if (wParamsLen > 0)
    {
        memcpy(&aTx[wLen], pParams, wParamsLen);
        wLen = (uint16_t)(wLen + wParamsLen);
    }
    wStatus = phpalSli15693_Exchange(NULL, EXCHANGE_DEFAULT, aTx, wLen, &pRx, &wRxLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (wRxLen < 1)
    {
        return ICODE_PROTOCOL;
    }
    if (pRx[0] & 0x01)
    {
        return ICODE_TAG_ERROR(wRxLen > 1 ? pRx[1] : TAG_UNKNOWN);
    }
    if (ppData != NULL)
    {
        *ppData = &pRx[1];
        *pwDataLen = (uint16_t)(wRxLen - 1);
    }
    return ERR_SUCCESS;
}

/* An inventory read of any kind, unaddressed: the UID and the data come back apart, into the
 * caller's buffers. An extended read sends its options (bExtOptions); without EXT_UID its answer
 * has no UID. */
static uint16_t inventory_read(uint8_t bCmd, uint8_t bFlags, uint8_t bAfi, const uint8_t *pMask, uint8_t bMaskBitLen,
    uint8_t bExtOptions, uint8_t bFirst, uint16_t wCount, uint8_t *pUid, uint8_t *pbUidLen, uint8_t *pData, uint16_t *pwDataLen)
{
    uint8_t aTx[24];
    uint16_t wLen = 0;
    uint8_t *pRx = NULL;
    uint16_t wRxLen = 0;
    uint16_t wStatus;
    int bExt = (bCmd == CMD_INVENTORY_READ_EXT || bCmd == CMD_FAST_INV_READ_EXT);
    uint8_t bUidLen = (uint8_t)((!bExt || (bExtOptions & EXT_UID)) ? 8 : 0);

    if (bMaskBitLen > 64 || (bMaskBitLen != 0 && pMask == NULL) || wCount == 0 || wCount > 256)
    {
        return ICODE_INVALID;
    }
    bFlags |= FLAG_INVENTORY;
    aTx[wLen++] = bFlags;
    aTx[wLen++] = bCmd;
    aTx[wLen++] = ICODE_MFR_CODE;
    if (bFlags & FLAG_AFI)
    {
        aTx[wLen++] = bAfi;
    }
    aTx[wLen++] = bMaskBitLen;
    memcpy(&aTx[wLen], pMask, (bMaskBitLen + 7) / 8);
    wLen = (uint16_t)(wLen + (bMaskBitLen + 7) / 8);
    if (bExt)
    {
        aTx[wLen++] = bExtOptions;
    }
    aTx[wLen++] = bFirst;
    aTx[wLen++] = (uint8_t)(wCount - 1);
    wStatus = phpalSli15693_Exchange(NULL, EXCHANGE_DEFAULT, aTx, wLen, &pRx, &wRxLen);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (wRxLen < 1 || ((pRx[0] & 0x01) == 0 && wRxLen < 1 + bUidLen))
    {
        return ICODE_PROTOCOL;
    }
    if (pRx[0] & 0x01)
    {
        return ICODE_TAG_ERROR(wRxLen > 1 ? pRx[1] : TAG_UNKNOWN);
    }
    memcpy(pUid, &pRx[1], bUidLen);
    *pbUidLen = bUidLen;
    if (bUidLen != 0)
    {
        memcpy(g_sim.aSliUid, &pRx[1], 8);
        g_sim.bSliUidValid = 1;
    }
    memcpy(pData, &pRx[1 + bUidLen], wRxLen - 1 - bUidLen);
    *pwDataLen = (uint16_t)(wRxLen - 1 - bUidLen);
    return ERR_SUCCESS;
}

/* A request for a run of blocks (first block, count - 1), its answer copied into the caller's
 * buffer. */
static uint16_t blocks_request(uint8_t bCmd, uint8_t bOption, uint8_t bBlockNo, uint8_t bNumBlocks, uint8_t *pOut, uint16_t *pwOutLen)
{
    uint8_t aParams[2] = { bBlockNo, (uint8_t)(bNumBlocks - 1) };
    uint8_t *pRx = NULL;
    uint16_t wRxLen = 0;
    uint16_t wStatus;

    if (bNumBlocks == 0)
    {
        return ICODE_INVALID;
    }
    wStatus = al_request(bCmd, bOption, aParams, 2, &pRx, &wRxLen);
    if (wStatus == ERR_SUCCESS)
    {
        memcpy(pOut, pRx, wRxLen);
        *pwOutLen = wRxLen;
    }
    return wStatus;
}

SIM_LOGGED(phalICode_ReadSingleBlock, (void *pDataParams, uint8_t bOption, uint8_t bBlockNo, uint8_t **ppData, uint16_t *pDataLen),
    (pDataParams, bOption, bBlockNo, ppData, pDataLen))
{
    (void)pDataParams;
    return al_request(CMD_READ_BLOCK, bOption, &bBlockNo, 1, ppData, pDataLen);
}

SIM_LOGGED(phalICode_ReadMultipleBlocks, (void *pDataParams, uint8_t bOption, uint8_t bBlockNo, uint8_t bNumBlocks,
    uint8_t *pData, uint16_t *pDataLen), (pDataParams, bOption, bBlockNo, bNumBlocks, pData, pDataLen))
{
    (void)pDataParams;
    return blocks_request(CMD_READ_MULTIPLE, bOption, bBlockNo, bNumBlocks, pData, pDataLen);
}

SIM_LOGGED(phalICode_WriteSingleBlock, (void *pDataParams, uint8_t bOption, uint8_t bBlockNo, const uint8_t *pData, uint8_t bDataLen),
    (pDataParams, bOption, bBlockNo, pData, bDataLen))
{
    uint8_t aParams[1 + ICODE_BLOCK_SIZE];

    (void)pDataParams;
    if (pData == NULL || bDataLen != ICODE_BLOCK_SIZE)
    {
        return ICODE_INVALID;
    }
    aParams[0] = bBlockNo;
    memcpy(&aParams[1], pData, ICODE_BLOCK_SIZE);
    return al_request(CMD_WRITE_BLOCK, bOption, aParams, sizeof(aParams), NULL, NULL);
}

SIM_LOGGED(phalICode_LockBlock, (void *pDataParams, uint8_t bOption, uint8_t bBlockNo), (pDataParams, bOption, bBlockNo))
{
    (void)pDataParams;
    return al_request(CMD_LOCK_BLOCK, bOption, &bBlockNo, 1, NULL, NULL);
}

SIM_LOGGED(phalICode_WriteAFI, (void *pDataParams, uint8_t bOption, uint8_t bAfi), (pDataParams, bOption, bAfi))
{
    (void)pDataParams;
    return al_request(CMD_WRITE_AFI, bOption, &bAfi, 1, NULL, NULL);
}

SIM_LOGGED(phalICode_LockAFI, (void *pDataParams, uint8_t bOption), (pDataParams, bOption))
{
    (void)pDataParams;
    return al_request(CMD_LOCK_AFI, bOption, NULL, 0, NULL, NULL);
}

SIM_LOGGED(phalICode_WriteDSFID, (void *pDataParams, uint8_t bOption, uint8_t bDsfid), (pDataParams, bOption, bDsfid))
{
    (void)pDataParams;
    return al_request(CMD_WRITE_DSFID, bOption, &bDsfid, 1, NULL, NULL);
}

SIM_LOGGED(phalICode_LockDSFID, (void *pDataParams, uint8_t bOption), (pDataParams, bOption))
{
    (void)pDataParams;
    return al_request(CMD_LOCK_DSFID, bOption, NULL, 0, NULL, NULL);
}

SIM_LOGGED(phalICode_GetSystemInformation, (void *pDataParams, uint8_t **ppSystemInfo, uint16_t *pSystemInfoLen),
    (pDataParams, ppSystemInfo, pSystemInfoLen))
{
    (void)pDataParams;
    return al_request(CMD_SYSTEM_INFO, 0, NULL, 0, ppSystemInfo, pSystemInfoLen);
}

SIM_LOGGED(phalICode_GetMultipleBlockSecurityStatus, (void *pDataParams, uint8_t bBlockNo, uint8_t bNoOfBlocks,
    uint8_t *pStatus, uint16_t *pStatusLen), (pDataParams, bBlockNo, bNoOfBlocks, pStatus, pStatusLen))
{
    (void)pDataParams;
    return blocks_request(CMD_SECURITY_STATUS, 0, bBlockNo, bNoOfBlocks, pStatus, pStatusLen);
}

SIM_LOGGED(phalICode_GetMultipleBlockProtectionStatus, (void *pDataParams, uint8_t bBlockNo, uint8_t bNoOfBlocks,
    uint8_t *pProtectionStates, uint16_t *pNumReceivedStates),
    (pDataParams, bBlockNo, bNoOfBlocks, pProtectionStates, pNumReceivedStates))
{
    (void)pDataParams;
    return blocks_request(CMD_PROTECTION_STATUS, 0, bBlockNo, bNoOfBlocks, pProtectionStates, pNumReceivedStates);
}

SIM_LOGGED(phalICode_InventoryRead, (void *pDataParams, uint8_t bFlags, uint8_t bAfi, const uint8_t *pMask,
    uint8_t bMaskBitLen, uint8_t bBlockNo, uint8_t bNoOfBlocks, uint8_t *pUid, uint8_t *pUidLen, uint8_t *pData, uint16_t *pDataLen),
    (pDataParams, bFlags, bAfi, pMask, bMaskBitLen, bBlockNo, bNoOfBlocks, pUid, pUidLen, pData, pDataLen))
{
    (void)pDataParams;
    return inventory_read(CMD_INVENTORY_READ, bFlags, bAfi, pMask, bMaskBitLen, 0, bBlockNo, bNoOfBlocks, pUid, pUidLen, pData, pDataLen);
}

SIM_LOGGED(phalICode_FastInventoryRead, (void *pDataParams, uint8_t bFlags, uint8_t bAfi, const uint8_t *pMask,
    uint8_t bMaskBitLen, uint8_t bBlockNo, uint8_t bNoOfBlocks, uint8_t *pUid, uint8_t *pUidLen, uint8_t *pData, uint16_t *pDataLen),
    (pDataParams, bFlags, bAfi, pMask, bMaskBitLen, bBlockNo, bNoOfBlocks, pUid, pUidLen, pData, pDataLen))
{
    (void)pDataParams;
    return inventory_read(CMD_FAST_INVENTORY_READ, bFlags, bAfi, pMask, bMaskBitLen, 0, bBlockNo, bNoOfBlocks, pUid, pUidLen, pData, pDataLen);
}

/* The pal's page reads: pages of four blocks. */
SIM_LOGGED(phpalSli15693_InventoryPageRead, (void *pDataParams, uint8_t bFlags, uint8_t bAfi, const uint8_t *pMask,
    uint8_t bMaskBitLength, uint8_t bPageNo, uint16_t wNoOfPages, uint8_t *pUid, uint8_t *pUidLength, uint8_t *pData, uint16_t *pDataLength),
    (pDataParams, bFlags, bAfi, pMask, bMaskBitLength, bPageNo, wNoOfPages, pUid, pUidLength, pData, pDataLength))
{
    (void)pDataParams;
    return inventory_read(CMD_INVENTORY_PAGE_READ, bFlags, bAfi, pMask, bMaskBitLength, 0, bPageNo, wNoOfPages, pUid, pUidLength, pData, pDataLength);
}

SIM_LOGGED(phpalSli15693_FastInventoryPageRead, (void *pDataParams, uint8_t bFlags, uint8_t bAfi, const uint8_t *pMask,
    uint8_t bMaskBitLength, uint8_t bPageNo, uint16_t wNoOfPages, uint8_t *pUid, uint8_t *pUidLength, uint8_t *pData, uint16_t *pDataLength),
    (pDataParams, bFlags, bAfi, pMask, bMaskBitLength, bPageNo, wNoOfPages, pUid, pUidLength, pData, pDataLength))
{
    (void)pDataParams;
    return inventory_read(CMD_FAST_INV_PAGE_READ, bFlags, bAfi, pMask, bMaskBitLength, 0, bPageNo, wNoOfPages, pUid, pUidLength, pData, pDataLength);
}

/* The pal's extended inventory reads. The tags have no customer ID: pCID is not sent and
 * pCDIDOut is left as it is. */
SIM_LOGGED(phpalSli15693_InventoryReadExtended, (void *pDataParams, uint8_t bFlags, uint8_t bAfi, const uint8_t *pMask,
    uint8_t bMaskBitLength, uint8_t bExtendedOptions, const uint8_t *pCID, uint8_t bBlockNo, uint16_t wNumOfBlocks,
    uint8_t *pCDIDOut, uint8_t *pUid, uint8_t *pUidLength, uint8_t *pData, uint16_t *pDataLength),
    (pDataParams, bFlags, bAfi, pMask, bMaskBitLength, bExtendedOptions, pCID, bBlockNo, wNumOfBlocks, pCDIDOut, pUid,
    pUidLength, pData, pDataLength))
{
    (void)pDataParams; (void)pCID; (void)pCDIDOut;
    return inventory_read(CMD_INVENTORY_READ_EXT, bFlags, bAfi, pMask, bMaskBitLength, bExtendedOptions, bBlockNo, wNumOfBlocks,
        pUid, pUidLength, pData, pDataLength);
}

SIM_LOGGED(phpalSli15693_FastInventoryReadExtended, (void *pDataParams, uint8_t bFlags, uint8_t bAfi, const uint8_t *pMask,
    uint8_t bMaskBitLength, uint8_t bExtendedOptions, const uint8_t *pCID, uint8_t bBlockNo, uint16_t wNumOfBlocks,
    uint8_t *pCDIDOut, uint8_t *pUid, uint8_t *pUidLength, uint8_t *pData, uint16_t *pDataLength),
    (pDataParams, bFlags, bAfi, pMask, bMaskBitLength, bExtendedOptions, pCID, bBlockNo, wNumOfBlocks, pCDIDOut, pUid,
    pUidLength, pData, pDataLength))
{
    (void)pDataParams; (void)pCID; (void)pCDIDOut;
    return inventory_read(CMD_FAST_INV_READ_EXT, bFlags, bAfi, pMask, bMaskBitLength, bExtendedOptions, bBlockNo, wNumOfBlocks,
        pUid, pUidLength, pData, pDataLength);
}

SIM_LOGGED(phalICode_SetEAS, (void *pDataParams, uint8_t bOption), (pDataParams, bOption))
{
    (void)pDataParams;
    return al_request(CMD_SET_EAS, bOption, NULL, 0, NULL, NULL);
}

SIM_LOGGED(phalICode_ResetEAS, (void *pDataParams, uint8_t bOption), (pDataParams, bOption))
{
    (void)pDataParams;
    return al_request(CMD_RESET_EAS, bOption, NULL, 0, NULL, NULL);
}

SIM_LOGGED(phalICode_LockEAS, (void *pDataParams, uint8_t bOption), (pDataParams, bOption))
{
    (void)pDataParams;
    return al_request(CMD_LOCK_EAS, bOption, NULL, 0, NULL, NULL);
}

/* With the option, bEasIdMaskLen is the mask length in bits and pEasIdValue the mask. */
SIM_LOGGED(phalICode_EASAlarm, (void *pDataParams, uint8_t bOption, const uint8_t *pEasIdValue, uint8_t bEasIdMaskLen,
    uint8_t **ppEas, uint16_t *pEasLen), (pDataParams, bOption, pEasIdValue, bEasIdMaskLen, ppEas, pEasLen))
{
    uint8_t aParams[3] = { bEasIdMaskLen, 0, 0 };

    (void)pDataParams;
    if (bOption && (bEasIdMaskLen > 16 || (bEasIdMaskLen > 0 && pEasIdValue == NULL)))
    {
        return ICODE_INVALID;
    }
    if (bOption && bEasIdMaskLen > 0)
    {
        memcpy(&aParams[1], pEasIdValue, (bEasIdMaskLen + 7) / 8);
    }
    return al_request(CMD_EAS_ALARM, bOption, aParams, (uint16_t)(bOption ? 1 + (bEasIdMaskLen + 7) / 8 : 0), ppEas, pEasLen);
}

/* The pages ask for the AFI with the same call: the option flag set in the flags the ISO15693
 * layer holds (its SetConfig FLAGS, 0x62) protects the AFI, else the EAS. */
SIM_LOGGED(phalICode_PasswordProtectEAS, (void *pDataParams), (pDataParams))
{
    uint16_t wFlags = 0;

    (void)pDataParams;
    (void)sim_cfg_get(&g_sim.sSliCfg, SLI_CONFIG_FLAGS, &wFlags);
    return al_request(CMD_PROTECT_EAS_AFI, (uint8_t)((wFlags & FLAG_OPTION) != 0), NULL, 0, NULL, NULL);
}

SIM_LOGGED(phalICode_PasswordProtectAFI, (void *pDataParams), (pDataParams))
{
    (void)pDataParams;
    return al_request(CMD_PROTECT_EAS_AFI, 1, NULL, 0, NULL, NULL);
}

SIM_LOGGED(phalICode_WriteEASID, (void *pDataParams, const uint8_t *pEasIdValue), (pDataParams, pEasIdValue))
{
    (void)pDataParams;
    if (pEasIdValue == NULL)
    {
        return ICODE_INVALID;
    }
    return al_request(CMD_WRITE_EAS_ID, 0, pEasIdValue, 2, NULL, NULL);
}

SIM_LOGGED(phalICode_GetNXPSystemInformation, (void *pDataParams, uint8_t **ppSystemInfo, uint16_t *pSystemInfoLen),
    (pDataParams, ppSystemInfo, pSystemInfoLen))
{
    (void)pDataParams;
    return al_request(CMD_EXT_SYSTEM_INFO, 0, NULL, 0, ppSystemInfo, pSystemInfoLen);
}

SIM_LOGGED(phalICode_GetRandomNumber, (void *pDataParams, uint8_t **ppRnd, uint16_t *pRndLen),
    (pDataParams, ppRnd, pRndLen))
{
    (void)pDataParams;
    return al_request(CMD_GET_RANDOM, 0, NULL, 0, ppRnd, pRndLen);
}

/* A password command: the identifier and four bytes. */
static uint16_t password_request(uint8_t bCmd, uint8_t bPwdIdentifier, const uint8_t *pPwd)
{
    uint8_t aParams[5];

    if (pPwd == NULL)
    {
        return ICODE_INVALID;
    }
    aParams[0] = bPwdIdentifier;
    memcpy(&aParams[1], pPwd, 4);
    return al_request(bCmd, 0, aParams, 5, NULL, NULL);
}

SIM_LOGGED(phalICode_SetPassword, (void *pDataParams, uint8_t bPwdIdentifier, const uint8_t *pXorPwd),
    (pDataParams, bPwdIdentifier, pXorPwd))
{
    (void)pDataParams;
    return password_request(CMD_SET_PASSWORD, bPwdIdentifier, pXorPwd);
}

SIM_LOGGED(phalICode_WritePassword, (void *pDataParams, uint8_t bPwdIdentifier, const uint8_t *pPwd),
    (pDataParams, bPwdIdentifier, pPwd))
{
    (void)pDataParams;
    return password_request(CMD_WRITE_PASSWORD, bPwdIdentifier, pPwd);
}

SIM_LOGGED(phalICode_LockPassword, (void *pDataParams, uint8_t bPwdIdentifier), (pDataParams, bPwdIdentifier))
{
    (void)pDataParams;
    return al_request(CMD_LOCK_PASSWORD, 0, &bPwdIdentifier, 1, NULL, NULL);
}

SIM_LOGGED(phalICode_ProtectPage, (void *pDataParams, uint8_t bPPAdd_PageNo, uint8_t bProtectionStatus),
    (pDataParams, bPPAdd_PageNo, bProtectionStatus))
{
    uint8_t aParams[2] = { bPPAdd_PageNo, bProtectionStatus };

    (void)pDataParams;
    return al_request(CMD_PROTECT_PAGE, 0, aParams, 2, NULL, NULL);
}

SIM_LOGGED(phalICode_LockPageProtectionCondition, (void *pDataParams, uint8_t bPageNo), (pDataParams, bPageNo))
{
    (void)pDataParams;
    return al_request(CMD_LOCK_PAGE_PROT, 0, &bPageNo, 1, NULL, NULL);
}

SIM_LOGGED(phalICode_Destroy, (void *pDataParams, const uint8_t *pXorPwd), (pDataParams, pXorPwd))
{
    (void)pDataParams;
    return (pXorPwd == NULL) ? ICODE_INVALID : al_request(CMD_DESTROY, 0, pXorPwd, 4, NULL, NULL);
}

SIM_LOGGED(phalICode_EnablePrivacy, (void *pDataParams, const uint8_t *pXorPwd), (pDataParams, pXorPwd))
{
    (void)pDataParams;
    return (pXorPwd == NULL) ? ICODE_INVALID : al_request(CMD_ENABLE_PRIVACY, 0, pXorPwd, 4, NULL, NULL);
}

SIM_LOGGED(phalICode_64BitPasswordProtection, (void *pDataParams), (pDataParams))
{
    (void)pDataParams;
    return al_request(CMD_64BIT_PROTECTION, 0, NULL, 0, NULL, NULL);
}

SIM_LOGGED(phalICode_ReadSignature, (void *pDataParams, uint8_t **ppSign, uint16_t *pSignLen),
    (pDataParams, ppSign, pSignLen))
{
    (void)pDataParams;
    return al_request(CMD_READ_SIGNATURE, 0, NULL, 0, ppSign, pSignLen);
}

/* The AES key of the layer's key store for (bKeyNo, bKeyVer), into pKey (room for 24 bytes). */
static uint16_t al_key(void *pDataParams, uint8_t bKeyNo, uint8_t bKeyVer, uint8_t *pKey)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    uint8_t bKeyLen;
    uint16_t wKeyType, wStatus;

    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    wStatus = sim_keystore_get(pObj->apLower[3], bKeyNo, bKeyVer, pKey, &bKeyLen, &wKeyType);
    if (wStatus == ERR_SUCCESS && bKeyLen != ICODE_KEY_LEN)
    {
        return SIM_STATUS(COMP_AL, ERR_KEY);
    }
    return wStatus;
}

/* TAM1 and MAM: the key of the layer's key store goes to the tag, which compares it with its key
 * of that number (see the top of this file). The diversification input is not used. */
static uint16_t al_authenticate(void *pDataParams, uint8_t bKind, uint8_t bKeyNo, uint8_t bKeyVer, uint8_t bKeyNoCard,
    uint8_t bPurpose)
{
    uint8_t aParams[3 + 24] = { bKind, bKeyNoCard, bPurpose };
    uint16_t wStatus = al_key(pDataParams, bKeyNo, bKeyVer, &aParams[3]);

    return (wStatus != ERR_SUCCESS) ? wStatus : al_request(CMD_AUTHENTICATE, 0, aParams, 3 + ICODE_KEY_LEN, NULL, NULL);
}

SIM_LOGGED(phalICode_AuthenticateTAM1, (void *pDataParams, uint8_t bOption, uint8_t bKeyNo, uint8_t bKeyVer, uint8_t bKeyNoCard,
    const uint8_t *pDivInput, uint8_t bDivLen), (pDataParams, bOption, bKeyNo, bKeyVer, bKeyNoCard, pDivInput, bDivLen))
{
    (void)bOption; (void)pDivInput; (void)bDivLen;
    return al_authenticate(pDataParams, AUTH_TAM1, bKeyNo, bKeyVer, bKeyNoCard, 0);
}

SIM_LOGGED(phalICode_AuthenticateMAM, (void *pDataParams, uint8_t bOption, uint8_t bKeyNo, uint8_t bKeyVer, uint8_t bKeyNoCard,
    uint8_t bPurposeMAM2, const uint8_t *pDivInput, uint8_t bDivLen),
    (pDataParams, bOption, bKeyNo, bKeyVer, bKeyNoCard, bPurposeMAM2, pDivInput, bDivLen))
{
    (void)bOption; (void)pDivInput; (void)bDivLen;
    return al_authenticate(pDataParams, AUTH_MAM, bKeyNo, bKeyVer, bKeyNoCard, bPurposeMAM2);
}

/* The layer's last challenge, drawn from its own generator, which Read Buffer's verification
 * checks the tag's answer against. */
static uint8_t s_aChallenge[ICODE_CHALLENGE_LEN];
static uint16_t s_wChallengeSeed = 0x3C5A;

SIM_LOGGED(phalICode_Challenge, (void *pDataParams, uint8_t bKeyNoCard), (pDataParams, bKeyNoCard))
{
    uint8_t aParams[1 + ICODE_CHALLENGE_LEN] = { bKeyNoCard };
    int i;

    (void)pDataParams;
    for (i = 0; i < ICODE_CHALLENGE_LEN; i++)
    {
        s_wChallengeSeed = (uint16_t)(s_wChallengeSeed * 25173u + 13849u);
        s_aChallenge[i] = (uint8_t)(s_wChallengeSeed >> 8);
    }
    memcpy(&aParams[1], s_aChallenge, ICODE_CHALLENGE_LEN);
    return al_request(CMD_CHALLENGE, 0, aParams, sizeof(aParams), NULL, NULL);
}

/* The tag's answer to the last challenge; with bVerify it must be the answer of the key store's
 * key (bKeyNo, bKeyVer). */
SIM_LOGGED(phalICode_ReadBuffer, (void *pDataParams, uint8_t bVerify, uint8_t bKeyNo, uint8_t bKeyVer, uint8_t **ppResponse,
    uint16_t *pRespLen), (pDataParams, bVerify, bKeyNo, bKeyVer, ppResponse, pRespLen))
{
    uint8_t aKey[24], aAnswer[ICODE_ANSWER_LEN];
    uint16_t wStatus = al_request(CMD_READ_BUFFER, 0, NULL, 0, ppResponse, pRespLen);

    if (wStatus != ERR_SUCCESS || !bVerify)
    {
        return wStatus;
    }
    wStatus = al_key(pDataParams, bKeyNo, bKeyVer, aKey);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    icode_answer(aKey, s_aChallenge, aAnswer);
    return (*pRespLen == ICODE_ANSWER_LEN && memcmp(*ppResponse, aAnswer, ICODE_ANSWER_LEN) == 0) ? ERR_SUCCESS :
        SIM_STATUS(COMP_AL, ERR_AUTH_ERROR);
}

SIM_LOGGED(phalICode_ReadConfig, (void *pDataParams, uint8_t bBlockAddr, uint8_t bNoOfBlocks, uint8_t **ppData, uint16_t *pDataLen),
    (pDataParams, bBlockAddr, bNoOfBlocks, ppData, pDataLen))
{
    uint8_t aParams[2] = { bBlockAddr, (uint8_t)(bNoOfBlocks - 1) };

    (void)pDataParams;
    return (bNoOfBlocks == 0) ? ICODE_INVALID : al_request(CMD_READ_CONFIG, 0, aParams, 2, ppData, pDataLen);
}

SIM_LOGGED(phalICode_WriteConfig, (void *pDataParams, uint8_t bOption, uint8_t bBlockAddr, const uint8_t *pData),
    (pDataParams, bOption, bBlockAddr, pData))
{
    uint8_t aParams[1 + ICODE_BLOCK_SIZE];

    (void)pDataParams;
    if (pData == NULL)
    {
        return ICODE_INVALID;
    }
    aParams[0] = bBlockAddr;
    memcpy(&aParams[1], pData, ICODE_BLOCK_SIZE);
    return al_request(CMD_WRITE_CONFIG, bOption, aParams, sizeof(aParams), NULL, NULL);
}

SIM_LOGGED(phalICode_PickRandomID, (void *pDataParams), (pDataParams))
{
    (void)pDataParams;
    return al_request(CMD_PICK_RANDOM_ID, 0, NULL, 0, NULL, NULL);
}

SIM_LOGGED(phalICode_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    return sim_obj_set_config(pDataParams, COMP_AL, wConfig, wValue);
}

SIM_LOGGED(phalICode_GetConfig, (void *pDataParams, uint16_t wConfig, uint16_t *pValue), (pDataParams, wConfig, pValue))
{
    return sim_obj_get_config(pDataParams, COMP_AL, wConfig, pValue);
}
