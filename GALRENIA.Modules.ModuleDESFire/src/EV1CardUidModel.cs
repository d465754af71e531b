/*
 * Exposes a command that asks the DESFire provider for the card UID and shows it as hex text in
 * CardUID. The same text is cleared when a profile-close, idle-activation, RF-reset or field-off
 * event arrives while the navigator's current module name mentions DESFire. The command is created
 * on first use and is enabled only while the provider's CanExecuteDESFireCommand returns true. The
 * provider call is queued on the Dispatcher rather than run inside the command handler. Nothing is
 * persisted, because Serialize and Deserialize do nothing.
 */
using System;
using Microsoft.Practices.Unity;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using System.Runtime.Serialization;
using System.IO;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;
using System.Linq;
using System.Windows;
using GALRENIA.Modules.KeyStore.Core;
namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1CardUidModel : BaseModel,IEV1CardUidModel
    {
        #region global variables

        private IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private IProvider m_provider;

        #endregion

        #region Ctor
        /// <summary>
        /// EV1CardUidModel constructor
        /// </summary>
        /// <param name="container"></param>
        public EV1CardUidModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Get Card UID", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

             // Resolved by the registration name "Provider". The container must hold an IProvider
             // registered under that name, or Unity throws and construction fails.
             m_provider=m_container.Resolve<IProvider>("Provider");
           
              
      
                // Passing true keeps a strong reference to this model, so the subscription stays
                // alive as long as the aggregator does. ThreadOption.UIThread makes
                // ClearDesCardUID run on the UI thread for each of the four events.
                m_eventAggregator.GetEvent<Modules.ProfileManager.Core.CloseProfileEvent>().Subscribe(ClearDesCardUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<Modules.ModuleISOlayers.Core.ActivateIdleEvent>().Subscribe(ClearDesCardUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<Modules.ModuleISOlayers.Core.RfResetEvent>().Subscribe(ClearDesCardUID, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<Modules.ModuleRwd.Core.FieldOffEvent>().Subscribe(ClearDesCardUID, ThreadOption.UIThread, true);
        }
        #endregion

        #region Command
        public ICommand Cmd_DESGetCardUIDCommand // DESFire UID command 
        {
            get
            {
                // Built on the first read and cached, so every binding shares one command instance
                // whose enabled state comes from CanExecuteCommand.
                return m_Cmd_GetCardUIDCommand ?? (m_Cmd_GetCardUIDCommand = new RelayCommand(ExecuteGetCardUIDCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region properties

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

        #region Functions

        private void ExecuteGetCardUIDCommand(object arg)
        {
            // Queued at Normal priority, so the command handler returns before the card exchange;
            // CardUID changes only when the dispatcher runs the delegate.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                   delegate
                                       {
                                           DesData desData = new DesData();                                          

                                           var modules = m_provider.ExecuteDESFireCommand("GetCardUID", desData);
                                           // Only status 0 updates CardUID; on any other status
                                           // the text shown before stays as it was.
                                           if (modules.Status == 0)
                                           {
                                               if (modules.ArgumentMap["CardUID"][0] != null)
                                               {
                                                   // The response bytes are cloned before formatting,
                                                   // so the string is built from this model's own copy
                                                   // and not from the provider's array.
                                                   byte[] data = (byte[])((modules.ArgumentMap["CardUID"][0] as byte[]).Clone());
                                                    CardUID = HexStringConverter.ByteArrayToString2(data, MaskType.NO_MASK);
                                               }
                                           }
                                       }));
        }
        private void ClearDesCardUID(Object arg)
        {
           // When no module name is set, nothing is cleared. ToUpper makes the match ignore case,
           // so any name containing "desfire" in any casing qualifies.
           if(GALRENIA.Modules.Navigator.NavigatorModule.moduleName!=null) 
          {
            if (GALRENIA.Modules.Navigator.NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
            {
                CardUID = string.Empty;
            }
           }
        }
        #endregion

        #region Cmd functions
        /// <summary>
        /// Does nothing; the UID read runs only through Cmd_DESGetCardUIDCommand.
        /// </summary>
        public override void Execute()
        {
        }
        // enable/Disable command based on isAuthenticated (satus of authentication)
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }
        #endregion

        #region overrides

        /// <summary>
        /// Writes and reads no state, so a saved profile restores nothing for this model.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {

        }
        public override void Deserialize(Stream stream, IFormatter formatter)
        {

        }
        #endregion

        #region global varbaliles

       
        /// <summary>
        /// Starts empty so bindings show a blank UID until the first successful read.
        /// </summary>
        private string m_CardUID = "";

        RelayCommand m_Cmd_GetCardUIDCommand;        

        #endregion

    }
}
