/*
 * Backs a view that reads a card signature through the DESFire provider, shows it as three hex
 * lines, and checks it against a chosen public key and the current card UID. The read command
 * keeps the raw bytes in Signature and the formatted text in ReadSignatureData. The verify command
 * packs UID, Signature and public key into one request and turns the provider's status into a
 * green or red brush. The UID is filled from the ISO-layer provider when the idle event fires and
 * blanked on RF reset, profile close or field off, so verifying needs both a successful read and a
 * current card. Only the selected public key is persisted.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Events;

using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

using GALRENIA.Resources;
using GALRENIA.Log;
using GALRENIA.History;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;

using System.Runtime.Serialization;
using System.IO;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Model for DES Light Read Signature
    /// </summary>
    public class DESLightVerifySignatureModel: BaseModel, IDESLightVerifySignatureModel
    {
        /// <summary>
        /// Resolved from the container under the name "Provider" in the constructor; both commands
        /// send their requests through it, and its DESFire Light check decides whether they are
        /// enabled.
        /// </summary>
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        readonly IEventAggregator m_eventAggregator;

        #region Private data members

        // to backup Logger status in case .
        private bool IsEnableLogging = false, IsEnableHistory = false;

        /// <summary>
        /// Key choices for the view, held as hex text; the constructor gives it exactly one entry.
        /// </summary>
        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;
        [System.NonSerialized]
        private string m_ReadSignatureData;
        /// <summary>
        /// Hex text of the card UID; an empty or whitespace value makes the verify command skip the
        /// provider call.
        /// </summary>
        private string m_UID;
        private SolidColorBrush m_VerificationStatus;
        /// <summary>
        /// Raw signature bytes from the last successful read, sent unchanged on verify; null until
        /// a read succeeds and reset to null when a read fails.
        /// </summary>
        private Byte[] m_Signature;
        #endregion

        #region Private Commands

        private RelayCommand m_Cmd_DESLightReadSignature;
        private RelayCommand m_Cmd_DESLightVerifySignature;

        #endregion
        #region constructor

        public DESLightVerifySignatureModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" Read Signature ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // A named resolve, so the registration must exist under the name "Provider" or
            // construction fails.
            m_provider = m_container.Resolve<IProvider>("Provider");

            m_PublicKeyList = new ObservableCollection<string>();
            // The single built-in key, kept as hex text and converted to bytes only at verify
            // time.
            m_PublicKeyList.Add("040E98E117AAA36457F43173DC920A8757267F44CE4EC5ADD3C54075571AEBBF7B942A9774A1D94AD02572427E5AE0A2DD36591B1FB34FCF3D");

            // First cannot throw here because the list has just been given one entry.
            m_PublicKeySelectedValue = m_PublicKeyList.First();

            // Transparent means no verification has run yet; only a verify result that reaches the
            // provider changes it.
            m_VerificationStatus = Brushes.Transparent;

            // backup the Log/History status.
            IsEnableLogging = SingletonLogger.Instance.EnableLoging;
            IsEnableHistory = SingletonHistory.Instance.EnableHistory;


            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<ActivateIdleEvent>()).Subscribe(UpdateUID, ThreadOption.UIThread, true);

            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<RfResetEvent>()).Subscribe(ClearUID, ThreadOption.UIThread, true);
            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<CloseProfileEvent>()).Subscribe(ClearUID, ThreadOption.UIThread, true);
            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<FieldOffEvent>()).Subscribe(ClearUID, ThreadOption.UIThread, true);
        }

        #endregion

        #region ICommand Members

        public ICommand Cmd_DESLightReadSignature
        {
            get
            {
                // Created lazily on first access and then cached, so the view always binds to the
                // same command instance.
                if (m_Cmd_DESLightReadSignature == null)
                {
                    m_Cmd_DESLightReadSignature = new RelayCommand(param => ExecuteDESLightReadSignatureCommand(param),
                                                       param => this.CanExecuteCommand(param));
                }

                return m_Cmd_DESLightReadSignature;
            }
        }
        /// <summary>
        ///     Command : Execute DESLight Verify Signature
        /// </summary>
        public ICommand Cmd_DESLightVerifySignature
        {
            get
            {
                if (m_Cmd_DESLightVerifySignature == null)
                {
                    m_Cmd_DESLightVerifySignature = new RelayCommand(param => ExecuteDESLightVerifySignatureCommand(param),
                                                       param => this.CanExecuteCommand(param));
                }

                return m_Cmd_DESLightVerifySignature;
            }
        }
        #endregion
        #region IDESLightVerifySignatureModel Members

        public override void Execute()
        {
        }
        #endregion

        #region Properties

        public ObservableCollection<String> PublicKeyList
        {
            get
            {
                return this.m_PublicKeyList;
            }
            set
            {
                this.m_PublicKeyList = value;
                Notify("PublicKey");
            }
        }


        public String PublicKeySelectedValue
        {
            get
            {
                return this.m_PublicKeySelectedValue;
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
                return this.m_ReadSignatureData;
            }
            set
            {
                this.m_ReadSignatureData = value;
                Notify("ReadSignatureData");
            }
        }

        public String UID
        {
            get
            {
                return this.m_UID;
            }
            set
            {
                this.m_UID = value;
                Notify("UID");
            }
        }
        /// <summary>
        /// Specify color with which the status indicator has been painted.
        /// </summary>
        public SolidColorBrush VerificationStatus
        {
            get
            {
                return this.m_VerificationStatus;
            }
            set
            {
                this.m_VerificationStatus = value;
                Notify("VerificationStatus");
            }
        }

        public Byte[] Signature
        {
            get
            {
                return this.m_Signature;
            }
            set
            {
                this.m_Signature = value;
                Notify("Signature");
            }
        }
        #endregion

        #region Private Methods
        // to reset the data.
        private void Clear()
        {
            // Resetting Signature to null also blocks verification until the next successful read.
            ReadSignatureData = string.Empty;
            Signature = null;
        }
        /// <summary>
        /// Check if DESFirst ActionName can be  executed.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // Both commands share this check, so the provider alone decides when reading and
            // verifying are allowed.
            return m_provider.CanExecuteDESFireLightCommand();
        }

        private void ClearSignature(object obj)
        {
        }

        // To reset the Log/History Enable status to 
        // setting it prior to EnableDisableHistoryLog.
        private void RevertHistoryLogStatus()
        {
            SingletonLogger.Instance.EnableLoging = IsEnableLogging;
            SingletonHistory.Instance.EnableHistory = IsEnableHistory;
        }

        // to disable Log/History from updating 
        // to preveent null pointer reference.
        private void EnableDisableHistoryLog(bool p)
        {
            // The backup is refreshed before both flags are turned off, so RevertHistoryLogStatus
            // restores the values in force at this call rather than those seen at construction.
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
        ///     Executes the read signature action name
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightReadSignatureCommand(object arg)
        {

            // BeginInvoke queues the work at Normal priority and returns at once; the provider
            // call and the property updates then run on the dispatcher's thread.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ActionService.DesData request = new ActionService.DesData();

                    ActionService.DesData response = m_provider.ExecuteDESFireCommand("DESLightRead Signature", request);
                    // A status of 0 is treated as success; the bytes are taken from the first
                    // element of the response's "Data" entry.
                    if (response.Status == 0 && ((byte[])response.ArgumentMap["Data"][0]) != null)
                    {
                        // Two separate clones are made, so the slicing below and the stored
                        // Signature never share a buffer with each other or with the response.
                        byte[] tempArray = (byte[])((byte[])response.ArgumentMap["Data"][0]).Clone();
                        Signature = (byte[])((byte[])response.ArgumentMap["Data"][0]).Clone();
                        byte[] hashCodeArray = new byte[16];
                        byte[] messageArray = new byte[16];
                        byte[] tagArray = new byte[24];

                        // The bytes are split into three fields: bytes 0–15, 16–31 and 32–55. The
                        // source must therefore hold at least 56 bytes for these copies to
                        // succeed, and any bytes after 55 are kept in Signature but not displayed.
                        Array.Copy(tempArray, hashCodeArray, 16);
                        Array.Copy(tempArray, 16, messageArray, 0, 16);
                        Array.Copy(tempArray, 32, tagArray, 0, 24);

                        StringBuilder finalSignaure = new StringBuilder();

                        finalSignaure.AppendFormat(HexStringConverter.ByteArrayToString2(hashCodeArray, MaskType.Light) + "\n");
                        finalSignaure.AppendFormat(HexStringConverter.ByteArrayToString2(messageArray, MaskType.Light) + "\n");
                        finalSignaure.AppendFormat(HexStringConverter.ByteArrayToString2(tagArray, MaskType.Light));
                        // The view shows the three fields as three lines separated by a newline,
                        // and no newline follows the last one.
                        ReadSignatureData = finalSignaure.ToString();

                    }
                    else
                        Clear();
                }
                ));
        }
        /// <summary>
        /// Executes the verify signature action name
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightVerifySignatureCommand(object arg)
        {

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ActionService.DesData request = new ActionService.DesData();

                    // The selected key is converted on every run, so a changed selection takes
                    // effect on the next verify.
                    byte[] publicKey = HexStringConverter.StringToByteArray(this.PublicKeySelectedValue, MaskType.Light);
                    // An empty or whitespace UID, including the empty string set by ClearUID, is
                    // sent as a null entry.
                    if (this.UID == null || string.IsNullOrWhiteSpace(this.UID))
                    {
                        // Each map entry pairs a value with its type, so a null value still tells
                        // the provider which type was expected.
                        request.ArgumentMap.Add("UID", new List<Object>() { null, typeof(byte[]) });
                    }
                    else
                    {
                        request.ArgumentMap.Add("UID", new List<Object>() { HexStringConverter.StringToByteArray(this.UID, MaskType.Light), typeof(byte[]) });
                    }

                    if (this.Signature == null)
                    {
                        request.ArgumentMap.Add("Signature", new List<Object>() { null, typeof(byte[]) });
                    }
                    else
                    {
                        request.ArgumentMap.Add("Signature", new List<Object>() { Signature, typeof(byte[]) });
                    }

                    request.ArgumentMap.Add("PublicKey", new List<object>() { publicKey, typeof(byte[]) });

                    // The provider is called only when a signature, a key and a UID are all
                    // present; otherwise the command does nothing and VerificationStatus keeps its
                    // previous colour.
                    if (this.Signature != null && publicKey != null && request.ArgumentMap["UID"][0] != null)
                    {

                        ActionService.DesData response = m_provider.ExecuteDESFireCommand("DESLightVerify Signature", request);
                        // The colour is set only when the provider returns a non-null message
                        // other than the library-missing text; every other case falls through to
                        // the dialog naming the library path.
                        if (response.ErrorMessage != null && !response.ErrorMessage.Equals("libeay32.dll not found"))
                        {
                            // Status 0 paints the indicator green and any other status paints it
                            // red.
                            if (response.Status == 0)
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
                            // CodeBase is a URI-form string rather than a plain path, so its
                            // directory part still carries the scheme prefix that the next line
                            // removes.
                            var codeBaseDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                            string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                            // Strips the leading "file:\" scheme prefix that CodeBase carries,
                            // leaving a plain Windows path; the prefix is exactly six characters,
                            // so removing that length assumes that form.
                            string libraryPath = appDirectory + "\\libeay32.dll";
                            // The message tells the user where the library is expected, beside the
                            // executing assembly, and how to get it.
                            MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");
                        }
                    }
                }
                ));
        }

        /// <summary>
        ///     Updates UID text field with the UID fromRwd card.
        /// </summary>
        /// <param name="obj"></param>
        void UpdateUID(object obj)
        {
            // This resolves the ISO-layer provider, a different interface from m_provider, anew
            // each time the idle event fires.
            var m_ISOprovider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
            // The selected UID is stored as hex text and only turned back into bytes when a verify
            // request is built.
            UID = HexStringConverter.ByteArrayToString2(m_ISOprovider.SelectedUid, GALRENIA.Resources.MaskType.Light);
        }

        void ClearUID(object obj)
        {
            // An empty string rather than null; the verify command treats both the same way and
            // sends no request.
            UID = "";
        }
        #endregion

        #region IPersistence Members

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Only the key selection is written, so the UID, the signature and the status are
                // not restored with a profile.
                formatter.Serialize(stream, this.PublicKeySelectedValue);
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
                // Must read exactly what Serialize wrote, a single string, and in the same stream
                // position.
                this.PublicKeySelectedValue = (String)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

    }
}
