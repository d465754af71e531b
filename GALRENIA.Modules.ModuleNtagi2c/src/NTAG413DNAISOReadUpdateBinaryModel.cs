/*
 * Connects a view to two provider operations, "ISO Read Binary" and "ISO Update Binary". The file
 * offset, short file id and length come from bound hex-string properties. Each command queues its
 * work on the dispatcher, fills an Ntagi2cData argument map and calls the provider resolved in the
 * constructor. A read keeps calling while the provider reports more frames and shows the joined
 * bytes as hex in ISOCommandBinaryData, and an update converts that same text back to bytes and
 * sends it. Both commands are enabled only while the provider's CanExecuteNtagi2cCommand returns
 * true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.IO;
using ActionService;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using GALRENIA.Resources;
using System.Linq;

namespace GALRENIA.Modules.ModuleNtagi2c
{
	internal class NTAG413DNAISOReadUpdateBinaryModel : BaseModel, INTAG413DNAISOReadUpdateBinaryModel
	{
		/// <summary>
		/// Provider instance
		/// </summary>
		private IUnityContainer m_container;
		private IProvider m_provider;

		private RelayCommand m_Cmd_ISOReadBinaryCommand;
		private RelayCommand m_Cmd_ISOUpdateBinaryCommand;
		private int m_Noofbytes = 1;

		#region Constructor
		public NTAG413DNAISOReadUpdateBinaryModel(IUnityContainer container, IEventAggregator eventAggregator)
			: base("Read & Update Binary ", container)
		{
			m_container = container;
			// Resolves the named "Ntagi2cProvider" registration once; both command bodies and
			// CanExecuteCommand call through this instance.
			m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
			m_ISOBinaryFileSFid = new ObservableCollection<string>();
			// The loop runs only for loop = 0, so the list holds the single entry "00", formatted
			// as two uppercase hex digits.
			for (int loop = 0; loop < 1; loop++)
			{
                m_ISOBinaryFileSFid.Add(string.Format("{0:X2}", (byte)loop));
			}

			//The below variables should have a initialize for the View to pick the right
			//value at startup
            m_SelectedISOBinaryFileSFid = m_ISOBinaryFileSFid.First();
			// These defaults are hex text that the commands later parse with StringToByte, so "00"
			// means offset and length zero.
			m_ISOBinaryFileOffset = "00";
			m_ISOBinaryFileLength = "00";
		}
		#endregion

		#region ICommands

		/// <summary>
		/// Creates an ICommand that ISOReadBinary is bound to.  
		/// </summary>
		public ICommand Cmd_ISOReadBinaryCommand
		{
			get
			{
				// Created on first access and then reused, so every binding gets the same command
				// instance.
				if (m_Cmd_ISOReadBinaryCommand == null)
				{
					m_Cmd_ISOReadBinaryCommand = new RelayCommand(this.ExecuteISOReadBinaryCommand, this.CanExecuteCommand);
				}
				return m_Cmd_ISOReadBinaryCommand;
			}
		}

		/// <summary>
		/// Creates an ICommand that ISOUpdateBinary is bound to.  
		/// </summary>
		public ICommand Cmd_ISOUpdateBinaryCommand
		{
			get
			{
				if (m_Cmd_ISOUpdateBinaryCommand == null)
				{
					m_Cmd_ISOUpdateBinaryCommand = new RelayCommand(this.ExecuteISOUpdateBinaryCommand, this.CanExecuteCommand);
				}

				return m_Cmd_ISOUpdateBinaryCommand;
			}
		}
		#endregion

		#region Properties
		private string m_ISOBinaryFileOffset = "";
		public string ISOBinaryFileOffset
		{
			get
			{
				return m_ISOBinaryFileOffset;
			}
			set
			{
				m_ISOBinaryFileOffset = value;
				Notify("ISOBinaryFileOffset");
			}
		}

		private string m_ISOBinaryFileLength = "";
		public string ISOBinaryFileLength
		{
			get
			{
				return m_ISOBinaryFileLength;
			}
			set
			{
				m_ISOBinaryFileLength = value;
				Notify("ISOBinaryFileLength");
			}
		}

		private ObservableCollection<string> m_ISOBinaryFileSFid;
		public ObservableCollection<string> ISOBinaryFileSFid
		{
			get
			{
				return m_ISOBinaryFileSFid;
			}
			set
			{
				m_ISOBinaryFileSFid = value;
				Notify("ISOBinaryFileSFid");
			}
		}

		private string m_SelectedISOBinaryFileSFid = "";
		public string SelectedISOBinaryFileSFid
		{
			get
			{
				return m_SelectedISOBinaryFileSFid;
			}
			set
			{
				m_SelectedISOBinaryFileSFid = value;
				Notify("SelectedISOBinaryFileSFid");
			}
		}

		
		private string m_ISOCommandBinaryData = "";
		public string ISOCommandBinaryData
		{
			get
			{
				return m_ISOCommandBinaryData;
			}
			set
			{
				m_ISOCommandBinaryData = value;
				Notify("ISOCommandBinaryData");
			}
		}

		public int Noofbytes
		{
			get
			{
				return m_Noofbytes;
			}
			set
			{
				m_Noofbytes = value;
				Notify("Noofbytes");
			}
		}

		#endregion Properties

		#region ICommands Executes

		/// <summary>
		/// Executes 'ISO Read Binary', collecting all frames of the reply into ISOCommandBinaryData.
		/// </summary>
		/// <param name="arg"></param>
		private void ExecuteISOReadBinaryCommand(object arg)
		{
			// BeginInvoke queues the work rather than running it at once, so the bound properties
			// are read when the queued delegate runs, not when the command fires.
			Dispatcher.BeginInvoke((DispatcherPriority.Normal), new System.Threading.ThreadStart(() =>
			{
				Ntagi2cData context = new Ntagi2cData();
				// Option is 0 for the first call; after each frame that carries data, it is ORed
				// with 2, so later calls send 2.
				UInt16 option = 0;
				byte offset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.HexType);
				byte sfid = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.HexType);
				byte len = HexStringConverter.StringToByte(ISOBinaryFileLength, MaskType.HexType);

				context.ArgumentMap.Add("Option", new List<object> { option, typeof(UInt16) });
				context.ArgumentMap.Add("Offset", new List<object> { offset, typeof(byte) });
				context.ArgumentMap.Add("sFID", new List<object> { sfid, typeof(byte) });

				context.ArgumentMap.Add("BytestoRead", new List<object> { len, typeof(byte) });
				Ntagi2cData result;
				byte[] data = new byte[1];
				bool first = false;
				do
				{
					result = m_provider.ExecuteNtagi2cCommand("ISO Read Binary", context);
					// A frame is used only when the status is Successful or MoreFrames, the map is
					// non-empty and DataBuffer holds a non-null entry; otherwise nothing is
					// appended, but the loop still repeats while the status is MoreFrames.
					if (((result.Status == ActionStatus.Successful) || (result.Status == ActionStatus.MoreFrames)) && result.ArgumentMap.Count > 0 && result.ArgumentMap["DataBuffer"][0] != null)
					{
						byte[] val = (byte[])(result.ArgumentMap["DataBuffer"][0] as byte[]).Clone();

						if (first == false)
						{
							// The first data frame replaces the one-byte placeholder. For example,
							// a 4-byte frame followed by a 3-byte frame grows data from 1 to 4 to
							// 7 bytes, and the second frame is copied starting at index 4.
							Array.Resize(ref data, val.Length);
							first = true;
							Array.Copy(val, 0, data, 0, val.Length);
						}
						else
						{
							int originalLength = data.Length;
							Array.Resize(ref data, data.Length + val.Length);
							Array.Copy(val, 0, data, originalLength, val.Length);
						}

						// Option is removed before it is added again, so the map holds one Option
						// entry carrying the updated value.
						context.ArgumentMap.Remove("Option");
						option |= 2;
						context.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
					}
				}
				while (result.Status == ActionStatus.MoreFrames);
                // If no frame carried data, data is still the one-byte zero placeholder, so
                // nothing is shown.
                string res = first ? HexStringConverter.ByteArrayToString2(data, MaskType.HexType) : "";
				ISOCommandBinaryData = res;
			}));
		}

		private void ExecuteISOUpdateBinaryCommand(object arg)
		{
			Dispatcher.BeginInvoke((DispatcherPriority.Normal), new System.Threading.ThreadStart(() =>
			{
				Ntagi2cData context = new Ntagi2cData();
				byte offset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.HexType);
				byte sfid = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.HexType);
				// The edited hex text gets a "0x" prefix before parsing, so "A1B2" becomes
				// "0xA1B2". A null ISOCommandBinaryData leaves just "0x".
				string sourceString = "0x";
				if (ISOCommandBinaryData != null)
				{
					sourceString = sourceString.Insert(2, ISOCommandBinaryData);
				}
				byte[] data = HexStringConverter.StringToByteArray(sourceString, MaskType.HexType);

				context.ArgumentMap.Add("Offset", new List<object> { offset, typeof(byte) });
				context.ArgumentMap.Add("sFID", new List<object> { sfid, typeof(byte) });
				context.ArgumentMap.Add("UpdateData", new List<object> { data, typeof(byte[]) });

				// The returned result is not read, so the view shows nothing after an update.
				Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("ISO Update Binary", context);

			}));
		}

		#endregion ICommands Executes

		public override void Execute()
		{

		}

		/// <summary>
		/// The below function will decide which ICommand elements should be enabled or not
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		private bool CanExecuteCommand(object arg)
		{
			// WPF re-queries this for both commands, so their enabled state follows the provider's
			// current answer.
			return m_provider.CanExecuteNtagi2cCommand();
		}

		#region Serialize DeSerialize
		/// <summary>
		/// Nothing is written to the stream, and the catch only rethrows, so this model keeps no
		/// saved state.
		/// </summary>
		public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
		{
			try
			{
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Nothing is read from the stream, so the constructor defaults stay in place after a load.
		/// </summary>
		public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
		{
			try
			{
			}
			catch (Exception)
			{
				throw;
			}
		}
		#endregion Serialize DeSerialize

	}


}
