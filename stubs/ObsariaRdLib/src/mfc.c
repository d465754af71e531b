/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The MIFARE Classic family ("Classic1K": an EV1 1K, with its originality signature sector;
 * "Classic4K") and the Classic application layer the program calls: authentication of a sector
 * with key A or B, read and write of blocks, value blocks (write value, increment, decrement,
 * restore, transfer) and UID personalization. The sectors (sim_mfc_t, mfc.h) are also the SL1
 * sectors of a MIFARE Plus, whose ISO14443-3 frames come here in SL1.
 *
 * The card answers the Classic frames (CRC removed): READ 30 bb gives the 16 bytes; WRITE A0 bb
 * is acknowledged (ACK), then its 16 bytes are; INCREMENT C1, DECREMENT C0 and RESTORE C2 bb are
 * acknowledged, then their 4 bytes get no answer; TRANSFER B0 bb and PERSONALIZE UID 40 tt are
 * acknowledged. A command the access bits do not allow gets a NAK. No cryptography: AUTHENTICATE
 * 60 (key A) / 61 (key B) bb carries in the same frame the 6 key bytes and the 4 UID bytes the
 * reader uses, and the card compares the key with the one in the sector trailer; a wrong key or
 * UID gets no answer and sends the card back to IDLE. Authentication holds for its sector until
 * the field goes or the next authentication; the trailer's access bits say what each key may do.
 */
#include "mfc.h"

#define MFC_SAK_4K              0x10
#define MFC_SIG_SECTOR          17          /* blocks 0x44..0x47: signature in 0x45 and 0x46 */

/* Application layer. */
#define MFC_AL                  ((COMP_AL << 8) | 0x01)     /* phalMfc_Sw_Init's id (stack.c) */
#define MFC_ERR_NAK             0x82                        /* palMifare.Error NAK4: command not allowed */
#define MFC_TIMEOUT             SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT)

/* Who may do what under an access condition (C1 C2 C3 read as a number): bit 0 key A, bit 1
 * key B. Data blocks: read, write, increment, decrement / transfer / restore. */
enum { OP_READ, OP_WRITE, OP_INCREMENT, OP_DECREMENT };
static const uint8_t s_aDataAccess[8][4] =
{
    { 3, 3, 3, 3 }, { 3, 0, 0, 3 }, { 3, 0, 0, 0 }, { 2, 2, 0, 0 },
    { 3, 2, 0, 0 }, { 2, 0, 0, 0 }, { 3, 2, 2, 3 }, { 0, 0, 0, 0 }
};

/* Sector trailers: write key A, read and write the access bits, read and write key B (key A
 * is never read). A key B that may be read is no key: after key B nothing is allowed. */
enum { TR_WRITE_A, TR_READ_AC, TR_WRITE_AC, TR_READ_B, TR_WRITE_B };
static const uint8_t s_aTrailerAccess[8][5] =
{
    { 1, 1, 0, 1, 1 }, { 1, 1, 1, 1, 1 }, { 0, 1, 0, 1, 0 }, { 2, 3, 2, 0, 2 },
    { 2, 3, 0, 0, 2 }, { 0, 3, 2, 0, 0 }, { 0, 3, 0, 0, 0 }, { 0, 3, 0, 0, 0 }
};

/* ------------------------------------------------------------------------------------------ */
/* The card                                                                                   */
/* ------------------------------------------------------------------------------------------ */

/* Four blocks a sector below block 128, sixteen above. */
static uint8_t mfc_sector(uint8_t bBlock)
{
    return (uint8_t)((bBlock < 128) ? (bBlock >> 2) : (32 + ((bBlock - 128) >> 4)));
}

static int mfc_has_block(const sim_mfc_t *pMfc, uint8_t bBlock)
{
    return bBlock < pMfc->wNumBlocks || (pMfc->bSigSector && mfc_sector(bBlock) == MFC_SIG_SECTOR);
}

/* The access condition of a block, or -1 when the trailer's access bits do not match their
 * inverted copy (the sector is blocked). */
static int mfc_condition(const sim_mfc_t *pMfc, uint8_t bBlock)
{
    const uint8_t *pTrailer = pMfc->aBlock[sim_mfc_trailer(bBlock)];
    uint8_t bC1 = (uint8_t)(pTrailer[7] >> 4);
    uint8_t bC2 = (uint8_t)(pTrailer[8] & 0x0F);
    uint8_t bC3 = (uint8_t)(pTrailer[8] >> 4);
    uint8_t bGroup;

    if ((pTrailer[6] & 0x0F) != (~bC1 & 0x0F) || (pTrailer[6] >> 4) != (~bC2 & 0x0F) || (pTrailer[7] & 0x0F) != (~bC3 & 0x0F))
    {
        return -1;
    }
    /* Blocks 0..2 of a small sector, 0..4, 5..9 and 10..14 of a large one; 3 is the trailer. */
    if (sim_mfc_trailer(bBlock) == bBlock)
    {
        bGroup = 3;
    }
    else
    {
        bGroup = (uint8_t)((bBlock < 128) ? (bBlock & 0x03) : ((bBlock & 0x0F) / 5));
    }
    return (((bC1 >> bGroup) & 1) << 2) | (((bC2 >> bGroup) & 1) << 1) | ((bC3 >> bGroup) & 1);
}

/* The key (1 = A, 2 = B) the authentication holds for a block, 0 for none; *piCond gets the
 * block's access condition. */
static uint8_t mfc_key(const sim_mfc_t *pMfc, uint8_t bBlock, int *piCond)
{
    int iTrailer = mfc_condition(pMfc, sim_mfc_trailer(bBlock));

    *piCond = mfc_condition(pMfc, bBlock);
    if (pMfc->bAuthSector != mfc_sector(bBlock) + 1 || *piCond < 0)
    {
        return 0;
    }
    if (pMfc->bAuthKeyB)
    {
        return (uint8_t)(s_aTrailerAccess[iTrailer][TR_READ_B] ? 0 : 2);
    }
    return 1;
}

static int mfc_is_value(const uint8_t *pBlock)
{
    int i;

    for (i = 0; i < 4; i++)
    {
        if (pBlock[i] != pBlock[i + 8] || (pBlock[i] ^ pBlock[i + 4]) != 0xFF)
        {
            return 0;
        }
    }
    return pBlock[12] == pBlock[14] && pBlock[13] == pBlock[15] && (pBlock[12] ^ pBlock[13]) == 0xFF;
}

static uint16_t mfc_answer(uint8_t *pRx, uint16_t *pwRxLen, uint8_t bAnswer)
{
    pRx[0] = bAnswer;
    *pwRxLen = 1;
    return ERR_SUCCESS;
}

static uint16_t mfc_authenticate(sim_card_t *pCard, const uint8_t *pTx, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mfc_t *pMfc = pCard->pMfc;
    const sim_profile_t *pProfile = pCard->pProfile;
    uint8_t bKeyB = (uint8_t)(pTx[0] == MFC_CMD_AUTH_B);

    pMfc->bAuthSector = 0;
    if (!mfc_has_block(pMfc, pTx[1])
        || memcmp(&pMfc->aBlock[sim_mfc_trailer(pTx[1])][bKeyB ? 10 : 0], &pTx[2], MFC_KEY_LEN) != 0
        || memcmp(&pTx[2 + MFC_KEY_LEN], &pProfile->aUid[pProfile->bUidLen - 4], 4) != 0)
    {
        sim_card_unexpected(pCard);
        return MFC_TIMEOUT;
    }
    pMfc->bAuthSector = (uint8_t)(mfc_sector(pTx[1]) + 1);
    pMfc->bAuthKeyB = bKeyB;
    return mfc_answer(pRx, pwRxLen, MFC_ACK);
}

/* The trailer as it reads: key A never, the access bits and key B as the condition says. */
static void mfc_read_trailer(const uint8_t *pTrailer, const uint8_t *pAccess, uint8_t bKey, uint8_t *pRx)
{
    memset(pRx, 0, SIM_MFC_BLOCK_SIZE);
    if (pAccess[TR_READ_AC] & bKey)
    {
        memcpy(&pRx[6], &pTrailer[6], 4);
    }
    if (pAccess[TR_READ_B] & bKey)
    {
        memcpy(&pRx[10], &pTrailer[10], MFC_KEY_LEN);
    }
}

/* The data part of WRITE: of a trailer, only the parts the condition lets this key write. */
static void mfc_write(sim_mfc_t *pMfc, uint8_t bBlock, const uint8_t *pData)
{
    uint8_t *pBlock = pMfc->aBlock[bBlock];
    int iCond;
    uint8_t bKey = mfc_key(pMfc, bBlock, &iCond);

    if (sim_mfc_trailer(bBlock) != bBlock)
    {
        memcpy(pBlock, pData, SIM_MFC_BLOCK_SIZE);
        return;
    }
    if (s_aTrailerAccess[iCond][TR_WRITE_A] & bKey)
    {
        memcpy(pBlock, pData, MFC_KEY_LEN);
    }
    if (s_aTrailerAccess[iCond][TR_WRITE_AC] & bKey)
    {
        memcpy(&pBlock[6], &pData[6], 4);
    }
    if (s_aTrailerAccess[iCond][TR_WRITE_B] & bKey)
    {
        memcpy(&pBlock[10], &pData[10], MFC_KEY_LEN);
    }
}

/* The data part of INCREMENT, DECREMENT and RESTORE: the result waits for a TRANSFER (mfc.h). */
int sim_mfc_value(sim_mfc_t *pMfc, uint8_t bCmd, uint8_t bBlock, const uint8_t *pData)
{
    const uint8_t *pBlock = pMfc->aBlock[bBlock];
    uint32_t dwValue = (uint32_t)pBlock[0] | ((uint32_t)pBlock[1] << 8) | ((uint32_t)pBlock[2] << 16) | ((uint32_t)pBlock[3] << 24);
    uint32_t dwOperand = (uint32_t)pData[0] | ((uint32_t)pData[1] << 8) | ((uint32_t)pData[2] << 16) | ((uint32_t)pData[3] << 24);
    int i;

    if (!mfc_is_value(pBlock))
    {
        return 0;
    }
    if (bCmd == MFC_CMD_INCREMENT)
    {
        dwValue += dwOperand;
    }
    else if (bCmd == MFC_CMD_DECREMENT)
    {
        dwValue -= dwOperand;
    }
    memcpy(pMfc->aTransfer, pBlock, SIM_MFC_BLOCK_SIZE);
    for (i = 0; i < 4; i++)
    {
        pMfc->aTransfer[i] = pMfc->aTransfer[i + 8] = (uint8_t)(dwValue >> (8 * i));
        pMfc->aTransfer[i + 4] = (uint8_t)~pMfc->aTransfer[i];
    }
    pMfc->bTransferValid = 1;
    return 1;
}

/* The first part of a command on a block: whether the card takes it. */
static int mfc_allowed(const sim_mfc_t *pMfc, uint8_t bCmd, uint8_t bBlock)
{
    int iCond;
    uint8_t bKey;
    int bTrailer = sim_mfc_trailer(bBlock) == bBlock;
    const uint8_t *pAccess;

    if (!mfc_has_block(pMfc, bBlock) || (bKey = mfc_key(pMfc, bBlock, &iCond)) == 0)
    {
        return 0;
    }
    pAccess = bTrailer ? s_aTrailerAccess[iCond] : s_aDataAccess[iCond];
    switch (bCmd)
    {
    case MFC_CMD_READ:
        return bTrailer || (pAccess[OP_READ] & bKey);
    case MFC_CMD_WRITE:
        /* Block 0 holds the manufacturer data. */
        if (bTrailer)
        {
            return ((pAccess[TR_WRITE_A] | pAccess[TR_WRITE_AC] | pAccess[TR_WRITE_B]) & bKey) != 0;
        }
        return bBlock != 0 && (pAccess[OP_WRITE] & bKey);
    case MFC_CMD_INCREMENT:
        return !bTrailer && (pAccess[OP_INCREMENT] & bKey) && mfc_is_value(pMfc->aBlock[bBlock]);
    case MFC_CMD_DECREMENT:
    case MFC_CMD_RESTORE:
        return !bTrailer && (pAccess[OP_DECREMENT] & bKey) && mfc_is_value(pMfc->aBlock[bBlock]);
    case MFC_CMD_TRANSFER:
        return !bTrailer && bBlock != 0 && (pAccess[OP_DECREMENT] & bKey) && pMfc->bTransferValid;
    default:
        return 0;
    }
}

static uint16_t mfc_l3(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mfc_t *pMfc = pCard->pMfc;
    uint8_t bPending = pMfc->bPending;
    int iCond;

    *pwRxLen = 0;
    pMfc->bPending = 0;
    if (bPending == MFC_CMD_WRITE)
    {
        if (wTxLen != SIM_MFC_BLOCK_SIZE)
        {
            return mfc_answer(pRx, pwRxLen, MFC_NAK);
        }
        mfc_write(pMfc, pMfc->bPendingBlock, pTx);
        return mfc_answer(pRx, pwRxLen, MFC_ACK);
    }
    if (bPending != 0)
    {
        if (wTxLen != 4)
        {
            return mfc_answer(pRx, pwRxLen, MFC_NAK);
        }
        sim_mfc_value(pMfc, bPending, pMfc->bPendingBlock, pTx);
        return MFC_TIMEOUT;
    }
    if ((pTx[0] == MFC_CMD_AUTH_A || pTx[0] == MFC_CMD_AUTH_B) && wTxLen == 2 + MFC_KEY_LEN + 4)
    {
        return mfc_authenticate(pCard, pTx, pRx, pwRxLen);
    }
    if (wTxLen != 2)
    {
        sim_card_unexpected(pCard);
        return MFC_TIMEOUT;
    }
    switch (pTx[0])
    {
    case MFC_CMD_READ:
        if (!mfc_allowed(pMfc, pTx[0], pTx[1]))
        {
            return mfc_answer(pRx, pwRxLen, MFC_NAK);
        }
        if (sim_mfc_trailer(pTx[1]) == pTx[1])
        {
            uint8_t bKey = mfc_key(pMfc, pTx[1], &iCond);

            mfc_read_trailer(pMfc->aBlock[pTx[1]], s_aTrailerAccess[iCond], bKey, pRx);
        }
        else
        {
            memcpy(pRx, pMfc->aBlock[pTx[1]], SIM_MFC_BLOCK_SIZE);
        }
        *pwRxLen = SIM_MFC_BLOCK_SIZE;
        return ERR_SUCCESS;
    case MFC_CMD_WRITE:
    case MFC_CMD_INCREMENT:
    case MFC_CMD_DECREMENT:
    case MFC_CMD_RESTORE:
        if (!mfc_allowed(pMfc, pTx[0], pTx[1]))
        {
            return mfc_answer(pRx, pwRxLen, MFC_NAK);
        }
        pMfc->bPending = pTx[0];
        pMfc->bPendingBlock = pTx[1];
        return mfc_answer(pRx, pwRxLen, MFC_ACK);
    case MFC_CMD_TRANSFER:
        if (!mfc_allowed(pMfc, pTx[0], pTx[1]))
        {
            return mfc_answer(pRx, pwRxLen, MFC_NAK);
        }
        memcpy(pMfc->aBlock[pTx[1]], pMfc->aTransfer, SIM_MFC_BLOCK_SIZE);
        return mfc_answer(pRx, pwRxLen, MFC_ACK);
    case MFC_CMD_PERSO_UID:
        /* Only after authentication in sector 0. */
        if (pMfc->bAuthSector != 1)
        {
            return mfc_answer(pRx, pwRxLen, MFC_NAK);
        }
        return mfc_answer(pRx, pwRxLen, MFC_ACK);
    default:
        sim_card_unexpected(pCard);
        return MFC_TIMEOUT;
    }
}

/* Sectors as mfc.h makes them. An EV1 1K also has the signature sector: the 32 signature bytes
 * (the card's own, made from its UID: nothing here can check them) in blocks 0x45 and 0x46, read
 * with key B (all zero) only; its trailer can't be changed (data blocks 101, trailer 111). */
static void mfc_create(sim_card_t *pCard)
{
    static const uint8_t aSigTrailer[SIM_MFC_BLOCK_SIZE] =
        { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x70, 0xF0, 0xF8, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    const sim_profile_t *pProfile = pCard->pProfile;
    int b4K = (pCard->bSak & MFC_SAK_4K) != 0;
    uint8_t i;

    pCard->pMfc = sim_mfc_create(pCard, (uint16_t)(b4K ? 256 : 64));
    if (pCard->pMfc == NULL || b4K)
    {
        return;
    }
    pCard->pMfc->bSigSector = 1;
    for (i = 0; i < 2 * SIM_MFC_BLOCK_SIZE; i++)
    {
        pCard->pMfc->aBlock[0x45 + i / SIM_MFC_BLOCK_SIZE][i % SIM_MFC_BLOCK_SIZE] =
            (uint8_t)(pProfile->aUid[i % pProfile->bUidLen] ^ (i * 0x3B));
    }
    memcpy(pCard->pMfc->aBlock[0x47], aSigTrailer, SIM_MFC_BLOCK_SIZE);
}

static void mfc_power_on(sim_card_t *pCard)
{
    if (pCard->pMfc != NULL)
    {
        pCard->pMfc->bAuthSector = 0;
        pCard->pMfc->bPending = 0;
        pCard->pMfc->bTransferValid = 0;
    }
}

const sim_card_ops_t sim_mfc_ops = { mfc_create, mfc_power_on, mfc_l3, NULL, NULL };

/* ------------------------------------------------------------------------------------------ */
/* The application layer (alMfc Sw)                                                           */
/* ------------------------------------------------------------------------------------------ */

/* One frame to the active card in ISO14443-3, as the layer sends it; its answer is in g_sim.aRx. */
static uint16_t mfc_frame(const void *pDataParams, const uint8_t *pTx, uint16_t wTxLen, uint16_t *pwRxLen)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);

    *pwRxLen = 0;
    if (pObj == NULL || pObj->wComp != MFC_AL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    return sim_card_l3(pTx, wTxLen, pwRxLen);
}

/* A frame the card acknowledges; a NAK or another answer is refused. */
static uint16_t mfc_acked(const void *pDataParams, const uint8_t *pTx, uint16_t wTxLen)
{
    uint16_t wRxLen;
    uint16_t wStatus = mfc_frame(pDataParams, pTx, wTxLen, &wRxLen);

    if (wStatus == ERR_SUCCESS && (wRxLen != 1 || g_sim.aRx[0] != MFC_ACK))
    {
        wStatus = SIM_STATUS(COMP_PAL_MIFARE, MFC_ERR_NAK);
    }
    return wStatus;
}

/* A command and its data part; the value commands' data part gets no answer when it is taken. */
static uint16_t mfc_two_parts(const void *pDataParams, uint8_t bCmd, uint8_t bBlockNo, const uint8_t *pData, uint16_t wLen)
{
    uint8_t aCmd[2];
    uint16_t wRxLen;
    uint16_t wStatus;

    aCmd[0] = bCmd;
    aCmd[1] = bBlockNo;
    wStatus = mfc_acked(pDataParams, aCmd, 2);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bCmd == MFC_CMD_WRITE)
    {
        return mfc_acked(pDataParams, pData, wLen);
    }
    wStatus = mfc_frame(pDataParams, pData, wLen, &wRxLen);
    if (wStatus == MFC_TIMEOUT)
    {
        return ERR_SUCCESS;
    }
    return (wStatus == ERR_SUCCESS) ? SIM_STATUS(COMP_PAL_MIFARE, MFC_ERR_NAK) : wStatus;
}

/* The key comes from the key store the layer was given: a MIFARE entry holds key A, or keys A
 * and B one after the other (mfc.h). */
uint16_t sim_mfc_auth_frame(void *pKeyStore, uint8_t bBlockNo, uint8_t bKeyType, uint16_t wKeyNumber, uint16_t wKeyVersion,
    const uint8_t *pUid, uint8_t bUidLength, uint8_t *pTx)
{
    uint8_t aKey[24];
    uint8_t bKeyLen;
    uint16_t wKeyType;
    uint16_t wStatus;

    if ((bKeyType != MFC_KEYA && bKeyType != MFC_KEYB) || pUid == NULL || bUidLength < 4)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    wStatus = sim_keystore_get(pKeyStore, wKeyNumber, wKeyVersion, aKey, &bKeyLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (wKeyType != KEY_TYPE_MIFARE || (bKeyType == MFC_KEYB && bKeyLen < 2 * MFC_KEY_LEN))
    {
        return SIM_STATUS(COMP_AL, ERR_KEY);
    }
    pTx[0] = (uint8_t)((bKeyType == MFC_KEYA) ? MFC_CMD_AUTH_A : MFC_CMD_AUTH_B);
    pTx[1] = bBlockNo;
    memcpy(&pTx[2], &aKey[(bKeyType == MFC_KEYB) ? MFC_KEY_LEN : 0], MFC_KEY_LEN);
    memcpy(&pTx[2 + MFC_KEY_LEN], &pUid[bUidLength - 4], 4);
    return ERR_SUCCESS;
}

SIM_LOGGED(phalMfc_Authenticate, (void *pDataParams, uint8_t bBlockNo, uint8_t bKeyType, uint16_t wKeyNumber,
    uint16_t wKeyVersion, const uint8_t *pUid, uint8_t bUidLength),
    (pDataParams, bBlockNo, bKeyType, wKeyNumber, wKeyVersion, pUid, bUidLength))
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    uint8_t aTx[2 + MFC_KEY_LEN + 4];
    uint16_t wStatus;

    if (pObj == NULL || pObj->wComp != MFC_AL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    wStatus = sim_mfc_auth_frame(pObj->apLower[1], bBlockNo, bKeyType, wKeyNumber, wKeyVersion, pUid, bUidLength, aTx);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    /* A card that was there and goes silent refused the key. */
    if (pCard == NULL || pCard->eState != CARD_ACTIVE)
    {
        pCard = NULL;
    }
    wStatus = mfc_acked(pDataParams, aTx, sizeof(aTx));
    return (wStatus == MFC_TIMEOUT && pCard != NULL) ? SIM_STATUS(COMP_PAL_MIFARE, ERR_AUTH_ERROR) : wStatus;
}

SIM_LOGGED(phalMfc_Read, (void *pDataParams, uint8_t bBlockNo, uint8_t *pBlockData), (pDataParams, bBlockNo, pBlockData))
{
    uint8_t aTx[2];
    uint16_t wRxLen;
    uint16_t wStatus;

    aTx[0] = MFC_CMD_READ;
    aTx[1] = bBlockNo;
    wStatus = mfc_frame(pDataParams, aTx, 2, &wRxLen);
    if (wStatus == ERR_SUCCESS && wRxLen != SIM_MFC_BLOCK_SIZE)
    {
        return SIM_STATUS(COMP_PAL_MIFARE, MFC_ERR_NAK);
    }
    if (wStatus == ERR_SUCCESS)
    {
        memcpy(pBlockData, g_sim.aRx, SIM_MFC_BLOCK_SIZE);
    }
    return wStatus;
}

SIM_LOGGED(phalMfc_Write, (void *pDataParams, uint8_t bBlockNo, const uint8_t *pBlockData),
    (pDataParams, bBlockNo, pBlockData))
{
    return mfc_two_parts(pDataParams, MFC_CMD_WRITE, bBlockNo, pBlockData, SIM_MFC_BLOCK_SIZE);
}

/* A value block: the value, its inverse and the value again (LSB first), then the address
 * byte, its inverse, the byte and its inverse. */
SIM_LOGGED(phalMfc_WriteValue, (void *pDataParams, uint8_t bBlockNo, const uint8_t *pValue, uint8_t bAddrData),
    (pDataParams, bBlockNo, pValue, bAddrData))
{
    uint8_t aBlock[SIM_MFC_BLOCK_SIZE];
    int i;

    for (i = 0; i < 4; i++)
    {
        aBlock[i] = aBlock[i + 8] = pValue[i];
        aBlock[i + 4] = (uint8_t)~pValue[i];
    }
    aBlock[12] = aBlock[14] = bAddrData;
    aBlock[13] = aBlock[15] = (uint8_t)~bAddrData;
    return phalMfc_Write(pDataParams, bBlockNo, aBlock);
}

SIM_LOGGED(phalMfc_Increment, (void *pDataParams, uint8_t bBlockNo, const uint8_t *pValue), (pDataParams, bBlockNo, pValue))
{
    return mfc_two_parts(pDataParams, MFC_CMD_INCREMENT, bBlockNo, pValue, 4);
}

SIM_LOGGED(phalMfc_Decrement, (void *pDataParams, uint8_t bBlockNo, const uint8_t *pValue), (pDataParams, bBlockNo, pValue))
{
    return mfc_two_parts(pDataParams, MFC_CMD_DECREMENT, bBlockNo, pValue, 4);
}

SIM_LOGGED(phalMfc_Restore, (void *pDataParams, uint8_t bBlockNo), (pDataParams, bBlockNo))
{
    static const uint8_t aNone[4] = { 0 };

    return mfc_two_parts(pDataParams, MFC_CMD_RESTORE, bBlockNo, aNone, 4);
}

SIM_LOGGED(phalMfc_Transfer, (void *pDataParams, uint8_t bBlockNo), (pDataParams, bBlockNo))
{
    uint8_t aTx[2];

    aTx[0] = MFC_CMD_TRANSFER;
    aTx[1] = bBlockNo;
    return mfc_acked(pDataParams, aTx, 2);
}

SIM_LOGGED(phalMfc_PersonalizeUid, (void *pDataParams, uint8_t bUidType), (pDataParams, bUidType))
{
    uint8_t aTx[2];

    aTx[0] = MFC_CMD_PERSO_UID;
    aTx[1] = bUidType;
    return mfc_acked(pDataParams, aTx, 2);
}
