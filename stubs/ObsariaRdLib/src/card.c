/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild).
 *
 * The table of simulated card types (the names the User field of "Simulate ..." accepts) and the
 * cards made from it.
 */
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#include "card.h"

/* The Classic family's behaviour (mfc.c). */
extern const sim_card_ops_t sim_mfc_ops;

#define ATS_DESFIRE   { 0x06, 0x75, 0x77, 0x81, 0x02, 0x80 }
#define ATS_TAG4      { 0x06, 0x77, 0x77, 0x71, 0x02, 0x80 }
#define ATS_PLUS      { 0x0C, 0x75, 0x77, 0x80, 0x02, 0xC1, 0x05, 0x2F, 0x2F, 0x01, 0xBC, 0xD6 }
#define ATS_PLUS_EV1  { 0x0C, 0x75, 0x77, 0x80, 0x02, 0xC1, 0x05, 0x2F, 0x2F, 0x11, 0xBC, 0xD6 }

/* The DESFire family's behaviour (mfdf.c). */
extern const sim_card_ops_t sim_mfdf_ops;

/* The MIFARE Plus family's behaviour (mfp.c). */
extern const sim_card_ops_t sim_mfp_x_ops, sim_mfp_ev1_ops;

/* The Ultralight family's behaviour (mful.c). */
extern const sim_card_ops_t sim_mful_ul_ops, sim_mful_ulc_ops, sim_mful_ulev1_ops, sim_mful_ulnano_ops;
/* The NTAG family on the same pages (ntag.c). */
extern const sim_card_ops_t sim_ntag203_ops, sim_ntag210u_ops, sim_ntag213_ops, sim_ntag215_ops, sim_ntag216_ops,
    sim_ntag213tt_ops, sim_ntagi2c_ops, sim_ntagi2cplus_ops;

/* The NTAG 413 DNA and 424 DNA family's behaviour (ntagdna.c). */
extern const sim_card_ops_t sim_ntagdna_ops;

/* The ICODE family's behaviour (icode.c). */
extern const sim_card_ops_t sim_icode_ops;

static const sim_profile_t s_aProfiles[] =
{
    /* name            tech             len  UID                                                      ATQA          SAK   ATS */
    { "Ultralight",    SIM_TECH_14443A, 7, { 0x53, 0x7A, 0x1C, 0x4E, 0x92, 0x61, 0x80 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_mful_ul_ops },
    { "UltralightC",   SIM_TECH_14443A, 7, { 0x53, 0x3B, 0x6D, 0x21, 0xA7, 0x58, 0x81 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_mful_ulc_ops },
    { "UltralightEV1", SIM_TECH_14443A, 7, { 0x53, 0x8E, 0x40, 0x12, 0x3C, 0x77, 0x82 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_mful_ulev1_ops },
    { "UltralightNano", SIM_TECH_14443A, 7, { 0x53, 0x0D, 0x5E, 0x97, 0x24, 0xB8, 0x87 },           { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_mful_ulnano_ops },
    { "NTAG203",       SIM_TECH_14443A, 7, { 0x53, 0x7C, 0x25, 0xE1, 0x3A, 0x94, 0x88 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_ntag203_ops },
    { "NTAG210u",      SIM_TECH_14443A, 7, { 0x53, 0x0E, 0x6B, 0x52, 0xC9, 0x1F, 0x89 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_ntag210u_ops },
    { "NTAG213",       SIM_TECH_14443A, 7, { 0x53, 0x19, 0xD2, 0x6A, 0x0F, 0x33, 0x83 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_ntag213_ops },
    { "NTAG215",       SIM_TECH_14443A, 7, { 0x53, 0x2C, 0x84, 0x5B, 0x71, 0x0E, 0x84 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_ntag215_ops },
    { "NTAG216",       SIM_TECH_14443A, 7, { 0x53, 0x46, 0xB9, 0x0D, 0x28, 0x9C, 0x85 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_ntag216_ops },
    { "NTAG213TT",     SIM_TECH_14443A, 7, { 0x53, 0x5B, 0x9A, 0x37, 0x64, 0xD2, 0x8A },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_ntag213tt_ops },
    { "NTAGI2C",       SIM_TECH_14443A, 7, { 0x53, 0x61, 0x3E, 0xC4, 0x55, 0x1A, 0x86 },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_ntagi2c_ops },
    { "NTAGI2CPlus",   SIM_TECH_14443A, 7, { 0x53, 0x33, 0xF1, 0x8C, 0x06, 0x7D, 0x8B },            { 0x44, 0x00 }, 0x00, { 0 }, 0, 0, &sim_ntagi2cplus_ops },
    { "Classic1K",     SIM_TECH_14443A, 4, { 0x3A, 0x5C, 0x7E, 0x91 },                              { 0x04, 0x00 }, 0x08, { 0 }, 0, 0, &sim_mfc_ops },
    { "Classic4K",     SIM_TECH_14443A, 4, { 0x3B, 0x6D, 0x8F, 0xA2 },                              { 0x02, 0x00 }, 0x18, { 0 }, 0, 0, &sim_mfc_ops },
    { "DESFire",       SIM_TECH_14443A, 7, { 0x53, 0x72, 0x05, 0xE8, 0x4B, 0x36, 0x90 },            { 0x44, 0x03 }, 0x20, ATS_DESFIRE, 0, 0, &sim_mfdf_ops },
    { "DESFireEV2",    SIM_TECH_14443A, 7, { 0x53, 0x0A, 0x97, 0x3F, 0x6C, 0x21, 0x91 },            { 0x44, 0x03 }, 0x20, ATS_DESFIRE, 0, 0, &sim_mfdf_ops },
    { "DESFireLight",  SIM_TECH_14443A, 7, { 0x53, 0x25, 0xC8, 0x71, 0x1E, 0x4A, 0x92 },            { 0x44, 0x03 }, 0x20, { 0x06, 0x78, 0x77, 0x71, 0x02, 0x80 }, 0, 0, &sim_mfdf_ops },
    { "NTAG424DNA",    SIM_TECH_14443A, 7, { 0x53, 0x4F, 0x13, 0xB6, 0x8D, 0x07, 0x93 },            { 0x44, 0x03 }, 0x20, ATS_TAG4, 0, 0, &sim_ntagdna_ops },
    { "NTAG424DNATT",  SIM_TECH_14443A, 7, { 0x53, 0x1D, 0x7E, 0xC2, 0x44, 0xA9, 0x97 },            { 0x44, 0x03 }, 0x20, ATS_TAG4, 0, 0, &sim_ntagdna_ops },
    { "NTAG413DNA",    SIM_TECH_14443A, 7, { 0x53, 0x68, 0xA4, 0x2E, 0x59, 0xF0, 0x94 },            { 0x44, 0x03 }, 0x20, ATS_TAG4, 0, 0, &sim_ntagdna_ops },
    { "Plus",          SIM_TECH_14443A, 7, { 0x53, 0x31, 0x7C, 0x09, 0xE2, 0x45, 0x95 },            { 0x44, 0x00 }, 0x20, ATS_PLUS, 0, 0, &sim_mfp_x_ops },
    { "PlusS",         SIM_TECH_14443A, 7, { 0x53, 0x6E, 0x21, 0xB4, 0x0D, 0x8A, 0x98 },            { 0x44, 0x00 }, 0x20, ATS_PLUS, 0, 0, &sim_mfp_x_ops },
    { "PlusEV1",       SIM_TECH_14443A, 7, { 0x53, 0x4A, 0x92, 0x6E, 0x17, 0xC3, 0x96 },            { 0x44, 0x00 }, 0x20, ATS_PLUS_EV1, 0, 0, &sim_mfp_ev1_ops },
    { "PlusEV1VC",     SIM_TECH_14443A, 7, { 0x53, 0x7D, 0x2B, 0x94, 0x0F, 0xE6, 0x99 },            { 0x44, 0x00 }, 0x20, ATS_PLUS_EV1, 0, 0, &sim_mfp_ev1_ops },
    { "PlusX2",        SIM_TECH_14443A, 7, { 0x53, 0x7B, 0x0E, 0x3D, 0xA1, 0x58, 0x99 },            { 0x44, 0x00 }, 0x20, ATS_PLUS, 0, 0, &sim_mfp_x_ops },
    { "PlusXVC",       SIM_TECH_14443A, 7, { 0x53, 0x47, 0xD9, 0x2C, 0x83, 0x1B, 0x9E },            { 0x44, 0x00 }, 0x20, ATS_PLUS, 0, 0, &sim_mfp_x_ops },
    { "PlusEV1b",      SIM_TECH_14443A, 7, { 0x53, 0x5D, 0xC7, 0x14, 0x8B, 0x26, 0x9A },            { 0x44, 0x00 }, 0x20, ATS_PLUS_EV1, 0, 0, &sim_mfp_ev1_ops },
    { "PlusEV1c",      SIM_TECH_14443A, 7, { 0x53, 0x3E, 0x81, 0xF9, 0x62, 0x0D, 0x9B },            { 0x44, 0x00 }, 0x20, ATS_PLUS_EV1, 0, 0, &sim_mfp_ev1_ops },
    { "PlusEV1d",      SIM_TECH_14443A, 7, { 0x53, 0x2A, 0x6F, 0xD3, 0x48, 0xB7, 0x9C },            { 0x44, 0x00 }, 0x20, ATS_PLUS_EV1, 0, 0, &sim_mfp_ev1_ops },
    { "PlusEV1e",      SIM_TECH_14443A, 7, { 0x53, 0x62, 0xA8, 0x1D, 0x4F, 0xB0, 0x9C },            { 0x44, 0x00 }, 0x20, ATS_PLUS_EV1, 0, 0, &sim_mfp_ev1_ops },
    { "PlusEV1f",      SIM_TECH_14443A, 7, { 0x53, 0x19, 0xE4, 0x76, 0x3B, 0x8C, 0x9D },            { 0x44, 0x00 }, 0x20, ATS_PLUS_EV1, 0, 0, &sim_mfp_ev1_ops },
    { "ICODE",         SIM_TECH_15693,  8, { 0xE0, 0x53, 0x01, 0x4C, 0x2A, 0x9B, 0x17, 0x60 },      { 0 }, 0, { 0 }, 0x00, 0x00, &sim_icode_ops },
    { "ICODEDNA",      SIM_TECH_15693,  8, { 0xE0, 0x53, 0x01, 0x18, 0x6E, 0x35, 0xA2, 0x4D },      { 0 }, 0, { 0 }, 0x00, 0x00, &sim_icode_ops },
    { "ICODESLIXS",    SIM_TECH_15693,  8, { 0xE0, 0x53, 0x02, 0x93, 0x5E, 0x1C, 0x7A, 0x26 },      { 0 }, 0, { 0 }, 0x00, 0x00, &sim_icode_ops },
    { "ICODESLIXL",    SIM_TECH_15693,  8, { 0xE0, 0x53, 0x03, 0xD1, 0x48, 0xB6, 0x0F, 0x39 },      { 0 }, 0, { 0 }, 0x00, 0x00, &sim_icode_ops },
    { "EPC",           SIM_TECH_EPCUID, 12, { 0x30, 0x08, 0x33, 0xB2, 0xDD, 0xD9, 0x01, 0x40, 0x00, 0x00, 0x00, 0x2A }, { 0 }, 0, { 0 } },
};

static sim_card_t *s_pCards;

sim_card_t *sim_card_get(const char *pName)
{
    sim_card_t *pCard;
    size_t i;

    for (pCard = s_pCards; pCard != NULL; pCard = pCard->pNext)
    {
        if (strcasecmp(pCard->pProfile->pName, pName) == 0)
        {
            return pCard;
        }
    }
    for (i = 0; i < sizeof(s_aProfiles) / sizeof(s_aProfiles[0]); i++)
    {
        if (strcasecmp(s_aProfiles[i].pName, pName) == 0)
        {
            pCard = (sim_card_t *)calloc(1, sizeof(sim_card_t));
            if (pCard == NULL)
            {
                return NULL;
            }
            pCard->pProfile = &s_aProfiles[i];
            pCard->bEpcSlot = 0xFF;
            pCard->bSak = pCard->pProfile->bSak;
            if (pCard->pProfile->pOps != NULL && pCard->pProfile->pOps->pfnCreate != NULL)
            {
                pCard->pProfile->pOps->pfnCreate(pCard);
            }
            pCard->pNext = s_pCards;
            s_pCards = pCard;
            return pCard;
        }
    }
    return NULL;
}

void sim_card_power_on(sim_card_t *pCard)
{
    pCard->eState = CARD_IDLE;
    pCard->bLevel = 0;
    pCard->bFromHalt = 0;
    pCard->bLayer4 = 0;
    pCard->bPpsDone = 0;
    pCard->eSliState = pCard->bQuietPersistent ? SLI_QUIET : SLI_READY;
    pCard->bEpcSlot = 0xFF;
    if (pCard->pProfile->pOps != NULL && pCard->pProfile->pOps->pfnPowerOn != NULL)
    {
        pCard->pProfile->pOps->pfnPowerOn(pCard);
    }
}

void sim_card_unexpected(sim_card_t *pCard)
{
    if (pCard->eState == CARD_READY || pCard->eState == CARD_ACTIVE)
    {
        pCard->eState = pCard->bFromHalt ? CARD_HALT : CARD_IDLE;
        pCard->bLevel = 0;
        pCard->bLayer4 = 0;
        pCard->bPpsDone = 0;
    }
}

int sim_card_cln(const sim_card_t *pCard, uint8_t bLevel, uint8_t *pCln)
{
    const uint8_t *pUid = pCard->pProfile->aUid;
    uint8_t bLen = pCard->pProfile->bUidLen;

    /* 4 bytes: one level. 7 bytes: CT + 3, then 4. 10 bytes: CT + 3, CT + 3, then 4. */
    if ((bLen == 4 && bLevel == 0) || (bLen == 7 && bLevel == 1) || (bLen == 10 && bLevel == 2))
    {
        memcpy(pCln, &pUid[bLevel * 3], 4);
        return 1;
    }
    pCln[0] = 0x88;
    memcpy(&pCln[1], &pUid[bLevel * 3], 3);
    return 0;
}

uint16_t sim_card_l3(const uint8_t *pTx, uint16_t wTxLen, uint16_t *pwRxLen)
{
    sim_card_t *pCard = sim_field_card(SIM_TECH_14443A);
    uint16_t wStatus = SIM_STATUS(COMP_HAL, ERR_IO_TIMEOUT);

    *pwRxLen = 0;
    if (pCard != NULL && pCard->eState == CARD_ACTIVE && !pCard->bLayer4 && pCard->pProfile->pOps != NULL
        && pCard->pProfile->pOps->pfnL3 != NULL)
    {
        wStatus = pCard->pProfile->pOps->pfnL3(pCard, pTx, wTxLen, g_sim.aRx, pwRxLen);
    }
    sim_clock(SIM_TECH_14443A, (uint16_t)(wTxLen + 2), *pwRxLen);
    return wStatus;
}
