/*
 * Stand-in for the native reader library and for the reader and cards behind it (a device: a
 * plain stand-in, not a rebuild). One simulated reader, opened as "Simulate IP:..., Port:...,
 * User:<card>", holds one RF field with the named simulated card in it. The functions answer
 * from that in-memory state; there is no radio, no socket and no cryptography (authentication
 * compares keys).
 *
 * This header holds what every part shares: the status words, the component and configuration
 * numbers (the same numbers as BraviNor's C# enums), the reader, the object registry, the
 * helpers of the exchange functions and the log reporting.
 */
#ifndef SIM_H
#define SIM_H

#include <stdint.h>
#include <stddef.h>

/* Only the functions marked so are exported (the library is built with -fvisibility=hidden). */
#define SIM_EXPORT __attribute__((visibility("default")))

/* ------------------------------------------------------------------------------------------ */
/* Status words: component in the high byte, error in the low byte, 0 is success.            */
/* ------------------------------------------------------------------------------------------ */

#define SIM_STATUS(comp, err) ((uint16_t)(((comp) << 8) | (err)))

/* Error byte (Error_Gen / Error_Param). */
#define ERR_SUCCESS                 0x00
#define ERR_IO_TIMEOUT              0x01    /* no card answered */
#define ERR_BUFFER_OVERFLOW         0x03    /* RESPONSE_BUFFER_OVERFLOW */
#define ERR_PROTOCOL_ERROR          0x04
#define ERR_INTERFACE_ERROR         0x05
#define ERR_AUTH_ERROR              0x07
#define ERR_KEY                     0x0B
#define ERR_USE_CONDITION           0x12
#define ERR_INVALID_DATA_PARAMS     0x20
#define ERR_INVALID_PARAMETER       0x21
#define ERR_PARAMETER_OVERFLOW      0x22    /* also UNSUPPORTED_PARAMETER and the timer's TIMEOUT */
#define ERR_UNSUPPORTED_PARAMETER   0x22
#define ERR_INTERNAL_ERROR          0x7F
#define ERR_SUCCESS_CHAINING        0x71

/* Component byte (Error_CompCode); the protocol layers 001 names no code for use 0x1x. */
#define COMP_BAL                    0x01
#define COMP_HAL                    0x02
#define COMP_PAL_MIFARE             0x03
#define COMP_PAL_SLI15693           0x04    /* rdlSli15693_ERR */
#define COMP_PAL_EPCUID             0x05    /* ERR_PROTOCOL */
#define COMP_PAL_ISO14443P3A        0x10
#define COMP_PAL_ISO14443P4A        0x12
#define COMP_PAL_ISO14443P4         0x13
#define COMP_PAL_I18000P3M3         0x14
#define COMP_AL                     0x20    /* application layers (Init and SetConfig only here) */
#define COMP_KEYSTORE               0x30
#define COMP_CRYPTOSYM              0x31
#define COMP_CRYPTORNG              0x32
#define COMP_TMIUTILS               0x33

/* ------------------------------------------------------------------------------------------ */
/* HAL configuration identifiers (Hal.Config) the stand-in acts on; others are only stored.   */
/* ------------------------------------------------------------------------------------------ */

#define HAL_CFG_TXCRC               0x0001  /* TxCrcEnable / ConfigTxCRC */
#define HAL_CFG_RXCRC               0x0002  /* RxCrcEnable / ConfigRxCRC */
#define HAL_CFG_TXLASTBITS          0x0003  /* AnticollisionFrameNumberOfValidBitsTX */
#define HAL_CFG_PARITY              0x0005  /* ReceiveAllBytesWithParity */
#define HAL_CFG_TIMING_US           0x0008  /* TIMING_US and its aliases (TimingResult, ConfigSample, ...) */
#define HAL_CFG_TIMING_MS           0x0009  /* TIMING_MS and its aliases (CURRENTTIME, ...) */
#define HAL_CFG_TIMING_MODE         0x000A  /* TimingMode / TIMING_MODE */

/* ------------------------------------------------------------------------------------------ */
/* Exchange options (wOption): the low nibble is the mode, two bits steer the buffer.         */
/* ------------------------------------------------------------------------------------------ */

#define EXCHANGE_MODE_MASK          0x000F
#define EXCHANGE_DEFAULT            0x0000
#define EXCHANGE_TXCHAINING         0x0001
#define EXCHANGE_RXCHAINING         0x0002
#define EXCHANGE_RXCHAINING_BUFSIZE 0x0003
#define EXCHANGE_BUFFERED_BIT       0x8000  /* keep the bytes in the buffer, send nothing yet */
#define EXCHANGE_LEAVE_BUFFER_BIT   0x4000  /* append to what is buffered instead of replacing */

/* ------------------------------------------------------------------------------------------ */
/* Objects: every DataParams block an Init saw, with the lower layers it was given.           */
/* ------------------------------------------------------------------------------------------ */

#define SIM_MAX_LOWER               8
#define SIM_MAX_CFG                 48

typedef struct
{
    uint8_t  bCount;
    uint16_t awId[SIM_MAX_CFG];
    uint16_t awValue[SIM_MAX_CFG];
} sim_cfg_t;

typedef struct
{
    void     *pDataParams;              /* the caller's pinned block */
    uint16_t  wComp;                    /* COMP_* of the component */
    void     *apLower[SIM_MAX_LOWER];   /* lower-layer blocks, in the order Init got them */
    void     *pState;                   /* state the stand-in owns (e.g. key store entries) */
    sim_cfg_t sCfg;                     /* values given to the component's SetConfig */
} sim_obj_t;

/* Registers pDataParams (again, if Init runs twice), writes the component id into its first
 * two bytes and returns the entry; NULL when the block is too small to hold the id. A size of 0
 * registers a block that has no id field. */
sim_obj_t *sim_obj_init(void *pDataParams, uint16_t wSizeOfDataParams, uint16_t wComp);
sim_obj_t *sim_obj_find(const void *pDataParams);

uint16_t sim_cfg_set(sim_cfg_t *pCfg, uint16_t wId, uint16_t wValue);
int      sim_cfg_get(const sim_cfg_t *pCfg, uint16_t wId, uint16_t *pwValue);

/* SetConfig and GetConfig of a component that only keeps its settings (a setting never set
 * reads 0); an unknown block or a full table is refused under component bComp. */
uint16_t sim_obj_set_config(void *pDataParams, uint8_t bComp, uint16_t wConfig, uint16_t wValue);
uint16_t sim_obj_get_config(void *pDataParams, uint8_t bComp, uint16_t wConfig, uint16_t *pwValue);

/* ------------------------------------------------------------------------------------------ */
/* The reader.                                                                                */
/* ------------------------------------------------------------------------------------------ */

struct sim_card;
typedef struct sim_sam sim_sam_t;       /* SAM in the reader's slot: defined in sam.h */

#define SIM_PORT_FIELD              64
#define SIM_RX_SIZE                 4096

typedef struct
{
    uint8_t   bPortSet;                 /* SetPort took a "host\0port\0card" string */
    uint8_t   bOpen;                    /* OpenPort ran; ClosePort ends it */
    uint8_t   bField;                   /* RF field on */
    char      aUser[SIM_PORT_FIELD];    /* card placed in the field at OpenPort */
    struct sim_card *pCard;             /* card in the field, NULL for an empty field */
    sim_sam_t *pSam;
    sim_cfg_t sHalCfg;                  /* HAL SetConfig values */
    uint32_t  dwLastUs;                 /* duration of the last card command, in us */

    /* ISO14443-4 protocol parameters (RATS/PPS or SetProtocol). */
    uint8_t   bCidEnabled, bCid, bNadSupported, bFwi, bFsdi, bFsci;
    uint8_t   bTxChaining;              /* the last ISO14443-4 exchange said more is to come */

    /* ISO15693 card the pal addresses (UID as sent on the air, LSB first). */
    uint8_t   aSliUid[8];
    uint8_t   bSliUidValid;
    sim_cfg_t sSliCfg;

    uint8_t   aTxBuf[SIM_RX_SIZE];      /* bytes buffered by BUFFERED_BIT exchanges */
    uint16_t  wTxBufLen;
    uint8_t   aRx[SIM_RX_SIZE];         /* the answer that ref IntPtr outputs point to */
} sim_reader_t;

extern sim_reader_t g_sim;

/* The card in the field that speaks the given technology, or NULL (closed port, field off,
 * empty field, or a card of another technology). */
struct sim_card *sim_field_card(uint8_t bTech);

/* Duration of one command: bits sent and received at the technology's bit rate plus the
 * card's response time. GetConfig(TIMING_US/MS) reports it. */
void sim_clock(uint8_t bTech, uint16_t wTxBytes, uint16_t wRxBytes);

/* wOption buffering shared by the exchange functions. Returns 1 when a frame is to be sent
 * (its bytes are in g_sim.aTxBuf / g_sim.wTxBufLen), 0 when the bytes were only buffered, and
 * sets *pwStatus on a buffer overflow. */
int sim_buffer_tx(uint16_t wOption, const uint8_t *pTx, uint16_t wTxLen, uint16_t wComp, uint16_t *pwStatus);

/* ISO14443-3 CRC_A of a frame. */
uint16_t sim_crc_a(const uint8_t *pData, uint16_t wLen);

/* bLen random bytes from the seed *pdwSeed, which each part that hands out random numbers keeps. */
void sim_random(uint32_t *pdwSeed, uint8_t *pOut, uint8_t bLen);

/* The SAM in the reader's slot (sam.c), reached through the PC/SC BAL: its port in the PC/SC
 * port list, and the port calls and the exchange of the PC/SC BAL. */
uint16_t sim_sam_port_list(uint16_t wPortBufSize, uint8_t *pPortNames, uint16_t *pwNumOfPorts);
uint16_t sim_sam_set_port(const char *pPortName);
uint16_t sim_sam_open_port(void);
uint16_t sim_sam_close_port(void);
uint16_t sim_sam_exchange(const uint8_t *pTxBuffer, uint16_t wTxLength, uint16_t wRxBufSize, uint8_t *pRxBuffer,
    uint16_t *pwRxLength);
/* The SAM HAL's own settings (sam_host.c), which the HAL's GetConfig asks first: 1 with the
 * value when pDataParams is a SAM HAL and wConfig one of them. */
int sim_sam_hal_config(const void *pDataParams, uint16_t wConfig, uint16_t *pwValue);

/* The PC/SC bus (pcsc.c): the SAM slot and the reader's contactless interface. The core hands
 * it the port calls of a PC/SC BAL. */
uint16_t sim_pcsc_port_list(uint16_t wPortBufSize, uint8_t *pPortNames, uint16_t *pwNumOfPorts);
uint16_t sim_pcsc_set_port(void *pDataParams, const char *pPortName);
uint16_t sim_pcsc_open_port(void *pDataParams);
uint16_t sim_pcsc_close_port(void *pDataParams);

/* The RD70x reader (rd70x.c): the port in its BAL's port list, and the port calls of its BAL. */
uint16_t sim_rd70x_port_list(uint16_t wPortBufSize, uint8_t *pPortNames, uint16_t *pwNumOfPorts);
uint16_t sim_rd70x_set_port(const char *pPortName);
uint16_t sim_rd70x_open_port(void);
uint16_t sim_rd70x_close_port(void);

/* Key store lookup for the card families: copies the key of (wKeyNo, wKeyVersion) from the key
 * store block pKeyStore into pKey (room for 24 bytes) and gives its length and type. */
uint16_t sim_keystore_get(void *pKeyStore, uint16_t wKeyNo, uint16_t wKeyVersion, uint8_t *pKey, uint8_t *pbKeyLen, uint16_t *pwKeyType);

/* KeyStore.KeyType: the key store's key types, which the SAM's key entries keep too. */
#define KEY_TYPE_AES128             0x0000
#define KEY_TYPE_AES192             0x0001
#define KEY_TYPE_2K3DES             0x0004  /* also single DES (8 bytes) */
#define KEY_TYPE_3K3DES             0x0005
#define KEY_TYPE_MIFARE             0x0006  /* key A (6 bytes) or keys A and B (12 bytes) */

/* ------------------------------------------------------------------------------------------ */
/* Log: what a registered component reports to the program's log callback (reader.c).        */
/* ------------------------------------------------------------------------------------------ */

#define LOG_ENTER                   0x01    /* Log.eLogOption: a function is entered */
#define LOG_LEAVE                   0x03    /* ... and left */

/* Reports one record of the component registered with pDataParams: the function's name, then
 * on entry its wOption (*pwValue) and pTxBuffer, on leave its ppRxBuffer and status (*pwValue).
 * A NULL or empty buffer is left out; a component that is not registered reports nothing. */
void sim_log(void *pDataParams, uint8_t bOption, const char *pFunction, const uint16_t *pwValue, const uint8_t *pData,
    uint16_t wLen);

/* Defines an export that reports its name on entry and its status on leave; the body that
 * follows the macro is the function's own. params is the parameter list, args its names.
 * SIM_LOGGED_EXCHANGE also reports the frame sent and the answer. */
#define SIM_LOG_EXPORT(name, params, args, pwOption, pTx, wTxLen, pRx, wRxLen) \
    static uint16_t name##_Body params; \
    SIM_EXPORT uint16_t name params \
    { \
        uint16_t wStatus; \
        sim_log(pDataParams, LOG_ENTER, #name, pwOption, pTx, wTxLen); \
        wStatus = name##_Body args; \
        sim_log(pDataParams, LOG_LEAVE, #name, &wStatus, pRx, wRxLen); \
        return wStatus; \
    } \
    static uint16_t name##_Body params
#define SIM_LOGGED(name, params, args) SIM_LOG_EXPORT(name, params, args, NULL, NULL, 0, NULL, 0)
#define SIM_LOGGED_EXCHANGE(name, params, args) \
    SIM_LOG_EXPORT(name, params, args, &wOption, pTxBuffer, wTxLength, *ppRxBuffer, *pRxLength)

#endif /* SIM_H */
