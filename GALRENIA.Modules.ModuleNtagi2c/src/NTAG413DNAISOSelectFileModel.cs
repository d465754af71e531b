/*
 * Backs an ISO Select File screen. The user's choices (selection mode, whether FCI is returned,
 * extended-length APDU) plus a file ID or DF name are turned into byte arguments and sent as the
 * provider's "ISO Select" command. The relay command queues this work on the dispatcher and is
 * enabled only while the provider's CanExecuteNtagi2cCommand allows it. On a successful answer the
 * handler sets the provider's IsAppSelected flag, either for DF-name selection or for file ID
 * "E110". It also shows any returned FCI as hex in ISOCommandSelectFileData.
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

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// NtagModel
    /// </summary>
    internal class NTAG413DNAISOSelectFileModel : BaseModel, INTAG413DNAISOSelectFileModel
    {
        #region Construction/Destruction

        /// <summary>
        /// 
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public NTAG413DNAISOSelectFileModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Select ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // All select requests, and the IsAppSelected flag, go through this provider instance.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            
            m_SelectFileFID = new ObservableCollection<string>();
            // Insertion order sets the default: First() makes "E110" selected. "E110" is the only
            // file ID that marks the application as selected when selecting by FID, child DF,
            // EF/DF or parent DF.
            m_SelectFileFID.Add("E110");   // Master File ID E110h
            m_SelectFileFID.Add("E103");   // CC File ID E103h
            m_SelectFileFID.Add("E104");   // NDEF File ID E104h
            m_SelectedSelectFileFID = m_SelectFileFID.First();

            // Default DF Name is set to NFC NDEF ISO Application Id D2760000850101
            m_SelectFileDFHexName = "D2760000850101";

        }

        #endregion //Construction/Destruction

        #region Public Properties

        public ICommand Cmd_ISOSelectFileCommand
        {
            get
            {
                // Created once on first access and cached; its enabled state follows the
                // provider's CanExecuteNtagi2cCommand.
                return m_Cmd_ISOSelectFileCommand ?? (m_Cmd_ISOSelectFileCommand = new RelayCommand(ExecuteISOSelectFileCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// SelectFileByFID
        /// </summary>
        public Nullable<bool> SelectFileByFID
        {
            get
            {
                return m_SelectFileByFID;
            }
            set
            {
                // The five selection-mode flags are independent properties, and setting one does
                // not clear the others. When several are true, the handler takes the first in the
                // order FID, child DF, EF/DF, parent DF, DF name.
                m_SelectFileByFID = value;
                Notify("SelectFileByFID");
            }
        }

        /// <summary>
        /// SelectFileByEFDF
        /// </summary>
        public Nullable<bool> SelectFileByEFDF
        {
            get
            {
                return m_SelectFileByEFDF;
            }
            set
            {
                m_SelectFileByEFDF = value;
                Notify("SelectFileByEFDF");
            }
        }

        /// <summary>
        /// SelectFileByDFName
        /// </summary>
        public Nullable<bool> SelectFileByDFName
        {
            get
            {
                return m_SelectFileByDFName;
            }
            set
            {
                m_SelectFileByDFName = value;
                Notify("SelectFileByDFName");
            }
        }

        /// <summary>
        /// SelectFileByChildDF
        /// </summary>
        public Nullable<bool> SelectFileByChildDF
        {
            get
            {
                return m_SelectFileByChildDF;
            }
            set
            {
                m_SelectFileByChildDF = value;
                Notify("SelectFileByChildDF");
            }
        }

        /// <summary>
        /// SelectFileByParentDF
        /// </summary>
        public Nullable<bool> SelectFileByParentDF
        {
            get
            {
                return m_SelectFileByParentDF;
            }
            set
            {
                m_SelectFileByParentDF = value;
                Notify("SelectFileByParentDF");
            }
        }

        /// <summary>
        /// SelectFileUseISODFHexName
        /// </summary>
        public Nullable<bool> SelectFileUseISODFHexName
        {
            get
            {
                return m_SelectFileUseISODFHexName;
            }
            set
            {
                // Consulted only in DF-name mode. The handler tests SelectFileUseISODFName, so the
                // hex name is used whenever that flag is not true, whatever this one holds.
                m_SelectFileUseISODFHexName = value;
                Notify("SelectFileUseISODFHexName");
            }
        }

        /// <summary>
        /// SelectFileUseISODFName
        /// </summary>
        public Nullable<bool> SelectFileUseISODFName
        {
            get
            {
                return m_SelectFileUseISODFName;
            }
            set
            {
                // When true, the DF name is taken from SelectFileDFName as text characters
                // (MaskType.STRING); otherwise SelectFileDFHexName is parsed as hex.
                m_SelectFileUseISODFName = value;
                Notify("SelectFileUseISODFName");
            }
        }

        /// <summary>
        /// SelectFileFID
        /// </summary>
        public ObservableCollection<string> SelectFileFID
        {
            get
            {
                return m_SelectFileFID;
            }
            set
            {
                m_SelectFileFID = value;
                Notify("SelectFileFID");
            }
        }

        /// <summary>
        /// SelectedSelectFileFID
        /// </summary>
        public string SelectedSelectFileFID
        {
            get
            {
                return m_SelectedSelectFileFID;
            }
            set
            {
                // Sent as the FID bytes in every selection mode, including DF-name mode. It is
                // also compared with "E110" when deciding whether an application is now selected.
                m_SelectedSelectFileFID = value;
                Notify("SelectedSelectFileFID");
            }
        }

        /// <summary>
        /// SelectFileDFName
        /// </summary>
        public String SelectFileDFName
        {
            get
            {
                return m_SelectFileDFName;
            }
            set
            {
                // Read only in DF-name mode when SelectFileUseISODFName is true; it starts empty.
                m_SelectFileDFName = value;
                Notify("SelectFileDFName");
            }
        }

        /// <summary>
        /// SelectFileDFHexName
        /// </summary>
        public String SelectFileDFHexName
        {
            get
            {
                return m_SelectFileDFHexName;
            }
            set
            {
                // Parsed as hex in DF-name mode unless the text name is chosen; the constructor
                // sets it to a 14-digit default.
                m_SelectFileDFHexName = value;
                Notify("SelectFileDFHexName");
            }
        }

        /// <summary>
        /// ReturnNoFCI
        /// </summary>
        public Nullable<bool> ReturnNoFCI
        {
            get
            {
                return m_ReturnNoFCI;
            }
            set
            {
                // True sends Option 0x0C; false or null sends 0x00.
                m_ReturnNoFCI = value;
                Notify("ReturnNoFCI");
            }
        }

        /// <summary>
        /// ExtendedLengthAPDUChkd
        /// </summary>
        public Nullable<bool> ExtendedLengthAPDUChkd
        {
            get
            {
                return m_ExtendedLengthAPDUChkd;
            }
            set
            {
                // True sends ExtendedLenAPDU as byte 1; false or null sends 0.
                m_ExtendedLengthAPDUChkd = value;
                Notify("ExtendedLengthAPDUChkd");
            }
        }

        /// <summary>
        /// ISOCommandSelectFileData
        /// </summary>
        public String ISOCommandSelectFileData
        {
            get
            {
                return m_ISOCommandSelectFileData;
            }
            set
            {
                // Holds the hex of the last FCI returned. A failed select, or a reply without FCI,
                // leaves the previous text in place, whereas the data-access read clears its field
                // on failure.
                m_ISOCommandSelectFileData = value;
                Notify("ISOCommandSelectFileData");
            }
        }

        #endregion //Public Properties

        #region Private Methods

        /// <summary>
        /// ExecuteIsoSelectFileCommand
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteISOSelectFileCommand(object arg)
        {
            // Queued on the Dispatcher at Normal priority, so the command returns before the
            // provider is called.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    Ntagi2cData providerDataPkt = new Ntagi2cData();
                    byte tempOption = 0x00;
                    byte tempSelector = 0x00;
                    byte[] tempFID = null;
                    byte[] tempDFName = null;
                    byte tempDFNameLength = 0;
                    byte tempExtendedLengthAPDU = 0x00;

                    // The nullable flags are tested with "true ==", so null behaves like false
                    // throughout this handler.
                    if (true == ReturnNoFCI)
                    {
                        tempOption = 0x0C;
                    }

                    // If no mode flag is true, Selector stays 0x00 and both FID and DFName are
                    // sent as null.
                    if (true == SelectFileByFID)
                    {
                        tempSelector = 0x00;
                    }
                    else if (true == SelectFileByChildDF)
                    {
                        tempSelector = 0x01;
                    }
                    else if (true == SelectFileByEFDF)
                    {
                        tempSelector = 0x02;
                    }
                    else if (true == SelectFileByParentDF)
                    {
                        tempSelector = 0x03;
                    }
                    else if (true == SelectFileByDFName)
                    {
                        tempSelector = 0x04;
                    }

                    // The first four modes send only the FID, leaving DFName null and its length
                    // 0.
                    if (true == SelectFileByFID || true == SelectFileByEFDF || true == SelectFileByParentDF || true == SelectFileByChildDF)
                    {
                        tempFID = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.HEX);
                    }
                    else if (true == SelectFileByDFName)
                    {
                        // DF-name mode sends the FID as well as the name.
                        tempFID = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.HEX);
                        if (true == SelectFileUseISODFName)
                            tempDFName = HexStringConverter.StringToByteArray(SelectFileDFName, MaskType.STRING);
                        else
                            tempDFName = HexStringConverter.StringToByteArray(SelectFileDFHexName, MaskType.HEX);

                        // The length is cast to one byte, so a name longer than 255 bytes wraps
                        // modulo 256. The default hex name, read at two digits per byte, gives a
                        // length of 7.
                        tempDFNameLength = (byte)tempDFName.Length;
                    }

                    if (true == ExtendedLengthAPDUChkd)
                    {
                        tempExtendedLengthAPDU = 0x01;
                    }
                    else
                    {
                        tempExtendedLengthAPDU = 0x00;
                    }

                    // Every key is added even when its value is null, each stored as a value/Type
                    // pair.
                    providerDataPkt.ArgumentMap.Add("Option", new List<object>() { tempOption, typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("Selector", new List<object>() { tempSelector, typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("FID", new List<object>() { tempFID, typeof(byte[]) });
                    providerDataPkt.ArgumentMap.Add("DFName", new List<object>() { tempDFName, typeof(byte[]) });
                    providerDataPkt.ArgumentMap.Add("DFNameLength", new List<object>() { tempDFNameLength, typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("ExtendedLenAPDU", new List<object>() { tempExtendedLengthAPDU, typeof(byte) });

                    Ntagi2cData providerResponsePkt = m_provider.ExecuteNtagi2cCommand("ISO Select", providerDataPkt);

                    // Success requires status 0x00 and at least one entry in the reply map.
                    if ((providerResponsePkt.Status == 0x00) && (providerResponsePkt.ArgumentMap.Count > 0x00))
                    {
                        // Modes 0x00 to 0x03 mark the application selected only when the FID is
                        // "E110"; mode 0x04 always does. Nothing in this handler sets
                        // IsAppSelected back to false.
                        switch (tempSelector)
                        {
                            case 0x00:
                            case 0x01:
                            case 0x02:
                            case 0x03:
                                if (SelectedSelectFileFID == "E110")
                                {
                                    m_provider.IsAppSelected = true;
                                }
                                break;
                            case 0x04:
                                m_provider.IsAppSelected = true;
                                break;
                        }

                        // The FCI is shown only when the reply's first FCI element is non-null;
                        // the clone copies it out of the reply before formatting.
                        if (providerResponsePkt.ArgumentMap["FCI"][0] != null)
                        {
                            byte[] temp = (byte[])(((byte[])providerResponsePkt.ArgumentMap["FCI"][0]).Clone());
                            byte len = (byte)temp.Length;

                            string hexString = HexStringConverter.ByteArrayToString2(temp, MaskType.HEX);

                            hexString = hexString.Substring(0);
                            this.ISOCommandSelectFileData = hexString;
                        }
                    }
                }
                ));
        }

        /// <summary>
        /// Executes the specified object
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Enables the select command only while the provider reports it can run a command.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Called to serialize the model data.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // Nothing is written, so the flags, names and last FCI are not saved.
            try
            {
                // Nothing to serialize
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Called to deserialize the model data.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Nothing to deserialize
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion //Private Methods

        #region Private Properties

        private IUnityContainer m_container;
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        private ObservableCollection<string> m_SelectFileFID;

        #region Relay Commands

        private RelayCommand m_Cmd_ISOSelectFileCommand;

        #endregion //Relay Commands

        #region DataModel Member Variables

        /// <summary>
        /// The defaults are FID mode, hex DF name, no FCI requested and no extended-length APDU.
        /// </summary>
        private Nullable<bool> m_SelectFileByFID = true;
        private Nullable<bool> m_SelectFileByEFDF = false;
        private Nullable<bool> m_SelectFileByDFName = false;
        private Nullable<bool> m_SelectFileByChildDF = false;
        private Nullable<bool> m_SelectFileByParentDF = false;

        private Nullable<bool> m_SelectFileUseISODFHexName = true;
        private Nullable<bool> m_SelectFileUseISODFName = false;

        /// <summary>
        /// The constructor replaces this with "E110".
        /// </summary>
        private String m_SelectedSelectFileFID = "";
        private String m_SelectFileDFName = "";
        private String m_SelectFileDFHexName = "";

        private Nullable<bool> m_ReturnNoFCI = true;
        private Nullable<bool> m_ExtendedLengthAPDUChkd = false;

        private String m_ISOCommandSelectFileData = "";

        #endregion //DataModel Member Variables

        #endregion //Private Properties

    }
}
