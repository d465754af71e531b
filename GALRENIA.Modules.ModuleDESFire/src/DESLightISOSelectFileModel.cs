/*
 * A view model for a DESFire Light ISO select-file command. Radio-button commands set a group of
 * flags for select mode and DF-name input. The send command builds an option byte, a selector
 * byte, a file ID and an optional DF name, and passes them to the resolved provider. The FCI bytes
 * it gets back are shown as a hex string. Each command body is queued on the model's Dispatcher,
 * so the flags it reads are the ones set when it runs, not when it was invoked.
 */
using System;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Modules.KeyStore.Core;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using System.Runtime.Serialization;
using System.Linq;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class DESLightISOSelectFileModel : BaseModel, IDESLightISOSelectFileModel
    {
        #region Private Members

        /// <summary>
        /// Used again at send time to resolve the toolbar model.
        /// </summary>
        private IUnityContainer m_container;
        /// <summary>
        /// Resolved by the name "Provider"; it both gates the send command and runs it.
        /// </summary>
        private IProvider m_provider;

        private readonly IEventAggregator m_eventAggregator;

        #region DESFire & DESFireLight Select Command

        /// <summary>
        /// The file IDs offered in the drop-down; the constructor fills in five hex strings.
        /// </summary>
        private ObservableCollection<string> m_SelectFileFID;

        private RelayCommand m_SelectFileDFNameSelectCommand;

        private RelayCommand m_ChangeRadioButtonSelectionSelectFile;

        private RelayCommand m_Cmd_DESLightISOSelectFile;

        /// <summary>
        /// The three flags SelectFileByFID, SelectFileEFDF and SelectFileByDFName choose the
        /// selector byte. The radio handler keeps exactly one of them true, starting with file ID
        /// mode.
        /// </summary>
        private Nullable<bool> m_SelectFileByFID = (true);
        private Nullable<bool> m_SelectFileEFDF = (false);
        private Nullable<bool> m_SelectFileByDFName = (false);
        /// <summary>
        /// True in both file-ID modes and false in DF-name mode.
        /// </summary>
        private Nullable<bool> m_SelectFileFIDEFDF = (true);
        /// <summary>
        /// The two flags choose whether the DF name is read as hex digits or as plain text; the DF
        /// handler keeps them opposite.
        /// </summary>
        private Nullable<bool> m_SelectFileUseISODFHexName = (true);
        private Nullable<bool> m_SelectFileUseISODFName = (false);
        private string m_SelectedSelectFileFID = "";
        private string m_SelectFileDFName = "";
        private string m_SelectFileDFHexName = "";
        /// <summary>
        /// Checked by default, which puts 0x0C into the option byte.
        /// </summary>
        private Nullable<bool> m_ReturnNoFCI = (true);
        private Nullable<bool> m_ExtendedLengthAPDUChkd = (false);

        /// <summary>
        /// Receives the returned FCI as hex text.
        /// </summary>
        private string m_ISOCommandSelectFileData = "";
        private string m_ISOAppId = "" ;

        #endregion      

        #endregion

        /// <summary>
        /// Constructor, sets the IUnityContainer as a member.
        /// </summary>
        /// <param name="container"></param>
        public DESLightISOSelectFileModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Select ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Throws from the container if no IProvider is registered under this name.
            m_provider = container.Resolve<IProvider>("Provider");

            #region SelectDFFID
            m_SelectFileFID = new ObservableCollection<string>();
            m_SelectFileFID.Add("01DF");
            m_SelectFileFID.Add("1FEF");
            m_SelectFileFID.Add("00EF");
            m_SelectFileFID.Add("04EF");
            m_SelectFileFID.Add("01EF");
            // Starts with the first entry, "01DF", selected.
            m_SelectedSelectFileFID = m_SelectFileFID.First();
            #endregion

            m_SelectFileDFName = "";
            // Hex is the default DF-name input mode, so this default name is the one sent.
            m_SelectFileDFHexName = "A00000039656434103F015400000000B";
        }

        public ICommand ChangeRadioButtonSelectionSelectFile
        {
            // Created on first access and reused afterwards; the command parameter names the
            // select mode.
            get { return m_ChangeRadioButtonSelectionSelectFile ?? (m_ChangeRadioButtonSelectionSelectFile = new RelayCommand(ExecuteRadioButtonSelectFile)); }

        }

        /// <summary>
        /// DESFire ISOSelectFile Command
        /// </summary>
        public ICommand Cmd_DESLightISOSelectFile
        {
            get
            {
                // The command is enabled only while the provider reports that a DESFire Light
                // command can run.
                return m_Cmd_DESLightISOSelectFile ?? (m_Cmd_DESLightISOSelectFile =
                                               new RelayCommand(ExecuteISOSelectFileCommand,
                                                                CanExecuteCommand));
            }

        }

        /// <summary>
        /// ISOSelectFile Command: select how the DF name is entered
        /// </summary>
        public ICommand SelectFileDFNameSelectCommand
        {
            // The parameter is "DFHEX" or "DFSTR".
            get { return m_SelectFileDFNameSelectCommand ?? (m_SelectFileDFNameSelectCommand = new RelayCommand(ExecuteSelectFileDFCommand)); }

        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        public override void Execute()
        {
        }

        public Nullable<bool> SelectFileByFID
        {
            get { return m_SelectFileByFID; }
            set
            {
                m_SelectFileByFID = value;
                // Raises a change notification so the bound radio button follows changes made by
                // the handler.
                Notify("SelectFileByFID");
            }
        }

        public Nullable<bool> SelectFileEFDF
        {
            get { return m_SelectFileEFDF; }
            set
            {
                m_SelectFileEFDF = value;
                Notify("SelectFileEFDF");
            }
        }

        public Nullable<bool> SelectFileByDFName
        {
            get { return m_SelectFileByDFName; }
            set
            {
                m_SelectFileByDFName = value;
                Notify("SelectFileByDFName");
            }
        }

        public Nullable<bool> SelectFileFIDEFDF
        {
            get { return m_SelectFileFIDEFDF; }
            set
            {
                m_SelectFileFIDEFDF = value;
                Notify("SelectFileFIDEFDF");
            }
        }

        public Nullable<bool> SelectFileUseISODFHexName
        {
            get { return m_SelectFileUseISODFHexName; }
            set
            {
                m_SelectFileUseISODFHexName = value;
                Notify("SelectFileUseISODFHexName");
            }
        }

        public Nullable<bool> SelectFileUseISODFName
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

        /// <summary>
        /// Plain-text DF name, used when SelectFileUseISODFName is true.
        /// </summary>
        public string SelectFileDFName
        {
            get { return m_SelectFileDFName; }
            set
            {
                m_SelectFileDFName = value;
                Notify("SelectFileDFName");
            }

        }

        /// <summary>
        /// Hex DF name, used when SelectFileUseISODFHexName is true.
        /// </summary>
        public string SelectFileDFHexName
        {
            get { return m_SelectFileDFHexName; }
            set
            {
                m_SelectFileDFHexName = value;
                Notify("SelectFileDFHexName");
            }

        }

        public Nullable<bool> ReturnNoFCI
        {
            get { return m_ReturnNoFCI; }
            set
            {
                m_ReturnNoFCI = value;
                Notify("ReturnNoFCI");
            }

        }

        public Nullable<bool> ExtendedLengthAPDUChkd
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

        public string ISOAppId
        {
            get { return m_ISOAppId; }
            // Unlike the other properties, this one raises no change notification.
            set {m_ISOAppId = value;}
        }


        #region Private Methods

#region DESFire & DESFireLight Select File

        /// <summary>
        /// Returns true if a DESFire Light command can be executed.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
                // Asked by WPF whenever it re-checks command state.
                return m_provider.CanExecuteDESFireLightCommand();
        }

        private void ExecuteRadioButtonSelectFile(object arg)
        {
            // Queued on the dispatcher, so the flags change after this method returns.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {

                // A non-string argument throws when the queued delegate runs; null falls to the
                // default case.
                switch ((string)arg)
                {
                    // In FID and EF_DF modes, SelectFileFIDEFDF stays true.
                    case "FID":
                        {
                            SelectFileByFID = (true);
                            SelectFileEFDF = (false);
                            SelectFileByDFName = (false);
                            SelectFileFIDEFDF = (true);
                        }
                        break;
                    case "EF_DF":
                        {
                            SelectFileByFID = (false);
                            SelectFileEFDF = (true);
                            SelectFileByDFName = (false);
                            SelectFileFIDEFDF = (true);
                        }
                        break;
                    // Only DF-name mode clears SelectFileFIDEFDF.
                    case "DFNAME":
                        {
                            SelectFileByFID = (false);
                            SelectFileEFDF = (false);
                            SelectFileByDFName = (true);
                            SelectFileFIDEFDF = (false);
                        }
                        break;
                    // Any unknown value falls back to file ID mode.
                    default:
                        {
                            SelectFileByFID = (true);
                            SelectFileEFDF = (false);
                            SelectFileByDFName = (false);
                            SelectFileFIDEFDF = (true);
                        }
                        break;
                }

                return;
            }));
        }

        private void ExecuteSelectFileDFCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {

                // Any other value leaves both DF-name flags as they were.
                switch ((string)arg)
                {
                    case "DFHEX":
                        SelectFileUseISODFHexName = (true); SelectFileUseISODFName = (false); break;
                    case "DFSTR":
                        SelectFileUseISODFName = (true); SelectFileUseISODFHexName = (false); break;
                    default: break;
                }

                return;
            }));
        }


        /// <summary>
        /// ISO_SelectFile Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteISOSelectFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {

                 // Resolved here but not read again in this method.
                 var toolbarModel = m_container.Resolve<DESFireToolBarModel>();
                DesData DesResult = new DesData();

                #region Send ISO SELECT FILE Command

                byte Option = 0x00;
                // With ReturnNoFCI checked, Option becomes 0x0C; otherwise it stays 0x00.
                if (ReturnNoFCI == true) Option |= 0x0C;

                byte Selector = 0x00;
                byte[] FID = null;
                byte[] DFName = null;
                byte DFNameLength = 0x00;
                byte ExtendedLengAPDU = 0x00;

                // The first true flag in the order FID, EF_DF, DF name sets the selector to 0x00,
                // 0x02 or 0x04. If none is true, it stays 0x00.
                if (SelectFileByFID == true)
                {
                    Selector = 0x00;
                }
                else if (SelectFileEFDF == true)
                {
                    Selector = 0x02;
                }
                else if (SelectFileByDFName == true)
                {
                    Selector = 0x04;
                }

                // In both file-ID modes only FID is filled; DFName stays null and DFNameLength
                // stays zero.
                if ((SelectFileByFID == true) || (SelectFileEFDF == true))
                {
                    FID = HexStringConverter.StringToByteArray(SelectedSelectFileFID,MaskType.Hex);

                }
                else if (SelectFileByDFName == true)
                {
                    // The FID is parsed in DF-name mode too and sent with the DF name.
                    FID = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.Hex);
                    if (SelectFileUseISODFName == true)
                        DFName = HexStringConverter.StringToByteArray(SelectFileDFName, MaskType.None);
                    else
                        DFName = HexStringConverter.StringToByteArray(SelectFileDFHexName, MaskType.Hex);
                    // The length travels as a separate byte argument.
                    DFNameLength = (byte)DFName.Length;
                }

                if (ExtendedLengthAPDUChkd == true)    ExtendedLengAPDU = 0x01;

                // Each argument is a pair of a value and its type, keyed by name. FID and DFName
                // may be null.
                DesResult.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) }); 
                DesResult.ArgumentMap.Add("Selector", new List<object> { Selector, typeof(byte) });
                DesResult.ArgumentMap.Add("FID", new List<object> { FID, typeof(byte[]) });
                DesResult.ArgumentMap.Add("DFName", new List<object> { DFName, typeof(byte[]) });
                DesResult.ArgumentMap.Add("DFNameLength", new List<object> { DFNameLength, typeof(byte) });
                DesResult.ArgumentMap.Add("ExtendedLenAPDU", new List<object> { ExtendedLengAPDU, typeof(byte) });
                // The provider's result replaces the request object.
                DesResult = m_provider.ExecuteDESFireCommand("DESLightISOSelectFile", DesResult);

                // The result is read only on success when the provider returned arguments.
                // Otherwise ISOCommandSelectFileData keeps its previous text.
                if ((DesResult.Status == (ushort)StatusCode.Success) && (DesResult.ArgumentMap.Count > 0))
                {
                    // Looks up the "FCI" entry by key, so a successful result has to contain it. A
                    // null FCI leaves the shown text unchanged.
                    if (((DesResult.ArgumentMap["FCI"][0]) != null))
                    {

                        // The bytes are cloned before conversion, so the provider's array is not
                        // read again.
                        var data = (byte[])((byte[])DesResult.ArgumentMap["FCI"][0]).Clone();
                        var sconv = HexStringConverter.ByteArrayToString2(data, GALRENIA.Resources.MaskType.Hex);
                        sconv = sconv.Substring(0);

                        ISOCommandSelectFileData = sconv;
                    }
                }
                #endregion Send ISO Select File Command

                return;
            }));
        }
#endregion

#endregion


        #region Serialization

        ///<summary> Serialization
        ///</summary> 
        #region Serialization

        /// <summary>
        /// Serialize the Model.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        /// <summary>
        /// Deserialize the Model.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }
        #endregion Serialize/Deserialize Methods

      #endregion Serialization
    }
}
