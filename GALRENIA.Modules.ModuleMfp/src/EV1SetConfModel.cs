/*
 * Backs a view that reads and writes a tag configuration entry through the provider registered as
 * "Mfp Provider". The user picks a hex option string from one of two lists and, for a write, types
 * a hex value. Each command converts these strings to ushort arguments in an MfpData request and
 * passes it to the provider as "UtilitiesSetConfig" or "UtilitiesGetConfig". Both commands are
 * enabled only while the provider says it can run a PC/SC command, and their work is queued on the
 * dispatcher rather than done inside the command call. A successful read writes the returned value
 * into GetConfigVal as a hex string. Serialize and Deserialize save and restore the option lists,
 * the selections and the value to write, in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Windows.Input;
using GALRENIA.Modules.Navigator;
using ActionService;

namespace GALRENIA.Modules.ModuleMfp
{
    public class EV1SetConfModel : BaseModel, IEV1SetConfModel
    {
        /// <summary>
        /// Resolved by name in the constructor; both commands and the CanExecute check go through
        /// it.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        private ObservableCollection<string> m_SetConfigOption;
        private ObservableCollection<string> m_GetConfigOption;
        private RelayCommand m_cmd_SetConfig;
        private RelayCommand m_cmd_GetConfig;

        private string m_SelectedSetConfigOption = "";
        private string m_SelectedGetConfigOption = "";
        private string m_GetConfigVal = "";
        private string m_SetConfigVal = "";
        
        public EV1SetConfModel(IUnityContainer container)
            : base("GetConfig & SetConfig", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");

            // Both lists start with the same three hex option strings. Each selection starts at
            // the first entry, so a command can run before the user picks anything.
            m_SetConfigOption = new ObservableCollection<string> { "00A1", "00A2","00A3"};
            m_SelectedSetConfigOption = m_SetConfigOption.First();

            m_GetConfigOption = new ObservableCollection<string> { "00A1", "00A2", "00A3"};
            m_SelectedGetConfigOption = m_GetConfigOption.First();
            // Default value to write; GetConfigVal stays empty until a read succeeds.
            m_SetConfigVal ="0000";
        }

        public ObservableCollection<string> SetConfigOption
        {
            get
            {
                return m_SetConfigOption;
            }
            set
            {
                m_SetConfigOption = value;
                Notify("SetConfigOption");
            }
        }

        public string SelectedSetConfigOption
        {
            get
            {
                return this.m_SelectedSetConfigOption;
            }

            set
            {

                this.m_SelectedSetConfigOption = value;
                Notify("SelectedSetConfigOption");

            }

        }

        public ObservableCollection<string> GetConfigOption
        {
            get
            {
                return m_GetConfigOption;
            }
            set
            {
                m_GetConfigOption = value;
                Notify("GetConfigOption");

            }
        }

        public string SelectedGetConfigOption
        {
            get
            {
                return this.m_SelectedGetConfigOption;
            }

            set
            {
                this.m_SelectedGetConfigOption = value;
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

        public ICommand Cmd_GetConfigCommand
        {
            get
            {
                // Created on first access and then cached, so bindings always receive the same
                // command instance.
                return m_cmd_GetConfig ?? (m_cmd_GetConfig = new RelayCommand(ExecuteGetConfigCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SetConfigCommand
        {
            get
            {
                return m_cmd_SetConfig ?? (m_cmd_SetConfig = new RelayCommand(ExecuteSetConfigCommand,CanExecuteCommand));
            }
        }

        public override void Execute()
        {
        }
        /// <summary>
        /// Command execution is allowed if there is communication with tag
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // RelayCommand calls this for both commands, so reads and writes are enabled or
            // disabled together.
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Deserialize reads the values back in this same order. GetConfigVal is not saved,
                // so a restored view shows no read result.
                formatter.Serialize(stream, GetConfigOption);
                formatter.Serialize(stream, SelectedGetConfigOption);
                formatter.Serialize(stream, SetConfigOption);
                formatter.Serialize(stream, SelectedSetConfigOption);
                formatter.Serialize(stream, SetConfigVal);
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
                // Each value is assigned through its property setter, so it raises its change
                // notification and bound controls refresh. The casts fail if the stream was not
                // written by Serialize in this order.
                GetConfigOption = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedGetConfigOption = (string)formatter.Deserialize(stream);
                SetConfigOption = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSetConfigOption = (string)formatter.Deserialize(stream);
                SetConfigVal = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {

                throw;
            }
        }

        private void ExecuteSetConfigCommand(object arg)
        {
            // Queued on the dispatcher at Normal priority, so the command call returns before the
            // request is built and sent.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                MfpData requestData = new MfpData();
                // Each argument entry is a list holding the converted value and then its type.
                // Here that is the selected option, converted with the hex mask, and
                // typeof(ushort).
                requestData.ArgumentMap.Add("SetConf", new List<object>
                {
                    (ushort) (HexStringConverter.StringToUShort(SelectedSetConfigOption,MaskType.MaskHex)),
                    typeof (ushort)
                });

                requestData.ArgumentMap.Add("Value", new List<object>
                {
                    (ushort) (HexStringConverter.StringToUShort(SetConfigVal,MaskType.MaskHex)),
                    typeof (ushort)
                });

                // The response to the write is not inspected.
                m_provider.ExecuteMfpCommand("UtilitiesSetConfig", requestData);
            }));
        }
        private void ExecuteGetConfigCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                MfpData requestData = new MfpData();

                requestData.ArgumentMap.Add("GetConfig", new List<object>
                {
                    (ushort) (HexStringConverter.StringToUShort(SelectedGetConfigOption,MaskType.MaskHex)),
                    typeof (ushort)
                });


                // This runs on the dispatcher thread, so the provider call holds that thread until
                // it returns.
                MfpData responseData = m_provider.ExecuteMfpCommand("UtilitiesGetConfig", requestData);

                // On any status other than Success, or when the first "Value" entry is null,
                // GetConfigVal keeps its previous text.
                if (responseData.Status == SCLState.Success)
                {
                    if (responseData.ArgumentMap["Value"][0] != null)
                    {
                        ushort value = (ushort)responseData.ArgumentMap["Value"][0];
                        // Assigned through the property so the bound display updates.
                        GetConfigVal = HexStringConverter.UShortToString2(value, MaskType.MaskHex);
                    }
                }
            }));
        }
    }
}
