/*
 * Holds the kill-authentication choice for a SAM and sends it to the provider resolved as
 * "SAMProvider". A radio-button command sets exactly one of KillAny and KillPICC. The kill command
 * reads KillPICC to build a KillAuthentication_Option and runs "SAM_KillAuthentication" through
 * the provider. On status 0 it clears the status colours of every key in the key store container.
 * Both command bodies are queued on the dispatcher instead of running inline, and the two flags
 * are saved by Serialize and read back by Deserialize in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ActionService;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleSam
{

    public class KillAuthenticationModel : BaseModel, IKillAuthenticationModel
    {

        #region Fields

        private readonly IProvider m_provider;

        /// <summary>
        /// Starts true, with m_KillPICC false, so a new model is in the same state that the radio
        /// command's default case produces.
        /// </summary>
        private Nullable<bool> m_KillAny = true;

        private Nullable<bool> m_KillPICC = false;

        private readonly IUnityContainer m_container;

        #endregion

        public KillAuthenticationModel(IUnityContainer container)
            : base("KillAuthentication", container)
        {
            this.m_container = container;
            // Resolved by the registration name "SAMProvider"; both the can-execute check and the
            // kill command go through this one instance.
            this.m_provider = container.Resolve<IProvider>("SAMProvider");

        }

        #region Notify-Properties

        public Nullable<bool> KillAny
        {
            get { return m_KillAny; }
            set
            {
                m_KillAny = value;
                Notify("KillAny");
            }
        }

        public Nullable<bool> KillPICC
        {
            get { return m_KillPICC; }
            set
            {
                m_KillPICC = value;
                Notify("KillPICC");
            }
        }

        #endregion

        #region Commands

        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                // Created on first read and cached in the field; this command is built without a
                // can-execute predicate.
                return m_ChangeRadioButtonSelectionCommand
                    ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadionButtonCommand));
            }
        }

        private RelayCommand m_Cmd_SAM_KillAuthenticationCommand;
        public ICommand Cmd_SAM_KillAuthenticationCommand
        {
            get
            {
                // Unlike the radio command, this one is gated by CanExecuteCommand, which defers
                // to the provider.
                return m_Cmd_SAM_KillAuthenticationCommand
                    ?? (m_Cmd_SAM_KillAuthenticationCommand = new RelayCommand(ExecuteCmd_SAM_KillAuthenticationCommand, CanExecuteCommand));
            }
        }

        #endregion

        public override void Execute()
        {

        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Reads must follow the write order in Serialize, KillAny first and then KillPICC.
                // Assigning through the properties raises a notification for each value.
                KillAny = (Nullable<bool>)formatter.Deserialize(stream);
                KillPICC = (Nullable<bool>)formatter.Deserialize(stream);

            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Writes KillAny before KillPICC; Deserialize depends on exactly this order.
                formatter.Serialize(stream, KillAny);
                formatter.Serialize(stream, KillPICC);
            }
            catch (Exception)
            {
                throw;
            }
        }


        #region Command Enable

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_SAM_KillAuthenticationCommand(object arg)
        {

            // The work is queued at Normal priority on this model's dispatcher, so the method
            // returns before the SAM command is sent.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)delegate()
                {
                    KillAuthentication_Option option = new KillAuthentication_Option();
                    // Only an explicit true selects PICC-only; false and null both give false.
                    option.killPICCAuthOnly = (KillPICC == true);
                    SamData samparams = new SamData();

                    // The "Option" entry pairs the option value (element 0) with its type (element
                    // 1).
                    samparams.ArgumentMap.Add("Option", new List<Object>() { option, typeof(KillAuthentication_Option) });
                    SamData Command_data = m_provider.ExecuteSamCommand("SAM_KillAuthentication", samparams);

                    // Status 0 counts as success; for any other status the key display is left as
                    // it was.
                    if (Command_data.Status == 0)
                    {
                        var keyStoreContainer = m_container.Resolve<IKeyStoreSwModelContainer>();
                        // The key data is copied to a list so ForEach can be used. For each key
                        // entry the VA, VB and VC status backgrounds are reset to transparent.
                        keyStoreContainer.KeyData.ToList().ForEach(item =>
                        {
                            item.KeyStatusBackgroundColorVA = Brushes.Transparent;
                            item.KeyStatusBackgroundColorVB = Brushes.Transparent;
                            item.KeyStatusBackgroundColorVC = Brushes.Transparent;
                        });
                    }


                }
            );
        }

        private void ExecuteRadionButtonCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)delegate()
                {
                    // arg is the radio button's parameter string. Any other value, including null,
                    // falls back to KillAny, and a non-string argument makes the cast throw.
                    switch ((string)arg)
                    {
                        case "KillAny":
                            m_KillAny = true;
                            m_KillPICC = false;
                            break;
                        case "KillPICC":
                            m_KillAny = false;
                            m_KillPICC = true;
                            break;
                        default:
                            m_KillAny = true;
                            m_KillPICC = false;
                            break;
                    }
                }
            );
        }

        #endregion
    }
}
