/*
 * View model for the SAM DisableCrypto command, where five nullable flags, each raising a change
 * notification, feed a relay command the view can bind to. The command is enabled only while the
 * SAM provider reports it can run AV1/AV2 commands. When run, it queues work on the dispatcher
 * that copies the flags into a DisableCrypto_ProMas object, wraps it in SamData and sends it
 * through the provider. Serialize and Deserialize write and read the same five flags in one fixed
 * order, so a stream written by one can be read back by the other.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Input;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using GALRENIA.Modules.ModuleSam.MacroRecorder;
using System.Windows;

namespace GALRENIA.Modules.ModuleSam
{
    public class DisableCryptoModel : BaseModel, IDisableCryptoModel
    {
        #region Data Member(s)

        /// <summary>
        /// Resolved once from the "SAMProvider" registration in the constructor; used both to
        /// decide whether the command is enabled and to send it.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;


        /// <summary>
        /// Disable modification of the key entries for the given SAM key number.
        /// </summary>
        private bool? m_DisableChangeKeyEntry = false;

        /// <summary>
        /// Diable Crypto PICC Data decryption
        /// </summary>
        private bool? m_DisableDecryption = false;

        /// <summary>
        /// Diable Crypto PICC Data encryption
        /// </summary>
        private bool? m_DisableEncryption = false;

        /// <summary>
        /// Diable Crypto PICC Data MAC verification
        /// </summary>
        private bool? m_DisableVerifyMAC = false;

        /// <summary>
        /// Diable Crypto PICC Data MAC calculation
        /// </summary>
        private bool? m_DisableGenerateMAC = false;


        /// <summary>
        /// Created on the first read of Cmd_SAM_DisableCryptoCommand and reused afterwards.
        /// </summary>
        private RelayCommand m_Cmd_SAM_DisableCryptoCommand;

        #endregion

        #region Constructor(s)

        public DisableCryptoModel(IUnityContainer container)
            : base("DisableCrypto", container)
        {

            m_container = container;

            // Resolution happens at construction, so the provider must be registered under this
            // name before the model is built.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");
        }

        #endregion

        #region Public Property(ies)

        /// <summary>
        /// Null is allowed here but is sent as false, because the execute step reads each flag with
        /// GetValueOrDefault.
        /// </summary>
        public bool? DisableChangeKeyEntry
        {
            get
            {
                return this.m_DisableChangeKeyEntry;
            }
            set
            {
                this.m_DisableChangeKeyEntry = value;
                this.Notify("DisableChangeKeyEntry");
            }
        }

        public bool? DisableDecryption
        {
            get
            {
                return this.m_DisableDecryption;
            }
            set
            {
                this.m_DisableDecryption = value;
                this.Notify("DisableDecryption");
            }
        }

        public bool? DisableEncryption
        {
            get
            {
                return this.m_DisableEncryption;
            }
            set
            {
                this.m_DisableEncryption = value;
                this.Notify("DisableEncryption");
            }
        }

        public bool? DisableVerifyMAC
        {
            get
            {
                return this.m_DisableVerifyMAC;
            }
            set
            {
                this.m_DisableVerifyMAC = value;
                this.Notify("DisableVerifyMAC");
            }
        }

        public bool? DisableGenerateMAC
        {
            get
            {
                return this.m_DisableGenerateMAC;
            }
            set
            {
                this.m_DisableGenerateMAC = value;
                this.Notify("DisableGenerateMAC");
            }
        }

        public System.Windows.Input.ICommand Cmd_SAM_DisableCryptoCommand
        {
            get
            {
                // Null-coalescing assignment builds the RelayCommand only once, so every later
                // read returns the same instance with the same execute and can-execute delegates.
                return this.m_Cmd_SAM_DisableCryptoCommand
                    ?? (this.m_Cmd_SAM_DisableCryptoCommand = 
                    new RelayCommand(this.ExecuteCmd_SAM_DisableCryptoCommand, this.CanExecuteCommand));
            }
        }

        public override void Execute()
        {
        }

        #endregion

        #region Public Method(s)

        /// <summary>
        /// Writes the flags in the order ChangeKeyEntry, Decryption, Encryption, VerifyMAC,
        /// GenerateMAC; Deserialize reads them in exactly this order, so reordering either side
        /// silently swaps values between flags.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, this.DisableChangeKeyEntry);
                formatter.Serialize(stream, this.DisableDecryption);
                formatter.Serialize(stream, this.DisableEncryption);
                formatter.Serialize(stream, this.DisableVerifyMAC);
                formatter.Serialize(stream, this.DisableGenerateMAC);              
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
                // Assigning through the properties raises a change notification for each restored
                // flag, and a failure part way leaves the flags read before it already changed.
                this.DisableChangeKeyEntry = (bool?)formatter.Deserialize(stream);
                this.DisableDecryption = (bool?)formatter.Deserialize(stream);
                this.DisableEncryption = (bool?)formatter.Deserialize(stream);
                this.DisableVerifyMAC = (bool?)formatter.Deserialize(stream);
                this.DisableGenerateMAC = (bool?)formatter.Deserialize(stream);

            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Private Method(s)
        /// <summary>
        /// Ignores its argument; enablement depends only on the provider's
        /// CanExecuteSamAV1AV2Command result.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            if (m_provider.CanExecuteSamAV1AV2Command())
                return true;

            return false;
        }

        /// <summary>
        /// Method to execute the command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteCmd_SAM_DisableCryptoCommand(object arg)
        {
            // Invoking the action in dispatcher thread queue will prevent the UI from blocking..
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate()
            {
                // The delegate runs later on the dispatcher, so it reads the flag values current
                // at that moment rather than at the time of the click.
                BraviNor.Hal.SamAV2.DisableCrypto_ProMas cryptoProMas = new BraviNor.Hal.SamAV2.DisableCrypto_ProMas();
                
                #region Protocol Mapping
                cryptoProMas.disableChangeKeyPICC = DisableChangeKeyEntry.GetValueOrDefault();

                cryptoProMas.disableDecryption = DisableDecryption.GetValueOrDefault();

                cryptoProMas.disableEncryption = DisableEncryption.GetValueOrDefault();

                cryptoProMas.disableMACGenerate = DisableGenerateMAC.GetValueOrDefault();

                cryptoProMas.disableMACVerify = DisableVerifyMAC.GetValueOrDefault();
                #endregion

                #region Building the data
                var data = new ActionService.SamData();
                // The parameter object and its Type are stored together in one list under the
                // "ProMas" key of the argument map.
                data.ArgumentMap.Add("ProMas", new System.Collections.Generic.List<object>() { cryptoProMas, typeof(BraviNor.Hal.SamAV2.DisableCrypto_ProMas) });
                #endregion

                // Sends the command under the name "SAM_DisableCrypto", which differs from the
                // model's "DisableCrypto" base name.
                m_provider.ExecuteSamCommand("SAM_DisableCrypto", data);
            }));     
        }
        #endregion
    }
}
