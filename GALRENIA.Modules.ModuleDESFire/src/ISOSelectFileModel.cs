/*
 * Builds and sends an ISO Select File command to a DESFire EV2 card and finds the application ID
 * of the file it selected. The radio-button commands set mutually exclusive flags that choose how
 * the file is addressed: by FID, as EF/DF, or by DF name. ExecuteISOSelectFileCommand turns these
 * flags into an argument map for the provider and shows the returned FCI. It then publishes
 * GetISOAppSelectedEventEv2. getCurrentlySelectedAppID walks the card's DF name list and matches
 * each entry against the same FID and DF name fields to fill ISOAppIdEV2. Serialize and
 * Deserialize save and restore the settings in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Composite.Events;

using Microsoft.Practices.Unity;

using GALRENIA.Modules.Menu.Core;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class ISOSelectFileModel : BaseModel, IISOSelectFileModel
    {
        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once in the constructor and used for every card command and for CanExecute.
        /// </summary>
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// This field and m_rwdService are only assigned inside executeResetL3L4Activations, which
        /// creates a new service for each call.
        /// </summary>
        private IIsoLayersDao m_desService;
        private IRwdDao m_rwdService;

        /// <summary>
        /// Backs the FID drop-down list; the constructor puts a single "0000" entry in it.
        /// </summary>
        private ObservableCollection<string> m_SelectFileFID;

        private RelayCommand m_SelectFileDFNameSelectCommand;

      
        private RelayCommand m_ChangeRadioButtonSelectionSelectFile;
        private RelayCommand m_Cmd_ISOSelectFileCommand;


        /// <summary>
        /// The defaults match the "FID" radio state plus hex DF name entry, so a fresh model is in
        /// a consistent state before any radio command runs.
        /// </summary>
        private bool? m_SelectFileByFID = true;
        private bool? m_SelectFileEFDF = false;
        private bool? m_SelectFileByDFName = false;
        private bool? m_SelectFileFIDEFDF = true;
        private bool? m_SelectFileUseISODFHexName = true;
        private bool? m_SelectFileUseISODFName = false;
        private string m_SelectedSelectFileFID = "";
        private string m_SelectFileDFName = "";
        private string m_SelectFileDFHexName = "";
        private bool? m_ReturnNoFCI = true;
        private bool? m_ExtendedLengthAPDUChkd = false;
        private string m_ISOCommandSelectFileData = "";
        /// <summary>
        /// Public field that also backs ISOAppIdEV2; setting either one raises no change
        /// notification.
        /// </summary>
        public string m_ISOAppId = "";



        public ISOSelectFileModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ISO Select File ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Looks up the provider by its registration name "Provider", so the container must
            // register IProvider under that name before this model is built.
            m_provider = container.Resolve<IProvider>("Provider");

            //Initiate the file names FID
            m_SelectFileFID = new ObservableCollection<string>();
           
            // Runs only once, for i = 0: (byte)0 formatted with {0:X4} gives "0000", which also
            // becomes the selected FID.
            for (int i = 0; i < 1; i++)
                m_SelectFileFID.Add(string.Format("{0:X4}", (byte) i));
            m_SelectedSelectFileFID = m_SelectFileFID.First();

            m_SelectFileDFName = "";
        }

        public ICommand ChangeRadioButtonSelectionSelectFile
        {
            // Created lazily on first access and cached, so every binding shares one command
            // instance; the other command properties do the same.
            get { return m_ChangeRadioButtonSelectionSelectFile ?? (m_ChangeRadioButtonSelectionSelectFile = new RelayCommand(ExecuteRadioButtonSelectFile)); }
             
        }


        public ICommand Cmd_DESISOSelectFileCommand
        {
            get
            {
                // This is the only command here with a CanExecute check, which delegates to the
                // provider's EV2 readiness test.
                return m_Cmd_ISOSelectFileCommand
                       ?? (m_Cmd_ISOSelectFileCommand =
                           new RelayCommand(ExecuteISOSelectFileCommand, CanExecuteCommand));
            }
        }


        public ICommand SelectFileDFNameSelectCommand
        {
            get
            {
                return m_SelectFileDFNameSelectCommand
                       ?? (m_SelectFileDFNameSelectCommand = new RelayCommand(ExecuteSelectFileDFCommand));
            }

        }

        public string ISOAppIdEV2
        {
            get { return m_ISOAppId; }
            set { m_ISOAppId = value; }
        }

        /// <summary>
        /// Pages through the card's DF name list with EV2GetDFNames: Option 0x00 on the first call,
        /// then 0x02 on later calls. It continues while the status is 0x71. Each entry that matches
        /// the current FID, DF name or hex DF name overwrites ISOAppIdEV2, so the last matching
        /// entry wins.
        /// </summary>
        public void getCurrentlySelectedAppID()
        {
            var myArgs = new DesData();
            byte j = 0x00;


            // The option byte is stored with its type in a two-item list, the same form used for
            // every ArgumentMap value.
            myArgs.ArgumentMap.Add("Option", new List<object> { j, typeof(byte) });

            DesData CmdResult;
            int i = 0;
            byte CardAppIndex = 0x01;

            do
            {

                //2.) Disable the op log signaling hence, reduce the log trace and the card operation     
                GlobalCommands.DisableLogCommand.Execute(null, null);
                // Logging and history are switched off before each card call, which keeps the scan
                // from filling the trace.
                GlobalCommands.DisableHistoryCommand.Execute(null, null);

                //3.) execute the command and wait...NOTE: Opt 0x00 for 1st appl, 0x02 for the rest
                CmdResult = m_provider.ExecuteDESFireCommand("EV2GetDFNames", myArgs);

                //4.) Process result
                if (CmdResult.Status == 0x00 || CmdResult.Status == 0x71)
                    if (CmdResult.ArgumentMap["DFBuffer"][0] != null)
                    {
                        // The buffer is cloned so the parsing below works on a private copy rather
                        // than the array held in the result map.
                        var DFFullBuffer = (CmdResult.ArgumentMap["DFBuffer"][0] as byte[]).Clone() as byte[];
                        // An empty buffer ends the whole scan, not just this entry, so later
                        // applications are never read. Logging and history are turned back on
                        // first, as at the end of each pass.
                        if (DFFullBuffer.Length <= 0)
                        {
                            GlobalCommands.DisableLogCommand.Execute(null, null);
                            GlobalCommands.DisableHistoryCommand.Execute(null, null);
                            return;
                        }
                        var appId = new byte[3];
                        var bFIDBuffer = new byte[2];
                        // Entry layout is 3 bytes of application ID, 2 bytes of FID, then the DF
                        // name. For example, an 8-byte buffer gives ID bytes 0–2, FID bytes 3–4
                        // and a 3-byte name from bytes 5–7.
                        var appIdLen = (byte)DFFullBuffer.Length;
                        var dfFull = new byte[appIdLen - 5];
                        appId[0] = DFFullBuffer[0];
                        appId[1] = DFFullBuffer[1];
                        appId[2] = DFFullBuffer[2];
                        var appIdString = HexStringConverter.ByteArrayToString2(appId, MaskType.DonNotMask);
                        bFIDBuffer[0] = DFFullBuffer[3];
                        bFIDBuffer[1] = DFFullBuffer[4];
                        var fileidString = HexStringConverter.ByteArrayToString2(bFIDBuffer, MaskType.DonNotMask);
                        var i1 = 0;
                        for (i1 = 0; i1 < appIdLen - 5; i1++)
                        {
                            dfFull[i1] = DFFullBuffer[i1 + 5];
                        }
                        string dftotalName = HexStringConverter.ByteArrayToString2(dfFull, MaskType.DonNotMask);
                        HexStringConverter.ByteToString(CardAppIndex, MaskType.t12digits);
                        // The typed DF name is converted with donotHex, while the hex DF name is
                        // compared as text. This is the same pair of conversions the select
                        // command uses.
                        byte[] sfDFNameArray = HexStringConverter.StringToByteArray(SelectFileDFName, MaskType.donotHex);
                        // The FID match is checked first and wins even when a DF name is also
                        // filled in. Name comparisons are skipped when their field is blank.
                        if (fileidString.Equals(SelectedSelectFileFID))
                        {
                            ISOAppIdEV2 = string.Concat("0x", appIdString); 
                        }
                        else
                            if (!string.IsNullOrWhiteSpace(HexStringConverter.ByteArrayToString2(sfDFNameArray, MaskType.DonNotMask)) && dftotalName.Equals(HexStringConverter.ByteArrayToString2(sfDFNameArray, MaskType.DonNotMask)))
                            {
                                ISOAppIdEV2 = string.Concat("0x", appIdString);
                            }
                            else
                                if (!string.IsNullOrWhiteSpace(SelectFileDFHexName) && dftotalName.Equals(SelectFileDFHexName))
                                {
                                    ISOAppIdEV2 = string.Concat("0x", appIdString);
                                }



                    }
                // Increment the operational code for Get Next App ID after the 1st cycle
                myArgs.ArgumentMap.Remove("Option");
                // After the first pass every later call asks for the next entry with Option 0x02.
                // Remove comes before Add because ArgumentMap is keyed by name.
                j = 0x02;

                myArgs.ArgumentMap.Add("Option", new List<object> { j, typeof(byte) });
                i++;
                CardAppIndex++;
                GlobalCommands.DisableLogCommand.Execute(null, null);
                GlobalCommands.DisableHistoryCommand.Execute(null, null);


            } while (CmdResult.Status == 0x71);
        }

        public bool? SelectFileByFID
        {
            get { return m_SelectFileByFID; }
            set
            {
                m_SelectFileByFID = value;
                Notify("SelectFileByFID");
            }
        }

        public bool? SelectFileEFDF
        {
            get { return m_SelectFileEFDF; }
            set
            {
                m_SelectFileEFDF = value;
                Notify("SelectFileEFDF");
            }
        }

        public bool? SelectFileByDFName
        {
            get { return m_SelectFileByDFName; }
            set
            {
                m_SelectFileByDFName = value;
                Notify("SelectFileByDFName");
            }
        }

        public bool? SelectFileFIDEFDF
        {
            get { return m_SelectFileFIDEFDF; }
            set
            {
                m_SelectFileFIDEFDF = value;
                Notify("SelectFileFIDEFDF");
            }
        }

        public bool? SelectFileUseISODFHexName
        {
            get { return m_SelectFileUseISODFHexName; }
            set
            {
                m_SelectFileUseISODFHexName = value;
                Notify("SelectFileUseISODFHexName");
            }
        }

        public bool? SelectFileUseISODFName
        {
            get { return m_SelectFileUseISODFName; }
            set
            {
                m_SelectFileUseISODFName = value;
                Notify("SelectFileUseISODFName");
            }
        }

        public ObservableCollection<string> SelectFileFID
        {
            get { return m_SelectFileFID; }
            set
            {
                m_SelectFileFID = value;
                Notify("SelectFileFID");
            }
        }

        public string SelectedSelectFileFID
        {
            get { return m_SelectedSelectFileFID; }
            set
            {
                m_SelectedSelectFileFID = value;
                Notify("SelectedSelectFileFID");
            }
        }

        public string SelectFileDFName
        {
            get { return m_SelectFileDFName; }
            set
            {
                m_SelectFileDFName = value;
                Notify("SelectFileDFName");
            }
        }

        public string SelectFileDFHexName
        {
            get { return m_SelectFileDFHexName; }
            set
            {
                m_SelectFileDFHexName = value;
                Notify("SelectFileDFHexName");
            }
        }

        public bool? ReturnNoFCI
        {
            get { return m_ReturnNoFCI; }
            set
            {
                m_ReturnNoFCI = value;
                Notify("ReturnNoFCI");
            }
        }

        public bool? ExtendedLengthAPDUChkd
        {
            get { return m_ExtendedLengthAPDUChkd; }
            set
            {
                m_ExtendedLengthAPDUChkd = value;
                Notify("ExtendedLengthAPDUChkd");
            }
        }

        public string ISOCommandSelectFileData
        {
            get { return m_ISOCommandSelectFileData; }
            set
            {
                m_ISOCommandSelectFileData = value;
                Notify("ISOCommandSelectFileData");
            }
        }

        


        /// <summary>
        /// The flag changes are queued on the dispatcher, so they land asynchronously after the
        /// command returns and on the UI thread that raises Notify.
        /// </summary>
        private void ExecuteRadioButtonSelectFile(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "FID":

                        SelectFileByFID = true;
                        SelectFileEFDF = false;
                        SelectFileByDFName = false;
                        // SelectFileFIDEFDF is true in both the FID and EF_DF modes and false only
                        // in DFNAME mode. It tells FID-based addressing apart from name-based
                        // addressing.
                        SelectFileFIDEFDF = true;

                        return;

                    case "EF_DF":

                        SelectFileByFID = false;
                        SelectFileEFDF = true;
                        SelectFileByDFName = false;
                        SelectFileFIDEFDF = true;

                        return;

                    case "DFNAME":

                        SelectFileByFID = false;
                        SelectFileEFDF = false;
                        SelectFileByDFName = true;
                        SelectFileFIDEFDF = false;

                        return;
                    // Any unknown or null argument falls back to the FID mode.
                    default:

                        SelectFileByFID = true;
                        SelectFileEFDF = false;
                        SelectFileByDFName = false;
                        SelectFileFIDEFDF = true;

                        return;
                }
            }));

        }


      

        /// <summary>
        /// Switches between typed and hex DF name entry, keeping the two flags opposite; any other
        /// argument leaves both unchanged.
        /// </summary>
        private void ExecuteSelectFileDFCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "DFHEX":

                        SelectFileUseISODFHexName = true;
                        SelectFileUseISODFName = false;

                        return;

                    case "DFSTR":

                        SelectFileUseISODFName = true;
                        SelectFileUseISODFHexName = false;

                        return;

                }
            }));

        }


        /// <summary>
        /// Order matters: the RF field is reset first, then the ISO layer goes to idle, and only
        /// then is the Layer 4 model asked to activate the card again.
        /// </summary>
        public void executeResetL3L4Activations()
        {
            var RwdArgs = new RwdData();
            var isoLayersArgs = new IsoLayersData();

            m_rwdService = new ActionService.ActionService();
            m_desService = new ActionService.ActionService();

            m_rwdService.RFReset(RwdArgs);
            m_desService.ActivateIdle(isoLayersArgs);

            // Resolved by the registration name "ISO14443A Layer 4", which must match the name
            // used when that model is registered.
            var iso14443AL4Model = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");


            iso14443AL4Model.ActivateCardCommand.Execute(null);


        }

        /// <summary>
        /// Builds a fresh DesData on every call, so each key is added exactly once. All work runs
        /// on the dispatcher after the command handler returns.
        /// </summary>
        private void ExecuteISOSelectFileCommand(object arg)
        {
            m_container.Resolve<DESFireToolBarModel>();

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                //2.) Initialize the arguments
                var myArgs = new DesData();
                byte option = 0x00;
                byte selector = 0x00;
                byte[] fileID = null;
                byte[] DFNameArray = null;
                byte dFNameLen = 0x00;
                byte extAPDUChk = 0x00;


                // When ReturnNoFCI is false or null, the option stays 0x00.
                if (ReturnNoFCI == true)
                {
                    option = 0x0C; //0000xxxx - Enable Return Of no-FCI bit.
                }

                //SelectFileFID
                if (SelectFileByFID == true)
                {
                    selector = (byte)0x00;
                    fileID = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.DonNotMask);
                }
                else
                    if (SelectFileEFDF == true)
                    {
                        selector = (byte)0x02;
                        fileID = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.DonNotMask);
                    }
                    else
                        if (SelectFileByDFName == true)
                        {
                            selector = (byte)0x04;
                            // The FID is still sent in DF name mode, so the provider always gets a
                            // value for the "FID" key in the three named modes.
                            fileID = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.DonNotMask);

                            if (SelectFileUseISODFName == true)
                            {
                                DFNameArray = HexStringConverter.StringToByteArray(SelectFileDFName, MaskType.donotHex);
                            }
                            else
                            {
                                DFNameArray = HexStringConverter.StringToByteArray(SelectFileDFHexName, MaskType.DonNotMask);
                            }
                            // The length is cast to byte, matching the one-byte DFNameLength
                            // argument; a 5-byte name gives 0x05.
                            dFNameLen = (byte)DFNameArray.Length;
                        }

                if (ExtendedLengthAPDUChkd == true)
                {
                    extAPDUChk = 0x01; //0000-000x
                }


                //4.) Add argument values
                myArgs.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                myArgs.ArgumentMap.Add("Selector", new List<object> { selector, typeof(byte) });
                myArgs.ArgumentMap.Add("FID", new List<object> { fileID, typeof(byte[]) });
                myArgs.ArgumentMap.Add("DFName", new List<object> { DFNameArray, typeof(byte[]) });
                myArgs.ArgumentMap.Add("DFNameLength", new List<object> { dFNameLen, typeof(byte) });
                myArgs.ArgumentMap.Add("ExtendedLenAPDU", new List<object> { extAPDUChk, typeof(byte) });

                // The same provider and command path as the DF name scan, but with the
                // EV2ISOSelectFile command name and the arguments built above.
                var CmdResult = m_provider.ExecuteDESFireCommand("EV2ISOSelectFile", myArgs);


                if (CmdResult.Status == 0x00)
                {
                    // An empty result map is treated as "nothing returned": no FCI is shown and no
                    // event is published.
                    if (CmdResult.ArgumentMap.Count > 0)
                    {
                        //   EXPECTED OUTPUT
                        //    -   FCI where:
                        //        FID
                        //        DF name (for MIFARE DESFire EV2 and specific MIFARE PLUS/ DESFire card only)
                        //        Type of the file/card
                        //        PICC type (for PICC level only)

                        if (CmdResult.ArgumentMap["FCI"][0] != null)
                        {

                            // The FCI bytes are cloned and shown in hex; when the FCI entry is
                            // null, the previous text stays on screen.
                            var FCI = (CmdResult.ArgumentMap["FCI"][0] as byte[]).Clone() as byte[];

                            string SFCI = HexStringConverter.ByteArrayToString2(FCI, MaskType.DonNotMask);
                            ISOCommandSelectFileData = SFCI;

                        }


                        // Published after every successful select that returned arguments, whether
                        // or not an FCI was present, so listeners can refresh the selected
                        // application.
                        m_eventAggregator.GetEvent<GetISOAppSelectedEventEv2>().Publish(new object());

                    }
                }


            }));
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }

        public override void Execute()
        {
        }

        /// <summary>
        /// Writes twelve values in a fixed order that Deserialize reads back one for one. Adding,
        /// removing or reordering a value here must be mirrored there, or old saved streams will
        /// cast the wrong items.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, ReturnNoFCI);
                formatter.Serialize(stream, SelectFileByFID);
                formatter.Serialize(stream, SelectFileEFDF);
                formatter.Serialize(stream, SelectFileByDFName);
                formatter.Serialize(stream, SelectFileFID);
                formatter.Serialize(stream, ExtendedLengthAPDUChkd);
                // A null selection is saved as the last FID in the list, so restore always gets a
                // string.
                formatter.Serialize(stream, SelectedSelectFileFID == null ? SelectFileFID.Last<string>() : SelectedSelectFileFID);
                formatter.Serialize(stream, SelectFileDFName);
                formatter.Serialize(stream, SelectFileUseISODFHexName);
                formatter.Serialize(stream, SelectFileUseISODFName);
                formatter.Serialize(stream, SelectFileDFHexName);
                formatter.Serialize(stream, SelectFileFIDEFDF);
            }
            catch (Exception)
            {
                throw;

            }
        }

        /// <summary>
        /// Assigns through the public properties, so each restored value raises its own change
        /// notification in the same order it was saved.
        /// </summary>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                ReturnNoFCI = (bool?)formatter.Deserialize(stream);
                SelectFileByFID = (bool?)formatter.Deserialize(stream);
                SelectFileEFDF = (bool?)formatter.Deserialize(stream);
                SelectFileByDFName = (bool?)formatter.Deserialize(stream);
                SelectFileFID = (ObservableCollection<string>)formatter.Deserialize(stream);
                ExtendedLengthAPDUChkd = (bool?)formatter.Deserialize(stream);
                SelectedSelectFileFID = (string)formatter.Deserialize(stream);
                SelectFileDFName = (string)formatter.Deserialize(stream);
                SelectFileUseISODFHexName = (bool?)formatter.Deserialize(stream);
                SelectFileUseISODFName = (bool?)formatter.Deserialize(stream);
                SelectFileDFHexName = (string)formatter.Deserialize(stream);
                SelectFileFIDEFDF = (bool?)formatter.Deserialize(stream);

            }
            catch (Exception)
            {
                throw;

            }

        }
    }
}
