/*
 * Manages a SAM reader. It lists PC/SC ports and sorts them into contactless and SAM candidates,
 * opens the chosen port either directly or through an Rd710 SAM layer, reads the SAM version to
 * pick AV1 or AV2, and initialises four logical-channel HALs. Handles and selections are published
 * to the CommObjects singleton, which every method here reads or writes, so call order matters.
 * GetReaderList stores the PC/SC layer that the Rd710 path later needs, OpenReader sets the active
 * HAL, SetLC switches it, and CloseReader resets the shared state. Each method returns a SamData
 * carrying Status, ErrorMessage and ArgumentMap entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraviNor;
using GALRENIA.Log;
using GALRENIA.Resources;
using Bal = BraviNor.Bal;
using Hal = BraviNor.Hal;
using CryptoSym = BraviNor.CryptoSym;
using CryptoRng = BraviNor.CryptoRng;
using KeyStore = BraviNor.KeyStore;

namespace ActionService
{
    /// <summary>
    /// Implements both reader-stack interfaces over one SAM. The instance owns its layer objects as
    /// fields and hands the selected ones to CommObjects.
    /// </summary>
    public class SamX : SamInterfaceOpened, ISamReaderStack, IReaderStack
    {
        #region Data Members

        /// <summary>
        /// PC/SC layer used to list ports and, unless the Rd710 path is chosen, to talk to the SAM
        /// directly. GetReaderList also publishes it as CommObjects.m_PCSCWin.
        /// </summary>
        private readonly Bal.PcscWin m_balPcscWin = new Bal.PcscWin();

        /// <summary>
        /// Rd710 SAM layer. OpenReader initialises it on top of CommObjects.m_PCSCWin when the
        /// request carries Pegoda2NonX, and CloseReader closes it for the same key.
        /// </summary>
        private readonly Bal.Rd710Sam m_balRd710Sam = new Bal.Rd710Sam();

        /// <summary>
        /// One SAM HAL per logical channel, 0 to 3. SetLC indexes this array to choose which
        /// element CommObjects.m_halSam refers to.
        /// </summary>
        private readonly Hal.SamAV2[] m_halSamLC = new Hal.SamAV2[4];
        /// <summary>
        /// Per-channel encryption objects, each bound to m_keystoreSw in the constructor and given
        /// to the HAL of the matching channel.
        /// </summary>
        private readonly CryptoSym.Sw[] m_cryptPPEncLC = new CryptoSym.Sw[4];

        /// <summary>
        /// Per-channel MAC objects. The AV2 branch gives each channel its own, while the AV1 branch
        /// passes element 0 to every channel.
        /// </summary>
        private readonly CryptoSym.Sw[] m_cryptPPMacLC = new CryptoSym.Sw[4];

        /// <summary>
        /// Random source shared by all four channel HALs in both SAM branches.
        /// </summary>
        private readonly CryptoRng.Sw m_cryptPPRng = new CryptoRng.Sw();

        private readonly CryptoSym.Sw m_cryptRng = new CryptoSym.Sw();

        private readonly CryptoRng.Sw m_cryptICODERng = new CryptoRng.Sw();

        private readonly CryptoSym.Sw m_cryptICODEEnc = new CryptoSym.Sw();

        private readonly CryptoSym.Sw[] m_cryptPPEncPL = new CryptoSym.Sw[4];
        private readonly CryptoSym.Sw[] m_cryptPPMacPL = new CryptoSym.Sw[4];

        private readonly Hal.SamAV2 m_samSamAV2 = new Hal.SamAV2();

        private readonly Hal.SamAV2 m_samCMAC = new Hal.SamAV2();

        /// <summary>
        /// Software keystore shared by every encryption object, MAC object and channel HAL here.
        /// OpenReader publishes it as CommObjects.m_keystoreSw.
        /// </summary>
        private readonly KeyStore.Sw m_keystoreSw = new KeyStore.Sw();

        private readonly KeyStore.Sam m_keystoreSam = new KeyStore.Sam();

        private Hal.SamAV2 m_halSam = new Hal.SamAV2();

        private byte[] m_PLUploadBuf = new byte[4096];

        #endregion

        #region SAM Constructor
        /// <summary>
        /// Sets the shared selection to no SAM reader, AV mode 1 and logical channel 0. It then
        /// creates the four channel HALs and binds a new encryption and MAC object per channel to
        /// the keystore. The HALs stay uninitialised until OpenReader calls their Init.
        /// </summary>
        public SamX()
        {
            CommObjects.Instance.m_SelectedSamReader = "Not Used";
            CommObjects.Instance.m_SelectedSamAVMode = 1;
            CommObjects.Instance.m_SelectedSamLogicalChannel = 0;
            m_halSamLC[0] = new Hal.SamAV2();
            m_halSamLC[1] = new Hal.SamAV2();
            m_halSamLC[2] = new Hal.SamAV2();
            m_halSamLC[3] = new Hal.SamAV2();
            for (int i = 0; i < 4; i++)
            {
                m_cryptPPEncLC[i] = new CryptoSym.Sw();
                m_cryptPPEncLC[i].Init(m_keystoreSw);
                m_cryptPPMacLC[i] = new CryptoSym.Sw();
                m_cryptPPMacLC[i].Init(m_keystoreSw);
            }


            m_keystoreSw.Init(256, 3, 65535);

        }

        #endregion

        #region IReaderStack
        /// <summary>
        /// Enumerates PC/SC ports and splits them three ways. Pegoda contactless readers go to
        /// CommObjects.m_readerListRd71x, the listed contactless readers go to m_readerListPCSC,
        /// and every other port goes into the returned ReaderList and into a comma-joined
        /// ReaderList argument. The data argument is never read. SamData must convert to TData,
        /// otherwise the result is null.
        /// </summary>
        public TData GetReaderList<TData>(TData data) where TData : class
        {
            var portList = new string[] { };
            var status = new SamData {Status = -1};

            byte[] unknownPort;

            try
            {
                // If any of these four setup steps throws, the catch below returns Status -1 with
                // a null ReaderList and the exception message, and no list is touched.
                AccessSamDao.CheckSuccess(CommObjects.Instance.m_log.Init(CommObjects.Instance.LogCallback,
                    1024));

                AccessSamDao.CheckSuccess(CommObjects.Instance.m_log.Register(m_balPcscWin, 1024));

                status = AccessSamDao.CheckSuccess(m_balPcscWin.Init(out unknownPort));
                status = AccessSamDao.CheckSuccess(m_balPcscWin.GetPortList(4, out portList));
                // Published so that OpenReader's Rd710 path can wrap this same initialised PC/SC
                // instance.
                CommObjects.Instance.m_PCSCWin = m_balPcscWin;
            }
            catch (Exception ex)
            {
                status.ReaderList = null;
                status.Status = -1;
                status.ErrorMessage = ex.Message;
                return status as TData;
            }

            // The summary starts with a label, and each port left over by the loop appends itself
            // plus a comma and a space.
            var sb = new System.Text.StringBuilder();
            sb.Append("ReaderList: ");

            CommObjects.Instance.m_readerListRd71x.RemoveAll(r => r.Equals("NXP Pegoda 2 N CL") 
                || r.Equals("NXP Pegoda 2 S CL") 
                || r.Equals("NXP Pegoda N CL") 
                || r.Equals("NXP Pegoda S CL"));

            // Entries added by earlier calls are removed first by the same name fragments, so a
            // repeated call adds each matching port only once.
            CommObjects.Instance.m_readerListPCSC.RemoveAll(r => r.Contains("NXP PR533 0")
                || r.Contains("REINER SCT cyberJack RFID basis 0")
                || r.Contains("OMNIKEY CardMan 5x21-CL 0")
                || r.Contains("HID Global OMNIKEY 5022 Smart Card Reader 0")
                || r.Contains("Identiv CLOUD 3700 F Contactless Reader 0")
                || r.Contains("Identiv CLOUD 3701 F Contactless Reader 0")
                || r.Contains("Identiv uTrust 4701 F")
                || r.Contains("NXP MIFARE BLE 0")
                || r.Contains("SCM Microsystems Inc. SDI010 Contactless Reader 0")
                || r.Contains("NXP NFC CARD READER")
                || r.Contains("BROADCOM NFC Smartcard Reader 1")
                || r.Contains("NXP PN7462AU CCID")
                || r.Contains("Broadcom Corp Contactless SmartCard 0"));

            // Example: ports "A" and "NXP Pegoda 2 N CL 0". The second becomes "RD71x: NXP Pegoda
            // 2 N CL 0" in the Rd71x list and its slot is blanked. Only "A" is appended to the
            // summary and kept in ReaderList.
            for (int i = 0; i < portList.Length; i++)
            {


                if (portList[i].Contains("NXP Pegoda 2 N CL")
                    || portList[i].Contains("NXP Pegoda 2 S CL")
                     || portList[i].Contains("NXP Pegoda N CL")
                    || portList[i].Contains("NXP Pegoda S CL"))
                {
                    // The prefix marks the entry as an RD71x reader, and blanking the slot keeps
                    // it out of the returned ReaderList.
                    CommObjects.Instance.m_readerListRd71x.Add("RD71x: " + portList[i]);
                    portList[i] = string.Empty;
                }
                else if (portList[i].Contains("OMNIKEY CardMan 5x21-CL 0") 
                    || portList[i].Contains("HID Global OMNIKEY 5022 Smart Card Reader 0") 
                    || portList[i].Contains("NXP PR533 0") 
                    || portList[i].Contains("REINER SCT cyberJack RFID basis 0") 
                    || portList[i].Contains("Identiv CLOUD 3700 F Contactless Reader 0") 
                    || portList[i].Contains("Identiv CLOUD 3701 F Contactless Reader 0")
                    || portList[i].Contains("Identiv uTrust 4701 F")
                    || portList[i].Contains("NXP MIFARE BLE 0")
                    || portList[i].Contains("SCM Microsystems Inc. SDI010 Contactless Reader 0")
                    || portList[i].Contains("NXP NFC CARD READER")
                    || portList[i].Contains("BROADCOM NFC Smartcard Reader 1")
                    || portList[i].Contains("NXP PN7462AU CCID")
                    || portList[i].Contains("Broadcom Corp Contactless SmartCard 0"))
                {
                    // The raw port name is stored, matching the Contains-based removal above, and
                    // the slot is blanked as in the first branch.
                    CommObjects.Instance.m_readerListPCSC.Add(portList[i]);
                    portList[i] = string.Empty;
                }
                else
                {
                    sb.Append(portList[i]);
                    sb.Append(", ");
                }
            }

            // With ports A and B left over, the builder holds "ReaderList: A, B, ", and trimming
            // two characters leaves "ReaderList: A, B".
            sb.Remove(sb.Length - 2, 2); // last ,\s is not needed
            // ArgumentMap values are two-item lists holding the value and its type.
            status.ArgumentMap.Add("ReaderList",
                new List<object>() {sb.ToString(), typeof (string)});

            // remove empty entries
            status.ReaderList = new List<string>(portList).Where(r => !r.Equals(string.Empty)).ToList();

            return status as TData;
        }

        /// <summary>
        /// Opens the SAM port named by the first SelectedReader entry, identifies the SAM version,
        /// initialises all four channel HALs and, when asked, switches a Pegoda 2 reader into a
        /// timing mode. The ArgumentMap keys NonX, Pegoda2NonX, FDT and OT act as flags by presence
        /// alone, while LoadReg carries a value. data must be a SamData whose SelectedReader list
        /// has at least one entry.
        /// </summary>
        public TData OpenReader<TData>(TData data) where TData : class
        {
            var request = data as SamData;

            var noNxpPegoda = request.ArgumentMap.ContainsKey("NonX"); // if a non - NXP Rd71 reader -> NonX

            var noNxpPegoda2 = request.ArgumentMap.ContainsKey("Pegoda2NonX"); // if Rd710 non - NXP Rd71 reader -> Pegoda2NonX

            var nxpPegoda2 = request.ArgumentMap.ContainsKey("Pegoda2X"); 

            var timingmode= request.ArgumentMap.ContainsKey("FDT");

            var otmode= request.ArgumentMap.ContainsKey("OT");
            if(request.ArgumentMap.ContainsKey("LoadReg"))
            {
                // Only the first element is used, and it is unboxed from object to byte, so it
                // must be stored as a boxed byte.
                CommObjects.Instance.loadregbyte = (byte)request.ArgumentMap["LoadReg"][0];
            }

            var status = new SamData {Status = -1};
            var rwdStatus = new RwdData();

            // Cleared first so an open that fails early leaves it false. It becomes true only once
            // setup reaches the timing-mode step.
            CommObjects.Instance.m_samX_Pegoda2 = false;

            var oppuMode = Hal.SamAV2.OpMode.eOpPU;

            // Every selected entry is checked and a later match overwrites an earlier one. With
            // both an X and an S reader selected, the last entry decides cl_reader and the
            // operating mode.
            for (int reader = 0; reader < request.ArgumentMap["SelectedReader"].Count; reader++)
            {
                if (request.ArgumentMap["SelectedReader"][reader].ToString().Contains("NXP Pegoda 2 X")||
                    request.ArgumentMap["SelectedReader"][reader].ToString().Contains("NXP Pegoda X"))
                {
                    CommObjects.Instance.cl_reader = CL_READER.Pegoda2_X_Mode;
                    
                    // X mode uses eOpPUSwp when CommObjects reports an IC663 reader and plain
                    // eOpPU otherwise.
                    if (CommObjects.Instance.Reader_IC663.Equals(true))
                    {
                        oppuMode = Hal.SamAV2.OpMode.eOpPUSwp;
                    }
                    else
                    {
                        oppuMode = Hal.SamAV2.OpMode.eOpPU;
                    }
                    
                }
                else if (request.ArgumentMap["SelectedReader"][reader].ToString().Contains("NXP Pegoda 2 S")
                    || request.ArgumentMap["SelectedReader"][reader].ToString().Contains("NXP Pegoda S"))
                {
                    CommObjects.Instance.cl_reader = CL_READER.Pegoda2_S_Mode;
                    oppuMode = Hal.SamAV2.OpMode.eOpStd;
                }
            }

            // cl_reader can still hold a value from before this call. A plain RD701, an RC523 or
            // no reader is forced to standard mode and relabelled as its NonX variant. After
            // CloseReader it is No_reader, so an open with no Pegoda X or S entry ends as
            // Pegoda2_N_NonX with eOpStd.
            if(CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701)
            {
                oppuMode = Hal.SamAV2.OpMode.eOpStd;
                CommObjects.Instance.cl_reader = CL_READER.Pegoda_RD701_NonX;
            }
            else if (CommObjects.Instance.cl_reader == CL_READER.RC_523)
            {
                oppuMode = Hal.SamAV2.OpMode.eOpStd;
                CommObjects.Instance.cl_reader = CL_READER.RC_523_NonX;
            }
            else if(CommObjects.Instance.cl_reader == CL_READER.No_reader)
            {
                oppuMode = Hal.SamAV2.OpMode.eOpStd;
                CommObjects.Instance.cl_reader = CL_READER.Pegoda2_N_NonX;
            }

            // INIT CRYPTO MODULE((module for crypto, mac operations))

            byte[] tabInfo;

            try
            {
                // The Rd710 path wraps CommObjects.m_PCSCWin, which GetReaderList sets, so that
                // must run first. The other path drives this object's PC/SC layer directly on the
                // first selected port and records that port name.
                if (noNxpPegoda2)  // so reader is Rd710
                {
                    status = AccessSamDao.CheckSuccess(m_balRd710Sam.Init(CommObjects.Instance.m_PCSCWin, 512, 512, 
                        out tabInfo));

                    CommObjects.Instance.m_Bal = m_balRd710Sam;
                    
                    status = AccessSamDao.CheckSuccess(CommObjects.Instance.m_log.Register(CommObjects.Instance.m_Bal, 1024));
                }
                else
                {
                    CommObjects.Instance.m_Bal = m_balPcscWin;
                    status =
                        AccessSamDao.CheckSuccess(CommObjects.Instance.m_Bal.SetPort((string)request.ArgumentMap["SelectedReader"][0]));
                    status = AccessSamDao.CheckSuccess(CommObjects.Instance.m_log.Register(CommObjects.Instance.m_Bal, 1024));

                    CommObjects.Instance.SamNonPegoda = (string)request.ArgumentMap["SelectedReader"][0];
                }

                
                // The chosen layer is now CommObjects.m_Bal. It is opened once here, and the
                // version exchange and every channel HAL go through it.
                status = AccessSamDao.CheckSuccess(CommObjects.Instance.m_Bal.OpenPort());

                int eSAMType = 0;
                // versionCommand has only its first two bytes set and the remaining three stay
                // zero.
                var versionCommand = new byte[5];
                versionCommand[0] = 128;
                versionCommand[1] = 96;

                var txBuffer = versionCommand;
                var rxBuffer = new byte[0];
                status = AccessSamDao.CheckSuccess(CommObjects.Instance.m_Bal.Exchange(0, txBuffer, 255, out rxBuffer));
                // A reply shorter than three bytes cannot be classified, so an error is returned
                // before any HAL is initialised. This check also keeps the index below in range.
                if (rxBuffer == null || rxBuffer.Length < 3)
                {
                    status.Status = -1;
                    status.ErrorMessage = "Invalid SAM version response";
                    return status as TData;
                }

                //Identify eSAM type
                //Switch on SAM type

                if (rxBuffer[rxBuffer.Length - 3] == 162)
                {
                    // The byte third from the end of the reply decides the type: 162 gives 2, 161
                    // gives 1, anything else 0. Type 0 runs neither branch, yet the reader name is
                    // still stored, the AV mode becomes 0 and the opened event is raised.
                    eSAMType = 2;
                }
                else if (rxBuffer[rxBuffer.Length - 3] == 161)
                {
                    eSAMType = 1;
                }
                else
                {
                    eSAMType = 0;
                }
                // End Identify eSAM type

                if (eSAMType == 1) // SAM type is AV1
                {
                    // All four channels share the bus layer, keystore and random source, and each
                    // gets its own logical channel and encryption object. With NonX the HAL also
                    // receives CommObjects.m_hal, otherwise null.
                    status =
                        AccessSamDao.CheckSuccess(m_halSamLC[0].Init(CommObjects.Instance.m_Bal, noNxpPegoda ? CommObjects.Instance.m_hal : null,
                            m_keystoreSw, m_cryptPPEncLC[(int)Hal.SamAV2.LogicalChannel.eLC0], m_cryptPPMacLC[0],
                            m_cryptPPRng,
                            oppuMode, Hal.SamAV2.LogicalChannel.eLC0 ));
                    status =
                        AccessSamDao.CheckSuccess(m_halSamLC[1].Init(CommObjects.Instance.m_Bal, noNxpPegoda ? CommObjects.Instance.m_hal : null,
                            m_keystoreSw, m_cryptPPEncLC[(int)Hal.SamAV2.LogicalChannel.eLC1], m_cryptPPMacLC[0],
                            m_cryptPPRng,
                            oppuMode, Hal.SamAV2.LogicalChannel.eLC1 ));
                    status =
                        AccessSamDao.CheckSuccess(m_halSamLC[2].Init(CommObjects.Instance.m_Bal, noNxpPegoda ? CommObjects.Instance.m_hal : null,
                            m_keystoreSw, m_cryptPPEncLC[(int)Hal.SamAV2.LogicalChannel.eLC2], m_cryptPPMacLC[0],
                            m_cryptPPRng,
                            oppuMode, Hal.SamAV2.LogicalChannel.eLC2 ));
                    status =
                        AccessSamDao.CheckSuccess(m_halSamLC[3].Init(CommObjects.Instance.m_Bal, noNxpPegoda ? CommObjects.Instance.m_hal : null,
                            m_keystoreSw, m_cryptPPEncLC[(int)Hal.SamAV2.LogicalChannel.eLC3], m_cryptPPMacLC[0],
                            m_cryptPPRng,
                            oppuMode, Hal.SamAV2.LogicalChannel.eLC3 ));


                    // DetectMode runs only after all four channels are initialised, with one call
                    // per channel.
                    status = AccessSamDao.CheckSuccess(m_halSamLC[0].DetectMode());
                    status = AccessSamDao.CheckSuccess(m_halSamLC[1].DetectMode());
                    status = AccessSamDao.CheckSuccess(m_halSamLC[2].DetectMode());
                    status = AccessSamDao.CheckSuccess(m_halSamLC[3].DetectMode());

                    CommObjects.Instance.samMode = SAM_MODE.AV1;
                    // Channel 0 becomes the active HAL and is registered for logging. SetLC can
                    // switch the active HAL to another channel later.
                    CommObjects.Instance.m_halSam = m_halSamLC[0];

                    status = AccessSamDao.CheckSuccess(CommObjects.Instance.m_log.Register(CommObjects.Instance.m_halSam, 1024));
                }
                else if (eSAMType == 2) // SAM type is AV2
                {
                    // Same setup as the AV1 branch, except that each channel gets the MAC object
                    // with its own index.
                    status =
                        AccessSamDao.CheckSuccess(m_halSamLC[0].Init(CommObjects.Instance.m_Bal, noNxpPegoda ? CommObjects.Instance.m_hal : null,
                            m_keystoreSw, m_cryptPPEncLC[(int)Hal.SamAV2.LogicalChannel.eLC0], m_cryptPPMacLC[0],
                            m_cryptPPRng,
                            oppuMode, Hal.SamAV2.LogicalChannel.eLC0 ));
                    status =
                        AccessSamDao.CheckSuccess(m_halSamLC[1].Init(CommObjects.Instance.m_Bal, noNxpPegoda ? CommObjects.Instance.m_hal : null,
                            m_keystoreSw, m_cryptPPEncLC[(int)Hal.SamAV2.LogicalChannel.eLC1], m_cryptPPMacLC[1],
                            m_cryptPPRng,
                            oppuMode, Hal.SamAV2.LogicalChannel.eLC1 ));
                    status =
                        AccessSamDao.CheckSuccess(m_halSamLC[2].Init(CommObjects.Instance.m_Bal, noNxpPegoda ? CommObjects.Instance.m_hal : null,
                            m_keystoreSw, m_cryptPPEncLC[(int)Hal.SamAV2.LogicalChannel.eLC2], m_cryptPPMacLC[2],
                            m_cryptPPRng,
                            oppuMode, Hal.SamAV2.LogicalChannel.eLC2 ));
                    status =
                        AccessSamDao.CheckSuccess(m_halSamLC[3].Init(CommObjects.Instance.m_Bal, noNxpPegoda ? CommObjects.Instance.m_hal : null,
                            m_keystoreSw, m_cryptPPEncLC[(int)Hal.SamAV2.LogicalChannel.eLC3], m_cryptPPMacLC[3],
                            m_cryptPPRng,
                            oppuMode, Hal.SamAV2.LogicalChannel.eLC3 ));

                    CommObjects.Instance.samMode = SAM_MODE.AV2;

                    status = AccessSamDao.CheckSuccess(m_halSamLC[0].DetectMode());
                    status = AccessSamDao.CheckSuccess(m_halSamLC[1].DetectMode());
                    status = AccessSamDao.CheckSuccess(m_halSamLC[2].DetectMode());
                    status = AccessSamDao.CheckSuccess(m_halSamLC[3].DetectMode());

                    CommObjects.Instance.m_halSam = m_halSamLC[0];
                    CommObjects.Instance.samMode = SAM_MODE.AV2;

                    status = AccessSamDao.CheckSuccess(CommObjects.Instance.m_log.Register(CommObjects.Instance.m_halSam, 1024));
                }
                
                // Stored after either branch and also for type 0, so m_SelectedSamAVMode holds 0,
                // 1 or 2.
                CommObjects.Instance.m_SelectedSamReader =
                    (string) request.ArgumentMap["SelectedReader"][0];
                CommObjects.Instance.m_SelectedSamAVMode = eSAMType;
                CommObjects.Instance.m_keystoreSw = m_keystoreSw;

                status = AccessSamDao.CheckSuccess(CommObjects.Instance.m_log.Register(CommObjects.Instance.m_keystoreSw, 1024));

               // For an AV2 SAM the text reads "Select AV2 mode @ Logical channel 0".
               var str = string.Format("Select AV{0} mode @ Logical channel 0", CommObjects.Instance.m_SelectedSamAVMode);
               status.ArgumentMap.Add("SelectedAVmode: ", new List<object>() { str, typeof(string) });
               // Raised before the timing-mode step, so subscribers have already been told the
               // interface opened even when the RwdException handler below then returns an error.
               OnInterfaceOpened(new SamInterfaceOpenedEventArgs(true));

                try
                {
                    // These two flags mark the RD71x path as active, and the RwdException handler
                    // below resets both.
                    CommObjects.Instance.m_SelectedReader = "RD71x";

                    CommObjects.Instance.m_samX_Pegoda2 = true;

                    // FDT takes precedence over OT when both keys are present. Either one applies
                    // only to a Pegoda 2 in X or S mode, and other readers leave the timing
                    // settings untouched.
                    if (timingmode)
                    {

                        if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode
                            || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                        {
                            // Sent through the PC/SC layer on channel 16 rather than through
                            // m_Bal. The FDT and OT commands differ only in their last byte, 2
                            // versus 1.
                            int channel = 16;

                            byte[] txBuffer1 = new byte[] { 0, 0x31, 0x20, 0x8, 0xA0, 0x5, 0x5, 0x0, 0x1, 0x0, 0x0, 0xCB, 0x2 };

                            byte[] rxBuffer1 = null;
                            ushort timeout = 16;

                            // The reply is not inspected, and the timing log is enabled once the
                            // exchange returns without throwing.
                            CommObjects.Instance.m_PCSCWin.Exchange(channel, txBuffer1, timeout, out rxBuffer1);
                            CommObjects.Instance.m_EnableTimingLog = true;
                            CommObjects.Instance.m_timing_mode = TIMING_MODE.FDT;
                        }
                    }
                    else if (otmode)
                    {

                        if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode
                            || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                        {
                            int channel = 16;

                            byte[] txBuffer1 = new byte[] { 0, 0x31, 0x20, 0x8, 0xA0, 0x5, 0x5, 0x0, 0x1, 0x0, 0x0, 0xCB, 0x1 };

                            byte[] rxBuffer1 = null;
                            ushort timeout = 16;

                            CommObjects.Instance.m_PCSCWin.Exchange(channel, txBuffer1, timeout, out rxBuffer1);
                            CommObjects.Instance.m_EnableTimingLog = true;

                            CommObjects.Instance.m_timing_mode = TIMING_MODE.OT;
                        }
                    }
                }
                catch (RwdException ex)
                {
                    // Every protocol-layer reference listed here is cleared in CommObjects, and
                    // the selected-reader name and Pegoda 2 flag are reset.
                    CommObjects.Instance.m_iso3 = null;
                    CommObjects.Instance.m_iso3s = null;
                    CommObjects.Instance.m_iso3_ISO15693 = null;
                    CommObjects.Instance.m_iso3s_ISO15693 = null;
                    CommObjects.Instance.m_iso3_EPCUID = null;
                    CommObjects.Instance.m_iso3s_EPCUID = null;
                    CommObjects.Instance.m_iso4 = null;
                    CommObjects.Instance.m_iso4s = null;
                    CommObjects.Instance.m_iso4a = null;
                    CommObjects.Instance.m_iso4as = null;
                    CommObjects.Instance.m_mifare = null;
                    CommObjects.Instance.m_mifares = null;
                    CommObjects.Instance.m_mfc = null;
                    CommObjects.Instance.m_mfcs = null;
                    CommObjects.Instance.m_mful = null;
                    CommObjects.Instance.m_mfuls = null;
                    CommObjects.Instance.m_mful_nano = null;
                    CommObjects.Instance.m_mfuls_nano = null;
                    CommObjects.Instance.m_mfp = null;
                    CommObjects.Instance.m_mfps = null;
                    CommObjects.Instance.m_icode = null;
                    CommObjects.Instance.m_icodes = null;
                    CommObjects.Instance.m_alICode = null;
                    CommObjects.Instance.m_alICodes = null;
                    CommObjects.Instance.m_mfpEv1 = null;
                    CommObjects.Instance.m_mfpEv1s = null;
                    CommObjects.Instance.m_vcaev2 = null;
                    CommObjects.Instance.m_vcasev2 = null;
                    CommObjects.Instance.m_mfdf = null;
                    CommObjects.Instance.m_mfdfs = null;
                    CommObjects.Instance.m_mfdfev2 = null;
                    CommObjects.Instance.m_mfdfsev2 = null;
                    

                    CommObjects.Instance.m_SelectedReader = "Not Used";
                    CommObjects.Instance.m_samX_Pegoda2 = false;

                    /*
                     * Error when both readers (Pegoda X & RD 71X Non X) are connected, and Pegoda X will be selected
                     * after connecting with X -> error is caused (no antenna, but correct, because RD 71 X Mode is now active)-> close RD71X reader and retry Pegoda X
                     */
                    bool reader = false; // used to decide about correct reader or else NoAntennaException

                    // Scans all selected entries for a Pegoda X name, using the same two fragments
                    // as the mode loop above.
                    for (int i = 0; i < request.ArgumentMap["SelectedReader"].Count; i++)
                    {
                        if (request.ArgumentMap["SelectedReader"][i].ToString().Contains("NXP Pegoda 2 X")||
                             request.ArgumentMap["SelectedReader"][i].ToString().Contains("NXP Pegoda X"))
                        {
                            reader = true;
                        }
                    }

                    if (reader)
                    {
                        // With a Pegoda X selected, the port is closed and the RwdException
                        // message is returned with Status -1. The close result is overwritten by
                        // those two fields.
                        if (CommObjects.Instance.m_Bal != null)
                            status = AccessSamDao.CheckSuccess(CommObjects.Instance.m_Bal.ClosePort());
                        

                        status.Status = -1;
                        status.ErrorMessage = ex.Message;

                        return status as TData;

                    }
                    else // NoAntenna here because a non - NXP Pegoda X reader OR faulty Pegoda X was / is selected
                    {
                        // Any other selection is signalled by throwing NoAntennaException instead
                        // of returning a status.
                        throw new NoAntennaException("SAM without Antenna\nOR a faulty CL Reader");
                    }
                }
            }
            catch (SamException ex)
            {
                // SamException from any step above ends here. status keeps whatever the last
                // completed check returned, now marked -1 with the exception message.
                status.Status = -1;
                status.ErrorMessage = ex.Message;
                return status as TData;
            }
            return status as TData;
        }

        /// <summary>
        /// Closes the Rd710 layer when Pegoda2NonX is present and this object's PC/SC layer
        /// otherwise, then resets the shared reader and SAM state in CommObjects. If closing
        /// throws, the error is returned at once and none of that state is reset.
        /// </summary>
        public TData CloseReader<TData>(TData data) where TData : class
        {
            var request = data as SamData;

            var noNxpPegoda2 = request.ArgumentMap.ContainsKey("Pegoda2NonX"); // used for disconnecting RD71X

            var status = new SamData();

            try
            {
                status = AccessSamDao.CheckSuccess(noNxpPegoda2 ? m_balRd710Sam.ClosePort() : m_balPcscWin.ClosePort());
            }
            catch (Exception ex)
            {
                status.Status = -1;
                status.ErrorMessage = ex.Message;
                return status as TData;
            }

            // The timing log is switched off only for modes outside this list, so S mode and the
            // NonX variants keep their current setting.
            if (CommObjects.Instance.cl_reader != CL_READER.Pegoda2_S_Mode 
                && CommObjects.Instance.cl_reader != CL_READER.Pegoda_RD701_NonX
                && CommObjects.Instance.cl_reader != CL_READER.Pegoda2_N_NonX
                && CommObjects.Instance.cl_reader != CL_READER.RC_523_NonX)
            {
                CommObjects.Instance.m_EnableTimingLog = false;
            }

            CommObjects.Instance.m_SelectedSamReader = "Not Used";
            CommObjects.Instance.m_samX_Pegoda2 = false;
            CommObjects.Instance.m_timeMode = "";

            // No_reader is the value that OpenReader later maps to Pegoda2_N_NonX when no Pegoda X
            // or S entry is selected.
            CommObjects.Instance.cl_reader = CL_READER.No_reader;

            CommObjects.Instance.m_timing_mode = TIMING_MODE.NONE;

            CommObjects.Instance.Firmware_version = "";

            CommObjects.Instance.Pegoda1ReaderPort = "";

            CommObjects.Instance.RC523ReaderPort = "";

            CommObjects.Instance.samMode = SAM_MODE.NOSAM;

            return status as TData;
        }

        /// <summary>
        /// Closes and reopens with the same request, so sendData must carry the keys both methods
        /// read. The close result is discarded and only the open status is returned.
        /// </summary>
        public SamData ResetReader(SamData sendData)
        {
            CloseReader(sendData);
            return OpenReader(sendData);
        }

        #endregion

        #region ISamReaderStack
        /// <summary>
        /// Makes one of the four channel HALs the shared active HAL. The channel value, cast to
        /// int, indexes m_halSamLC, so it must lie within 0 to 3. For AV3 the active HAL is left
        /// unchanged, yet the newLC message is still added.
        /// </summary>
        public SamData SetLC(SamData sendData) // logical channels for eSAM av1 and av2, not av3
        {
            var saData = new SamData();

            if (CommObjects.Instance.samMode != SAM_MODE.AV3)
            {
                CommObjects.Instance.m_halSam = m_halSamLC[(int)sendData.LogicalChannel];
            }
            saData.ArgumentMap.Add("newLC",
                new List<object>() { string.Format("Set Logical Channel to {0}", sendData.LogicalChannel), typeof(string)});

            return saData;
        }

        #endregion

    }

}
