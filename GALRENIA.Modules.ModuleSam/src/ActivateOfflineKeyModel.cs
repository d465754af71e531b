/*
 * View model that turns a chosen key number, key version and optional diversification input into
 * one SAM_ActivateOfflineKey call on a provider resolved from the Unity container. The constructor
 * builds lookup tables that map hex labels to byte values and preselects an entry in each. Bound
 * properties call Notify with their own name whenever they are set. The command queues its work on
 * the dispatcher, so it reads the selections as they stand when the queued delegate runs.
 * Serialize and Deserialize handle the same five values in the same fixed order, and that order
 * must stay identical in both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

namespace GALRENIA.Modules.ModuleSam
{
    public class ActivateOfflineKeyModel : BaseModel, IActivateOfflineKeyModel
    {
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;


        #region Ctor
        public ActivateOfflineKeyModel(IUnityContainer container)
            : base("ActivateOfflineKey", container)
        {
            m_container = container;

            // Resolved by the registration name "SAMProvider"; both the command's enablement and
            // its execution go through this instance.
            m_provider = container.Resolve<IProvider>("SAMProvider");

            DivInputMask = GALRENIA.Resources.MaskType.FixedLength;

            // Seeds the list with a single default entry, which the constructor then makes the
            // selected diversification input.
            m_DivInpList = new ObservableCollection<string> { "0x00000000000000000000000000000000000000000000000000000000000000" };

            m_KeyNumbers = new Dictionary<string, byte>();
            // Fills 128 entries, "0x00" through "0x7F"; for example, i = 10 is stored under the
            // label "0x0A" with the value 10.
            for (byte i = 0; i <= 127; i++)
            {
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            // Preselects whichever entry the dictionary enumerates first.
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersions = new Dictionary<string, byte>();
            // The counter is an int because a byte counter tested with <= 255 would wrap from 255
            // back to 0 and never stop; this gives 256 entries, "0x00" through "0xFF".
            for(int i = 0; i <= 255; i++)
            {
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersions.First();

            m_SelectedDivInp = m_DivInpList.First();
        }
        #endregion

        /// <summary>
        /// Nullable so it can bind to a three-state control; only true leads to the diversification
        /// input being parsed.
        /// </summary>
        private bool? m_DiversifyKey = false;
        public bool? DiversifyKey
        {
            get { return m_DiversifyKey; }
            set
            {
                m_DiversifyKey = value;
                Notify("DiversifyKey");
            }
        }

        private ObservableCollection<string> m_DivInpList;
        public ObservableCollection<string> DivInpList
        {
            get { return m_DivInpList; }
            set
            {
                m_DivInpList = value;
                Notify("DivInpList");
            }
        }

        private string m_SelectedDivInp;
        public string SelectedDivInp
        {
            get {return m_SelectedDivInp;}
            set
            {
                m_SelectedDivInp = value;
                Notify("SelectedDivInp");
            }
        }

        /// <summary>
        /// Set to FixedLength in the constructor and passed to HexStringConverter when the selected
        /// input is parsed.
        /// </summary>
        public GALRENIA.Resources.MaskType DivInputMask { get; set; }

        /// <summary>
        /// list of all possible key numbers
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        public Dictionary<string, byte> KeyNumbers { get { return m_KeyNumbers; } }

        /// <summary>
        /// selected key number
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        /// <summary>
        /// list of all possible key versions
        /// </summary>
        private Dictionary<string, byte> m_KeyVersions;
        public Dictionary<string, byte> KeyVersions { get { return m_KeyVersions; } }

         /// <summary>
        /// selected key version
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }


        #region Cmd_SAM_ActivateOfflineKeyCommand
        private RelayCommand m_Cmd_SAM_ActivateOfflineKeyCommand = null;
        public ICommand Cmd_SAM_ActivateOfflineKeyCommand
        {
            get
            {
                // Created on first access and cached, so every binding shares one RelayCommand
                // instance.
                return m_Cmd_SAM_ActivateOfflineKeyCommand ?? (m_Cmd_SAM_ActivateOfflineKeyCommand = new RelayCommand(ExecuteCmd_SAM_ActivateOfflineKeyCommand, CanExecuteCmd_SAM_ActivateOfflineKeyCommand));
            }
        }

        private bool CanExecuteCmd_SAM_ActivateOfflineKeyCommand(object arg)
        {
            // Whether the command is enabled depends entirely on the provider.
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_SAM_ActivateOfflineKeyCommand(object arg)
        {
            // Queued at Normal priority rather than run inline, so the values below are read when
            // the delegate runs.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
            {
                byte keyNumber = SelectedKeyNumber.Value; //SAM_ActivateOfflineKey KeyNo
                byte keyVersion = SelectedKeyVersion.Value; //SAM_ActivateOfflineKey KeyV
                byte[] divInput = null;

                //get div input
                if (true == DiversifyKey && DiversifyKey != null)
                {
                    // Reached only when DiversifyKey is true; if it is false or null, divInput
                    // stays null and is still sent as the DivInput argument.
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInp, DivInputMask);
                }


                var data = new SamData();
                // Each argument is stored as a two-item list holding the value followed by its
                // type.
                data.ArgumentMap.Add("KeyNo", new List<object> { keyNumber, typeof(byte) });
                data.ArgumentMap.Add("KeyV", new List<object> { keyVersion, typeof(byte) });
                data.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                // The provider chooses the operation by this command name together with the
                // argument keys added above.
                m_provider.ExecuteSamCommand("SAM_ActivateOfflineKey", data);

            }));
        }
        #endregion

        /// <summary>
        /// Has no body; the work is done through the command instead.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Reads values in the order Serialize writes them; a stream written in a different
                // order makes these casts throw.
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                DiversifyKey = (bool?)formatter.Deserialize(stream);
                // Replaces the whole list object, so bindings are told through the setter's
                // notification.
                DivInpList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInp = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // Rethrows the same exception with its stack trace intact, so callers see the
                // original failure.
                throw;
            }
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Write order must match the read order in Deserialize.
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, SelectedKeyVersion);
                formatter.Serialize(stream, DiversifyKey);
                formatter.Serialize(stream, DivInpList);
                formatter.Serialize(stream, SelectedDivInp);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
