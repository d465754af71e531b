/*
 * Builds and tears down software reader stacks for several reader families: RD70x over USB, RD71x
 * over PC/SC, RC523, RC663 and PN7462AU over one shared serial back end, and a simulator over a
 * socket. GetReaderList probes the USB and serial back ends, tags each port found with a family
 * prefix, and returns those names after a leading "Not Used" entry, followed by the PC/SC names
 * already held in CommObjects. OpenReader maps the chosen name back to a family and a port. It
 * builds 15 parallel slots of HAL, protocol and application layers on that family's back end,
 * publishes slot 0 and cloned arrays through the CommObjects singleton, and registers them with
 * its log. It then applies protocol, timing and firmware-version handling. CloseReader maps the
 * name the same way, closes that family's port and resets the shared selection, timing, firmware
 * and port fields, while the key store and crypto objects built in the constructor live on across
 * opens.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using BraviNor.Bal;
using BraviNor.CryptoRng;
using BraviNor.CryptoSym;
using BraviNor.KeyStore;
using BraviNor.Hal;
using BraviNor;


using BraviNor.alMful;
using BraviNor.alMfp;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

using BraviNor.alI18000p3m3;
using BraviNor.alICode;
using BraviNor.alMifarePrimeNtag;
using BraviNor.alMfc;
using BraviNor.alMfdf;
using BraviNor.alMfdfEv2;
using BraviNor.alMfdfLight;
using BraviNor.alMfNtag42XDna;
using CryptoRng = BraviNor.CryptoRng;
using CryptoSym = BraviNor.CryptoSym;
using Hal = BraviNor.Hal;
using KeyStore = BraviNor.KeyStore;
using alMfNtag42XDna = BraviNor.alMfNtag42XDna;
using alMfc = BraviNor.alMfc;
using alMfdfLight = BraviNor.alMfdfLight;
using alMful = BraviNor.alMful;
using alMifarePrimeNtag = BraviNor.alMifarePrimeNtag;
using palI14443p4 = BraviNor.palI14443p4;
using palMifare = BraviNor.palMifare;




namespace ActionService
{
    /// <summary>
    /// Reader back end used when no SAM is involved. It builds every protocol and card-application
    /// layer in software on top of the chosen reader's HAL and publishes them through the
    /// CommObjects singleton. The BAL, key-store and crypto objects are fields, so they live as
    /// long as this instance and are reused on every open.
    /// </summary>
    public class NoSam : SamInterfaceOpened, IReaderStack
    {
        /// <summary>
        /// PC/SC back end, used only for the RD71x family. OpenReader initialises it, which also
        /// yields a firmware array, then sets the port and the EMVCoSupport and EMVCoStartField
        /// options and opens it before any RD71x HAL is built. It is published as
        /// CommObjects.m_PCSCWin rather than m_Bal. CloseReader closes it when the selected name
        /// maps to RD71x.
        /// </summary>
        private readonly PcscWin m_balPcscWin = new PcscWin();
        /// <summary>
        /// USB back end for the RD70x family. GetReaderList calls Init and GetPortList on it during
        /// every probe. OpenReader sets its port, binds all 15 HALs to it and only then opens it.
        /// It is also the one port that OpenReader's error path closes, and only for an RD70x open
        /// that fails with an interface or protocol error before a firmware string was stored.
        /// </summary>
        private readonly Rd70xUsbWin m_balRd70xUsbWin = new Rd70xUsbWin();
        /// <summary>
        /// A single serial back end serves RC523, RC663 and PN7462AU, and also all three serial
        /// probes in GetReaderList. Because there is only one object, each open of a serial family
        /// passes its own port to SetPort on this same instance and reopens it. The RcVersionHW
        /// option that RC523 and RC663 write on open is reset on it by CloseReader.
        /// </summary>
        private readonly SerialWin m_balSerialWin = new SerialWin();
        /// <summary>
        /// Software key store passed to nearly every layer OpenReader builds, and published as both
        /// CommObjects.m_keystore and m_keystoreSw. The constructor initialises it with 0xFFFF as
        /// the third argument. Each hardware open re-initialises it with 16 in that position, and
        /// the RC523, RC663 and PN7462AU opens then format entry 0 and load a key into it. The
        /// simulator open never re-initialises it, so it keeps whatever was loaded before.
        /// </summary>
        private readonly BraviNor.KeyStore.Sw m_keystoreSw = new BraviNor.KeyStore.Sw();
        private readonly BraviNor.KeyStore.Sam m_keystoreHw = new BraviNor.KeyStore.Sam();//Not used
        /// <summary>
        /// Socket back end used only for names that start with "Simulate". OpenReader initialises
        /// it in simulator mode with a 2048 argument, gives it the NUL-joined port string parsed
        /// from the name, builds all slots on it and opens it last. CloseReader closes it when the
        /// name maps to "Simulate".
        /// </summary>
        private readonly SocketWin m_bal = new SocketWin();
        /// <summary>
        /// Symmetric object that backs the PP random generator: m_cryptPPRng is initialised with it
        /// in the constructor. It is never handed to a layer directly, and it is not registered
        /// with the log in OpenReader, unlike the encrypt, MAC, diversify and RNG objects.
        /// </summary>
        private readonly CryptoSym.Sw m_cryptRng = new CryptoSym.Sw();
        /// <summary>
        /// Encryption object given to every application layer in OpenReader that takes a crypto
        /// argument, except the m_alICodeSw layers, which use m_cryptICODEEnc instead. The
        /// constructor also stores this same instance in CommObjects.m_cryptPPEnc, so outside code
        /// and the layers work on one object and one key store.
        /// </summary>
        private readonly CryptoSym.Sw m_cryptPPEnc = new CryptoSym.Sw();
        /// <summary>
        /// MAC object given to the m_mfpSw, m_mfpEv1Sw, m_mfdfSwev2, m_mfSwdfLight,
        /// m_mfSwntag413DNA and m_mfSwntag424DNA layers of every slot. The constructor publishes it
        /// as CommObjects.m_cryptPPMac, and each full open registers it with the log both under
        /// this field and under that CommObjects name.
        /// </summary>
        private readonly CryptoSym.Sw m_cryptPPMac = new CryptoSym.Sw();
        /// <summary>
        /// Diversification object; only the m_mfpSw and m_mfpEv1Sw layers receive it. It is
        /// registered with the log on each full open but never published in CommObjects, so other
        /// code reaches it only through those two layers.
        /// </summary>
        private readonly CryptoSym.Sw m_cryptPPDiv = new CryptoSym.Sw();
        /// <summary>
        /// Random generator handed to the m_mfulSw, m_ntagi2cSw, VCA, MFP, DESFire-family, Light
        /// and NTAG layers. It is a single object shared by all 15 slots and by every reader
        /// family, and it starts from the zero seed set in the constructor.
        /// </summary>
        private readonly CryptoRng.Sw m_cryptPPRng = new CryptoRng.Sw();
        private readonly CryptoRng.Sw m_cryptDNARng = new CryptoRng.Sw();
        private readonly CryptoSym.Sw m_cryptDNASymRng = new CryptoSym.Sw();
        private readonly CryptoSym.Sw m_cryptDNAEnc = new CryptoSym.Sw();
        /// <summary>
        /// Hardware key store that a full RD70x open binds to the slot-0 RD70x HAL and publishes as
        /// CommObjects.m_keystoreRd70x. A NonX RD70x open does not rebind it, and no other family
        /// touches it.
        /// </summary>
        private readonly KeyStore.Rc632 m_keystoreRd70x = new KeyStore.Rc632();
        /// <summary>
        /// Hardware key store that every RD71x open binds to the slot-0 RD71x HAL and publishes as
        /// CommObjects.m_keystoreRd71x. No other family touches it.
        /// </summary>
        private readonly KeyStore.Rd710 m_keystoreRd71x = new KeyStore.Rd710();
        /// <summary>
        /// Random generator used only by the m_alICodeSw layers. It is driven by m_cryptICODESymRng
        /// and seeded with zeros in the constructor, like the PP generator.
        /// </summary>
        private readonly CryptoRng.Sw m_cryptICODERng = new CryptoRng.Sw();
        private readonly CryptoSym.Sw m_cryptICODESymRng = new CryptoSym.Sw();
        /// <summary>
        /// Encryption object passed only to the m_alICodeSw layers, together with m_cryptICODERng
        /// and the software key store. It is not registered with the log and not published in
        /// CommObjects.
        /// </summary>
        private readonly CryptoSym.Sw m_cryptICODEEnc = new CryptoSym.Sw();
        

        /// <summary>
        /// Builds the software key store and the software crypto objects once. OpenReader re-inits
        /// the key store per reader but reuses these crypto objects as they are.
        /// </summary>
        public NoSam()
        {
            // init software SAM
            m_keystoreSw.Init(256, 3, 0xFFFF);

            // init the software cryptos
            m_cryptPPEnc.Init(m_keystoreSw);
            // The encrypt, MAC and diversify objects all share the one software key store, so a
            // key loaded there is visible to every layer that uses them.
            m_cryptPPMac.Init(m_keystoreSw);
            m_cryptPPDiv.Init(m_keystoreSw);
            m_cryptRng.Init(m_keystoreSw);
            // The PP random generator is driven by its own symmetric crypto object, m_cryptRng.
            // Because of this, m_cryptRng has to be initialised before this line.
            m_cryptPPRng.Init(m_cryptRng);

            // The ICODE encryption and RNG-driving objects are tied to the same software key store
            // as the PP objects. Keys for both groups therefore live in one store, even though the
            // crypto objects themselves are separate.
            m_cryptICODEEnc.Init(m_keystoreSw);
            m_cryptICODESymRng.Init(m_keystoreSw);
            // The ICODE random generator has its own symmetric object. ICODE and PP random
            // sequences therefore do not share state.
            m_cryptICODERng.Init(m_cryptICODESymRng);

            // need to do it for all Crypto RNG's

            byte[] seed = new byte[32];
            // The array is already zero after new byte[32]. The loop only makes the zero seed
            // explicit.
            for (int i = 0; i < 32; i++)
                seed[i] = 0;

            
            // Only these two generators are seeded. m_cryptDNARng and m_cryptDNASymRng are never
            // initialised or seeded in this class.
            m_cryptICODERng.Seed(seed);
            // Both generators receive the identical 32-byte zero seed. Every NoSam instance
            // therefore starts them from the same known value, before any layer draws from them.
            m_cryptPPRng.Seed(seed);

            // Only the encrypt and MAC objects are shared through CommObjects. The DIV and RNG
            // objects stay private, and other code reaches them only through the layers built in
            // OpenReader.
            CommObjects.Instance.m_cryptPPEnc = m_cryptPPEnc;
            // These two CommObjects fields are set once here and are not reassigned by OpenReader.
            // Later full opens register them with the log under their CommObjects names as well as
            // under the private fields that point to the same two objects.
            CommObjects.Instance.m_cryptPPMac = m_cryptPPMac;
        }

        /// <summary>
        /// Lists the readers the user can pick. Each name carries a prefix that OpenReader uses to
        /// choose the reader family. The data argument is ignored, and the result is always an
        /// RwdData cast to TData, so a TData other than RwdData yields null.
        /// </summary>
        public TData GetReaderList<TData>(TData data) where TData : class
        {
            // Receives the RD70x USB port names. It stays null when the RD70x try block throws,
            // and then no "RD70x: " entries are added to the shared list.
            string[] m_readerListRd71x_RD70x = null;
            // Receives the serial port names. All three serial probes write into this one array,
            // and a probe that throws sets it back to null. Its final value is therefore decided
            // by the last of the three serial probes, and it feeds the RC523, RC663 and PN7462AU
            // entries alike.
            string[] m_readerListRc663 = null;
           
            // The shared list is rebuilt from scratch on each call, so readers that have been
            // unplugged drop out.
            CommObjects.Instance.m_readerListRd71x.Clear();



            SamData samData = new SamData();

            // This object carries the overall result. After a successful RD70x probe it is the
            // object returned by CheckSuccess, and later serial failures write their status and
            // messages into it.
            RwdData rwdData_rd70x = new RwdData();
            RwdData rwdData_rd71x = new RwdData();

            // Each serial probe has its own result object only so that its error text can be built
            // and merged. None of these three objects is returned.
            RwdData rwdData_rc663 = new RwdData();
            RwdData rwdData_PN7462AU = new RwdData();
            // This is the object finally returned. Every probe failure below is folded into its
            // Status and ErrorMessage.
            rwdData_rd70x.Status = -1;

           
            try
            {
                // Gives the SAM-side probe a chance to fill the shared lists, which include the
                // PC/SC list read further down. Its own result is discarded. If it throws, the
                // RD70x probe in the same try block is skipped and reported as failed.
                CommObjects.Instance.SamX.GetReaderList(new SamData());
               
                //RD70x

                rwdData_rd70x = AccessRwdDao.CheckSuccess(m_balRd70xUsbWin.Init());
                // The port list is capped at 16 entries by this argument.
                rwdData_rd70x = AccessRwdDao.CheckSuccess(m_balRd70xUsbWin.GetPortList(16, out m_readerListRd71x_RD70x));
               
            }
            catch (Exception ex01)
            {
                // Setting null here ensures that a failed RD70x probe adds no "RD70x: " entries,
                // whatever the out argument held when the exception was raised.
                m_readerListRd71x_RD70x = null;
                // rwdData_rd70x is either the fresh object from the top of the method or the
                // object returned by a successful Init, so the status is forced to -1 in both
                // cases before the message is set.
                rwdData_rd70x.Status = -1;
                // The BAL name is appended so the user can tell which probe failed when several
                // messages are joined.
                rwdData_rd70x.ErrorMessage =ex01.Message+", BAL_Rd70xUsbWin";
            }

           

            //RC663-Serial 
            try
            {

               // The three serial probes below use the same SerialWin object and the same output
               // array. Each one re-runs Init(40) and overwrites m_readerListRc663, so only the
               // last successful probe's ports survive.
               rwdData_rc663 = AccessRwdDao.CheckSuccess(m_balSerialWin.Init(40));
                
                 // The port list is capped at 16 entries, the same cap as the RD70x probe, and the
                 // serial Init argument is 40 in all three serial probes.
                 rwdData_rc663 = AccessRwdDao.CheckSuccess(m_balSerialWin.GetPortList(16, out m_readerListRc663));
               
            }
            catch (Exception ex02)
            {
                m_readerListRc663 = null;
                // If Init threw, rwdData_rc663 is still the fresh object created above. If
                // GetPortList threw, it is the object from the successful Init. The status is
                // forced to -1 either way.
                rwdData_rc663.Status = -1;
                rwdData_rc663.ErrorMessage = ex02.Message + ", BAL_SerialWin";
                

                // If the RD70x probe succeeded, the serial failure replaces the overall status.
                // Otherwise its message is appended on a new line, so all failures are reported
                // together.
                if (rwdData_rd70x.Status == 0)
                {
                    // Status 0 is taken as success here. Example: the RD70x probe finds ports,
                    // then this probe throws "X". The overall result becomes status -1 with the
                    // message "X, BAL_SerialWin", so a working RD70x probe is still reported as a
                    // failed listing.
                    rwdData_rd70x.Status = rwdData_rc663.Status;
                    rwdData_rd70x.ErrorMessage = rwdData_rc663.ErrorMessage;
                }
                else
                {
                    // Example: the RD70x probe failed with "A, BAL_Rd70xUsbWin" and this probe
                    // fails with "B". The overall message becomes "A, BAL_Rd70xUsbWin", a newline,
                    // then "B, BAL_SerialWin", and the status stays -1.
                    rwdData_rd70x.ErrorMessage = rwdData_rd70x.ErrorMessage + "\n" + rwdData_rc663.ErrorMessage;
                }
            }

            //PN7462AU-Serial
            try
            {
                // The calls are identical to the previous probe's on the same serial object. What
                // differs is that it can refill the shared port array after an earlier failure,
                // and that its error is merged separately.
                rwdData_PN7462AU = AccessRwdDao.CheckSuccess(m_balSerialWin.Init(40));
                rwdData_PN7462AU = AccessRwdDao.CheckSuccess(m_balSerialWin.GetPortList(16, out m_readerListRc663)); 
            }
            catch (Exception ex04)
            {
                // A failure here also clears any port list found by the previous serial probe.
                m_readerListRc663 = null;
                rwdData_PN7462AU.Status = -1;
                // The same tag, BAL_SerialWin, is appended by every serial probe, so a joined
                // message can show it more than once, one line per failing probe.
                rwdData_PN7462AU.ErrorMessage = ex04.Message + ", BAL_SerialWin";

                // Same merge rule as the previous probe. Once a first serial failure has set the
                // overall status to -1, a second failure goes to the else branch and is appended
                // as a new line. Example: RD70x succeeds, then "B" and "C" fail: status -1,
                // message "B, BAL_SerialWin", newline, "C, BAL_SerialWin".
                if (rwdData_rd70x.Status == 0)
                {
                    rwdData_rd70x.Status = rwdData_PN7462AU.Status;
                    rwdData_rd70x.ErrorMessage = rwdData_PN7462AU.ErrorMessage;
                }
                else
                {
                    rwdData_rd70x.ErrorMessage = rwdData_rd70x.ErrorMessage + "\n" + rwdData_PN7462AU.ErrorMessage;
                }
            }

            //RD710-Serial
            try
            {
               // Third identical serial probe. Because it runs last, its outcome alone decides
               // whether m_readerListRc663 ends up filled or null for the entries added below.
               rwdData_rd71x =AccessRwdDao.CheckSuccess(m_balSerialWin.Init(40));
                rwdData_rd71x = AccessRwdDao.CheckSuccess(m_balSerialWin.GetPortList(16, out m_readerListRc663));
            }
            catch (Exception ex03)
            {
                m_readerListRc663 = null;
                rwdData_rd71x.Status = -1;
                // This tag has no space after the comma, unlike the tags of the other probes, so
                // the joined text shows ",BAL_SerialWin" for this probe.
                rwdData_rd71x.ErrorMessage = ex03.Message + ",BAL_SerialWin";

                // If all four probes fail, the final message holds four lines, one per probe, in
                // probe order, and the status is -1.
                if (rwdData_rd70x.Status == 0)
                {
                    rwdData_rd70x.Status = rwdData_rd71x.Status;
                    rwdData_rd70x.ErrorMessage = rwdData_rd71x.ErrorMessage;
                }
                else
                {
                    rwdData_rd70x.ErrorMessage = rwdData_rd70x.ErrorMessage + "\n" + rwdData_rd71x.ErrorMessage;
                }
            }

            // RD70x ports get the "RD70x: " prefix. OpenReader strips exactly 7 characters from
            // that prefix to recover the port.
            if (m_readerListRd71x_RD70x != null)
            {
                // Example: RD70x ports "P1" and "P2" become "RD70x: P1" and "RD70x: P2" in the
                // shared list, in the order GetPortList returned them, ahead of every serial
                // entry.
                for (int i = 0; i < m_readerListRd71x_RD70x.Length; i++)
                    CommObjects.Instance.m_readerListRd71x.Add("RD70x: " + m_readerListRd71x_RD70x[i]);
            }


            // This list and the two other local lists below are never filled, so the loops that
            // read them add nothing.
            List<String> m_readerListRd70x = new List<string>();

            
            //RC523
            if (m_readerListRc663 != null)
            {
                // The one serial port array is listed three times, once per prefix. With serial
                // ports "S1" and "S2", the shared list gains "RC523: S1" and "RC523: S2", then the
                // same pair with "RC663: ", then with "PN7462AU: ". Each port can therefore be
                // opened as any of the three families, and only the prefix chosen decides which
                // HAL type OpenReader builds.
                for (int i = 0; i < m_readerListRc663.Length; i++)
                    CommObjects.Instance.m_readerListRd71x.Add("RC523: " + m_readerListRc663[i]);
            }

            //RC663
            List<String> m_readerListRc523 = new List<string>();
            // Same null test as the RC523 block. Because the array is shared, these three blocks
            // either all add entries or all add none.
            if (m_readerListRc663 != null)
            {
                for (int i = 0; i < m_readerListRc663.Length; i++)
                    CommObjects.Instance.m_readerListRd71x.Add("RC663: " + m_readerListRc663[i]);
            }

            //PN7462AU
            List<String> m_readerListPN7462AU1 = new List<string>();
            if (m_readerListRc663 != null)
            {
                // "PN7462AU: " is ten characters long, which matches the ten characters OpenReader
                // removes to recover the port for this family.
                for (int i = 0; i < m_readerListRc663.Length; i++)
                    CommObjects.Instance.m_readerListRd71x.Add("PN7462AU: " + m_readerListRc663[i]);
            }






            // The summary string is built alongside ReaderList from the same entries. It lists
            // only the discovered readers, not the leading "Not Used" entry.
            StringBuilder sb = new StringBuilder();
            sb.Append("ReaderList: ");
            // The entry "Not Used" is always listed first. It matches the value CloseReader writes
            // to m_SelectedReader, so the user can also choose no reader.
            rwdData_rd70x.ReaderList = new List<string>();
            rwdData_rd70x.ReaderList.Add("Not Used");
            // Entries are appended in the order RD70x, RC523, RC663, PN7462AU, then PC/SC. "Not
            // Used" stays at index 0 and the discovered readers follow in that order.
            foreach (String reader in CommObjects.Instance.m_readerListRd71x)
            {
                sb.Append(reader);
                sb.Append(", ");
                rwdData_rd70x.ReaderList.Add(reader);
            }


            // PC/SC readers are copied without a prefix. OpenReader therefore recognises them only
            // by the "NXP Pegoda 2 S" or "NXP Pegoda S" name, or by an "RD71x: " prefix.
            foreach (String reader in CommObjects.Instance.m_readerListPCSC)
            {
                // Example: with one RD70x port "P1" and one PC/SC reader "R", ReaderList becomes
                // "Not Used", "RD70x: P1", "R". Once the trailing separator is cut, the summary is
                // "ReaderList: RD70x: P1, R".
                sb.Append(reader);
                sb.Append(", ");
                rwdData_rd70x.ReaderList.Add(reader);
            }

            foreach (String reader in m_readerListRd70x)
            {
                sb.Append(reader);
                sb.Append(", ");
                rwdData_rd70x.ReaderList.Add(reader);
            }


            foreach (String reader in m_readerListRc523)
            {
                sb.Append(reader);
                sb.Append(", ");
                rwdData_rd70x.ReaderList.Add(reader);
            }

            foreach (String reader in m_readerListPN7462AU1)
            {
                sb.Append(reader);
                sb.Append(", ");
                rwdData_rd70x.ReaderList.Add(reader);
            }


            // This drops the trailing ", " after the last reader. With no readers at all it cuts
            // ": " from "ReaderList: " instead, giving "ReaderList".
            sb.Remove(sb.Length - 2, 2);

            // The joined string is stored with its type, following the ArgumentMap convention of a
            // value followed by its Type.
            rwdData_rd70x.ArgumentMap.Add("ReaderList", new List<object> { sb.ToString(), typeof(String) });
            // The list and summary are attached to whichever object the RD70x probe left in
            // rwdData_rd70x: the fresh one, or the one returned by CheckSuccess. Serial failures
            // have already been merged into its status and message.
            return rwdData_rd70x as TData;
        }


        /// <summary>
        /// Opens the reader named by ArgumentMap["SelectedReader"] and builds 15 parallel stacks
        /// for it. Slot 0 of each array becomes the default object in CommObjects. The data
        /// argument must be an RwdData, because it is used without a null check. Optional keys are
        /// tested only for presence, never for value.
        /// </summary>
        public TData OpenReader<TData>(TData data) where TData : class
        {

            // Size of the RD70x HAL transmit and receive buffers. The NonX path uses half of it,
            // 256.
            const int INITIALSIZE = 512;
            // The caller's object is only the starting value. Each CheckSuccess assignment below
            // replaces rwdData with the object CheckSuccess returns. The object finally returned,
            // and the one that receives "Firmware Version", is therefore generally not the one
            // passed in.
            RwdData rwdData = data as RwdData;
            RwdData rwdData_pcsc = new RwdData();
            Status_t status = new Status_t();
            Status_t status1 = new Status_t();
            Status_t status2 = new Status_t();
            // The status stays -1 unless a later CheckSuccess call replaces rwdData with a
            // successful result.
            rwdData.Status = -1;
            // Element 0 of the list stored under "SelectedReader" is the entry picked from
            // GetReaderList, for example "RC663: S1" or "Not Used". The cast runs before the try
            // block, so a non-string value reaches the caller as an exception instead of status
            // -1.
            String selectedReader = (String)rwdData.ArgumentMap["SelectedReader"][0];
            // NonX builds only the HAL, plus the ISO 14443-3A layer on RD70x, with no
            // card-application layers. The application-level setup after the switch still
            // dereferences m_mfdfLight and m_mfntag413DNA, so in that path those must already
            // exist from an earlier full open.
            Boolean nonx = rwdData.ArgumentMap.ContainsKey("NonX");
            // This flag is read here but not used anywhere else in this method.
            Boolean PEG2NonX = rwdData.ArgumentMap.ContainsKey("Pegoda2NonX");
            // FDT and OT are only tested for presence; their list values are never read. They are
            // acted on after the reader-specific setup, once cl_reader has been set by the prefix
            // handling.
            Boolean flag_fdt = rwdData.ArgumentMap.ContainsKey("FDT");
            Boolean flag_ot = rwdData.ArgumentMap.ContainsKey("OT");
            
            // Stays empty when the name has no recognised prefix. A "Simulate" name whose tail
            // cannot be parsed also ends up with an empty port.
            String port_num = "";
            // Filled by the RD70x branch through Cmd_PcdGetFwVersion, or by the RD71x branch,
            // first from the PC/SC Init and then from Cmd_RD_GetReaderStatus. The other branches
            // leave it null, so their firmware decoding is skipped or fails.
            byte[] firmware_version = null;

            try
            {
                // Pegoda 2 can arrive either with the "RD71x: " prefix or under its PC/SC name.
                // Both are mapped to the RD71x branch.
                if (selectedReader.StartsWith("RD71x: ") || selectedReader.StartsWith("NXP Pegoda 2 S", StringComparison.InvariantCultureIgnoreCase) || selectedReader.StartsWith("NXP Pegoda S", StringComparison.InvariantCultureIgnoreCase))//Pegoda_2
                {
                    // This test can only succeed for a name that begins with one of the prefixes
                    // above and also contains "NXP Pegoda N". A plain "NXP Pegoda N..." name does
                    // not enter this block.
                    if (selectedReader.Contains("NXP Pegoda N"))
                    {
                        // cl_reader changes only when one of the two name parts matches. A plain
                        // "RD71x: " name keeps whatever cl_reader held before, which after
                        // CloseReader is No_reader. The Pegoda 2 firmware decoding after the
                        // switch is then skipped for that open.
                        CommObjects.Instance.cl_reader = CL_READER.Pegoda2_N_Mode;
                    }
                    else if (selectedReader.Contains("NXP Pegoda S"))
                    {
                        CommObjects.Instance.cl_reader = CL_READER.Pegoda2_S_Mode;
                    }
                    // Exactly 7 characters are removed whichever prefix matched. For "RD71x: COM4"
                    // that leaves "COM4". For a PC/SC name it removes the first 7 characters of
                    // that name.
                    port_num = selectedReader.Remove(0, 7);
                    // From here the switch sees only "RD71x". The original PC/SC name survives
                    // only as port_num, shortened by seven characters, which is what SetPort on
                    // the PC/SC back end receives.
                    selectedReader = "RD71x";
                }

                // From here on the checks run in sequence on the possibly rewritten name. A name
                // rewritten to "RD71x" no longer matches any later prefix.
                if (selectedReader.StartsWith("RD70x: "))
                {
                    // RD70x is the only family that sets cl_reader to Pegoda_RD701. That value
                    // later selects the RD70x firmware decoding and the FDT or OT timing setup.
                    CommObjects.Instance.cl_reader = CL_READER.Pegoda_RD701;
                    // Example: "RD70x: P1" leaves "P1", which the RD70x branch passes to SetPort
                    // and stores as Pegoda1ReaderPort.
                    port_num = selectedReader.Remove(0, 7);
                    selectedReader = "RD70x";
                }

                if (selectedReader.StartsWith("RC523: "))
                {
                    CommObjects.Instance.cl_reader = CL_READER.RC_523;
                    // Example: "RC523: S1" leaves "S1". The same serial port name appears under
                    // three prefixes in the list, and only the prefix decides which branch and HAL
                    // type are used.
                    port_num = selectedReader.Remove(0, 7);
                    // The port is also stored so that other parts of the tool can reopen or name
                    // this reader.
                    CommObjects.Instance.RC523ReaderPort = port_num;
                    selectedReader = "RC523";
                }

                if (selectedReader.StartsWith("RC663: "))
                {
                    CommObjects.Instance.cl_reader = CL_READER.RC_663;
                    port_num = selectedReader.Remove(0, 7);
                    // Each family keeps its port in its own CommObjects field. CloseReader clears
                    // all four of these port fields, whichever family it closes.
                    CommObjects.Instance.RC663ReaderPort = port_num;
                    selectedReader = "RC663";


                }

                if (selectedReader.StartsWith("PN7462AU: "))
                {
                    CommObjects.Instance.cl_reader = CL_READER.PN_7462AU;
                    // "PN7462AU: " is 10 characters long, so 10 are removed here instead of 7.
                    port_num = selectedReader.Remove(0, 10);
                    CommObjects.Instance.PN7462AUReaderPort = port_num;
                    selectedReader = "PN7462AU";
                }

                // StartsWith accepts any name that begins with "Simulate". The rest of the name
                // must then supply at least three more tokens for the port string, or the catch
                // below takes over.
                if (selectedReader.StartsWith("Simulate"))
                {
                    try
                    {
                        // The name is split on ", " and on single spaces. Tokens 1 to 3 then lose
                        // fixed leading prefixes of 3, 5 and 5 characters, and the results are
                        // joined with NUL separators into the socket port string.
                        String[] reader = selectedReader.Split(new String[] { ", ", " " }, StringSplitOptions.None);
                        // Example: "Simulate ab=1, cdef=2, cdef=3" splits into "Simulate", "ab=1",
                        // "cdef=2", "cdef=3". Removing 3, 5 and 5 leading characters gives "1",
                        // "2" and "3", and port_num becomes "1", NUL, "2", NUL, "3".
                        // StringSplitOptions.None keeps empty tokens, so a doubled space shifts
                        // every later token by one.
                        port_num = String.Format("{0}\0{1}\0{2}", reader[1].Remove(0, 3), reader[2].Remove(0, 5), reader[3].Remove(0, 5));
                    }
                    catch (Exception)
                    {
                        // A malformed simulator name does not abort the open. It falls back to an
                        // empty port, and the failure then surfaces from SetPort or OpenPort.
                        port_num = String.Empty;
                    }

                    selectedReader = "Simulate";
                    // cl_reader is set after the port is parsed, so it becomes Simulator even when
                    // parsing failed and the port is empty.
                    CommObjects.Instance.cl_reader = CL_READER.Simulator;
                }

               
                   // A name that matches no case leaves every object from a previous open in
                   // place. The shared code after the switch then runs on those objects.
                   switch (selectedReader)
                    {
                        // RD70x open order: set the USB port, re-initialise the key store and
                        // record the port, then build all 15 slots (or HALs with 14443-3A layers
                        // only, in NonX). Next, publish slot 0 and the arrays, open the port,
                        // apply 0xA2 to the Light and 413 layers, and read the firmware string
                        // from slot 0.
                        case "RD70x":

                            // The port is chosen here, before any HAL is bound to this back end.
                            // OpenPort follows only after every slot has been built.
                            rwdData = AccessRwdDao.CheckSuccess(m_balRd70xUsbWin.SetPort(port_num));
                            // The key store is re-initialised on every open. Keys loaded before
                            // this point are discarded, while the crypto objects keep referencing
                            // the same key store.
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.Init(256, 3, 16));
                            // The port is recorded before the slots are built, so it stays set
                            // even if a later step throws. CloseReader is what clears it.
                            CommObjects.Instance.Pegoda1ReaderPort = port_num;

                            if (!nonx)
                            {
                                // Each of the 15 slots gets its own HAL and its own full set of
                                // layers on top of it, so one slot's protocol state never affects
                                // another's.
                                for (int i = 0; i < 15; i++)
                                {
                                    // A fresh HAL is created for every slot on every open. Objects
                                    // from a previous open are replaced in the CommObjects arrays
                                    // rather than reused, and every layer built after it in this
                                    // slot is bound to this new HAL.
                                    CommObjects.Instance.m_halRd70x[i] = new Rd70x();
                                    // The RD70x HAL is bound to the BAL here, but the port itself
                                    // is opened only after all layers are built.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRd70x[i].Init(m_balRd70xUsbWin, INITIALSIZE, INITIALSIZE));
                                    // The hardware ISO 14443-3A layer is built for every slot, yet
                                    // m_iso3 is published from the software layer, m_iso3Sw.
                                    CommObjects.Instance.m_iso3Rd70x[i] = new BraviNor.palI14443p3a.Rd70x();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Rd70x[i].Init(CommObjects.Instance.m_halRd70x[i]));
                                    CommObjects.Instance.m_iso3Sw[i] = new BraviNor.palI14443p3a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw[i].Init(CommObjects.Instance.m_halRd70x[i]));
                                    CommObjects.Instance.m_iso4Sw[i] = new BraviNor.palI14443p4.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4Sw[i].Init(CommObjects.Instance.m_halRd70x[i]));
                                    CommObjects.Instance.m_iso4aSw[i] = new BraviNor.palI14443p4a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4aSw[i].Init(CommObjects.Instance.m_halRd70x[i]));
                                    CommObjects.Instance.m_iso3Sw_EPCUID[i] = new BraviNor.palEpcUid.Sw();
                                    // The EPC UID layer is a further software layer on the same
                                    // slot HAL. Slot 0 and the cloned array are later published as
                                    // m_iso3_EPCUID and m_iso3s_EPCUID.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_EPCUID[i].Init(CommObjects.Instance.m_halRd70x[i]));
                                    CommObjects.Instance.m_iso3Sw_ISO15693[i] = new BraviNor.palSli15693.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_ISO15693[i].Init(CommObjects.Instance.m_halRd70x[i]));
                                    CommObjects.Instance.m_icodeSw[i] = new BraviNor.palSli15693.Sw();
                                    // m_icodeSw[i] has the same type as m_iso3Sw_ISO15693[i] and
                                    // sits on the same HAL, but it is a second instance. The ICODE
                                    // application layer is built on this one, while
                                    // m_iso3Sw_ISO15693 is published on its own as
                                    // m_iso3_ISO15693.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_icodeSw[i].Init(CommObjects.Instance.m_halRd70x[i]));
                                    CommObjects.Instance.m_iso18000Sw[i] = new BraviNor.palI18000p3m3.Sw();
                                    // The 18000-3 mode 3 layer must be initialised before
                                    // m_alICodeILTSw[i], which receives it as its only argument.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso18000Sw[i].Init(CommObjects.Instance.m_halRd70x[i]));
                                    CommObjects.Instance.m_alICodeSw[i] = new BraviNor.alICode.Sw();
                                    // The ICODE application layer uses the ICODE crypto and RNG
                                    // objects, not the PP ones, so ICODE sessions draw from their
                                    // own random sequence.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_alICodeSw[i].Init(CommObjects.Instance.m_icodeSw[i], m_cryptICODEEnc, m_cryptICODERng, m_keystoreSw));
                                    CommObjects.Instance.m_alICodeILTSw[i] = new BraviNor.alI18000p3m3.Sw();
                                    // The ILT application layer takes neither a key store nor
                                    // crypto objects; it only wraps the slot's 18000-3 mode 3
                                    // layer.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_alICodeILTSw[i].Init(CommObjects.Instance.m_iso18000Sw[i]));
                                    CommObjects.Instance.m_mifareSw[i] = new BraviNor.palMifare.Sw();
                                    // The MIFARE layer needs both the HAL and the ISO 14443-4
                                    // layer, so m_iso4Sw[i] must be built before this line.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifareSw[i].Init(CommObjects.Instance.m_halRd70x[i], CommObjects.Instance.m_iso4Sw[i]));
                                    CommObjects.Instance.m_mfcSw[i] = new BraviNor.alMfc.Sw();
                                    // m_mfcSw takes only the slot's MIFARE layer and the software
                                    // key store, so its keys come from m_keystoreSw and it uses
                                    // none of the PP crypto objects.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfcSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw));
                                    CommObjects.Instance.m_mfulSw[i] = new BraviNor.alMful.Sw();
                                    // m_mfulSw and m_ntagi2cSw are separate instances of the same
                                    // type with identical Init arguments. Both draw on the shared
                                    // m_cryptPPEnc and m_cryptPPRng and are published under
                                    // different CommObjects names.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                    // The nano variant is initialised without a key store or
                                    // crypto objects, so it can only run plain commands.
                                    CommObjects.Instance.m_mfulSw_nano[i] = new BraviNor.alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw_nano[i].Init(CommObjects.Instance.m_mifareSw[i]));
                                    CommObjects.Instance.m_ntagi2cSw[i] = new BraviNor.alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_ntagi2cSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                    CommObjects.Instance.m_mfpSw[i] = new BraviNor.alMfp.Sw();
                                    CommObjects.Instance.m_mfpEv1Sw[i] = new BraviNor.alMfpEv1.Sw();
                                    // Two VCA objects are made per slot: m_vcaSwmfp is paired with
                                    // m_mfpSw and m_vcaSwmfpev1 with m_mfpEv1Sw. Each is linked to
                                    // its layer only after that layer's Init has run.
                                    CommObjects.Instance.m_vcaSwmfp[i] = new BraviNor.alVca.Sw();
                                    // The two 0x0F arguments are passed unchanged for every VCA
                                    // instance in this file.
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfp[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    // From here on in this loop, the CheckSuccess results are not
                                    // assigned to rwdData, so a successful call here does not
                                    // replace the object that OpenReader returns.
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv));
                                    // SetApplicationType reads m_mfpSw[i].m_pDataParams, so it
                                    // must come after the MFP Init on the previous line.
                                    CommObjects.Instance.m_vcaSwmfp[i].SetApplicationType(CommObjects.Instance.m_mfpSw[i].m_pDataParams);
                                    CommObjects.Instance.m_vcaSwmfpev1[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfpev1[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i] = new BraviNor.TMIUtils();
                                    // All 15 MFP EV1 TMI helpers share the single TMIBufferEv2.
                                    // The length passed is one less than the buffer size: a
                                    // 1024-byte buffer is announced as 1023.
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    // MFP EV1 takes the VCA object and the TMI helper in its Init.
                                    // The two calls that follow link both ways, so all three
                                    // objects must exist before this line.
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpEv1Sw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv, CommObjects.Instance.m_TMIUtilmfpev1s[i], CommObjects.Instance.m_vcaSwmfpev1[i]));
                                    CommObjects.Instance.m_vcaSwmfpev1[i].SetApplicationType(CommObjects.Instance.m_mfpEv1Sw[i].m_pDataParams);
                                    CommObjects.Instance.m_mfpEv1Sw[i].SetVCAParams(CommObjects.Instance.m_vcaSwmfpev1[i].m_pDataParams);
                                }
                                // The hardware key store is bound to slot 0 only.
                                m_keystoreRd70x.Init(CommObjects.Instance.m_halRd70x[0]);
                                // m_Bal is the back end other code sees as active. In the RD70x
                                // case it is the USB back end that CloseReader later closes.
                                CommObjects.Instance.m_Bal = m_balRd70xUsbWin;
                                // m_hal is slot 0's HAL. The protocol settings, field reset and
                                // timing settings after the switch all go through it, never
                                // through the other 14 slots.
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halRd70x[0];
                                // Clone copies the array of references, not the HAL objects.
                                // m_hals[i] and m_halRd70x[i] are the same object.
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halRd70x.Clone();
                                // Each object is registered with a 1024 argument, both as the
                                // slot-0 instance and as the whole array.
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                // Both the single object and the whole array are registered, so
                                // slot 0's HAL takes part in log registration twice: once alone
                                // and once as element 0 of m_hals.
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);
                                // Init the Commobjects reader instances

                                CommObjects.Instance.m_hal_Hw = CommObjects.Instance.m_halRd70x[0];
                                CommObjects.Instance.m_hals_Hw = (Hal.Generic[])CommObjects.Instance.m_halRd70x.Clone();
                                // Both the private crypto fields and their CommObjects
                                // counterparts are registered. The constructor stored m_cryptPPMac
                                // and m_cryptPPEnc in CommObjects, so the last two registrations
                                // name the same objects as the first and third, unless other code
                                // has replaced those CommObjects fields.
                                CommObjects.Instance.m_log.Register(m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPDiv, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPEnc, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPRng, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPEnc, 1024);


                                // The DESFire-family layers are built in a second loop because
                                // their Init takes m_hals[i], which only exists once m_hals has
                                // been cloned above.
                                for (int i = 0; i < 15; i++)
                                {
                                    // The DESFire-family layers receive m_hals[i] as their last
                                    // argument. That is slot i's own HAL, reached through the
                                    // cloned array made just before this loop.
                                    CommObjects.Instance.m_mfdfSw[i] = new BraviNor.alMfdf.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_mfdfSwev2[i] = new BraviNor.alMfdfEv2.Sw();
                                    CommObjects.Instance.m_TMIUtilEv2s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_vcaSwev2[i] = new BraviNor.alVca.Sw();
                                    CommObjects.Instance.m_vcaSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F);
                                    // EV2 reuses TMIBufferEv2, the same buffer the MFP EV1 helpers
                                    // were given.
                                    CommObjects.Instance.m_TMIUtilEv2s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    // The EV2 layer gets the slot's MIFARE layer, its own TMI
                                    // helper and VCA object, and slot i's HAL. Its VCA object was
                                    // initialised on the same MIFARE layer two lines earlier.
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilEv2s[i], CommObjects.Instance.m_vcaSwev2[i], CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_vcaSwev2[i].SetApplicationType(CommObjects.Instance.m_mfdfSwev2[i].m_pDataParams);
                                    CommObjects.Instance.m_mfdfSwev2[i].SetVCAParams(CommObjects.Instance.m_vcaSwev2[i].m_pDataParams);
                                    CommObjects.Instance.m_mfSwntag413DNA[i] = new BraviNor.alMifarePrimeNtag.Sw();
                                    CommObjects.Instance.m_TMIUtilntag413DNAS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilntag413DNAS[i].Init(CommObjects.Instance.TMIBufferntag413DNA, (uint)(CommObjects.Instance.TMIBufferntag413DNA.Length - 1));
                                    // The NTAG 413 layer uses its own buffer, TMIBufferntag413DNA,
                                    // and that buffer is shared by all 15 slots, in the same way
                                    // TMIBufferEv2 is shared by the EV2 and MFP EV1 helpers.
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag413DNA[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag413DNAS[i], CommObjects.Instance.m_hals[i]));
                                    // For Light   
                                    CommObjects.Instance.m_mfSwdfLight[i] = new alMfdfLight.Sw();
                                    // These two assignments repeat on every pass. The Light layer
                                    // below is bound to m_mifareSw[0] in all 15 slots, not to
                                    // m_mifareSw[i].
                                    CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                    // Cloning inside the loop rebuilds m_mifares on every pass;
                                    // only the last pass's copy remains. The publish step after
                                    // this loop assigns both fields again.
                                    CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                    CommObjects.Instance.m_TMIUtildfLightS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtildfLightS[i].Init(CommObjects.Instance.TMIBufferdfLight, (uint)(CommObjects.Instance.TMIBufferdfLight.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwdfLight[i].Init(CommObjects.Instance.m_mifare, m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtildfLightS[i], CommObjects.Instance.m_hals[i]));

                                    CommObjects.Instance.m_mfSwntag424DNA[i] = new alMfNtag42XDna.Sw();
                                    CommObjects.Instance.m_TMIUtilntag424DNAS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilntag424DNAS[i].Init(CommObjects.Instance.TMIBufferntag424DNA, (uint)(CommObjects.Instance.TMIBufferntag424DNA.Length - 1));
                                    // The NTAG 424 layer has its own shared buffer,
                                    // TMIBufferntag424DNA, and is bound to m_mifareSw[i] like the
                                    // other layers in this loop, not to m_mifare.
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag424DNA[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag424DNAS[i], CommObjects.Instance.m_hals[i]));
                                }

                                // The software ISO 14443-3A layer is published on this reader. The
                                // RD71x branch publishes its hardware layer instead.
                                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Sw[0];
                                // m_iso3s is a copy of the reference array. Replacing an element
                                // of m_iso3s later does not change m_iso3Sw, but both arrays point
                                // at the same layer objects.
                                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s, 1024);

                                // On RD70x the published 15693 layer is the software
                                // m_iso3Sw_ISO15693, not m_icodeSw, although both wrap the same
                                // slot HAL.
                                CommObjects.Instance.m_iso3_ISO15693 = CommObjects.Instance.m_iso3Sw_ISO15693[0];
                                CommObjects.Instance.m_iso3s_ISO15693 = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_iso3Sw_ISO15693.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_ISO15693, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_ISO15693, 1024);

                                CommObjects.Instance.m_iso4 = CommObjects.Instance.m_iso4Sw[0];
                                CommObjects.Instance.m_iso4s = (BraviNor.palI14443p4.Generic[])CommObjects.Instance.m_iso4Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4s, 1024);

                                CommObjects.Instance.m_iso4a = CommObjects.Instance.m_iso4aSw[0];
                                CommObjects.Instance.m_iso4as = (BraviNor.palI14443p4a.Generic[])CommObjects.Instance.m_iso4aSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4a, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4as, 1024);

                                CommObjects.Instance.m_iso3_EPCUID = CommObjects.Instance.m_iso3Sw_EPCUID[0];
                                CommObjects.Instance.m_iso3s_EPCUID = (BraviNor.palEpcUid.Generic[])CommObjects.Instance.m_iso3Sw_EPCUID.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_EPCUID, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_EPCUID, 1024);

                                // The 18000-3 mode 3 layer is published by the RD70x, RD71x and
                                // PN7462AU opens. The RC523, RC663 and simulator opens leave
                                // m_iso18000 and m_iso18000s as they were.
                                CommObjects.Instance.m_iso18000 = CommObjects.Instance.m_iso18000Sw[0];
                                CommObjects.Instance.m_iso18000s = (BraviNor.palI18000p3m3.Generic[])CommObjects.Instance.m_iso18000Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso18000, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso18000s, 1024);

                                // This repeats the assignments made on every pass of the Light
                                // loop. The clone made here is the m_mifares copy that other code
                                // finally sees.
                                CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifare, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifares, 1024);

                                CommObjects.Instance.m_mfc = CommObjects.Instance.m_mfcSw[0];
                                CommObjects.Instance.m_mfcs = (BraviNor.alMfc.Generic[])CommObjects.Instance.m_mfcSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfc, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfcs, 1024);

                                // m_mful, m_mful_nano and m_ntagi2c are three separate arrays of
                                // the same layer type. Each gets its own slot-0 field and its own
                                // cloned array.
                                CommObjects.Instance.m_mful = CommObjects.Instance.m_mfulSw[0];
                                CommObjects.Instance.m_mfuls = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls, 1024);

                                CommObjects.Instance.m_mful_nano = CommObjects.Instance.m_mfulSw_nano[0];
                                CommObjects.Instance.m_mfuls_nano = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw_nano.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful_nano, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls_nano, 1024);

                                CommObjects.Instance.m_ntagi2c = CommObjects.Instance.m_ntagi2cSw[0];
                                CommObjects.Instance.m_ntagi2cs = (BraviNor.alMful.Generic[])CommObjects.Instance.m_ntagi2cSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2c, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2cs, 1024);

                                CommObjects.Instance.m_mfdf = CommObjects.Instance.m_mfdfSw[0];
                                CommObjects.Instance.m_mfdfs = (BraviNor.alMfdf.Generic[])CommObjects.Instance.m_mfdfSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdf, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfs, 1024);

                                // m_icode is the second 15693 instance, the one the ICODE
                                // application layer wraps; m_iso3_ISO15693 is the other one.
                                CommObjects.Instance.m_icode = CommObjects.Instance.m_icodeSw[0];
                                CommObjects.Instance.m_icodes = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_icodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icodes, 1024);

                                CommObjects.Instance.m_alICode = CommObjects.Instance.m_alICodeSw[0];
                                CommObjects.Instance.m_alICodes = (BraviNor.alICode.Generic[])CommObjects.Instance.m_alICodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodes, 1024);

                                CommObjects.Instance.m_alICodeILT = CommObjects.Instance.m_alICodeILTSw[0];
                                CommObjects.Instance.m_alICodeILTs = (BraviNor.alI18000p3m3.Generic[])CommObjects.Instance.m_alICodeILTSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodeILT, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodeILTs, 1024);


                                // Only the MFP and MFP EV1 layers themselves are published. Their
                                // VCA objects and the MFP EV1 TMI helpers stay reachable through
                                // the CommObjects arrays, but on this reader they are not assigned
                                // to single fields such as m_vcammfp or m_TMIUtilmfpev1.
                                CommObjects.Instance.m_mfp = CommObjects.Instance.m_mfpSw[0];
                                CommObjects.Instance.m_mfps = (BraviNor.alMfp.Generic[])CommObjects.Instance.m_mfpSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfp, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfps, 1024);

                                CommObjects.Instance.m_mfpEv1 = CommObjects.Instance.m_mfpEv1Sw[0];
                                CommObjects.Instance.m_mfpEv1s = (BraviNor.alMfpEv1.Generic[])CommObjects.Instance.m_mfpEv1Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1s, 1024);

                                // The EV2 VCA objects are likewise not published here; only the
                                // simulator open sets m_vcaev2 and m_vcasev2.
                                CommObjects.Instance.m_mfdfev2 = CommObjects.Instance.m_mfdfSwev2[0];
                                CommObjects.Instance.m_mfdfsev2 = (BraviNor.alMfdfEv2.Generic[])CommObjects.Instance.m_mfdfSwev2.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfev2, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfsev2, 1024);

                                CommObjects.Instance.m_mfdfLight = CommObjects.Instance.m_mfSwdfLight[0];
                                CommObjects.Instance.m_mfsdfLight = (BraviNor.alMfdfLight.Generic[])CommObjects.Instance.m_mfSwdfLight.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfLight, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsdfLight, 1024);

                                // Only the Light TMI helper is registered for logging. The 413 and
                                // 424 helpers are published without registration.
                                CommObjects.Instance.m_TMIUtildfLight = CommObjects.Instance.m_TMIUtildfLightS[0];
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_TMIUtildfLight, 1024);

                                CommObjects.Instance.m_mfntag413DNA = CommObjects.Instance.m_mfSwntag413DNA[0];
                                CommObjects.Instance.m_mfsntag413DNA = (BraviNor.alMifarePrimeNtag.Generic[])CommObjects.Instance.m_mfSwntag413DNA.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfntag413DNA, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsntag413DNA, 1024);

                                // Only slot 0's 413 TMI helper goes into the single field. The
                                // other slots' helpers are reached through m_TMIUtilntag413DNAS.
                                CommObjects.Instance.m_TMIUtilntag413DNA = CommObjects.Instance.m_TMIUtilntag413DNAS[0];


                                CommObjects.Instance.m_mfntag424DNA = CommObjects.Instance.m_mfSwntag424DNA[0];
                                CommObjects.Instance.m_mfsntag424DNA = (BraviNor.alMfNtag42XDna.Generic[])CommObjects.Instance.m_mfSwntag424DNA.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfntag424DNA, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsntag424DNA, 1024);

                                CommObjects.Instance.m_TMIUtilntag424DNA = CommObjects.Instance.m_TMIUtilntag424DNAS[0];


                                // The same m_keystoreSw object is published under two names.
                                // m_keystoreRd70x is the hardware store that was bound to slot 0
                                // before the publish steps.
                                CommObjects.Instance.m_keystore = m_keystoreSw;
                                CommObjects.Instance.m_keystoreSw = m_keystoreSw;
                                CommObjects.Instance.m_keystoreRd70x = m_keystoreRd70x;
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystore, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreSw, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreRd70x, 1024);
                            }
                            else
                            {
                                // NonX builds only a HAL and a hardware 14443-3A layer per slot,
                                // so only m_Bal, m_hal and m_hals are republished. Every other
                                // CommObjects field keeps the object from the previous full open,
                                // including m_iso3 and the application layers.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halRd70x[i] = new Rd70x();
                                    // NonX uses half-size buffers: 512 / 2 = 256 bytes.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRd70x[i].Init(m_balRd70xUsbWin, INITIALSIZE/2, INITIALSIZE/2));
                                    // In NonX each slot HAL is registered on its own. The full
                                    // path registers only slot 0 and the cloned array.
                                    CommObjects.Instance.m_log.Register(CommObjects.Instance.m_halRd70x[i], 1024);
                                    CommObjects.Instance.m_iso3Rd70x[i] = new BraviNor.palI14443p3a.Rd70x();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Rd70x[i].Init(CommObjects.Instance.m_halRd70x[i]));

                                }
                                CommObjects.Instance.m_Bal = m_balRd70xUsbWin;
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halRd70x[0];
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halRd70x.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);

                            }

                            // The port is opened only after every layer has been initialised
                            // against the BAL.
                            rwdData = AccessRwdDao.CheckSuccess(m_balRd70xUsbWin.OpenPort());

                            //For Light
                          
                            CommObjects.Instance.m_mfdfLight.SetConfig(0xA2, 1);

                            //For DNA
                      
                            CommObjects.Instance.m_mfntag413DNA.SetConfig(0xA2, 1);

                            // The RD70x firmware string is read from slot 0. It is decoded after
                            // the switch, since the RD70x reader is identified as Pegoda_RD701.
                            CommObjects.Instance.m_halRd70x[0].Cmd_PcdGetFwVersion(out firmware_version);

                            // The status of the firmware read is not checked. If it leaves
                            // firmware_version null or empty, the decoding after the switch is
                            // skipped and no "Firmware Version" entry is added.
                            break;
                        // RD71x open order: PC/SC Init (which also returns a firmware array),
                        // SetPort, key store, the two EMVCo options, then OpenPort. After that
                        // come the 15 slots, the slot-0 key store and CID manager, the publish
                        // steps, and finally reader init and status reads on slot 0. The NonX flag
                        // is not checked in this branch, so the full stack is always built.
                        case "RD71x":

                            //RD710

                            rwdData = AccessRwdDao.CheckSuccess(m_balPcscWin.Init(out firmware_version));
                            // The port is the selected name with its first seven characters
                            // removed, as computed by the prefix handling.
                            rwdData = AccessRwdDao.CheckSuccess(m_balPcscWin.SetPort(port_num));
                            // The key store is re-initialised after the PC/SC back end is set up
                            // but before its port opens. Unlike the serial families, no key is
                            // loaded into it here.
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.Init(256, 3, 16));
                            // Both EMVCo options are set before OpenPort, with the values 2 and 4
                            // passed as given.
                            rwdData = AccessRwdDao.CheckSuccess(m_balPcscWin.SetConfig(PcscWin.Config.EMVCoSupport, 2));
                            rwdData = AccessRwdDao.CheckSuccess(m_balPcscWin.SetConfig(PcscWin.Config.EMVCoStartField, 4));
                            // Unlike the other readers, the PC/SC port is opened before the HALs
                            // are built. This is because Cmd_InitReader and Cmd_RD_GetReaderStatus
                            // are sent at the end of this branch.
                            rwdData = AccessRwdDao.CheckSuccess(m_balPcscWin.OpenPort());
                            for (int i = 0; i < 15; i++)
                            {
                                // Every RD71x HAL is created on the PC/SC back end that is already
                                // open.
                                CommObjects.Instance.m_halRd71x[i] = new Hal.Rd710();
                                // The 0x00 argument is passed the same way to the PN7462AU DUT
                                // HAL.
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRd71x[i].Init(m_balPcscWin, 0x00, INITIALSIZE, INITIALSIZE));
                                CommObjects.Instance.m_iso3Rd71x[i] = new BraviNor.palI14443p3a.Rd710();
                                // The hardware 14443-3A layer of each slot is what becomes m_iso3
                                // and m_iso3s. The software m_iso3Sw built next is kept only in
                                // its CommObjects array.
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Rd71x[i].Init(CommObjects.Instance.m_halRd71x[i]));
                                CommObjects.Instance.m_iso3Sw[i] = new BraviNor.palI14443p3a.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw[i].Init(CommObjects.Instance.m_halRd71x[i]));
                                CommObjects.Instance.m_iso3Rd71x_ISO15693[i] = new BraviNor.palSli15693.Rd71x();
                                // RD71x uses a hardware 15693 layer for m_iso3_ISO15693, while the
                                // ICODE application layer is still built on the software
                                // m_icodeSw.
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Rd71x_ISO15693[i].Init(CommObjects.Instance.m_halRd71x[i]));
                                CommObjects.Instance.m_icodeSw[i] = new BraviNor.palSli15693.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_icodeSw[i].Init(CommObjects.Instance.m_halRd71x[i]));
                                CommObjects.Instance.m_iso18000Sw[i] = new BraviNor.palI18000p3m3.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso18000Sw[i].Init(CommObjects.Instance.m_halRd71x[i]));
                                CommObjects.Instance.m_alICodeSw[i] = new BraviNor.alICode.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_alICodeSw[i].Init(CommObjects.Instance.m_icodeSw[i], m_cryptICODEEnc, m_cryptICODERng, m_keystoreSw));
                                CommObjects.Instance.m_alICodeILTSw[i] = new BraviNor.alI18000p3m3.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_alICodeILTSw[i].Init(CommObjects.Instance.m_iso18000Sw[i]));
                                CommObjects.Instance.m_iso3Sw_EPCUID[i] = new BraviNor.palEpcUid.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_EPCUID[i].Init(CommObjects.Instance.m_halRd71x[i]));
                                CommObjects.Instance.m_iso4aSw[i] = new BraviNor.palI14443p4a.Sw();
                                // Here the 14443-4A layer is built before the 14443-4 layer. Both
                                // must exist before the two MIFARE layers below.
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4aSw[i].Init(CommObjects.Instance.m_halRd71x[i]));
                                CommObjects.Instance.m_iso4Sw[i] = new BraviNor.palI14443p4.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4Sw[i].Init(CommObjects.Instance.m_halRd71x[i]));
                                // A second MIFARE layer per slot exists only on RD71x. Of the
                                // layers built here, only the MFP EV1 VCA object is built on it.
                                CommObjects.Instance.m_mifareSw_mfp[i] = new BraviNor.palMifare.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifareSw_mfp[i].Init(CommObjects.Instance.m_halRd71x[i], CommObjects.Instance.m_iso4Sw[i]));
                                CommObjects.Instance.m_mifareSw[i] = new BraviNor.palMifare.Sw();
                                // This ordinary MIFARE layer uses the same HAL and 14443-4 layer
                                // as m_mifareSw_mfp. Every application layer in this loop except
                                // the MFP EV1 VCA object is built on this one.
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifareSw[i].Init(CommObjects.Instance.m_halRd71x[i], CommObjects.Instance.m_iso4Sw[i]));
                                CommObjects.Instance.m_mfcSw[i] = new BraviNor.alMfc.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfcSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw));
                                CommObjects.Instance.m_mfulSw[i] = new BraviNor.alMful.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                CommObjects.Instance.m_mfulSw_nano[i] = new BraviNor.alMful.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw_nano[i].Init(CommObjects.Instance.m_mifareSw[i]));
                                CommObjects.Instance.m_ntagi2cSw[i] = new BraviNor.alMful.Sw();
                                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_ntagi2cSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                CommObjects.Instance.m_mfpSw[i] = new BraviNor.alMfp.Sw();
                                CommObjects.Instance.m_mfpEv1Sw[i] = new BraviNor.alMfpEv1.Sw();
                                // On RD71x the MFP layer is initialised before its VCA object, the
                                // reverse of the RD70x order. SetApplicationType still runs after
                                // both Init calls.
                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv));
                                CommObjects.Instance.m_vcaSwmfp[i] = new BraviNor.alVca.Sw();
                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfp[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                CommObjects.Instance.m_vcaSwmfp[i].SetApplicationType(CommObjects.Instance.m_mfpSw[i].m_pDataParams);
                                CommObjects.Instance.m_vcaSwmfpev1[i] = new BraviNor.alVca.Sw();
                                // The MFP EV1 VCA object is bound to m_mifareSw_mfp[i], while the
                                // MFP EV1 layer it is linked to uses m_mifareSw[i]. Both MIFARE
                                // layers sit on the same HAL and 14443-4 layer.
                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfpev1[i].Init(CommObjects.Instance.m_mifareSw_mfp[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                CommObjects.Instance.m_TMIUtilmfpev1s[i] = new BraviNor.TMIUtils();
                                CommObjects.Instance.m_TMIUtilmfpev1s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));



                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpEv1Sw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv, CommObjects.Instance.m_TMIUtilmfpev1s[i], CommObjects.Instance.m_vcaSwmfpev1[i]));
                                CommObjects.Instance.m_vcaSwmfpev1[i].SetApplicationType(CommObjects.Instance.m_mfpEv1Sw[i].m_pDataParams);
                                CommObjects.Instance.m_mfpEv1Sw[i].SetVCAParams(CommObjects.Instance.m_vcaSwmfpev1[i].m_pDataParams);

                            }

                            // The hardware key store is bound to slot 0 only, as on RD70x.
                            m_keystoreRd71x.Init(CommObjects.Instance.m_halRd71x[0]);
                            //Add for CidManager
                            rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_cidManagerRd71x.Init(CommObjects.Instance.m_halRd71x[0]));
                            // The CID manager exists only on the RD71x path. It is bound to slot
                            // 0's HAL and registered, but never recreated, so the same CommObjects
                            // instance is initialised again on each RD71x open.
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cidManagerRd71x, 1024);

                            // RD71x publishes its back end as m_PCSCWin. m_Bal is not touched
                            // here, so it still names whatever back end a previous open set.
                            CommObjects.Instance.m_PCSCWin = m_balPcscWin;

                            CommObjects.Instance.m_hal = CommObjects.Instance.m_halRd71x[0];
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                            CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halRd71x.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);
                            //Init the Comobjects reader instance
                            CommObjects.Instance.m_hal_Hw = CommObjects.Instance.m_halRd71x[0];
                            CommObjects.Instance.m_hals_Hw = (Hal.Generic[])CommObjects.Instance.m_halRd71x.Clone();
                            CommObjects.Instance.m_log.Register(m_cryptPPMac, 1024);
                            CommObjects.Instance.m_log.Register(m_cryptPPDiv, 1024);
                            CommObjects.Instance.m_log.Register(m_cryptPPEnc, 1024);
                            CommObjects.Instance.m_log.Register(m_cryptPPRng, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPMac, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPEnc, 1024);


                            // This DESFire-family loop matches the RD70x one, with m_hals now
                            // holding the RD71x HALs, so each layer gets the HAL of its own slot.
                            for (int i = 0; i < 15; i++)
                            {
                                CommObjects.Instance.m_mfdfSw[i] = new BraviNor.alMfdf.Sw();
                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, CommObjects.Instance.m_hals[i]));
                                CommObjects.Instance.m_mfdfSwev2[i] = new BraviNor.alMfdfEv2.Sw();
                                CommObjects.Instance.m_vcaSwev2[i] = new BraviNor.alVca.Sw();
                                CommObjects.Instance.m_TMIUtilEv2s[i] = new BraviNor.TMIUtils();
                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                CommObjects.Instance.m_TMIUtilEv2s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));

                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilEv2s[i], CommObjects.Instance.m_vcaSwev2[i], CommObjects.Instance.m_hals[i]));
                                CommObjects.Instance.m_vcaSwev2[i].SetApplicationType(CommObjects.Instance.m_mfdfSwev2[i].m_pDataParams);
                                CommObjects.Instance.m_mfdfSwev2[i].SetVCAParams(CommObjects.Instance.m_vcaSwev2[i].m_pDataParams);
                                CommObjects.Instance.m_mfSwntag413DNA[i] = new BraviNor.alMifarePrimeNtag.Sw();
                                CommObjects.Instance.m_TMIUtilntag413DNAS[i] = new BraviNor.TMIUtils();
                                CommObjects.Instance.m_TMIUtilntag413DNAS[i].Init(CommObjects.Instance.TMIBufferntag413DNA, (uint)(CommObjects.Instance.TMIBufferntag413DNA.Length - 1));
                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag413DNA[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag413DNAS[i], CommObjects.Instance.m_hals[i]));
                                // For Light   
                                CommObjects.Instance.m_mfSwdfLight[i] = new alMfdfLight.Sw();
                                CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                CommObjects.Instance.m_TMIUtildfLightS[i] = new BraviNor.TMIUtils();
                                CommObjects.Instance.m_TMIUtildfLightS[i].Init(CommObjects.Instance.TMIBufferdfLight, (uint)(CommObjects.Instance.TMIBufferdfLight.Length - 1));
                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwdfLight[i].Init(CommObjects.Instance.m_mifare, m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtildfLightS[i], CommObjects.Instance.m_hals[i]));

                                CommObjects.Instance.m_mfSwntag424DNA[i] = new alMfNtag42XDna.Sw();
                                CommObjects.Instance.m_TMIUtilntag424DNAS[i] = new BraviNor.TMIUtils();
                                CommObjects.Instance.m_TMIUtilntag424DNAS[i].Init(CommObjects.Instance.TMIBufferntag424DNA, (uint)(CommObjects.Instance.TMIBufferntag424DNA.Length - 1));
                                AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag424DNA[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag424DNAS[i], CommObjects.Instance.m_hals[i]));
                            }

                            CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Rd71x[0];
                            CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Rd71x.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s, 1024);

                            CommObjects.Instance.m_iso3_ISO15693 = CommObjects.Instance.m_iso3Rd71x_ISO15693[0];
                            CommObjects.Instance.m_iso3s_ISO15693 = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_iso3Rd71x_ISO15693.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_ISO15693, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_ISO15693, 1024);


                            // The EPC UID layer stays a software layer on RD71x, as on RD70x,
                            // RC523, RC663 and PN7462AU.
                            CommObjects.Instance.m_iso3_EPCUID = CommObjects.Instance.m_iso3Sw_EPCUID[0];
                            CommObjects.Instance.m_iso3s_EPCUID = (BraviNor.palEpcUid.Generic[])CommObjects.Instance.m_iso3Sw_EPCUID.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_EPCUID, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_EPCUID, 1024);

                            CommObjects.Instance.m_iso4a = CommObjects.Instance.m_iso4aSw[0];
                            CommObjects.Instance.m_iso4as = (BraviNor.palI14443p4a.Generic[])CommObjects.Instance.m_iso4aSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4a, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4as, 1024);

                            CommObjects.Instance.m_iso4 = CommObjects.Instance.m_iso4Sw[0];
                            CommObjects.Instance.m_iso4s = (BraviNor.palI14443p4.Generic[])CommObjects.Instance.m_iso4Sw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4s, 1024);

                            CommObjects.Instance.m_iso18000 = CommObjects.Instance.m_iso18000Sw[0];
                            CommObjects.Instance.m_iso18000s = (BraviNor.palI18000p3m3.Generic[])CommObjects.Instance.m_iso18000Sw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso18000, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso18000s, 1024);


                            CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                            CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifare, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifares, 1024);

                            CommObjects.Instance.m_mfc = CommObjects.Instance.m_mfcSw[0];
                            CommObjects.Instance.m_mfcs = (BraviNor.alMfc.Generic[])CommObjects.Instance.m_mfcSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfc, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfcs, 1024);

                            CommObjects.Instance.m_mful = CommObjects.Instance.m_mfulSw[0];
                            CommObjects.Instance.m_mfuls = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls, 1024);

                            CommObjects.Instance.m_mful_nano = CommObjects.Instance.m_mfulSw_nano[0];
                            CommObjects.Instance.m_mfuls_nano = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw_nano.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful_nano, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls_nano, 1024);

                            CommObjects.Instance.m_mfdf = CommObjects.Instance.m_mfdfSw[0];
                            CommObjects.Instance.m_mfdfs = (BraviNor.alMfdf.Generic[])CommObjects.Instance.m_mfdfSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdf, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfs, 1024);

                            CommObjects.Instance.m_ntagi2c = CommObjects.Instance.m_ntagi2cSw[0];
                            CommObjects.Instance.m_ntagi2cs = (BraviNor.alMful.Generic[])CommObjects.Instance.m_ntagi2cSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2c, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2cs, 1024);

                            CommObjects.Instance.m_icode = CommObjects.Instance.m_icodeSw[0];
                            CommObjects.Instance.m_icodes = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_icodeSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icode, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icodes, 1024);

                            CommObjects.Instance.m_alICode = CommObjects.Instance.m_alICodeSw[0];
                            CommObjects.Instance.m_alICodes = (BraviNor.alICode.Generic[])CommObjects.Instance.m_alICodeSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICode, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodes, 1024);

                            CommObjects.Instance.m_alICodeILT = CommObjects.Instance.m_alICodeILTSw[0];
                            CommObjects.Instance.m_alICodeILTs = (BraviNor.alI18000p3m3.Generic[])CommObjects.Instance.m_alICodeILTSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodeILT, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodeILTs, 1024);

                            CommObjects.Instance.m_mfp = CommObjects.Instance.m_mfpSw[0];
                            CommObjects.Instance.m_mfps = (BraviNor.alMfp.Generic[])CommObjects.Instance.m_mfpSw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfp, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfps, 1024);

                            CommObjects.Instance.m_mfpEv1 = CommObjects.Instance.m_mfpEv1Sw[0];
                            CommObjects.Instance.m_mfpEv1s = (BraviNor.alMfpEv1.Generic[])CommObjects.Instance.m_mfpEv1Sw.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1s, 1024);

                            CommObjects.Instance.m_mfdfev2 = CommObjects.Instance.m_mfdfSwev2[0];
                            CommObjects.Instance.m_mfdfsev2 = (BraviNor.alMfdfEv2.Generic[])CommObjects.Instance.m_mfdfSwev2.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfev2, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfsev2, 1024);

                            CommObjects.Instance.m_mfntag413DNA = CommObjects.Instance.m_mfSwntag413DNA[0];
                            CommObjects.Instance.m_mfsntag413DNA = (BraviNor.alMifarePrimeNtag.Generic[])CommObjects.Instance.m_mfSwntag413DNA.Clone();
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfntag413DNA, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsntag413DNA, 1024);

                            CommObjects.Instance.m_TMIUtilntag413DNA = CommObjects.Instance.m_TMIUtilntag413DNAS[0];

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

                            CommObjects.Instance.m_TMIUtilntag424DNA = CommObjects.Instance.m_TMIUtilntag424DNAS[0];


                            CommObjects.Instance.m_keystore = m_keystoreSw;
                            CommObjects.Instance.m_keystoreSw = m_keystoreSw;
                            // Slot 0's hardware store is published as m_keystoreRd71x.
                            // m_keystoreRd70x keeps whatever an earlier RD70x open set.
                            CommObjects.Instance.m_keystoreRd71x = m_keystoreRd71x;
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystore, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreSw, 1024);
                            CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreRd71x, 1024);

                            // Both reader commands go to slot 0's HAL only. The firmware array
                            // returned by the PC/SC Init is overwritten by the status read that
                            // follows, so the later decoding sees only the status read's bytes.
                            rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRd71x[0].Cmd_InitReader());
                            // The firmware bytes read here are used by the Pegoda 2 decoding after
                            // the switch. That decoding uses bytes 3 to 5.
                            rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRd71x[0].Cmd_RD_GetReaderStatus(out firmware_version));

                            // Only this branch and the simulator raise the interface-opened event.
                            // RD71x passes true and the simulator passes false.
                            OnInterfaceOpened(new SamInterfaceOpenedEventArgs(true));
                            // OnInterfaceOpened runs before these two SetConfig calls on RD71x,
                            // whereas the simulator branch calls it after its own SetConfig calls.
                            // The results of these two calls are not passed to CheckSuccess.
                            CommObjects.Instance.m_mfntag413DNA.SetConfig(0xA2, 1);
                            CommObjects.Instance.m_mfdfLight.SetConfig(0xA2, 1);

                            break;
                        // RC523 open order: set the serial port, re-initialise the key store and
                        // load key entry 0, then build the slots or NonX HALs and publish them.
                        // After that: open the port, write register 0x37 with one retry, then set
                        // the FeliCaBitRate and RcVersionHW options that CloseReader reverses.
                        case "RC523":


                            // The serial port is set before the key store is built, but it is
                            // opened only at the end of the branch.
                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.SetPort(port_num));
                            //RC523
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.Init(256, 3, 16));
                            // Entry 0 is formatted as KEY_A first, and a key of the same type is
                            // then written into that entry at position 0, version 0.
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.FormatKeyEntry(0, BraviNor.KeyStore.KeyType.KEY_A));
                            // Key entry 0, version 0 is loaded with the six-byte value shown, as a
                            // KEY_A. Any layer that uses key 0 finds it there.
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.SetKeyAtPos(0, 0, BraviNor.KeyStore.KeyType.KEY_A, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0));

                            if (!nonx)
                            {
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halRc523[i] = new Rc523();
                                    // The RC523 HAL takes the key store directly, and its buffers
                                    // are 256 bytes.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRc523[i].Init(m_balSerialWin, m_keystoreSw, 256, 256));
                                    CommObjects.Instance.m_iso3Sw[i] = new BraviNor.palI14443p3a.Sw();
                                    // All RC523 protocol layers are software layers on the slot
                                    // HAL. No hardware 14443-3A layer is built for this family.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw[i].Init(CommObjects.Instance.m_halRc523[i]));
                                    CommObjects.Instance.m_iso4Sw[i] = new palI14443p4.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4Sw[i].Init(CommObjects.Instance.m_halRc523[i]));
                                    CommObjects.Instance.m_iso4aSw[i] = new BraviNor.palI14443p4a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4aSw[i].Init(CommObjects.Instance.m_halRc523[i]));
                                    CommObjects.Instance.m_iso3Sw_ISO15693[i] = new BraviNor.palSli15693.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_ISO15693[i].Init(CommObjects.Instance.m_halRc523[i]));
                                    CommObjects.Instance.m_iso3Sw_EPCUID[i] = new BraviNor.palEpcUid.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_EPCUID[i].Init(CommObjects.Instance.m_halRc523[i]));
                                    CommObjects.Instance.m_mifareSw[i] = new palMifare.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifareSw[i].Init(CommObjects.Instance.m_halRc523[i], CommObjects.Instance.m_iso4Sw[i]));
                                    CommObjects.Instance.m_mfcSw[i] = new alMfc.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfcSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw));
                                    CommObjects.Instance.m_mfulSw[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                    CommObjects.Instance.m_mfulSw_nano[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw_nano[i].Init(CommObjects.Instance.m_mifareSw[i]));
                                    CommObjects.Instance.m_ntagi2cSw[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_ntagi2cSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                    CommObjects.Instance.m_mfpSw[i] = new BraviNor.alMfp.Sw();
                                    CommObjects.Instance.m_mfpEv1Sw[i] = new BraviNor.alMfpEv1.Sw();
                                    CommObjects.Instance.m_vcaSwmfp[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfp[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv));
                                    CommObjects.Instance.m_vcaSwmfp[i].SetApplicationType(CommObjects.Instance.m_mfpSw[i].m_pDataParams);
                                    CommObjects.Instance.m_vcaSwmfpev1[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfpev1[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpEv1Sw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv, CommObjects.Instance.m_TMIUtilmfpev1s[i], CommObjects.Instance.m_vcaSwmfpev1[i]));
                                    CommObjects.Instance.m_vcaSwmfpev1[i].SetApplicationType(CommObjects.Instance.m_mfpEv1Sw[i].m_pDataParams);
                                    CommObjects.Instance.m_mfpEv1Sw[i].SetVCAParams(CommObjects.Instance.m_vcaSwmfpev1[i].m_pDataParams);
                                }

                                // The RC523 path builds no ICODE layers in this block, so m_icode
                                // and m_alICode keep whatever a previous open published.
                                CommObjects.Instance.m_Bal = m_balSerialWin;
                                // m_hal is slot 0's RC523 HAL. The register write and
                                // configuration after OpenPort, and CloseReader's FeliCaBitRate
                                // reset, all go through it.
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halRc523[0];
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halRc523.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);

                                //InitCommObjects
                                CommObjects.Instance.m_hal_Hw = CommObjects.Instance.m_halRc523[0];
                                CommObjects.Instance.m_hals_Hw = (Hal.Generic[])CommObjects.Instance.m_halRc523.Clone();
                                CommObjects.Instance.m_log.Register(m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPDiv, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPEnc, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPRng, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPEnc, 1024);


                                // This loop builds no NTAG 413 or 424 layers. m_mfntag413DNA stays
                                // as published by an earlier open, and the shared code after the
                                // switch still calls it.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_mfdfSw[i] = new BraviNor.alMfdf.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_mfdfSwev2[i] = new BraviNor.alMfdfEv2.Sw();
                                    CommObjects.Instance.m_vcaSwev2[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_TMIUtilEv2s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilEv2s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilEv2s[i], CommObjects.Instance.m_vcaSwev2[i], CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_vcaSwev2[i].SetApplicationType(CommObjects.Instance.m_mfdfSwev2[i].m_pDataParams);
                                    CommObjects.Instance.m_mfdfSwev2[i].SetVCAParams(CommObjects.Instance.m_vcaSwev2[i].m_pDataParams);
                                    // For Light   
                                    CommObjects.Instance.m_mfSwdfLight[i] = new alMfdfLight.Sw();
                                    CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                    CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                    CommObjects.Instance.m_TMIUtildfLightS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtildfLightS[i].Init(CommObjects.Instance.TMIBufferdfLight, (uint)(CommObjects.Instance.TMIBufferdfLight.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwdfLight[i].Init(CommObjects.Instance.m_mifare, m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtildfLightS[i], CommObjects.Instance.m_hals[i]));

                                }

                                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Sw[0];
                                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s, 1024);


                                CommObjects.Instance.m_iso3_ISO15693 = CommObjects.Instance.m_iso3Sw_ISO15693[0];
                                CommObjects.Instance.m_iso3s_ISO15693 = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_iso3Sw_ISO15693.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_ISO15693, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_ISO15693, 1024);

                                CommObjects.Instance.m_iso3_EPCUID = CommObjects.Instance.m_iso3Sw_EPCUID[0];
                                CommObjects.Instance.m_iso3s_EPCUID = (BraviNor.palEpcUid.Generic[])CommObjects.Instance.m_iso3Sw_EPCUID.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_EPCUID, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_EPCUID, 1024);

                                CommObjects.Instance.m_iso4 = CommObjects.Instance.m_iso4Sw[0];
                                CommObjects.Instance.m_iso4s = (BraviNor.palI14443p4.Generic[])CommObjects.Instance.m_iso4Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4s, 1024);

                                CommObjects.Instance.m_iso4a = CommObjects.Instance.m_iso4aSw[0];
                                CommObjects.Instance.m_iso4as = (BraviNor.palI14443p4a.Generic[])CommObjects.Instance.m_iso4aSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4a, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4as, 1024);

                                CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifare, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifares, 1024);

                                CommObjects.Instance.m_mfc = CommObjects.Instance.m_mfcSw[0];
                                CommObjects.Instance.m_mfcs = (BraviNor.alMfc.Generic[])CommObjects.Instance.m_mfcSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfc, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfcs, 1024);

                                CommObjects.Instance.m_mful = CommObjects.Instance.m_mfulSw[0];
                                CommObjects.Instance.m_mfuls = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls, 1024);

                                CommObjects.Instance.m_mful_nano = CommObjects.Instance.m_mfulSw_nano[0];
                                CommObjects.Instance.m_mfuls_nano = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw_nano.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful_nano, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls_nano, 1024);

                                CommObjects.Instance.m_ntagi2c = CommObjects.Instance.m_ntagi2cSw[0];
                                CommObjects.Instance.m_ntagi2cs = (BraviNor.alMful.Generic[])CommObjects.Instance.m_ntagi2cSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2c, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2cs, 1024);

                                CommObjects.Instance.m_mfdf = CommObjects.Instance.m_mfdfSw[0];
                                CommObjects.Instance.m_mfdfs = (BraviNor.alMfdf.Generic[])CommObjects.Instance.m_mfdfSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdf, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfs, 1024);

                                CommObjects.Instance.m_icode = CommObjects.Instance.m_icodeSw[0];
                                CommObjects.Instance.m_icodes = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_icodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icodes, 1024);

                                CommObjects.Instance.m_alICode = CommObjects.Instance.m_alICodeSw[0];
                                CommObjects.Instance.m_alICodes = (BraviNor.alICode.Generic[])CommObjects.Instance.m_alICodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodes, 1024);

                                CommObjects.Instance.m_mfp = CommObjects.Instance.m_mfpSw[0];
                                CommObjects.Instance.m_mfps = (BraviNor.alMfp.Generic[])CommObjects.Instance.m_mfpSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfp, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfps, 1024);

                                CommObjects.Instance.m_mfpEv1 = CommObjects.Instance.m_mfpEv1Sw[0];
                                CommObjects.Instance.m_mfpEv1s = (BraviNor.alMfpEv1.Generic[])CommObjects.Instance.m_mfpEv1Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1s, 1024);

                                CommObjects.Instance.m_mfdfev2 = CommObjects.Instance.m_mfdfSwev2[0];
                                CommObjects.Instance.m_mfdfsev2 = (BraviNor.alMfdfEv2.Generic[])CommObjects.Instance.m_mfdfSwev2.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfev2, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfsev2, 1024);


                                CommObjects.Instance.m_mfdfLight = CommObjects.Instance.m_mfSwdfLight[0];
                                CommObjects.Instance.m_mfsdfLight = (BraviNor.alMfdfLight.Generic[])CommObjects.Instance.m_mfSwdfLight.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfLight, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsdfLight, 1024);

                                CommObjects.Instance.m_TMIUtildfLight = CommObjects.Instance.m_TMIUtildfLightS[0];
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_TMIUtildfLight, 1024);

                                // No hardware key store is bound for RC523, so m_keystoreRd70x and
                                // m_keystoreRd71x keep their earlier values.
                                CommObjects.Instance.m_keystore = m_keystoreSw;
                                CommObjects.Instance.m_keystoreSw = m_keystoreSw;
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystore, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreSw, 1024);
                            }
                            else
                            {
                                // The NonX RC523 path builds bare HALs only, with no protocol
                                // layer at all, not even a 14443-3A layer.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halRc523[i] = new Rc523();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRc523[i].Init(m_balSerialWin, m_keystoreSw, 256, 256));
                                }
                                CommObjects.Instance.m_Bal = m_balSerialWin;
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halRc523[0];
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halRc523.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);
                            }

                            // The register write and both configuration calls that follow all run
                            // only after the port is open.
                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.OpenPort());
                            // The register write is tried once more if the first attempt fails.
                            // Only the second attempt can abort the open.
                            status = CommObjects.Instance.m_hal.WriteRegister(0x37, 0xff);
                            if (!status.Equals(Error_Gen.ERR_NONE))
                               rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.WriteRegister(0x37, 0xff));
                            // CloseReader sets this bit-rate setting back to 1 before closing the
                            // RC523.
                            rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.SetConfig(Hal.Config.FeliCaBitRate, 6));
                            // CloseReader sets the hardware-version setting back to 0.
                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.SetConfig(SerialWin.Config.RcVersionHW, 4));
                            break;
                        // The RC663 open follows the RC523 order, with these differences: the HAL
                        // gets no key store, RcVersionHW is set straight after OpenPort, the
                        // register write is made once without a check, and 14443A part 3 settings
                        // are applied at the end.
                        case "RC663":
                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.SetPort(port_num));
                            //RC663
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.Init(256, 3, 16));
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.FormatKeyEntry(0, BraviNor.KeyStore.KeyType.KEY_A));
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.SetKeyAtPos(0, 0, BraviNor.KeyStore.KeyType.KEY_A, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0));

                            if (!nonx)
                            {
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halRc663[i] = new Hal.Rc663();
                                    // The RC663 HAL is initialised without the key store, unlike
                                    // RC523.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRc663[i].Init(m_balSerialWin, 256, 256));
                                    CommObjects.Instance.m_iso3Sw[i] = new BraviNor.palI14443p3a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw[i].Init(CommObjects.Instance.m_halRc663[i]));
                                    CommObjects.Instance.m_iso4Sw[i] = new palI14443p4.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4Sw[i].Init(CommObjects.Instance.m_halRc663[i]));
                                    CommObjects.Instance.m_iso4aSw[i] = new BraviNor.palI14443p4a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4aSw[i].Init(CommObjects.Instance.m_halRc663[i]));
                                    CommObjects.Instance.m_iso3Sw_ISO15693[i] = new BraviNor.palSli15693.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_ISO15693[i].Init(CommObjects.Instance.m_halRc663[i]));
                                    CommObjects.Instance.m_icodeSw[i] = new BraviNor.palSli15693.Sw();
                                    // RC663 builds the ICODE pair, m_icodeSw and m_alICodeSw, but
                                    // not the 18000-3 mode 3 or ILT layers. m_iso18000 and
                                    // m_alICodeILT are therefore not republished by this open.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_icodeSw[i].Init(CommObjects.Instance.m_halRc663[i]));

                                    CommObjects.Instance.m_iso3Sw_EPCUID[i] = new BraviNor.palEpcUid.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_EPCUID[i].Init(CommObjects.Instance.m_halRc663[i]));

                                    CommObjects.Instance.m_mifareSw[i] = new palMifare.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifareSw[i].Init(CommObjects.Instance.m_halRc663[i], CommObjects.Instance.m_iso4Sw[i]));
                                    CommObjects.Instance.m_mfcSw[i] = new alMfc.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfcSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw));
                                    CommObjects.Instance.m_mfulSw[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                    CommObjects.Instance.m_mfulSw_nano[i] = new alMful.Sw();
                                    // No m_ntagi2cSw objects are created on RC663, and m_ntagi2c
                                    // is not republished, so it keeps the object from an earlier
                                    // open.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw_nano[i].Init(CommObjects.Instance.m_mifareSw[i]));

                                    CommObjects.Instance.m_alICodeSw[i] = new BraviNor.alICode.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_alICodeSw[i].Init(CommObjects.Instance.m_icodeSw[i], m_cryptICODEEnc, m_cryptICODERng, m_keystoreSw));


                                    CommObjects.Instance.m_mfpSw[i] = new BraviNor.alMfp.Sw();
                                    CommObjects.Instance.m_mfpEv1Sw[i] = new BraviNor.alMfpEv1.Sw();
                                    CommObjects.Instance.m_vcaSwmfp[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfp[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv));
                                    CommObjects.Instance.m_vcaSwmfp[i].SetApplicationType(CommObjects.Instance.m_mfpSw[i].m_pDataParams);
                                    CommObjects.Instance.m_vcaSwmfpev1[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfpev1[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));

                                    CommObjects.Instance.m_TMIUtilmfpev1s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpEv1Sw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv, CommObjects.Instance.m_TMIUtilmfpev1s[i], CommObjects.Instance.m_vcaSwmfpev1[i]));
                                    CommObjects.Instance.m_vcaSwmfpev1[i].SetApplicationType(CommObjects.Instance.m_mfpEv1Sw[i].m_pDataParams);
                                    CommObjects.Instance.m_mfpEv1Sw[i].SetVCAParams(CommObjects.Instance.m_vcaSwmfpev1[i].m_pDataParams);
                                }

                                CommObjects.Instance.m_Bal = m_balSerialWin;
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halRc663[0];
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halRc663.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);

                                //InitCommObjects
                                CommObjects.Instance.m_hal_Hw = CommObjects.Instance.m_halRc663[0];
                                CommObjects.Instance.m_hals_Hw = (Hal.Generic[])CommObjects.Instance.m_halRc663.Clone();
                                CommObjects.Instance.m_log.Register(m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPDiv, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPEnc, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPRng, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPEnc, 1024);

                                // This second loop builds the plain DESFire, EV2 and Light layers.
                                // As on RC523, no NTAG 413 or 424 layers are built here.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_mfdfSw[i] = new BraviNor.alMfdf.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_mfdfSwev2[i] = new BraviNor.alMfdfEv2.Sw();
                                    CommObjects.Instance.m_vcaSwev2[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_TMIUtilEv2s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilEv2s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilEv2s[i], CommObjects.Instance.m_vcaSwev2[i], CommObjects.Instance.m_hals[i]));

                                    CommObjects.Instance.m_vcaSwev2[i].SetApplicationType(CommObjects.Instance.m_mfdfSwev2[i].m_pDataParams);
                                    CommObjects.Instance.m_mfdfSwev2[i].SetVCAParams(CommObjects.Instance.m_vcaSwev2[i].m_pDataParams);

                                    // For Light   
                                    CommObjects.Instance.m_mfSwdfLight[i] = new alMfdfLight.Sw();
                                    CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                    CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                    CommObjects.Instance.m_TMIUtildfLightS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtildfLightS[i].Init(CommObjects.Instance.TMIBufferdfLight, (uint)(CommObjects.Instance.TMIBufferdfLight.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwdfLight[i].Init(CommObjects.Instance.m_mifare, m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtildfLightS[i], CommObjects.Instance.m_hals[i]));

                                }

                                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Sw[0];
                                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s, 1024);

                                CommObjects.Instance.m_iso3_ISO15693 = CommObjects.Instance.m_iso3Sw_ISO15693[0];
                                CommObjects.Instance.m_iso3s_ISO15693 = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_iso3Sw_ISO15693.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_ISO15693, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_ISO15693, 1024);

                                CommObjects.Instance.m_iso3_EPCUID = CommObjects.Instance.m_iso3Sw_EPCUID[0];
                                CommObjects.Instance.m_iso3s_EPCUID = (BraviNor.palEpcUid.Generic[])CommObjects.Instance.m_iso3Sw_EPCUID.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_EPCUID, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_EPCUID, 1024);

                                CommObjects.Instance.m_iso4 = CommObjects.Instance.m_iso4Sw[0];
                                CommObjects.Instance.m_iso4s = (BraviNor.palI14443p4.Generic[])CommObjects.Instance.m_iso4Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4s, 1024);

                                CommObjects.Instance.m_iso4a = CommObjects.Instance.m_iso4aSw[0];
                                CommObjects.Instance.m_iso4as = (BraviNor.palI14443p4a.Generic[])CommObjects.Instance.m_iso4aSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4a, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4as, 1024);

                                CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifare, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifares, 1024);

                                CommObjects.Instance.m_mfc = CommObjects.Instance.m_mfcSw[0];
                                CommObjects.Instance.m_mfcs = (BraviNor.alMfc.Generic[])CommObjects.Instance.m_mfcSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfc, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfcs, 1024);

                                CommObjects.Instance.m_mful = CommObjects.Instance.m_mfulSw[0];
                                CommObjects.Instance.m_mfuls = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls, 1024);

                                CommObjects.Instance.m_mful_nano = CommObjects.Instance.m_mfulSw_nano[0];
                                CommObjects.Instance.m_mfuls_nano = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw_nano.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful_nano, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls_nano, 1024);

                                CommObjects.Instance.m_mfdf = CommObjects.Instance.m_mfdfSw[0];
                                CommObjects.Instance.m_mfdfs = (BraviNor.alMfdf.Generic[])CommObjects.Instance.m_mfdfSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdf, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfs, 1024);

                                CommObjects.Instance.m_icode = CommObjects.Instance.m_icodeSw[0];
                                CommObjects.Instance.m_icodes = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_icodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icodes, 1024);

                                CommObjects.Instance.m_alICode = CommObjects.Instance.m_alICodeSw[0];
                                CommObjects.Instance.m_alICodes = (BraviNor.alICode.Generic[])CommObjects.Instance.m_alICodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodes, 1024);

                                CommObjects.Instance.m_mfp = CommObjects.Instance.m_mfpSw[0];
                                CommObjects.Instance.m_mfps = (BraviNor.alMfp.Generic[])CommObjects.Instance.m_mfpSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfp, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfps, 1024);

                                CommObjects.Instance.m_mfpEv1 = CommObjects.Instance.m_mfpEv1Sw[0];
                                CommObjects.Instance.m_mfpEv1s = (BraviNor.alMfpEv1.Generic[])CommObjects.Instance.m_mfpEv1Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1s, 1024);

                                CommObjects.Instance.m_mfdfev2 = CommObjects.Instance.m_mfdfSwev2[0];
                                CommObjects.Instance.m_mfdfsev2 = (BraviNor.alMfdfEv2.Generic[])CommObjects.Instance.m_mfdfSwev2.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfev2, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfsev2, 1024);

                                CommObjects.Instance.m_mfdfLight = CommObjects.Instance.m_mfSwdfLight[0];
                                CommObjects.Instance.m_mfsdfLight = (BraviNor.alMfdfLight.Generic[])CommObjects.Instance.m_mfSwdfLight.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfLight, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsdfLight, 1024);

                                CommObjects.Instance.m_TMIUtildfLight = CommObjects.Instance.m_TMIUtildfLightS[0];
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_TMIUtildfLight, 1024);

                                // As on RC523, only the software key store is published; no
                                // hardware key store is bound on this family.
                                CommObjects.Instance.m_keystore = m_keystoreSw;
                                CommObjects.Instance.m_keystoreSw = m_keystoreSw;
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystore, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreSw, 1024);
                            }
                            else
                            {
                                // NonX RC663 builds bare HALs with the same 256-byte buffers and
                                // no key store, matching the HAL Init of the full path.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halRc663[i] = new Hal.Rc663();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halRc663[i].Init(m_balSerialWin, 256, 256));
                                }
                                CommObjects.Instance.m_Bal = m_balSerialWin;
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halRc663[0];
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halRc663.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);
                            }

                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.OpenPort());
                            // RcVersionHW is set to 4 here, the value that CloseReader resets to 0
                            // for RC663.
                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.SetConfig(SerialWin.Config.RcVersionHW, 4));
                            // The status of this register write is ignored.
                            CommObjects.Instance.m_hal.WriteRegister(0x37, 0xff);
                            // On RC663 the protocol is set to ISO 14443A part 3 here. The later
                            // part-4 call skips RC663 in its first check but not in its second, so
                            // part 4 is still applied.
                            rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(CardType.ISO14443A_PART3));
                            break;
                        // PN7462AU open order: serial port, key store with entry 0 loaded, 15 full
                        // slots (or bare HALs in NonX), publish, OpenPort, 0xA2 on the Light and
                        // 413 layers, RcVersionHW set to 4, then 14443A part 3 settings.
                        case "PN7462AU":

                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.SetPort(port_num));

                            //PN7462AU
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.Init(256, 3, 16));
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.FormatKeyEntry(0, BraviNor.KeyStore.KeyType.KEY_A));
                            rwdData = AccessRwdDao.CheckSuccess(m_keystoreSw.SetKeyAtPos(0, 0, BraviNor.KeyStore.KeyType.KEY_A, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0));

                            if (!nonx)
                            {
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halPn7462AU[i] = new DUT();
                                    // The PN7462AU HAL uses 1000-byte buffers, larger than the 256
                                    // bytes used on the other serial readers.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halPn7462AU[i].Init(m_balSerialWin, 0x00,1000, 1000));
                                    CommObjects.Instance.m_iso3Sw[i] = new BraviNor.palI14443p3a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw[i].Init(CommObjects.Instance.m_halPn7462AU[i]));
                                    CommObjects.Instance.m_iso4Sw[i] = new palI14443p4.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4Sw[i].Init(CommObjects.Instance.m_halPn7462AU[i]));
                                    CommObjects.Instance.m_iso4aSw[i] = new BraviNor.palI14443p4a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4aSw[i].Init(CommObjects.Instance.m_halPn7462AU[i]));
                                    CommObjects.Instance.m_iso18000Sw[i] = new BraviNor.palI18000p3m3.Sw();
                                    // PN7462AU is the only serial family whose slots include the
                                    // 18000-3 mode 3 layer and the ILT layer built on it.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso18000Sw[i].Init(CommObjects.Instance.m_halPn7462AU[i]));
                                    CommObjects.Instance.m_iso3Sw_ISO15693[i] = new BraviNor.palSli15693.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_ISO15693[i].Init(CommObjects.Instance.m_halPn7462AU[i]));
                                    CommObjects.Instance.m_icodeSw[i] = new BraviNor.palSli15693.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_icodeSw[i].Init(CommObjects.Instance.m_halPn7462AU[i]));

                                    CommObjects.Instance.m_iso3Sw_EPCUID[i] = new BraviNor.palEpcUid.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw_EPCUID[i].Init(CommObjects.Instance.m_halPn7462AU[i]));

                                    CommObjects.Instance.m_mifareSw[i] = new palMifare.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifareSw[i].Init(CommObjects.Instance.m_halPn7462AU[i], CommObjects.Instance.m_iso4Sw[i]));
                                    CommObjects.Instance.m_mfcSw[i] = new alMfc.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfcSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw));
                                    CommObjects.Instance.m_mfulSw[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                    CommObjects.Instance.m_mfulSw_nano[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw_nano[i].Init(CommObjects.Instance.m_mifareSw[i]));
                                    CommObjects.Instance.m_ntagi2cSw[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_ntagi2cSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));


                                    CommObjects.Instance.m_alICodeSw[i] = new BraviNor.alICode.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_alICodeSw[i].Init(CommObjects.Instance.m_icodeSw[i], m_cryptICODEEnc, m_cryptICODERng, m_keystoreSw));
                                    CommObjects.Instance.m_alICodeILTSw[i] = new BraviNor.alI18000p3m3.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_alICodeILTSw[i].Init(CommObjects.Instance.m_iso18000Sw[i]));
                                    CommObjects.Instance.m_mfpSw[i] = new BraviNor.alMfp.Sw();
                                    CommObjects.Instance.m_mfpEv1Sw[i] = new BraviNor.alMfpEv1.Sw();
                                    CommObjects.Instance.m_vcaSwmfp[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfp[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv));
                                    CommObjects.Instance.m_vcaSwmfp[i].SetApplicationType(CommObjects.Instance.m_mfpSw[i].m_pDataParams);
                                    CommObjects.Instance.m_vcaSwmfpev1[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfpev1[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpEv1Sw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv, CommObjects.Instance.m_TMIUtilmfpev1s[i], CommObjects.Instance.m_vcaSwmfpev1[i]));
                                    CommObjects.Instance.m_vcaSwmfpev1[i].SetApplicationType(CommObjects.Instance.m_mfpEv1Sw[i].m_pDataParams);
                                    CommObjects.Instance.m_mfpEv1Sw[i].SetVCAParams(CommObjects.Instance.m_vcaSwmfpev1[i].m_pDataParams);
                                }

                                CommObjects.Instance.m_Bal = m_balSerialWin;
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halPn7462AU[0];
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halPn7462AU.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);

                                //InitCommObjects
                                CommObjects.Instance.m_hal_Hw = CommObjects.Instance.m_halPn7462AU[0];
                                CommObjects.Instance.m_hals_Hw = (Hal.Generic[])CommObjects.Instance.m_halPn7462AU.Clone();
                                CommObjects.Instance.m_log.Register(m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPDiv, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPEnc, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPRng, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPEnc, 1024);

                                // Unlike RC523 and RC663, this loop also builds the NTAG 413 and
                                // 424 layers. That gives the 0xA2 step after OpenPort a freshly
                                // built m_mfntag413DNA on this family.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_mfdfSw[i] = new BraviNor.alMfdf.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_mfdfSwev2[i] = new BraviNor.alMfdfEv2.Sw();
                                    CommObjects.Instance.m_vcaSwev2[i] = new BraviNor.alVca.Sw();

                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_TMIUtilEv2s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilEv2s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilEv2s[i], CommObjects.Instance.m_vcaSwev2[i], CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_vcaSwev2[i].SetApplicationType(CommObjects.Instance.m_mfdfSwev2[i].m_pDataParams);
                                    CommObjects.Instance.m_mfdfSwev2[i].SetVCAParams(CommObjects.Instance.m_vcaSwev2[i].m_pDataParams);
                                    CommObjects.Instance.m_mfSwntag413DNA[i] = new BraviNor.alMifarePrimeNtag.Sw();
                                    CommObjects.Instance.m_TMIUtilntag413DNAS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilntag413DNAS[i].Init(CommObjects.Instance.TMIBufferntag413DNA, (uint)(CommObjects.Instance.TMIBufferntag413DNA.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag413DNA[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag413DNAS[i], CommObjects.Instance.m_hals[i]));
                                    // For Light   
                                    CommObjects.Instance.m_mfSwdfLight[i] = new alMfdfLight.Sw();
                                    CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                    CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                    CommObjects.Instance.m_TMIUtildfLightS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtildfLightS[i].Init(CommObjects.Instance.TMIBufferdfLight, (uint)(CommObjects.Instance.TMIBufferdfLight.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwdfLight[i].Init(CommObjects.Instance.m_mifare, m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtildfLightS[i], CommObjects.Instance.m_hals[i]));

                                    CommObjects.Instance.m_mfSwntag424DNA[i] = new alMfNtag42XDna.Sw();
                                    CommObjects.Instance.m_TMIUtilntag424DNAS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilntag424DNAS[i].Init(CommObjects.Instance.TMIBufferntag424DNA, (uint)(CommObjects.Instance.TMIBufferntag424DNA.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag424DNA[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag424DNAS[i], CommObjects.Instance.m_hals[i]));

                                }

                                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Sw[0];
                                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s, 1024);

                                CommObjects.Instance.m_iso3_ISO15693 = CommObjects.Instance.m_iso3Sw_ISO15693[0];
                                CommObjects.Instance.m_iso3s_ISO15693 = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_iso3Sw_ISO15693.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_ISO15693, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_ISO15693, 1024);

                                CommObjects.Instance.m_iso3_EPCUID = CommObjects.Instance.m_iso3Sw_EPCUID[0];
                                CommObjects.Instance.m_iso3s_EPCUID = (BraviNor.palEpcUid.Generic[])CommObjects.Instance.m_iso3Sw_EPCUID.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3_EPCUID, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s_EPCUID, 1024);

                                CommObjects.Instance.m_iso4 = CommObjects.Instance.m_iso4Sw[0];
                                CommObjects.Instance.m_iso4s = (BraviNor.palI14443p4.Generic[])CommObjects.Instance.m_iso4Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4s, 1024);

                                CommObjects.Instance.m_iso4a = CommObjects.Instance.m_iso4aSw[0];
                                CommObjects.Instance.m_iso4as = (BraviNor.palI14443p4a.Generic[])CommObjects.Instance.m_iso4aSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4a, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4as, 1024);

                                CommObjects.Instance.m_iso18000 = CommObjects.Instance.m_iso18000Sw[0];
                                CommObjects.Instance.m_iso18000s = (BraviNor.palI18000p3m3.Generic[])CommObjects.Instance.m_iso18000Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso18000, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso18000s, 1024);

                                CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifare, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifares, 1024);

                                CommObjects.Instance.m_mfc = CommObjects.Instance.m_mfcSw[0];
                                CommObjects.Instance.m_mfcs = (BraviNor.alMfc.Generic[])CommObjects.Instance.m_mfcSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfc, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfcs, 1024);

                                CommObjects.Instance.m_mful = CommObjects.Instance.m_mfulSw[0];
                                CommObjects.Instance.m_mfuls = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls, 1024);

                                CommObjects.Instance.m_mful_nano = CommObjects.Instance.m_mfulSw_nano[0];
                                CommObjects.Instance.m_mfuls_nano = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw_nano.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful_nano, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls_nano, 1024);

                                CommObjects.Instance.m_ntagi2c = CommObjects.Instance.m_ntagi2cSw[0];
                                CommObjects.Instance.m_ntagi2cs = (BraviNor.alMful.Generic[])CommObjects.Instance.m_ntagi2cSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2c, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2cs, 1024);

                                CommObjects.Instance.m_mfdf = CommObjects.Instance.m_mfdfSw[0];
                                CommObjects.Instance.m_mfdfs = (BraviNor.alMfdf.Generic[])CommObjects.Instance.m_mfdfSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdf, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfs, 1024);

                                CommObjects.Instance.m_icode = CommObjects.Instance.m_icodeSw[0];
                                CommObjects.Instance.m_icodes = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_icodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icodes, 1024);

                                CommObjects.Instance.m_alICode = CommObjects.Instance.m_alICodeSw[0];
                                CommObjects.Instance.m_alICodes = (BraviNor.alICode.Generic[])CommObjects.Instance.m_alICodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodes, 1024);

                                CommObjects.Instance.m_alICodeILT = CommObjects.Instance.m_alICodeILTSw[0];
                                CommObjects.Instance.m_alICodeILTs = (BraviNor.alI18000p3m3.Generic[])CommObjects.Instance.m_alICodeILTSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodeILT, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodeILTs, 1024);

                                CommObjects.Instance.m_mfp = CommObjects.Instance.m_mfpSw[0];
                                CommObjects.Instance.m_mfps = (BraviNor.alMfp.Generic[])CommObjects.Instance.m_mfpSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfp, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfps, 1024);

                                CommObjects.Instance.m_mfpEv1 = CommObjects.Instance.m_mfpEv1Sw[0];
                                CommObjects.Instance.m_mfpEv1s = (BraviNor.alMfpEv1.Generic[])CommObjects.Instance.m_mfpEv1Sw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1s, 1024);

                                CommObjects.Instance.m_mfdfev2 = CommObjects.Instance.m_mfdfSwev2[0];
                                CommObjects.Instance.m_mfdfsev2 = (BraviNor.alMfdfEv2.Generic[])CommObjects.Instance.m_mfdfSwev2.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfev2, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfsev2, 1024);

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

                                CommObjects.Instance.m_TMIUtilntag424DNA = CommObjects.Instance.m_TMIUtilntag424DNAS[0];


                                CommObjects.Instance.m_mfntag413DNA = CommObjects.Instance.m_mfSwntag413DNA[0];
                                CommObjects.Instance.m_mfsntag413DNA = (BraviNor.alMifarePrimeNtag.Generic[])CommObjects.Instance.m_mfSwntag413DNA.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfntag413DNA, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsntag413DNA, 1024);

                                CommObjects.Instance.m_TMIUtilntag413DNA = CommObjects.Instance.m_TMIUtilntag413DNAS[0];




                                // PN7462AU publishes only the software key store. CloseReader for
                                // this family only closes the serial port.
                                CommObjects.Instance.m_keystore = m_keystoreSw;
                                CommObjects.Instance.m_keystoreSw = m_keystoreSw;

                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystore, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreSw, 1024);
                            }
                            else
                            {
                                // NonX PN7462AU keeps the same 1000-byte buffers and 0x00 argument
                                // as the full path, and builds no protocol layers.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halPn7462AU[i] = new DUT();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halPn7462AU[i].Init(m_balSerialWin,0x00, 1000, 1000));
                                }
                                CommObjects.Instance.m_Bal = m_balSerialWin;
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halPn7462AU[0];
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halPn7462AU.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);
                            }

                            // The port opens before the two 0xA2 settings and the RcVersionHW
                            // option. Of those three calls, only the RcVersionHW result is passed
                            // to CheckSuccess.
                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.OpenPort());

                            // The 0xA2 setting is applied to the Light and 413 layers on RD70x,
                            // RD71x, PN7462AU and the simulator, but never on RC523 or RC663.
                            CommObjects.Instance.m_mfdfLight.SetConfig(0xA2, 1);

                       
                            CommObjects.Instance.m_mfntag413DNA.SetConfig(0xA2, 1);

                            
                            rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.SetConfig(SerialWin.Config.RcVersionHW, 4));
                            rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(CardType.ISO14443A_PART3));
                            break;
                        // Simulator open: socket init and port, then 15 slots built on MfcCrypto
                        // wrappers of the simulator HALs (or bare simulator HALs in NonX), then
                        // publish and register. After that: open the socket, set three timing
                        // values, apply 0xA2 to three layers, and raise the interface-opened event
                        // with false.
                        case "Simulate":

                            // The simulator talks over a socket BAL with a 2048-byte buffer.
                            rwdData = AccessRwdDao.CheckSuccess(m_bal.Init(SocketWin.Mode.SmtpSimulator, 2048));
                            rwdData = AccessRwdDao.CheckSuccess(m_bal.SetPort(port_num));

                            // The simulator branch never calls m_keystoreSw.Init. Keys loaded
                            // since the constructor or a previous open stay in the store and are
                            // handed to the simulator HALs and layers.
                            if (!nonx)
                            {
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halSim[i] = new RdCardSim();
                                    // The full simulator stack uses 2048-byte buffers and a 4096
                                    // argument. NonX uses 1024 for all three.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halSim[i].Init(m_bal, m_keystoreSw, 2048, 2048, 4096));
                                    CommObjects.Instance.m_MfcCrypto[i] = new MfcCrypto();
                                    // MfcCrypto wraps the simulator HAL, and the ISO and MIFARE
                                    // layers are built on that wrapper. The ICODE layer is built
                                    // directly on m_halSim[i].
                                    CommObjects.Instance.m_MfcCrypto[i].Init(CommObjects.Instance.m_halSim[i], 4096);
                                    CommObjects.Instance.m_iso3Sw[i] = new BraviNor.palI14443p3a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso3Sw[i].Init(CommObjects.Instance.m_MfcCrypto[i]));
                                    CommObjects.Instance.m_iso4Sw[i] = new palI14443p4.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4Sw[i].Init(CommObjects.Instance.m_MfcCrypto[i]));
                                    CommObjects.Instance.m_iso4aSw[i] = new BraviNor.palI14443p4a.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_iso4aSw[i].Init(CommObjects.Instance.m_MfcCrypto[i]));
                                    CommObjects.Instance.m_mifareSw[i] = new palMifare.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mifareSw[i].Init(CommObjects.Instance.m_MfcCrypto[i], CommObjects.Instance.m_iso4Sw[i]));
                                    CommObjects.Instance.m_icodeSw[i] = new BraviNor.palSli15693.Sw();
                                    // The ICODE 15693 layer sits on the raw simulator HAL. ICODE
                                    // traffic therefore does not pass through the MfcCrypto
                                    // wrapper that the 14443 and MIFARE layers use.
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_icodeSw[i].Init(CommObjects.Instance.m_halSim[i]));
                                    CommObjects.Instance.m_alICodeSw[i] = new BraviNor.alICode.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_alICodeSw[i].Init(CommObjects.Instance.m_icodeSw[i], m_cryptICODEEnc, m_cryptICODERng, m_keystoreSw));
                                    CommObjects.Instance.m_mfcSw[i] = new alMfc.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfcSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw));
                                    CommObjects.Instance.m_mfulSw[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                    CommObjects.Instance.m_mfulSw_nano[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfulSw_nano[i].Init(CommObjects.Instance.m_mifareSw[i]));
                                    CommObjects.Instance.m_ntagi2cSw[i] = new alMful.Sw();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_ntagi2cSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng));
                                    CommObjects.Instance.m_vcaSwmfp[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfp[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_mfpSw[i] = new BraviNor.alMfp.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv));
                                    CommObjects.Instance.m_vcaSwmfp[i].SetApplicationType(CommObjects.Instance.m_mfpSw[i].m_pDataParams);
                                    CommObjects.Instance.m_vcaSwmfpev1[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwmfpev1[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_mfpEv1Sw[i] = new BraviNor.alMfpEv1.Sw();
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilmfpev1s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfpEv1Sw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, m_cryptPPDiv, CommObjects.Instance.m_TMIUtilmfpev1s[i], CommObjects.Instance.m_vcaSwmfpev1[i]));
                                    CommObjects.Instance.m_vcaSwmfpev1[i].SetApplicationType(CommObjects.Instance.m_mfpEv1Sw[i].m_pDataParams);
                                    CommObjects.Instance.m_mfpEv1Sw[i].SetVCAParams(CommObjects.Instance.m_vcaSwmfpev1[i].m_pDataParams);
                                }

                                CommObjects.Instance.m_Bal = m_bal;
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_MfcCrypto[0];
                                // Here m_hals holds the MfcCrypto wrappers, not the raw simulator
                                // HALs.
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_MfcCrypto.Clone();

                                // Because m_hals holds MfcCrypto wrappers, the DESFire, EV2, 413,
                                // Light and 424 layers receive slot i's wrapper as their HAL
                                // argument.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_mfdfSw[i] = new BraviNor.alMfdf.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSw[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_mfdfSwev2[i] = new BraviNor.alMfdfEv2.Sw();
                                    CommObjects.Instance.m_vcaSwev2[i] = new BraviNor.alVca.Sw();
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_vcaSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPRng, 0x0F, 0x0F));
                                    CommObjects.Instance.m_TMIUtilEv2s[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilEv2s[i].Init(CommObjects.Instance.TMIBufferEv2, (uint)(CommObjects.Instance.TMIBufferEv2.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfdfSwev2[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilEv2s[i], CommObjects.Instance.m_vcaSwev2[i], CommObjects.Instance.m_hals[i]));
                                    CommObjects.Instance.m_vcaSwev2[i].SetApplicationType(CommObjects.Instance.m_mfdfSwev2[i].m_pDataParams);
                                    CommObjects.Instance.m_mfdfSwev2[i].SetVCAParams(CommObjects.Instance.m_vcaSwev2[i].m_pDataParams);

                                    
                                    CommObjects.Instance.m_mfSwntag413DNA[i] = new alMifarePrimeNtag.Sw();
                                    CommObjects.Instance.m_TMIUtilntag413DNAS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilntag413DNAS[i].Init(CommObjects.Instance.TMIBufferntag413DNA, (uint)(CommObjects.Instance.TMIBufferntag413DNA.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag413DNA[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag413DNAS[i], CommObjects.Instance.m_hals[i]));
                                    // For Light   
                                    CommObjects.Instance.m_mfSwdfLight[i] = new alMfdfLight.Sw();
                                    CommObjects.Instance.m_TMIUtildfLightS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtildfLightS[i].Init(CommObjects.Instance.TMIBufferdfLight, (uint)(CommObjects.Instance.TMIBufferdfLight.Length - 1));
                                    // Unlike the hardware branches, the Light layer here is bound
                                    // to m_mifareSw[i], and m_mifare is not reassigned inside this
                                    // loop.
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwdfLight[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtildfLightS[i], CommObjects.Instance.m_hals[i]));

                                    CommObjects.Instance.m_mfSwntag424DNA[i] = new alMfNtag42XDna.Sw();
                                    CommObjects.Instance.m_TMIUtilntag424DNAS[i] = new BraviNor.TMIUtils();
                                    CommObjects.Instance.m_TMIUtilntag424DNAS[i].Init(CommObjects.Instance.TMIBufferntag424DNA, (uint)(CommObjects.Instance.TMIBufferntag424DNA.Length - 1));
                                    AccessRwdDao.CheckSuccess(CommObjects.Instance.m_mfSwntag424DNA[i].Init(CommObjects.Instance.m_mifareSw[i], m_keystoreSw, m_cryptPPEnc, m_cryptPPMac, m_cryptPPRng, CommObjects.Instance.m_TMIUtilntag424DNAS[i], CommObjects.Instance.m_hals[i]));

                                }
                                // The simulator publishes the 14443 layers here and registers them
                                // later in one block, after the key store has been assigned.
                                CommObjects.Instance.m_iso3 = CommObjects.Instance.m_iso3Sw[0];
                                CommObjects.Instance.m_iso3s = (BraviNor.palI14443p3a.Generic[])CommObjects.Instance.m_iso3Sw.Clone();
                                CommObjects.Instance.m_iso4 = CommObjects.Instance.m_iso4Sw[0];
                                CommObjects.Instance.m_iso4s = (BraviNor.palI14443p4.Generic[])CommObjects.Instance.m_iso4Sw.Clone();
                                CommObjects.Instance.m_iso4a = CommObjects.Instance.m_iso4aSw[0];
                                CommObjects.Instance.m_iso4as = (BraviNor.palI14443p4a.Generic[])CommObjects.Instance.m_iso4aSw.Clone();
                                CommObjects.Instance.m_mifare = CommObjects.Instance.m_mifareSw[0];
                                CommObjects.Instance.m_mifares = (palMifare.Generic[])CommObjects.Instance.m_mifareSw.Clone();
                                CommObjects.Instance.m_mfc = CommObjects.Instance.m_mfcSw[0];
                                CommObjects.Instance.m_mfcs = (BraviNor.alMfc.Generic[])CommObjects.Instance.m_mfcSw.Clone();
                                CommObjects.Instance.m_mful = CommObjects.Instance.m_mfulSw[0];
                                CommObjects.Instance.m_mfuls = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw.Clone();
                                CommObjects.Instance.m_mful_nano = CommObjects.Instance.m_mfulSw_nano[0];
                                CommObjects.Instance.m_mfuls_nano = (BraviNor.alMful.Generic[])CommObjects.Instance.m_mfulSw_nano.Clone();
                                CommObjects.Instance.m_mfp = CommObjects.Instance.m_mfpSw[0];
                                CommObjects.Instance.m_mfps = (BraviNor.alMfp.Generic[])CommObjects.Instance.m_mfpSw.Clone();
                                // The simulator path also publishes and registers the VCA and TMI
                                // objects, which the hardware paths do not.
                                CommObjects.Instance.m_vcammfp = CommObjects.Instance.m_vcaSwmfp[0];
                                CommObjects.Instance.m_vcasmfp = (BraviNor.alVca.Generic[])CommObjects.Instance.m_vcaSwmfp.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcammfp, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcasmfp, 1024);
                                CommObjects.Instance.m_mfpEv1 = CommObjects.Instance.m_mfpEv1Sw[0];
                                CommObjects.Instance.m_mfpEv1s = (BraviNor.alMfpEv1.Generic[])CommObjects.Instance.m_mfpEv1Sw.Clone();
                                CommObjects.Instance.m_vcamfpev1 = CommObjects.Instance.m_vcaSwmfpev1[0];
                                CommObjects.Instance.m_vcamfpev1s = (BraviNor.alVca.Generic[])CommObjects.Instance.m_vcaSwmfpev1.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcamfpev1, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcamfpev1s, 1024);

                                // Slot 0's MFP EV1 TMI helper is published and registered only on
                                // the simulator path.
                                CommObjects.Instance.m_TMIUtilmfpev1 = CommObjects.Instance.m_TMIUtilmfpev1s[0];
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_TMIUtilmfpev1, 1024);

                                // m_vcaev2 and m_vcasev2 are assigned here and registered further
                                // down, next to the key store.
                                CommObjects.Instance.m_vcaev2 = CommObjects.Instance.m_vcaSwev2[0];
                                CommObjects.Instance.m_vcasev2 = (BraviNor.alVca.Generic[])CommObjects.Instance.m_vcaSwev2.Clone();
                                CommObjects.Instance.m_mfdf = CommObjects.Instance.m_mfdfSw[0];
                                CommObjects.Instance.m_mfdfs = (BraviNor.alMfdf.Generic[])CommObjects.Instance.m_mfdfSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdf, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfs, 1024);
                                CommObjects.Instance.m_mfdfev2 = CommObjects.Instance.m_mfdfSwev2[0];
                                CommObjects.Instance.m_mfdfsev2 = (BraviNor.alMfdfEv2.Generic[])CommObjects.Instance.m_mfdfSwev2.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfev2, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfdfsev2, 1024);

                                // The Light, NTAG 424 and NTAG 413 layers built above are published
                                // as the other readers publish them; the set-up below uses them.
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
                                CommObjects.Instance.m_TMIUtilntag424DNA = CommObjects.Instance.m_TMIUtilntag424DNAS[0];
                                CommObjects.Instance.m_mfntag413DNA = CommObjects.Instance.m_mfSwntag413DNA[0];
                                CommObjects.Instance.m_mfsntag413DNA = (BraviNor.alMifarePrimeNtag.Generic[])CommObjects.Instance.m_mfSwntag413DNA.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfntag413DNA, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfsntag413DNA, 1024);
                                CommObjects.Instance.m_TMIUtilntag413DNA = CommObjects.Instance.m_TMIUtilntag413DNAS[0];

                                // The software key store is published here without having been
                                // re-initialised on this path, so it carries whatever content it
                                // already held.
                                CommObjects.Instance.m_keystore = m_keystoreSw;
                                CommObjects.Instance.m_keystoreSw = m_keystoreSw;
                                CommObjects.Instance.m_log.Register(m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPDiv, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPEnc, 1024);
                                CommObjects.Instance.m_log.Register(m_cryptPPRng, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPMac, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_cryptPPEnc, 1024);

                                // m_hal is the MfcCrypto wrapper for slot 0 and m_hals the array
                                // of wrappers. The raw simulator HALs in m_halSim are not
                                // registered.
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hal, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_hals, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso3s, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4a, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4as, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_iso4s, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifare, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mifares, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfc, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfcs, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mful_nano, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfuls_nano, 1024);
                                CommObjects.Instance.m_ntagi2c = CommObjects.Instance.m_ntagi2cSw[0];
                                CommObjects.Instance.m_ntagi2cs = (BraviNor.alMful.Generic[])CommObjects.Instance.m_ntagi2cSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2c, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_ntagi2cs, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfp, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfps, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_mfpEv1s, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystore, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreSw, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcaev2, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_vcasev2, 1024);

                                CommObjects.Instance.m_icode = CommObjects.Instance.m_icodeSw[0];
                                CommObjects.Instance.m_icodes = (BraviNor.palSli15693.Generic[])CommObjects.Instance.m_icodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_icodes, 1024);

                                CommObjects.Instance.m_alICode = CommObjects.Instance.m_alICodeSw[0];
                                CommObjects.Instance.m_alICodes = (BraviNor.alICode.Generic[])CommObjects.Instance.m_alICodeSw.Clone();
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICode, 1024);
                                CommObjects.Instance.m_log.Register(CommObjects.Instance.m_alICodes, 1024);
                            }
                            else
                            {
                                // No wrapper is built in NonX mode, so m_hal and m_hals point to
                                // the raw simulator HALs rather than to MfcCrypto objects.
                                for (int i = 0; i < 15; i++)
                                {
                                    CommObjects.Instance.m_halSim[i] = new RdCardSim();
                                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_halSim[i].Init(m_bal, m_keystoreSw, 1024, 1024, 1024));
                                }
                                CommObjects.Instance.m_Bal = m_bal;
                                CommObjects.Instance.m_hal = CommObjects.Instance.m_halSim[0];
                                CommObjects.Instance.m_hals = (Hal.Generic[])CommObjects.Instance.m_halSim.Clone();
                            }

                            // OpenPort's result goes into rwdData. The three timing values and the
                            // 0xA2 settings after it do not.
                            rwdData = AccessRwdDao.CheckSuccess(m_bal.OpenPort());
                            // These three timing values are set only for the simulator, and their
                            // status is ignored.
                            CommObjects.Instance.m_hal.SetConfig(Hal.Config.TimerReload, 5500);
                            CommObjects.Instance.m_hal.SetConfig(Hal.Config.RfOnDelay, 5500);
                            CommObjects.Instance.m_hal.SetConfig(Hal.Config.RfOffDelay, 5500);

                            // In NonX mode m_mfdfLight, m_mfntag413DNA and m_mfdfev2 are not
                            // rebuilt. These calls, including the 0xA2 call on m_mfdfev2 below,
                            // reach the objects that a previous full open published.
                            CommObjects.Instance.m_mfdfLight.SetConfig(0xA2, 1);

                       
                            CommObjects.Instance.m_mfntag413DNA.SetConfig(0xA2, 1);

                       
                            // Only the simulator also applies 0xA2 to the DESFire EV2 layer.
                            CommObjects.Instance.m_mfdfev2.SetConfig(0xA2,1);

                            OnInterfaceOpened(new SamInterfaceOpenedEventArgs(false));

                            break;
                    }
               
                // FDT takes precedence when both flags are present. Timing logging is enabled only
                // for the Pegoda readers listed, and other readers ignore both flags.
                if (flag_fdt)
                {
                    // Pegoda_RD701_NonX is never assigned in this method. Only Pegoda_RD701 can
                    // match from this open.
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701 || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX)//Pegoda_1
                    {
                        // The log flag and the HAL timing mode are set together, with mode 1 for
                        // FDT.
                        CommObjects.Instance.m_EnableTimingLog = true;
                        // The mode is sent through m_hal, which is slot 0's HAL, so only that HAL
                        // object receives the timing-mode setting.
                        CommObjects.Instance.m_hal.SetConfig(Hal.Config.TimingMode, 1);
                        CommObjects.Instance.m_timeMode = "FDT";
                        CommObjects.Instance.m_timing_mode = TIMING_MODE.FDT;
                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX)//Pegoda_2
                    {
                        // The same four steps as for RD70x. Pegoda2_N_Mode is not in this test and
                        // Pegoda2_N_NonX is not assigned by this method, so on a Pegoda 2 reader
                        // only an S-mode name enables FDT here.
                        CommObjects.Instance.m_EnableTimingLog = true;
                        CommObjects.Instance.m_hal.SetConfig(Hal.Config.TimingMode, 1);
                        CommObjects.Instance.m_timeMode = "FDT";
                        CommObjects.Instance.m_timing_mode = TIMING_MODE.FDT;
                    }
                }
                else if (flag_ot)
                {
                    // OT uses timing mode 2 and the mode text "OT". Its RD70x test mirrors the FDT
                    // one, while the Pegoda 2 branch below has an empty body, so OT enables timing
                    // only when cl_reader is Pegoda_RD701.
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701 || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX)
                    {
                        CommObjects.Instance.m_EnableTimingLog = true;
                        CommObjects.Instance.m_hal.SetConfig(Hal.Config.TimingMode, 2);
                        CommObjects.Instance.m_timeMode = "OT";
                        CommObjects.Instance.m_timing_mode = TIMING_MODE.OT;
                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX)
                    {

                    }
                }


                // Each reader other than RC663 and PN7462AU gets part-4 settings twice. RC663 and
                // PN7462AU each get them once, through the other check.
                if (CommObjects.Instance.cl_reader != CL_READER.RC_663)
                {
                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(CardType.ISO14443A_PART4));
                }

                if (CommObjects.Instance.cl_reader != CL_READER.PN_7462AU)
                {
                    rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(CardType.ISO14443A_PART4));
                }

                // The field reset runs after the protocol settings for every reader type.
                rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.FieldReset());

                // This branch runs for cl_reader values set by the RD70x prefix. firmware_version
                // was filled by Cmd_PcdGetFwVersion in that branch.
                if (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701 || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX)//Pegoda_1
                {

                    //For the firmware version

                    if ((firmware_version != null) && (firmware_version.Length > 0))
                    {
                        // The hex text is stored in Firmware_version first and then overwritten
                        // with the decoded characters, in the same field.
                        CommObjects.Instance.Firmware_version = HexStringConverter.ByteArrayToString2(firmware_version, MaskType.LeftMask);

                        StringBuilder builder = new StringBuilder();
                        // The firmware bytes are first rendered as hex text, then read back two
                        // digits at a time as character codes. For example, "4142" becomes "AB".
                        for (int i = 0; i <= CommObjects.Instance.Firmware_version.Length - 2; i += 2)
                        {
                            // Example: hex text "41420000" is read as the pairs 41, 42, 00, 00,
                            // giving 'A', 'B' and two NUL characters. Because i stops at Length -
                            // 2, an odd trailing digit would not be read.
                            builder.Append(Convert.ToString(Convert.ToChar(int.Parse(CommObjects.Instance.Firmware_version.Substring(i, 2), System.Globalization.NumberStyles.HexNumber))));
                        }

                        // Trailing NUL characters from a fixed-size firmware field are removed
                        // from the end, one by one, until a non-NUL character is found.
                        for (int i = builder.Length; builder[i - 1] == 0; i--)//Remove the trailing NUL characters
                        {
                            // Continuing the example, the two trailing NULs are removed one at a
                            // time and "AB" remains.
                            builder.Remove(i - 1, 1);
                        }

                        CommObjects.Instance.Firmware_version = builder.ToString();

                        // The entry is written through the indexer on the current rwdData, the
                        // object returned by the last successful CheckSuccess call.
                        rwdData.ArgumentMap["Firmware Version"] = new List<object> { CommObjects.Instance.Firmware_version, typeof(String) };
                    }
                }
                else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_Mode)//Pegoda_2
                {
                    //To get Pegoda_2 full firmware version
                    String firm_0 = HexStringConverter.ByteToString2(firmware_version[3], MaskType.LeftMask);
                    // firmware_version must hold at least six bytes, because bytes 3, 4 and 5 are
                    // read. A shorter or null array throws, and the general catch below returns
                    // status -1 with that message. Byte 3 is turned into text, back into a number
                    // and into text again.
                    uint firm_0_int = HexStringConverter.StringToUInt(firm_0, MaskType.LeftMask);

                    firm_0 = HexStringConverter.UIntToString(firm_0_int, MaskType.Complete);
                    // If the result is one character long, it is padded with a leading '0', so
                    // each part shows at least two characters.
                    if (firm_0.Length == 1)
                    {
                        firm_0 = firm_0.Insert(0, "0");
                    }

                    // Byte 4 goes through the same three conversions and the same padding as byte
                    // 3.
                    String firm_1 = HexStringConverter.ByteToString2(firmware_version[4], MaskType.LeftMask);
                    uint firm_1_int = HexStringConverter.StringToUInt(firm_1, MaskType.LeftMask);

                    firm_1 = HexStringConverter.UIntToString(firm_1_int, MaskType.Complete);
                    if (firm_1.Length == 1)
                    {
                        firm_1 = firm_1.Insert(0, "0");
                    }

                    String firm_2 = HexStringConverter.ByteToString2(firmware_version[5], MaskType.LeftMask);
                    uint firm_2_int = HexStringConverter.StringToUInt(firm_2, MaskType.LeftMask);

                    firm_2 = HexStringConverter.UIntToString(firm_2_int, MaskType.Complete);
                    if (firm_2.Length == 1)
                    {
                        firm_2 = firm_2.Insert(0, "0");
                    }

                    // Example: if the three parts come out as "1", "7" and "12", the first two are
                    // padded to "01" and "07", and the text becomes "Pegoda 2: v01.07.12".
                    CommObjects.Instance.Firmware_version = "Pegoda 2: v" + firm_0 + "." + firm_1 + "." + firm_2;

                    rwdData.ArgumentMap["Firmware Version"] = new List<object> { CommObjects.Instance.Firmware_version, typeof(String) };
                }

                // The stored name is the short family name, such as "RD70x", not the full list
                // entry.
                CommObjects.Instance.m_SelectedReader = selectedReader;
            }

            catch (RwdException ex)
            {
                // A failure on RD70x before any firmware was read is reported as an old-firmware
                // or faulty-reader message, and the port is closed. This test works because
                // selectedReader has already been rewritten to "RD70x".
                if ((selectedReader.Equals("RD70x") && (String.IsNullOrEmpty(CommObjects.Instance.Firmware_version))))
                {
                    if (ex.Message.Contains("BAL,INTERFACE_ERROR") || ex.Message.Contains("BAL,PROTOCOL_ERROR"))
                    {
                        // If the message contains neither error text, ErrorMessage stays as it was
                        // and only the status is set.
                        rwdData.ErrorMessage = "Old FW OR Faulty Reader"; //Raise Exception for: 8260 - RD70x: Old FW, 8390: BAL,INTERFACE_ERROR - RD70x: Faulty Reader
                        // The ClosePort result is ignored. No other error path in this method
                        // closes a port, so failures on other families leave their port as it is.
                        m_balRd70xUsbWin.ClosePort();
                    }
                }
                else
                {
                    // For every other family, and for RD70x once a firmware string exists, the
                    // exception text becomes the error message unchanged.
                    rwdData.ErrorMessage = ex.Message;
                }
                // rwdData here is whichever object the last successful CheckSuccess returned, or
                // the caller's object if none did, so the error is written onto that object.
                rwdData.Status = -1;
                return rwdData as TData;

            }
            catch (Exception ex)
            {
                // Exceptions other than RwdException, such as an index error while reading the
                // Pegoda 2 firmware bytes, also end with status -1. No RD70x-specific message is
                // substituted and no port is closed.
                rwdData.ErrorMessage = ex.Message;
                rwdData.Status = -1;
                return rwdData as TData;

            }

            // On success the status is that of the last object CheckSuccess returned, since the -1
            // set at the start was written to the caller's object. In the RD70x and Pegoda 2 cases
            // that object also carries "Firmware Version".
            return rwdData as TData;
        }

        /// <summary>
        /// Closes the port of the selected reader family. The name goes through the same prefix
        /// mapping as in OpenReader. Shared state is cleared only when the close succeeds: on
        /// failure the method returns before the reset, and the error message is kept.
        /// </summary>
        public TData CloseReader<TData>(TData data) where TData : class
        {
            // Only ArgumentMap["SelectedReader"] is read from the request. The response is a
            // separate object, so the caller's data is left unchanged.
            RwdData requestData = data as RwdData;

            RwdData rwdData = new RwdData();
            // The status stays -1 only if the close throws; on success rwdData is replaced by the
            // object CheckSuccess returns for the last close step.
            rwdData.Status = -1;

            // The lookup and cast run outside the try, so a non-string entry reaches the caller as
            // an exception rather than as status -1.
            String selectedReader = (String)requestData.ArgumentMap["SelectedReader"][0];

            // Unlike OpenReader, this mapping does not inspect name parts, strip a port or change
            // cl_reader. It only reduces the name to a family.
            if (selectedReader.StartsWith("RD71x: ") || selectedReader.StartsWith("NXP Pegoda 2 S", StringComparison.InvariantCultureIgnoreCase) || selectedReader.StartsWith("NXP Pegoda S", StringComparison.InvariantCultureIgnoreCase))//Pegoda_2
            {
                selectedReader = "RD71x";
            }

            if (selectedReader.StartsWith("RD70x: "))
            {
                selectedReader = "RD70x";
            }

            if (selectedReader.StartsWith("RC523: "))
            {
                selectedReader = "RC523";
            }

            if (selectedReader.StartsWith("RC663: "))
            {
                selectedReader = "RC663";
            }

            if (selectedReader.StartsWith("PN7462AU: "))
            {
                selectedReader = "PN7462AU";
            }

            // Any name starting with "Simulate" maps to the simulator case without parsing, since
            // only the family matters for closing.
            if (selectedReader.StartsWith("Simulate"))
            {
                selectedReader = "Simulate";
            }

            try
            {
                // Each case closes only the back end its family opened. The 15 slots of layers
                // stay in the CommObjects arrays after the close.
                switch (selectedReader)
                {
                    case "RD70x":
                        rwdData = AccessRwdDao.CheckSuccess(m_balRd70xUsbWin.ClosePort());
                        break;
                    case "RD71x":
                        // Closing the PC/SC back end is the only RD71x step. The CID manager and
                        // the hardware key store are left as they are.
                        rwdData = AccessRwdDao.CheckSuccess(m_balPcscWin.ClosePort());
                        break;
                    case "RC523":
                        // This undoes the RC523-only bit-rate and hardware-version settings made
                        // during open, before the port is closed. It uses m_hal, so the last open
                        // must have been an RC523.
                        rwdData = AccessRwdDao.CheckSuccess(CommObjects.Instance.m_hal.SetConfig(Hal.Config.FeliCaBitRate, 1));
                        // RC523 close order: bit rate back to 1 on the HAL, RcVersionHW back to 0
                        // on the serial back end, then ClosePort. If either earlier call throws,
                        // the port stays open and the shared state below is not reset.
                        rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.SetConfig(SerialWin.Config.RcVersionHW, 0));
                        rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.ClosePort());
                        break;
                    case "RC663":
                        // RC663 resets only the RcVersionHW option, since its open did not change
                        // the FeliCaBitRate setting.
                        rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.SetConfig(SerialWin.Config.RcVersionHW, 0));
                        rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.ClosePort());
                        break;

                    case "PN7462AU":
                        rwdData = AccessRwdDao.CheckSuccess(m_balSerialWin.ClosePort());
                        break;
                    case "Simulate":
                        rwdData = AccessRwdDao.CheckSuccess(m_bal.ClosePort());
                        break;

                    default:
                        // "Not Used" and any unknown name end up here and return an error with
                        // status -1.
                        throw new RwdException("Invalid selected Reader..");
                }
            }
            catch (RwdException ex)
            {
                // Only RwdException is caught here. Other exception types from the close calls
                // propagate to the caller, and in both cases the shared fields below are not
                // reset.
                rwdData.ErrorMessage = ex.Message;
                return rwdData as TData;
            }

            // Resets the selection to the same "Not Used" entry that GetReaderList lists first.
            CommObjects.Instance.m_SelectedReader = "Not Used";
            // This class never sets m_samX_Pegoda2, but a successful close here clears it anyway.
            CommObjects.Instance.m_samX_Pegoda2 = false;
            // Timing state is reset in CommObjects only. The TimingMode value sent to the HAL
            // during open is not sent again here.
            CommObjects.Instance.m_EnableTimingLog = false;
            CommObjects.Instance.m_timeMode = "";
            // With cl_reader back at No_reader, none of the timing or firmware branches in
            // OpenReader match until a new open sets a family value.
            CommObjects.Instance.cl_reader = CL_READER.No_reader;
            CommObjects.Instance.m_timing_mode = TIMING_MODE.NONE;
            CommObjects.Instance.Firmware_version = "";

            // All four port fields are cleared, whichever family was closed.
            CommObjects.Instance.Pegoda1ReaderPort = "";
            CommObjects.Instance.RC523ReaderPort = "";
            CommObjects.Instance.RC663ReaderPort = "";
            CommObjects.Instance.PN7462AUReaderPort = "";

            return rwdData as TData;
        }
    }
}
