/*
 * Holds the inputs for an offline change of a key usage counter and sends them to the SAM. The
 * reference number, cryptogram and SAM UID are picked from lists of "0x" hex strings, and four
 * flags come from nullable checkboxes. Running the command queues work that reads the current
 * values, parses the hex, builds a ChangeKUCEntry_ProMas and four named arguments, and hands them
 * to the SAM provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using static BraviNor.Hal.SamAV2;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// View model for changing a key usage counter with an offline cryptogram. The KUC entry
    /// page mirrors its reference number, flags and SAM UIDs into this model.
    /// </summary>
    public class OfflineChangeKUCModel : BaseModel, IOfflineChangeKUCModel
    {
        /// <summary>
        /// Resolved by the registration name "SAMProvider"; it decides whether the command can run
        /// and carries out the call.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        private ObservableCollection<string> m_RefNoKUC;
        private string m_SelectedRefNoKUC;
        private ObservableCollection<string> m_OfflineCryptogramList;
        private string m_SelectedOfflineCryptogram;
        private ObservableCollection<string> m_SamUidList;
        private string m_SelectedSamUid;
        /// <summary>
        /// Nullable to suit three-state checkboxes; each starts false, and the command treats null
        /// like false.
        /// </summary>
        private bool? m_UpdateLimit = false;
        private bool? m_UpdateKeyNoCKUC = false;
        private bool? m_UpdateKeyVCKUC = false;
        private bool? m_IsPlain = false;
        private RelayCommand m_Cmd_SAM_ChangeKUCOfflineCommand;

        /// <summary>
        /// The name passed to the base is the same string the SAM page presenter stores this model
        /// under.
        /// </summary>
        public OfflineChangeKUCModel(IUnityContainer container)
            : base("OfflineChangeKUC", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            // The same reference numbers as the KUC entry page: 0x00 to 0x0F and 0xFF.
            m_RefNoKUC = new ObservableCollection<string>();
            // i runs from 0 to 15, and "{0:X2}" writes two upper-case hex digits, so 10 becomes
            // "0x0A". Adding "0xFF" after the loop gives 17 entries, and "0x00" is selected first.
            for (byte i = 0; i <= (byte)0x0F; i++)
            {
                m_RefNoKUC.Add(string.Format("0x{0:X2}", i));
            }
            m_RefNoKUC.Add("0xFF");
            m_SelectedRefNoKUC = m_RefNoKUC.First();

            // Each list starts with one entry that is also selected, so no selected value is null
            // at first. The text is parsed as hex only when the command runs.
            m_OfflineCryptogramList = new ObservableCollection<string> { "0x0000000000000000000000000000000000000000000000000000000000000000" };
            m_SelectedOfflineCryptogram = m_OfflineCryptogramList.First();

            m_SamUidList = new ObservableCollection<string> { "0x00000000000000" };
            m_SelectedSamUid = m_SamUidList.First();
        }

        #region Properties

        /// <summary>
        /// These setters notify on every assignment, even of an equal value. Replacing a list
        /// leaves its selected string as it was, even if the new list lacks it.
        /// </summary>
        public ObservableCollection<string> RefNoKUC
        {
            get { return m_RefNoKUC; }
            set { m_RefNoKUC = value; Notify("RefNoKUC"); }
        }

        public string SelectedRefNoKUC
        {
            get { return m_SelectedRefNoKUC; }
            set { m_SelectedRefNoKUC = value; Notify("SelectedRefNoKUC"); }
        }

        public ObservableCollection<string> OfflineCryptogramList
        {
            get { return m_OfflineCryptogramList; }
            set { m_OfflineCryptogramList = value; Notify("OfflineCryptogramList"); }
        }

        public string SelectedOfflineCryptogram
        {
            get { return m_SelectedOfflineCryptogram; }
            set { m_SelectedOfflineCryptogram = value; Notify("SelectedOfflineCryptogram"); }
        }

        public ObservableCollection<string> SamUidList
        {
            get { return m_SamUidList; }
            set { m_SamUidList = value; Notify("SamUidList"); }
        }

        public string SelectedSamUid
        {
            get { return m_SelectedSamUid; }
            set { m_SelectedSamUid = value; Notify("SelectedSamUid"); }
        }

        public bool? UpdateLimit
        {
            get { return m_UpdateLimit; }
            set { m_UpdateLimit = value; Notify("UpdateLimit"); }
        }

        public bool? UpdateKeyNoCKUC
        {
            get { return m_UpdateKeyNoCKUC; }
            set { m_UpdateKeyNoCKUC = value; Notify("UpdateKeyNoCKUC"); }
        }

        public bool? UpdateKeyVCKUC
        {
            get { return m_UpdateKeyVCKUC; }
            set { m_UpdateKeyVCKUC = value; Notify("UpdateKeyVCKUC"); }
        }

        public bool? IsPlain
        {
            get { return m_IsPlain; }
            set { m_IsPlain = value; Notify("IsPlain"); }
        }

        #endregion

        #region Commands

        public ICommand Cmd_SAM_ChangeKUCOfflineCommand
        {
            get
            {
                return m_Cmd_SAM_ChangeKUCOfflineCommand
                    ?? (m_Cmd_SAM_ChangeKUCOfflineCommand = new RelayCommand(ExecuteCmd_SAM_ChangeKUCOfflineCommand, CanExecuteCommand));
            }
        }

        private bool CanExecuteCommand(object arg)
        {
            // Whether the command is enabled depends only on the provider, not on this model's
            // values.
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_SAM_ChangeKUCOfflineCommand(object arg)
        {
            // BeginInvoke queues the work and returns at once, so the property values are read
            // when the dispatcher runs it, not when the command fired.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ChangeKUCEntry_ProMas proMas = new ChangeKUCEntry_ProMas();
                // Comparing with true maps a null checkbox to false; for example, UpdateLimit null
                // gives updateLimit false.
                proMas.updateKeyNoCKUC = UpdateKeyNoCKUC == true;
                proMas.updateKeyVCKUC = UpdateKeyVCKUC == true;
                proMas.updateLimit = UpdateLimit == true;

                // As on the KUC entry page, the SAM UID goes with a plain cryptogram only.
                byte[] samUid = null;
                // Unless IsPlain is true, samUid stays null and is sent as a null SamUid argument.
                if (IsPlain == true)
                {
                    samUid = HexStringConverter.StringToByteArray(SelectedSamUid, MaskType.Hexa);
                }

                SamData data = new SamData();
                // Each argument is a list of the value and its Type, so a null value such as
                // SamUid still carries byte[]. KucNo is a single byte parsed from the selected
                // reference, for example "0x0F".
                data.ArgumentMap.Add("ProMas", new List<object>() { proMas, typeof(ChangeKUCEntry_ProMas) });
                data.ArgumentMap.Add("KucNo", new List<object>() { HexStringConverter.StringToByte(SelectedRefNoKUC, MaskType.Hexa), typeof(byte) });
                data.ArgumentMap.Add("KucData", new List<object>() { HexStringConverter.StringToByteArray(SelectedOfflineCryptogram, MaskType.Hexa), typeof(byte[]) });
                data.ArgumentMap.Add("SamUid", new List<object>() { samUid, typeof(byte[]) });

                m_provider.ExecuteSamCommand("SAM_ChangeKeyUsageCounterOffline", data);
            }));
        }

        #endregion

        #region BaseModel

        /// <summary>
        /// Does nothing: this model's work runs only through Cmd_SAM_ChangeKUCOfflineCommand.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion
    }
}
