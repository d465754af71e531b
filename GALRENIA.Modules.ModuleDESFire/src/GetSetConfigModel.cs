/*
 * Lets the user pick a configuration option from a fixed list and either read its 16-bit value
 * from the card or write a 16-bit value to it. Both actions go through the provider's EV2 utility
 * commands, which CanExecuteDESFireEV2Command must allow. Each request builds a DesData whose
 * ArgumentMap entries are two-element lists, value first and type second, with the selected hex
 * strings converted by HexStringConverter. A read result lands in GetConfigVal, while the outcome
 * of a write is not surfaced. The option lists, both selections and SetConfigVal are written in a
 * fixed order by Serialize and read back in that same order by Deserialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using System.Collections.ObjectModel;


using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class GetSetConfigModel : BaseModel,  IGetSetConfigModel
    {
        #region global variables

        private IUnityContainer m_container;
        private IProvider m_provider;

        #endregion
        #region constructor
        public GetSetConfigModel(IUnityContainer container)
            : base("GetConfig & SetConfig", container)
        {
            m_container = container;

            // Resolved by the name "Provider"; without that named registration, Unity throws
            // during construction.
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Both lists start with the same three strings but are separate collections, so
            // replacing or editing one leaves the other unchanged.
            m_SetConfigOption = new ObservableCollection<string>
                               {
                                   "00A1",
                                   "00A2",
                                   "00A3"
                               };
            // First() needs a non-empty list; with these literal entries, the initial selection is
            // "00A1", and the get selection below works the same way.
            m_SelectedSetConfigOption = m_SetConfigOption.First();

            m_GetConfigOption = new ObservableCollection<string>
                               {
                                   "00A1",
                                   "00A2",
                                   "00A3",                       
                               };
            m_SelectedGetConfigOption = m_GetConfigOption.First();
            // Default write value, so a set issued before any edit sends whatever "0000" converts
            // to.
            m_SetConfigVal = "0000";
        }

        #endregion
        #region Command
        public ICommand Cmd_GetConfigCommand // command 
        {
            get
            {
                // Built on the first read and cached; its enabled state comes from
                // CanExecuteCommand, just like the set command.
                return m_cmd_GetConfig ?? (m_cmd_GetConfig = new RelayCommand(ExecuteGetConfigCommand,CanExecuteCommand));
            }
        }
        public ICommand Cmd_SetConfigCommand // command 
        {
            get
            {
                return m_cmd_SetConfig ?? (m_cmd_SetConfig = new RelayCommand(ExecuteSetConfigCommand,CanExecuteCommand));
            }
        }           
        #endregion

        #region properties

        /// <summary>
        /// Setting replaces the whole collection and raises a notification. SelectedSetConfigOption
        /// is not checked against the new list.
        /// </summary>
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
                return m_SelectedSetConfigOption;
            }

            set
            {
                m_SelectedSetConfigOption = value;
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
                return m_SelectedGetConfigOption;
            }

            set
            {
                m_SelectedGetConfigOption = value;
                Notify("SelectedGetConfigOption");
            }
        }

        /// <summary>
        /// Only ExecuteGetConfigCommand assigns this value, and it is not part of the serialized
        /// state.
        /// </summary>
        public string GetConfigVal
        {
            get
            {
                return m_GetConfigVal;
            }

            set
            {
                m_GetConfigVal = value;
                Notify("GetConfigVal");
            }
        }

        public string SetConfigVal
        {
            get
            {
                return m_SetConfigVal;
            }

            set
            {
                m_SetConfigVal = value;
                Notify("SetConfigVal");
            }
        }

        #endregion

        #region Functions

        private void ExecuteGetConfigCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                   delegate
                                   {
                                       var desData = new DesData();
                                       // The selected option text becomes a UInt16 paired with
                                       // typeof(UInt16). This value-then-type shape is used by
                                       // every ArgumentMap entry built in these models.
                                       desData.ArgumentMap.Add("Config",
                                                                 new List<object>
                                                                           {
                                                                               HexStringConverter.StringToUShort(
                                                                                   SelectedGetConfigOption, MaskType.NO_MASK),
                                                                               typeof (UInt16)
                                                                           });
                                     

                                       // Runs synchronously inside the dispatched delegate; the
                                       // returned Status decides whether GetConfigVal changes.
                                       var modules = m_provider.ExecuteDESFireCommand("EV2UtilitiesGetConfig", desData);
                                       if (modules.Status == 0)
                                       {
                                           if (modules.ArgumentMap["Value"][0] != null)
                                           {
                                               // Unboxing to UInt16 works only if the entry holds
                                               // exactly a boxed UInt16; any other boxed type
                                               // throws InvalidCastException.
                                               var configdata = (UInt16)modules.ArgumentMap["Value"][0];
                                               // On a non-zero status or a null value, GetConfigVal
                                               // keeps the text it had before.
                                               GetConfigVal = HexStringConverter.UShortToString2(configdata, MaskType.NO_MASK);
                                           }
                                       }
                                   }));
        }
        private void ExecuteSetConfigCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                   delegate
                                   {

                                       var desData = new DesData();
                                       // Both Config and Value are read from the properties when
                                       // the delegate runs, not when the command was clicked, so
                                       // any edit made before the dispatcher reaches it is what
                                       // gets sent.
                                       desData.ArgumentMap.Add("Config",
                                                                new List<Object>
                                                                          {
                                                                              HexStringConverter.StringToUShort(
                                                                                   SelectedSetConfigOption, MaskType.NO_MASK),
                                                                              typeof (UInt16)
                                                                          });
                                       desData.ArgumentMap.Add("Value",
                                                                 new List<Object>
                                                                           {
                                                                               HexStringConverter.StringToUShort(
                                                                                   SetConfigVal, MaskType.NO_MASK),
                                                                               typeof (UInt16)
                                                                           });
                                      

                                       // The result is dropped, so a failed write shows no change
                                       // here. GetConfigVal is not refreshed either; seeing the
                                       // stored value needs a separate get.
                                       m_provider.ExecuteDESFireCommand("EV2UtilitiesSetConfig", desData);
                                             }));
        }
        
        #endregion

        #region Cmd functions

        public override void Execute()  
        {
        }
         // enable/Disable command based on isAuthenticated (satus of authentication)
        private bool CanExecuteCommand(object arg)
        {
                return m_provider.CanExecuteDESFireEV2Command();
        }
        #endregion

        #region overrides

        /// <summary>
        /// The write order must match Deserialize exactly: get options, get selection, set options,
        /// set selection, set value. GetConfigVal is not included.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, GetConfigOption);
                formatter.Serialize(stream, SelectedGetConfigOption);
                formatter.Serialize(stream, SetConfigOption);
                formatter.Serialize(stream, SelectedSetConfigOption);
                formatter.Serialize(stream, SetConfigVal);               
            }
            catch (Exception)
            {
                // Rethrows the same exception with its original stack trace, so the caller sees
                // the formatter's failure unchanged.
                throw;                                 
            }
        }
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each cast must match the type written at the same position in the stream, so a
                // stream written in another order fails with InvalidCastException or a formatter
                // exception. Assigning through the properties raises a change notification for
                // each value.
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
        #endregion

       #region global varbaliles

        /// <summary>
        /// Filled in the constructor; Deserialize may later replace both with restored collections.
        /// </summary>
        private ObservableCollection<string> m_SetConfigOption;
        private ObservableCollection<string> m_GetConfigOption;

        private string m_SelectedSetConfigOption = "";
        private string m_SelectedGetConfigOption = "";
        private string m_GetConfigVal = "";
        private string m_SetConfigVal ="";

        RelayCommand m_cmd_SetConfig;
        RelayCommand m_cmd_GetConfig;


        #endregion

    }
}
