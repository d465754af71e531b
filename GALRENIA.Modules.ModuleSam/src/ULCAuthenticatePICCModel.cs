/*
 * Model behind the "X-Ultralight" authenticate command. The constructor resolves the provider
 * registered as "SAMProvider" and fills the bindable key number, key version and diversification
 * input choices. When the relay command runs, it reads the current selections on the control's
 * dispatcher, packs them into a SamData argument map and sends that to the provider as
 * "ULCAuthenticatePICC". Serialize and Deserialize handle the six selection values in one fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore.Core;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Runtime.Serialization;
using System.IO;
using ActionService;

namespace GALRENIA.Modules.ModuleSam
{
    public class ULCAuthenticatePICCModel : BaseModel, IULCAuthenticatePICCModel
    {
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        /// <summary>
        /// Backing list for the diversification input choices; it starts with one hex entry, and
        /// DivInputList can replace it as a whole.
        /// </summary>
        ObservableCollection<string> m_DivInputList;
        string m_SelectedDivInput;
        /// <summary>
        /// Nullable; only the value true turns diversification on in the command, so false and null
        /// both leave it off.
        /// </summary>
        bool? m_DiversifyAuth = false;

        Dictionary<string, byte> m_KeyNumbers;
        KeyValuePair<string, byte> m_SelectedKeyNumber;

        Dictionary<string, byte> m_KeyVersions;
        KeyValuePair<string, byte> m_SelectedKeyVersion;

        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_Cmd_ULCAuthenticatePICCCommand;


        public ULCAuthenticatePICCModel(IUnityContainer container)
            : base("X-Ultralight", container)
        {
            m_container = container;
            // Named registration: the container must hold an IProvider registered under
            // "SAMProvider", or Resolve throws here.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            DivInputMask = MaskType.HEX;
            // The default entry is hex text; with DivInputMask set to HEX, the command converts it
            // to bytes when diversification is on.
            m_DivInputList = new ObservableCollection<string>() { "0x0000000000000000" };
            m_SelectedDivInput = m_DivInputList.First();

            #region Key Numbers

            this.m_KeyNumbers = new Dictionary<string, byte>();

            // Keys are the hex text and values are the byte, so i = 10 gives the key "0x0A"; the
            // range 0..0x7F yields 128 entries.
            for (byte i = 0; i <= 0x7F; i++)
            {
                this.m_KeyNumbers.Add(String.Format("0x{0:X2}", i), i);
            }

            m_SelectedKeyNumber = m_KeyNumbers.First();
            #endregion

            #region Key Versions

            this.m_KeyVersions = new Dictionary<string, byte>();

            // The counter is an int because a byte counter tested with <= 0xFF would wrap from 255
            // to 0 and never stop. The cast keeps each value in 0..255, giving 256 entries.
            for (int i = 0; i <= 0xFF; i++)
            {
                this.m_KeyVersions.Add(String.Format("0x{0:X2}", i), (byte)i);
            }

            m_SelectedKeyVersion = m_KeyVersions.First();
            #endregion
        }

        #region IULCAuthenticatePICCModel Members

        /// <summary>
        /// Checkbox to mark authetication with or without diversification. 
        /// False for without and true for with
        /// </summary>
        public bool? DiversifyAuth
        {
            get
            {
                return this.m_DiversifyAuth;
            }
            set
            {
                this.m_DiversifyAuth = value;
                Notify("DiversifyAuth");
            }
        }

        #region Key numbers section

        /// <summary>
        /// Key numbers list
        /// </summary>
        public Dictionary<string, byte> KeyNumbers { get { return this.m_KeyNumbers; } }

        /// <summary>
        /// Selected Key number. Default is 0.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get
            {
                return this.m_SelectedKeyNumber;
            }
            set
            {
                this.m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        #endregion

        #region Key versions section

        /// <summary>
        /// Key versions list
        /// </summary>
        public Dictionary<string, byte> KeyVersions { get { return this.m_KeyVersions; } }

        /// <summary>
        /// Selected Key version. Default is 0.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get
            {
                return this.m_SelectedKeyVersion;
            }
            set
            {
                this.m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        #endregion

        /// <summary>
        /// List of Diversification Inputs
        /// </summary>
        public ObservableCollection<string> DivInputList
        {
            get
            {
                return m_DivInputList;
            }
            set
            {
                m_DivInputList = value;
                Notify("DivInputList");
            }
        }

        /// <summary>
        /// Selected Diversification Input
        /// </summary>
        public string SelectedDivInput
        {
            get
            {
                return m_SelectedDivInput;
            }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        /// <summary>
        /// Diversification Input Masking property
        /// </summary>
        public MaskType DivInputMask
        {
            get;
            set;
        }

        public ICommand Cmd_ULCAuthenticatePICCCommand
        {
            get
            {
                // Created on first read and then cached, so every binding gets the same command;
                // CanExecuteCommand gates it and ExecuteCmd_ULCAuthenticatePICCCommand runs it.
                return this.m_Cmd_ULCAuthenticatePICCCommand ??
                    (this.m_Cmd_ULCAuthenticatePICCCommand = new GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand(
                    ExecuteCmd_ULCAuthenticatePICCCommand,
                    CanExecuteCommand));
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
                // Reads must keep exactly the order Serialize writes: key number, key version,
                // diversify flag, input list, selected input, mask. Each value is set through its
                // property, so each raises its own change notification.
                this.SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                this.SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                this.DiversifyAuth = (bool?)formatter.Deserialize(stream);
                // Replaces the list object itself, so bindings see a new collection rather than
                // changed items.
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedDivInput = (string)formatter.Deserialize(stream);
                this.DivInputMask = (MaskType)formatter.Deserialize(stream);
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
                // Each value is written as its own formatter record; a new field needs the same
                // position in Deserialize, or reads will cast the wrong record.
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, SelectedKeyVersion);
                formatter.Serialize(stream, DiversifyAuth);
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);
                formatter.Serialize(stream, DivInputMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        bool CanExecuteCommand(object arg)
        {
            // Availability depends only on the provider's state, not on the argument or on any
            // selection here.
            return this.m_provider.CanExecuteSamAV1AV2Command();
        }

        void ExecuteCmd_ULCAuthenticatePICCCommand(object arg)
        {
            // The work is queued on the control's own Dispatcher at Normal priority, so it runs
            // later on that thread and reads the selections at that moment, not when the command
            // fired.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                byte keyNo, KeyV;
                byte[] divInput;
                keyNo = this.SelectedKeyNumber.Value;
                KeyV = this.SelectedKeyVersion.Value;
                divInput = null;

                // divInput stays null unless the flag is exactly true; even then the null is still
                // placed in the argument map.
                if (this.DiversifyAuth == true && (this.DiversifyAuth != null))
                {
                    divInput = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(this.SelectedDivInput, this.DivInputMask);
                }

                ActionService.SamData samData = new ActionService.SamData();
                // Each argument is a two-item list of the value and its declared type, so a null
                // divInput still carries typeof(byte[]).
                samData.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });
                samData.ArgumentMap.Add("KeyV", new List<object>() { KeyV, typeof(byte) });
                samData.ArgumentMap.Add("DivInp", new List<object>() { divInput, typeof(byte[]) });

                // Sends the packed arguments under the name "ULCAuthenticatePICC"; this call runs
                // inside the queued action on the dispatcher thread.
                this.m_provider.ExecuteSamCommand("ULCAuthenticatePICC", samData);

            }));
        }
    }
}
