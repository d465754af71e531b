/*
 * Turns a command name from the NTAG pages into a call on one ActionService object, seen through
 * two interfaces. ExecuteNtagi2cCommand looks the name up in the table that InitProvider builds
 * during construction. It calls the delegate with the caller's data, or with an empty object, and
 * then records the outcome in the shared history singleton, stamping the response with the
 * processing label from the resolved MICORE model. Status and progress events are published before
 * and after each run. ResetToReady is the one entry that wraps its service call, so that
 * SelectedUid and SelStatus follow the last reset result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Maps the command names the NTAG pages pass to the NTAG and ISO layer service calls and runs
    /// them one at a time. Each run publishes status and progress and writes one history entry.
    /// </summary>
    public class Provider : IProvider
    {
        #region Fields

        /// <summary>
        /// Used for the status and progress events of every run, and also handed to the history
        /// singleton before each entry is written.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Used on every run to resolve the MICORE model for the processing label, and also
        /// assigned to the history singleton.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// This field and m_isoLayersService hold the same object. The command table binds its
        /// delegates to these two fields, so both must be set before InitProvider runs.
        /// </summary>
        private readonly INtagi2cDao m_Ntagi2cService;
        private readonly IIsoLayersDao m_isoLayersService;
        /// <summary>
        /// Starts as false rather than null. The property passes the nullable value through
        /// unchanged, so callers can also store null.
        /// </summary>
        private bool? m_isAppSelected = false;
        /// <summary>
        /// Starts empty so that readers get a string, not null, before the first ResetToReady.
        /// </summary>
        private string m_selectedUid = "";
        private string m_selStatus = "";
        /// <summary>
        /// Only the NFCCounter setter changes this field; nothing in this class writes it.
        /// </summary>
        private string m_NFCCounter = "";

        /// <summary>
        /// When true, no service call is made and the history entry is logged with Preview status.
        /// </summary>
        protected bool PreviewMode = false;

        /// <summary>
        /// Keyed by the command names the models pass; the lookup is exact and case-sensitive, so
        /// "Read Counter " (NTAG counter 2) and the trailing-space page names stay apart.
        /// </summary>
        private Dictionary<string, Func<Ntagi2cData, Ntagi2cData>> m_Ntagi2cCommands;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates its own ActionService with new instead of resolving one from the container, so
        /// each Provider instance uses a separate service object.
        /// </summary>
        public Provider(IUnityContainer container, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // One service object serves both the NTAG and the ISO layer calls.
            ActionService.ActionService service = new ActionService.ActionService();
            m_Ntagi2cService = service;
            m_isoLayersService = service;

            // Must come after both service fields are assigned, because the method-group entries
            // in the table are bound to those instances when the dictionary is built.
            InitProvider();
        }

        #endregion

        #region IProvider Members

        /// <summary>
        /// Set by the DNA pages when their ISO Select picked the NDEF application; Change Key
        /// reads it and clears it.
        /// </summary>
        public bool? IsAppSelected
        {
            get { return m_isAppSelected; }
            set { m_isAppSelected = value; }
        }

        /// <summary>
        /// The ISO15693 UID from the last successful ResetToReady, most significant byte first; a
        /// failed one sets it to an empty string.
        /// </summary>
        public string SelectedUid
        {
            get { return m_selectedUid; }
            set { m_selectedUid = value; }
        }

        /// <summary>
        /// Set to "Ready" by a ResetToReady that succeeds with a non-empty UID, and cleared by one
        /// that fails; otherwise only callers change it.
        /// </summary>
        public string SelStatus
        {
            get { return m_selStatus; }
            set { m_selStatus = value; }
        }

        public string NFCCounter
        {
            get { return m_NFCCounter; }
            set { m_NFCCounter = value; }
        }

        /// <summary>
        /// Asks only the NTAG service. It checks neither PreviewMode nor the command table, so a
        /// true result does not mean that a given name is registered.
        /// </summary>
        public bool CanExecuteNtagi2cCommand()
        {
            return m_Ntagi2cService.CanExecuteCommands();
        }

        /// <summary>
        /// Passing null makes the overload below hand the command an empty Ntagi2cData and log
        /// empty send arguments.
        /// </summary>
        public Ntagi2cData ExecuteNtagi2cCommand(string commandName)
        {
            return ExecuteNtagi2cCommand(commandName, null);
        }

        /// <summary>
        /// Runs in a fixed order: Processing and 50%, the command, the history entry, then Ready
        /// and 100%. If the lookup, the command or the history call throws, the Ready and 100%
        /// events are not published.
        /// </summary>
        public Ntagi2cData ExecuteNtagi2cCommand(string commandName, Ntagi2cData sendData)
        {
            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Processing data...");
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(50);

            // Stays null in preview mode, which sends each history argument to its empty or
            // Preview branch and makes the method return null.
            Ntagi2cData rsp = null;

            // PreviewMode is protected and nothing here sets it, so only a derived class can
            // switch runs to preview.
            if (!PreviewMode)
            {
                // An unknown name throws before the history entry is written.
                var cmd = (from c in m_Ntagi2cCommands where c.Key == commandName select c.Value).FirstOrDefault();
                // The query compares every key with ordinal string equality. For an absent name,
                // FirstOrDefault yields the default of the delegate type, which is null.
                if (cmd == null)
                    throw new ApplicationException("ExecuteNtagi2cCommand: Command to execute not found.");
                // The empty substitute is used only for the call. The history entry below still
                // sees the original null and logs empty send arguments.
                rsp = cmd(sendData ?? new Ntagi2cData());
            }

            //history
            SingletonHistory.Instance.EventAggregator = m_eventAggregator;
            SingletonHistory.Instance.UnityContainer = m_container;
            // Resolved again on each run. The label written into the response comes from the
            // model's current ModeOfTime and replaces any label that the service or the ISO
            // adapter set.
            IMICOREModel rwdModel = m_container.Resolve<IMICOREModel>();
            if (rsp != null)
                rsp.ProcessingLabel = rwdModel.ModeOfTime;
            // The status is the response's own Status cast to HistoryStatus, Preview when preview
            // mode skipped the call, or Unknown when a command returned null. For example, a
            // response with Status 0 is logged as (HistoryStatus)0. The category is the literal
            // "NTAG", including for the ISO layer entries.
            SingletonHistory.Instance.ShowMessage(
                (HistoryStatus)(rsp == null ? (PreviewMode ? (int)HistoryStatus.Preview : (int)HistoryStatus.Unknown) : rsp.Status),
                rsp == null ? string.Empty : rsp.ErrorMessage,
                "NTAG",
                commandName,
                rsp == null ? string.Empty : rsp.ProcessingTime,
                rsp == null ? string.Empty : rsp.ProcessingLabel,
                sendData == null ? string.Empty : sendData.ToArgumentsNameValuePairString(),
                rsp == null ? string.Empty : rsp.ToArgumentsNameValuePairString());

            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Ready");
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(100);

            // In preview mode, or when a command returns null, the caller receives null.
            return rsp;
        }

        #endregion

        #region Provider Helpers

        /// <summary>
        /// The ISO14443-3/-4 commands of the NTAG page's own protocol views go to the ISO layer
        /// service; their arguments and results pass unchanged between the two data types.
        /// </summary>
        private Func<Ntagi2cData, Ntagi2cData> IsoLayers(Func<IsoLayersData, IsoLayersData> command)
        {
            // Returns a closure over command. Each invocation builds a new IsoLayersData for the
            // request and a new Ntagi2cData for the result.
            return delegate(Ntagi2cData sendData)
            {
                IsoLayersData isoData = new IsoLayersData();
                // Only the argument map travels in; no other field of sendData reaches the ISO
                // command.
                isoData.ArgumentMap = sendData.ArgumentMap;
                IsoLayersData rspIso = command(isoData);
                // Six fields are copied back and anything else on the ISO response is dropped. The
                // ProcessingLabel copied here is overwritten afterwards by ExecuteNtagi2cCommand.
                Ntagi2cData rsp = new Ntagi2cData();
                rsp.Status = rspIso.Status;
                rsp.ErrorMessage = rspIso.ErrorMessage;
                rsp.InfoMessage = rspIso.InfoMessage;
                rsp.ProcessingTime = rspIso.ProcessingTime;
                rsp.ProcessingLabel = rspIso.ProcessingLabel;
                rsp.ArgumentMap = rspIso.ArgumentMap;
                return rsp;
            };
        }

        /// <summary>
        /// Inits provider with the set of supported NTAG commands. A repeated key throws here, in
        /// the constructor.
        /// </summary>
        private void InitProvider()
        {
            // The ISO14443 entries go through IsoLayers. ResetToReady goes through this class's
            // own method, and every other entry is a service method that takes and returns
            // Ntagi2cData directly. Because keys match exactly, "NTAG5_ReadSignature " also needs
            // its trailing space, or the lookup throws the not-found exception.
            m_Ntagi2cCommands = new Dictionary<string, Func<Ntagi2cData, Ntagi2cData>>
            {
                // ISO14443-3A and -4 (the NTAG page's ISO14443A Layer 3 and Layer 4 views)
                {"Request", IsoLayers(m_isoLayersService.RequestA)},
                {"WakeupA", IsoLayers(m_isoLayersService.WakeupA)},
                {"Anticollision", IsoLayers(m_isoLayersService.Anticollsion)},
                {"Select", IsoLayers(m_isoLayersService.Select)},
                {"Halt", IsoLayers(m_isoLayersService.HaltA)},
                {"ActivateIdle", IsoLayers(m_isoLayersService.ActivateIdle)},
                {"ActivateCardL3", IsoLayers(m_isoLayersService.ActivateCardL3)},
                {"ExchangeL3", IsoLayers(m_isoLayersService.ExchangeL3)},
                {"RATS", IsoLayers(m_isoLayersService.RATS)},
                {"PPS", IsoLayers(m_isoLayersService.PPS)},
                {"RATS+PPS", IsoLayers(m_isoLayersService.ActivateCard)},
                {"Deselect", IsoLayers(m_isoLayersService.Deselect)},
                {"ExchangeL4", IsoLayers(m_isoLayersService.ExchangeL4)},

                // NTAG203, NTAG21x, NTAG210u, NTAG213 TT, NTAG I2C and I2C plus, NDEF pages
                {"Read", m_Ntagi2cService.UltralightRead},
                {"Write", m_Ntagi2cService.UltralightWrite},
                {"WriteComp", m_Ntagi2cService.UltralightWriteComp},
                {"Fast Write", m_Ntagi2cService.UltralightFastWrite},
                {"Fast Read", m_Ntagi2cService.UltralightFastRead},
                {"Get Version", m_Ntagi2cService.UltralightGetVersion},
                {"Sector Select", m_Ntagi2cService.UltralightSectorSelect},
                {"Password Authentication", m_Ntagi2cService.UltralightPasswdAuth},
                {"Read Counter ", m_Ntagi2cService.NTAGReadCntr},
                {"Read Signature", m_Ntagi2cService.UltralightReadSignature},
                {"Verify Signature", m_Ntagi2cService.UltralightVerifySignature},
                {"Write Signature", m_Ntagi2cService.UltralightWriteSignature},
                {"Lock Signature", m_Ntagi2cService.UltralightLockSignature},
                {"Read TT Status", m_Ntagi2cService.NTAG213TTReadTTStatus},

                // NTAG 413 DNA
                {"Authenticate First/Non-First", m_Ntagi2cService.NTAG413DNAEV2First_OR_NonFirstAuthenticate},
                {"NTAG413DNA Get Version", m_Ntagi2cService.NTAG413DNAGetVersion},
                {"Change Key", m_Ntagi2cService.NTAG413DNAChangeKey},
                {"NTAG413DNA Read Signature", m_Ntagi2cService.NTAG413DNAReadSignature},
                {"Get Key Version", m_Ntagi2cService.NTAG413DNAGetKeyVersion},
                {"ISO Select", m_Ntagi2cService.NTAG413DNAISOSelect},
                {"ISO Read Binary", m_Ntagi2cService.NTAG413DNAISOReadBinary},
                {"ISO Update Binary", m_Ntagi2cService.NTAG413DNAISOUpdateBinary},
                {"Read Data", m_Ntagi2cService.NTAG413DNAReadData},
                {"Write Data", m_Ntagi2cService.NTAG413DNAWriteData},
                {"Get File Settings", m_Ntagi2cService.NTAG413DNAGetFileSettings},
                {"Get File Counters", m_Ntagi2cService.NTAG413DNAGetFileCounters},
                {"Change File Settings", m_Ntagi2cService.NTAG413DNAChangeFileSettings},
                {"Set Configuration", m_Ntagi2cService.NTAG413DNASetConfiguration},
                {"Calculate MACSDM", m_Ntagi2cService.NTAG413DNACalculateMACSDM},

                // NTAG 424 DNA and 424 DNA TagTamper; EV2 and LRP differ only in the KeyType
                // argument, and the signature is verified like the other NTAG signatures.
                {"Authenticate EV2 First/Non-First", m_Ntagi2cService.NTAG424DNAEV2First_OR_NonFirstAuthenticate},
                {"Authenticate LRP First/Non-First", m_Ntagi2cService.NTAG424DNAEV2First_OR_NonFirstAuthenticate},
                {"NTAG424DNA Get Version", m_Ntagi2cService.NTAG424DNAGetVersion},
                {"NTAG424DNA Change Key", m_Ntagi2cService.NTAG424DNAChangeKey},
                {"NTAG424DNA Read Signature", m_Ntagi2cService.NTAG424DNAReadSignature},
                {"NTAG424DNA Verify Signature", m_Ntagi2cService.UltralightVerifySignature},
                {"NTAG424DNA Get Key Version", m_Ntagi2cService.NTAG424DNAGetKeyVersion},
                {"NTAG424DNA ISO Select", m_Ntagi2cService.NTAG424DNAISOSelect},
                {"NTAG424DNA ISO Read Binary", m_Ntagi2cService.NTAG424DNAISOReadBinary},
                {"NTAG424DNA ISO Update Binary", m_Ntagi2cService.NTAG424DNAISOUpdateBinary},
                {"NTAG424DNA Read Data", m_Ntagi2cService.NTAG424DNAReadData},
                {"NTAG424DNA Write Data", m_Ntagi2cService.NTAG424DNAWriteData},
                {"NTAG424DNA Get File Settings", m_Ntagi2cService.NTAG424DNAGetFileSettings},
                {"NTAG424DNA Get File Counters", m_Ntagi2cService.NTAG424DNAGetFileCounters},
                {"NTAG424DNA Change File Settings", m_Ntagi2cService.NTAG424DNAChangeFileSettings},
                {"NTAG424DNA Set Configuration", m_Ntagi2cService.NTAG424DNASetConfiguration},
                {"NTAG424DNA Get CardUID", m_Ntagi2cService.NTAG424DNAGetCardUID},
                {"NTAG424DNA Get TTStatus", m_Ntagi2cService.NTAG424DNAGetTTStatus},
                {"NTAG424DNA Calculate MACSDM", m_Ntagi2cService.NTAG424DNACalculateMACSDM},
                {"NTAG424DNA Decrypt SDM PICC Data", m_Ntagi2cService.NTAG424DNADecryptSDMPICCData},
                {"NTAG424DNA Decrypt SDM ENC Data", m_Ntagi2cService.NTAG424DNADecryptSDMENCData},

                // NTAG5 (ISO15693)
                {"ResetToReady", ResetToReady},
                {"SetConfig", m_Ntagi2cService.SetConfig},
                {"GetConfig", m_Ntagi2cService.GetConfig},
                {"AL_SetConfig", m_Ntagi2cService.ALSetConfig},
                {"AL_GetConfig", m_Ntagi2cService.ALGetConfig},
                {"NTAG5_Authenticate TAM1", m_Ntagi2cService.AuthenticateTAM1},
                {"NTAG5_Authenticate MAM", m_Ntagi2cService.AuthenticateMAM},
                {"NTAG5_Challenge", m_Ntagi2cService.Challenge},
                {"NTAG5_Read Buffer", m_Ntagi2cService.Read_Buffer},
                {"NTAG5_Read Config", m_Ntagi2cService.Read_Config},
                {"NTAG5_Write Config", m_Ntagi2cService.Write_Config},
                {"NTAG5_Parameter_Request", m_Ntagi2cService.Parameter_Request},
                {"NTAG5_Parameter_Select", m_Ntagi2cService.Parameter_Select},
                {"NTAG5_PickRandomID", m_Ntagi2cService.PickRandomID},
                {"NTAG5_ReadBlock", m_Ntagi2cService.ReadBlock},
                {"NTAG5_ExtendedReadSingleBlock", m_Ntagi2cService.ExtendedReadSingleBlock},
                {"NTAG5_ReadMultipleBlock", m_Ntagi2cService.ReadMultipleBlock},
                {"NTAG5_ExtendedReadMultipleBlock", m_Ntagi2cService.ExtendedReadMultipleBlock},
                {"NTAG5_ReadSRAM", m_Ntagi2cService.ReadSRAM},
                {"NTAG5_WriteSRAM", m_Ntagi2cService.WriteSRAM},
                {"NTAG5_ReadI2C", m_Ntagi2cService.ReadI2C},
                {"NTAG5_WriteI2C", m_Ntagi2cService.WriteI2C},
                {"NTAG5_FastRead", m_Ntagi2cService.FastRead},
                {"NTAG5_ExtendedFastRead", m_Ntagi2cService.ExtendedFastRead},
                {"NTAG5_WriteBlock", m_Ntagi2cService.WriteBlock},
                {"NTAG5_ExtendedWriteSingleBlock", m_Ntagi2cService.ExtendedWriteSingleBlock},
                {"NTAG5_LockBlock", m_Ntagi2cService.LockBlock},
                {"NTAG5_ExtendedLockBlock", m_Ntagi2cService.ExtendedLockBlock},
                {"NTAG5_WriteAFI", m_Ntagi2cService.WriteAFI},
                {"NTAG5_LockAFI", m_Ntagi2cService.LockAFI},
                {"NTAG5_WriteDSFID", m_Ntagi2cService.WriteDSFID},
                {"NTAG5_LockDSFID", m_Ntagi2cService.LockDSFID},
                {"NTAG5_SetEAS", m_Ntagi2cService.SetEAS},
                {"NTAG5_ReSetEAS", m_Ntagi2cService.ReSetEAS},
                {"NTAG5_LockEAS", m_Ntagi2cService.LockEAS},
                {"NTAG5_WriteEASID", m_Ntagi2cService.WriteEASID},
                {"NTAG5_EASAlarm", m_Ntagi2cService.EASAlarm},
                {"NTAG5_GetSystemInformation", m_Ntagi2cService.GetSystemInformation},
                {"NTAG5_ExtendedGetSystemInformation", m_Ntagi2cService.ExtendedGetSystemInformation},
                {"NTAG5_GetNXPSystemInformation", m_Ntagi2cService.GetNXPSystemInformation},
                {"NTAG5_GetMultiBlockSecurityStatus", m_Ntagi2cService.GetMultiBlockSecurityStatus},
                {"NTAG5_ExtendedGetMultiBlockSecurityStatus", m_Ntagi2cService.ExtendedGetMultiBlockSecurityStatus},
                {"NTAG5_GetRandomNumber", m_Ntagi2cService.GetRandomNumber},
                {"NTAG5_SetPassword", m_Ntagi2cService.SetPassword},
                {"NTAG5_WritePassword", m_Ntagi2cService.WritePassword},
                {"NTAG5_LockPassword", m_Ntagi2cService.LockPassword},
                {"NTAG5_ProtectPage", m_Ntagi2cService.ProtectPage},
                {"NTAG5_LockPageProtection", m_Ntagi2cService.LockPageProtection},
                {"NTAG5_64BitProtection", m_Ntagi2cService.SLIX2_64BitProtection},
                {"NTAG5_PasswordProtect", m_Ntagi2cService.PasswordProtect},
                {"NTAG5_EnablePrivacy", m_Ntagi2cService.EnablePrivacy},
                {"NTAG5_Destroy", m_Ntagi2cService.Destroy},
                {"NTAG5_ReadSignature ", m_Ntagi2cService.ReadSignature},
                {"NTAG5_ValidationCheck", m_Ntagi2cService.ValidationCheck},
            };
        }

        /// <summary>
        /// Status 0 with a UID keeps that UID (bytes reversed, as the pages show it) and marks the
        /// tag "Ready"; any other status clears the selection.
        /// </summary>
        private Ntagi2cData ResetToReady(Ntagi2cData sendData)
        {
            // The service result is returned unchanged; only the provider's selection state is
            // adjusted from it.
            Ntagi2cData rsp = m_Ntagi2cService.ResetToReady(sendData);
            if (rsp.Status == 0)
            {
                // The UID is taken from the request arguments, not from the response, and cloned
                // so that reversing it leaves the caller's array untouched. A missing "UID" entry
                // or a value that is not a byte array throws here, after the service call has
                // already run.
                var uid = ((byte[])sendData.ArgumentMap["UID"][0]).Clone() as byte[];
                // With status 0 and an empty UID, SelectedUid and SelStatus keep their previous
                // values.
                if (uid.Length > 0)
                {
                    // For example, request bytes 11 22 33 become 33 22 11 before they are
                    // formatted.
                    Array.Reverse(uid);
                    SelectedUid = ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(uid, MaskType.NoMask);
                    SelStatus = "Ready";
                }
            }
            else
            {
                // Any nonzero status clears both fields, including the MoreFrames value 1.
                SelectedUid = "";
                SelStatus = "";
            }
            return rsp;
        }

        #endregion
    }
}
