/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The PKI commands of the SAM in the reader's slot (sam.c): its three PKI key entries (RSA key
 * pairs or public keys with their settings, kept while the SAM is off), key pair generation,
 * import and export, hashes, signatures and Update Key Entries, which writes the SAM's
 * symmetric key entries as Change Key Entry does (sam_host.c). A hash, a signature to send and an
 * export under way belong to the logical channel of the HAL and end when the SAM powers off.
 *
 * No cryptography: a generated key pair has P and Q computed from its inputs (key number,
 * lengths, e, and a count of the pairs the SAM generated), N = P * Q, and dP, dQ, iPQ folded from
 * P, Q and e. A hash is a fold of the message (SHA-1, SHA-224 and SHA-256 give 20, 28 and 32
 * bytes); a signature is a fold of the hash with the entry's public key, N bytes long, which only
 * an entry holding its private key makes and which verifies against the public key of the entry
 * it is checked with.
 */
#include <string.h>

#include "sam.h"

#define SAM_PKI_NUM_KEY_ENTRIES     3
#define SAM_PKI_N_MIN               64      /* 512 bits */
#define SAM_PKI_N_MAX               256     /* 2048 bits */
#define SAM_PKI_PQ_MAX              (SAM_PKI_N_MAX / 2)
#define SAM_PKI_FRAME               256     /* the most one answer carries */
#define SAM_PKI_HASH_MAX            32
#define SAM_PKI_EXPORT_MAX          (13 + 2 * SAM_PKI_N_MAX + 5 * SAM_PKI_PQ_MAX)

/* Hal.SamAV2.PKI_KeyEntry.PKI_Set */
#define PKI_SET_PRIVATE_KEY         0x0001
#define PKI_SET_ALLOW_PRIVATE_EXPORT 0x0002
#define PKI_SET_DISABLED            0x0004
#define PKI_SET_DISABLE_ENCRYPTION  0x0008
#define PKI_SET_DISABLE_SIGNATURE   0x0010
#define PKI_SET_UPDATE_KEY_ENTRIES  0x0020

/* Hal.SamAV2 options */
#define PKI_FIXED_EXPONENT          0x01    /* PKIGenerateKey_Option: e is pPKI_e; else the SAM chooses e */
#define PKI_IMPORT_SETTINGS_ONLY    0x01    /* PKI_ImportKey_Option */
#define PKI_HASH_TX_CHAINING        0x0001  /* PKI_GenerateHash_Option: more of the message follows */
#define PKI_HASH_FIRST_FRAME        0x0004  /* ... the message starts here */

/* Update Key Entries: each entry of the frame is its key number and the entry as
 * Hal.SamAV2.KeyEntry.ToByteArray(AV2, key versions sent separately) lays it out, the AV2 layout
 * that Change Key Entry (sam_host.c) takes. */
#define SAM_KEY_FRAME_ENTRY_LEN     (1 + 61)

typedef struct
{
    uint16_t wSet;
    uint8_t  bKeyNoCEK;
    uint8_t  bKeyVCEK;
    uint8_t  bRefNoKUC;
    uint16_t wNLen;                     /* 0: the entry holds no key */
    uint16_t wELen;
    uint16_t wPLen;                     /* 0: no private key */
    uint16_t wQLen;
    uint8_t  aN[SAM_PKI_N_MAX];
    uint8_t  aE[SAM_PKI_N_MAX];
    uint8_t  aP[SAM_PKI_PQ_MAX];
    uint8_t  aQ[SAM_PKI_PQ_MAX];
    uint8_t  aDP[SAM_PKI_PQ_MAX];
    uint8_t  aDQ[SAM_PKI_PQ_MAX];
    uint8_t  aIPQ[SAM_PKI_PQ_MAX];
} pki_entry_t;

/* What a logical channel has under way. */
typedef struct
{
    uint8_t  bHashing;                  /* a message is being hashed */
    uint8_t  bHashAlg;
    uint32_t dwHashAcc;
    uint32_t dwMsgLength;               /* the length the first frame gave */
    uint32_t dwMsgReceived;
    uint16_t wSigLen;                   /* a signature to send, 0: none */
    uint16_t wSigSent;
    uint8_t  aSig[SAM_PKI_N_MAX];
    uint16_t wExportLen;                /* an export, 0: none */
    uint16_t wExportSent;
    uint8_t  aExport[SAM_PKI_EXPORT_MAX];
} pki_channel_t;

static pki_entry_t s_aEntry[SAM_PKI_NUM_KEY_ENTRIES];
static pki_channel_t s_aChannel[SAM_NUM_LC];
static uint32_t s_dwGenerated;          /* key pairs generated: what makes each pair new */

/* Ends what the channels have under way (sam.h). */
void sam_pki_power_off(void)
{
    memset(s_aChannel, 0, sizeof(s_aChannel));
}

/* ------------------------------------------------------------------------------------------ */
/* Folds                                                                                       */
/* ------------------------------------------------------------------------------------------ */

static uint32_t pki_fold(uint32_t dwAcc, const uint8_t *pData, uint32_t dwLen)
{
    uint32_t i;

    for (i = 0; i < dwLen; i++)
    {
        dwAcc = (dwAcc ^ pData[i]) * 0x01000193u;
    }
    return dwAcc;
}

/* Spreads an accumulator over wLen bytes. */
static void pki_spread(uint32_t dwAcc, uint8_t *pOut, uint16_t wLen)
{
    uint16_t i;

    for (i = 0; i < wLen; i++)
    {
        dwAcc = (dwAcc ^ (uint8_t)i) * 0x01000193u;
        dwAcc ^= dwAcc >> 15;
        pOut[i] = (uint8_t)(dwAcc >> 24);
    }
}

/* The hash length of an algorithm (PKI_HashAlgorithm), 0 for none. */
static uint8_t pki_hash_len(uint8_t bHashingAlg)
{
    switch (bHashingAlg)
    {
    case 0x00:
        return 20;
    case 0x01:
        return 28;
    case 0x03:
        return 32;
    default:
        return 0;
    }
}

static uint32_t pki_hash_start(uint8_t bHashingAlg)
{
    return 0x811C9DC5u ^ bHashingAlg;
}

static void pki_hash_end(uint8_t bHashingAlg, uint32_t dwAcc, uint32_t dwMsgLength, uint8_t *pHash)
{
    uint8_t aLen[4];

    aLen[0] = (uint8_t)(dwMsgLength >> 24);
    aLen[1] = (uint8_t)(dwMsgLength >> 16);
    aLen[2] = (uint8_t)(dwMsgLength >> 8);
    aLen[3] = (uint8_t)dwMsgLength;
    pki_spread(pki_fold(dwAcc, aLen, sizeof(aLen)), pHash, pki_hash_len(bHashingAlg));
}

/* The signature of a hash under an entry's public key: N bytes. */
static void pki_signature(const pki_entry_t *pEntry, uint8_t bHashingAlg, const uint8_t *pHash, uint8_t bHashLen,
    uint8_t *pSig)
{
    uint32_t dwAcc = pki_hash_start(bHashingAlg);

    dwAcc = pki_fold(dwAcc, pHash, bHashLen);
    dwAcc = pki_fold(dwAcc, pEntry->aN, pEntry->wNLen);
    dwAcc = pki_fold(dwAcc, pEntry->aE, pEntry->wELen);
    pki_spread(dwAcc, pSig, pEntry->wNLen);
}

/* N = P * Q, big-endian, PLen + QLen bytes. */
static void pki_multiply(const uint8_t *pP, uint16_t wPLen, const uint8_t *pQ, uint16_t wQLen, uint8_t *pN)
{
    int i, j;
    uint32_t dwCarry;

    memset(pN, 0, wPLen + wQLen);
    for (i = wPLen - 1; i >= 0; i--)
    {
        dwCarry = 0;
        for (j = wQLen - 1; j >= 0; j--)
        {
            dwCarry += pN[i + j + 1] + (uint32_t)pP[i] * pQ[j];
            pN[i + j + 1] = (uint8_t)dwCarry;
            dwCarry >>= 8;
        }
        pN[i] = (uint8_t)dwCarry;
    }
}

/* ------------------------------------------------------------------------------------------ */
/* Helpers                                                                                     */
/* ------------------------------------------------------------------------------------------ */

/* The HAL's channel, or NULL (with the status in *pwStatus). bSession: the command needs the
 * channel's host session. */
static pki_channel_t *pki_channel(void *pDataParams, int bSession, uint16_t *pwStatus)
{
    sam_hal_t *pHal = sam_hal(pDataParams, pwStatus);

    if (pHal == NULL)
    {
        return NULL;
    }
    if (bSession && !sam_get()->aChannel[pHal->bLogicalChannel].bAuthenticated)
    {
        *pwStatus = SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
        return NULL;
    }
    return &s_aChannel[pHal->bLogicalChannel];
}

/* The entry of a key number that holds a key, or NULL (with the status in *pwStatus). */
static pki_entry_t *pki_entry(uint8_t bKeyNo, uint16_t *pwStatus)
{
    if (bKeyNo >= SAM_PKI_NUM_KEY_ENTRIES || s_aEntry[bKeyNo].wNLen == 0)
    {
        *pwStatus = SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
        return NULL;
    }
    return &s_aEntry[bKeyNo];
}

/* The entry may sign and verify: it is enabled and its signature handling is. */
static uint16_t pki_signing(const pki_entry_t *pEntry, uint8_t bHashingAlg, uint8_t bHashLen)
{
    if (pEntry->wSet & (PKI_SET_DISABLED | PKI_SET_DISABLE_SIGNATURE))
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    if (pki_hash_len(bHashingAlg) == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_P1P2);
    }
    if (bHashLen != pki_hash_len(bHashingAlg))
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    return ERR_SUCCESS;
}

/* The next frame of an answer under way: success with the last one, chaining before. */
static uint16_t pki_send(uint8_t *pData, uint16_t *pwLen, uint16_t *pwSent, uint8_t **ppRxBuffer, uint16_t *pwRxLength)
{
    uint16_t wFrame = (uint16_t)(*pwLen - *pwSent);

    if (wFrame > SAM_PKI_FRAME)
    {
        wFrame = SAM_PKI_FRAME;
    }
    *ppRxBuffer = pData + *pwSent;
    *pwRxLength = wFrame;
    *pwSent = (uint16_t)(*pwSent + wFrame);
    if (*pwSent < *pwLen)
    {
        return SIM_STATUS(COMP_HAL, ERR_SUCCESS_CHAINING);
    }
    *pwLen = 0;
    return ERR_SUCCESS;
}

/* Lays out an entry as Hal.SamAV2.PKI_KeyEntry reads it: PKI_SET, KeyNoCEK, KeyVCEK, RefNoKUC,
 * NLen, eLen[, PLen, QLen], N, e[, P, Q, dP, dQ, iPQ]. */
static uint16_t pki_export(const pki_entry_t *pEntry, int bPrivate, uint8_t *pOut)
{
    uint16_t wLen = 0;

    pOut[wLen++] = (uint8_t)(pEntry->wSet >> 8);
    pOut[wLen++] = (uint8_t)pEntry->wSet;
    pOut[wLen++] = pEntry->bKeyNoCEK;
    pOut[wLen++] = pEntry->bKeyVCEK;
    pOut[wLen++] = pEntry->bRefNoKUC;
    pOut[wLen++] = (uint8_t)(pEntry->wNLen >> 8);
    pOut[wLen++] = (uint8_t)pEntry->wNLen;
    pOut[wLen++] = (uint8_t)(pEntry->wELen >> 8);
    pOut[wLen++] = (uint8_t)pEntry->wELen;
    if (bPrivate)
    {
        pOut[wLen++] = (uint8_t)(pEntry->wPLen >> 8);
        pOut[wLen++] = (uint8_t)pEntry->wPLen;
        pOut[wLen++] = (uint8_t)(pEntry->wQLen >> 8);
        pOut[wLen++] = (uint8_t)pEntry->wQLen;
    }
    memcpy(&pOut[wLen], pEntry->aN, pEntry->wNLen);
    wLen = (uint16_t)(wLen + pEntry->wNLen);
    memcpy(&pOut[wLen], pEntry->aE, pEntry->wELen);
    wLen = (uint16_t)(wLen + pEntry->wELen);
    if (bPrivate)
    {
        memcpy(&pOut[wLen], pEntry->aP, pEntry->wPLen);
        wLen = (uint16_t)(wLen + pEntry->wPLen);
        memcpy(&pOut[wLen], pEntry->aQ, pEntry->wQLen);
        wLen = (uint16_t)(wLen + pEntry->wQLen);
        memcpy(&pOut[wLen], pEntry->aDP, pEntry->wPLen);
        wLen = (uint16_t)(wLen + pEntry->wPLen);
        memcpy(&pOut[wLen], pEntry->aDQ, pEntry->wQLen);
        wLen = (uint16_t)(wLen + pEntry->wQLen);
        memcpy(&pOut[wLen], pEntry->aIPQ, pEntry->wQLen);
        wLen = (uint16_t)(wLen + pEntry->wQLen);
    }
    return wLen;
}

/* The export commands: a new export, or with RX chaining the next frame of the one under way. */
static uint16_t pki_export_cmd(void *pDataParams, uint16_t wOption, uint8_t bPKI_KeyNo, int bPrivate,
    uint8_t **ppRxBuffer, uint16_t *pwRxLength)
{
    uint16_t wStatus;
    pki_channel_t *pChannel = pki_channel(pDataParams, bPrivate, &wStatus);
    const pki_entry_t *pEntry;

    *pwRxLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    if (!(wOption & EXCHANGE_RXCHAINING))
    {
        pChannel->wExportLen = 0;
        if ((pEntry = pki_entry(bPKI_KeyNo, &wStatus)) == NULL)
        {
            return wStatus;
        }
        if (bPrivate && (pEntry->wPLen == 0 || !(pEntry->wSet & PKI_SET_ALLOW_PRIVATE_EXPORT)
            || (pEntry->wSet & PKI_SET_DISABLED)))
        {
            return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
        }
        pChannel->wExportLen = pki_export(pEntry, bPrivate, pChannel->aExport);
        pChannel->wExportSent = 0;
    }
    else if (pChannel->wExportLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    return pki_send(pChannel->aExport, &pChannel->wExportLen, &pChannel->wExportSent, ppRxBuffer, pwRxLength);
}

/* ------------------------------------------------------------------------------------------ */
/* Key entries                                                                                 */
/* ------------------------------------------------------------------------------------------ */

/* A new key pair in the entry; the private key is the SAM's, so the entry holds it whatever
 * wPKI_Set says. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_GenerateKeyPair, (void *pDataParams, uint8_t bOption, uint8_t bPKI_KeyNo,
    uint16_t wPKI_Set, uint8_t bPKI_KeyNoCEK, uint8_t bPKI_KeyVCEK, uint8_t bPKI_RefNoKUC, uint16_t wPKI_NLen,
    uint16_t wPKI_eLen, const uint8_t *pPKI_e),
    (pDataParams, bOption, bPKI_KeyNo, wPKI_Set, bPKI_KeyNoCEK, bPKI_KeyVCEK, bPKI_RefNoKUC, wPKI_NLen, wPKI_eLen,
    pPKI_e))
{
    uint16_t wStatus;
    pki_entry_t *pEntry;
    uint8_t aSeed[7];
    uint32_t dwAcc;

    if (pki_channel(pDataParams, 1, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (bPKI_KeyNo >= SAM_PKI_NUM_KEY_ENTRIES)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
    }
    if (wPKI_NLen < SAM_PKI_N_MIN || wPKI_NLen > SAM_PKI_N_MAX || wPKI_eLen == 0 || wPKI_eLen > wPKI_NLen
        || ((bOption & PKI_FIXED_EXPONENT) && pPKI_e == NULL))
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    pEntry = &s_aEntry[bPKI_KeyNo];
    s_dwGenerated++;
    aSeed[0] = bPKI_KeyNo;
    aSeed[1] = (uint8_t)(wPKI_NLen >> 8);
    aSeed[2] = (uint8_t)wPKI_NLen;
    aSeed[3] = (uint8_t)(s_dwGenerated >> 24);
    aSeed[4] = (uint8_t)(s_dwGenerated >> 16);
    aSeed[5] = (uint8_t)(s_dwGenerated >> 8);
    aSeed[6] = (uint8_t)s_dwGenerated;
    dwAcc = pki_fold(0x811C9DC5u, aSeed, sizeof(aSeed));
    if (!(bOption & PKI_FIXED_EXPONENT))
    {
        pki_spread(dwAcc ^ 0x65, pEntry->aE, wPKI_eLen);
        pEntry->aE[wPKI_eLen - 1] |= 0x01;
    }
    else
    {
        memcpy(pEntry->aE, pPKI_e, wPKI_eLen);
    }
    pEntry->wELen = wPKI_eLen;
    dwAcc = pki_fold(dwAcc, pEntry->aE, wPKI_eLen);

    /* P and Q: their top and bottom bits set, so N = P * Q takes all of NLen bytes. */
    pEntry->wPLen = (uint16_t)((wPKI_NLen + 1) / 2);
    pEntry->wQLen = (uint16_t)(wPKI_NLen / 2);
    pki_spread(dwAcc ^ 0x50, pEntry->aP, pEntry->wPLen);
    pki_spread(dwAcc ^ 0x51, pEntry->aQ, pEntry->wQLen);
    pEntry->aP[0] |= 0x80;
    pEntry->aP[pEntry->wPLen - 1] |= 0x01;
    pEntry->aQ[0] |= 0x80;
    pEntry->aQ[pEntry->wQLen - 1] |= 0x01;
    pki_multiply(pEntry->aP, pEntry->wPLen, pEntry->aQ, pEntry->wQLen, pEntry->aN);
    pEntry->wNLen = wPKI_NLen;
    pki_spread(pki_fold(pki_fold(dwAcc, pEntry->aP, pEntry->wPLen), pEntry->aE, pEntry->wELen), pEntry->aDP, pEntry->wPLen);
    pki_spread(pki_fold(pki_fold(dwAcc, pEntry->aQ, pEntry->wQLen), pEntry->aE, pEntry->wELen), pEntry->aDQ, pEntry->wQLen);
    pki_spread(pki_fold(pki_fold(dwAcc, pEntry->aQ, pEntry->wQLen), pEntry->aP, pEntry->wPLen), pEntry->aIPQ, pEntry->wQLen);

    pEntry->wSet = (uint16_t)(wPKI_Set | PKI_SET_PRIVATE_KEY);
    pEntry->bKeyNoCEK = bPKI_KeyNoCEK;
    pEntry->bKeyVCEK = bPKI_KeyVCEK;
    pEntry->bRefNoKUC = bPKI_RefNoKUC;
    return ERR_SUCCESS;
}

/* A key into the entry: N and e, and P, Q, dP, dQ, iPQ when wPKI_Set says the private key is
 * included; with the settings-only option the entry keeps its key and takes the settings. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_ImportKey, (void *pDataParams, uint8_t bOption, uint8_t bPKI_KeyNo,
    uint16_t wPKI_Set, uint8_t bPKI_KeyNoCEK, uint8_t bPKI_KeyVCEK, uint8_t bPKI_RefNoKUC, uint16_t wPKI_NLen,
    uint16_t wPKI_eLen, uint16_t wPKI_PLen, uint16_t wPKI_QLen, const uint8_t *pPKI_N, const uint8_t *pPKI_e,
    const uint8_t *pPKI_P, const uint8_t *pPKI_Q, const uint8_t *pPKI_dP, const uint8_t *pPKI_dQ,
    const uint8_t *pPKI_iPQ),
    (pDataParams, bOption, bPKI_KeyNo, wPKI_Set, bPKI_KeyNoCEK, bPKI_KeyVCEK, bPKI_RefNoKUC, wPKI_NLen, wPKI_eLen,
    wPKI_PLen, wPKI_QLen, pPKI_N, pPKI_e, pPKI_P, pPKI_Q, pPKI_dP, pPKI_dQ, pPKI_iPQ))
{
    uint16_t wStatus;
    pki_entry_t *pEntry;

    if (pki_channel(pDataParams, 1, &wStatus) == NULL)
    {
        return wStatus;
    }
    if (bPKI_KeyNo >= SAM_PKI_NUM_KEY_ENTRIES)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
    }
    pEntry = &s_aEntry[bPKI_KeyNo];
    if (bOption & PKI_IMPORT_SETTINGS_ONLY)
    {
        if (pEntry->wNLen == 0)
        {
            return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
        }
        wPKI_Set = (uint16_t)((wPKI_Set & ~PKI_SET_PRIVATE_KEY) | (pEntry->wSet & PKI_SET_PRIVATE_KEY));
    }
    else
    {
        if (wPKI_NLen < SAM_PKI_N_MIN || wPKI_NLen > SAM_PKI_N_MAX || wPKI_eLen == 0 || wPKI_eLen > wPKI_NLen
            || pPKI_N == NULL || pPKI_e == NULL)
        {
            return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
        }
        if ((wPKI_Set & PKI_SET_PRIVATE_KEY) && (wPKI_PLen == 0 || wPKI_PLen > SAM_PKI_PQ_MAX || wPKI_QLen == 0
            || wPKI_QLen > SAM_PKI_PQ_MAX || pPKI_P == NULL || pPKI_Q == NULL || pPKI_dP == NULL || pPKI_dQ == NULL
            || pPKI_iPQ == NULL))
        {
            return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
        }
        memset(pEntry, 0, sizeof(*pEntry));
        memcpy(pEntry->aN, pPKI_N, wPKI_NLen);
        memcpy(pEntry->aE, pPKI_e, wPKI_eLen);
        pEntry->wNLen = wPKI_NLen;
        pEntry->wELen = wPKI_eLen;
        if (wPKI_Set & PKI_SET_PRIVATE_KEY)
        {
            memcpy(pEntry->aP, pPKI_P, wPKI_PLen);
            memcpy(pEntry->aQ, pPKI_Q, wPKI_QLen);
            memcpy(pEntry->aDP, pPKI_dP, wPKI_PLen);
            memcpy(pEntry->aDQ, pPKI_dQ, wPKI_QLen);
            memcpy(pEntry->aIPQ, pPKI_iPQ, wPKI_QLen);
            pEntry->wPLen = wPKI_PLen;
            pEntry->wQLen = wPKI_QLen;
        }
    }
    pEntry->wSet = wPKI_Set;
    pEntry->bKeyNoCEK = bPKI_KeyNoCEK;
    pEntry->bKeyVCEK = bPKI_KeyVCEK;
    pEntry->bRefNoKUC = bPKI_RefNoKUC;
    return ERR_SUCCESS;
}

/* The public part of an entry: its settings, N and e. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_ExportPublicKey, (void *pDataParams, uint16_t wOption, uint8_t bPKI_KeyNo,
    uint8_t **ppRxBuffer, uint16_t *pwRxLength), (pDataParams, wOption, bPKI_KeyNo, ppRxBuffer, pwRxLength))
{
    return pki_export_cmd(pDataParams, wOption, bPKI_KeyNo, 0, ppRxBuffer, pwRxLength);
}

/* The whole entry, with the host session, where the entry holds its private key and allows
 * its export. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_ExportPrivateKey, (void *pDataParams, uint16_t wOption, uint8_t bPKI_KeyNo,
    uint8_t **ppRxBuffer, uint16_t *pwRxLength), (pDataParams, wOption, bPKI_KeyNo, ppRxBuffer, pwRxLength))
{
    return pki_export_cmd(pDataParams, wOption, bPKI_KeyNo, 1, ppRxBuffer, pwRxLength);
}

/* Symmetric key entries from a key frame: the entries, then the signature of their hash made
 * with the signing entry's key. The frame comes in plain (no cryptography); the entry named to
 * decipher it must hold a private key and allow encryption handling, and both PKI entries must
 * allow Update Key Entries. Nothing changes unless the whole frame is taken. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_UpdateKeyEntries, (void *pDataParams, uint8_t bNumberOfKeyEntries,
    uint8_t bHashingAlg, uint8_t bPKI_KeyNo_Enc, uint8_t bPKI_KeyNo_Sign, const uint8_t *pKeyFrame,
    uint16_t wKeyFrameLength),
    (pDataParams, bNumberOfKeyEntries, bHashingAlg, bPKI_KeyNo_Enc, bPKI_KeyNo_Sign, pKeyFrame, wKeyFrameLength))
{
    uint16_t wStatus;
    const pki_entry_t *pEnc;
    const pki_entry_t *pSign;
    const uint8_t *pFrameEntry;
    uint16_t wEntriesLen = (uint16_t)(bNumberOfKeyEntries * SAM_KEY_FRAME_ENTRY_LEN);
    uint8_t aHash[SAM_PKI_HASH_MAX];
    uint8_t aSig[SAM_PKI_N_MAX];
    int i;

    if (pki_channel(pDataParams, 1, &wStatus) == NULL)
    {
        return wStatus;
    }
    if ((pEnc = pki_entry(bPKI_KeyNo_Enc, &wStatus)) == NULL || (pSign = pki_entry(bPKI_KeyNo_Sign, &wStatus)) == NULL)
    {
        return wStatus;
    }
    if (pEnc->wPLen == 0 || (pEnc->wSet & (PKI_SET_DISABLED | PKI_SET_DISABLE_ENCRYPTION))
        || !(pEnc->wSet & PKI_SET_UPDATE_KEY_ENTRIES) || !(pSign->wSet & PKI_SET_UPDATE_KEY_ENTRIES))
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    if (pki_hash_len(bHashingAlg) == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_P1P2);
    }
    if (bNumberOfKeyEntries == 0 || pKeyFrame == NULL || wKeyFrameLength != wEntriesLen + pSign->wNLen)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    wStatus = pki_signing(pSign, bHashingAlg, pki_hash_len(bHashingAlg));
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    pki_hash_end(bHashingAlg, pki_fold(pki_hash_start(bHashingAlg), pKeyFrame, wEntriesLen), wEntriesLen, aHash);
    pki_signature(pSign, bHashingAlg, aHash, pki_hash_len(bHashingAlg), aSig);
    if (memcmp(aSig, &pKeyFrame[wEntriesLen], pSign->wNLen) != 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_INTEGRITY);
    }
    for (i = 0; i < bNumberOfKeyEntries; i++)
    {
        pFrameEntry = &pKeyFrame[i * SAM_KEY_FRAME_ENTRY_LEN];
        if (pFrameEntry[0] >= SAM_NUM_KEY_ENTRIES)
        {
            return SIM_STATUS(COMP_HAL, SAM_ERR_KEY_REF_NO_INVALID);
        }
        wStatus = sam_host_write_entry(pFrameEntry[0], &pFrameEntry[1], 1);
        if (wStatus != ERR_SUCCESS)
        {
            return wStatus;
        }
    }
    for (i = 0; i < bNumberOfKeyEntries; i++)
    {
        pFrameEntry = &pKeyFrame[i * SAM_KEY_FRAME_ENTRY_LEN];
        sam_host_write_entry(pFrameEntry[0], &pFrameEntry[1], 0);
    }
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Hash and signatures                                                                         */
/* ------------------------------------------------------------------------------------------ */

/* Hashes a message of dwMsgLength bytes given in the first frame; with TX chaining more of it
 * follows in the next calls, and the last one gives the hash. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_GenerateHash, (void *pDataParams, uint16_t wOption, uint8_t bHashingAlg,
    uint32_t dwMsgLength, const uint8_t *pTxBuffer, uint16_t wTxLength, uint8_t *pHash, uint8_t *pHashLength),
    (pDataParams, wOption, bHashingAlg, dwMsgLength, pTxBuffer, wTxLength, pHash, pHashLength))
{
    uint16_t wStatus;
    pki_channel_t *pChannel = pki_channel(pDataParams, 0, &wStatus);

    *pHashLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    if (wOption & PKI_HASH_FIRST_FRAME)
    {
        if (pki_hash_len(bHashingAlg) == 0)
        {
            pChannel->bHashing = 0;
            return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_P1P2);
        }
        pChannel->bHashing = 1;
        pChannel->bHashAlg = bHashingAlg;
        pChannel->dwHashAcc = pki_hash_start(bHashingAlg);
        pChannel->dwMsgLength = dwMsgLength;
        pChannel->dwMsgReceived = 0;
    }
    else if (!pChannel->bHashing)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    if (wTxLength != 0 && pTxBuffer == NULL)
    {
        pChannel->bHashing = 0;
        return SIM_STATUS(COMP_HAL, ERR_INVALID_PARAMETER);
    }
    pChannel->dwHashAcc = pki_fold(pChannel->dwHashAcc, pTxBuffer, wTxLength);
    pChannel->dwMsgReceived += wTxLength;
    if (wOption & PKI_HASH_TX_CHAINING)
    {
        return SIM_STATUS(COMP_HAL, ERR_SUCCESS_CHAINING);
    }
    pChannel->bHashing = 0;
    if (pChannel->dwMsgReceived != pChannel->dwMsgLength)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    pki_hash_end(pChannel->bHashAlg, pChannel->dwHashAcc, pChannel->dwMsgLength, pHash);
    *pHashLength = pki_hash_len(pChannel->bHashAlg);
    return ERR_SUCCESS;
}

/* Signs a hash with an entry that holds its private key; Send Signature gives the signature. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_GenerateSignature, (void *pDataParams, uint8_t bHashingAlg, uint8_t bPKI_KeyNo,
    const uint8_t *pHashMsgData, uint8_t bHashMsgLength),
    (pDataParams, bHashingAlg, bPKI_KeyNo, pHashMsgData, bHashMsgLength))
{
    uint16_t wStatus;
    pki_channel_t *pChannel = pki_channel(pDataParams, 0, &wStatus);
    const pki_entry_t *pEntry;

    if (pChannel == NULL)
    {
        return wStatus;
    }
    pChannel->wSigLen = 0;
    if ((pEntry = pki_entry(bPKI_KeyNo, &wStatus)) == NULL)
    {
        return wStatus;
    }
    if (pEntry->wPLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    wStatus = pki_signing(pEntry, bHashingAlg, pHashMsgData == NULL ? 0 : bHashMsgLength);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    pki_signature(pEntry, bHashingAlg, pHashMsgData, bHashMsgLength, pChannel->aSig);
    pChannel->wSigLen = pEntry->wNLen;
    pChannel->wSigSent = 0;
    return ERR_SUCCESS;
}

/* The signature Generate Signature made, a frame a call. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_SendSignature, (void *pDataParams, uint8_t **ppRxBuffer, uint16_t *pwRxLength),
    (pDataParams, ppRxBuffer, pwRxLength))
{
    uint16_t wStatus;
    pki_channel_t *pChannel = pki_channel(pDataParams, 0, &wStatus);

    *pwRxLength = 0;
    if (pChannel == NULL)
    {
        return wStatus;
    }
    if (pChannel->wSigLen == 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_COND_USE);
    }
    return pki_send(pChannel->aSig, &pChannel->wSigLen, &pChannel->wSigSent, ppRxBuffer, pwRxLength);
}

/* Checks a signature of a hash against the entry's public key. */
SIM_LOGGED(phhalHw_SamAV2_Cmd_PKI_VerifySignature, (void *pDataParams, uint8_t bPKI_KeyNo, uint8_t bHashingAlg,
    const uint8_t *pHashData, uint8_t bHashDataLength, const uint8_t *pSignature, uint16_t wSignatureLength),
    (pDataParams, bPKI_KeyNo, bHashingAlg, pHashData, bHashDataLength, pSignature, wSignatureLength))
{
    uint16_t wStatus;
    const pki_entry_t *pEntry;
    uint8_t aSig[SAM_PKI_N_MAX];

    if (pki_channel(pDataParams, 0, &wStatus) == NULL || (pEntry = pki_entry(bPKI_KeyNo, &wStatus)) == NULL)
    {
        return wStatus;
    }
    wStatus = pki_signing(pEntry, bHashingAlg, pHashData == NULL ? 0 : bHashDataLength);
    if (wStatus != ERR_SUCCESS)
    {
        return wStatus;
    }
    if (pSignature == NULL || wSignatureLength != pEntry->wNLen)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_WRONG_LENGTH);
    }
    pki_signature(pEntry, bHashingAlg, pHashData, bHashDataLength, aSig);
    if (memcmp(aSig, pSignature, wSignatureLength) != 0)
    {
        return SIM_STATUS(COMP_HAL, SAM_ERR_INTEGRITY);
    }
    return ERR_SUCCESS;
}
