using System;
using System.Reflection;
using GALRENIA.Resources;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;


using ActionService;

using GALRENIA.Modules.Menu;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.ModuleMfp;
using GALRENIA.Modules.ModuleMfp.Core;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleMfc.Core;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Security.Cryptography.X509Certificates;

#region NameSpace GALRENIA.Modules.ModuleMf 

namespace GALRENIA.Modules.ModuleMfc
{
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.ModuleRwd.Core;
    using GALRENIA.Modules.ProfileManager;
    using GALRENIA.Resources;

    using Microsoft.Practices.Composite.Events;

    /// <summary>
    /// ModuleMfc section
    /// </summary>

    #region Class MfcToolBarModel

    /// <summary>
    /// Class MfcToolBarModel
    /// </summary>
    public class MfcToolBarModel : ModuleMfp.BaseModel, IMfcToolBarModel
    {
        #region Data Members

        // Instance of the Unity Container, EventAggregator
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        // Declare RelayCommand for reset button
        private RelayCommand m_resetCommand;

        //Declare RelayCommand for FieldOffCommand button
        private RelayCommand m_FieldOffCommand;

        //Declare RelayCommand for FieldOnCommand button
        private RelayCommand m_FieldOnCommand;

        //Declare RelayCommand for ActivateIdleCommand button
        private RelayCommand m_ActivateIdleCommand;

        // Service to get the handle
        private readonly IRwdDao m_RwdService;

        // Selected UID and received buffer
        private string m_selUIDtxt;
        private string m_RXBuffer;

        #endregion


        #region Constructor

        /// <summary>
        /// Constructor of MfcToolBarModel
        /// Initializes a new instance of the MfcToolBarModel class
        /// </summary>
        public MfcToolBarModel(IUnityContainer container, IEventAggregator eventAggregator)
           : base("Mfc ToolBar", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // This model owns its own ActionService instance; it is not taken from the container.
            m_RwdService = new ActionService.ActionService();

            
			// The container holds this model as a single instance, so these subscriptions are made
			// once. Passing true keeps a strong reference, so the aggregator keeps the model
			// alive. Handlers run on the UI thread because they set bound properties.
			this.m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(UpdateMfcUID, ThreadOption.UIThread,true);
            // An RF reset or a field-off clears the UID only while a Classic module is shown.
            this.m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearMfcUID, ThreadOption.UIThread, true);
            this.m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearMfcUID, ThreadOption.UIThread, true);
            this.m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearUID, ThreadOption.UIThread, true); //Clear selected UID when switching module (like MFP)
            // A UID request is answered by a direct PC/SC exchange in DisplayUID, not through the
            // provider.
            this.m_eventAggregator.GetEvent<GetUIDEvent>().Subscribe(DisplayUID, ThreadOption.UIThread, true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reset Command representing the Reset button
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                // Created on the first get and reused afterwards, so bindings always see the same
                // command object.
                return m_resetCommand ?? (m_resetCommand =
                    new RelayCommand(ExecuteReset, CanExecutePCSCCommand));
            }
        }

        /// <summary>
        /// FieldOffCommand Command representing the Field Off button
        /// </summary>
        public ICommand FieldOffCommand
        {
            get
            {
                return m_FieldOffCommand ?? (m_FieldOffCommand =
                    new RelayCommand(ExecuteFieldOff, CanExecuteCommand));
            }
        }

        /// <summary>
        /// FieldOnCommand Command representing the Field On button
        /// </summary>
        public ICommand FieldOnCommand
        {
            get
            {
                return m_FieldOnCommand ?? (m_FieldOnCommand =
                    new RelayCommand(ExecuteFieldOn, CanExecuteCommand));
            }
        }

        /// <summary>
        /// ActivateIdleCommand Command representing the Activate Idle button
        /// </summary>
        public ICommand ActivateIdleCommand
        {
            get
            {
                return m_ActivateIdleCommand ?? (m_ActivateIdleCommand =
                    new RelayCommand(ExecuteActivateIdle, CanExecuteCommand));
            }
        }

        /// <summary> Store and Notify SelUIDtxt property </summary>
        public string SelUIDtxt
        {
            get { return m_selUIDtxt; }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }

        /// <summary> Store and Notify the RXBuffer property </summary>
        public string RXBuffer
        {
            get
            {
                return m_RXBuffer;
            }
            set
            {
                m_RXBuffer = value;
                Notify("RXBuffer");
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// CanExecuteCommand determines whether the command can be executed.
        /// </summary>
        /// <param name="arg"> User input argument</param>
        /// <returns>true if the RF reset command can be executed</returns>
        private bool CanExecuteCommand(object arg)
        {
            // The container is resolved again on every CanExecute query. The button state follows
            // whether the MICORE RF reset command is currently available.
            IMICOREModel micore = m_container.Resolve<IMICOREModel>();
            return micore.Cmd_RfResetCommand.CanExecute(null);
        }
        private bool CanExecutePCSCCommand(object arg)
        {
            // With any PC/SC reader selected, Reset is always enabled, whatever the MICORE state.
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used")
                return true;

            IMICOREModel micore = m_container.Resolve<IMICOREModel>();
            return micore.Cmd_RfResetCommand.CanExecute(null);
        }

        /// <summary>
        /// Implements the action associated with the Reset button
        /// </summary>
        /// <param name="arg">User input argument</param>
        private void ExecuteReset(object arg)
        {
            // All three models are resolved before the branch, even though each path uses only
            // some of them.
            IISO14443AL3Model l3 = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");
            ProfileModel profile = m_container.Resolve<ProfileModel>();
            PCSCModel pcscModel = m_container.Resolve<PCSCModel>();
            // ACR128 HAL 3 implementation "does not cater for sending cmd when getuid is in progress", 
            // hence close and open pcsc is a MUST! 
            if (CommObjects.Instance.m_SelectedPCSCReader!="Not Used" && CommObjects.Instance.pcscMode==PCSC_MODE.REFLECTIVE)
            {
                profile.ClosePCSC();
                Thread.Sleep(300); //give buffer to close PC/SC dll properly
                profile.OpenPCSC();
            }
            else
            {
                     // This path covers no PC/SC reader and a non-reflective PC/SC mode. If the
                     // layer 3 reset is unavailable, nothing happens.
                     if (l3.RFResetCommand.CanExecute(null))
                         l3.RFResetCommand.Execute(null);
            }
        }

        /// <summary>
        /// Implements the action associated with the Field Off button
        /// </summary>
        /// <param name="arg">User input argument</param>
        private void ExecuteFieldOff(object arg)
        {
            
            IMICOREModel micore = m_container.Resolve<IMICOREModel>();
            // Guarded by the MICORE command's own CanExecute, so a disabled command is skipped
            // silently.
            if (micore.Cmd_FieldOffCommand.CanExecute(null))
                micore.Cmd_FieldOffCommand.Execute(null);
        }

        /// <summary>
        /// Implements the action associated with the Field On button
        /// </summary>
        /// <param name="arg">User input argument</param>
        private void ExecuteFieldOn(object arg)
        {
            
            IMICOREModel micore = m_container.Resolve<IMICOREModel>();
            if (micore.Cmd_FieldOnCommand.CanExecute(null))
                micore.Cmd_FieldOnCommand.Execute(null);
        }

        /// <summary>
        /// Implements the action associated with the Activate Idle button
        /// </summary>
        /// <param name="arg">User input argument</param>
        private void ExecuteActivateIdle(object arg)
        {
            
            IISO14443AL3Model l3 = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");
            if (l3.ActivateIdleCommand.CanExecute(null))
                l3.ActivateIdleCommand.Execute(null);
        }

        #endregion

        #region Overridenmethods

        /// <summary>
        /// Implement ICommand interface Execute() method
        /// </summary>
        public override void Execute()
        {
            // Currently No implementation
        }


        /// <summary>
        /// Override the Serialize() method
        /// </summary>
        /// <param name="stream">Stream to serialize the data</param>
        /// <param name="formatter">Formatter to serialize the data</param>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // Currently No implementation
        }


        /// <summary>
        /// Override the Deserialize() method
        /// </summary>
        /// <param name="stream">Stream to deserialize the data</param>
        /// <param name="formatter">Formatter to deserialize the data</param>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // Currently No implementation
        }

        #endregion
        #region Private Methods

        /// <summary>
        ///  Implements the action associated with the Get/Refresh UID button
        /// </summary>
        private void DisplayUID(object obj)
        {
            RwdData rwdData = new RwdData();
            byte[] UIDcmd = { 0xFF, 0xCA, 0x00, 0x00, 0x00 } ;
            // The list holds the buffer followed by its element type.
            rwdData.ArgumentMap.Add("TxBuffer", new List<object>() { UIDcmd, typeof(Byte) });
            rwdData = m_RwdService.PCSCExchange(rwdData);

            // A non-zero status or a null reply leaves RXBuffer and SelUIDtxt at their previous
            // values.
            if (rwdData.Status == 0 && rwdData.ArgumentMap["RxBuffer"][0] != null)
            {
                byte[] _RXBuffer = rwdData.ArgumentMap["RxBuffer"][0] as byte[];
                // Formatting works on a copy, so the array held in the ArgumentMap is left
                // untouched.
                _RXBuffer = (byte[])_RXBuffer.Clone();
                this.RXBuffer = HexStringConverter.ByteArrayToString2(_RXBuffer, MaskType.BYTERR);

                // Drops the last four characters of the hex text, e.g. a 14-character reply keeps
                // its first 10. Remove throws if the text is shorter than four characters.
                string _SelUIDtxt = this.RXBuffer.Remove(this.RXBuffer.Length - 4);
                this.SelUIDtxt = _SelUIDtxt;
            }

               
        }

        /// <summary>
        ///  Update the selected uid
        /// </summary>
        private void UpdateMfcUID(object obj)
        {
            // The name test is case-insensitive through ToUpper. A null module name means no
            // update.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("CLASSIC"))
            {
                ModuleISOlayers.IProvider provider = m_container.Resolve<ModuleISOlayers.IProvider>("Provider");
                // The UID comes from the provider's selection, not from a new card exchange.
                SelUIDtxt = HexStringConverter.ByteArrayToString2(provider.SelectedUid, MaskType.BYTERR);
            }
        }

        private void ClearMfcUID(object obj)
        {
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("CLASSIC"))
                SelUIDtxt = "";           
        }

        /// <summary>
        /// Unlike ClearMfcUID, this clears regardless of which module is shown.
        /// </summary>
        private void ClearUID(object obj)
        {
            SelUIDtxt = "";
        }

        #endregion

    }
    #endregion

    #region Class ModuleMfcMenuView
    /// <summary>
    /// Class ModuleMfcMenuView
    /// </summary>
    public partial class ModuleMfcMenuView : UserControl, IModuleMfcMenuView
    {
        #region Constructor

        /// <summary>
        /// Constructor of ModuleMfcMenuView
        /// Initializes a new instance of the ModuleMfcMenuView class
        /// </summary>
        public ModuleMfcMenuView()
        {
            InitializeComponent();
        }
        #endregion

        #region SetProperties

        /// <summary>
        /// Model to be set for this view
        /// </summary>
        public IModuleMfcMenuPresenterModel Model
        {
            set
            {
                // The cast needs the concrete ModuleMfcMenuPresenterModel; any other
                // implementation gives a null reference here.
                DataContext = (value as ModuleMfcMenuPresenterModel).MfcMenuModel;
            }
        }

        #endregion

    }
    #endregion

   
}
#endregion NameSpace
