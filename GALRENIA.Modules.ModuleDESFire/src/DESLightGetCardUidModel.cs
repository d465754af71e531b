/*
 * Reads the UID of a DESFire Light card on demand and exposes it as a bindable, masked string. The
 * command is created lazily and is enabled whenever the provider reports that a DESFire Light
 * command can run. It queues the read on the dispatcher, and a successful result replaces CardUID,
 * whose setter raises change notification. Closing the profile, going idle, an RF reset or field
 * off all route to one handler that blanks CardUID, but only while the navigator's current module
 * name contains MATCH.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using ActionService;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class DESLightGetCardUidModel : BaseModel, IDESLightGetCardUidModel
    {
        # region --- Member Variables ---

        private IUnityContainer m_container;
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        RelayCommand m_Cmd_DESLightGetCardUID;
        private string m_CardUID = "";

        #endregion

        #region --- Constructor ---

        public DESLightGetCardUidModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" Get Card UID ", container)
        {
            this.m_container = container;
            this.m_eventAggregator = eventAggregator;
            // The card provider comes from the container under the registration name Provider;
            // construction fails at this point if nothing can be resolved under that name.
            m_provider = container.Resolve<IProvider>("Provider");
            // The final true keeps a strong reference to this model in each event, so the handler
            // keeps firing even when nothing else holds the model.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDESLightCardUID, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearDESLightCardUID, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDESLightCardUID, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDESLightCardUID, ThreadOption.PublisherThread, true);
        }

        #endregion

        #region --- Commands ---

        /// <summary>
        /// Command that reads the card UID
        /// </summary>
        public ICommand Cmd_DESLightGetCardUID
        {
            get
            {
                // The command is created on first access and cached, so repeated reads by bindings
                // share one command and its CanExecute delegate.
                return m_Cmd_DESLightGetCardUID ??
                       (m_Cmd_DESLightGetCardUID = new RelayCommand(ExecuteDESLightGetCardUIDCommand, CanExecuteCommand));
            }
        }

        #endregion

        #region --- Properties ---
        public override void Execute()
        {

        }

        /// <summary>
        /// Card UID
        /// </summary>
        public string CardUID
        {
            get
            {
                return m_CardUID;
            }
            set
            {
                m_CardUID = value;
                Notify("CardUID");
            }
        }

        #endregion

        # region --- Private Methods ---
 
        private Boolean CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        private void ExecuteDESLightGetCardUIDCommand(object arg)
        {
            // The read is queued at Normal priority and the method returns at once; CardUID
            // changes only when the queued work runs.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Create the input DesData
                DesData input = new DesData();

                // Execute command and store returned output DesData viarable
                DesData output = m_provider.ExecuteDESFireCommand("DESLightGetCardUID", input);
                // Check if execution was successful                
                if (output.Status == 0 && output.ArgumentMap["CardUID"][0] != null)
                {
                    // clone is done since the vbscript keeps a single instance of the byte array going into the outputList
                    byte[] newArray = (byte[])(output.ArgumentMap["CardUID"][0] as byte[]).Clone();

                    // The UID is formatted with the asterisk mask type. A non-zero status or a
                    // null UID entry skips this and leaves the previous CardUID shown.
                    CardUID =  newArray.ByteArrayToString2(MaskType.ASTERISK);
                }

            }));
        }
        private void ClearDESLightCardUID(object arg)
        {
            // ToUpper makes the MATCH test case-insensitive. A null module name, or one without
            // MATCH, leaves CardUID untouched.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("MATCH"))
            {
                CardUID = String.Empty;
            }            
        }
        #endregion

        #region --- Public Methods ---

        /// <summary>
        /// Nothing is written or read here, so CardUID is not saved with the model's state.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion
    }
}
