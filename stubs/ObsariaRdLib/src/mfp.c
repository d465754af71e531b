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
 * (mfc.c), which keeps its session state in the same sim_mfc_t; beside them the card takes the
 * AES authentication, the signature and the EV1's SL1 commands. In SL2 it takes through
 * ISO14443-3 the AES authentication, multi-block read and write, and, once an AES authentication
 * holds, the Classic commands. In SL1 the level switch keys move the card on: 0x9002 to SL2,
 * 0x9003 to SL3 (also from SL2); 0x9004 is the SL1 card authentication key.
 *
 * An authentication holds its key and the sector whose key it was (0x4000 + 2 x sector: key A,
 * + 1: key B); SL3 reads, writes and value commands (the value blocks of mfc.c, through the
 * transfer buffer) and SL2 multi-block reads and writes act on that sector's blocks only, and
 * a write to a key block (Change Key) needs its sector's key, or for the card's own keys the
 * card master key (0x9000). A first authentication starts a transaction, a following one
 * continues it. The EV1 collects the transaction's commands (and the data it answers) into its
 * TMI; each write, transfer and increment or decrement transfer counts its transaction MAC
 * counter (TMC) up and answers it with the transaction MAC (TMV, mfdf.h's fold over the TMC,
 * the UID and the TMI, keyed with the authentication's key). Commit Reader ID keeps the reader
 * ID (TMRI) and answers the one before it masked with that key. The sector switch
 * authentication takes the key at 0x9006 or 0x9007 and the key B of each sector it lists.
 */
#include <string.h>

#include "mfc.h"
#include "mfdf.h"
#include "mfp.h"

/* Application layer errors (BraviNor alMfp.Error / alMfpEv1.Error). */
#define MFP_ERR_AUTH            0x80
#define MFP_ERR_BNR             0x83
#define MFP_ERR_CMD_INVALID     0x85
#define MFP_ERR_FORMAT          0x86
#define MFP_ERR_GEN_FAILURE     0x87

#define MFP_NUM_BLOCKS          256
#define MFP_NUM_SECTOR_KEYS     80          /* 40 sectors, keys A and B */
#define MFP_SIG_LENGTH          56
#define MFP_VERSION_PART        7
#define MFP_KEY_WRITTEN         0x01        /* the byte after a key block once WritePerso wrote it */
#define MFP_TMI_SIZE            1024
#define MFP_CARD_MASTER_KEY     0x9000
#define MFP_L2_SWITCH_KEY       0x9002
#define MFP_L3_SWITCH_KEY       0x9003
#define MFP_MFP_CONFIGURATION   0xB000      /* byte 0: what SetConfigSL1 sets, VC Support Last ISO L3 answers */

/* Configuration and master key blocks the card knows (0x9000 up); others are refused. */
static const uint16_t s_awCfgBlocks[] =
{
    0x9000, 0x9001, 0x9002, 0x9003, 0x9004,     /* card master, card configuration, L2 and L3 switch, SL1 card auth keys */
    0x9006, 0x9007,                             /* sector switch keys */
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
    uint16_t wAuthBlock;                                        /* the authentication's key block */
    uint64_t qwAuthSectors;                                     /* the sectors it opened, a bit each */
    uint8_t aAuthKey[MFP_BLOCK_SIZE];                           /* its key */
    uint8_t aSectorKeys[MFP_NUM_SECTOR_KEYS][MFP_BLOCK_SIZE + 1];        /* each block, then MFP_KEY_WRITTEN or not */
    uint8_t aCfgBlocks[MFP_NUM_CFG_BLOCKS][MFP_BLOCK_SIZE + 1];
    uint8_t aVersion[3][MFP_VERSION_PART * 2];                  /* hardware, software, production data */
    uint8_t aSignature[MFP_SIG_LENGTH];
    uint8_t aTmc[4];                                            /* EV1: transaction MAC counter, TMI and reader ID */
    uint8_t aTmri[DF_TMRI_LEN];
    uint16_t wTmiLen;
    uint8_t aTmi[MFP_TMI_SIZE];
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
        pCard->pMfp->qwAuthSectors = 0;
        sim_mfc_ops.pfnPowerOn(pCard);
    }
}

/* A configuration or master key block (0x9000 up), or NULL. */
static uint8_t *mfp_cfg_block(sim_card_t *pCard, uint16_t wAddr)
{
    size_t i;

    for (i = 0; i < MFP_NUM_CFG_BLOCKS; i++)
    {
        if (s_awCfgBlocks[i] == wAddr)
        {
            return pCard->pMfp->aCfgBlocks[i];
        }
    }
    return NULL;
}

/* The 16 bytes a personalization address names, or NULL for an address the card lacks (block
 * 0, the manufacturer block, cannot be written). */
static uint8_t *mfp_perso_block(sim_card_t *pCard, uint16_t wAddr)
{
    if (wAddr >= 1 && wAddr < pCard->pMfc->wNumBlocks)
    {
        return pCard->pMfc->aBlock[wAddr];
    }
    if (wAddr >= 0x4000 && wAddr < 0x4000 + MFP_NUM_SECTOR_KEYS)
    {
        return pCard->pMfp->aSectorKeys[wAddr - 0x4000];
    }
    return mfp_cfg_block(pCard, wAddr);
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

/* Four blocks a sector below block 128, sixteen above. */
static uint8_t mfp_sector(uint16_t wBlock)
{
    return (uint8_t)((wBlock < 128) ? (wBlock >> 2) : (32 + ((wBlock - 128) >> 4)));
}

/* Whether dwCount data blocks from dwBlock are the card's and the authentication's (block 0, the
 * manufacturer block, is not written): the status to answer. */
static uint8_t mfp_data_access(const sim_card_t *pCard, uint32_t dwBlock, uint32_t dwCount, int bWrite)
{
    uint32_t i;

    if (dwCount == 0 || dwBlock + dwCount > pCard->pMfc->wNumBlocks || (bWrite && dwBlock == 0))
    {
        return MFP_RSP_BNR;
    }
    for (i = dwBlock; i < dwBlock + dwCount; i++)
    {
        if (!((pCard->pMfp->qwAuthSectors >> mfp_sector((uint16_t)i)) & 1))
        {
            return MFP_RSP_AUTH;
        }
    }
    return MFP_RSP_OK;
}

/* Whether a key block the card has, and WritePerso (or Change Key) wrote, holds this key. */
static int mfp_key_matches(sim_card_t *pCard, uint16_t wAddr, const uint8_t *pKey)
{
    const uint8_t *pBlock = (wAddr >= 0x4000 && wAddr < 0xB000) ? mfp_perso_block(pCard, wAddr) : NULL;

    return pBlock != NULL && pBlock[MFP_BLOCK_SIZE] == MFP_KEY_WRITTEN && memcmp(pBlock, pKey, MFP_BLOCK_SIZE) == 0;
}

/* The sector whose AES key a key block holds, as a bit; 0 for the card's own keys. */
static uint64_t mfp_key_sector(uint16_t wAddr)
{
    return (wAddr >= 0x4000 && wAddr < 0x4000 + MFP_NUM_SECTOR_KEYS) ? (uint64_t)1 << ((wAddr - 0x4000) / 2) : 0;
}

static void mfp_tmi(sim_mfp_t *pMfp, const uint8_t *pData, uint16_t wLen)
{
    if (pMfp->bEv1 && pMfp->wTmiLen + wLen <= sizeof(pMfp->aTmi))
    {
        memcpy(&pMfp->aTmi[pMfp->wTmiLen], pData, wLen);
        pMfp->wTmiLen = (uint16_t)(pMfp->wTmiLen + wLen);
    }
}

/* The end of a write, transfer or increment / decrement transfer: an EV1 adds the command to the
 * TMI, counts the TMC up and answers it with the TMV; an X answers the status. */
static uint16_t mfp_answer_tm(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mfp_t *pMfp = pCard->pMfp;
    uint8_t aTm[4 + DF_TMV_LEN];

    if (!pMfp->bEv1)
    {
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);
    }
    mfp_tmi(pMfp, pTx, wTxLen);
    put24(pMfp->aTmc, get24(pMfp->aTmc) + 1);
    memcpy(aTm, pMfp->aTmc, 4);
    df_fold_tmv(pMfp->aAuthKey, pMfp->aTmc, pCard->pProfile->aUid, pCard->pProfile->bUidLen, pMfp->aTmi, pMfp->wTmiLen, &aTm[4]);
    return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, aTm, sizeof(aTm));
}

/* A key the card took: it holds for the sectors the key opens; a first authentication starts a
 * new transaction. A level switch key moves the card on, unauthenticated. */
static uint16_t mfp_authenticated(sim_card_t *pCard, int bFirst, uint16_t wAddr, const uint8_t *pKey, uint64_t qwSectors,
    uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mfp_t *pMfp = pCard->pMfp;

    pMfp->bAuthenticated = 1;
    pMfp->wAuthBlock = wAddr;
    pMfp->qwAuthSectors = qwSectors;
    memcpy(pMfp->aAuthKey, pKey, MFP_BLOCK_SIZE);
    if (bFirst)
    {
        pMfp->wTmiLen = 0;
    }
    if ((wAddr == MFP_L2_SWITCH_KEY && pMfp->bLevel == 1) || (wAddr == MFP_L3_SWITCH_KEY && (pMfp->bLevel == 1 || pMfp->bLevel == 2)))
    {
        mfp_set_level(pCard, (uint8_t)(wAddr & 0x0F));
        pMfp->bAuthenticated = 0;
        pMfp->qwAuthSectors = 0;
    }
    return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);
}

/* [7A, SS key block, key, count, (key B block, key) each]: the sector switch key and the key B
 * of each sector, all or none. */
static uint16_t mfp_ss_auth(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    const uint16_t wEntry = 2 + MFP_BLOCK_SIZE;
    uint16_t wAddr = (uint16_t)(pTx[1] | (pTx[2] << 8)), wKeyB, i;
    uint64_t qwSectors = 0;

    if (wTxLen < 4 + MFP_BLOCK_SIZE || wTxLen != 4 + MFP_BLOCK_SIZE + pTx[3 + MFP_BLOCK_SIZE] * wEntry)
    {
        return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
    }
    if ((wAddr != 0x9006 && wAddr != 0x9007) || !mfp_key_matches(pCard, wAddr, &pTx[3]))
    {
        pCard->pMfp->bAuthenticated = 0;
        pCard->pMfp->qwAuthSectors = 0;
        return mfp_answer(pRx, pwRxLen, MFP_RSP_AUTH, NULL, 0);
    }
    for (i = 0; i < pTx[3 + MFP_BLOCK_SIZE]; i++)
    {
        const uint8_t *pEntry = &pTx[4 + MFP_BLOCK_SIZE + i * wEntry];

        wKeyB = (uint16_t)(pEntry[0] | (pEntry[1] << 8));
        if ((wKeyB & 1) == 0 || mfp_key_sector(wKeyB) == 0 || !mfp_key_matches(pCard, wKeyB, &pEntry[2]))
        {
            pCard->pMfp->bAuthenticated = 0;
            pCard->pMfp->qwAuthSectors = 0;
            return mfp_answer(pRx, pwRxLen, MFP_RSP_AUTH, NULL, 0);
        }
        qwSectors |= mfp_key_sector(wKeyB);
    }
    return mfp_authenticated(pCard, 1, wAddr, &pTx[3], qwSectors, pRx, pwRxLen);
}

/* SL3 [A3, block, data]: data blocks of the authenticated sector, or one key block (Change
 * Key) under its sector's key or, for the card's keys, the card master key. */
static uint16_t mfp_write(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mfp_t *pMfp = pCard->pMfp;
    uint16_t wAddr = (uint16_t)(pTx[1] | (pTx[2] << 8));
    uint16_t wBlocks = (uint16_t)((wTxLen - 3) / MFP_BLOCK_SIZE);
    uint8_t *pBlock = (wAddr >= 0x4000) ? mfp_perso_block(pCard, wAddr) : NULL;
    uint8_t bStatus;

    if (wTxLen < 3 + MFP_BLOCK_SIZE || (wTxLen - 3) % MFP_BLOCK_SIZE != 0)
    {
        return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
    }
    if (wAddr >= 0x4000)
    {
        if (pBlock == NULL || wBlocks != 1)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_BNR, NULL, 0);
        }
        if (mfp_key_sector(wAddr) ? !(pMfp->qwAuthSectors & mfp_key_sector(wAddr))
            : !(pMfp->bAuthenticated && pMfp->wAuthBlock == MFP_CARD_MASTER_KEY))
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_AUTH, NULL, 0);
        }
        memcpy(pBlock, &pTx[3], MFP_BLOCK_SIZE);
        pBlock[MFP_BLOCK_SIZE] = MFP_KEY_WRITTEN;
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);
    }
    bStatus = mfp_data_access(pCard, wAddr, wBlocks, 1);
    if (bStatus != MFP_RSP_OK)
    {
        return mfp_answer(pRx, pwRxLen, bStatus, NULL, 0);
    }
    memcpy(pCard->pMfc->aBlock[wAddr], &pTx[3], (size_t)wBlocks * MFP_BLOCK_SIZE);
    return mfp_answer_tm(pCard, pTx, wTxLen, pRx, pwRxLen);
}

/* SL3 value commands on the authenticated sector's value blocks, through the transfer buffer. */
static uint16_t mfp_value(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    static const uint8_t aNone[4] = { 0 };
    sim_mfc_t *pMfc = pCard->pMfc;
    uint16_t wAddr = (uint16_t)(pTx[1] | (pTx[2] << 8)), wDest;
    int bTransfer = pTx[0] == MFP_CMD_INCR_TRANSFER || pTx[0] == MFP_CMD_DECR_TRANSFER;
    uint8_t bStatus;

    if (wTxLen != ((pTx[0] == MFP_CMD_TRANSFER || pTx[0] == MFP_CMD_RESTORE) ? 3 : (bTransfer ? 9 : 7)))
    {
        return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
    }
    wDest = (uint16_t)(pTx[3] | (pTx[4] << 8));
    bStatus = mfp_data_access(pCard, wAddr, 1, pTx[0] == MFP_CMD_TRANSFER);
    if (bStatus == MFP_RSP_OK && bTransfer)
    {
        bStatus = mfp_data_access(pCard, wDest, 1, 1);
    }
    if (bStatus != MFP_RSP_OK)
    {
        return mfp_answer(pRx, pwRxLen, bStatus, NULL, 0);
    }
    switch (pTx[0])
    {
    case MFP_CMD_TRANSFER:
        if (!pMfc->bTransferValid)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        memcpy(pMfc->aBlock[wAddr], pMfc->aTransfer, MFP_BLOCK_SIZE);
        return mfp_answer_tm(pCard, pTx, wTxLen, pRx, pwRxLen);
    case MFP_CMD_INCR_TRANSFER:
    case MFP_CMD_DECR_TRANSFER:
        if (!sim_mfc_value(pMfc, (pTx[0] == MFP_CMD_INCR_TRANSFER) ? MFC_CMD_INCREMENT : MFC_CMD_DECREMENT, (uint8_t)wAddr, &pTx[5]))
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        memcpy(pMfc->aBlock[wDest], pMfc->aTransfer, MFP_BLOCK_SIZE);
        return mfp_answer_tm(pCard, pTx, wTxLen, pRx, pwRxLen);
    default:
        if (!sim_mfc_value(pMfc, (pTx[0] == MFP_CMD_INCREMENT) ? MFC_CMD_INCREMENT : ((pTx[0] == MFP_CMD_DECREMENT) ? MFC_CMD_DECREMENT : MFC_CMD_RESTORE),
            (uint8_t)wAddr, (pTx[0] == MFP_CMD_RESTORE) ? aNone : &pTx[3]))
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        mfp_tmi(pCard->pMfp, pTx, wTxLen);
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);
    }
}

/* The EV1's SL1 commands: the read of a block of the sector the Classic authentication opened
 * (the TM block), VC Support Last ISO L3 (the card's MFP configuration byte when the IID is the
 * card's installation identifier) and Set Config SL1 (that byte). */
static uint16_t mfp_ev1_sl1(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    uint16_t wAddr = (uint16_t)(pTx[1] | ((wTxLen > 2 ? pTx[2] : 0) << 8));
    uint8_t *pConfig = mfp_cfg_block(pCard, MFP_MFP_CONFIGURATION);
    const uint8_t *pIid = mfp_cfg_block(pCard, MFP_INSTALLATION_ID);

    if (!pCard->pMfp->bEv1 || pCard->pMfp->bLevel != 1)
    {
        return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
    }
    switch (pTx[0])
    {
    case MFP_CMD_READ_TM:
        if (wTxLen != 3)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
        }
        if (wAddr >= pCard->pMfc->wNumBlocks || pCard->pMfc->bAuthSector != mfp_sector(wAddr) + 1)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_AUTH, NULL, 0);
        }
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, pCard->pMfc->aBlock[wAddr], MFP_BLOCK_SIZE);
    case MFP_CMD_VC_SUPPORT_L3:
        if (wTxLen != 1 + MFP_BLOCK_SIZE + 4)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
        }
        if (pIid[MFP_BLOCK_SIZE] != MFP_KEY_WRITTEN || memcmp(pIid, &pTx[1], MFP_BLOCK_SIZE) != 0)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, pConfig, 1);
    default:
        if (wTxLen != 2)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
        }
        pConfig[0] = pTx[1];
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);
    }
}

/* One native command; the answer is the status byte and its data. */
static uint16_t mfp_command(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    sim_mfp_t *pMfp = pCard->pMfp;
    uint8_t bPart = pMfp->bVersionPart;
    uint16_t wAddr, wBlocks, i;
    uint8_t *apBlock[MFP_NUM_BLOCKS];
    uint8_t bStatus;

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
        pMfp->qwAuthSectors = 0;
        return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, NULL, 0);

    case MFP_CMD_MB_READ:
        /* SL2 [38, block, count] and (below) [A8, block, count, data]. */
        if (pMfp->bLevel != 2 || wTxLen != 3)
        {
            return mfp_answer(pRx, pwRxLen, (uint8_t)(pMfp->bLevel != 2 ? MFP_RSP_NOT_ALLOWED : MFP_RSP_LENGTH), NULL, 0);
        }
        bStatus = mfp_data_access(pCard, pTx[1], pTx[2], 0);
        return mfp_answer(pRx, pwRxLen, bStatus, pCard->pMfc->aBlock[pTx[1]], (uint16_t)((bStatus == MFP_RSP_OK) ? pTx[2] * MFP_BLOCK_SIZE : 0));

    case MFP_CMD_WRITE_PERSO:
        if (pMfp->bLevel == 2)
        {
            if (wTxLen < 3 || wTxLen != 3 + pTx[2] * MFP_BLOCK_SIZE)
            {
                return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
            }
            bStatus = mfp_data_access(pCard, pTx[1], pTx[2], 1);
            if (bStatus == MFP_RSP_OK)
            {
                memcpy(pCard->pMfc->aBlock[pTx[1]], &pTx[3], (size_t)pTx[2] * MFP_BLOCK_SIZE);
            }
            return mfp_answer(pRx, pwRxLen, bStatus, NULL, 0);
        }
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
        /* Against a key block (0x4000..0xAFFF); one that WritePerso has not written takes no key.
         * A following authentication needs the first one. */
        if (wTxLen != 3 + MFP_BLOCK_SIZE)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
        }
        wAddr = (uint16_t)(pTx[1] | (pTx[2] << 8));
        if (!mfp_key_matches(pCard, wAddr, &pTx[3]) || (pTx[0] == MFP_CMD_FOLLOWING_AUTH && !pMfp->bAuthenticated))
        {
            pMfp->bAuthenticated = 0;
            pMfp->qwAuthSectors = 0;
            return mfp_answer(pRx, pwRxLen, MFP_RSP_AUTH, NULL, 0);
        }
        return mfp_authenticated(pCard, pTx[0] == MFP_CMD_FIRST_AUTH, wAddr, &pTx[3], mfp_key_sector(wAddr), pRx, pwRxLen);

    case MFP_CMD_SS_AUTH:
        if (!pMfp->bEv1)
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        return mfp_ss_auth(pCard, pTx, wTxLen, pRx, pwRxLen);

    case MFP_CMD_READ:
    case MFP_CMD_WRITE:
    case MFP_CMD_INCREMENT:
    case MFP_CMD_DECREMENT:
    case MFP_CMD_TRANSFER:
    case MFP_CMD_INCR_TRANSFER:
    case MFP_CMD_DECR_TRANSFER:
    case MFP_CMD_RESTORE:
    case MFP_CMD_COMMIT_READER_ID:
        if (pMfp->bLevel != 3 || wTxLen < 3 || (pTx[0] == MFP_CMD_COMMIT_READER_ID && !pMfp->bEv1))
        {
            return mfp_answer(pRx, pwRxLen, MFP_RSP_NOT_ALLOWED, NULL, 0);
        }
        wAddr = (uint16_t)(pTx[1] | (pTx[2] << 8));
        if (pTx[0] == MFP_CMD_WRITE)
        {
            return mfp_write(pCard, pTx, wTxLen, pRx, pwRxLen);
        }
        if (pTx[0] == MFP_CMD_READ)
        {
            /* [33, block, count]: the EV1 adds the command and the blocks to the TMI. */
            bStatus = (uint8_t)((wTxLen == 4) ? mfp_data_access(pCard, wAddr, pTx[3], 0) : MFP_RSP_LENGTH);
            if (bStatus != MFP_RSP_OK)
            {
                return mfp_answer(pRx, pwRxLen, bStatus, NULL, 0);
            }
            mfp_tmi(pMfp, pTx, wTxLen);
            mfp_tmi(pMfp, pCard->pMfc->aBlock[wAddr], (uint16_t)(pTx[3] * MFP_BLOCK_SIZE));
            return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, pCard->pMfc->aBlock[wAddr], (uint16_t)(pTx[3] * MFP_BLOCK_SIZE));
        }
        if (pTx[0] == MFP_CMD_COMMIT_READER_ID)
        {
            /* [C8, block, TMRI]: the reader ID committed before, masked with the key. */
            uint8_t aEnc[DF_TMRI_LEN];

            if (wTxLen != 3 + DF_TMRI_LEN)
            {
                return mfp_answer(pRx, pwRxLen, MFP_RSP_LENGTH, NULL, 0);
            }
            if (!pMfp->bAuthenticated || wAddr >= pCard->pMfc->wNumBlocks)
            {
                return mfp_answer(pRx, pwRxLen, (uint8_t)(pMfp->bAuthenticated ? MFP_RSP_BNR : MFP_RSP_AUTH), NULL, 0);
            }
            df_mask_tmri(pMfp->aAuthKey, pMfp->aTmri, aEnc);
            memcpy(pMfp->aTmri, &pTx[3], DF_TMRI_LEN);
            mfp_tmi(pMfp, pTx, wTxLen);
            mfp_tmi(pMfp, aEnc, DF_TMRI_LEN);
            return mfp_answer(pRx, pwRxLen, MFP_RSP_OK, aEnc, DF_TMRI_LEN);
        }
        return mfp_value(pCard, pTx, wTxLen, pRx, pwRxLen);

    case MFP_CMD_READ_TM:
    case MFP_CMD_VC_SUPPORT_L3:
    case MFP_CMD_SET_CONFIG_SL1:
        return mfp_ev1_sl1(pCard, pTx, wTxLen, pRx, pwRxLen);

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

/* The native commands a card in SL1 or SL2 takes through ISO14443-3 beside the Classic ones. */
static int mfp_l3_native(uint8_t bLevel, uint8_t bCmd)
{
    switch (bCmd)
    {
    case MFP_CMD_FIRST_AUTH:
    case MFP_CMD_FOLLOWING_AUTH:
    case MFP_CMD_RESET_AUTH:
        return 1;
    case MFP_CMD_READ_SIG:
    case MFP_CMD_READ_TM:
    case MFP_CMD_VC_SUPPORT_L3:
    case MFP_CMD_SET_CONFIG_SL1:
        return bLevel == 1;
    case MFP_CMD_MB_READ:
    case MFP_CMD_MB_WRITE:
        return bLevel == 2;
    default:
        return 0;
    }
}

/* ISO14443-3 frames: native commands in SL0; in SL1 and SL2 those above and, for the rest and
 * the data part of a Classic command, Classic (in SL2 once an AES authentication holds). */
static uint16_t mfp_l3(sim_card_t *pCard, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    uint8_t bLevel = pCard->pMfp->bLevel;

    if (bLevel == 0 || ((bLevel == 1 || bLevel == 2) && pCard->pMfc->bPending == 0 && mfp_l3_native(bLevel, pTx[0])))
    {
        return mfp_command(pCard, pTx, wTxLen, pRx, pwRxLen);
    }
    if (bLevel == 1 || (bLevel == 2 && pCard->pMfp->bAuthenticated))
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
    case MFC_ACK:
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

/* An AES key (16 bytes) of the layer's key store. */
static uint16_t mfp_key(const void *pDataParams, uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t *pKey)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    uint8_t aKey[24], bKeyLen;
    uint16_t wKeyType, wStatus;

    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    wStatus = sim_keystore_get(pObj->apLower[1], wKeyNumber, wKeyVersion, aKey, &bKeyLen, &wKeyType);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (bKeyLen != MFP_BLOCK_SIZE)
    {
        return SIM_STATUS(COMP_AL, ERR_KEY);
    }
    memcpy(pKey, aKey, MFP_BLOCK_SIZE);
    return ERR_SUCCESS;
}

/* The key of the layer's key store goes to the card (see the top of this file); the
 * capabilities are left as the caller gave them. */
static uint16_t mfp_authenticate(void *pDataParams, uint8_t bLayer4Comm, uint8_t bFirstAuth, uint16_t wBlockNr,
    uint16_t wKeyNumber, uint16_t wKeyVersion)
{
    uint8_t aTx[3 + MFP_BLOCK_SIZE] = { (uint8_t)(bFirstAuth ? MFP_CMD_FIRST_AUTH : MFP_CMD_FOLLOWING_AUTH), (uint8_t)(wBlockNr & 0xFF),
        (uint8_t)(wBlockNr >> 8) };
    uint8_t aRx[2];
    uint16_t wRxLen;
    uint16_t wStatus = mfp_key(pDataParams, wKeyNumber, wKeyVersion, &aTx[3]);

    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    return mfp_exchange(pDataParams, bLayer4Comm, aTx, 3 + MFP_BLOCK_SIZE, aRx, &wRxLen);
}

SIM_LOGGED(phalMfp_AuthenticateSL0, (void *pDataParams, uint8_t bLayer4Comm, uint8_t bFirstAuth, uint16_t wBlockNr,
    uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bLenPcdCap2,
    const uint8_t *pPcdCap2In, uint8_t *pPcdCap2Out, uint8_t *pPdCap2), (pDataParams, bLayer4Comm, bFirstAuth, wBlockNr,
    wKeyNumber, wKeyVersion, bLenDivInput, pDivInput, bLenPcdCap2, pPcdCap2In, pPcdCap2Out, pPdCap2))
{
    (void)bLenDivInput; (void)pDivInput; (void)bLenPcdCap2; (void)pPcdCap2In; (void)pPcdCap2Out; (void)pPdCap2;
    return mfp_authenticate(pDataParams, bLayer4Comm, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion);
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

/* ------------------------------------------------------------------------------------------ */
/* SL1, SL2 and SL3 commands of both layers                                                   */
/* ------------------------------------------------------------------------------------------ */

#define MFP_AL_EV1              ((COMP_AL << 8) | 0x04)     /* phalMfpEv1_Sw_Init's id (stack.c) */
#define MFP_LOWER_TMI           6                           /* its TMI object */
#define MFP_TMI_CMD             0x01                        /* the EV1 layer puts the command into the TMI */
#define MFP_TMI_ANSWER          0x02                        /* and the data answered */

/* The TMI collection (mfdf_al.c). */
void sim_tmi_collect(void *pTmiDataParams, const uint8_t *pData, uint16_t wLen);

/* An SL3 command through ISO14443-4; the EV1 layer collects what the card puts into its TMI. */
static uint16_t mfp_sl3(void *pDataParams, int iTmi, const uint8_t *pTx, uint16_t wTxLen, uint8_t *pRx, uint16_t *pwRxLen)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    uint16_t wStatus = mfp_exchange(pDataParams, 1, pTx, wTxLen, pRx, pwRxLen);

    if (wStatus == ERR_SUCCESS && pObj->wComp == MFP_AL_EV1 && (iTmi & MFP_TMI_CMD))
    {
        sim_tmi_collect(pObj->apLower[MFP_LOWER_TMI], pTx, wTxLen);
        if (iTmi & MFP_TMI_ANSWER)
        {
            sim_tmi_collect(pObj->apLower[MFP_LOWER_TMI], &pRx[1], (uint16_t)(*pwRxLen - 1));
        }
    }
    return wStatus;
}

/* The TMC and TMV an EV1 answered to a write or transfer. */
static uint16_t mfp_tm(uint16_t wStatus, const uint8_t *pRx, uint16_t wRxLen, uint8_t *pTmc, uint8_t *pTmv)
{
    if (wStatus == ERR_SUCCESS && wRxLen == 1 + 4 + DF_TMV_LEN && pTmc != NULL && pTmv != NULL)
    {
        memcpy(pTmc, &pRx[1], 4);
        memcpy(pTmv, &pRx[5], DF_TMV_LEN);
    }
    return wStatus;
}

static uint16_t mfp_read(void *pDataParams, uint16_t wBlockNr, uint8_t bNumBlocks, uint8_t *pBlocks)
{
    uint8_t aTx[4] = { MFP_CMD_READ, (uint8_t)(wBlockNr & 0xFF), (uint8_t)(wBlockNr >> 8), bNumBlocks };
    uint8_t aRx[1 + 255 * MFP_BLOCK_SIZE];
    uint16_t wRxLen;
    uint16_t wStatus = mfp_sl3(pDataParams, MFP_TMI_CMD | MFP_TMI_ANSWER, aTx, 4, aRx, &wRxLen);

    if (wStatus == ERR_SUCCESS)
    {
        if (wRxLen != 1 + bNumBlocks * MFP_BLOCK_SIZE)
        {
            return SIM_STATUS(COMP_AL, MFP_ERR_FORMAT);
        }
        memcpy(pBlocks, &aRx[1], (size_t)bNumBlocks * MFP_BLOCK_SIZE);
    }
    return wStatus;
}

static uint16_t mfp_write_blocks(void *pDataParams, int iTmi, uint16_t wBlockNr, uint8_t bNumBlocks, const uint8_t *pBlocks,
    uint8_t *pTmc, uint8_t *pTmv)
{
    uint8_t aTx[3 + 255 * MFP_BLOCK_SIZE] = { MFP_CMD_WRITE, (uint8_t)(wBlockNr & 0xFF), (uint8_t)(wBlockNr >> 8) };
    uint8_t aRx[1 + 4 + DF_TMV_LEN];
    uint16_t wRxLen;

    if (bNumBlocks == 0 || pBlocks == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    memcpy(&aTx[3], pBlocks, (size_t)bNumBlocks * MFP_BLOCK_SIZE);
    uint16_t wStatus = mfp_sl3(pDataParams, iTmi, aTx, (uint16_t)(3 + bNumBlocks * MFP_BLOCK_SIZE), aRx, &wRxLen);

    return mfp_tm(wStatus, aRx, wRxLen, pTmc, pTmv);
}

/* [command, block (, destination block) (, value)]: increment, decrement, restore, transfer,
 * increment and decrement transfer. */
static uint16_t mfp_value_cmd(void *pDataParams, uint8_t bCmd, uint16_t wBlockNr, uint16_t wDestBlockNr, const uint8_t *pValue,
    uint8_t *pTmc, uint8_t *pTmv)
{
    uint8_t aTx[9] = { bCmd, (uint8_t)(wBlockNr & 0xFF), (uint8_t)(wBlockNr >> 8) };
    uint8_t aRx[1 + 4 + DF_TMV_LEN];
    uint16_t wTxLen = 3, wRxLen;

    if (bCmd == MFP_CMD_INCR_TRANSFER || bCmd == MFP_CMD_DECR_TRANSFER)
    {
        aTx[wTxLen++] = (uint8_t)(wDestBlockNr & 0xFF);
        aTx[wTxLen++] = (uint8_t)(wDestBlockNr >> 8);
    }
    if (pValue != NULL)
    {
        memcpy(&aTx[wTxLen], pValue, 4);
        wTxLen = (uint16_t)(wTxLen + 4);
    }
    uint16_t wStatus = mfp_sl3(pDataParams, MFP_TMI_CMD, aTx, wTxLen, aRx, &wRxLen);

    return mfp_tm(wStatus, aRx, wRxLen, pTmc, pTmv);
}

/* The Classic authentication of a card in SL1 or SL2 through ISO14443-3, in the frame mfc.c
 * takes (mfc.h). A card that goes silent refused the key. */
static uint16_t mfp_classic_auth(void *pDataParams, uint8_t bBlockNo, uint8_t bKeyType, uint16_t wKeyNumber,
    uint16_t wKeyVersion, const uint8_t *pUid, uint8_t bUidLength)
{
    const sim_obj_t *pObj = sim_obj_find(pDataParams);
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    uint8_t aTx[2 + MFC_KEY_LEN + 4], aRx[2];
    uint16_t wRxLen, wStatus;
    int bPresent = pCard != NULL && pCard->pMfp != NULL && pCard->eState == CARD_ACTIVE;

    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    wStatus = sim_mfc_auth_frame(pObj->apLower[1], bBlockNo, bKeyType, wKeyNumber, wKeyVersion, pUid, bUidLength, aTx);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    wStatus = mfp_exchange(pDataParams, 0, aTx, sizeof(aTx), aRx, &wRxLen);
    return (wStatus == SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT) && bPresent) ? SIM_STATUS(COMP_AL, MFP_ERR_AUTH) : wStatus;
}

/* X layer: the AES authentications of SL1, SL2 (Kmf is left as given) and SL3 go through
 * mfp_authenticate; the Classic one of SL2; the SL2 multi-block commands; the SL3 commands
 * (encryption and MACs have no effect). */
SIM_LOGGED(phalMfp_AuthenticateSL1, (void *pDataParams, uint8_t bLayer4Comm, uint8_t bFirstAuth, uint16_t wBlockNr,
    uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bLenPcdCap2,
    const uint8_t *pPcdCap2In, uint8_t *pPcdCap2Out, uint8_t *pPdCap2), (pDataParams, bLayer4Comm, bFirstAuth, wBlockNr,
    wKeyNumber, wKeyVersion, bLenDivInput, pDivInput, bLenPcdCap2, pPcdCap2In, pPcdCap2Out, pPdCap2))
{
    (void)bLenDivInput; (void)pDivInput; (void)bLenPcdCap2; (void)pPcdCap2In; (void)pPcdCap2Out; (void)pPdCap2;
    return mfp_authenticate(pDataParams, bLayer4Comm, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion);
}

SIM_LOGGED(phalMfp_AuthenticateSL2, (void *pDataParams, uint8_t bLayer4Comm, uint8_t bFirstAuth, uint16_t wBlockNr,
    uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bLenPcdCap2,
    const uint8_t *pPcdCap2In, uint8_t *pPcdCap2Out, uint8_t *pPdCap2, uint8_t *pKmf), (pDataParams, bLayer4Comm, bFirstAuth,
    wBlockNr, wKeyNumber, wKeyVersion, bLenDivInput, pDivInput, bLenPcdCap2, pPcdCap2In, pPcdCap2Out, pPdCap2, pKmf))
{
    (void)bLenDivInput; (void)pDivInput; (void)bLenPcdCap2; (void)pPcdCap2In; (void)pPcdCap2Out; (void)pPdCap2; (void)pKmf;
    return mfp_authenticate(pDataParams, bLayer4Comm, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion);
}

SIM_LOGGED(phalMfp_AuthenticateSL3, (void *pDataParams, uint8_t bFirstAuth, uint16_t wBlockNr, uint16_t wKeyNumber,
    uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bLenPcdCap2, const uint8_t *pPcdCap2In,
    uint8_t *pPcdCap2Out, uint8_t *pPdCap2), (pDataParams, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion, bLenDivInput,
    pDivInput, bLenPcdCap2, pPcdCap2In, pPcdCap2Out, pPdCap2))
{
    (void)bLenDivInput; (void)pDivInput; (void)bLenPcdCap2; (void)pPcdCap2In; (void)pPcdCap2Out; (void)pPdCap2;
    return mfp_authenticate(pDataParams, 1, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion);
}

SIM_LOGGED(phalMfp_AuthenticateClassicSL2, (void *pDataParams, uint8_t bBlockNo, uint8_t bKeyType, uint16_t wKeyNumber,
    uint16_t wKeyVersion, const uint8_t *pUid, uint8_t bUidLength), (pDataParams, bBlockNo, bKeyType, wKeyNumber,
    wKeyVersion, pUid, bUidLength))
{
    return mfp_classic_auth(pDataParams, bBlockNo, bKeyType, wKeyNumber, wKeyVersion, pUid, bUidLength);
}

SIM_LOGGED(phalMfp_MultiBlockRead, (void *pDataParams, uint8_t bBlockNr, uint8_t bNumBlocks, uint8_t *pBlocks),
    (pDataParams, bBlockNr, bNumBlocks, pBlocks))
{
    uint8_t aTx[3] = { MFP_CMD_MB_READ, bBlockNr, bNumBlocks };
    uint8_t aRx[1 + 255 * MFP_BLOCK_SIZE];
    uint16_t wRxLen;
    uint16_t wStatus = mfp_exchange(pDataParams, 0, aTx, 3, aRx, &wRxLen);

    if (wStatus == ERR_SUCCESS)
    {
        if (wRxLen != 1 + bNumBlocks * MFP_BLOCK_SIZE)
        {
            return SIM_STATUS(COMP_AL, MFP_ERR_FORMAT);
        }
        memcpy(pBlocks, &aRx[1], (size_t)bNumBlocks * MFP_BLOCK_SIZE);
    }
    return wStatus;
}

SIM_LOGGED(phalMfp_MultiBlockWrite, (void *pDataParams, uint8_t bBlockNr, uint8_t bNumBlocks, const uint8_t *pBlocks),
    (pDataParams, bBlockNr, bNumBlocks, pBlocks))
{
    uint8_t aTx[3 + 255 * MFP_BLOCK_SIZE] = { MFP_CMD_MB_WRITE, bBlockNr, bNumBlocks };
    uint8_t aRx[2];
    uint16_t wRxLen;

    if (bNumBlocks == 0 || pBlocks == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    memcpy(&aTx[3], pBlocks, (size_t)bNumBlocks * MFP_BLOCK_SIZE);
    return mfp_exchange(pDataParams, 0, aTx, (uint16_t)(3 + bNumBlocks * MFP_BLOCK_SIZE), aRx, &wRxLen);
}

SIM_LOGGED(phalMfp_Read, (void *pDataParams, uint8_t bEncrypted, uint8_t bReadMaced, uint8_t bMacOnCmd, uint16_t wBlockNr,
    uint8_t bNumBlocks, uint8_t *pBlocks), (pDataParams, bEncrypted, bReadMaced, bMacOnCmd, wBlockNr, bNumBlocks, pBlocks))
{
    (void)bEncrypted; (void)bReadMaced; (void)bMacOnCmd;
    return mfp_read(pDataParams, wBlockNr, bNumBlocks, pBlocks);
}

SIM_LOGGED(phalMfp_Write, (void *pDataParams, uint8_t bEncrypted, uint8_t bWriteMaced, uint16_t wBlockNr, uint8_t bNumBlocks,
    const uint8_t *pBlocks), (pDataParams, bEncrypted, bWriteMaced, wBlockNr, bNumBlocks, pBlocks))
{
    (void)bEncrypted; (void)bWriteMaced;
    return mfp_write_blocks(pDataParams, MFP_TMI_CMD, wBlockNr, bNumBlocks, pBlocks, NULL, NULL);
}

SIM_LOGGED(phalMfp_Increment, (void *pDataParams, uint8_t bIncrementMaced, uint16_t wBlockNr, const uint8_t *pValue),
    (pDataParams, bIncrementMaced, wBlockNr, pValue))
{
    (void)bIncrementMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_INCREMENT, wBlockNr, 0, pValue, NULL, NULL);
}

SIM_LOGGED(phalMfp_Decrement, (void *pDataParams, uint8_t bDecrementMaced, uint16_t wBlockNr, const uint8_t *pValue),
    (pDataParams, bDecrementMaced, wBlockNr, pValue))
{
    (void)bDecrementMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_DECREMENT, wBlockNr, 0, pValue, NULL, NULL);
}

SIM_LOGGED(phalMfp_IncrementTransfer, (void *pDataParams, uint8_t bIncrementTransferMaced, uint16_t wSourceBlockNr,
    uint16_t wDestinationBlockNr, const uint8_t *pValue), (pDataParams, bIncrementTransferMaced, wSourceBlockNr,
    wDestinationBlockNr, pValue))
{
    (void)bIncrementTransferMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_INCR_TRANSFER, wSourceBlockNr, wDestinationBlockNr, pValue, NULL, NULL);
}

SIM_LOGGED(phalMfp_DecrementTransfer, (void *pDataParams, uint8_t bDecrementTransferMaced, uint16_t wSourceBlockNr,
    uint16_t wDestinationBlockNr, const uint8_t *pValue), (pDataParams, bDecrementTransferMaced, wSourceBlockNr,
    wDestinationBlockNr, pValue))
{
    (void)bDecrementTransferMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_DECR_TRANSFER, wSourceBlockNr, wDestinationBlockNr, pValue, NULL, NULL);
}

SIM_LOGGED(phalMfp_Transfer, (void *pDataParams, uint8_t bTransferMaced, uint16_t wBlockNr), (pDataParams, bTransferMaced, wBlockNr))
{
    (void)bTransferMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_TRANSFER, wBlockNr, 0, NULL, NULL, NULL);
}

SIM_LOGGED(phalMfp_Restore, (void *pDataParams, uint8_t bRestoreMaced, uint16_t wBlockNr), (pDataParams, bRestoreMaced, wBlockNr))
{
    (void)bRestoreMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_RESTORE, wBlockNr, 0, NULL, NULL, NULL);
}

/* EV1 layer: the same card commands, with the TMC and TMV of writes and transfers; Classic
 * authentication and UID personalization in SL1; the post delivery configuration and sector
 * switch authentications; Change Key (a write of the key store's key to the key block); the
 * reader ID and transaction MAC, which the host computes as the card does (mfdf.h); the EV1's
 * SL1 commands. */
SIM_LOGGED(phalMfpEv1_AuthenticateSL0, (void *pDataParams, uint8_t bLayer4Comm, uint8_t bFirstAuth, uint16_t wBlockNr,
    uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bLenPcdCap2,
    const uint8_t *pPcdCap2In, uint8_t *pPcdCap2Out, uint8_t *pPdCap2), (pDataParams, bLayer4Comm, bFirstAuth, wBlockNr,
    wKeyNumber, wKeyVersion, bLenDivInput, pDivInput, bLenPcdCap2, pPcdCap2In, pPcdCap2Out, pPdCap2))
{
    (void)bLenDivInput; (void)pDivInput; (void)bLenPcdCap2; (void)pPcdCap2In; (void)pPcdCap2Out; (void)pPdCap2;
    return mfp_authenticate(pDataParams, bLayer4Comm, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion);
}

SIM_LOGGED(phalMfpEv1_AuthenticateSL1, (void *pDataParams, uint8_t bLayer4Comm, uint8_t bFirstAuth, uint16_t wBlockNr,
    uint16_t wKeyNumber, uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bLenPcdCap2,
    const uint8_t *pPcdCap2In, uint8_t *pPcdCap2Out, uint8_t *pPdCap2), (pDataParams, bLayer4Comm, bFirstAuth, wBlockNr,
    wKeyNumber, wKeyVersion, bLenDivInput, pDivInput, bLenPcdCap2, pPcdCap2In, pPcdCap2Out, pPdCap2))
{
    (void)bLenDivInput; (void)pDivInput; (void)bLenPcdCap2; (void)pPcdCap2In; (void)pPcdCap2Out; (void)pPdCap2;
    return mfp_authenticate(pDataParams, bLayer4Comm, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion);
}

SIM_LOGGED(phalMfpEv1_AuthenticateSL3, (void *pDataParams, uint8_t bFirstAuth, uint16_t wBlockNr, uint16_t wKeyNumber,
    uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bLenPcdCap2, const uint8_t *pPcdCap2In,
    uint8_t *pPcdCap2Out, uint8_t *pPdCap2), (pDataParams, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion, bLenDivInput,
    pDivInput, bLenPcdCap2, pPcdCap2In, pPcdCap2Out, pPdCap2))
{
    (void)bLenDivInput; (void)pDivInput; (void)bLenPcdCap2; (void)pPcdCap2In; (void)pPcdCap2Out; (void)pPdCap2;
    return mfp_authenticate(pDataParams, 1, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion);
}

SIM_LOGGED(phalMfpEv1_AuthenticateMfc, (void *pDataParams, uint8_t bBlockNo, uint8_t bKeyType, uint16_t wKeyNumber,
    uint16_t wKeyVersion, const uint8_t *pUid, uint8_t bUidLength), (pDataParams, bBlockNo, bKeyType, wKeyNumber,
    wKeyVersion, pUid, bUidLength))
{
    return mfp_classic_auth(pDataParams, bBlockNo, bKeyType, wKeyNumber, wKeyVersion, pUid, bUidLength);
}

/* The key at its block, as a first authentication; the upgrade info has no effect. */
SIM_LOGGED(phalMfpEv1_AuthenticatePDC, (void *pDataParams, uint16_t wBlockNr, uint16_t wKeyNumber, uint16_t wKeyVersion,
    uint8_t bLenDivInput, const uint8_t *pDivInput, uint8_t bUpgradeInfo), (pDataParams, wBlockNr, wKeyNumber, wKeyVersion,
    bLenDivInput, pDivInput, bUpgradeInfo))
{
    (void)bLenDivInput; (void)pDivInput; (void)bUpgradeInfo;
    return mfp_authenticate(pDataParams, 1, 1, wBlockNr, wKeyNumber, wKeyVersion);
}

/* The sectors are named by their key B blocks (0x4001 + 2 x sector). */
SIM_LOGGED(phalMfpEv1_SSAuthenticate, (void *pDataParams, uint8_t bOption, uint16_t wSSKeyBNr, uint16_t wSSKeyNr,
    uint16_t wSSKeyVer, uint8_t bLenDivInputSSKey, const uint8_t *pDivInputSSKey, uint8_t bSecCount, const uint16_t *pSectorNos,
    const uint16_t *pKeyNos, const uint16_t *pKeyVers, uint8_t bLenDivInputSectorKeyBs, const uint8_t *pDivInputSectorKeyBs),
    (pDataParams, bOption, wSSKeyBNr, wSSKeyNr, wSSKeyVer, bLenDivInputSSKey, pDivInputSSKey, bSecCount, pSectorNos, pKeyNos,
    pKeyVers, bLenDivInputSectorKeyBs, pDivInputSectorKeyBs))
{
    uint8_t aTx[4 + MFP_BLOCK_SIZE + 255 * (2 + MFP_BLOCK_SIZE)] = { MFP_CMD_SS_AUTH, (uint8_t)(wSSKeyBNr & 0xFF), (uint8_t)(wSSKeyBNr >> 8) };
    uint8_t aRx[2];
    uint16_t wTxLen = 4 + MFP_BLOCK_SIZE, wRxLen, wStatus, i;

    (void)bOption; (void)bLenDivInputSSKey; (void)pDivInputSSKey; (void)bLenDivInputSectorKeyBs; (void)pDivInputSectorKeyBs;
    if (bSecCount != 0 && (pSectorNos == NULL || pKeyNos == NULL || pKeyVers == NULL))
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    wStatus = mfp_key(pDataParams, wSSKeyNr, wSSKeyVer, &aTx[3]);
    aTx[3 + MFP_BLOCK_SIZE] = bSecCount;
    for (i = 0; i < bSecCount && wStatus == ERR_SUCCESS; i++)
    {
        aTx[wTxLen++] = (uint8_t)(pSectorNos[i] & 0xFF);
        aTx[wTxLen++] = (uint8_t)(pSectorNos[i] >> 8);
        wStatus = mfp_key(pDataParams, pKeyNos[i], pKeyVers[i], &aTx[wTxLen]);
        wTxLen = (uint16_t)(wTxLen + MFP_BLOCK_SIZE);
    }
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    return mfp_exchange(pDataParams, 1, aTx, wTxLen, aRx, &wRxLen);
}

SIM_LOGGED(phalMfpEv1_Read, (void *pDataParams, uint8_t bEncrypted, uint8_t bReadMaced, uint8_t bMacOnCmd, uint16_t wBlockNr,
    uint8_t bNumBlocks, uint8_t *pBlocks), (pDataParams, bEncrypted, bReadMaced, bMacOnCmd, wBlockNr, bNumBlocks, pBlocks))
{
    (void)bEncrypted; (void)bReadMaced; (void)bMacOnCmd;
    return mfp_read(pDataParams, wBlockNr, bNumBlocks, pBlocks);
}

SIM_LOGGED(phalMfpEv1_Write, (void *pDataParams, uint8_t bEncrypted, uint8_t bWriteMaced, uint16_t wBlockNr, uint8_t bNumBlocks,
    const uint8_t *pBlocks, uint8_t *pTMC, uint8_t *pTMV), (pDataParams, bEncrypted, bWriteMaced, wBlockNr, bNumBlocks, pBlocks,
    pTMC, pTMV))
{
    (void)bEncrypted; (void)bWriteMaced;
    return mfp_write_blocks(pDataParams, MFP_TMI_CMD, wBlockNr, bNumBlocks, pBlocks, pTMC, pTMV);
}

/* In SL1: a block of the sector the Classic authentication opened. */
SIM_LOGGED(phalMfpEv1_ReadSL1TMBlock, (void *pDataParams, uint16_t wBlockNr, uint8_t *pBlocks), (pDataParams, wBlockNr, pBlocks))
{
    uint8_t aTx[3] = { MFP_CMD_READ_TM, (uint8_t)(wBlockNr & 0xFF), (uint8_t)(wBlockNr >> 8) };
    uint8_t aRx[1 + MFP_BLOCK_SIZE];
    uint16_t wRxLen;
    uint16_t wStatus = mfp_exchange(pDataParams, 0, aTx, 3, aRx, &wRxLen);

    if (wStatus == ERR_SUCCESS)
    {
        memcpy(pBlocks, &aRx[1], MFP_BLOCK_SIZE);
    }
    return wStatus;
}

SIM_LOGGED(phalMfpEv1_Increment, (void *pDataParams, uint8_t bIncrementMaced, uint16_t wBlockNr, const uint8_t *pValue),
    (pDataParams, bIncrementMaced, wBlockNr, pValue))
{
    (void)bIncrementMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_INCREMENT, wBlockNr, 0, pValue, NULL, NULL);
}

SIM_LOGGED(phalMfpEv1_Decrement, (void *pDataParams, uint8_t bDecrementMaced, uint16_t wBlockNr, const uint8_t *pValue),
    (pDataParams, bDecrementMaced, wBlockNr, pValue))
{
    (void)bDecrementMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_DECREMENT, wBlockNr, 0, pValue, NULL, NULL);
}

SIM_LOGGED(phalMfpEv1_IncrementTransfer, (void *pDataParams, uint8_t bIncrementTransferMaced, uint16_t wSourceBlockNr,
    uint16_t wDestinationBlockNr, const uint8_t *pValue, uint8_t *pTMC, uint8_t *pTMV), (pDataParams, bIncrementTransferMaced,
    wSourceBlockNr, wDestinationBlockNr, pValue, pTMC, pTMV))
{
    (void)bIncrementTransferMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_INCR_TRANSFER, wSourceBlockNr, wDestinationBlockNr, pValue, pTMC, pTMV);
}

SIM_LOGGED(phalMfpEv1_DecrementTransfer, (void *pDataParams, uint8_t bDecrementTransferMaced, uint16_t wSourceBlockNr,
    uint16_t wDestinationBlockNr, const uint8_t *pValue, uint8_t *pTMC, uint8_t *pTMV), (pDataParams, bDecrementTransferMaced,
    wSourceBlockNr, wDestinationBlockNr, pValue, pTMC, pTMV))
{
    (void)bDecrementTransferMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_DECR_TRANSFER, wSourceBlockNr, wDestinationBlockNr, pValue, pTMC, pTMV);
}

SIM_LOGGED(phalMfpEv1_Transfer, (void *pDataParams, uint8_t bTransferMaced, uint16_t wBlockNr, uint8_t *pTMC, uint8_t *pTMV),
    (pDataParams, bTransferMaced, wBlockNr, pTMC, pTMV))
{
    (void)bTransferMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_TRANSFER, wBlockNr, 0, NULL, pTMC, pTMV);
}

SIM_LOGGED(phalMfpEv1_Restore, (void *pDataParams, uint8_t bRestoreMaced, uint16_t wBlockNr), (pDataParams, bRestoreMaced, wBlockNr))
{
    (void)bRestoreMaced;
    return mfp_value_cmd(pDataParams, MFP_CMD_RESTORE, wBlockNr, 0, NULL, NULL, NULL);
}

SIM_LOGGED(phalMfpEv1_ChangeKey, (void *pDataParams, uint8_t bChangeKeyMaced, uint16_t wBlockNr, uint16_t wKeyNumber,
    uint16_t wKeyVersion, uint8_t bLenDivInput, const uint8_t *pDivInput), (pDataParams, bChangeKeyMaced, wBlockNr, wKeyNumber,
    wKeyVersion, bLenDivInput, pDivInput))
{
    uint8_t aKey[MFP_BLOCK_SIZE];
    uint16_t wStatus = mfp_key(pDataParams, wKeyNumber, wKeyVersion, aKey);

    (void)bChangeKeyMaced; (void)bLenDivInput; (void)pDivInput;
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    return mfp_write_blocks(pDataParams, 0, wBlockNr, 1, aKey, NULL, NULL);
}

/* The Classic UID personalization frame (mfc.c: after authentication in sector 0). */
SIM_LOGGED(phalMfpEv1_PersonalizeUid, (void *pDataParams, uint8_t bUidType), (pDataParams, bUidType))
{
    uint8_t aTx[2] = { MFC_CMD_PERSO_UID, bUidType };
    uint8_t aRx[2];
    uint16_t wRxLen;

    return mfp_exchange(pDataParams, 0, aTx, 2, aRx, &wRxLen);
}

SIM_LOGGED(phalMfpEv1_SetConfigSL1, (void *pDataParams, uint8_t bOption), (pDataParams, bOption))
{
    uint8_t aTx[2] = { MFP_CMD_SET_CONFIG_SL1, bOption };
    uint8_t aRx[2];
    uint16_t wRxLen;

    return mfp_exchange(pDataParams, 0, aTx, 2, aRx, &wRxLen);
}

SIM_LOGGED(phalMfpEv1_VcSupportLastISOL3, (void *pDataParams, const uint8_t *pIid, const uint8_t *pPcdCapL3, uint8_t *pInfo),
    (pDataParams, pIid, pPcdCapL3, pInfo))
{
    uint8_t aTx[1 + MFP_BLOCK_SIZE + 4] = { MFP_CMD_VC_SUPPORT_L3 };
    uint8_t aRx[2];
    uint16_t wRxLen, wStatus;

    if (pIid == NULL || pPcdCapL3 == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    memcpy(&aTx[1], pIid, MFP_BLOCK_SIZE);
    memcpy(&aTx[1 + MFP_BLOCK_SIZE], pPcdCapL3, 4);
    wStatus = mfp_exchange(pDataParams, 0, aTx, sizeof(aTx), aRx, &wRxLen);
    if (wStatus == ERR_SUCCESS)
    {
        if (wRxLen != 2)
        {
            return SIM_STATUS(COMP_AL, MFP_ERR_FORMAT);
        }
        *pInfo = aRx[1];
    }
    return wStatus;
}

SIM_LOGGED(phalMfpEv1_CommitReaderID, (void *pDataParams, uint16_t wBlockNr, const uint8_t *pTMRI, uint8_t *pEncTMRI),
    (pDataParams, wBlockNr, pTMRI, pEncTMRI))
{
    uint8_t aTx[3 + DF_TMRI_LEN] = { MFP_CMD_COMMIT_READER_ID, (uint8_t)(wBlockNr & 0xFF), (uint8_t)(wBlockNr >> 8) };
    uint8_t aRx[1 + DF_TMRI_LEN];
    uint16_t wRxLen, wStatus;

    if (pTMRI == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    memcpy(&aTx[3], pTMRI, DF_TMRI_LEN);
    wStatus = mfp_sl3(pDataParams, MFP_TMI_CMD | MFP_TMI_ANSWER, aTx, sizeof(aTx), aRx, &wRxLen);
    if (wStatus == ERR_SUCCESS)
    {
        if (wRxLen != 1 + DF_TMRI_LEN)
        {
            return SIM_STATUS(COMP_AL, MFP_ERR_FORMAT);
        }
        memcpy(pEncTMRI, &aRx[1], DF_TMRI_LEN);
    }
    return wStatus;
}

/* The transaction MAC the card answers, from the same TMC, UID and TMI (mfdf.h). */
SIM_LOGGED(phalMfpEv1_CalculateTMV, (void *pDataParams, uint16_t wOption, uint16_t wKeyNoTMACKey, uint16_t wKeyVerTMACKey,
    uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pDivInput, uint8_t bDivInputLen, const uint8_t *pTMC,
    const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pTMI, uint32_t dwTMILen, uint8_t *pTMV), (pDataParams, wOption,
    wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, pDivInput, bDivInputLen, pTMC, pUid, bUidLen, pTMI, dwTMILen, pTMV))
{
    uint8_t aKey[MFP_BLOCK_SIZE];
    uint16_t wStatus = mfp_key(pDataParams, wKeyNoTMACKey, wKeyVerTMACKey, aKey);

    (void)wOption; (void)wRamKeyNo; (void)wRamKeyVer; (void)pDivInput; (void)bDivInputLen;
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (pTMC == NULL || (pUid == NULL && bUidLen != 0) || (pTMI == NULL && dwTMILen != 0))
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    df_fold_tmv(aKey, pTMC, pUid, bUidLen, pTMI, dwTMILen, pTMV);
    return ERR_SUCCESS;
}

/* The reader ID the card masked with the key (mfdf.h: the mask is its own inverse). */
SIM_LOGGED(phalMfpEv1_DecryptReaderID, (void *pDataParams, uint16_t wOption, uint16_t wKeyNoTMACKey, uint16_t wKeyVerTMACKey,
    uint16_t wRamKeyNo, uint16_t wRamKeyVer, const uint8_t *pDivInput, uint8_t bDivInputLen, const uint8_t *pTMC,
    const uint8_t *pUid, uint8_t bUidLen, const uint8_t *pEncTMRI, uint8_t *pTMRIPrev), (pDataParams, wOption, wKeyNoTMACKey,
    wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, pDivInput, bDivInputLen, pTMC, pUid, bUidLen, pEncTMRI, pTMRIPrev))
{
    uint8_t aKey[MFP_BLOCK_SIZE];
    uint16_t wStatus = mfp_key(pDataParams, wKeyNoTMACKey, wKeyVerTMACKey, aKey);

    (void)wOption; (void)wRamKeyNo; (void)wRamKeyVer; (void)pDivInput; (void)bDivInputLen; (void)pTMC; (void)pUid; (void)bUidLen;
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (pEncTMRI == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_PARAMETER);
    }
    df_mask_tmri(aKey, pEncTMRI, pTMRIPrev);
    return ERR_SUCCESS;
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

/* The virtual card's blocks (mfp.h). */
const uint8_t *sim_mfp_vc_block(sim_card_t *pCard, uint16_t wAddr)
{
    const uint8_t *pBlock = (pCard->pMfp != NULL && pCard->pMfp->bLevel == 3) ? mfp_perso_block(pCard, wAddr) : NULL;

    return (pBlock != NULL && pBlock[MFP_BLOCK_SIZE] == MFP_KEY_WRITTEN) ? pBlock : NULL;
}
