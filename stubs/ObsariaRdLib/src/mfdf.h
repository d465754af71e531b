/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * What the DESFire card (mfdf.c), the NTAG 413/424 DNA card (ntagdna.c) and their application
 * layers (mfdf_al.c) agree on: the native command and status codes, and the stand-in's
 * departures from the cards' secure messaging, which has no cryptography here:
 * - an authentication is one frame, [command, card key number, key length, key], and the card
 *   compares that key with its own;
 * - the transaction MAC (TMV) and the encrypted reader ID are the plain fold below, which the
 *   card and the host compute alike, so a wrong key gives another value;
 * - the NTAG DNA's SDM MAC is that fold over the read counter, the UID and the MAC input, and
 *   its "encryption" masks the data with the key and the counter;
 * - the ISO authentication's EXTERNAL AUTHENTICATE carries RPCD1 || RPICC1 and INTERNAL
 *   AUTHENTICATE RPCD2, each followed by the key, which the card compares with its own; the
 *   card answers INTERNAL AUTHENTICATE with RPICC2 || RPCD2;
 * - the DAM MAC is the fold below over the command with the DAM MAC key, and EncK, the
 *   delegated application's default key (24 bytes, zero-padded) and its version, is masked
 *   with the DAM ENC key as the reader ID is, 16 bytes at a time.
 */
#ifndef MFDF_H
#define MFDF_H

#include <stdint.h>
#include <string.h>

/* Native commands. */
#define DF_CMD_AUTH_NATIVE          0x0A
#define DF_CMD_AUTH_ISO             0x1A
#define DF_CMD_AUTH_AES             0xAA
#define DF_CMD_AUTH_EV2_FIRST       0x71
#define DF_CMD_AUTH_EV2_NONFIRST    0x77
#define DF_CMD_CHANGE_KEY_SETTINGS  0x54
#define DF_CMD_ROLL_KEY_SET         0x55
#define DF_CMD_INIT_KEY_SET         0x56
#define DF_CMD_FINALIZE_KEY_SET     0x57
#define DF_CMD_GET_KEY_SETTINGS     0x45
#define DF_CMD_CHANGE_KEY           0xC4
#define DF_CMD_CHANGE_KEY_EV2       0xC6
#define DF_CMD_GET_KEY_VERSION      0x64
#define DF_CMD_CREATE_DELEG_APP     0xC9
#define DF_CMD_CREATE_APP           0xCA
#define DF_CMD_DELETE_APP           0xDA
#define DF_CMD_GET_APP_IDS          0x6A
#define DF_CMD_GET_DF_NAMES         0x6D
#define DF_CMD_SELECT_APP           0x5A
#define DF_CMD_FORMAT               0xFC
#define DF_CMD_GET_VERSION          0x60
#define DF_CMD_FREE_MEM             0x6E
#define DF_CMD_SET_CONFIGURATION    0x5C
#define DF_CMD_GET_CARD_UID         0x51
#define DF_CMD_GET_FILE_IDS         0x6F
#define DF_CMD_GET_ISO_FILE_IDS     0x61
#define DF_CMD_GET_FILE_SETTINGS    0xF5
#define DF_CMD_CHANGE_FILE_SETTINGS 0x5F
#define DF_CMD_CREATE_STD_FILE      0xCD
#define DF_CMD_CREATE_BACKUP_FILE   0xCB
#define DF_CMD_CREATE_VALUE_FILE    0xCC
#define DF_CMD_CREATE_LINEAR_FILE   0xC1
#define DF_CMD_CREATE_CYCLIC_FILE   0xC0
#define DF_CMD_CREATE_TMAC_FILE     0xCE
#define DF_CMD_DELETE_FILE          0xDF
#define DF_CMD_READ_DATA            0xBD
#define DF_CMD_WRITE_DATA           0x3D
#define DF_CMD_GET_VALUE            0x6C
#define DF_CMD_CREDIT               0x0C
#define DF_CMD_DEBIT                0xDC
#define DF_CMD_LIMITED_CREDIT       0x1C
#define DF_CMD_WRITE_RECORD         0x3B
#define DF_CMD_UPDATE_RECORD        0xDB
#define DF_CMD_READ_RECORDS         0xBB
#define DF_CMD_CLEAR_RECORD_FILE    0xEB
#define DF_CMD_COMMIT               0xC7
#define DF_CMD_ABORT                0xA7
#define DF_CMD_COMMIT_READER_ID     0xC8
#define DF_CMD_READ_SIG             0x3C
#define DF_CMD_GET_DELEGATED_INFO   0x69
#define DF_CMD_MORE                 0xAF

/* Card status bytes. */
#define DF_OK                       0x00
#define DF_NO_CHANGES               0x0C
#define DF_OUT_OF_EEPROM            0x0E
#define DF_ILLEGAL_COMMAND          0x1C
#define DF_INTEGRITY_ERROR          0x1E
#define DF_NO_SUCH_KEY              0x40
#define DF_LENGTH_ERROR             0x7E
#define DF_PERMISSION_DENIED        0x9D
#define DF_PARAMETER_ERROR          0x9E
#define DF_APP_NOT_FOUND            0xA0
#define DF_AUTH_ERROR               0xAE
#define DF_ADDITIONAL_FRAME         0xAF
#define DF_BOUNDARY_ERROR           0xBE
#define DF_COMMAND_ABORTED          0xCA
#define DF_COUNT_ERROR              0xCE
#define DF_DUPLICATE_ERROR          0xDE
#define DF_FILE_NOT_FOUND           0xF0

/* ISO 7816 status words. */
#define SW_OK                       0x9000
#define SW_AUTH_FAILED              0x6300
#define SW_WRONG_LENGTH             0x6700
#define SW_INCOMPATIBLE             0x6981
#define SW_SECURITY                 0x6982
#define SW_CONDITIONS               0x6985
#define SW_NOT_FOUND                0x6A82
#define SW_RECORD_NOT_FOUND         0x6A83
#define SW_WRONG_P1P2               0x6A86
#define SW_KEY_NOT_FOUND            0x6A88
#define SW_WRONG_OFFSET             0x6B00
#define SW_INS_UNKNOWN              0x6D00

#define DF_UID_LEN                  7
#define DF_SIG_LEN                  56
#define DF_TMV_LEN                  8
#define DF_TMRI_LEN                 16
#define DF_ENCK_LEN                 32

/* The NTAG DNA's own commands. */
#define ND_CMD_WRITE_DATA           0x8D
#define ND_CMD_GET_FILE_CTRS        0xF6
#define ND_CMD_GET_TT_STATUS        0xF7

#define ND_PICC_LEN                 16

/* NTAG DNA file option and SDM options. */
#define ND_FO_SDM                   0x40
#define ND_SDM_UID                  0x80
#define ND_SDM_READ_CTR             0x40
#define ND_SDM_CTR_LIMIT            0x20
#define ND_SDM_ENC_FILE             0x10
#define ND_SDM_TT_STATUS            0x08

/* The DESFire in the field forgets its authentication (mfdf.c). */
void sim_mfdf_reset_auth(void);

/* Counters and offsets: 3 bytes, least significant first. */
static inline uint32_t get24(const uint8_t *p)
{
    return (uint32_t)p[0] | ((uint32_t)p[1] << 8) | ((uint32_t)p[2] << 16);
}

static inline void put24(uint8_t *p, uint32_t v)
{
    p[0] = (uint8_t)v;
    p[1] = (uint8_t)(v >> 8);
    p[2] = (uint8_t)(v >> 16);
}

/* The stand-in's transaction MAC: TMC, UID and TMI folded into 8 bytes, then mixed with the
 * 16-byte transaction MAC key. */
static inline void df_fold_tmv(const uint8_t *pKey, const uint8_t *pTmc, const uint8_t *pUid, uint8_t bUidLen,
    const uint8_t *pTmi, uint32_t dwTmiLen, uint8_t *pTmv)
{
    uint32_t i, n = 0;

    memset(pTmv, 0, DF_TMV_LEN);
    for (i = 0; i < 4; i++, n++)
    {
        pTmv[n % DF_TMV_LEN] = (uint8_t)((pTmv[n % DF_TMV_LEN] << 1 | pTmv[n % DF_TMV_LEN] >> 7) ^ pTmc[i]);
    }
    for (i = 0; i < bUidLen; i++, n++)
    {
        pTmv[n % DF_TMV_LEN] = (uint8_t)((pTmv[n % DF_TMV_LEN] << 1 | pTmv[n % DF_TMV_LEN] >> 7) ^ pUid[i]);
    }
    for (i = 0; i < dwTmiLen; i++, n++)
    {
        pTmv[n % DF_TMV_LEN] = (uint8_t)((pTmv[n % DF_TMV_LEN] << 1 | pTmv[n % DF_TMV_LEN] >> 7) ^ pTmi[i]);
    }
    for (i = 0; i < DF_TMV_LEN; i++)
    {
        pTmv[i] ^= (uint8_t)(pKey[i] ^ pKey[i + 8]);
    }
}

/* The stand-in's reader ID "encryption": the TMRI masked with the key (its own inverse). */
static inline void df_mask_tmri(const uint8_t *pKey, const uint8_t *pIn, uint8_t *pOut)
{
    uint8_t i;

    for (i = 0; i < DF_TMRI_LEN; i++)
    {
        pOut[i] = (uint8_t)(pIn[i] ^ pKey[i]);
    }
}

/* The DAM MAC: the transaction MAC fold (no counter, no UID) over the bytes with the DAM MAC
 * key. */
static inline void df_dam_mac(const uint8_t *pKey, const uint8_t *pIn, uint32_t dwLen, uint8_t *pMac)
{
    static const uint8_t aNoTmc[4] = { 0, 0, 0, 0 };

    df_fold_tmv(pKey, aNoTmc, NULL, 0, pIn, dwLen, pMac);
}

/* The FCI a SELECT by DF name answers: 6F, length, 84, the DF name. Returns its length. */
static inline uint16_t df_fci(const uint8_t *pDfName, uint8_t bLen, uint8_t *pOut)
{
    pOut[0] = 0x6F;
    pOut[1] = (uint8_t)(2 + bLen);
    pOut[2] = 0x84;
    pOut[3] = bLen;
    memcpy(&pOut[4], pDfName, bLen);
    return (uint16_t)(4 + bLen);
}

/* The NTAG DNA's SDM MAC: the transaction MAC fold over the read counter (3 bytes, or none),
 * the UID and the MAC input. */
static inline void nd_mac(const uint8_t *pKey, const uint8_t *pCtr, const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pIn,
    uint32_t dwInLen, uint8_t *pMac)
{
    uint8_t aCtr[4] = { 0, 0, 0, 0 };

    if (pCtr != NULL)
    {
        memcpy(aCtr, pCtr, 3);
    }
    df_fold_tmv(pKey, aCtr, pUid, bUidLen, pIn, dwInLen, pMac);
}

/* The NTAG DNA's encryption: the data masked with the key, the read counter and a fixed run of
 * bytes, so that even the default (zero) key changes it; it is its own inverse. */
static inline void nd_mask(const uint8_t *pKey, const uint8_t *pCtr, const uint8_t *pIn, uint32_t dwLen, uint8_t *pOut)
{
    uint32_t i;

    for (i = 0; i < dwLen; i++)
    {
        pOut[i] = (uint8_t)(pIn[i] ^ pKey[i % 16] ^ ((pCtr != NULL) ? pCtr[i % 3] : 0) ^ (uint8_t)(0x5A + 7 * i));
    }
}

#endif /* MFDF_H */
