/*
 * A view model that exposes two relay commands: one formats the card and one reads its free
 * memory. Both queue their work on the Dispatcher and call the provider that was resolved from the
 * container under the name "Provider". A free-memory result is reversed into the opposite byte
 * order, formatted as text and stored in FreeMem, whose setter raises a change notification for
 * bindings. Both commands are enabled only while the provider reports that it can execute an EV2
 * command.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using Fasterflect;
using AvalonDock;

using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows;
using GALRENIA.Resources;

using GALRENIA.Log;
using GALRENIA.Modules.ModuleRwd.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class FreeMemoryModel : BaseModel, IFreeMemoryModel
    {
        #region Fields

        private IUnityContainer m_container;
        IProvider m_provider;

        private string m_FreeMem = "";

        #endregion

        #region Constructors

        public FreeMemoryModel(IUnityContainer container)
            : base("Free Mem & Format", container)
        {
            m_container = container;
            // Resolved once here, so every command uses this one provider instance for the life of
            // the model.
            m_provider = m_container.Resolve<IProvider>("Provider");
        }

        #endregion

        #region Commands

        public ICommand Cmd_DESFormatPICCCommand
        {
            get
            {
                // Created lazily on first access, and the same instance is returned afterwards.
                if (m_Cmd_FormatPICCCommand == null)
                    m_Cmd_FormatPICCCommand = new RelayCommand(ExecuteFormatPICCCommand, CanExecuteCommand);
                return m_Cmd_FormatPICCCommand;
            }
        }

        RelayCommand m_Cmd_FormatPICCCommand;

        public ICommand Cmd_DESFreeMemCommand
        {
            get 
            {
                if (m_Cmd_FreeMemCommand == null)
                    m_Cmd_FreeMemCommand = new RelayCommand(ExecuteFreeMemCommand, CanExecuteCommand);
                return m_Cmd_FreeMemCommand; 
            }
        }

        RelayCommand m_Cmd_FreeMemCommand;
        #endregion

        #region Public Properties

        public string FreeMem
        {
            get
            {
                return m_FreeMem;
            }
            set
            {
                m_FreeMem = value;
                Notify("FreeMem");
            }
        }

        #endregion

        #region Methods

        private void ExecuteFormatPICCCommand(object arg)
        {
            // BeginInvoke returns at once and the provider call runs later on the dispatcher
            // thread. The format result is discarded, so nothing shown here changes.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(delegate()
                {
                    var outData = new ActionService.DesData();
                    m_provider.ExecuteDESFireCommand("EV2FormatPICC", outData);
                }
                ));
        }

        private void ExecuteFreeMemCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(delegate()
                {
                    ActionService.DesData dataIn = new ActionService.DesData();
                    var outData = m_provider.ExecuteDESFireCommand("EV2FreeMem", dataIn);

                    // On any status other than Success, FreeMem keeps its previous text.
                    if (outData.Status == StatusCode.Success)
                    {
                        if(outData.ArgumentMap["FreeMemory"][0] != null)
                        {
                            byte[] bytes = (byte[])((outData.ArgumentMap["FreeMemory"][0] as byte[]).Clone());
                            // The bytes are reversed before formatting. For example, {0x00, 0x10,
                            // 0x02} becomes {0x02, 0x10, 0x00}.
                            byte[] data = ((byte[])bytes).Reverse().ToArray();
                            FreeMem = HexStringConverter.ByteArrayToString2(data, MaskType.Type1);
                        }
                    }
                }
                ));
        }

        /// <summary>
        /// Left empty: this model does its work only through the two commands.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Queried by both RelayCommands to decide whether they are enabled.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return (m_provider.CanExecuteDESFireEV2Command());
        }

        /// <summary>
        /// Nothing is written or read, so no state of this model survives serialization.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        #endregion
    }
}
