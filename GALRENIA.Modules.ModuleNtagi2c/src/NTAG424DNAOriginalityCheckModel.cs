/*
 * Reads an originality signature from an NTAG424DNA tag and verifies it against a selected public
 * key, showing the result as a brush color. Two lazily built commands are enabled only while the
 * Ntagi2c provider allows commands, and both queue their work on the dispatcher. The read stores
 * the raw bytes in Signature and a three-line hex view in ReadSignatureData. The verify sends UID,
 * Signature, key and curve name to the provider. Event subscriptions keep UID current: it is set
 * from the ISO layer provider when a card becomes active and emptied on RF reset, profile close or
 * field off.
 */
using System;
using System.Linq;
using System.Text;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.Events;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Windows.Input;
using System.Threading;

using System.Windows;
using System.Windows.Threading;

using System.Windows.Controls;
using System.Security.Permissions;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.Menu.Core;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

using System.IO;
using System.Runtime.Serialization;
using ActionService;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.Menu;
using System.Windows.Media;

using GALRENIA.Log;
using GALRENIA.History;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public class NTAG424DNAOriginalityCheckModel : BaseModel, INTAG424DNAOriginalityCheckModel
    {


        #region Private Fields

        /// <summary>
        /// Resolved by name in the constructor; it runs the read and verify commands and decides
        /// whether they can execute.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so that UpdateUID can resolve the ISO layer provider at each activation.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        #region Logging
        /// <summary>
        /// Flags saved in the constructor and by EnableDisableHistoryLog; RevertHistoryLogStatus
        /// writes them back to the singletons.
        /// </summary>
        private bool IsEnableLogging;

        #endregion

        #region History
        private bool IsEnableHistory;

        #endregion History

        /// <summary>
        /// The constructor seeds one entry and selects it, so PublicKeySelectedValue starts
        /// non-null.
        /// </summary>
        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;

        /// <summary>
        /// Hex text of the last read, one line per slice; Clear empties it when a read fails.
        /// Serialize below writes only the selected key.
        /// </summary>
        [NonSerialized]
        private string m_ReadSignatureData;
        /// <summary>
        /// Hex UID of the active card; the empty string after reset events makes verification skip
        /// the provider call.
        /// </summary>
        private string m_UID;
        /// <summary>
        /// Transparent when no result is shown, Green for a zero verify status, Red for a non-zero
        /// one.
        /// </summary>
        private SolidColorBrush m_VerificationStatus;
        /// <summary>
        /// Copy of the provider's bytes from the last successful read; set to null after a failed
        /// read.
        /// </summary>
        private byte[] m_Signature;

        /// <summary>
        /// Each command is created on first access of its property and reused afterwards.
        /// </summary>
        private RelayCommand m_Cmd_ReadSignature;
        private RelayCommand m_Cmd_VerifySignature;

        /// <summary>
        /// Guards add and remove of KeyStoreChanged so that concurrent subscribers don't overwrite
        /// each other's delegate updates.
        /// </summary>
        private readonly object m_eventLock = new object();

        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add { lock (m_eventLock) { m_KeyStoreChanged += value; } }

            remove { lock (m_eventLock) { m_KeyStoreChanged -= value; } }
        }
        #endregion Private Fields

        #region Public Consturctor
        /// <summary>
        /// Resolving "Ntagi2cProvider" here means construction fails if the container holds no such
        /// registration.
        /// </summary>
        public NTAG424DNAOriginalityCheckModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Read/Verify Signature ", container)
        {

            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            //Populate the public key data
            m_PublicKeyList = new ObservableCollection<string>();
            //EC2020-642
            m_PublicKeyList.Add("048A9B380AF2EE1B98DC417FECC263F8449C7625CECE82D9B916C992DA209D68422B81EC20B65A66B5102A61596AF3379200599316A00A1410");
            //set the default selected value as the first element from list.
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            // Starts with no verification result shown.
            m_VerificationStatus = Brushes.Transparent;

            // Read current Enable Loging
            IsEnableLogging = SingletonLogger.Instance.EnableLoging;
            // Read current Enable History Log
            IsEnableHistory = SingletonHistory.Instance.EnableHistory;

            // Handlers run on the UI thread, and the final true keeps a strong reference, so the
            // model keeps receiving these events.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(UpdateUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);

            // Closing the profile and switching the field off also drop the UID, so a later verify
            // cannot use an old card's UID.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);
        }

        #endregion Public Consturctor

        /// <summary>
        /// CanExecute asks the provider each time it is queried, so the button state follows
        /// provider readiness.
        /// </summary>
        public ICommand Cmd_ReadSignatureCommand
        {
            get 
            {
                if (m_Cmd_ReadSignature == null)
                {
                    m_Cmd_ReadSignature = new RelayCommand(new Action<object>(ExecuteReadSignatureCommand), new Predicate<object>(CanExecuteCommand));
                }
                return m_Cmd_ReadSignature;
            }
        }
        public ICommand Cmd_VerifySignatureCommand
        {
            get 
            {
                if (m_Cmd_VerifySignature == null)
                {
                    m_Cmd_VerifySignature = new RelayCommand(new Action<object>(ExecuteVerifySignatureCommand), new Predicate<object>(CanExecuteCommand));
                }
                return m_Cmd_VerifySignature;
            }
        }

        #region Model Override
        /// <summary>
        /// Empty; the work runs through the two commands.
        /// </summary>
        public override void Execute()
        {
        }
        #endregion

        #region Public Properties
        public ObservableCollection<string> PublicKeyList
        {
            get { return m_PublicKeyList; }
            set
            {
                m_PublicKeyList = value;
                Notify("PublicKey");
            }
        }

        public string PublicKeySelectedValue
        {
            get { return m_PublicKeySelectedValue; }
            set
            {
                m_PublicKeySelectedValue = value;
                Notify("PublicKeySelectedValue");
            }
        }

        public string ReadSignatureData
        {
            get { return m_ReadSignatureData; }
            set
            {
                m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }
        }

        public string UID
        {
            get { return m_UID; }
            set
            {
                m_UID = value;
                Notify("UID");
            }
        }

        public SolidColorBrush VerificationStatus
        {
            get { return m_VerificationStatus; }
            set
            {
                m_VerificationStatus = value;
                Notify("VerificationStatus");
            }
        }

        public Byte[] Signature
        {
            get { return m_Signature; }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }
        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// With Signature null, the verify command skips the provider call, so a failed read leaves
        /// no stale signature to check.
        /// </summary>
        private void Clear()
        {
            //Clear signature field
            ReadSignatureData = string.Empty;
            Signature = null;
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }
        private void ClearSignature(object obj)
        {

        }

        /// <summary>
        /// Restores the flags from the constructor or from the latest EnableDisableHistoryLog call.
        /// </summary>
        private void RevertHistoryLogStatus()
        {
            //Revert logging to original state
            SingletonLogger.Instance.EnableLoging = IsEnableLogging;
            // Enable History Log  to original state
            SingletonHistory.Instance.EnableHistory = IsEnableHistory;
        }

        /// <summary>
        /// The flags must be saved before both are switched off; otherwise RevertHistoryLogStatus
        /// would restore the disabled state.
        /// </summary>
        private void EnableDisableHistoryLog(bool p)
        {
            // Read current Enable Loging
            IsEnableLogging = SingletonLogger.Instance.EnableLoging;
            // Read current Enable History Log
            IsEnableHistory = SingletonHistory.Instance.EnableHistory;

            //Disable Logging
            SingletonLogger.Instance.EnableLoging = false;
            // Disable History Log  to original state
            SingletonHistory.Instance.EnableHistory = false;
        }

        private Boolean CallRfReset()
        {

            return true;
        }

        private void ClearISODataContainer()
        {

        }
        #endregion Private Methods

        #region Command Handlers
        private void ExecuteReadSignatureCommand(object arg)
        {
            // Queued at Normal priority, so the command returns before the card is read.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                //Clear Verification Status
                VerificationStatus = Brushes.Transparent;

                // The read takes no arguments, so an empty data object is sent.
                Ntagi2cData param = new Ntagi2cData();
                Ntagi2cData ret = m_provider.ExecuteNtagi2cCommand("NTAG424DNA Read Signature", param);

                // Status 0 counts as success, and the Data entry is looked up only then because &&
                // short-circuits.
                if ((ret.Status == 0) && ret.ArgumentMap["Data"][0] != null)
                {
                    // Slicing works on a copy and Signature gets its own copy. The data must hold
                    // at least 56 bytes (16 + 16 + 24), or the copies below throw.
                    Byte[] readsignature = (Byte[])(((Byte[])(ret.ArgumentMap["Data"][0]) as Byte[]).Clone());

                    //Ref ticket id  965149 eu version
                    Signature = (Byte[])(((Byte[])(ret.ArgumentMap["Data"][0]) as Byte[]).Clone());

                    Byte[] rndUid = new Byte[16];
                    Byte[] aChallengeRsp = new Byte[16];
                    Byte[] SIGw24 = new Byte[24];

                    // Bytes 0–15 go to rndUid, 16–31 to aChallengeRsp and 32–55 to SIGw24; any
                    // bytes past 55 are not shown.
                    Array.Copy(readsignature, rndUid, 16);
                    Array.Copy(readsignature, 16, aChallengeRsp, 0, 16);
                    Array.Copy(readsignature, 32, SIGw24, 0, 24);

                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(HexStringConverter.ByteArrayToString2(rndUid, MaskType.Uid) + "\n");
                    sb.AppendFormat(HexStringConverter.ByteArrayToString2(aChallengeRsp, MaskType.Uid) + "\n");
                    sb.AppendFormat(HexStringConverter.ByteArrayToString2(SIGw24, MaskType.Uid));

                    ReadSignatureData = sb.ToString();
                }
                else
                {
                    // A non-zero status or missing data wipes both the text and Signature.
                    Clear();
                }
            });
        }

        private void ExecuteVerifySignatureCommand(object arg)
        {
            // The argument map gets UID, Signature, PublicKey and CurveName entries, each a list
            // of a value and its type, with null standing for missing input.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                Ntagi2cData param = new Ntagi2cData();
                Byte[] newPublicKey = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.Uid);

                // The empty string set by ClearUID lands here too, so after a field off the UID
                // entry holds null.
                if (UID == null || string.IsNullOrWhiteSpace(UID))
                {
                    param.ArgumentMap.Add("UID", new List<object> { null, typeof(Byte[]) });
                }
                else
                {
                    param.ArgumentMap.Add("UID", new List<object> { HexStringConverter.StringToByteArray(UID, MaskType.Uid), typeof(Byte[]) });
                }

                if (Signature == null)
                {
                    param.ArgumentMap.Add("Signature", new List<object> { null, typeof(Byte[]) });
                }
                else
                {
                    param.ArgumentMap.Add("Signature", new List<object> { Signature, typeof(Byte[]) });
                }

                param.ArgumentMap.Add("PublicKey", new List<object> { newPublicKey, typeof(Byte[]) });

                // The curve is fixed to secp224r1 for every verify.
                param.ArgumentMap.Add("CurveName", new List<object> { "secp224r1", typeof(String) });

                // The provider is called only when a signature has been read and a UID is present;
                // otherwise nothing changes, VerificationStatus included.
                if (Signature != null && newPublicKey != null && ((Byte[])param.ArgumentMap["UID"][0] != null))
                {
                    // Call verify signature
                    Ntagi2cData ret = m_provider.ExecuteNtagi2cCommand("NTAG424DNA Verify Signature", param);
                    // A color is set only when ErrorMessage is non-null and differs from the
                    // missing-library text; a null ErrorMessage also takes the else branch.
                    if (ret.ErrorMessage != null && !ret.ErrorMessage.Equals("libeay32.dll not found"))
                    {
                        if (ret.Status != 0)
                        {
                            VerificationStatus = Brushes.Red;
                        }
                        else
                        {
                            VerificationStatus = Brushes.Green;
                        }
                    }
                    else
                    {
                        // CodeBase is a URI, so CODE_BASE_PREFIX_LENGTH leading characters are
                        // removed below to leave a file system directory for the library path.
                        string codeBaseDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                        string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                        string libraryPath = appDirectory + "\\libeay32.dll";
                        System.Windows.MessageBox.Show(libraryPath + " not found." + "\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                    }
                }
            });
        }

        /// <summary>
        /// The ISO layer provider is resolved by name at each activation, and SelectedUid is
        /// formatted as hex; the verify command converts that hex back to bytes.
        /// </summary>
        private void UpdateUID(Object obj)
        {
            ModuleISOlayers.IProvider provider = m_container.Resolve<ModuleISOlayers.IProvider>("Provider");
            UID = HexStringConverter.ByteArrayToString2(provider.SelectedUid, MaskType.Uid);
        }

        /// <summary>
        /// Empty rather than null; the verify command treats both the same.
        /// </summary>
        private void ClearUID(Object obj)
        {
            UID = "";
        }
        #endregion Command Handlers

        #region Persistency
        /// <summary>
        /// Writes one string only, so Deserialize must read exactly one string; formatter
        /// exceptions reach the caller unchanged.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                //!Serialize the last access public key value
                formatter.Serialize(stream, PublicKeySelectedValue);
            }
            catch (Exception)
            {
                throw;
            }
        }
        

        /// <summary>
        /// Reads back the single string from Serialize and selects it; the value is not checked
        /// against PublicKeyList.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                PublicKeySelectedValue = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion Persistency
    }
}
