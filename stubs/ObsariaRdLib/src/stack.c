/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The Init functions of the protocol and application layers the program stacks on the
 * simulator's HAL, with the settings those layers take at open. Each Init records its block
 * and the lower-layer blocks it was given (sim_obj_t.apLower, in argument order), so a card
 * family finds, for instance, the key store of its application layer.
 */
#include "sim.h"

static uint16_t layer_init(void *pDataParams, uint16_t wSizeOfDataParams, uint16_t wComp, void *apLower[], int nLower)
{
    sim_obj_t *pObj = sim_obj_init(pDataParams, wSizeOfDataParams, wComp);
    int i;

    if (pObj == NULL)
    {
        return SIM_STATUS(wComp >> 8, ERR_INVALID_DATA_PARAMS);
    }
    for (i = 0; i < nLower && i < SIM_MAX_LOWER; i++)
    {
        pObj->apLower[i] = apLower[i];
    }
    return ERR_SUCCESS;
}

#define LAYER_INIT(comp, ...) \
    do { void *apLower[] = { __VA_ARGS__ }; \
         return layer_init(pDataParams, wSizeOfDataParams, (comp), apLower, (int)(sizeof(apLower) / sizeof(apLower[0]))); } while (0)

/* Links one object to another after both were built (VCA <-> application layer). */
static uint16_t obj_link(void *pDataParams, int iSlot, void *pOther)
{
    sim_obj_t *pObj = sim_obj_find(pDataParams);

    if (pObj == NULL)
    {
        return SIM_STATUS(COMP_AL, ERR_INVALID_DATA_PARAMS);
    }
    pObj->apLower[iSlot] = pOther;
    return ERR_SUCCESS;
}

/* ------------------------------------------------------------------------------------------ */
/* Crypto and TMI objects: only their links are kept, nothing is computed.                    */
/* ------------------------------------------------------------------------------------------ */

SIM_EXPORT uint16_t phCryptoSym_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pKeyStoreDataParams)
{
    LAYER_INIT((COMP_CRYPTOSYM << 8) | 1, pKeyStoreDataParams);
}

SIM_LOGGED(phCryptoSym_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    return sim_obj_set_config(pDataParams, COMP_CRYPTOSYM, wConfig, wValue);
}

SIM_EXPORT uint16_t phCryptoRng_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pCryptoDataParams)
{
    LAYER_INIT((COMP_CRYPTORNG << 8) | 1, pCryptoDataParams);
}

SIM_LOGGED(phCryptoRng_Seed, (void *pDataParams, const uint8_t *pSeed, uint8_t bSeedLength),
    (pDataParams, pSeed, bSeedLength))
{
    (void)pSeed; (void)bSeedLength;
    return (sim_obj_find(pDataParams) != NULL) ? ERR_SUCCESS : SIM_STATUS(COMP_CRYPTORNG, ERR_INVALID_DATA_PARAMS);
}

/* The TMI buffer is a plain byte[] that the caller pins only for the call: it is not kept. */
SIM_EXPORT uint16_t phTMIUtils_Init(void *pDataParams, uint8_t *pTMIBuffer, uint32_t dwBufLen)
{
    uint16_t wSizeOfDataParams = 0;     /* its block starts with the buffer pointer, not an id */

    (void)pTMIBuffer; (void)dwBufLen;
    LAYER_INIT((COMP_TMIUTILS << 8) | 1, NULL);
}

/* ------------------------------------------------------------------------------------------ */
/* Protocol layers                                                                             */
/* ------------------------------------------------------------------------------------------ */

SIM_EXPORT uint16_t phpalI14443p3a_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    LAYER_INIT((COMP_PAL_ISO14443P3A << 8) | 1, pHalDataParams);
}

SIM_EXPORT uint16_t phpalI14443p4_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    LAYER_INIT((COMP_PAL_ISO14443P4 << 8) | 1, pHalDataParams);
}

SIM_EXPORT uint16_t phpalI14443p4a_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    LAYER_INIT((COMP_PAL_ISO14443P4A << 8) | 1, pHalDataParams);
}

SIM_EXPORT uint16_t phpalMifare_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams,
    void *pI14443p4DataParams)
{
    LAYER_INIT((COMP_PAL_MIFARE << 8) | 1, pHalDataParams, pI14443p4DataParams);
}

SIM_EXPORT uint16_t phpalSli15693_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    LAYER_INIT((COMP_PAL_SLI15693 << 8) | 1, pHalDataParams);
}

SIM_EXPORT uint16_t phpalEpcUid_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    LAYER_INIT((COMP_PAL_EPCUID << 8) | 1, pHalDataParams);
}

SIM_EXPORT uint16_t phpalI18000p3m3_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pHalDataParams)
{
    LAYER_INIT((COMP_PAL_I18000P3M3 << 8) | 1, pHalDataParams);
}

/* ------------------------------------------------------------------------------------------ */
/* Application layers. The low byte of the id tells them apart.                               */
/* ------------------------------------------------------------------------------------------ */

#define AL_MFC          ((COMP_AL << 8) | 0x01)
#define AL_MFUL         ((COMP_AL << 8) | 0x02)
#define AL_MFP          ((COMP_AL << 8) | 0x03)
#define AL_MFPEV1       ((COMP_AL << 8) | 0x04)
#define AL_VCA          ((COMP_AL << 8) | 0x05)
#define AL_MFDF         ((COMP_AL << 8) | 0x06)
#define AL_MFDFEV2      ((COMP_AL << 8) | 0x07)
#define AL_MFDFLIGHT    ((COMP_AL << 8) | 0x08)
#define AL_MFPRIMENTAG  ((COMP_AL << 8) | 0x09)
#define AL_MFNTAG42XDNA ((COMP_AL << 8) | 0x0A)
#define AL_ICODE        ((COMP_AL << 8) | 0x0B)
#define AL_I18000P3M3   ((COMP_AL << 8) | 0x0C)

SIM_EXPORT uint16_t phalMfc_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifareDataParams,
    void *pKeyStoreDataParams)
{
    LAYER_INIT(AL_MFC, pPalMifareDataParams, pKeyStoreDataParams);
}

SIM_EXPORT uint16_t phalMful_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifareDataParams,
    void *pKeyStoreDataParams, void *pCryptoDataParams, void *pCryptoRngDataParams)
{
    LAYER_INIT(AL_MFUL, pPalMifareDataParams, pKeyStoreDataParams, pCryptoDataParams, pCryptoRngDataParams);
}

SIM_EXPORT uint16_t phalMfp_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifare, void *pKeyStore,
    void *pCryptoEnc, void *pCryptoMac, void *pCryptoRngDataParams, void *pCryptoDiversifyDataParams)
{
    LAYER_INIT(AL_MFP, pPalMifare, pKeyStore, pCryptoEnc, pCryptoMac, pCryptoRngDataParams, pCryptoDiversifyDataParams);
}

SIM_EXPORT uint16_t phalMfpEv1_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifare, void *pKeyStore,
    void *pCryptoEnc, void *pCryptoMac, void *pCryptoRngDataParams, void *pCryptoDiversifyDataParams,
    void *pTMIDataParams, void *pVCADataParams)
{
    LAYER_INIT(AL_MFPEV1, pPalMifare, pKeyStore, pCryptoEnc, pCryptoMac, pCryptoRngDataParams,
        pCryptoDiversifyDataParams, pTMIDataParams, pVCADataParams);
}

SIM_LOGGED(phalMfpEv1_SetVCAParams, (void *pDataParams, void *pAlVCADataParams), (pDataParams, pAlVCADataParams))
{
    return obj_link(pDataParams, 7, pAlVCADataParams);
}

SIM_LOGGED(phalMfpEv1_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    return sim_obj_set_config(pDataParams, COMP_AL, wConfig, wValue);
}

/* The IID and card tables are C# structs pinned only for the call: they are not kept. */
SIM_EXPORT uint16_t phalVca_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifareDataParams,
    void *pKeyStoreDataParams, void *pCryptoDataParams, void *pCryptoRngDataParams)
{
    LAYER_INIT(AL_VCA, pPalMifareDataParams, pKeyStoreDataParams, pCryptoDataParams, pCryptoRngDataParams);
}

/* The application layer the VCA layer serves. */
SIM_LOGGED(phalVca_SetApplicationType, (void *pDataParams, void *pAlDataParams), (pDataParams, pAlDataParams))
{
    return obj_link(pDataParams, 4, pAlDataParams);
}

SIM_EXPORT uint16_t phalMfdf_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifareDataParams,
    void *pKeyStoreDataParams, void *pCryptoDataParamsEnc, void *pCryptoRngDataParams, void *pHalDataParams)
{
    LAYER_INIT(AL_MFDF, pPalMifareDataParams, pKeyStoreDataParams, pCryptoDataParamsEnc, pCryptoRngDataParams,
        pHalDataParams);
}

SIM_EXPORT uint16_t phalMfdfEv2_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifareDataParams,
    void *pKeyStoreDataParams, void *pCryptoDataParamsEnc, void *pCryptoRngDataParams, void *pCryptoMACDataParams,
    void *pTMIDataParams, void *pVCADataParams, void *pHalDataParams)
{
    LAYER_INIT(AL_MFDFEV2, pPalMifareDataParams, pKeyStoreDataParams, pCryptoDataParamsEnc, pCryptoRngDataParams,
        pCryptoMACDataParams, pTMIDataParams, pVCADataParams, pHalDataParams);
}

SIM_LOGGED(phalMfdfEv2_SetVCAParams, (void *pDataParams, void *pAlVCADataParams), (pDataParams, pAlVCADataParams))
{
    return obj_link(pDataParams, 6, pAlVCADataParams);
}

SIM_LOGGED(phalMfdfEv2_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    return sim_obj_set_config(pDataParams, COMP_AL, wConfig, wValue);
}

SIM_EXPORT uint16_t phalMfdfLight_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifareDataParams,
    void *pKeyStoreDataParams, void *pCryptoDataParamsEnc, void *pCryptoMACDataParams, void *pCryptoRngDataParams,
    void *pTMIDataParams, void *pHalDataParams)
{
    LAYER_INIT(AL_MFDFLIGHT, pPalMifareDataParams, pKeyStoreDataParams, pCryptoDataParamsEnc, pCryptoMACDataParams,
        pCryptoRngDataParams, pTMIDataParams, pHalDataParams);
}

SIM_LOGGED(phalMfdfLight_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue), (pDataParams, wConfig, wValue))
{
    return sim_obj_set_config(pDataParams, COMP_AL, wConfig, wValue);
}

SIM_EXPORT uint16_t phalMfprimeNtag_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifareDataParams,
    void *pKeyStoreDataParams, void *pCryptoDataParamsEnc, void *pCryptoDataParamsMac, void *pCryptoRngDataParams,
    void *pTMIDataParams, void *pHalDataParams)
{
    LAYER_INIT(AL_MFPRIMENTAG, pPalMifareDataParams, pKeyStoreDataParams, pCryptoDataParamsEnc, pCryptoDataParamsMac,
        pCryptoRngDataParams, pTMIDataParams, pHalDataParams);
}

SIM_LOGGED(phalMfprimeNtag_SetConfig, (void *pDataParams, uint16_t wConfig, uint16_t wValue),
    (pDataParams, wConfig, wValue))
{
    return sim_obj_set_config(pDataParams, COMP_AL, wConfig, wValue);
}

SIM_EXPORT uint16_t phalMfNtag42XDna_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalMifareDataParams,
    void *pKeyStoreDataParams, void *pCryptoDataParamsEnc, void *pCryptoDataParamsMac, void *pCryptoRngDataParams,
    void *pHalDataParams)
{
    LAYER_INIT(AL_MFNTAG42XDNA, pPalMifareDataParams, pKeyStoreDataParams, pCryptoDataParamsEnc, pCryptoDataParamsMac,
        pCryptoRngDataParams, pHalDataParams);
}

SIM_EXPORT uint16_t phalICode_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalSli15693DataParams,
    void *pCryptoDataParams, void *pCryptoRngDataParams, void *pKeyStoreDataParams)
{
    LAYER_INIT(AL_ICODE, pPalSli15693DataParams, pCryptoDataParams, pCryptoRngDataParams, pKeyStoreDataParams);
}

SIM_EXPORT uint16_t phalI18000p3m3_Sw_Init(void *pDataParams, uint16_t wSizeOfDataParams, void *pPalI18000p3m3DataParams)
{
    LAYER_INIT(AL_I18000P3M3, pPalI18000p3m3DataParams);
}
