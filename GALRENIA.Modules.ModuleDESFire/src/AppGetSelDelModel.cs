/*
 * Drives the application grid of an EV2 card through three provider commands, each queued on the
 * model's Dispatcher so the grid changes on that thread. Get rebuilds DesPICCData from the card's
 * AID list. Select sends the AIDs of up to two grid rows and marks them with Value1 "YES". Delete
 * removes one row once the card accepts. SelectedAppDesPICCData remembers the marked rows so the
 * next Select can unmark them, and four card and profile events clear the selection flags. The
 * toolbar learns of changes only through the two published events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The EV2 "App [Get, Select &amp; Delete]" page: lists the application IDs of the card,
    /// selects one application (or two, the second for the commands that name it) and deletes
    /// one. The toolbar shows the selection through GetAppSelectedEventEV2 and DeleteAppEventEV2.
    /// </summary>
    public class AppGetSelDelModel : BaseModel, IAppGetSelDelModel
    {
        #region --- Member Variables ---

        /// <summary>
        /// Resolved in the constructor under the name "Provider"; every card command of this page
        /// goes through it.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private string m_AppIdEV2;
        private RelayCommand m_Cmd_GetAppIDsCommand;
        private RelayCommand m_Cmd_SelectAppCommand;
        private RelayCommand m_Cmd_DeleteAppCommand;
        private ObservableCollection<DESFirePICCData> m_DesPICCData;
        /// <summary>
        /// The rows picked in the grid; Select reads at most the first two, while Delete needs
        /// exactly one.
        /// </summary>
        private List<DESFirePICCData> m_SelectedDesPICCData;
        /// <summary>
        /// The rows that Value1 marks as "YES"; kept so the next successful Select can set them
        /// back to "NO".
        /// </summary>
        private ObservableCollection<DESFirePICCData> m_SelectedAppDesPICCData;
        private int m_SelectedAppIndex;
        private int m_SelectedDelIndex;
        private bool? m_IsDeleteEnabled = true;
        private bool? m_IsSelectEnabled = true;
        private bool? m_IsAppSelected = false;
        private bool? m_IsPICCAppSelected = false;

        #endregion

        public AppGetSelDelModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("App [Get, Select & Delete] ", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_eventAggregator = eventAggregator;
            // Row 0 is the PICC level (AID 000000); placeholder rows follow until the IDs are read.
            m_DesPICCData = new ObservableCollection<DESFirePICCData>();
            m_DesPICCData.Add(new DESFirePICCData("000000", "NO"));
            // Indices 1 to 11 give eleven placeholders, so the grid has twelve rows until Get
            // rebuilds it.
            for (int i = 1; i < 12; i++)
            {
                m_DesPICCData.Add(new DESFirePICCData("??????", "???"));
            }
            // The PICC row starts selected, so a Select before any click in the grid names AID
            // 000000.
            m_SelectedDesPICCData = new List<DESFirePICCData>() { m_DesPICCData.First() };
            m_SelectedAppDesPICCData = new ObservableCollection<DESFirePICCData>();

            // The card forgets its selection when it leaves the field or is reset.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesAppSel, ThreadOption.PublisherThread, true);
            // Each handler runs on the publishing thread, and keeping the subscriber reference
            // alive makes the event hold a strong reference, so the model stays subscribed.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearDesAppSel, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesAppSel, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesAppSel, ThreadOption.PublisherThread, true);
        }

        #region --- Properties ---

        /// <summary>
        /// The selected application's AID as shown in the grid, for the toolbar.
        /// </summary>
        public string AppIdEV2
        {
            get { return m_AppIdEV2; }
            set { m_AppIdEV2 = value; Notify("AppIdEV2"); }
        }

        public ObservableCollection<DESFirePICCData> DesPICCData
        {
            get { return m_DesPICCData; }
            set { m_DesPICCData = value; Notify("DesPICCData"); }
        }

        public List<DESFirePICCData> SelectedDesPICCData
        {
            get { return m_SelectedDesPICCData; }
            set { m_SelectedDesPICCData = value; Notify("SelectedDesPICCData"); }
        }

        /// <summary>
        /// The rows of the applications the last selection named.
        /// </summary>
        public ObservableCollection<DESFirePICCData> SelectedAppDesPICCData
        {
            get { return m_SelectedAppDesPICCData; }
            set { m_SelectedAppDesPICCData = value; Notify("SelectedAppDesPICCData"); }
        }

        public int SelectedAppIndex
        {
            get { return m_SelectedAppIndex; }
            set { m_SelectedAppIndex = value; Notify("SelectedAppIndex"); }
        }

        public int SelectedDelIndex
        {
            get { return m_SelectedDelIndex; }
            set { m_SelectedDelIndex = value; Notify("SelectedDelIndex"); }
        }

        public bool? IsDeleteEnabled
        {
            get { return m_IsDeleteEnabled; }
            set { m_IsDeleteEnabled = value; Notify("IsDeleteEnabled"); }
        }

        public bool? IsSelectEnabled
        {
            get { return m_IsSelectEnabled; }
            set { m_IsSelectEnabled = value; Notify("IsSelectEnabled"); }
        }

        public bool? IsAppSelected
        {
            get { return m_IsAppSelected; }
            set { m_IsAppSelected = value; Notify("IsAppSelected"); }
        }

        /// <summary>
        /// The selection is the PICC level (AID 000000), where key 00 is the PICC master key.
        /// </summary>
        public bool? IsPICCAppSelected
        {
            get { return m_IsPICCAppSelected; }
            set { m_IsPICCAppSelected = value; }
        }

        #endregion

        #region --- Commands ---

        public ICommand Cmd_DESEV2GetAppIDsCommand
        {
            // Each command object is created on first read and reused afterwards.
            get { return m_Cmd_GetAppIDsCommand ?? (m_Cmd_GetAppIDsCommand = new RelayCommand(ExecuteGetAppIDsCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESEV2SelectAppCommand
        {
            get { return m_Cmd_SelectAppCommand ?? (m_Cmd_SelectAppCommand = new RelayCommand(ExecuteSelectAppCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESEV2DeleteAppCommand
        {
            get { return m_Cmd_DeleteAppCommand ?? (m_Cmd_DeleteAppCommand = new RelayCommand(ExecuteDeleteAppCommand, CanExecuteCommand)); }
        }

        #endregion

        #region --- Private Methods ---

        private bool CanExecuteCommand(object arg)
        {
            // The same provider check gates Get, Select and Delete.
            return m_provider.CanExecuteDESFireEV2Command();
        }

        private void ExecuteGetAppIDsCommand(object arg)
        {
            // The work is queued at Normal priority, and the command returns before the card
            // answers.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData input = new DesData();
                // Option 0x00 is the only value this page sends.
                input.ArgumentMap.Add("Option", new List<object>() { (byte)0x00, typeof(byte) });
                DesData output = m_provider.ExecuteDESFireCommand("EV2GetAppIDs", input);

                int count = 0;
                // The list is cleared before the status check, so a failed read also drops the old
                // rows.
                DesPICCData.Clear();
                if (output.Status == StatusCode.Success)
                {
                    // Three bytes per AID; an empty card gives no array.
                    byte[] data = (output.ArgumentMap["AppIDs"][0] as byte[]) ?? new byte[0];
                    // Integer division: for example, 7 bytes give a count of 2, and the trailing
                    // byte is ignored.
                    count = data.Length / 3;
                    // The PICC row is added again only on success; after a failed read the grid
                    // holds ten placeholders and no 000000 row.
                    DesPICCData.Add(new DESFirePICCData("000000", "NO"));
                    for (int j = 0; j < count; j++)
                    {
                        DesPICCData.Add(new DESFirePICCData(data.Skip(3 * j).Take(3).ToArray().ByteArrayToString2(MaskType.ASTERISK), "NO"));
                    }
                }
                // Pads the list to eleven rows. For example, 2 AIDs give 000000, two AID rows and
                // eight placeholders; with ten or more AIDs no placeholder is added.
                for (int i = count; i < 10; i++)
                {
                    DesPICCData.Add(new DESFirePICCData("??????", "??"));
                }
            }));
            // These lines run when the command runs, before the queued read, so the flags are
            // already false while the grid is rebuilt.
            IsPICCAppSelected = false;
            IsAppSelected = false;
        }

        /// <summary>
        /// One selected row selects that application; a second row is named as the second
        /// application (option 0x01).
        /// </summary>
        private void ExecuteSelectAppCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Take(2) ignores any third selected row; the order of SelectedDesPICCData decides
                // which row counts as first.
                List<DESFirePICCData> rows = SelectedDesPICCData.Take(2).ToList();
                List<byte[]> aids = rows.Select(row => HexStringConverter.StringToByteArray(row.Block1, MaskType.ASTERISK)).ToList();
                // Nothing is sent if no row is selected or if any row's text does not convert to
                // exactly three bytes; the event below is still published.
                if (rows.Count > 0 && aids.All(aid => aid.Length == 3))
                {
                    DesData input = new DesData();
                    input.ArgumentMap.Add("Option", new List<object>() { (byte)(rows.Count == 2 ? 0x01 : 0x00), typeof(byte) });
                    input.ArgumentMap.Add("AppID1", new List<object>() { aids[0], typeof(byte[]) });
                    // With one row, aids[Count - 1] is aids[0], so AppID2 repeats AppID1 under
                    // option 0x00; with two rows it is the second AID under option 0x01.
                    input.ArgumentMap.Add("AppID2", new List<object>() { aids[aids.Count - 1], typeof(byte[]) });
                    DesData output = m_provider.ExecuteDESFireCommand("EV2SelectApp", input);
                    if (output.Status == StatusCode.Success)
                    {
                        // The old rows are unmarked before the new ones are marked, so a row that
                        // is in both sets ends at "YES".
                        foreach (DESFirePICCData row in SelectedAppDesPICCData)
                        {
                            row.Value1 = "NO";
                        }
                        foreach (DESFirePICCData row in rows)
                        {
                            row.Value1 = "YES";
                        }
                        SelectedAppDesPICCData = new ObservableCollection<DESFirePICCData>(rows);
                        // IndexOf gives -1 if the row is no longer in DesPICCData, for example
                        // after a Get has replaced the rows with new objects.
                        SelectedAppIndex = DesPICCData.IndexOf(rows[0]);
                        AppIdEV2 = rows[0].Block1;
                        // Compares the grid text, so only a first row that shows exactly "000000"
                        // counts as the PICC level.
                        IsPICCAppSelected = rows[0].Block1.Equals("000000");
                        IsAppSelected = true;
                    }
                }
                // Published after every attempt, whether it failed or succeeded, so subscribers
                // hear of each Select.
                m_eventAggregator.GetEvent<GetAppSelectedEventEV2>().Publish(new Object());
            }));
        }

        private void ExecuteDeleteAppCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // A selection of several rows, or of none, sends nothing.
                if (SelectedDesPICCData.Count != 1)
                {
                    return;
                }
                DESFirePICCData row = SelectedDesPICCData[0];
                byte[] aid = HexStringConverter.StringToByteArray(row.Block1, MaskType.ASTERISK);
                if (aid.Length != 3)
                {
                    return;
                }
                DesData input = new DesData();
                input.ArgumentMap.Add("AppID", new List<object>() { aid, typeof(byte[]) });
                DesData output = m_provider.ExecuteDESFireCommand("EV2DeleteApp", input);
                if (output.Status == StatusCode.Success)
                {
                    // Taken before Remove, so it holds the row's position before the deletion.
                    SelectedDelIndex = DesPICCData.IndexOf(row);
                    // Deleting the selected application leaves the card at the PICC level.
                    if (row.Value1.Contains("YES"))
                    {
                        IsAppSelected = false;
                        AppIdEV2 = null;
                        m_eventAggregator.GetEvent<DeleteAppEventEV2>().Publish(new Object());
                    }
                    // On failure the row stays in the grid.
                    DesPICCData.Remove(row);
                }
            }));
        }

        private void ClearDesAppSel(object arg)
        {
            // Only the two flags are cleared; AppIdEV2 and the "YES" markers in the rows keep
            // their values.
            IsPICCAppSelected = false;
            IsAppSelected = false;
        }

        #endregion

        /// <summary>
        /// Execute, Serialize and Deserialize are empty: the page acts only through its commands
        /// and neither writes to nor reads from the stream.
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
    }
}
