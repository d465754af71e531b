/*
 * Adapts the SL1 page model to the EV1 commands of a MIFARE Plus. The constructor swaps the four
 * provider command names the base class sends, so the inherited authentication and personalization
 * handlers reach the EV1 commands. It also overrides AuthenticationBlock, so the SL1 AES
 * authentication addresses the block chosen in a separate list of AES key addresses. The EV1-named
 * command properties return the base class's cached command objects. Two more commands switch
 * transaction MAC input collection on and off, each queued on the dispatcher like the base
 * commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Model of the MFP EV1 SL1 page: the SL1 page's commands through the EV1 layer (Classic and
    /// SL1 AES authentication, UID personalization), the AES key blocks of a Plus in their own
    /// list, the special data grid and the TMI collection.
    /// </summary>
    public class SL1EV1Model : SL1Model, ISL1EV1Model
    {
        private List<String> m_MifareBlockList_MFP;
        private String m_SelectedMifareBlock_MFP;
        private ObservableCollection<MifareData> m_MifareSpecialData;
        private IList m_SelectedMifareSpecialData;
        private string m_TMIBufferVal = string.Empty;
        private RelayCommand m_Cmd_ActTMIColCommand;
        private RelayCommand m_Cmd_DeActTMIColCommand;

        public SL1EV1Model(IUnityContainer container)
            : base("Security Level 1 ", container)
        {
            // These assignments run after the base constructor, so they replace the base defaults
            // before any command can run. The base handlers read these fields only when a queued
            // command executes.
            m_firstAuthCommand = "FirstAuthenticateSL1 MFPEV1";
            m_followingAuthCommand = "FollowingAuthenticateSL1 MFPEV1";
            m_mfcAuthCommand = "MFC AuthenticateSL1 MFPEV1";
            m_personalizeCommand = "PersonalizeUID MFPEV1";

            // The AES sector keys 0x4000 to 0x404F and the card keys 0x9000 to 0x9004.
            m_MifareBlockList_MFP = new List<string>();
            // This adds 80 addresses, 4000 to 404F, then 5 more, 85 entries in all. X4 gives four
            // upper-case hex digits, so 0x401A becomes "401A".
            for (int address = 0x4000; address <= 0x404F; address++)
            {
                m_MifareBlockList_MFP.Add(String.Format("{0:X4}", address));
            }
            for (int address = 0x9000; address <= 0x9004; address++)
            {
                m_MifareBlockList_MFP.Add(String.Format("{0:X4}", address));
            }
            m_SelectedMifareBlock_MFP = m_MifareBlockList_MFP.First();

            // The special grid starts with one default row, and that row is the initial selection.
            m_MifareSpecialData = new ObservableCollection<MifareData>() { new MifareData() };
            m_SelectedMifareSpecialData = new List<MifareData>() { m_MifareSpecialData.First() };
        }

        public List<String> MifareBlockList_MFP
        {
            get { return m_MifareBlockList_MFP; }
            set
            {
                m_MifareBlockList_MFP = value;
                Notify("MifareBlockList_MFP");
            }
        }

        public String SelectedMifareBlock_MFP
        {
            get { return m_SelectedMifareBlock_MFP; }
            set
            {
                m_SelectedMifareBlock_MFP = value;
                Notify("SelectedMifareBlock_MFP");
            }
        }

        public ObservableCollection<MifareData> MifareSpecialData
        {
            get { return m_MifareSpecialData; }
            set
            {
                m_MifareSpecialData = value;
                Notify("MifareSpecialData");
            }
        }

        public IList SelectedMifareSpecialData
        {
            get { return m_SelectedMifareSpecialData; }
            set
            {
                m_SelectedMifareSpecialData = value;
                Notify("SelectedMifareSpecialData");
            }
        }

        public string TMIBufferVal
        {
            get { return m_TMIBufferVal; }
            set
            {
                m_TMIBufferVal = value;
                Notify("TMIBufferVal");
            }
        }

        /// <summary>
        /// This redirects the base AuthenticationData, which parses this string as a hex ushort, to
        /// the MFP list: selecting "9003" sends block 0x9003.
        /// </summary>
        protected override string AuthenticationBlock
        {
            get { return SelectedMifareBlock_MFP; }
        }

        /// <summary>
        /// This is the same RelayCommand instance as the base property, created on first access
        /// under either name, so both names share one command and one CanExecute.
        /// </summary>
        public ICommand Cmd_MfpEv1FirstAuthCommand
        {
            get { return Cmd_MfpFirstAuthCommand; }
        }

        public ICommand Cmd_MfpEv1FollowingAuthenticate
        {
            get { return Cmd_MfpFollowingAuthenticate; }
        }

        public ICommand Cmd_MfpEv1PersonalizeCommand
        {
            get { return Cmd_MfPersonalizeCommand; }
        }

        public ICommand Cmd_ActTMIColCommand
        {
            // The command is created once. It is enabled whenever the provider reports that it can
            // execute MFP commands, the same check the base commands use.
            get { return m_Cmd_ActTMIColCommand ?? (m_Cmd_ActTMIColCommand = new RelayCommand(arg => ExecuteTMICollection("ActivateTMICollection MFPEV1", 0x01), CanExecuteCommand)); }
        }

        public ICommand Cmd_DeActTMIColCommand
        {
            get { return m_Cmd_DeActTMIColCommand ?? (m_Cmd_DeActTMIColCommand = new RelayCommand(arg => ExecuteTMICollection("DeActivateTMICollection MFPEV1", 0x00), CanExecuteCommand)); }
        }

        /// <summary>
        /// Option 1 starts the collection of the transaction MAC input, 0 stops it.
        /// </summary>
        private void ExecuteTMICollection(string commandName, byte option)
        {
            // The call is queued on the UI dispatcher and not awaited, so the command returns at
            // once and the provider's result is not read here.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                var data = new MfpData();
                // Each argument entry is a two-item list, the value then its type, the form used
                // for every provider argument.
                data.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                m_provider.ExecuteMfpCommand(commandName, data);
            }));
        }
    }
}
