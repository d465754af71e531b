/*
 * View model for a tag's originality signature: it reads the signature through the Ntagi2c
 * provider, shows it as two hex lines, writes it back as eight 4-byte config blocks, and checks it
 * against a selected public key and a UID. Reading fills both the raw Signature bytes, which
 * validation uses, and the ReadSignatureData text, which the write command parses back. Validation
 * does nothing until a read has stored a signature, so reading must come first. The UID comes from
 * the ICode module's provider, not from this one. Only the selected public key is saved and
 * restored.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Modules.ModuleICode;
using ActionService;
using System.Windows.Threading;
using System.Windows;
using System.Threading;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    public class VerifySignatureModel : BaseModel, INATG5VerifySignatureModel
    {
        #region Constants
        const string FAIL_MSG = "Result: FAIL";
        const string PASS_MSG = "Result: PASS";
        #endregion

        #region Fields
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        readonly IEventAggregator m_eventAggregator;
        SolidColorBrush m_VerifySignatureColor;
        ObservableCollection<string> m_PublicKeyList;
        string m_PublicKeySelectedValue;
        Visibility m_SigStatusVis;
        string m_ReadSignatureData;
        string m_VerifySigStatus = "";
        /// <summary>
        /// Raw bytes from the last successful read; stays null until then, and validation skips the
        /// provider call while it is null.
        /// </summary>
        byte[] m_Signature = null;

        RelayCommand m_Plutus_ReadSignatureCommand;
        RelayCommand m_Plutus_ValidationCheckCommand;
        RelayCommand m_WriteUIDSignature;

        #endregion

        #region Constructor
        public VerifySignatureModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAG5 Originality Signature", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The provider is resolved by name once and shared by all three commands.
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
            // The list starts with a single key, which is selected by default.
            m_PublicKeyList = new ObservableCollection<string> { "048878A2A2D3EEC336B4F261A082BD71F9BE11C4E2E896648B32EFA59CEA6E59F0" };
            m_PublicKeySelectedValue = m_PublicKeyList.First();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the command used to read the originality signature.
        /// </summary>
        public ICommand Cmd_Plutus_ReadSignatureCommand
        {
            get
            {
                // Created on first access and then reused; every command is enabled only when the
                // provider reports it can execute.
                return m_Plutus_ReadSignatureCommand ??
                  (m_Plutus_ReadSignatureCommand = new RelayCommand(ExecutePlutus_ReadSignatureCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Gets the command used to verify the signature against the selected public key.
        /// </summary>
        public ICommand Cmd_Plutus_ValidationCheckCommand
        {
            get
            {
                return m_Plutus_ValidationCheckCommand ??
                  (m_Plutus_ValidationCheckCommand = new RelayCommand(ExecutePlutus_ValidationCheckCommand, CanExecuteCommand));
            }
        }

        public ICommand WriteUIDSignature
        {
            get
            {
                return m_WriteUIDSignature ??
                  (m_WriteUIDSignature = new RelayCommand(Execute_WriteUIDSignature, CanExecuteCommand));
            }
        }

        public ObservableCollection<string> PublicKeyList
        {
            get { return m_PublicKeyList; }
            set { m_PublicKeyList = value; Notify("PublicKey"); }
        }

        public string PublicKeySelectedValue
        {
            get { return m_PublicKeySelectedValue; }
            set { m_PublicKeySelectedValue = value; Notify("PublicKeySelectedValue"); }
        }

        public string VerifySigStatus
        {
            get { return m_VerifySigStatus; }
            set
            {
                m_VerifySigStatus = value; Notify("VerifySigStatus");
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
        public SolidColorBrush Plutus_VerifySignatureColor
        {
            get { return m_VerifySignatureColor; }
            set
            {
                m_VerifySignatureColor = value;
                Notify("Plutus_VerifySignatureColor");
            }
        }
        #endregion

        #region Callbacks and Public Methods
        public override void Execute()
        {
        }

        /// <summary>
        /// Only the selected key is written, so Deserialize must read exactly one string in the
        /// same order.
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

                PublicKeySelectedValue = (String)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }

        }

        public Visibility SigStatusVis
        {
            get { return m_SigStatusVis; }
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        /// <summary>
        /// Shows or collapses the verification status display; the read command hides it before
        /// fetching a new signature.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            if (status == true)
                SigStatusVis = System.Windows.Visibility.Visible;
            else
                SigStatusVis = System.Windows.Visibility.Collapsed;
        }

        public byte[] Signature
        {
            get { return m_Signature; }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }
        #endregion

        #region Helper Methods

        private void Clear()
        {
            ReadSignatureData = string.Empty;
            Signature = null;
        }
        private Boolean CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }
        private bool CallRfReset()
        {
            return true;
        }
        void ExecutePlutus_ReadSignatureCommand(object arg)
        {
           // The work is queued on the dispatcher, so it runs on the UI thread after the command
           // handler has returned.
           Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
            SetSigVerifyStatus(false);
            Ntagi2cData reqData = new Ntagi2cData();
            // The command name, including its trailing space, is passed to the provider unchanged.
            Ntagi2cData ReadSignature = m_provider.ExecuteNtagi2cCommand("NTAG5_ReadSignature ", reqData);
            

            // Only a zero status with data updates the view; otherwise the previously read
            // signature and text remain.
            if ((ReadSignature.Status == 0) && ReadSignature.ArgumentMap["Data"][0] != null)
            {
                // Two separate clones are taken: temp is split for display while Signature keeps
                // the full array for validation.
                var temp = ((byte[])(ReadSignature.ArgumentMap["Data"][0] as byte[]).Clone());
                Signature = ((byte[])(ReadSignature.ArgumentMap["Data"][0] as byte[]).Clone());
                byte[] Part1 = new byte[16];
                byte[] Part2 = new byte[16];
                // The first 32 bytes are shown as two 16-byte lines; bytes beyond 32 stay in
                // Signature but are not displayed, and fewer than 32 bytes make Array.Copy throw.
                Array.Copy(temp, Part1, 16);

                Array.Copy(temp, 16, Part2, 0, 16);

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(HexStringConverter.ByteArrayToString2(Part1, MaskType.BYTE_T) + "\n");
                sb.AppendFormat(HexStringConverter.ByteArrayToString2(Part2, MaskType.BYTE_T));
                ReadSignatureData = sb.ToString();
            }
            }
            ));
        }

        void Execute_WriteUIDSignature(object sender)
        {
            try
            {
                // Blank or missing text writes nothing.
                if ((ReadSignatureData != null) && (ReadSignatureData.Trim() != ""))
                {
                    // The displayed text, which the user may have edited, is parsed back to bytes,
                    // so what is written can differ from what was read.
                    byte[] ReadSig = HexStringConverter.StringToByteArray(ReadSignatureData, MaskType.BYTE_T);
                    // Eight blocks of 4 bytes cover 32 bytes: block i takes bytes 4i to 4i+3, so
                    // block 2 gets bytes 8 to 11.
                    for (int i = 0; i < 8; i++)
                    {
                        int index = i * 4;
                        byte[] arryConfigValue = new byte[4];
                        arryConfigValue = new byte[4] { ReadSig[index], ReadSig[index + 1], ReadSig[index + 2], ReadSig[index + 3] };
                        Ntagi2cData reqData = new Ntagi2cData();
                        // The block address is the loop index, 0 to 7.
                        byte address = (byte)i;
                        reqData.ArgumentMap.Add("BlockAddr", new List<object> { address, typeof(byte) });
                        reqData.ArgumentMap.Add("ConfigValue", new List<object> { arryConfigValue, typeof(byte[]) });                        
                        Ntagi2cData WriteStatus = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", reqData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including parsed data shorter than 32 bytes, stops the loop at that
                // block; blocks already sent are not rolled back.
                System.Windows.MessageBox.Show("Writing the signature failed: " + ex.Message);
            }
        }

        void ExecutePlutus_ValidationCheckCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData reqData = new Ntagi2cData();
                byte[] UID = new byte[8];
                // The selected public key text is converted to bytes for the provider.
                byte[] PublicKey = HexStringConverter.StringToByteArray(PublicKeySelectedValue, MaskType.BYTE_T);

                GALRENIA.Modules.ModuleICode.IProvider m_ICodeProvider = m_container.Resolve<GALRENIA.Modules.ModuleICode.IProvider>("ICodeProvider");
                // Takes the UID currently selected in the ICode module, so a tag must be selected
                // there.
                UID = HexStringConverter.StringToByteArray(m_ICodeProvider.SelectedUid, MaskType.BYTE_T);
                // The UID bytes are reversed before they are sent, so the last parsed byte comes
                // first.
                Array.Reverse(UID);

                reqData.ArgumentMap.Add("UID", new List<object> { UID, typeof(byte[]) });

                // The Signature entry is always added, with a null value if no signature has been
                // read.
                if (Signature == null)
                {
                    reqData.ArgumentMap.Add("Signature", new List<object> { null, typeof(byte[]) });
                }
                else
                {
                    reqData.ArgumentMap.Add("Signature", new List<object> { Signature, typeof(byte[]) });
                }

                reqData.ArgumentMap.Add("PublicKey", new List<object> { PublicKey, typeof(byte[]) });

                // Without a stored signature the provider is never called and no status is shown.
                if ((Signature != null) && (PublicKey != null) && (UID != null) && (UID.Length > 0))
                {
                    var sigValidationCheckStatus = m_provider.ExecuteNtagi2cCommand("NTAG5_ValidationCheck", reqData);

                    var sb = new SolidColorBrush();
                    // A non-null error message other than the library-missing text shows the
                    // result: status 0 passes in green and any other status fails in red; a null
                    // message takes the else branch.
                    if ((sigValidationCheckStatus.ErrorMessage != null) && (!sigValidationCheckStatus.ErrorMessage.Equals("libeay32.dll not found")))
                    {
                        SetSigVerifyStatus(true);

                        if (sigValidationCheckStatus.Status == 0)
                        {
                            VerifySigStatus = PASS_MSG;
                            Plutus_VerifySignatureColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FF00");
                        }
                        else
                        {
                            VerifySigStatus = FAIL_MSG;
                            Plutus_VerifySignatureColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                        }
                    }
                    else
                    {

                        // CodeBase is a URI, so a fixed-length prefix is stripped to get a
                        // file-system directory for the library path.
                        string codeBaseDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                        string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                        string libraryPath = appDirectory + @"\libeay32.dll";
                        // Tells the user where the missing library was expected and how to install
                        // it; no status is shown in this case.
                        System.Windows.MessageBox.Show(libraryPath + " not found.\nPlease install it from http://slproweb.com/download/Win32OpenSSL_Light-1_0_1a.exe");

                    }
                }
            }));

        }
        #endregion
    }
}
