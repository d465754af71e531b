/*
 * Backs a screen that sends the SAM "change key entry offline" and "disable key entry offline"
 * commands through a provider resolved from the Unity container. The constructor fills a list of
 * 128 hex key numbers and a one-entry cryptogram list. The view binds to these lists and to eight
 * nullable flags, and each setter raises a change notification. The two commands are built on
 * first read and are enabled by whatever the provider reports. Each one queues its work on the
 * dispatcher, converts the selected hex strings to bytes and packs them by name into a SamData
 * argument map. Serialize and Deserialize write and read the same eleven values in one fixed
 * order.
 */
using System.Runtime.Serialization;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;


namespace GALRENIA.Modules.ModuleSam
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;
    using static BraviNor.Hal.SamAV2;
    using ActionService;
    using Resources;


    public class OfflineChangeDisableKeyModel : BaseModel, IOfflineChangeDisableKeyModel
    {
        /// <summary>
        /// Every SAM call and every can-execute check goes through this provider, which is resolved
        /// once under the name "SAMProvider".
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// The flags start as false rather than null because the change-key command reads .Value on
        /// each one, and .Value on a null flag throws InvalidOperationException when the command
        /// runs.
        /// </summary>
        private Nullable<bool> m_SenderVersionSeparately = false;
        private Nullable<bool> m_UpdateDFKeyAndAID = false;
        private Nullable<bool> m_UpdateCEKnumberAndVersion = false;
        private Nullable<bool> m_UpdateKeyA = false;
        private Nullable<bool> m_UpdateKeyB = false;
        private Nullable<bool> m_UpdateKeyC = false;
        private Nullable<bool> m_UpdateReferenceNumberKUC = false;
        private Nullable<bool> m_UpdateConfigurationSet = false;

        private ObservableCollection<string> m_keyNumbers;
        private string m_selectedKey;

        private ObservableCollection<string> m_OfflineCryptogramList;
        private string m_SelectedOfflineCryptogram;
        
        /// <summary>
        /// Stays null until the matching ICommand property is first read.
        /// </summary>
        private GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_Cmd_SAM_ChangeKeyEntryOfflineCommand;
        private GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_Cmd_SAM_DisableKeyEntryOfflineCommand;

        
        public OfflineChangeDisableKeyModel(IUnityContainer container)
            : base("OfflineChangeDisableKey", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            /** prepare key number values for view **/
            const byte numberOfKeys = 128;
            m_keyNumbers = new ObservableCollection<string>();
            // The bound is the int 127, so idx stops at 128 and never wraps around as a byte; idx
            // 10, for example, becomes "0x0A".
            for (byte idx = 0x0; idx <= numberOfKeys - 1; idx++)
            {
                m_keyNumbers.Add(string.Format("0x{0:X2}", idx));
            }

            /** prepare single key selector **/
            m_selectedKey = m_keyNumbers.First();


            // prepeare property for offline cryptogram
            m_OfflineCryptogramList = new ObservableCollection<String> {"0x00"};
            // "0x00" is the only starting entry; Deserialize can replace the whole list.
            m_SelectedOfflineCryptogram = m_OfflineCryptogramList.First();


            // Both command handlers use this mask when converting the selected cryptogram string
            // to bytes.
            OfflineCryptogramMask = MaskType.TwoHexValue;
        }

        

        public ObservableCollection<string> KeyNumbers
        {
            get { return m_keyNumbers; }
            set
            {
                m_keyNumbers = value;
                Notify("KeyNumbers");
            }
        }

        /// <summary>
        /// Nothing validates the value here; the command handlers parse it with the TwoHexValue
        /// mask when they run.
        /// </summary>
        public string SelectedKeyNumber
        {
            get { return m_selectedKey; }
            set
            {
                m_selectedKey = value;
                Notify("SelectedKeyNumber");
            }
        }

        public ObservableCollection<string> OfflineCryptogramList
        {
            get { return m_OfflineCryptogramList; }
            set
            {
                m_OfflineCryptogramList = value;
                Notify("OfflineCryptogramList");
            }
        }

        public string SelectedOfflineCryptogram
        {
            get { return m_SelectedOfflineCryptogram; }
            set
            {
                m_SelectedOfflineCryptogram = value;
                Notify("SelectedOfflineCryptogram");
            }
        }

        

        public Nullable<bool> SenderVersionSeparately
        {
            get { return m_SenderVersionSeparately; }
            set
            {
                m_SenderVersionSeparately = value;
                Notify("SenderVersionSeparately");
            }
        }

        public Nullable<bool> UpdateDFKeyAndAID
        {
            get { return m_UpdateDFKeyAndAID; }
            set
            {
                m_UpdateDFKeyAndAID = value;
                Notify("UpdateDFKeyAndAID");
            }
        }

        public Nullable<bool> UpdateCEKnumberAndVersion
        {
            get { return m_UpdateCEKnumberAndVersion; }
            set
            {
                m_UpdateCEKnumberAndVersion = value;
                Notify("UpdateCEKnumberAndVersion");
            }
        }

        public Nullable<bool> UpdateKeyA
        {
            get { return m_UpdateKeyA; }
            set
            {
                m_UpdateKeyA = value;
                Notify("UpdateKeyA");
            }
        }

        public Nullable<bool> UpdateKeyB
        {
            get { return m_UpdateKeyB; }
            set
            {
                m_UpdateKeyB = value;
                Notify("UpdateKeyB");
            }
        }

        public Nullable<bool> UpdateKeyC
        {
            get { return m_UpdateKeyC; }
            set
            {
                m_UpdateKeyC = value;
                Notify("UpdateKeyC");
            }
        }

        public Nullable<bool> UpdateReferenceNumberKUC
        {
            get { return m_UpdateReferenceNumberKUC; }
            set
            {
                m_UpdateReferenceNumberKUC = value;
                Notify("UpdateReferenceNumberKUC");
            }
        }

        public Nullable<bool> UpdateConfigurationSet
        {
            get { return m_UpdateConfigurationSet; }
            set
            {
                m_UpdateConfigurationSet = value;
                Notify("UpdateConfigurationSet");
            }
        }



        public ICommand Cmd_SAM_ChangeKeyEntryOfflineCommand
        {
            get
            {
                // The ?? creates the command once and then returns the same instance, so every
                // binding shares one command and one CanExecute source.
                return m_Cmd_SAM_ChangeKeyEntryOfflineCommand ??
                       (m_Cmd_SAM_ChangeKeyEntryOfflineCommand = new RelayCommand(
                           ExecuteCmd_SAM_ChangeKeyEntryOfflineCommand,
                           CanExecuteCommand
                           ));
            }
        }

        public ICommand Cmd_SAM_DisableKeyEntryOfflineCommand
        {
            get
            {
                return m_Cmd_SAM_DisableKeyEntryOfflineCommand ??
                       (m_Cmd_SAM_DisableKeyEntryOfflineCommand = new RelayCommand(
                           ExecuteCmd_SAM_DisableKeyEntryOfflineCommand,
                           CanExecuteCommand
                           ));
            }
        }

        public MaskType OfflineCryptogramMask { get; set; }

        #region MODEL


        /// <summary>
        /// Left empty; the SAM work runs through the two command handlers instead.
        /// </summary>
        public override void Execute()
        {

        }

        /// <summary>
        /// Shared by both commands; the result comes straight from the provider, so both buttons
        /// are enabled or disabled together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_SAM_ChangeKeyEntryOfflineCommand(object arg)

        {
            // BeginInvoke only queues the delegate, so this handler returns before the SAM command
            // is sent. The selected key, flags and cryptogram are read when the delegate runs, not
            // when the command was invoked.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart) (() =>
                {
                    // byte
                    var keyNumber = HexStringConverter.StringToByte(SelectedKeyNumber, MaskType.TwoHexValue);

                    // get pro/mas
                    var proMas = new ChangeKeyEntry_ProMas();
                    // Each nullable flag is copied into the matching ProMas field;
                    // SenderVersionSeparately feeds keyVersionsSentSeparately.
                    proMas.keyVersionsSentSeparately = SenderVersionSeparately.Value;
                    proMas.updateDFAid_DFKeyNo = UpdateDFKeyAndAID.Value;
                    proMas.updateKeyNoCEK_KeyVCEK = UpdateCEKnumberAndVersion.Value;
                    proMas.updateKeyVa = UpdateKeyA.Value;
                    proMas.updateKeyVb = UpdateKeyB.Value;
                    proMas.updateKeyVc = UpdateKeyC.Value;
                    proMas.updateRefNoKUC = UpdateReferenceNumberKUC.Value;
                    proMas.updateSET_ExtSET = UpdateConfigurationSet.Value;

                    // get cryptogram
                    var cryptogram = HexStringConverter.StringToByteArray(SelectedOfflineCryptogram,
                                                                          OfflineCryptogramMask);


                    var samData = new SamData();
                    // Each entry maps an argument name to a two-item list: the value, then its
                    // Type.
                    samData.ArgumentMap.Add("KeyNo", new List<Object> {keyNumber, typeof (byte)});
                    samData.ArgumentMap.Add("ProMas", new List<Object> {proMas, typeof (ChangeKeyEntry_ProMas)});
                    samData.ArgumentMap.Add("OfflineCryptogram", new List<Object> {cryptogram, typeof (byte[])});

                    // execute SAM command
                    m_provider.ExecuteSamCommand("SAM_ChangeKeyEntryOffline", samData);
                }));
        }

        /// <summary>
        /// Disabling a key sends only the key number and the cryptogram; the eight ProMas flags are
        /// not used here.
        /// </summary>
        private void ExecuteCmd_SAM_DisableKeyEntryOfflineCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart) (() =>
                {
                    // byte
                    var keyNumber = HexStringConverter.StringToByte(SelectedKeyNumber, MaskType.TwoHexValue);
                    // Uses the same conversion and mask as the change-key command.
                    var cryptogram = HexStringConverter.StringToByteArray(SelectedOfflineCryptogram,
                                                                          OfflineCryptogramMask);

                    var samData = new SamData();
                    samData.ArgumentMap.Add("KeyNo", new List<Object> {keyNumber, typeof (byte)});
                    samData.ArgumentMap.Add("OfflineCryptogram", new List<Object> {cryptogram, typeof (byte[])});

                    m_provider.ExecuteSamCommand("SAM_DisableKeyEntryOffline", samData);
                }));
        }

        
        /// <summary>
        /// Reads values in exactly the order Serialize writes them: key number, the eight flags,
        /// the cryptogram list, then the selected cryptogram. The flag order differs from the order
        /// the fields are declared in. Each value goes through its property setter, so the view is
        /// notified. KeyNumbers is not stored because the constructor rebuilds it.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                SelectedKeyNumber = (string) formatter.Deserialize(stream);

                // The casts accept null, but a stored null flag would make the change-key command
                // throw when it reads .Value.
                UpdateKeyA = (Boolean?)formatter.Deserialize(stream);
                UpdateKeyB = (Boolean?)formatter.Deserialize(stream);
                UpdateKeyC = (Boolean?)formatter.Deserialize(stream);
                UpdateDFKeyAndAID = (Boolean?)formatter.Deserialize(stream);
                UpdateCEKnumberAndVersion = (Boolean?)formatter.Deserialize(stream);
                SenderVersionSeparately = (Boolean?)formatter.Deserialize(stream);
                UpdateReferenceNumberKUC = (Boolean?)formatter.Deserialize(stream);
                UpdateConfigurationSet = (Boolean?)formatter.Deserialize(stream);

                // The list is restored before its selection, so the selected string can be one of
                // the restored entries.
                OfflineCryptogramList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedOfflineCryptogram = (string) formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // The bare throw rethrows the same exception with its stack trace unchanged.
                throw;
            }
        }

        /// <summary>
        /// The write order here must match the read order in Deserialize one for one, and a new
        /// value must be added at the same position in both methods.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, UpdateKeyA);
                formatter.Serialize(stream, UpdateKeyB);
                formatter.Serialize(stream, UpdateKeyC);
                formatter.Serialize(stream, UpdateDFKeyAndAID);
                formatter.Serialize(stream, UpdateCEKnumberAndVersion);
                formatter.Serialize(stream, SenderVersionSeparately);
                formatter.Serialize(stream, UpdateReferenceNumberKUC);
                formatter.Serialize(stream, UpdateConfigurationSet);
                formatter.Serialize(stream, OfflineCryptogramList);
                formatter.Serialize(stream, SelectedOfflineCryptogram);
            }
            catch (Exception)
            {
                // Rethrows any formatter error unchanged, so the caller sees the original
                // exception.
                throw;
            }
        }

        #endregion
    }
}
