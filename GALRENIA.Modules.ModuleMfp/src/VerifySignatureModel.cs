/*
 * Reads a card's originality signature through the "Mfp Provider" and checks it against a chosen
 * public key, showing the results in bindable properties. The constructor registers handlers for
 * reader events that set or clear a one-byte authentication flag, and that flag goes into each
 * signature read. Reading stores the raw signature and a three-line hex view of it. Verifying
 * needs that stored signature, the UID currently selected in the "Provider" registered by the
 * ISO-layers module, and the selected key. Both commands queue their work on the dispatcher, so
 * the shared fields are only changed on that thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Log;
using GALRENIA.History;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using System.Reflection;
using System.IO;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Setters on the bindable properties call Notify with a property name so bound views refresh.
    /// Execute, Serialize and Deserialize do nothing here.
    /// </summary>
    public class VerifySignatureModel : BaseModel, IVerifySignatureModel
    {
        /// <summary>
        /// Text shown in VerifySigStatus once a verify call returns a status.
        /// </summary>
        private const string FAIL_MSG = "Result: FAIL";
        private const string PASS_MSG = "Result: PASS";

        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Holds the logger and history switches read at construction, so RevertHistoryLogStatus
        /// can restore them later.
        /// </summary>
        private bool IsEnableLogging = false;
        private bool IsEnableHistory = false;

        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;
        private string m_ReadSignatureData;
        private byte[] m_Signature;
        private string m_VerifySigStatus = "";
        [NonSerialized]
        private System.Windows.Visibility m_SigStatusVis = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// Set to 0x01 after a RATS/PPS event and back to 0x00 after idle, RF reset or field-off.
        /// It is sent as "Layer4AuthState" with each read.
        /// </summary>
        private byte Layer4Authentication = 0;

        private RelayCommand m_ReadSignatureCommand;
        private RelayCommand m_VerifySignatureCommand;

        public VerifySignatureModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Originality Check", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Named registration; every command check and card call in this class goes through
            // this provider.
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");

            m_PublicKeyList = new ObservableCollection<string>();
            // The list holds one hex-encoded key, which the next line preselects. Verification
            // converts whichever string is selected into bytes.
            m_PublicKeyList.Add("044409ADC42F91A8394066BA83D872FB1D16803734E911170412DDF8BAD1A4DADFD0416291AFE1C748253925DA39A5F39A1C557FFACD34C62E");
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            IsEnableLogging = SingletonLogger.Instance.EnableLoging;
            IsEnableHistory = SingletonHistory.Instance.EnableHistory;

            // The third argument keeps a strong reference to the handler, so these subscriptions
            // last as long as the event aggregator, not just while the view holds the model.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ReSetLayer3Authentication, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ReSetLayer3Authentication, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ReSetLayer3Authentication, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RATSPPSEvent>().Subscribe(SetLayer4Authentication, ThreadOption.UIThread, true);
        }
        #region Public Method
        /// <summary>
        /// The command is created on first access and then reused. Its enabled state comes from the
        /// provider, not from this model.
        /// </summary>
        public ICommand Cmd_ReadSignatureCommand
        {
            get
            {
                if (m_ReadSignatureCommand == null)
                {
                    m_ReadSignatureCommand = new RelayCommand(ExecuteCmd_ReadSignatureCommand, CanExecuteCommand);
                }
                return m_ReadSignatureCommand;
            }
        }

        public ICommand Cmd_VerifySignatureCommand
        {
            get
            {
                if (m_VerifySignatureCommand == null)
                {
                    m_VerifySignatureCommand = new RelayCommand(ExecuteVerifySignatureCommand, CanExecuteCommand);
                }
                return m_VerifySignatureCommand;
            }
        }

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

        public string VerifySigStatus
        {
            get { return m_VerifySigStatus; }
            set
            {
                m_VerifySigStatus = value;
                Notify("VerifySigStatus");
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
        public override void Execute()
        {
            return;
        }

        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Only SetSigVerifyStatus sets this. It hides the result while a new read runs and shows
        /// it once a verify call returns a usable message.
        /// </summary>
        public System.Windows.Visibility SigStatusVis
        {
            get { return m_SigStatusVis; }
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        private void SetSigVerifyStatus(bool status)
        {
            if (status)
            {
                SigStatusVis = System.Windows.Visibility.Visible;
            }
            else
            {
                SigStatusVis = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The raw bytes from the last good read. Clear sets it to null, and verification skips the
        /// provider call while it is null.
        /// </summary>
        public byte[] Signature
        {
            get { return m_Signature; }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }

        /// <summary>
        /// Both commands share this check.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        /// <summary>
        /// Runs when a read fails, so an old signature cannot be verified against a new card.
        /// </summary>
        private void Clear()
        {
            ReadSignatureData = string.Empty;
            Signature = null;
        }

        private void ReSetLayer3Authentication(object obj)
        {
            Layer4Authentication = 0x00;
        }

        private void SetLayer4Authentication(object obj)
        {
            Layer4Authentication = 0x01;
        }

        /// <summary>
        /// Writes back the switch values last saved in the fields above.
        /// </summary>
        private void RevertHistoryLogStatus()
        {
            SingletonLogger.Instance.EnableLoging = IsEnableLogging;
            SingletonHistory.Instance.EnableHistory = IsEnableHistory;
        }

        /// <summary>
        /// Saves the current switches, then turns logging and history off. The parameter is not
        /// read.
        /// </summary>
        private void EnableDisableHistoryLog(bool p)
        {
            IsEnableLogging = SingletonLogger.Instance.EnableLoging;
            IsEnableHistory = SingletonHistory.Instance.EnableHistory;
            SingletonLogger.Instance.EnableLoging = false;
            SingletonHistory.Instance.EnableHistory = false;
        }

        private bool CallRfReset()
        {
            return true;
        }

        private void ClearISODataContainer()
        {
        }
        
        /// <summary>
        /// Posts the read to the dispatcher and returns at once. The result only shows up when the
        /// queued delegate runs.
        /// </summary>
        private void ExecuteCmd_ReadSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                // Hides the previous PASS/FAIL text before any new data arrives.
                SetSigVerifyStatus(false);

                MfpData data = new MfpData();

                // Each argument is a two-item list holding the value and its type. The same shape
                // is used for the verify arguments.
                data.ArgumentMap.Add("Layer4AuthState",
                                     new System.Collections.Generic.List<object> {Layer4Authentication, typeof (byte)});

                MfpData result = m_provider.ExecuteMfpCommand("Read Signature", data);

                // A status of 0 counts as success. Any other status, or a null data entry, clears
                // the previous read.
                if (result.Status == 0 && result.ArgumentMap["Data"][0] != null)
                {
                    // Both copies are clones, so later changes to the provider's array do not
                    // affect them.
                    var temp = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();

                    Signature = (byte[])(result.ArgumentMap["Data"][0] as byte[]).Clone();

                    // The data is split into 16, 16 and 24 bytes, so it must be at least 56 bytes
                    // long or Array.Copy throws. For example, bytes 0–15 become the first line,
                    // bytes 16–31 the second and bytes 32–55 the third.
                    byte[] r1 = new byte[16];
                    byte[] r2 = new byte[16];
                    byte[] s = new byte[24];

                    Array.Copy(temp, r1, 16);
                    Array.Copy(temp, 16, r2, 0, 16);
                    Array.Copy(temp, 32, s, 0, 24);

                    // Each part becomes its own hex line, separated by "\n", for
                    // ReadSignatureData.
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    builder.AppendFormat(HexStringConverter.ByteArrayToString2(r1, GALRENIA.Resources.MaskType.Show) + "\n");
                    builder.AppendFormat(HexStringConverter.ByteArrayToString2(r2, GALRENIA.Resources.MaskType.Show) + "\n");
                    builder.AppendFormat(HexStringConverter.ByteArrayToString2(s, GALRENIA.Resources.MaskType.Show));
                    ReadSignatureData = builder.ToString();
                }
                else
                {
                    Clear();
                }
            });
        }

        /// <summary>
        /// Sends the stored signature, the selected UID and the public key to "Verify Signature",
        /// also queued on the dispatcher.
        /// </summary>
        private void ExecuteVerifySignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                MfpData data = new MfpData();

                byte[] ComPubKey = null;

                // The key is parsed from its hex text each time, so changing
                // PublicKeySelectedValue affects the next verify.
                byte[] pubKey = HexStringConverter.StringToByteArray(PublicKeySelectedValue, GALRENIA.Resources.MaskType.Show);

                // The UID comes from another module's provider, so it belongs to whatever card
                // that module currently has selected.
                GALRENIA.Modules.ModuleISOlayers.IProvider iProvider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                ComPubKey = iProvider.SelectedUid;

                // Both branches add "UID". A null UID becomes a null value with the type still
                // stated.
                if (ComPubKey == null)
                {
                    data.ArgumentMap.Add("UID",
                                         new System.Collections.Generic.List<object> {null, typeof (byte[])});
                }
                else
                {
                    data.ArgumentMap.Add("UID",
                                         new System.Collections.Generic.List<object> {ComPubKey, typeof (byte[])});
                }

                if (Signature == null)
                {
                    data.ArgumentMap.Add("Signature",
                                         new System.Collections.Generic.List<object> { null, typeof(byte[]) });
                }
                else
                {
                    data.ArgumentMap.Add("Signature",
                                         new System.Collections.Generic.List<object> { Signature, typeof(byte[]) });
                }

                data.ArgumentMap.Add("PublicKey",
                                     new System.Collections.Generic.List<object> { pubKey, typeof(byte[]) });

                // If any of the three inputs is null, the provider is never called and the status
                // display stays as it was.
                if (Signature != null && pubKey != null && ComPubKey != null)
                {
                    MfpData result = m_provider.ExecuteMfpCommand("Verify Signature", data);
                    // The status is shown only when ErrorMessage is non-null and differs from the
                    // library-missing text. After that, only Status decides PASS (0) or FAIL. A
                    // null message or that exact text leads to the message box instead.
                    if (result.ErrorMessage != null && !result.ErrorMessage.Equals("libeay32.dll not found"))
                    {
                        SetSigVerifyStatus(true);
                        if (result.Status == 0)
                        {
                            VerifySigStatus = PASS_MSG;                                
                        }
                        else
                        {
                            VerifySigStatus = FAIL_MSG;
                        }
                    }
                    else
                    {
                        // CodeBase is a URI. GetDirectoryName turns it into a path that starts
                        // with the "file:\" prefix.
                        String curExecutePath = Assembly.GetExecutingAssembly().GetName().CodeBase;
                        String webpage_starter_path = Path.GetDirectoryName(curExecutePath);
                        String del_str = "file:\\";
                        // Removes as many leading characters as "file:\" has (six), which assumes
                        // the directory begins with that prefix.
                        String path = webpage_starter_path.Remove(0, del_str.Length);

                        String dllinstallpath;

                        dllinstallpath = path + @"\libeay32.dll";
                        // The box names the expected library location next to the running
                        // assembly. No verify result is shown on this path.
                        MessageBox.Show(dllinstallpath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                    }
                }
            });
        }
        #endregion
    }
}
