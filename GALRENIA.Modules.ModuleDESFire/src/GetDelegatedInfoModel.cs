/*
 * Queries delegated application info for one DAM slot. The hex DamSlotNo is converted and sent as
 * "EV2GetDelegatedInfo" through the provider on the dispatcher. On success, the bound collection
 * is replaced in place with one row of AID, slot version, quota limit and free blocks, all as hex.
 * Close-profile, activate-idle, RF-reset and field-off events reset the grid to one blank row, but
 * only while the navigator's module name contains DESFIRE. Only DamSlotNo is persisted.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using System.Collections.ObjectModel;
using ActionService;
using System.Windows.Threading;
using System.Threading;
using System.Windows;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class GetDelegatedInfoModel : BaseModel, IGetDelegatedInfoModel
    {
        #region Fields
                
        private IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private IProvider m_provider;
        /// <summary>
        /// Default slot text, converted from hex when the command runs.
        /// </summary>
        private string m_DamSlotNo = "0000";

        private ObservableCollection<DelInfoData> m_DelgtInfoData;
        private int m_SelectedDelIndex;
        private RelayCommand m_Cmd_DESGetDelegatedInfoCommand;

        #endregion

        #region Constructor

        public GetDelegatedInfoModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Get Delegated Info", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("Provider");

            //Initialize DelItems Collection
            m_DelgtInfoData = new ObservableCollection<DelInfoData>();
            // One blank row so the grid shows an empty line rather than nothing before the first
            // query.
            m_DelgtInfoData.Add(new DelInfoData("", "", "", ""));

            //Subscription to ClosePorfile Event to Clear Data
            this.m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesDelgtData, ThreadOption.UIThread, true);

            //Subscription to ModuelISoLayers Events to Clear Data
            this.m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearDesDelgtData, ThreadOption.UIThread, true);
            // As with the other subscriptions here, the handler runs on the UI thread, and the
            // third argument makes the event keep a strong reference to this model.
            this.m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesDelgtData, ThreadOption.UIThread, true);

            //Subscription to ModuleRWD Events to Clear Data
            this.m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesDelgtData, ThreadOption.UIThread, true);                      
        }

        #endregion

        #region Properties

        public ICommand Cmd_DESGetDelegatedInfoCommand
        {
            get
            {
                // Built once on first read. Its CanExecute asks the provider whether EV2 commands
                // can run.
                return m_Cmd_DESGetDelegatedInfoCommand ??
                    (m_Cmd_DESGetDelegatedInfoCommand = new RelayCommand(ExecuteGetDelegatedInfoCommand, CanExecuteCommand));               
            }
        }

        public ObservableCollection<DelInfoData> DelgtInfoData
        {
            get
            {
                return this.m_DelgtInfoData;
            }
            set
            {
                this.m_DelgtInfoData = value;
                Notify("DelgtInfoData");
            }
        }

        public string DamSlotNo
        {
            get
            {
                return this.m_DamSlotNo;
            }
            set
            {
                this.m_DamSlotNo = value;
                Notify("DamSlotNo");
            }
        }

        public int SelectedDelIndex
        {
            get
            {
                return m_SelectedDelIndex;
            }
            set
            {
                m_SelectedDelIndex = value;
                Notify("SelectedDelIndex");
            }
        }

        #endregion

        #region Methods

        private void ExecuteGetDelegatedInfoCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                delegate()
                {
                    //Create InputData
                    DesData inData = new DesData();

                    inData.ArgumentMap.Add("DAMSlot", new System.Collections.Generic.List<object>() { HexStringConverter.StringToByteArray(this.DamSlotNo, GALRENIA.Resources.MaskType.Hex), typeof(byte[]) });

                    //Execute Command
                    DesData outData = m_provider.ExecuteDESFireCommand("EV2GetDelegatedInfo", inData);

                    //Verify Status
                    if (outData.Status == 0)
                    {
                        // Rows change only on zero status with a non-null slot version. A zero
                        // status with a null version leaves the collection untouched.
                        if (outData.ArgumentMap["DamSlotVer"][0] != null)
                        {
                            // Clears the existing collection in place, so bound views receive
                            // Clear and Add changes rather than a new collection.
                            DelgtInfoData.Clear();
                            // Unboxing requires the stored value to be a boxed byte.
                            byte tDamSlotVer = (byte)outData.ArgumentMap["DamSlotVer"][0];
                            byte[] tQuotaLimit = (byte[])(outData.ArgumentMap["QuotaLimit"][0] as byte[]).Clone();
                            byte[] tFreeBlocks = (byte[])(outData.ArgumentMap["FreeBlocks"][0] as byte[]).Clone();
                            byte[] tAid = (byte[])(outData.ArgumentMap["Aid"][0] as byte[]).Clone();
                            string DamSlotVer = HexStringConverter.ByteToString2(tDamSlotVer, GALRENIA.Resources.MaskType.Hex);
                            string sQuotaLimit = HexStringConverter.ByteArrayToString2(tQuotaLimit, GALRENIA.Resources.MaskType.Hex);
                            string sFreeBlocks = HexStringConverter.ByteArrayToString2(tFreeBlocks, GALRENIA.Resources.MaskType.Hex);
                            string sAid = HexStringConverter.ByteArrayToString2(tAid, GALRENIA.Resources.MaskType.Hex);
                            // Exactly one row results, with constructor order AID, slot version,
                            // quota limit, free blocks.
                            DelgtInfoData.Add(new DelInfoData(sAid, DamSlotVer, sQuotaLimit, sFreeBlocks));
                        }
                    }
                    else
                    {
                        // A failed status leaves zero rows, unlike the single blank row used by
                        // the reset handler.
                        DelgtInfoData.Clear();
                    }
                    // Selection returns to the first row in every outcome.
                    this.SelectedDelIndex = 0;
                    
                }));
        }

        private void ClearDesDelgtData(object arg)
        {
            // Check for DESFire only
            if (NavigatorModule.moduleName != null)
            {
                // Example: a module name of "ModuleDESFire" upper-cases to "MODULEDESFIRE" and
                // matches, so the case of the name does not matter.
                if (NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
                {
                    // Assigning a new collection goes through the setter and raises DelgtInfoData,
                    // so bindings pick up the replacement.
                    this.DelgtInfoData = new ObservableCollection<DelInfoData>();
                    this.DelgtInfoData.Add(new DelInfoData("", "", "", ""));
                }
            }
        }

        public override void Execute()
        {
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }

        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Only the slot number is saved; query results are not.
                formatter.Serialize(stream, DamSlotNo);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Assigned through the property so the view is notified of the restored slot.
                DamSlotNo = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }

        }

        #endregion
    }
}
