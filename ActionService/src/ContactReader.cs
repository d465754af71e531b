/*
 * Builds and publishes a PC/SC reader stack by filling the shared CommObjects singleton, so the
 * rest of the program can reach the reader through it. OpenReader starts the PC/SC bus layer, the
 * software key store and the crypto engines, then builds 15 parallel slots, each with its own HAL,
 * ISO 14443 and MIFARE protocol layers and one context per card family. Slot 0 is then copied into
 * the single-object fields, every array is cloned into its generic-typed field, and most objects
 * are registered with the shared log. The port is opened only at the very end. CloseReader changes
 * two settings, closes the port and resets the shared reader fields to their "no reader" values.
 */
using BraviNor;
using BraviNor.Bal;
using BraviNor.CryptoRng;
using BraviNor.CryptoSym;
using BraviNor.KeyStore;
using BraviNor.alMful;
using BraviNor.alMfc;
using BraviNor.alVca;
using BraviNor.alMfdf;
using BraviNor.alMfpEv1;
using BraviNor.alMfdfEv2;
using BraviNor.alMfdfLight;
using BraviNor.alMifarePrimeNtag;
using BraviNor.alMfNtag42XDna;
using BraviNor.Hal;
using BraviNor.palI14443p3a;
using BraviNor.palI14443p4;
using BraviNor.palI14443p4a;
using BraviNor.palMifare;
using GALRENIA.Log;

namespace ActionService
{
    /// <summary>
    /// contact mode readers (CL_READER.PCSC_Reader)
    /// </summary>
    public class ContactReader : IContactBasedReaderStack
    {
        private readonly BraviNor.KeyStore.Generic m_keystore;

        /// <summary>
        /// Bus layer shared by all 15 HAL slots; it is published as both m_Generic and m_Bal, and
        /// its port is opened and closed by this class.
        /// </summary>
        private readonly BraviNor.Bal.PcscWin m_balPcscWin = new BraviNor.Bal.PcscWin();
        /// <summary>
        /// Software key store handed to every crypto engine and card layer, and published as both
        /// m_keystore and m_keystoreSw.
        /// </summary>
        private readonly BraviNor.KeyStore.Sw m_keystoreSw = new BraviNor.KeyStore.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptPPEnc = new BraviNor.CryptoSym.Sw();
        /// <summary>
        /// The only random generator here; it is built over m_cryptRng rather than over the key
        /// store, and is seeded once in OpenReader.
        /// </summary>
        private readonly BraviNor.CryptoRng.Sw m_cryptPPRng = new BraviNor.CryptoRng.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptRng = new BraviNor.CryptoSym.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptPPMac = new BraviNor.CryptoSym.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptPPDiv = new BraviNor.CryptoSym.Sw();




        /// <summary>
        /// Initializes a new instance of the <see cref="ContactReader"/> class.
        /// </summary>
        public ContactReader()
        {
            // "Not Used" marks that no PC/SC reader is selected; OpenReader replaces it with the
            // reader name only after the port opens, and CloseReader sets it back.
            CommObjects.Instance.m_SelectedPCSCReader = "Not Used";
        }

        /// <summary>
        /// Opens the reader.
        /// </summary>
        /// <typeparam name="TData">The type of the t data.</typeparam>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public TData OpenReader<TData>(TData data) where TData : class
        {
            // All three casts refer to the caller's object, so the caller must pass an RwdData.
            // rData2 is later replaced by each CheckSuccess result, while rData3 keeps the
            // original reference and serves as a progress flag.
            RwdData rData = data as RwdData;
            RwdData rData2 = data as RwdData;
            RwdData rData3 = data as RwdData;
            rData3.Status = -1;
            rData2.Status = -1;
            try
            {
                byte[] eedataout;
                // Each library status goes through AccessRwdDao.CheckSuccess; any exception during
                // setup jumps to the catch, which then reports the failure in the returned data.
                rData2 = AccessRwdDao.CheckSuccess(m_balPcscWin.Init(out eedataout));
                CommObjects.Instance.m_Generic = m_balPcscWin;
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_Generic, 1024);

                // The reader name is the first element of the "SelectedReader" argument list; the
                // same value is stored as the selected reader once the port opens.
                rData2 = AccessRwdDao.CheckSuccess(m_balPcscWin.SetPort((string)rData.ArgumentMap["SelectedReader"][0]));

                rData2 = AccessRwdDao.CheckSuccess(m_balPcscWin.SetConfig(BraviNor.Bal.PcscWin.Config.DEBUG_LEVEL, 1));

                rData2 = AccessRwdDao.CheckSuccess(m_balPcscWin.SetConfig(BraviNor.Bal.PcscWin.Config.FSM_STATE_RESET, 0));

                // The key store has to be initialised before the crypto engines below, because
                // each of them is given it in its Init.
                rData2 = AccessRwdDao.CheckSuccess(m_keystoreSw.Init(256, 3, 16));

                rData2 = AccessRwdDao.CheckSuccess(m_cryptPPEnc.Init(m_keystoreSw));
                rData2 = AccessRwdDao.CheckSuccess(m_cryptRng.Init(m_keystoreSw));
                // m_cryptRng must already be initialised here, since the random generator is built
                // over it.
                rData2 = AccessRwdDao.CheckSuccess(m_cryptPPRng.Init(m_cryptRng));
                rData2 = AccessRwdDao.CheckSuccess(m_cryptPPMac.Init(m_keystoreSw));
                rData2 = AccessRwdDao.CheckSuccess(m_cryptPPDiv.Init(m_keystoreSw));

                // 32 random bytes from the platform's cryptographic generator seed m_cryptPPRng,
                // which every card layer below takes for its random numbers.
                byte[] myKeyData = new byte[32]; //Same Key data as AES128+AES192+AES256
                using (var seedSource = System.Security.Cryptography.RandomNumberGenerator.Create())
                {
                    seedSource.GetBytes(myKeyData);
                }
                m_cryptPPRng.Seed(myKeyData);

                // Slot i gets its own HAL and protocol layers, all over the one bus; every layer
                // in a slot is wired only to that slot's lower layers.
                for (var i = 0; i < 15; i++)
                {

                    CommObjects.Instance.m_halPCSC[i] = new BraviNor.Hal.PCSC();
                    // Each HAL is initialised with the m_keystore field and with 512 for both
                    // buffer arguments.
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halPCSC[i].Init(m_balPcscWin,
                                                m_keystore, 512, 512));


                    CommObjects.Instance.m_iso3PCSC[i] = new BraviNor.palI14443p3a.PCSC();
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3PCSC[i].Init(CommObjects.Instance.m_halPCSC[i]));

                    CommObjects.Instance.m_iso4PCSC[i] = new BraviNor.palI14443p4.PCSC();
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4PCSC[i].Init(CommObjects.Instance.m_halPCSC[i]));

                    CommObjects.Instance.m_iso4aPCSC[i] = new BraviNor.palI14443p4a.PCSC();
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4aPCSC[i].Init(CommObjects.Instance.m_halPCSC[i]));

                    CommObjects.Instance.m_mifarePCSC[i] = new BraviNor.palMifare.PCSC();
                    // The MIFARE layer takes the HAL and the ISO 14443-4 layer of the same slot,
                    // so the ISO 14443-4 layer must be initialised first.
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifarePCSC[i].Init(CommObjects.Instance.m_halPCSC[i], CommObjects.Instance.m_iso4PCSC[i]));


                    CommObjects.Instance.m_mfulSw[i] = new BraviNor.alMful.Sw();
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng)); //sets the al_mful card layer type
                    CommObjects.Instance.m_mfulSw_nano[i] = new BraviNor.alMful.Sw();
                    // The nano context is initialised with only the MIFARE layer, with no key
                    // store or crypto, unlike m_mfulSw just above.
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw_nano[i].Init(CommObjects.Instance.m_mifarePCSC[i])); //sets the al_mful card layer type

                    CommObjects.Instance.m_mfcSw[i] = new BraviNor.alMfc.Sw();
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfcSw[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw));

                    // The NTAG I2C context uses the same alMful.Sw type and the same Init
                    // arguments as m_mfulSw, as a separate object.
                    CommObjects.Instance.m_ntagi2cSw[i] = new BraviNor.alMful.Sw();
                    rData2 = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_ntagi2cSw[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                }

                //Copy the port with respect to the layer 0 for backward compability
                CommObjects.Instance.m_Bal = m_balPcscWin;
                // Slot 0 becomes the single HAL for code that handles one reader only; the clone
                // is a new array that holds the same HAL objects.
                CommObjects.Instance.m_hal = CommObjects.Instance.m_halPCSC[0];
                CommObjects.Instance.m_hals = (BraviNor.Hal.Generic[])CommObjects.Instance.m_halPCSC.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);

                CommObjects.Instance.m_log.Register(m_cryptPPEnc, 1024);
                CommObjects.Instance.m_log.Register(m_cryptPPRng, 1024);


                // A second loop is needed because the contexts below take
                // CommObjects.Instance.m_hals[i], which exists only after the clone that follows
                // the first loop.
                for (var i = 0; i < 15; i++)
                {
                    //Initialize mifare desfire ev1 context
                    CommObjects.Instance.m_mfdfSw[i] = new BraviNor.alMfdf.Sw();
                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSw[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, CommObjects.Instance.m_hals[i]));

                    // The DESFire parameters are read out, bWrappedMode is set to 1, and the
                    // result is written back through the DataParams property.
                    BraviNor.alMfdf.Sw.DataParams_t dfparams = CommObjects.Instance.m_mfdfSw[i].DataParams;
                    dfparams.bWrappedMode = 1;
                    CommObjects.Instance.m_mfdfSw[i].DataParams = dfparams;

                    //Initialize mifare desfire ev2 context

                    CommObjects.Instance.m_TMIUtilEv2s[i] = new BraviNor.TMIUtils();
                    // The TMI utility is given its buffer and a length one less than the array
                    // length.
                    CommObjects.Instance.m_TMIUtilEv2s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));

                    CommObjects.Instance.m_vcaSwev2[i] = new BraviNor.alVca.Sw();
                    // The VCA context for DESFire EV2 is built from the slot's MIFARE layer, the
                    // shared key store and the crypto engines.
                    CommObjects.Instance.m_vcaSwev2[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, (byte)0xF, (byte)0xF);

                    CommObjects.Instance.m_mfdfSwev2[i] = new BraviNor.alMfdfEv2.Sw();
                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSwev2[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilEv2s[i], CommObjects.Instance.m_vcaSwev2[i], CommObjects.Instance.m_hals[i]));

                    // These two calls link the VCA and DESFire EV2 contexts to each other; both
                    // Init calls must have run first, because each call passes the other's
                    // m_pDataParams.
                    CommObjects.Instance.m_vcaSwev2[i].SetApplicationType(CommObjects.Instance.m_mfdfSwev2[i].m_pDataParams);
                    CommObjects.Instance.m_mfdfSwev2[i].SetVCAParams(CommObjects.Instance.m_vcaSwev2[i].m_pDataParams);

                    //Initialize mifare plus ev1 context
                    CommObjects.Instance.m_TMIUtilmfpev1s[i] = new BraviNor.TMIUtils();
                    // The MIFARE Plus EV1 TMI utility is initialised over TMIBufferEv2, the same
                    // buffer the DESFire EV2 utility in this slot uses.
                    CommObjects.Instance.m_TMIUtilmfpev1s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                    CommObjects.Instance.m_vcaSwmfpev1[i] = new BraviNor.alVca.Sw();
                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfpev1[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, (byte)0xF, (byte)0xF));

                    CommObjects.Instance.m_mfpEv1Sw[i] = new BraviNor.alMfpEv1.Sw();
                    // MIFARE Plus EV1 is the only context here that also takes the diversification
                    // engine m_cryptPPDiv.
                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpEv1Sw[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv, CommObjects.Instance.m_TMIUtilmfpev1s[i], CommObjects.Instance.m_vcaSwmfpev1[i]));


                    // Cross-link as for DESFire EV2, and in the same order: both contexts are
                    // initialised before either Set call.
                    CommObjects.Instance.m_vcaSwmfpev1[i].SetApplicationType(CommObjects.Instance.m_mfpEv1Sw[i].m_pDataParams);

                    CommObjects.Instance.m_mfpEv1Sw[i].SetVCAParams(CommObjects.Instance.m_vcaSwmfpev1[i].m_pDataParams);

                    //Initialize mifare ntag413dna context

                    CommObjects.Instance.m_TMIUtilntag413DNAS[i] = new BraviNor.TMIUtils();
                    // The NTAG 413 DNA, DESFire Light and NTAG 424 DNA contexts each have their
                    // own TMI buffer and utility.
                    CommObjects.Instance.m_TMIUtilntag413DNAS[i].Init(CommObjects.Instance.TMIBufferntag413DNA, (uint)(CommObjects.Instance.TMIBufferntag413DNA.Length - 1));

                    CommObjects.Instance.m_mfSwntag413DNA[i] = new BraviNor.alMifarePrimeNtag.Sw();
                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag413DNA[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag413DNAS[i], CommObjects.Instance.m_hals[i]));

                    //Initialize mifare desfireLight context

                    CommObjects.Instance.m_TMIUtildfLightS[i] = new BraviNor.TMIUtils();
                    CommObjects.Instance.m_TMIUtildfLightS[i].Init(CommObjects.Instance.TMIBufferdfLight, (uint)(CommObjects.Instance.TMIBufferdfLight.Length - 1));

                    CommObjects.Instance.m_mfSwdfLight[i] = new BraviNor.alMfdfLight.Sw();
                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwdfLight[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtildfLightS[i], CommObjects.Instance.m_hals[i]));


                    //Initialize mifare ntag424dna context

                    CommObjects.Instance.m_TMIUtilntag424DNAS[i] = new BraviNor.TMIUtils();
                    CommObjects.Instance.m_TMIUtilntag424DNAS[i].Init(CommObjects.Instance.TMIBufferntag424DNA, (uint)(CommObjects.Instance.TMIBufferntag424DNA.Length - 1));

                    CommObjects.Instance.m_mfSwntag424DNA[i] = new BraviNor.alMfNtag42XDna.Sw();
                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag424DNA[i].Init(CommObjects.Instance.m_mifarePCSC[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag424DNAS[i], CommObjects.Instance.m_hals[i]));
                }


                // Each card family follows the same publish step: slot 0 becomes the single
                // context, the array is cloned into the generic-typed field, and both are
                // registered with the log.
                CommObjects.Instance.m_mfdfev2 = CommObjects.Instance.m_mfdfSwev2[0];
                CommObjects.Instance.m_mfdfsev2 = (BraviNor.alMfdfEv2.Generic[])CommObjects.Instance.m_mfdfSwev2.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfev2, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfsev2, 1024);

                CommObjects.Instance.m_mfdf = CommObjects.Instance.m_mfdfSw[0];
                CommObjects.Instance.m_mfdfs = (BraviNor.alMfdf.Generic[])CommObjects.Instance.m_mfdfSw.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdf, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfs, 1024);

                CommObjects.Instance.m_mfpEv1 = CommObjects.Instance.m_mfpEv1Sw[0];
                CommObjects.Instance.m_mfpEv1s = (BraviNor.alMfpEv1.Generic[])CommObjects.Instance.m_mfpEv1Sw.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1s, 1024);

                CommObjects.Instance.m_vcaev2 = CommObjects.Instance.m_vcaSwev2[0];
                CommObjects.Instance.m_vcasev2 = (BraviNor.alVca.Generic[])CommObjects.Instance.m_vcaSwev2.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcaev2, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcasev2, 1024);

                CommObjects.Instance.m_TMIUtilEv2 = CommObjects.Instance.m_TMIUtilEv2s[0];
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_TMIUtilEv2, 1024);

                CommObjects.Instance.m_vcamfpev1 = CommObjects.Instance.m_vcaSwmfpev1[0];
                CommObjects.Instance.m_vcamfpev1s = (BraviNor.alVca.Generic[])CommObjects.Instance.m_vcaSwmfpev1.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcamfpev1, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcamfpev1s, 1024);

                CommObjects.Instance.m_TMIUtilmfpev1 = CommObjects.Instance.m_TMIUtilmfpev1s[0];
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_TMIUtilmfpev1, 1024);

                CommObjects.Instance.m_mfntag413DNA = CommObjects.Instance.m_mfSwntag413DNA[0];
                CommObjects.Instance.m_mfsntag413DNA = (BraviNor.alMifarePrimeNtag.Generic[])CommObjects.Instance.m_mfSwntag413DNA.Clone();


                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfntag413DNA, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsntag413DNA, 1024);


                // Only the slot 0 utility is published for NTAG 413 DNA; no array copy of the
                // utilities is kept.
                CommObjects.Instance.m_TMIUtilntag413DNA = CommObjects.Instance.m_TMIUtilntag413DNAS[0];

                CommObjects.Instance.m_mful = CommObjects.Instance.m_mfulSw[0];
                CommObjects.Instance.m_mfuls = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls, 1024);

                CommObjects.Instance.m_mful_nano = CommObjects.Instance.m_mfulSw_nano[0];
                CommObjects.Instance.m_mfuls_nano = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw_nano.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful_nano, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls_nano, 1024);


                CommObjects.Instance.m_mfc = CommObjects.Instance.m_mfcSw[0];
                CommObjects.Instance.m_mfcs = (BraviNor.alMfc.Generic[])CommObjects.Instance.m_mfcSw.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfc, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfcs, 1024);

                CommObjects.Instance.m_ntagi2c = CommObjects.Instance.m_ntagi2cSw[0];
                CommObjects.Instance.m_ntagi2cs = (BraviNor.alMful.Generic[])CommObjects.Instance.m_ntagi2cSw.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2c, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2cs, 1024);


                CommObjects.Instance.m_mfdfLight = CommObjects.Instance.m_mfSwdfLight[0];
                CommObjects.Instance.m_mfsdfLight = (BraviNor.alMfdfLight.Generic[])CommObjects.Instance.m_mfSwdfLight.Clone();
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfLight, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsdfLight, 1024);

                CommObjects.Instance.m_TMIUtildfLight = CommObjects.Instance.m_TMIUtildfLightS[0];
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_TMIUtildfLight, 1024);

                CommObjects.Instance.m_mfntag424DNA = CommObjects.Instance.m_mfSwntag424DNA[0];
                CommObjects.Instance.m_mfsntag424DNA = (BraviNor.alMfNtag42XDna.Generic[])CommObjects.Instance.m_mfSwntag424DNA.Clone();

                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfntag424DNA, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsntag424DNA, 1024);


                // The 424 DNA field takes the slot 0 utility, like the other tag families.
                CommObjects.Instance.m_TMIUtilntag424DNA = CommObjects.Instance.m_TMIUtilntag424DNAS[0];

                // The same key store object is published under both the generic and the software
                // field.
                CommObjects.Instance.m_keystore = m_keystoreSw;
                CommObjects.Instance.m_keystoreSw = m_keystoreSw;
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystore, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreSw, 1024);

                // The MIFARE layer array is published but, unlike the ISO layers below, not
                // registered with the log.
                CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifarePCSC[0];
                CommObjects.Instance.m_mifares = (BraviNor.palMifare.Generic[])CommObjects.Instance.m_mifarePCSC.Clone();


                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3PCSC[0];
                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3PCSC.Clone();

                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s, 1024);

                CommObjects.Instance.m_iso4 = CommObjects.Instance.m_iso4PCSC[0];
                CommObjects.Instance.m_iso4s = (BraviNor.palI14443p4.Generic[])CommObjects.Instance.m_iso4PCSC.Clone();

                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4s, 1024);

                CommObjects.Instance.m_iso4a = CommObjects.Instance.m_iso4aPCSC[0];
                CommObjects.Instance.m_iso4as = (BraviNor.palI14443p4a.Generic[])CommObjects.Instance.m_iso4aPCSC.Clone();

                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4a, 1024);
                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4as, 1024);

                // Status 0 here means every layer is ready and only the port opening is left; the
                // catch uses this to add the extra hint to the error message.
                rData3.Status = 0;
                //Open port
                rData2 = AccessRwdDao.CheckSuccess(m_balPcscWin.OpenPort());
                // The selected reader and the reader mode are recorded only after OpenPort
                // succeeds, so a failed open leaves the previous values in place.
                CommObjects.Instance.m_SelectedPCSCReader = (string)rData.ArgumentMap["SelectedReader"][0];
                CommObjects.Instance.cl_reader = CL_READER.PCSC_Reader;

            }
            catch (System.Exception ex)
            {
                // The failure is reported on whichever object rData2 holds at that point, which is
                // the caller's object or the last CheckSuccess result.
                rData2.ReaderList = null;
                rData2.Status = -1;
                rData2.ErrorMessage = ex.Message;
                // A failure after the status was set to 0 can only come from OpenPort or from the
                // two assignments after it.
                if (rData3.Status == 0)
                {
                    rData2.ErrorMessage += "\nNo card in field\nOR faulty reader";
                }
                return rData2 as TData;
            }
            // On success the caller gets the result of the OpenPort check.
            return rData2 as TData;
        }

        ///<summary>
        ///Closes the reader.
        ///</summary>
        ///<typeparam name="TData">The type of the t data.</typeparam>
        ///<param name="data">The data.</param>
        ///<returns></returns>
        public TData CloseReader<TData>(TData data) where TData : class
        {
            RwdData rData = new RwdData();
            try
            {
                // Uses the shared slot 0 MIFARE layer and HAL, so OpenReader must have got past
                // their publish step first.
                rData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifare.SetConfig(BraviNor.palMifare.Config.DEBUG_LEVEL, 1));

                rData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.FSM_STATE_DEFAULT, 1));

                // The port is closed last, after the two configuration calls.
                rData = AccessRwdDao.CheckSuccess(m_balPcscWin.ClosePort());
            }
            catch (System.Exception ex)
            {
                // On failure the method returns at once, and the shared reader fields below keep
                // their current values.
                rData.Status = -1;
                rData.ErrorMessage = ex.Message;
                return rData as TData;
            }

            // After a successful close the shared fields go back to their defaults, covering the
            // SAM reader, timing settings, firmware version and the other reader ports as well as
            // the PC/SC fields.
            CommObjects.Instance.cl_reader = CL_READER.No_reader;
            CommObjects.Instance.m_SelectedPCSCReader = "Not Used";
            CommObjects.Instance.m_SelectedSamReader = "Not Used";
            CommObjects.Instance.m_samX_Pegoda2 = false;
            CommObjects.Instance.m_EnableTimingLog = false;
            CommObjects.Instance.m_timeMode = "";
            CommObjects.Instance.cl_reader = CL_READER.No_reader;
            CommObjects.Instance.m_timing_mode = TIMING_MODE.NONE;
            CommObjects.Instance.Firmware_version = "";
            CommObjects.Instance.Pegoda1ReaderPort = "";
            CommObjects.Instance.RC523ReaderPort = "";
            CommObjects.Instance.RC663ReaderPort = "";
            CommObjects.Instance.PN7462AUReaderPort = "";
            return rData as TData;
        }
    }
}
