using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ProfileManager
{
    /// <summary>
    /// The profile: the readers chosen in the profile manager dialog, opened and closed through the
    /// ActionService reader stacks. A SAM reader is opened alone (X mode) or with the contactless
    /// reader (non-X mode); a contactless reader alone is opened as a no-SAM reader, or as a PC/SC
    /// reader when it is one of the PC/SC names in the list. A PC/SC reader of the contactless list
    /// chosen as the contact reader is opened with the no-SAM reader.
    /// </summary>
    public class ProfileModel : IProfileModel, INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// The entry of both reader lists that stands for no reader.
        /// </summary>
        private const string NOT_USED = "Not Used";

        /// <summary>
        /// The name prefixes that the no-SAM stack opens; any other name in the contactless list is
        /// a PC/SC reader.
        /// </summary>
        private static readonly string[] s_noSamReaderPrefixes =
            { "RD70x: ", "RD71x: ", "RC523: ", "RC663: ", "PN7462AU: ", "Simulate", "NXP Pegoda 2 S", "NXP Pegoda S" };

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        private ObservableCollection<string> m_readerList = new ObservableCollection<string>();
        private ObservableCollection<string> m_contactlessReaderList = new ObservableCollection<string>();
        private object m_selectedItem;
        private object m_contactlessSelectedItem;
        private string m_errorMessage;
        private string m_contactlessErrorMessage;

        // The open flags are stored as "opened" and read back inverted, as NewProfileModel does.
        private bool m_readerOpen;
        private bool m_contactlessReaderOpen;
        private bool m_pcscReaderOpen;
        private bool m_downloadMifareKeys;
        private string m_keyFile;

        private bool? m_frameDelayTime = false;
        private bool? m_overallTime = false;
        private bool? m_timingTextEnable = false;
        private bool? m_fdtEnable = true;
        private bool? m_otEnable = true;
        private string m_loadReg;
        private bool? m_xMode = false;
        private bool? m_readerIC523 = CommObjects.Instance.Reader_IC523;
        private bool? m_readerIC663 = CommObjects.Instance.Reader_IC663;

        // The readers the open profile was opened with; closing hands them back to the same stack.
        private string m_samReader;
        private string m_contactlessReader;

        private readonly ICommand m_openInterfaceCommand;
        private readonly ICommand m_closeInterfaceCommand;
        private readonly ICommand m_refreshReaderListCommand;
        private readonly ICommand m_contactlessRefreshReaderListCommand;
        private readonly ICommand m_changeRadioButtonSelectionCommand;

        #endregion

        public ProfileModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            m_openInterfaceCommand = new RelayCommand(ExecuteOpenInterface, CanExecuteOpenInterface);
            m_closeInterfaceCommand = new RelayCommand(ExecuteCloseInterface, CanExecuteCloseInterface);
            m_refreshReaderListCommand = new RelayCommand(ExecuteRefreshReaderList);
            m_contactlessRefreshReaderListCommand = new RelayCommand(ExecuteContactlessRefreshReaderList);
            m_changeRadioButtonSelectionCommand = new RelayCommand(ExecuteChangeRadioButtonSelection);
        }

        #region Static Properties

        /// <summary>
        /// What the open profile is opened as: "SAM" (a SAM reader alone, in X mode), "Non-X mode",
        /// "Contactless", "PC/SC" or "PC/SC and Contactless". The card modules whose commands need a
        /// contactless reader test it for "SAM". Empty while no profile is open.
        /// </summary>
        public static string ReaderType { get; private set; } = string.Empty;

        /// <summary>
        /// 1 once a profile with a SAM is open, so key stores default to the SAM; the modules set it
        /// back to 0 when the user picks a key store.
        /// </summary>
        public static int SamReaderFlag { get; set; }

        #endregion

        #region IProfileModel

        public ObservableCollection<string> ReaderList
        {
            get { return m_readerList; }
            set { m_readerList = value; Notify("ReaderList"); }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set { m_errorMessage = value; Notify("ErrorMessage"); }
        }

        public object SelectedItem
        {
            get { return m_selectedItem; }
            set { m_selectedItem = value; Notify("SelectedItem"); }
        }

        /// <summary>
        /// Set true when the SAM reader opens; reads false while it is open.
        /// </summary>
        public bool ReaderOpen
        {
            get { return !m_readerOpen; }
            set { m_readerOpen = value; Notify("ReaderOpen"); }
        }

        /// <summary>
        /// Set true when a PC/SC reader opens; reads false while it is open.
        /// </summary>
        public bool PCSCReaderOpen
        {
            get { return !m_pcscReaderOpen; }
            set { m_pcscReaderOpen = value; Notify("PCSCReaderOpen"); }
        }

        public bool DownloadMifareKeys
        {
            get { return m_downloadMifareKeys; }
            set { m_downloadMifareKeys = value; Notify("DownloadMifareKeys"); }
        }

        public string KeyFile
        {
            get { return m_keyFile; }
            set { m_keyFile = value; Notify("KeyFile"); }
        }

        public ICommand OpenInterfaceCommand
        {
            get { return m_openInterfaceCommand; }
        }

        public ICommand RefreshReaderListCommand
        {
            get { return m_refreshReaderListCommand; }
        }

        public ICommand CloseInterfaceCommand
        {
            get { return m_closeInterfaceCommand; }
        }

        public ObservableCollection<string> ContactlessReaderList
        {
            get { return m_contactlessReaderList; }
            set { m_contactlessReaderList = value; Notify("ContactlessReaderList"); }
        }

        public string ContactlessErrorMessage
        {
            get { return m_contactlessErrorMessage; }
            set { m_contactlessErrorMessage = value; Notify("ContactlessErrorMessage"); }
        }

        public object ContactlessSelectedItem
        {
            get { return m_contactlessSelectedItem; }
            set { m_contactlessSelectedItem = value; Notify("ContactlessSelectedItem"); }
        }

        /// <summary>
        /// Set true when the contactless reader opens; reads false while it is open.
        /// </summary>
        public bool ContactlessReaderOpen
        {
            get { return !m_contactlessReaderOpen; }
            set { m_contactlessReaderOpen = value; Notify("ContactlessReaderOpen"); }
        }

        public bool? FrameDelayTime
        {
            get { return m_frameDelayTime; }
            set { m_frameDelayTime = value; Notify("FrameDelayTime"); }
        }

        public bool? OverallTime
        {
            get { return m_overallTime; }
            set { m_overallTime = value; Notify("OverallTime"); }
        }

        public bool? TimingTextEnable
        {
            get { return m_timingTextEnable; }
            set { m_timingTextEnable = value; Notify("TimingTextEnable"); }
        }

        public bool? FDT_Enable
        {
            get { return m_fdtEnable; }
            set { m_fdtEnable = value; Notify("FDT_Enable"); }
        }

        public bool? OT_Enable
        {
            get { return m_otEnable; }
            set { m_otEnable = value; Notify("OT_Enable"); }
        }

        public ICommand ContactlessRefreshReaderListCommand
        {
            get { return m_contactlessRefreshReaderListCommand; }
        }

        public ICommand ChangeRadioButtonSelectionCommand
        {
            get { return m_changeRadioButtonSelectionCommand; }
        }

        #endregion

        #region Dialog Properties

        /// <summary>
        /// The register value (0 to 255) loaded into the SAM reader with the timing mode.
        /// </summary>
        public string LoadReg
        {
            get { return m_loadReg; }
            set { m_loadReg = value; Notify("LoadReg"); }
        }

        /// <summary>
        /// The SAM mode radio buttons: X mode opens the SAM reader alone, non-X mode with the
        /// contactless reader.
        /// </summary>
        public bool? XMode
        {
            get { return m_xMode; }
            set { m_xMode = value; Notify("XMode"); Notify("NonXMode"); }
        }

        public bool? NonXMode
        {
            get { return !(m_xMode ?? false); }
            set { XMode = !(value ?? false); }
        }

        /// <summary>
        /// The reader IC radio buttons, handed to the reader stacks as CommObjects.Reader_IC523 and
        /// Reader_IC663.
        /// </summary>
        public bool? ReaderIC523
        {
            get { return m_readerIC523; }
            set { m_readerIC523 = value; Notify("ReaderIC523"); }
        }

        public bool? ReaderIC663
        {
            get { return m_readerIC663; }
            set { m_readerIC663 = value; Notify("ReaderIC663"); }
        }

        #endregion

        #region PC/SC

        /// <summary>
        /// Re-opens the open PC/SC reader after ClosePCSC (the modules' reset).
        /// </summary>
        public void OpenPCSC()
        {
            RwdData result = CommObjects.Instance.ContactReader.OpenReader(NewRwdRequest(m_contactlessReaderOpen ? m_samReader : m_contactlessReader));
            if (result.Status != 0)
            {
                ContactlessErrorMessage = result.ErrorMessage;
            }
        }

        /// <summary>
        /// Closes the open PC/SC reader; the profile stays open.
        /// </summary>
        public void ClosePCSC()
        {
            CommObjects.Instance.ContactReader.CloseReader(NewRwdRequest(m_contactlessReaderOpen ? m_samReader : m_contactlessReader));
        }

        #endregion

        #region Commands

        private bool CanExecuteOpenInterface(object arg)
        {
            return !m_readerOpen && !m_contactlessReaderOpen && !m_pcscReaderOpen
                && (ReaderName(m_selectedItem) != null || ReaderName(m_contactlessSelectedItem) != null);
        }

        /// <summary>
        /// Opens the chosen readers. A reader that can't be opened leaves its error in ErrorMessage
        /// (SAM) or ContactlessErrorMessage and the profile closed.
        /// </summary>
        private void ExecuteOpenInterface(object arg)
        {
            string samReader = ReaderName(m_selectedItem);
            string contactlessReader = ReaderName(m_contactlessSelectedItem);

            ErrorMessage = string.Empty;
            ContactlessErrorMessage = string.Empty;
            CommObjects.Instance.Reader_IC523 = m_readerIC523 ?? false;
            CommObjects.Instance.Reader_IC663 = m_readerIC663 ?? false;

            if (samReader != null && contactlessReader != null && m_contactlessReaderList.Contains(samReader) && IsPcscReader(samReader))
            {
                RwdData rwdRequest = NewRwdRequest(contactlessReader);
                AddTiming(rwdRequest.ArgumentMap);
                KeyValuePair<RwdData, RwdData> result = CommObjects.Instance.ContactAndContactLessReader.OpenReader(
                    new KeyValuePair<RwdData, RwdData>(NewRwdRequest(samReader), rwdRequest));
                if (result.Key.Status != 0 || result.Value.Status != 0)
                {
                    ErrorMessage = (result.Key.Status != 0) ? result.Key.ErrorMessage : string.Empty;
                    ContactlessErrorMessage = (result.Value.Status != 0) ? result.Value.ErrorMessage : string.Empty;
                    return;
                }
                ReaderType = "PC/SC and Contactless";
                PCSCReaderOpen = true;
                ContactlessReaderOpen = true;
            }
            else if (samReader != null && (m_xMode == true || contactlessReader == null))
            {
                SamData samRequest = NewSamRequest(samReader, false);
                AddTiming(samRequest.ArgumentMap);
                SamData result;
                try
                {
                    result = CommObjects.Instance.SamX.OpenReader(samRequest);
                }
                catch (NoAntennaException e)
                {
                    result = new SamData { Status = -1, ErrorMessage = e.Message };
                }
                if (result.Status != 0)
                {
                    ErrorMessage = result.ErrorMessage;
                    return;
                }
                ReaderType = "SAM";
                ReaderOpen = true;
            }
            else if (samReader != null)
            {
                SamData samRequest = NewSamRequest(samReader, true);
                RwdData rwdRequest = NewRwdRequest(contactlessReader);
                AddTiming(rwdRequest.ArgumentMap);
                // The non-X open builds only the reader's HAL and sets up the card layers a full
                // open builds, so the contactless reader is opened fully first.
                CommObjects.Instance.NoSam.OpenReader(NewRwdRequest(contactlessReader));
                KeyValuePair<SamData, RwdData> result = CommObjects.Instance.SamNoX.OpenReader(
                    new KeyValuePair<SamData, RwdData>(samRequest, rwdRequest));
                if (result.Key.Status != 0 || result.Value.Status != 0)
                {
                    ErrorMessage = (result.Key.Status != 0) ? result.Key.ErrorMessage : string.Empty;
                    ContactlessErrorMessage = (result.Value.Status != 0) ? result.Value.ErrorMessage : string.Empty;
                    return;
                }
                ReaderType = "Non-X mode";
                ReaderOpen = true;
                ContactlessReaderOpen = true;
            }
            else
            {
                bool pcsc = IsPcscReader(contactlessReader);
                RwdData rwdRequest = NewRwdRequest(contactlessReader);
                AddTiming(rwdRequest.ArgumentMap);
                RwdData result = pcsc ? CommObjects.Instance.ContactReader.OpenReader(rwdRequest)
                                      : CommObjects.Instance.NoSam.OpenReader(rwdRequest);
                if (result.Status != 0)
                {
                    ContactlessErrorMessage = result.ErrorMessage;
                    return;
                }
                ReaderType = pcsc ? "PC/SC" : "Contactless";
                if (pcsc)
                {
                    PCSCReaderOpen = true;
                }
                else
                {
                    ContactlessReaderOpen = true;
                }
            }

            m_samReader = samReader;
            m_contactlessReader = contactlessReader;

            // The menus read the timing choice back from CommObjects when the profile opens.
            CommObjects.Instance.FDT_CHECKED = m_frameDelayTime ?? false;
            CommObjects.Instance.OT_CHECKED = m_overallTime ?? false;
            CommObjects.Instance.FDT_ENABLED = m_fdtEnable ?? false;
            CommObjects.Instance.OT_ENABLED = m_otEnable ?? false;
            SamReaderFlag = m_readerOpen ? 1 : 0;
            SetModuleProfiles(m_readerOpen, true);
            m_eventAggregator.GetEvent<OpenProfileEvent>().Publish(null);
        }

        private bool CanExecuteCloseInterface(object arg)
        {
            return m_readerOpen || m_contactlessReaderOpen || m_pcscReaderOpen;
        }

        /// <summary>
        /// Closes the open readers on the stack that opened them. The profile is closed even when
        /// a reader reports an error on closing; the error is left in the error messages.
        /// </summary>
        private void ExecuteCloseInterface(object arg)
        {
            ErrorMessage = string.Empty;
            ContactlessErrorMessage = string.Empty;

            if (m_pcscReaderOpen && m_contactlessReaderOpen)
            {
                KeyValuePair<RwdData, RwdData> result = CommObjects.Instance.ContactAndContactLessReader.CloseReader(
                    new KeyValuePair<RwdData, RwdData>(NewRwdRequest(m_samReader), NewRwdRequest(m_contactlessReader)));
                ErrorMessage = (result.Key.Status != 0) ? result.Key.ErrorMessage : string.Empty;
                ContactlessErrorMessage = (result.Value.Status != 0) ? result.Value.ErrorMessage : string.Empty;
            }
            else if (m_readerOpen && m_contactlessReaderOpen)
            {
                KeyValuePair<SamData, RwdData> result = CommObjects.Instance.SamNoX.CloseReader(
                    new KeyValuePair<SamData, RwdData>(NewSamRequest(m_samReader, true), NewRwdRequest(m_contactlessReader)));
                ErrorMessage = (result.Key.Status != 0) ? result.Key.ErrorMessage : string.Empty;
                ContactlessErrorMessage = (result.Value.Status != 0) ? result.Value.ErrorMessage : string.Empty;
            }
            else if (m_readerOpen)
            {
                SamData result = CommObjects.Instance.SamX.CloseReader(NewSamRequest(m_samReader, false));
                ErrorMessage = (result.Status != 0) ? result.ErrorMessage : string.Empty;
            }
            else
            {
                RwdData request = NewRwdRequest(m_contactlessReader);
                RwdData result = m_pcscReaderOpen ? CommObjects.Instance.ContactReader.CloseReader(request)
                                                  : CommObjects.Instance.NoSam.CloseReader(request);
                ContactlessErrorMessage = (result.Status != 0) ? result.ErrorMessage : string.Empty;
            }

            ReaderOpen = false;
            ContactlessReaderOpen = false;
            PCSCReaderOpen = false;
            ReaderType = string.Empty;
            SamReaderFlag = 0;
            SetModuleProfiles(false, false);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Publish(null);
        }

        /// <summary>
        /// Lists the SAM readers, "Not Used" first.
        /// </summary>
        private void ExecuteRefreshReaderList(object arg)
        {
            SamData result = CommObjects.Instance.SamX.GetReaderList(new SamData());
            ObservableCollection<string> readers = new ObservableCollection<string>();
            readers.Add(NOT_USED);
            if (result.ReaderList != null)
            {
                foreach (string reader in result.ReaderList)
                {
                    readers.Add(reader);
                }
            }
            ReaderList = readers;
            ErrorMessage = (result.Status != 0) ? result.ErrorMessage : string.Empty;
        }

        /// <summary>
        /// Lists the contactless and PC/SC readers, "Not Used" first.
        /// </summary>
        private void ExecuteContactlessRefreshReaderList(object arg)
        {
            RwdData result = CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            ContactlessReaderList = new ObservableCollection<string>(result.ReaderList);
            ContactlessErrorMessage = (result.Status != 0) ? result.ErrorMessage : string.Empty;
        }

        /// <summary>
        /// The register value is asked for once a timing mode is chosen.
        /// </summary>
        private void ExecuteChangeRadioButtonSelection(object arg)
        {
            TimingTextEnable = (m_frameDelayTime == true) || (m_overallTime == true);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The reader name of a list entry, or null for no entry and for "Not Used".
        /// </summary>
        private static string ReaderName(object item)
        {
            string name = item as string;
            return (string.IsNullOrEmpty(name) || name == NOT_USED) ? null : name;
        }

        /// <summary>
        /// A reader name that no no-SAM prefix starts is a PC/SC reader.
        /// </summary>
        private static bool IsPcscReader(string name)
        {
            return Array.TrueForAll(s_noSamReaderPrefixes, p => !name.StartsWith(p, StringComparison.InvariantCultureIgnoreCase));
        }

        private static RwdData NewRwdRequest(string reader)
        {
            RwdData request = new RwdData();
            request.ArgumentMap.Add("SelectedReader", new List<object> { reader, typeof(string) });
            return request;
        }

        /// <summary>
        /// A SAM request with the register value when it is a byte. A Pegoda 2 in S mode holds the
        /// SAM of a non-X profile behind its RD710 interface.
        /// </summary>
        private SamData NewSamRequest(string reader, bool nonX)
        {
            SamData request = new SamData();
            request.ArgumentMap.Add("SelectedReader", new List<object> { reader, typeof(string) });
            if (nonX && (reader.Contains("NXP Pegoda 2 S") || reader.Contains("NXP Pegoda S")))
            {
                request.ArgumentMap.Add("Pegoda2NonX", new List<object> { true, typeof(bool) });
            }
            byte loadReg;
            if (byte.TryParse(m_loadReg, out loadReg))
            {
                request.ArgumentMap.Add("LoadReg", new List<object> { loadReg, typeof(byte) });
            }
            return request;
        }

        /// <summary>
        /// Adds the chosen timing mode.
        /// </summary>
        private void AddTiming(IDictionary<string, IList<object>> argumentMap)
        {
            if (m_frameDelayTime == true)
            {
                argumentMap.Add("FDT", new List<object> { true, typeof(bool) });
            }
            else if (m_overallTime == true)
            {
                argumentMap.Add("OT", new List<object> { true, typeof(bool) });
            }
        }

        /// <summary>
        /// Hands the open state to the reader and SAM modules, whose commands follow it.
        /// </summary>
        private void SetModuleProfiles(bool samOpen, bool readerOpen)
        {
            INewProfileModel newProfileModel = m_container.Resolve<INewProfileModel>();
            newProfileModel.DownloadMifareKeys = readerOpen && m_downloadMifareKeys;
            newProfileModel.ReaderOpen = readerOpen;
            m_container.Resolve<INewProfileSamModel>().ReaderOpen = samOpen;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void Notify(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
