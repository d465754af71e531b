/*
 * Two serializable view-model rows whose setters raise PropertyChanged so bound views refresh.
 * MF0EV1Data holds a block string, a hex data string, a highlight brush and a lock visibility;
 * storing a different Data value clears the brush to transparent. ShowValue and PrepareValue read
 * and write a 16-byte record in which a 32-bit value is stored, stored inverted, stored again, and
 * then followed by a block byte and its inverse, twice. MF0EV1Passwd holds serial number, password
 * and description strings. Fields marked NonSerialized come back from deserialization with type
 * defaults, not their initializers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleUlc
{
	#region class MF0EV1Data

	[Serializable()]
	public class MF0EV1Data : INotifyPropertyChanged
	{
		/// <summary>
		/// The parameterless constructor and SetDefaultValues both use these values.
		/// </summary>
		private const string DEFAULT_BLOCK           = "0000";
		private const string DEFAULT_DATA            = "00000000";

		private string         m_block               = null;
		private string         m_data                = null;

		[NonSerialized()]
		Brush                  m_color               = null;

		[NonSerialized()]
		Brush                  DEFAULT_BCK_COLOR     = Brushes.Transparent;
		#region Property: LockBytes

		[NonSerialized()]
		private System.Windows.Visibility m_LockBytes = System.Windows.Visibility.Collapsed;

		[NonSerialized()]
		private GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_LockBytesCommand = null;

		#endregion
		public MF0EV1Data() : this(DEFAULT_BLOCK, DEFAULT_DATA, Brushes.Transparent)
		{}
		
		public MF0EV1Data(string block, string data, Brush color) : this(block, data, color, false)
		{}
		
		public MF0EV1Data(string block, string data, Brush color, bool lockBytes)
		{
			m_block      = block;
			m_data       = data;
			m_color      = color;

			// True maps to Visible, so a caller's flag becomes the visibility of whatever binds to
			// LockBytes.
			m_LockBytes = lockBytes ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
		}
		
		public string Block
		{
			get { return m_block; }
			set 
			{ 
				m_block = value; 
				if(PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Block"));
			}
		}

		public string Data
		{
			get { return m_data; }
			set 
			{ 
				// An unchanged value returns early, so neither the brush reset nor any
				// notification happens.
				if(m_data == value)
					return;

				m_data  = value;
				// Goes through the Color setter, so a Color notification fires before the Data
				// one.
				Color   = Brushes.Transparent;

				if(PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Data"));
			}
		}

		public Brush Color
		{
			get { return m_color; }
			set 
			{ 
				m_color = value;
				if(PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Color"));
			}
		}

		#region Property: LockBytes

		public System.Windows.Visibility LockBytes
		{
			get
			{
				return m_LockBytes;
			}
			set
			{
				m_LockBytes = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LockBytes"));
			}
		}

		#endregion
		#region Property: LockBytesCommand

		public System.Windows.Input.ICommand LockBytesCommand
		{
			get
			{
				// The command is built on first read and the same instance is returned afterwards.
				return m_LockBytesCommand ?? (m_LockBytesCommand = new GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand(Execute_LockBytesCommand));
			}
		}

		#endregion


		/// <summary>
		/// Uses the setters so bindings are notified; Data notifies and resets Color only if it
		/// differed from the default.
		/// </summary>
		public void SetDefaultValues()
		{
			Block       = DEFAULT_BLOCK;
			Data        = DEFAULT_DATA;
            LockBytes   = System.Windows.Visibility.Collapsed;
		}


		#region INotifyPropertyChanged Members

		/// <summary>
		/// Keeps subscribers, typically views, out of the serialized object graph.
		/// </summary>
		[field: NonSerialized()]
		public event PropertyChangedEventHandler PropertyChanged;	
		
		#endregion


		/// <summary>
		/// The converted array needs at least 16 bytes; a shorter one throws on indexing. Example
		/// of a passing record, value 1 and block 04: 01 00 00 00 FE FF FF FF 01 00 00 00 04 FB 04
		/// FB gives "1". Any failed check gives "???".
		/// </summary>
		string ShowValue(string str_data)
		{
			byte[] ba_data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(str_data, MaskType.MASK_HEX);

			int    result = 0;

			if (ba_data[0] == ba_data[8] && ba_data[0] == (byte)(~ba_data[4]) &&
				ba_data[1] == ba_data[9] && ba_data[1] == (byte)(~ba_data[5]) &&
				ba_data[2] == ba_data[10] && ba_data[2] == (byte)(~ba_data[6]) &&
				ba_data[3] == ba_data[11] && ba_data[3] == (byte)(~ba_data[7]) &&
				ba_data[12] == ba_data[14] && ba_data[13] == ba_data[15] && ba_data[13] == (byte)(~ba_data[12]))
			{
				byte[] ba_temp = new byte[10];

				Array.Copy(ba_data, 0, ba_temp, 0, 4);

				// Only the first four bytes of the zeroed buffer are read, in platform byte order,
				// which is least significant first on common hardware and matches PrepareValue.
				result = BitConverter.ToInt32(ba_temp, 0);

				return result.ToString();
			}

			return "???";
		}

		
		/// <summary>
		/// Builds the record that ShowValue accepts, keeping no bytes of str_data, which only has
		/// to convert to at least 16 bytes.
		/// </summary>
		string PrepareValue(string str_block, string str_data, string str_value)
		{
			byte[] ba_data = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(str_data, MaskType.MASK_HEX);

			int    result  = 0;
			byte b_block = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(str_block, MaskType.MASK_HEX);

			if (b_block < 0 || b_block > 255)
			{
				return string.Empty;
			}

			// Text that is not an integer returns the input data unchanged rather than an empty
			// string.
			if (!int.TryParse(str_value, out result))
			{
				return str_data;
			}

			// Least significant byte first, into both value copies: 300 (0x12C) gives 2C 01 00 00.
			ba_data[0] = ba_data[8] = (byte)(result);
			ba_data[1] = ba_data[9] = (byte)(result >> 8);
			ba_data[2] = ba_data[10] = (byte)(result >> 16);
			ba_data[3] = ba_data[11] = (byte)(result >> 24);

			// For 300 the inverted copy becomes D3 FE FF FF.
			result = ~result;

			ba_data[4] = (byte)(result);
			ba_data[5] = (byte)(result >> 8);
			ba_data[6] = (byte)(result >> 16);
			ba_data[7] = (byte)(result >> 24);

			// Block 04 produces 04 FB 04 FB in the last four bytes.
			ba_data[12] = ba_data[14] = b_block;
			ba_data[13] = ba_data[15] = (byte)~b_block;

			return GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(ba_data, MaskType.MASK_HEX);
		}

		#region Methods: Execute_LockBytesCommand

		private void Execute_LockBytesCommand(object arg)
		{
		}
		
		#endregion
	}

	#endregion
	#region class MF0EV1Passwd

	/// <summary>
	/// Row for a password entry; like MF0EV1Data, each setter raises PropertyChanged with the
	/// property's name.
	/// </summary>
	[Serializable()]
	public class MF0EV1Passwd : INotifyPropertyChanged
	{
		private const string DEFAULT_SNO = "0000";
		private const string DEFAULT_PASSWD = "00000000";
		private const string DEFAULT_DESCRIPTION = "";

		private string         m_sno                 = null;
		private string         m_passwd              = null;
		private string         m_description         = null;
	
		public MF0EV1Passwd() : this(DEFAULT_SNO, DEFAULT_PASSWD, DEFAULT_DESCRIPTION)
		{}
		
		public MF0EV1Passwd(string sno, string passwd, string description)
		{
			m_sno          = sno;
			m_passwd       = passwd;
			m_description  = description;
		}
		
		public string SNO
		{
			get {return m_sno; }
			set {m_sno = value; if(PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("SNO")); }
		}

		public string Passwd
		{
			get {return m_passwd; } 
			// Only Passwd suppresses notifications for an unchanged value; SNO and Description
			// always notify.
			set { if(m_passwd == value)  
				  return;
			    m_passwd = value; if(PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Passwd")); 
			}
		}

		public string Description
		{
			get {return m_description; } 
			set {m_description = value; if(PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Description")); }
		}
	
		
		/// <summary>
		/// Resets through the setters so bound views see the defaults, including an empty
		/// description.
		/// </summary>
		public void SetDefaultValues()
		{
			SNO         = DEFAULT_SNO;
			Passwd      = DEFAULT_PASSWD;
			Description = DEFAULT_DESCRIPTION;
		}
		
		
		
		#region INotifyPropertyChanged Members

		[field: NonSerialized()]
		public event PropertyChangedEventHandler PropertyChanged;	
		
		#endregion
	}
	
	#endregion
}
