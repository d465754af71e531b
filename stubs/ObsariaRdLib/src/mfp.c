/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The MIFARE Plus family ("Plus": a Plus X, "PlusS": a Plus S, "PlusEV1": a Plus EV1, all 4 KB;
 * the Plus S is here what the Plus X is) and the MIFARE Plus application layers the program
 * calls for its jobs: SL0 personalization (WritePerso, CommitPerso), the SL0 authentication, the
 * security level the card then runs in, GetVersion, the originality signature, reset of the
 * authentication and the EV1 layer's configuration. No cryptography: nothing is encrypted or
 * MACed, and an authentication is one frame, [0x70 (first) or 0x76 (following), key block LSB
 * first, key], whose key the card compares with its own.
 *
 * A card leaves the factory in SL0. WritePerso stores data blocks (0x0000..0x00FF, the SL1
 * sectors, kept as sim_mfc_t so that the Classic family serves them in SL1: see mfc.h), AES
 * sector keys (0x4000..0x404F) and the card's configuration and master keys (0x9000 up).
 * CommitPerso moves the card to SL1 (the default), or on an EV1 to the level its option names.
 * The level is persistent and shows in the SAK the card answers: 0x20 in SL0 and SL3, 0x18 in
 * SL1, 0x11 in SL2; in every level the card answers RATS.
 *
 * The card answers native MIFARE Plus commands (first byte the command, answer: status byte,
 * 0x90 = success, 0xAF = more to come, then data) through ISO14443-4 and, in SL0, through
 * ISO14443-3. In SL1 the ISO14443-3 frames are Classic commands: they go to the Classic family
 * (mfc.c), which keeps its session state in the same sim_mfc_t.
 */
#include <string.h>

#include "mfc.h"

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

/* Card status bytes. */
#define MFP_RSP_OK              0x90
#define MFP_RSP_AUTH            0x06
#define MFP_RSP_BNR             0x09
#define MFP_RSP_NOT_ALLOWED     0x0B
#define MFP_RSP_LENGTH          0x0C

/* Application layer errors (BraviNor alMfp.Error / alMfpEv1.Error). */
#define MFP_ERR_AUTH            0x80
#define MFP_ERR_BNR             0x83
#define MFP_ERR_CMD_INVALID     0x85
#define MFP_ERR_FORMAT          0x86
#define MFP_ERR_GEN_FAILURE     0x87

#define MFP_BLOCK_SIZE          16
#define MFP_NUM_BLOCKS          256
#define MFP_NUM_SECTOR_KEYS     80          /* 40 sectors, keys A and B */
#define MFP_SIG_LENGTH          56
#define MFP_VERSION_PART        7
#define MFP_KEY_WRITTEN         0x01        /* the byte after a key block once WritePerso wrote it */

/* Configuration and master key blocks the card knows (0x9000 up); others are refused. */
static const uint16_t s_awCfgBlocks[] =
{
    0x9000, 0x9001, 0x9002, 0x9003, 0x9004,     /* card master, card configuration, L2 and L3 switch, SL1 card auth keys */
    0xA000, 0xA001, 0xA080, 0xA081,             /* select VC, proximity check, VC polling ENC and MAC keys */
    0xB000, 0xB001, 0xB002, 0xB003              /* MFP configuration, installation identifier, ATS information, field configuration */
};
#define MFP_NUM_CFG_BLOCKS  (sizeof(s_awCfgBlocks) / sizeof(s_awCfgBlocks[0]))

struct sim_mfp
{
    uint8_t bEv1;
    uint8_t bLevel;                                             /* 0..3, kept when the field goes */
    uint8_t bVersionPart;                                       /* GetVersion: parts given so far */
    uint8_t bAuthenticated;
    uint8_t aSectorKeys[MFP_NUM_SECTOR_KEYS][MFP_BLOCK_SIZE + 1];        /* each block, then MFP_KEY_WRITTEN or not */
    uint8_t aCfgBlocks[MFP_NUM_CFG_BLOCKS][MFP_BLOCK_SIZE + 1];
    uint8_t aVersion[3][MFP_VERSION_PART * 2];                  /* hardware, software, production data */
    uint8_t aSignature[MFP_SIG_LENGTH];
};

/* The Classic family: it takes the ISO14443-3 frames of a card in SL1. */
extern const sim_card_ops_t sim_mfc_ops;

/* ------------------------------------------------------------------------------------------ */
/* The card                                                                                   */
/* ------------------------------------------------------------------------------------------ */

static void mfp_set_level(sim_card_t *pCard, uint8_t bLevel)
{
    static const uint8_t aSak[4] = { 0x20, 0x18, 0x11, 0x20 };

    pCard->pMfp->bLevel = bLevel;
    pCard->bSak = aSak[bLevel];
}

static void mfp_create(sim_card_t *pCard, uint8_t bEv1)
{
    sim_mfp_t *pMfp = (sim_mfp_t *)calloc(1, sizeof(sim_mfp_t));
    const sim_profile_t *pProfile = pCard->pProfile;
    uint8_t i;

    if (pMfp == NULL)
    {
        return;
    }
    pCard->pMfp = pMfp;
    pMfp->bEv1 = bEv1;
    memset(pMfp->aSectorKeys, 0xFF, sizeof(pMfp->aSectorKeys));
    memset(pMfp->aCfgBlocks, 0xFF, sizeof(pMfp->aCfgBlocks));
    mfp_set_level(pCard, 0);
    pCard->pMfc = sim_mfc_create(pCard, MFP_NUM_BLOCKS);

    /* Vendor ID 04, type MIFARE Plus, major version 0x11 (EV1) / 0x01, 4 KB, ISO14443-2 and -3;
     * then UID, batch number, week and year of production. The signature is the card's own
     * 56 bytes, made from its UID (nothing here can check it). */
    for (i = 0; i < 2; i++)
    {
        static const uint8_t aPart[MFP_VERSION_PART] = { 0x04, 0x02, 0x01, 0x01, 0x00, 0x18, 0x05 };

        memcpy(pMfp->aVersion[i], aPart, MFP_VERSION_PART);
        pMfp->aVersion[i][3] = (uint8_t)(i == 0 ? 0x11 : 0x01);
    }
    memcpy(pMfp->aVersion[2], pProfile->aUid, pProfile->bUidLen);
    memcpy(&pMfp->aVersion[2][pProfile->bUidLen], "\xBA\x65\x4D\x41\x80\x24\x26", 7);
    for (i = 0; i < MFP_SIG_LENGTH; i++)
    {
        pMfp->aSignature[i] = (uint8_t)(pProfile->aUid[i % pProfile->bUidLen] ^ (i * 0x1D));
    }
}

static void mfp_create_x(sim_card_t *pCard)
{
    mfp_create(pCard, 0);
}

static void mfp_create_ev1(sim_card_t *pCard)
{
    mfp_create(pCard, 1);
}

static void mfp_power_on(sim_card_t *pCard)
{
    if (pCard->pMfp != NULL)
    {
        pCard->pMfp->bVersionPart = 0;
        pCard->pMfp->bAuthenticated = 0;
        sim_mfc_ops.pfnPowerOn(pCard);
    }
}

/* The 16 bytes a personalization address names, or NULL for an address the card lacks (block
 * 0, the manufacturer block, cannot be written). */
static uint8_t *mfp_perso_block(sim_card_t *pCard, uint16_t wAddr)
{
    size_t i;

    if (wAddr >= 1 && wAddr < pCard->pMfc->wNumBlocks)
    {
        return pCard->pMfc->aBlock[wAddr];
    }
    if (wAddr >= 0x4000 && wAddr < 0x4000 + MFP_NUM_SECTOR_KEYS)
    {
        return pCard->pMfp->aSectorKeys[wAddr - 0x4000];
    }
    for (i = 0; i < MFP_NUM_CFG_BLOCKS; i++)
    {
        if (s_awCfgBlocks[i] == wAddr)
        {
            return pCard->pMfp->aCfgBlocks[i];
        }
    }
    return NULL;
}

static uint16_t mfp_answer(uint8_t *pRx, uint16_t *pwRxLen, uint8_t bStatus, const uint8_t *pData, uint16_t wLen)
{
    pRx[0] = bStatus;
    if (wLen > 0)
    {
        memcpy(&pRx[1], pData, wLen);
    }
    *pwRxLen = (uint16_t)(wLen + 1);
    return ERR_SUCCESS;
}

/* One native command; the answer is the status byte and its data. */
static uint16_t mfp_command(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mfp_t *pMfp = pCard->pMfp;
    uint8_t bPart = pMfp->bVersionPart;
    uint16_t wAddr, wBlocks, i;
    uint8_t *apBlock[MFP_NUM_BLOCKS];

    pMfp->bVersionPart = 0;
    switch (pTx[0])
    {
    case MFP_CMD_GET_VERSION:
    case MFP_CMD_ADDITIONAL:
        if (!pMfp->bEv1 || wTxLen != 1 || (pTx[0] == MFP_CMD_ADDITIONAL) != (bPart != 0))
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        pMfp->bVersionPart = (uint8_t)((bPart + 1) % 3);
        return mfp_answer(pRx, pwRxLen, (uint8_t)(bPart < 2 ? MFP_CMD_ADDITIONAL : MFP_RSP_OK), pMfp->aVersion[bPart],
            (uint16_t)(bPart < 2 ? MFP_VERSION_PART : MFP_VERSION_PART * 2));

    case MFP_CMD_READ_SIG:
        if (!pMfp->bEv1 || wTxLen != 2 || pTx[1] != 0x00)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, pMfp->aSignature, MFP_SIG_LENGTH);

    case MFP_CMD_VC_SUPPORT:
        /* The virtual card answers its installation identifier in SL3 only. */
        return mfp_answer(pRx, pwRxLen, (uint8_t)((pMfp->bLevel == 3 && wTxLen == 17) ? MFP_RSP_OK : MFP_RSP_NOT_ALLOWED), NULL, 0);

    case MFP_CMD_RESET_AUTH:
        pMfp->bAuthenticated = 0;
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);

    case MFP_CMD_WRITE_PERSO:
        if (pMfp->bLevel != 0)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        wBlocks = (uint16_t)((wTxLen > 3) ? (wTxLen - 3) / MFP_BLOCK_SIZE : 0);
        if (wBlocks == 0 || wBlocks > MFP_NUM_BLOCKS || wTxLen != 3 + wBlocks * MFP_BLOCK_SIZE || (!pMfp->bEv1 && wBlocks != 1))
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
        }
        /* All blocks or none: every address is checked before one is written. */
        wAddr = (uint16_t)(pTx[1] | (pTx[2] << 8));
        for (i = 0; i < wBlocks; i++)
        {
            apBlock[i] = mfp_perso_block(pCard, (uint16_t)(wAddr + i));
            if (apBlock[i] == NULL)
            {
                return mfp_answer(pRx, pwRxLen, MFP_RSP_BNR, NULL, 0);
            }
        }
        for (i = 0; i < wBlocks; i++)
        {
            memcpy(apBlock[i], &pTx[3 + i * MFP_BLOCK_SIZE], MFP_BLOCK_SIZE);
            if (wAddr + i >= 0x4000)
            {
                apBlock[i][MFP_BLOCK_SIZE] = MFP_KEY_WRITTEN;
            }
        }
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);

    case MFP_CMD_FIRST_AUTH:
    case MFP_CMD_FOLLOWING_AUTH:
        /* Against a key block (0x4000..0xAFFF); one that WritePerso has not written takes no key. */
        if (wTxLen != 3 + MFP_BLOCK_SIZE)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
        }
        wAddr = (uint16_t)(pTx[1] | (pTx[2] << 8));
        apBlock[0] = (wAddr >= 0x4000 && wAddr < 0xB000) ? mfp_perso_block(pCard, wAddr) : NULL;
        pMfp->bAuthenticated = (uint8_t)(apBlock[0] != NULL && apBlock[0][MFP_BLOCK_SIZE] == MFP_KEY_WRITTEN &&
            memcmp(apBlock[0], &pTx[3], MFP_BLOCK_SIZE) == 0);
        return mfp_answer(pRx, pwRxLen, (uint8_t)(pMfp->bAuthenticated ? MFP_RSP_OK : MFP_RSP_AUTH), NULL, 0);

    case MFP_CMD_COMMIT_PERSO:
        /* A Plus X goes to SL1; an EV1 takes the level it is given (1 or 3, none = 1). */
        if (pMfp->bLevel != 0 || wTxLen > (pMfp->bEv1 ? 2 : 1) ||
            (wTxLen == 2 && pTx[1] != 0x00 && pTx[1] != 0x01 && pTx[1] != 0x03))
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        mfp_set_level(pCard, (uint8_t)((wTxLen == 2 && pTx[1] == 0x03) ? 3 : 1));
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);

    default:
        return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
    }
}

/* ISO14443-3 frames: native commands in SL0; in SL1 the signature and, for the rest, Classic. */
static uint16_t mfp_l3(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    if (pCard->pMfp->bLevel == 0 || (pCard->pMfp->bLevel == 1 && pTx[0] == MFP_CMD_READ_SIG))
    {
        return mfp_command(pCard, pTx, wTxLen, pRx, pwRxLen);
    }
    if (pCard->pMfp->bLevel == 1)
    {
        return sim_mfc_ops.pfnL3(pCard, pTx, wTxLen, pRx, pwRxLen);
    }
    sim_card_unexpected(pCard);
    return SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);
}

const sim_card_ops_t sim_mfp_x_ops = { mfp_create_x, mfp_power_on, mfp_l3, mfp_command, NULL };
const sim_card_ops_t sim_mfp_ev1_ops = { mfp_create_ev1, mfp_power_on, mfp_l3, mfp_command, NULL };

/* ------------------------------------------------------------------------------------------ */
/* The application layers (alMfp and alMfpEv1 Sw)                                             */
/* ------------------------------------------------------------------------------------------ */

static uint8_t s_aSignature[MFP_SIG_LENGTH];

/* Sends a native command as the layer does: through ISO14443-4 when bLayer4Comm is set, else
 * as an ISO14443-3 frame. A MIFARE Plus that is not active in that layer, or another card,
 * gives no answer. Returns the card's answer or the layer's error. */
static uint16_t mfp_exchange(const void *pDataParams, uint8_t bLayer4Comm, const uint8_t *pTx, uint16_t wTxLen,
    uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    uint16_t wStatus = SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);

    *pwRxLen = 0;
    if (sim_obj_find(pDataParams) == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    if (pCard != NULL && pCard->pMfp != NULL && pCard->eState == CARD_ACTIVE)
    {
        if (bLayer4Comm && pCard->bLayer4)
        {
            wStatus = mfp_command(pCard, pTx, wTxLen, pRx, pwRxLen);
        }
        else if (!bLayer4Comm && !pCard->bLayer4)
        {
            wStatus = mfp_l3(pCard, pTx, wTxLen, pRx, pwRxLen);
        }
    }
    sim_clock(SIM_TECH_14443A, (uint16_t)(wTxLen + 3), (uint16_t)(*pwRxLen ? *pwRxLen + 3 : 0));
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (*pwRxLen == 0)
    {
        return SIM_STATUS(COMP_AL, MFP_ERR_FORMAT);
    }
    switch (pRx[0])
    {
    case MFP_RSP_OK:
    case MFP_CMD_ADDITIONAL:
        return ERR_SUCCESS;
    case MFP_RSP_AUTH:
        return SIM_STATUS(COMP_AL, MFP_ERR_AUTH);
    case MFP_RSP_BNR:
        return SIM_STATUS(COMP_AL, MFP_ERR_BNR);
    case MFP_RSP_NOT_ALLOWED:
        return SIM_STATUS(COMP_AL, MFP_ERR_CMD_INVALID);
    case MFP_RSP_LENGTH:
        return SIM_STATUS(COMP_AL, MFP_ERR_FORMAT);
    default:
        return SIM_STATUS(COMP_AL, MFP_ERR_GEN_FAILURE);
    }
}

static uint16_t mfp_write_perso(void *pDataParams, uint8_t bLayer4Comm, uint16_t wBlockNr, uint8_t bNumBlocks,
    const uint8_t *pValue)
{
    uint8_t aTx[3 + 255 * MFP_BLOCK_SIZE];
    uint8_t aRx[2];
    uint16_t wRxLen;

    if (bNumBlocks == 0 || pValue == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    aTx[0] = MFP_CMD_WRITE_PERSO;
    aTx[1] = (uint8_t)(wBlockNr & 0xFF);
    aTx[2] = (uint8_t)(wBlockNr >> 8);
    memcpy(&aTx[3], pValue, (size_t)bNumBlocks * MFP_BLOCK_SIZE);
    return mfp_exchange(pDataParams, bLayer4Comm, aTx, (uint16_t)(3 + bNumBlocks * MFP_BLOCK_SIZE), aRx, &wRxLen);
}

static uint16_t mfp_commit_perso(void *pDataParams, uint8_t bOption, uint8_t bLayer4Comm)
{
    uint8_t aTx[2] = { MFP_CMD_COMMIT_PERSO, bOption };
    uint8_t aRx[2];
    uint16_t wRxLen;

    return mfp_exchange(pDataParams, bLayer4Comm, aTx, (uint16_t)(bOption ? 2 : 1), aRx, &wRxLen);
}

static uint16_t mfp_reset_auth(void *pDataParams)
{
    uint8_t bCmd = MFP_CMD_RESET_AUTH;
    uint8_t aRx[2];
    uint16_t wRxLen;

    return mfp_exchange(pDataParams, 1, &bCmd, 1, aRx, &wRxLen);
}

SIM_LOGGED(phalMfp_WritePerso, (void *pDataParams, uint8_t bLayer4Comm, uint16_t wBlockNr, const uint8_t *pValue),
    (pDataParams, bLayer4Comm, wBlockNr, pValue))
{
    return mfp_write_perso(pDataParams, bLayer4Comm, wBlockNr, 1, pValue);
}

SIM_LOGGED(phalMfp_CommitPerso, (void *pDataParams, uint8_t bLayer4Comm), (pDataParams, bLayer4Comm))
{
    return mfp_commit_perso(pDataParams, 0, bLayer4Comm);
}

SIM_LOGGED(phalMfp_ResetAuth, (void *pDataParams), (pDataParams))
{
    return mfp_reset_auth(pDataParams);
}

/* The key of the layer's key store goes to the card (see the top of this file); the
 * capabilities are left as the caller gave them. */
SIM_LOGGED(phalMfp_AuthenticateSL0, (void *pDataParams, uint8_t bLayer4Comm, uint8_t bFirstAuth, uint16_t wBlockNr,
    uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bLenPcdCap2,
    const uint8_t *pPcdCap2In, uint8_t *pPcdCap2Out, uint8_t *pPdCap2), (pDataParams, bLayer4Comm, bFirstAuth, wBlockNr,
    wKeyNumber, wKeyVersion, bLenDivInput, pDivInput, bLenPcdCap2, pPcdCap2In, pPcdCap2Out, pPdCap2))
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    uint8_t aTx[3 + 24] = { (uint8_t)(bFirstAuth ? MFP_CMD_FIRST_AUTH : MFP_CMD_FOLLOWING_AUTH), (uint8_t)(wBlockNr & 0xFF),
        (uint8_t)(wBlockNr >> 8) };
    uint8_t aRx[2], bKeyLen;
    uint16_t wKeyType, wRxLen, wStatus;

    (void)bLenDivInput; (void)pDivInput; (void)bLenPcdCap2; (void)pPcdCap2In; (void)pPcdCap2Out; (void)pPdCap2;
    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    wStatus = sim_keystore_get(pObj->apLower[1], wKeyNumber, wKeyVersion, &aTx[3], &bKeyLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bKeyLen != MFP_BLOCK_SIZE)
    {
        return SIM_STATUS(COMP_AL, ERR_KEY);
    }
    return mfp_exchange(pDataParams, bLayer4Comm, aTx, 3 + MFP_BLOCK_SIZE, aRx, &wRxLen);
}

SIM_LOGGED(phalMfpEv1_WritePerso, (void *pDataParams, uint8_t bLayer4Comm, uint16_t wBlockNr, uint8_t bNumBlocks,
    const uint8_t *pValue), (pDataParams, bLayer4Comm, wBlockNr, bNumBlocks, pValue))
{
    return mfp_write_perso(pDataParams, bLayer4Comm, wBlockNr, bNumBlocks, pValue);
}

SIM_LOGGED(phalMfpEv1_CommitPerso, (void *pDataParams, uint8_t bOption, uint8_t bLayer4Comm),
    (pDataParams, bOption, bLayer4Comm))
{
    return mfp_commit_perso(pDataParams, bOption, bLayer4Comm);
}

SIM_LOGGED(phalMfpEv1_ResetAuth, (void *pDataParams), (pDataParams))
{
    return mfp_reset_auth(pDataParams);
}

/* The three parts of the version, joined: 7 + 7 + 14 bytes. */
SIM_LOGGED(phalMfpEv1_GetVersion, (void *pDataParams, uint8_t *pVerInfo, uint8_t *pVerLength),
    (pDataParams, pVerInfo, pVerLength))
{
    uint8_t bCmd = MFP_CMD_GET_VERSION;
    uint8_t aRx[1 + MFP_VERSION_PART * 2];
    uint16_t wRxLen, wStatus;
    uint8_t bLen = 0;

    *pVerLength = 0;
    do
    {
        wStatus = mfp_exchange(pDataParams, 1, &bCmd, 1, aRx, &wRxLen);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
        memcpy(&pVerInfo[bLen], &aRx[1], (size_t)(wRxLen - 1));
        bLen = (uint8_t)(bLen + wRxLen - 1);
        bCmd = MFP_CMD_ADDITIONAL;
    } while (aRx[0] == MFP_CMD_ADDITIONAL);
    *pVerLength = bLen;
    return ERR_SUCCESS;
}

/* The signature stays in the layer's buffer; *ppSignature points at it. */
SIM_LOGGED(phalMfpEv1_ReadSign, (void *pDataParams, uint8_t bLayer4Comm, uint8_t bAddr, uint8_t **ppSignature),
    (pDataParams, bLayer4Comm, bAddr, ppSignature))
{
    uint8_t aTx[2] = { MFP_CMD_READ_SIG, bAddr };
    uint8_t aRx[1 + MFP_SIG_LENGTH];
    uint16_t wRxLen;
    uint16_t wStatus = mfp_exchange(pDataParams, bLayer4Comm, aTx, 2, aRx, &wRxLen);

    if (wStatus == ERR_SUCCESS)
    {
        if (wRxLen != 1 + MFP_SIG_LENGTH)
        {
            return SIM_STATUS(COMP_AL, MFP_ERR_FORMAT);
        }
        memcpy(s_aSignature, &aRx[1], MFP_SIG_LENGTH);
        *ppSignature = s_aSignature;
    }
    return wStatus;
}

/* What SetConfig stored; a setting never set reads 0. */
SIM_LOGGED(phalMfpEv1_GetConfig, (void *pDataParams, uint16_t wOption, uint16_t *pValue), (pDataParams, wOption, pValue))
{
    return sim_obj_get_config(pDataParams, COMP_AL, wOption, pValue);
}

/* The virtual card (vca.c): a configuration block (0xA000.. VC keys, 0xB001 the installation
 * identifier) of a Plus in SL3, as WritePerso put it; NULL in another level or for a block never
 * written. */
const uint8_t *sim_mfp_vc_block(sim_card_t *pCard, uint16_t wAddr)
{
    const uint8_t *pBlock = (pCard->pMfp != NULL && pCard->pMfp->bLevel == 3) ? mfp_perso_block(pCard, wAddr) : NULL;

    return (pBlock != NULL && pBlock[MFP_BLOCK_SIZE] == MFP_KEY_WRITTEN) ? pBlock : NULL;
}
