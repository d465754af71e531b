/*
 * Manages DESFire application selection for the UI: a list of rows, each an application ID with a
 * YES/NO selected mark, and three commands that list, select and delete applications through the
 * provider. Listing rebuilds the rows from the card's ID bytes, selecting marks one row YES and
 * remembers it, and deleting removes the chosen row. Every card call is queued on the dispatcher.
 * IsPICCAppSelected and IsAppSelected record whether the PICC level or an application is selected,
 * and setting IsAppSelected also updates the master-key flag on the Keys & Key Settings model, so
 * callers set IsPICCAppSelected first. Profile close, idle, RF reset and field off clear both
 * flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Collections.ObjectModel;
using GALRENIA.Resources;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using ActionService;
using GALRENIA.Modules.ModuleDESFire.Core;
using System.Windows.Threading;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// A Model to represent the UID and AppID for DESFire using the Provider Interface to get these in the DESFire module
    /// </summary>
    public class UIDAndAppIDModel : BaseModel, IUIDAndAppIDModel
    {
        # region --- Member Variables ---
               
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        public string m_AppId;
        private ObservableCollection<string> m_AppIDs;
        private RelayCommand m_Cmd_GetAppIDsCommand;
        private RelayCommand m_Cmd_SelectAppCommand;
        private RelayCommand m_Cmd_DeleteAppCommand;
        private ObservableCollection<DESFirePICCData> m_DesPICCData;
        private List<DESFirePICCData> m_SelectedDesPICCData;
        private List<DESFirePICCData> m_CurSelectedDesPICCData;
        /// <summary>
        /// Within this class both flags are only assigned true or false. IsAppSelected's setter
        /// reads both, so IsPICCAppSelected must already hold its new state when IsAppSelected is
        /// set.
        /// </summary>
        internal Boolean? m_IsAppSelected = false;
        internal Boolean? m_IsPICCAppSelected = false;

        # endregion

        # region --- Constructor ---
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">Unity container to allow registering and resolving</param>
        public UIDAndAppIDModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("App [Get, Select & Delete]", container)
        {
            #region --- Initialize ---
            this.m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            this.m_eventAggregator = eventAggregator;
            m_AppIDs = new ObservableCollection<string>();
            m_DesPICCData = new ObservableCollection<DESFirePICCData>();
            // Row zero is the PICC level with ID 000000, and the loop below adds 11 placeholder
            // rows, giving 12 rows before any list has been read.
            m_DesPICCData.Add(new DESFirePICCData("000000", "NO"));

            for (int i = 1; i < 12; i++)
            {
                m_DesPICCData.Add(new DESFirePICCData("??????", "???"));
            }


            // The selection starts on the PICC row, so Select or Delete has a row to act on before
            // the UI picks one.
            m_SelectedDesPICCData = new List<DESFirePICCData>() { m_DesPICCData.First() };
            m_CurSelectedDesPICCData = null;

            // All four events share one handler and keep a strong reference to this model. Unlike
            // the card UID model, this clear is not limited by module name.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesAppSel, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearDesAppSel, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesAppSel, ThreadOption.PublisherThread, true);

            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesAppSel, ThreadOption.PublisherThread, true);
            #endregion
        }
        #endregion
        #region --- Properties ---

        /// <summary>
        /// AppIDs field is an ObservableCollection of hex strings that represents the application IDs
        /// </summary>
        public ObservableCollection<string> AppIDs
        {
            get
            {
                return m_AppIDs;
            }
            set
            {
                m_AppIDs = value;
                Notify("AppIDs");
            }
        }


        /// <summary>
        /// Execute method required by the BaseModel class
        /// </summary>
        public override void Execute()
        {
        }

        public string AppId
        {
            get
            {
                return m_AppId;
            }
            set
            {
                m_AppId = value;
                Notify("AppId");
            }
        }

        public ObservableCollection<DESFirePICCData> DesPICCData
        {
            get
            {
                return m_DesPICCData;
            }
            set
            {
                m_DesPICCData = value;
                Notify("DesPICCData");
            }
        }
        /// <summary>
        /// Select and Delete act only when this list holds exactly one row.
        /// </summary>
        public List<DESFirePICCData> SelectedDesPICCData
        {
            get
            {
                return m_SelectedDesPICCData;
            }
            set
            {
                m_SelectedDesPICCData = value;
                Notify("SelectedDesPICCData");

            }
        }


        public List<DESFirePICCData> CurSelectedDesPICCData
        {
            get
            {
                return m_CurSelectedDesPICCData;
            }
            set
            {
                m_CurSelectedDesPICCData = value;
                Notify("SelectedMifareData");

            }
        }

        /// <summary>
        /// Unlike IsAppSelected, setting this raises no change notification and touches no other
        /// model.
        /// </summary>
        public Boolean? IsPICCAppSelected
        {
            get
            {
                return m_IsPICCAppSelected;
            }
            set
            {
                m_IsPICCAppSelected = value;
            }
        }


        public Boolean? IsAppSelected
        {
            get
            {
                return m_IsAppSelected;
            }
            set
            {
                m_IsAppSelected = value;
                Notify("IsAppSelected");
                // The Keys & Key Settings model is resolved by name on every set. Its master-key
                // flag changes only while its SelectedChangeKey is 00.
                KeySettingsAndVersionModel keySettingsAndVersionModel = m_container.Resolve<KeySettingsAndVersionModel>("Keys & Key Settings");
                if(keySettingsAndVersionModel.SelectedChangeKey == "00")
                {
                    // The master-key flag is set to false only when an application other than the
                    // PICC is selected, that is, when this flag is true and IsPICCAppSelected is
                    // false. For example, selecting 112233 gives false. Selecting 000000, or
                    // clearing the selection, falls through and sets it to true.
                    if(IsAppSelected == true && IsAppSelected != null)
                    {
                        if (IsPICCAppSelected == false && IsPICCAppSelected != null)
                        {
                            keySettingsAndVersionModel.IsMasterKeyChangeKey = false;

                            return;
                        }
                    }
                    keySettingsAndVersionModel.IsMasterKeyChangeKey = true;
                }
            }
        }

        # endregion
        #region --- Public Methods ---

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion
        # region --- Commands ---

        /// <summary>
        /// Command that retrieves the application IDs from the card
        /// </summary>
        public ICommand Cmd_DESGetAppIDsCommand
        {
            get
            {
                return m_Cmd_GetAppIDsCommand ??
                       (m_Cmd_GetAppIDsCommand = new RelayCommand(ExecuteGetAppIDsCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESSelectAppCommand
        {
            get
            {
                return m_Cmd_SelectAppCommand ??
                       (m_Cmd_SelectAppCommand = new RelayCommand(ExecuteSelectAppCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Delete selecte app ID command
        /// </summary>
        public ICommand Cmd_DESDeleteAppCommand
        {
            get
            {
                return m_Cmd_DeleteAppCommand ??
                       (m_Cmd_DeleteAppCommand = new RelayCommand(ExecuteDeleteAppCommand, CanExecuteCommand));
            }
        }

        # endregion

        # region --- Private Methods ---

        private Boolean CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        /// Executes the GetAppIDsCommand by retrieving the IDs from the Provider by calling ExecuteDESFireCommand with the string "GetAppIDs"
        /// </summary>
        private void ExecuteGetAppIDsCommand(object arg)
        {
            // The list rebuild is queued, and the flag resets and the GetAppIDs publish below run
            // without waiting for it.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData input = new DesData();
                DesData output = m_provider.ExecuteDESFireCommand("GetAppIDs", input);

                int count = 0;
                // The rows are cleared even when the command fails, so a failed read leaves only
                // placeholder rows and no PICC row.
                DesPICCData.Clear();//Clear the data of the DesPICCData
                if (output.Status == 0)
                {
                    // clone is done since the vbscript keeps a single instance of the byte array going into the outputList
                    byte[] newArray = (byte[])(output.ArgumentMap["AppIDs"][0] as byte[]).Clone();
                    byte[] data = newArray;

                    // Here count is the byte count. After the PICC row is added, each 3
                    // consecutive bytes form one ID row, formatted with the asterisk mask.
                    count = newArray.Count();
                    int j = 0, num = 0;
                    DesPICCData.Add(new DESFirePICCData("000000", "NO"));
                    for (j = 0, num = 1; j < count; j += 3, num++)
                    {
                        byte[] id = new byte[3];
                        id[0] = data[j];
                        id[1] = data[j + 1];
                        id[2] = data[j + 2];
                        string appid = id.ByteArrayToString2(MaskType.ASTERISK);
                        DesPICCData.Add(new DESFirePICCData(appid, "NO"));
                    }
                }
                // count becomes the number of IDs, and placeholders pad the list up to 10 IDs. For
                // example, 6 bytes give 2 IDs and 8 placeholders, 11 rows in all; a failed read
                // leaves count at 0 and adds 10 placeholders.
                count /= 3;
                for (int i = count; i < 10; i++)
                {
                    DesPICCData.Add(new DESFirePICCData("??????", "??"));
                }
            }));
            // The PICC flag is cleared before IsAppSelected, so the setter sees both as false and
            // sets the master-key flag to true when the change key is 00.
            IsPICCAppSelected = false;
            IsAppSelected = false;
            m_eventAggregator.GetEvent<GetAppIDs>().Publish(new Object());
        }

        private void ExecuteSelectAppCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData input = new DesData();
                // Exactly one selected row is required; otherwise nothing is sent, though
                // GetAppSelectedEvent is still published.
                if (SelectedDesPICCData.Count == 1)
                {
                    // convert the string to byte[] array
                    byte[] value = HexStringConverter.StringToByteArray( SelectedDesPICCData[0].Block1, MaskType.ASTERISK);
                    var text = SelectedDesPICCData[0].Block1;

                    // AppId shows the row's converted bytes and is set before it is known whether
                    // the select succeeds.
                    AppId = value.ByteArrayToString(MaskType.ASTERISK);


                    // Only a 3-byte ID is sent; any other length skips the card call.
                    if (value.Count() == 3)
                    {
                        // A row whose text still contains ? is passed as the raw string tagged
                        // typeof(string). A real ID goes as bytes tagged typeof(byte[]), with the
                        // type as the second list entry.
                        if (text.Contains("?"))
                        {
                            input.ArgumentMap.Add("AppID", new List<object>() { text, typeof(string) });
                        }else
                        {
                            input.ArgumentMap.Add("AppID", new List<object>() { value, typeof(byte[]) });
                        }

                        // A status of 0 counts as success. Any other status leaves the YES/NO
                        // marks and both flags unchanged, although AppId has already been updated.
                        DesData output = m_provider.ExecuteDESFireCommand("SelectApp", input);

                        if (output.Status == 0)
                        {

                            // The previously selected row loses its YES mark. The field is null
                            // until the first successful select after construction.
                            if(CurSelectedDesPICCData != null)
                            {
                                CurSelectedDesPICCData[0].Value1 = "NO";
                            }

                            SelectedDesPICCData[0].Value1 = "YES";
                            // This stores the same list instance, so the next successful select
                            // can reset this row through it even after the UI replaces
                            // SelectedDesPICCData.
                            CurSelectedDesPICCData = SelectedDesPICCData ;


                            // The PICC flag is set before IsAppSelected so the setter sees the new
                            // level: 000000 yields master-key true, and any other ID yields false
                            // when the change key is 00.
                            if (text.Equals("000000"))
                            {
                                IsPICCAppSelected = true;

                            }
                            else
                            {
                                IsPICCAppSelected = false;
                            }


                            IsAppSelected = true;
                        }
                    }
                }
                // This is published inside the queued work after every attempt, whether or not the
                // select ran or succeeded.
                m_eventAggregator.GetEvent<GetAppSelectedEvent>().Publish(new Object());
            }));
        }

        private void ExecuteDeleteAppCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData input = new DesData();
                if (SelectedDesPICCData.Count == 1)
                {
                    // convert the string to byte[] array
                    byte[] value = HexStringConverter.StringToByteArray(SelectedDesPICCData[0].Block1, MaskType.ASTERISK);
                    var text = SelectedDesPICCData[0].Block1;
                    // The YES/NO mark is read before the call, so it still shows whether the row
                    // being deleted was the selected application.
                    var selectedAppValue = SelectedDesPICCData[0].Value1;



                    if (value.Count() == 3)
                    {

                        if (text.Contains("?"))
                        {
                            input.ArgumentMap.Add("AppID", new List<object>() { text, typeof(string) });
                        }
                        else
                        {
                            input.ArgumentMap.Add("AppID", new List<object>() { value, typeof(byte[]) });
                        }


                        
                        DesData output = m_provider.ExecuteDESFireCommand("DeleteApp", input);

                        if (output.Status == 0)
                        {
                            // Only deleting the selected application clears IsAppSelected.
                            // IsPICCAppSelected keeps its value, and deleting any other row leaves
                            // both flags as they are.
                            if(selectedAppValue.Contains("YES"))
                            {
                               
                                IsAppSelected = false;


                            }
                            // The toolbar model is resolved without a name. DeleteAppEventEV1 is
                            // published only when the deleted row's text matches the toolbar's
                            // selected-application text or its authenticated-to text.
                            DESFireToolBarModel toolBarModel = m_container.Resolve<DESFireToolBarModel>();

                            if (SelectedDesPICCData.Count != 0)
                            {
                                if (toolBarModel.SelAppSelectedtxt == SelectedDesPICCData[0].ToString() || toolBarModel.SelAuthTotxt == SelectedDesPICCData[0].ToString())
                                {
                                    m_eventAggregator.GetEvent<DeleteAppEventEV1>().Publish(new Object());
                                }
                            }
  
                            // The row is removed without adding a placeholder, so the list shrinks
                            // by one.
                            DesPICCData.Remove(SelectedDesPICCData[0]);
                        }
                    }
                }
            }));
          
        }

        /// <summary>
        /// The PICC flag is cleared first and then IsAppSelected, so the setter sees both as false
        /// and sets the master-key flag to true when the change key is 00.
        /// </summary>
        private void ClearDesAppSel(object arg)
        {
            IsPICCAppSelected = false;
            IsAppSelected = false;
        }

        #endregion
    }
}
