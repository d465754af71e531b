/*
 * Reads a signature block from a DESFire EV2 card and displays it split into three hex lines. It
 * then verifies that block against a selected public key and the current card UID through the
 * provider. The outcome is shown as a brush: transparent means no result, green means success and
 * red means failure. UID is filled from the ISO-layers provider when an idle-activation event
 * arrives and is cleared on RF reset, profile close and field off. Read stores the full response
 * in Signature, and verify contacts the provider only when both Signature and UID are present. Of
 * all this state, only the selected key text is persisted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;
using System.Linq;


namespace GALRENIA.Modules.ModuleDESFire
{
    public class VerifySignatureModel : BaseModel, IVerifySignatureModel
    {
        #region Variables
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Hold the logger and history flags captured at construction. EnableDisableHistoryLog
        /// refreshes both before switching the two services off, and RevertHistoryLogStatus writes
        /// them back.
        /// </summary>
        private bool IsEnableLogging = false;
        private bool IsEnableHistory = false;
        #endregion

        #region Ctor

        public VerifySignatureModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Read Signature", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("Provider");
            // The key list starts with a single hex-encoded entry, which also becomes the initial
            // selection.
            m_PublicKeyList = new ObservableCollection<string>();
            m_PublicKeyList.Add("04B304DC4C615F5326FE9383DDEC9AA892DF3A57FA7FFB3276192BC0EAA252ED45A865E3B093A3D0DCE5BE29E92F1392CE7DE321E3E5C52B3A");
            m_PublicKeySelectedValue = m_PublicKeyList.First();
            // Transparent stands for "no verification result"; each read resets to it, and a
            // completed verify sets green or red.
            m_VerificationStatus = Brushes.Transparent;
            IsEnableLogging = SingletonLogger.Instance.EnableLoging;
            IsEnableHistory = SingletonHistory.Instance.EnableHistory;
            // Idle activation refreshes UID, while the other three events blank it. Passing true
            // keeps strong references to this model, and UIThread runs every handler on the UI
            // thread.
            this.m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(UpdateUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true);

        }

        #endregion

       #region Commands
        public ICommand Cmd_DESEV2ReadSignatureCommand
        {
            get
            {
                // Cached after the first read; it shares CanExecuteCommand with the verify
                // command, so the two are enabled together.
                return m_Cmd_DESEV2ReadSignatureCommand ?? (m_Cmd_DESEV2ReadSignatureCommand = new RelayCommand(ExecuteCmd_DESEV2ReadSignatureCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESEV2VerifySignatureCommand
        {
            get
            {
                return m_Cmd_DESEV2VerifySignatureCommand ?? (m_Cmd_DESEV2VerifySignatureCommand = new RelayCommand(ExecuteCmd_DESEV2VerifySignatureCommand, CanExecuteCommand));
            }
        }
        #endregion

       #region Properties

        public ObservableCollection<string> PublicKeyList
        {
            get
            {
                return m_PublicKeyList;
            }
            set
            {
                m_PublicKeyList = value;
                Notify("PublicKeyList");
            }
        }
        public string PublicKeySelectedValue
        {
            get
            {
                return m_PublicKeySelectedValue;
            }
            set
            {
                m_PublicKeySelectedValue = value;
                Notify("PublicKeySelectedValue");
            }
        }
        public string ReadSignatureData
        {
            get
            {
                return m_ReadSignatureData;
            }
            set
            {
                m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }
        }
       
        public string UID
        {
            get
            {
                return m_UID;
            }
            set
            {
                m_UID = value;
                Notify("UID");
            }
        }

        public SolidColorBrush VerificationStatus
        {
            get
            {
                return m_VerificationStatus;                
            }
            set
            {
                m_VerificationStatus = value;
                Notify("VerificationStatus");
            }
        }

        /// <summary>
        /// Holds the whole Read Signature response, not just its 24-byte signature slice, and
        /// verify sends this full buffer.
        /// </summary>
        public byte[] Signature
        {
            get
            {
                return m_Signature;
            }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }
        #endregion

        #region Overrides
        public override void Execute()
        {
        }
        /// <summary>
        /// Saves only the selected key text; the key list, UID, signature and status colour are not
        /// saved.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, PublicKeySelectedValue);
            }
            catch (Exception)
            {
                throw;
            }
        }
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
        #endregion

        #region Private Methods

        /// <summary>
        /// Called when a read fails, so no signature text or bytes from an earlier read remain to
        /// display or verify.
        /// </summary>
        private void Clear()
        {
            ReadSignatureData = string.Empty; 
            Signature = null;
        }
        
        #endregion

       #region Command functions

        private bool CanExecuteCommand(object arg) // enable/Disable command based on isAuthenticated (satus of authentication)
        {
                return m_provider.CanExecuteDESFireEV2Command();
        }
 
        private void RevertHistoryLogStatus()
        {
            SingletonLogger.Instance.EnableLoging = IsEnableLogging;
            SingletonHistory.Instance.EnableHistory = IsEnableHistory; 
            
        }
        /// <summary>
        /// Saves the current flags before disabling both services, so a later
        /// RevertHistoryLogStatus restores the values from this moment rather than those from
        /// construction.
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

        private void ExecuteCmd_DESEV2ReadSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                   delegate
                                       {
                                           // Reset before the read so a colour from an earlier
                                           // verify never appears beside newly read data.
                                           VerificationStatus = Brushes.Transparent;
                                           DesData desData = new DesData();

                                           var modules = m_provider.ExecuteDESFireCommand("Read Signature", desData);
                                           // Requires both status 0 and a non-null Data entry; any
                                           // other case clears ReadSignatureData and Signature.
                                           if (modules.Status == 0 && modules.ArgumentMap["Data"][0] != null)
                                           {

                                               byte[] data = (byte[])((modules.ArgumentMap["Data"][0] as byte[]).Clone());
                                               // Signature gets its own clone, separate from data,
                                               // which is used only for slicing below.
                                               Signature = (byte[])((modules.ArgumentMap["Data"][0] as byte[]).Clone());
                                               // The layout is bytes 0–15 chip ID, 16–31 random
                                               // data and 32–55 signature. The response must
                                               // therefore hold at least 56 bytes, or Array.Copy
                                               // throws ArgumentException; any extra bytes stay in
                                               // Signature but are not displayed.
                                               byte[] chipId = new byte[16];
                                               byte[] randomData = new byte[16];
                                               byte[] signature = new byte[24];
                                               Array.Copy(data, chipId, 16);
                                               Array.Copy(data, 16, randomData, 0, 16);
                                               Array.Copy(data, 32, signature, 0, 24);
                                               // Builds three lines joined by \n: chip ID, random
                                               // data, then signature.
                                               var stringBuilder = new StringBuilder();
                                               stringBuilder.AppendFormat(HexStringConverter.ByteArrayToString2(chipId, MaskType.NO_MASK)+"\n");
                                               stringBuilder.AppendFormat(HexStringConverter.ByteArrayToString2(randomData, MaskType.NO_MASK) + "\n");
                                               stringBuilder.AppendFormat(HexStringConverter.ByteArrayToString2(signature, MaskType.NO_MASK));
                                               ReadSignatureData = stringBuilder.ToString();
                                           }                                           
                                           else
                                           {
                                               Clear();
                                               
                                           }
                                   }));
        }
        private void ExecuteCmd_DESEV2VerifySignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                () =>
                                    {
                                        DesData desData = new DesData();
                                        // Decoded from the selected key text on every run, so
                                        // changing the selection takes effect on the next verify.
                                        byte[] Publickeydata = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.NO_MASK);
                                        // A blank or whitespace UID becomes a null entry, which
                                        // stops the provider call at the check below; a null
                                        // Signature is handled the same way.
                                        if (UID == null || string.IsNullOrWhiteSpace(UID))
                                        {
                                            desData.ArgumentMap.Add("UID", new List<object> { null, typeof(byte[]) });
                                        }
                                        else
                                        {
                                            desData.ArgumentMap.Add("UID",
                                        new List<object> {HexStringConverter.StringToByteArray(UID, MaskType.NO_MASK),
                        typeof (byte[])});
                                        }
                                        
                                        if (Signature == null)
                                        {
                                            desData.ArgumentMap.Add("Signature", new List<object> { null, typeof(byte[]) });
                                        }
                                        else
                                        {
                                            desData.ArgumentMap.Add("Signature",
                                                                new List<object>
                                                                    {
                                                                        Signature,
                                                                        typeof (byte[])});
                                        }

                                        
                                        desData.ArgumentMap.Add("PublicKey",
                                                                 new List<object>
                                                                           {
                                                                               Publickeydata,
                                                                               typeof (byte[])
                                                                           });
                                        // Without a signature or a UID, nothing is sent and
                                        // VerificationStatus stays as it was, e.g. transparent
                                        // right after a read.
                                        if (Signature != null && Publickeydata != null && desData.ArgumentMap["UID"][0] != null)
                                        {

                                            var modules = m_provider.ExecuteDESFireCommand("Verify Signature", desData);
                                            // The colour is set only when ErrorMessage is non-null
                                            // and differs from the missing-library text. In every
                                            // other case, including a null ErrorMessage, the
                                            // library dialog is shown instead.
                                            if (modules.ErrorMessage != null && !modules.ErrorMessage.Equals("libeay32.dll not found"))
                                            {
                                                // Status 0 turns the indicator green; any non-zero
                                                // status turns it red.
                                                if (modules.Status == 0)
                                                {
                                                    VerificationStatus = Brushes.Green;
                                                }
                                                else
                                                {
                                                    VerificationStatus = Brushes.Red;
                                                }
                                            }
                                            else
                                            {
                                                // CodeBase is a URI string, so after taking its
                                                // directory a fixed-length prefix is removed to get
                                                // a file-system path. That path is used only in the
                                                // dialog text.
                                                var codeBaseDirectory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

                                                var appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);

                                                var libraryPath = appDirectory+ @"\libeay32.dll";
                                                MessageBox.Show(libraryPath+" not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                                            }
                                            
                                        }                                        
                                    }));
        }
        /// <summary>
        /// Resolves the ISO-layers provider by the same name "Provider" but through a different
        /// interface, and formats its SelectedUid as hex. Apart from ClearUID, this is the only
        /// place UID is assigned.
        /// </summary>
        private void UpdateUID(Object obj)
        {
            var prov = m_container.Resolve<Modules.ModuleISOlayers.IProvider>("Provider");
            UID = HexStringConverter.ByteArrayToString2(prov.SelectedUid, MaskType.NO_MASK);           

        }
        /// <summary>
        /// Sets an empty string rather than null; a verify after this sends a null UID entry and is
        /// skipped.
        /// </summary>
        private void ClearUID(Object obj)
        {
            UID = "";
        }
        #endregion

        #region Property Backing Variables
        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;
        /// <summary>
        /// This mark only affects field-based serializers. The manual Serialize above writes only
        /// the selected key, so this text is never persisted here.
        /// </summary>
        [NonSerialized]
        private string m_ReadSignatureData;
        private string m_UID;
        private SolidColorBrush m_VerificationStatus;
        private byte[] m_Signature;
        #endregion

        #region Relay Commands Property Backing
        private RelayCommand m_Cmd_DESEV2ReadSignatureCommand;
        private RelayCommand m_Cmd_DESEV2VerifySignatureCommand;
        #endregion

    }
}
