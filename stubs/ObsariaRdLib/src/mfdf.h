/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * What the DESFire card (mfdf.c) and the DESFire application layers (mfdf_al.c) agree on: the
 * native command and status codes, and the stand-in's two departures from the card's secure
 * messaging, which has no cryptography here:
 * - an authentication is one frame, [command, card key number, key length, key], and the card
 *   compares that key with its own;
 * - the transaction MAC (TMV) and the encrypted reader ID are the plain fold below, which the
 *   card and the host compute alike, so a wrong key gives another value.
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
#define DF_CMD_GET_KEY_SETTINGS     0x45
#define DF_CMD_CHANGE_KEY           0xC4
#define DF_CMD_CHANGE_KEY_EV2       0xC6
#define DF_CMD_GET_KEY_VERSION      0x64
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

#define DF_UID_LEN                  7
#define DF_SIG_LEN                  56
#define DF_TMV_LEN                  8
#define DF_TMRI_LEN                 16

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

#endif /* MFDF_H */
