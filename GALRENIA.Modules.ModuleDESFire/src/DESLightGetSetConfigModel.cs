/*
 * Reads and writes one of three configuration entries on a DESFire Light card by passing a DesData
 * argument map to the provider taken from the Unity container. The constructor fills two identical
 * option lists and selects the first entry of each. The bound selection and value properties raise
 * change notifications through Notify. Each command's CanExecute asks the provider, and its
 * Execute queues work on the model's Dispatcher, which turns the selected hex text into a UInt16
 * and calls the provider by command name. Only the get command writes a result back, into
 * GetConfigVal, and Serialize and Deserialize store nothing for this model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Runtime.Serialization;
using System.Threading;
using GALRENIA.Resources;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities;


namespace GALRENIA.Modules.ModuleDESFire
{
    public class DESLightGetSetConfigModel : BaseModel, IDESLightGetSetConfigModel
    {
        #region Member

        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once in the constructor under the name "Provider". Both commands and their
        /// shared CanExecute check go through it.
        /// </summary>
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        private String m_SelectedSetConfigOption = "";
        private String m_SelectedGetConfigOption = "";
        /// <summary>
        /// Shows the result of the last successful read. It stays empty until a read succeeds and
        /// keeps its old text when a read fails.
        /// </summary>
        private String m_GetConfigVal = "";
        /// <summary>
        /// Hex text for the value sent by the set command, starting at "0000". It is turned into a
        /// UInt16 only when that command runs.
        /// </summary>
        private String m_SetConfigVal = "";

        private ObservableCollection<string> m_SetConfigOption;
        private ObservableCollection<string> m_GetConfigOption;

        private RelayCommand m_Cmd_DESLightSetConfig;
        private RelayCommand m_Cmd_DESLightGetConfig;

        #endregion

        #region Constructor
        public DESLightGetSetConfigModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" GetConfig & SetConfig ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Both lists hold the same three hex entries and both selections start at "00A1", so
            // either command can run before the user picks anything.
            m_SetConfigOption = new ObservableCollection<string> { "00A1", "00A2", "00A3" };
            m_SelectedSetConfigOption = m_SetConfigOption.First();

            m_GetConfigOption = new ObservableCollection<string> { "00A1", "00A2", "00A3" };
            m_SelectedGetConfigOption = m_GetConfigOption.First();
            m_SetConfigVal = "0000";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Created on first access and cached in its field, so every binding gets the same command
        /// object.
        /// </summary>
        public ICommand Cmd_DESLightGetConfig
        {
            get
            {
                return m_Cmd_DESLightGetConfig ??
                       (m_Cmd_DESLightGetConfig = new RelayCommand(ExecuteGetConfigCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESLightSetConfig
        {
            get
            {
                return m_Cmd_DESLightSetConfig ??
                       (m_Cmd_DESLightSetConfig = new RelayCommand(ExecuteSetConfigCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Does nothing; all card work here goes through the two commands.
        /// </summary>
        public override void Execute()
        {
        }

        public ObservableCollection<string> SetConfigOption
        {
            get { return m_SetConfigOption; }
            set
            {
                m_SetConfigOption = value;
                Notify("SetConfigOption");
            }
        }

        public string SelectedSetConfigOption
        {
            get { return m_SelectedSetConfigOption; }
            set
            {
                m_SelectedSetConfigOption = value;
                Notify("SelectedSetConfigOption");
            }
        }

        public ObservableCollection<string> GetConfigOption
        {
            get { return m_GetConfigOption; }
            set
            {
                m_GetConfigOption = value;
                Notify("GetConfigOption");
            }
        }

        public string SelectedGetConfigOption
        {
            get { return m_SelectedGetConfigOption; }
            set
            {
                m_SelectedGetConfigOption = value;
                Notify("SelectedGetConfigOption");
            }
        }

        public string GetConfigVal
        {
            get { return m_GetConfigVal; }
            set
            {
                m_GetConfigVal = value;
                Notify("GetConfigVal");
            }
        }

        public string SetConfigVal
        {
            get { return m_SetConfigVal; }
            set
            {
                m_SetConfigVal = value;
                Notify("SetConfigVal");
            }
        }
        #endregion

        /// <summary>
        /// Both commands share this check, so the provider's answer enables or disables them
        /// together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// Returns at once, and the queued delegate reads SelectedGetConfigOption when it runs, not
        /// when the command fired. The reply is used only when Status is 0 and the first item under
        /// "Value" is not null. That item must then be a boxed UInt16 for the unboxing cast to
        /// succeed.
        /// </summary>
        private void ExecuteGetConfigCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        new ThreadStart(delegate
                                        {
                                            DesData ddataret = new DesData();
                                            // Every DesData argument here is a list holding the
                                            // value first and its type second.
                                            ddataret.ArgumentMap.Add("Config", new List<object>() { HexStringConverter.StringToUShort(SelectedGetConfigOption, MaskType.HexString), typeof(UInt16) });

                                            DesData retData = m_provider.ExecuteDESFireCommand("DESLightUtilitiesGetConfig", ddataret);
                                            if ((retData.Status == 0) && (retData.ArgumentMap["Value"][0] != null))
                                            {
                                                UInt16 buffStatus = (UInt16)retData.ArgumentMap["Value"][0];
                                                GetConfigVal = HexStringConverter.UShortToString2(buffStatus, MaskType.HexString) ;
                                            }
                                           
                                        })
                                        );
        }

        /// <summary>
        /// Sends the selected entry under "Config" and the SetConfigVal text under "Value", both as
        /// UInt16. The returned DesData is not read, so GetConfigVal does not change after a set.
        /// </summary>
        private void ExecuteSetConfigCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        new ThreadStart(delegate
                                        {
                                            DesData ddataret = new DesData();
                                            ddataret.ArgumentMap.Add("Config", new List<object>() { HexStringConverter.StringToUShort(SelectedSetConfigOption, MaskType.HexString), typeof(UInt16) });
                                            ddataret.ArgumentMap.Add("Value", new List<object>() { HexStringConverter.StringToUShort(SetConfigVal, MaskType.HexString), typeof(UInt16) });
                                            m_provider.ExecuteDESFireCommand("DESLightUtilitiesSetConfig", ddataret);

                                        })
                                        );
        }

        /// <summary>
        /// Both persistence overrides are empty, so no selection or value of this model is written
        /// to or read from the stream.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }


    }
}
