/*
 * Backs a view for three DESFire EV2 key-set commands: initialize, finalize and roll. The
 * constructor fills choice lists for key-set number ("01" to "0F"), key-set version ("01" to "FF")
 * and key type, and picks defaults. The bound properties hold the user's picks and raise change
 * notifications. When a command runs, it queues work on the dispatcher that reads the current
 * picks, packs them as typed byte arguments and passes a named command to the provider resolved
 * from the container. All three commands share one enable check that asks the provider, and
 * Serialize and Deserialize save and restore the four picks in a fixed order.
 */
using System;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Windows.Input;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using System.Linq;
using System.Runtime.Serialization;
namespace GALRENIA.Modules.ModuleDESFire
{
	public class KeySetCommandsModel : BaseModel, IKeySetCommandsModel
	{
		/// <summary>
		/// These names serve both as the list entries shown to the user and as the switch labels in
		/// ExecuteInitKeySetCommand, so both stay in step.
		/// </summary>
		private const string TWOK3DES = "2K3DES";
		private const string THREEK3DES = "3K3DES";
		private const string AES = "AES";

		private IUnityContainer m_container;
		private IProvider m_provider;

		//
		// Fields
		//

		private List<string> m_KeySetNoList;
		private List<string> m_KeySetVerList;
		private List<string> m_KeyTypeList;
		private string m_SelectedKeySetNo = "";
		private string m_SelectedKeySetVer = "";
		private string m_SelectedKeyType = "";
		/// <summary>
		/// Nullable so it can bind to a check box; only true sets the 0x80 flag, so false and null
		/// act alike.
		/// </summary>
		private bool? m_IsSecAppIdChecked = false;

		private RelayCommand m_Cmd_InitKeySetCommand;
		private RelayCommand m_Cmd_FinalizeKeySetCommand;
		private RelayCommand m_Cmd_RollKeySetCommand;

		//
		// Constructor
		//

		public KeySetCommandsModel(IUnityContainer container) : base("KeySet commands", container)
		{
			m_container = container;
			m_provider = m_container.Resolve<IProvider>("Provider");

            m_KeySetNoList = new List<string>();
            // Formats 1 to 15 as two hex digits, so 10 gives "0A"; zero is not offered.
            for (int i = 1; i <= 15; i++)
            {        
				m_KeySetNoList.Add(string.Format("{0:X2}", (byte)i));
            }
			// Set through the property so a change notification is raised; the first entry is
			// "01".
			SelectedKeySetNo = m_KeySetNoList.First();

            m_KeySetVerList = new List<string>();
            // 255 becomes "FF"; the byte cast cannot overflow in this range.
            for (int i = 1; i <= 255; i++)
            {
                m_KeySetVerList.Add(string.Format("{0:X2}", (byte)i));
            }
			SelectedKeySetVer = m_KeySetVerList.First();

            m_KeyTypeList = new List<string>();
			m_KeyTypeList.Add(TWOK3DES);
            m_KeyTypeList.Add(THREEK3DES);
			m_KeyTypeList.Add(AES);
			// Set through the field, not the property, so unlike the other two defaults no
			// notification is raised for this 3K3DES default.
			m_SelectedKeyType = THREEK3DES;
		}

		//
		// Properties
		//

        public ICommand Cmd_InitKeySetCommand
        {
            get
            {
                // Created on first read and then reused, so bindings always get the same command
                // instance.
                return m_Cmd_InitKeySetCommand ?? (
					m_Cmd_InitKeySetCommand = new RelayCommand(ExecuteInitKeySetCommand, CanExecuteCommand));
            } 
        }

        public ICommand Cmd_FinalizeKeySetCommand
        {
            get
            {
                return m_Cmd_FinalizeKeySetCommand ?? (
					m_Cmd_FinalizeKeySetCommand = new RelayCommand(ExecuteFinalizeKeySetCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_RollKeySetCommand
        {
            get
            {
                return m_Cmd_RollKeySetCommand ?? (
					m_Cmd_RollKeySetCommand = new RelayCommand(ExecuteRollKeySetCommand, CanExecuteCommand));
            }
        }

        public List<string> KeySetNoList
        {
            get
            {
                return m_KeySetNoList;
            }
            set
            {
				m_KeySetNoList = value;
                Notify("KeySetNoList");
            }
        }

        public string SelectedKeySetNo
        {
            get
            {
                return m_SelectedKeySetNo;
            }
            set
            {
				m_SelectedKeySetNo = value;
                Notify("SelectedKeySetNo");
            }
        }

        public List<string> KeySetVerList
        {
            get
            {
                return m_KeySetVerList;
            }
            set
            {
				m_KeySetVerList = value;
                Notify("KeySetVerList");
            }
        }

        public string SelectedKeySetVer
        {
            get
            {
                return m_SelectedKeySetVer;
            }
            set
            {
				m_SelectedKeySetVer = value;
                Notify("SelectedKeySetVer");
            }
        }

        public List<string> KeyTypeList
        {
            get
            {
                return m_KeyTypeList;
            }
            set
            {
				m_KeyTypeList = value;
                Notify("KeyTypeList");
            }
        }

        public string SelectedKeyType
        {
            get
            {
                return m_SelectedKeyType;
            }
            set
            {
				m_SelectedKeyType = value;
                Notify("SelectedKeyType");
            }
        }

        public bool? IsSecAppIdChecked
        {
            get { return m_IsSecAppIdChecked; }
            set { m_IsSecAppIdChecked = value; Notify("IsSecAppIdChecked"); }
        }

        private void ExecuteInitKeySetCommand(object arg)
        {
			// BeginInvoke queues the work and returns at once; the selections are read when the
			// delegate runs, not when the command was invoked.
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData data = new DesData();

				// Parses the selected hex text, such as "0F", to one byte; the listed values stay
				// within 0x01..0x0F, which leaves bit 7 free for the flag.
				byte keySetNo = HexStringConverter.StringToByte(m_SelectedKeySetNo, MaskType.OneByte);
				byte secAppIdFlag = (m_IsSecAppIdChecked == true) ? (byte)0x80 : (byte)0x00;
				// Example: key set "03" with the box checked gives 0x03 | 0x80 = 0x83.
				keySetNo |= secAppIdFlag;

				byte keySetType = 0;
				// Maps the name to type code 0, 1 or 2; an unknown name, such as one restored by
				// Deserialize, falls back to 0, the same as 2K3DES.
				switch (m_SelectedKeyType)
				{
					case TWOK3DES:
						keySetType = 0x00;
						break;
					case THREEK3DES:
						keySetType = 0x01;
						break;
					case AES:
						keySetType = 0x02;
						break;
					default:
						keySetType = 0x00;
						break;
				}

				// Each argument is a two-element list holding the value and its Type, stored under
				// the name the provider looks up.
				data.ArgumentMap.Add("KeySetNo", new List<object>() { keySetNo, typeof(byte) });
				data.ArgumentMap.Add("KeySetType", new List<object>() { keySetType, typeof(byte) });

                m_provider.ExecuteDESFireCommand("EV2InitKeySet", data);
            }));
        }

        private void ExecuteFinalizeKeySetCommand(object arg)
        {
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
				{
					DesData data = new DesData();

					byte keySetNo = HexStringConverter.StringToByte(m_SelectedKeySetNo, MaskType.OneByte);
					// Only finalize sends the version; init and roll ignore SelectedKeySetVer.
					byte keySetVer = HexStringConverter.StringToByte(m_SelectedKeySetVer, MaskType.OneByte);
					byte secAppIdFlag = (m_IsSecAppIdChecked == true) ? (byte)0x80 : (byte)0x00;
					keySetNo |= secAppIdFlag;

					data.ArgumentMap.Add("KeySetNo", new List<object>() { keySetNo, typeof(byte) });
					data.ArgumentMap.Add("KeySetVer", new List<object>() { keySetVer, typeof(byte) });

					m_provider.ExecuteDESFireCommand("EV2FinalizeKeySet", data);
				})); 
        }

        private void ExecuteRollKeySetCommand(object arg)
        {
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
			{
				DesData data = new DesData();

				byte keySetNo = HexStringConverter.StringToByte(m_SelectedKeySetNo, MaskType.OneByte);
				byte secAppIdFlag = (m_IsSecAppIdChecked == true) ? (byte)0x80 : (byte)0x00;
				keySetNo |= secAppIdFlag;

				data.ArgumentMap.Add("KeySetNo", new List<object>() { keySetNo, typeof(byte) });

				m_provider.ExecuteDESFireCommand("EV2RollKeySet", data);
			}));
        }

        /// <summary>
        /// Empty, because the work happens only through the three commands.
        /// </summary>
        public override void Execute()
        {
        }

        private bool CanExecuteCommand(object arg)
        {
			// The enabled state of all three commands depends on the provider alone, not on the
			// selections.
			return m_provider.CanExecuteDESFireEV2Command();
        }

		public override void Serialize(Stream stream, IFormatter formatter)
		{
			try
			{
				// This order must match Deserialize exactly: number, type, version, then the flag.
				formatter.Serialize(stream, SelectedKeySetNo);
				formatter.Serialize(stream, SelectedKeyType);
				formatter.Serialize(stream, SelectedKeySetVer);
				formatter.Serialize(stream, IsSecAppIdChecked);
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
				// A cast throws if the stream holds other types or a different order, and the
				// catch rethrows it unchanged; assigning through the properties raises
				// notifications for the restored values.
				SelectedKeySetNo = (string)formatter.Deserialize(stream);
				SelectedKeyType = (string)formatter.Deserialize(stream);
				SelectedKeySetVer = (string)formatter.Deserialize(stream);
				IsSecAppIdChecked = (bool?)formatter.Deserialize(stream);
			}
			catch (Exception)
			{
				throw;
			}
		}
	}
}
