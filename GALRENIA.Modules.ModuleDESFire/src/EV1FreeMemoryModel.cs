/*
 * Wraps two DESFire provider operations behind commands that are created on first use. FreeMem
 * reads the card's free-memory bytes and shows them as hex text with their byte order reversed.
 * FormatPICC sends a format request and does not examine the result. Both commands share
 * CanExecuteCommand, so the provider's CanExecuteDESFireCommand enables or disables them together.
 * Each handler queues its provider call on the Dispatcher, and no state is persisted.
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
    public class EV1FreeMemoryModel : BaseModel,IEV1FreeMemoryModel
    {
        #region global variables

        private IUnityContainer m_container;
        private IProvider m_provider;

        #endregion

        #region Ctor
        /// <summary>
        /// EV1FreeMemoryModel constructor
        /// </summary>
        /// <param name="container"></param>
        public EV1FreeMemoryModel(IUnityContainer container)
            : base("Free Mem", container)
        {
            m_container = container;
            // Resolved by the name "Provider"; without that named registration, Unity throws and
            // the model cannot be built.
            m_provider = m_container.Resolve<IProvider>("Provider");                    
        }
        #endregion

        #region Command
        public ICommand Cmd_DESFormatPICCCommand // Format PICC command 
        {
            get
            {
                // Cached after the first read. It shares CanExecuteCommand with the free-memory
                // command, so the two always switch together.
                return m_Cmd_FormatPICCCommand ?? (m_Cmd_FormatPICCCommand = new RelayCommand(ExecuteFormatPICCCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESFreeMemCommand // Free Mem command 
        {
            get
            {
                return m_Cmd_FreeMemCommand ?? (m_Cmd_FreeMemCommand = new RelayCommand(ExecuteFreeMemCommand, CanExecuteCommand));
            }
        }
       
        #endregion

        #region properties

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

        #region Functions

        private void ExecuteFormatPICCCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                   delegate
                                   {
                                       var desData = new DesData();
                                       

                                       // The returned result is discarded, so neither status nor
                                       // data from the format call reaches a property, and FreeMem
                                       // keeps its last text afterwards.
                                       m_provider.ExecuteDESFireCommand("FormatPICC", desData);
                                   }));
        }

        private void ExecuteFreeMemCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                   delegate
                                   {
                                       var desData = new DesData();


                                       var modules = m_provider.ExecuteDESFireCommand("FreeMem", desData);
                                       // FreeMem changes only when the status is 0 and the
                                       // FreeMemory entry is not null; otherwise the previous text
                                       // remains.
                                       if (modules.Status == 0)
                                       {
                                           if (modules.ArgumentMap["FreeMemory"][0] != null)
                                           {
                                               byte[] data = (byte[])((modules.ArgumentMap["FreeMemory"][0] as byte[]).Clone());
                                               // Reverses the cloned bytes so the last received
                                               // byte comes first, e.g. received 01 02 03 is handed
                                               // to the formatter as 03 02 01.
                                               byte[] swap = data.Reverse().ToArray();
                                               FreeMem = HexStringConverter.ByteArrayToString2(swap, MaskType.NO_SWAP);                 
                                           }
                                       }
                                   }));
        }
        #endregion

        #region Cmd functions
        /// <summary>
        /// Does nothing; both operations run only through their commands.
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
        /// Empty, so FreeMem is neither saved nor restored with a profile.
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
        /// Empty until a read succeeds.
        /// </summary>
        private string m_FreeMem = "";
        

        RelayCommand m_Cmd_FormatPICCCommand;
        RelayCommand m_Cmd_FreeMemCommand;

        #endregion

    }
}
