/*
 * Builds an NTAG 424 DNA ISO Select command from options bound in the view, sends it through the
 * provider, and shows the returned FCI as hex. The constructor resolves the provider by name,
 * fills the FID choices with four hex identifiers, preselects the first, and sets a default hex DF
 * name. Each bound property only stores its value and raises a change notification. The flags are
 * read only when the command runs. ExecuteISOSelectFileCommand, queued on the dispatcher, turns
 * those flags into option, selector, FID, DF name and extended-length bytes and passes them to the
 * provider in an argument map. On success it may set the provider's IsAppSelected flag and writes
 * the FCI hex into ISOCommandSelectFileData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using System.Collections.ObjectModel;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Log;
using GALRENIA.Resources;
using ActionService;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    public class NTAG424DNAISOSelectFileModel : BaseModel, INTAG424DNAISOSelectFileModel
    {
        #region Declaration

        /// <summary>
        /// Created on the first read of Cmd_ISOSelectFileCommand and reused after that.
        /// </summary>
        private RelayCommand m_Cmd_ISOSelectFileCommand;

        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// The choices offered in the view. The chosen value, SelectedSelectFileFID, is sent as the
        /// FID in every selection mode.
        /// </summary>
        private ObservableCollection<string> m_SelectFileFID;
        private string m_SelectedSelectFileFID = "";
        /// <summary>
        /// Typed as text and sent as ASCII bytes when SelectFileUseISODFName is true. Otherwise the
        /// hex name below is sent.
        /// </summary>
        private string m_SelectFileDFName = "";
        private string m_SelectFileDFHexName = "";

        /// <summary>
        /// The five mode flags. Only a value of true counts, so null and false are treated alike.
        /// If several are true, the selector takes the first true flag in this order: FID, child
        /// DF, EF/DF, parent DF, DF name.
        /// </summary>
        private Boolean? m_SelectFileByFID = true;
        private Boolean? m_SelectFileByEFDF = false;
        private Boolean? m_SelectFileByDFName = false;
        private Boolean? m_SelectFileByChildDF = false;
        private Boolean? m_SelectFileByParentDF = false;
        /// <summary>
        /// Only SelectFileUseISODFName is tested when the command runs. The hex name is used
        /// whenever that flag is not true, whatever this flag holds.
        /// </summary>
        private Boolean? m_SelectFileUseISODFHexName = true;
        private Boolean? m_SelectFileUseISODFName = false;
        /// <summary>
        /// When true the option byte is 0x0C. Otherwise it stays 0.
        /// </summary>
        private Boolean? m_ReturnNoFCI = true;
        /// <summary>
        /// Sent as 0x01 when true and 0x00 otherwise.
        /// </summary>
        private Boolean? m_ExtendedLengthAPDUChkd = false;

        /// <summary>
        /// Holds the hex text of the last FCI received. It is left unchanged when a run fails or
        /// returns no FCI.
        /// </summary>
        private string m_ISOCommandSelectFileData = "";
        #endregion

        #region Constructor

        public NTAG424DNAISOSelectFileModel(IUnityContainer container, IEventAggregator eventAggregator)
               : base("Select", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Resolved under the name "Ntagi2cProvider". It runs the command and also holds the
            // IsAppSelected flag set after a successful select.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            m_SelectFileFID = new ObservableCollection<string>();

            m_SelectFileFID.Add("E110");
            m_SelectFileFID.Add("E103");
            m_SelectFileFID.Add("E104");
            m_SelectFileFID.Add("E105");

            // The list was filled just above, so First() has an element to return.
            m_SelectedSelectFileFID = m_SelectFileFID.First();
            // The default DF name, used in DF name mode unless the ASCII name is chosen.
            m_SelectFileDFHexName = "D2760000850101";
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the command to execute NTAG 424 DNA ISO Select File.
        /// </summary>
        public ICommand Cmd_ISOSelectFileCommand
        {
            // The ?? operator creates the RelayCommand once. CanExecuteCommand decides whether it
            // is enabled.
            get { return m_Cmd_ISOSelectFileCommand ?? (m_Cmd_ISOSelectFileCommand = new RelayCommand(ExecuteISOSelectFileCommand, CanExecuteCommand)); }
        }

        public Boolean? SelectFileByFID
        {
            get { return m_SelectFileByFID; }
            set
            {
                m_SelectFileByFID = value;
                Notify("SelectFileByFID");
            }
        }

        public Boolean? SelectFileByEFDF
        {
            get { return m_SelectFileByEFDF; }
            set
            {
                m_SelectFileByEFDF = value;
                Notify("SelectFileByEFDF");
            }
        }

        public Boolean? SelectFileByDFName
        {
            get { return m_SelectFileByDFName; }
            set
            {
                m_SelectFileByDFName = value;
                Notify("SelectFileByDFName");
            }
        }

        public Boolean? SelectFileByChildDF
        {
            get { return m_SelectFileByChildDF; }
            set
            {
                m_SelectFileByChildDF = value;
                Notify("SelectFileByChildDF");
            }
        }

        public Boolean? SelectFileByParentDF
        {
            get { return m_SelectFileByParentDF; }
            set
            {
                m_SelectFileByParentDF = value;
                Notify("SelectFileByParentDF");
            }
        }

        public Boolean? SelectFileUseISODFHexName
        {
            get { return m_SelectFileUseISODFHexName; }
            set
            {
                m_SelectFileUseISODFHexName = value;
                Notify("SelectFileUseISODFHexName");
            }
        }

        public Boolean? SelectFileUseISODFName
        {
            get { return m_SelectFileUseISODFName; }
            set
            {
                m_SelectFileUseISODFName = value;
                Notify("SelectFileUseISODFName");
            }
        }

        /// <summary>
        /// Replacing the collection does not change SelectedSelectFileFID.
        /// </summary>
        public ObservableCollection<string> SelectFileFID 
        {
            get { return m_SelectFileFID; }

            set
            {
                m_SelectFileFID = value;
                Notify("SelectFileFID");
            }
        }

        /// <summary>
        /// Compared with "E110" after a successful select to decide whether IsAppSelected is set.
        /// </summary>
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

        public Boolean? ReturnNoFCI
        {
            get { return m_ReturnNoFCI; }

            set
            {
                m_ReturnNoFCI = value;
                Notify("ReturnNoFCI");
            }
        }

        public Boolean? ExtendedLengthAPDUChkd
        {
            get { return this.m_ExtendedLengthAPDUChkd; }
            set
            {
                m_ExtendedLengthAPDUChkd = value;
                Notify("ExtendedLengthAPDUChkd");
            }
        }

        public string ISOCommandSelectFileData 
        {
            get { return this.m_ISOCommandSelectFileData; }
            set    
            {
                m_ISOCommandSelectFileData = value;
                Notify("ISOCommandSelectFileData");
            }
        }
        #endregion

        #region Command Executions

        private void ExecuteISOSelectFileCommand(object arg)
        {
            // BeginInvoke queues the work and returns at once. The flags are read, and the
            // provider is called, when the dispatcher runs it.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData ntagi2cDataIn = new Ntagi2cData();
                // Every byte starts at 0 and both arrays start as null. If no mode flag is true,
                // the selector stays 0x00 and the FID and DF name are sent as null.
                byte option = 0;
                byte selector = 0;
                byte[] fid = null;
                byte[] dfNameByteArray = null;
                byte dfNameLength = 0;
                byte extLenAPDU = 0;

                Ntagi2cData ntagi2cDataOut;
                byte[] rcvdisobuffer;
                byte rcvdisobufferlength = 0;

                string result;


                // Option 
                if (ReturnNoFCI == true)
                {
                    option = 0x0C;
                }

                // Selector
                if (SelectFileByFID == true)
                {
                    selector = 0x00;
                }
                else if (SelectFileByChildDF == true)
                {
                    selector = 0x01;
                }
                else if (SelectFileByEFDF == true)
                {
                    selector = 0x02;
                }
                else if (SelectFileByParentDF == true)
                {
                    selector = 0x03;
                }
                else if (SelectFileByDFName == true)
                {
                    selector = 0x04;
                }

                // For FID, EF/DF, Parent, or Child DF
                if ((SelectFileByFID == true) ||
                    (SelectFileByEFDF == true) ||
                    (SelectFileByParentDF == true) ||
                    (SelectFileByChildDF == true))
                {
                    fid = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.HEX);
                }

                // For DF Name 
                else if (SelectFileByDFName == true)
                {
                    // DF name mode also sends the chosen FID alongside the name.
                    fid = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.HEX);
                    
                    // Use the ISO DF Name
                    if(SelectFileUseISODFName == true)
                        dfNameByteArray = HexStringConverter.StringToByteArray(SelectFileDFName, MaskType.ASCII);

                    // Use HEX DF Name
                    else
                        dfNameByteArray = HexStringConverter.StringToByteArray(SelectFileDFHexName, MaskType.HEX);

                    // Get the ISO DF Name Length
                    dfNameLength = (byte)dfNameByteArray.Length;
                }

                // Extended Length APDU
                if (ExtendedLengthAPDUChkd == true)
                {
                    extLenAPDU = 0x01;
                }

                // Each entry is a list holding the value and then its Type. Entries are added
                // under the six names the provider call reads.
                ntagi2cDataIn.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                ntagi2cDataIn.ArgumentMap.Add("Selector", new List<object>() { selector, typeof(byte) });
                ntagi2cDataIn.ArgumentMap.Add("FID", new List<object>() { fid, typeof(byte[]) });
                ntagi2cDataIn.ArgumentMap.Add("DFName", new List<object>() { dfNameByteArray, typeof(byte[]) });
                ntagi2cDataIn.ArgumentMap.Add("DFNameLength", new List<object>() { dfNameLength, typeof(byte) });
                ntagi2cDataIn.ArgumentMap.Add("ExtendedLenAPDU", new List<object>() { extLenAPDU, typeof(byte) });

                // Runs the provider's command registered under this name with the arguments built
                // above.
                ntagi2cDataOut = m_provider.ExecuteNtagi2cCommand(@"NTAG424DNA ISO Select", ntagi2cDataIn);

                // Check if the command exec is successful and process response
                if ((ntagi2cDataOut.Status == 0) && (ntagi2cDataOut.ArgumentMap.Count > 0))
                {
                    // Check if selected file is App DF (E110)
                    if ((selector == 0x00) ||
                        (selector == 0x01) ||
                        (selector == 0x02) ||
                        (selector == 0x03))
                    {
                        // Selected file set to App DF (E110)
                        if (SelectedSelectFileFID == "E110")
                        {
                            m_provider.IsAppSelected = true;
                        }
                    }
                    else if (selector == 0x04)
                    {
                        // In DF name mode, any successful select sets IsAppSelected, whatever name
                        // was sent.
                        m_provider.IsAppSelected = true;
                    }

                    // Process FCI
                    if (ntagi2cDataOut.ArgumentMap[@"FCI"][0] != null)
                    {
                        rcvdisobuffer = (byte[])(ntagi2cDataOut.ArgumentMap[@"FCI"][0] as byte[]).Clone();
                        rcvdisobufferlength = (byte)rcvdisobuffer.Length;

                        result = HexStringConverter.ByteArrayToString2(rcvdisobuffer, MaskType.HEX);
                        result = result.Substring(0);

                        // Setting the property raises the change notification that updates the
                        // view.
                        ISOCommandSelectFileData = result;
                    }
                }
            }));
        }
        #endregion

        /// <summary>
        /// Has no body. Work happens only through Cmd_ISOSelectFileCommand.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// The enabled state comes entirely from the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Writes nothing to the stream.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        /// <summary>
        /// Reads nothing from the stream.
        /// </summary>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }
    }
}
