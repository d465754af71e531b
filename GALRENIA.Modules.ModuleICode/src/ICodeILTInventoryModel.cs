/*
 * Collects the options for an ICODE ILT inventory from a set of nullable checkbox flags. It turns
 * them into named string arguments and runs the "ILT Inventory" command through the provider
 * resolved as "ICodeProvider". Each flag is a bindable property that raises a change notification
 * when set, and the groups of flags are read only when the command fires. The command's enabled
 * state comes from the provider, and its work is queued on the model's dispatcher. When the reader
 * reports success with a UII, that UII is formatted as hex and written both to the provider's
 * SelUII and to the "ICODE ILT Memory" model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleICode
{
	public class ICodeILTInventoryModel : BaseModel, IICodeILTInventoryModel
	{
		private readonly IProvider m_provider;
		private readonly IUnityContainer m_container;
		private readonly IEventAggregator m_eventAggregator;
		private RelayCommand m_Cmd_ICODEILTInventory;
		/// <summary>
		/// The initial values make LF_847KHZ, Manchester_4, ALL_00, S0, Inventoried_S0 and UII the
		/// starting choices. Nothing here keeps a group to one true flag; ExecuteICODEILTInventory
		/// sends the first true flag in its own fixed order.
		/// </summary>
		private bool? m_IsLF_423KHZchecked = false;
		private bool? m_IsLF_847KHZchecked = true;
		private bool? m_IsSelAll_00checked = true;
		private bool? m_IsSelAll_01checked = false;
		private bool? m_IsSelNot_Slchecked = false;
		private bool? m_IsSelSlchecked = false;
		private bool? m_IsManchester_2checked = false;
		private bool? m_IsManchester_4checked = true;
		private bool? m_IsSessionS0checked = true;
		private bool? m_IsSessionS1checked = false;
		private bool? m_IsSessionS2checked = false;
		private bool? m_IsSessionS3checked = false;
		private bool? m_IsTargetsInventoried_S0checked = true;
		private bool? m_IsTargetsInventoried_S2checked = false;
		private bool? m_IsTargetsSlchecked = false;
		private bool? m_IsMemBanksReservedchecked = false;
		private bool? m_IsMemBanksUIIchecked = true;
		private bool? m_IsMemBanksTIDchecked = false;
		private bool? m_IsMemBanksUserchecked = false;

		public ICodeILTInventoryModel(IUnityContainer container, IEventAggregator eventAggregator)
			: base("ICODE ILT Inventory", container)
		{
			m_container = container;
			m_eventAggregator = eventAggregator;
			// Resolving by name needs a provider registered as "ICodeProvider" before this model
			// is built, otherwise Unity's Resolve throws.
			m_provider = m_container.Resolve<IProvider>("ICodeProvider");
		}

		#region Properties

		/// <summary>
		/// Every setter notifies on each assignment, even when the value is unchanged. A null value
		/// counts as unchecked, because the command compares each flag with == true.
		/// </summary>
		public bool? IsLF_423KHZchecked
		{
			get { return m_IsLF_423KHZchecked; }
			set
			{
				m_IsLF_423KHZchecked = value;
				Notify("IsLF_423KHZchecked");
			}
		}

		public bool? IsLF_847KHZchecked
		{
			get { return m_IsLF_847KHZchecked; }
			set
			{
				m_IsLF_847KHZchecked = value;
				Notify("IsLF_847KHZchecked");
			}
		}

		public bool? IsSelAll_00checked
		{
			get { return m_IsSelAll_00checked; }
			set
			{
				m_IsSelAll_00checked = value;
				Notify("IsSelAll_00checked");
			}
		}

		public bool? IsSelAll_01checked
		{
			get { return m_IsSelAll_01checked; }
			set
			{
				m_IsSelAll_01checked = value;
				Notify("IsSelAll_01checked");
			}
		}

		public bool? IsSelNot_Slchecked
		{
			get { return m_IsSelNot_Slchecked; }
			set
			{
				m_IsSelNot_Slchecked = value;
				Notify("IsSelNot_Slchecked");
			}
		}

		public bool? IsSelSlchecked
		{
			get { return m_IsSelSlchecked; }
			set
			{
				m_IsSelSlchecked = value;
				Notify("IsSelSlchecked");
			}
		}

		public bool? IsManchester_2checked
		{
			get { return m_IsManchester_2checked; }
			set
			{
				m_IsManchester_2checked = value;
				Notify("IsManchester_2checked");
			}
		}

		public bool? IsManchester_4checked
		{
			get { return m_IsManchester_4checked; }
			set
			{
				m_IsManchester_4checked = value;
				Notify("IsManchester_4checked");
			}
		}

		public bool? IsSessionS0checked
		{
			get { return m_IsSessionS0checked; }
			set
			{
				m_IsSessionS0checked = value;
				Notify("IsSessionS0checked");
			}
		}

		public bool? IsSessionS1checked
		{
			get { return m_IsSessionS1checked; }
			set
			{
				m_IsSessionS1checked = value;
				Notify("IsSessionS1checked");
			}
		}

		public bool? IsSessionS2checked
		{
			get { return m_IsSessionS2checked; }
			set
			{
				m_IsSessionS2checked = value;
				Notify("IsSessionS2checked");
			}
		}

		public bool? IsSessionS3checked
		{
			get { return m_IsSessionS3checked; }
			set
			{
				m_IsSessionS3checked = value;
				Notify("IsSessionS3checked");
			}
		}

		public bool? IsTargetsInventoried_S0checked
		{
			get { return m_IsTargetsInventoried_S0checked; }
			set
			{
				m_IsTargetsInventoried_S0checked = value;
				Notify("IsTargetsInventoried_S0checked");
			}
		}

		public bool? IsTargetsInventoried_S2checked
		{
			get { return m_IsTargetsInventoried_S2checked; }
			set
			{
				m_IsTargetsInventoried_S2checked = value;
				Notify("IsTargetsInventoried_S2checked");
			}
		}

		public bool? IsTargetsSlchecked
		{
			get { return m_IsTargetsSlchecked; }
			set
			{
				m_IsTargetsSlchecked = value;
				Notify("IsTargetsSlchecked");
			}
		}

		public bool? IsMemBanksReservedchecked
		{
			get { return m_IsMemBanksReservedchecked; }
			set
			{
				m_IsMemBanksReservedchecked = value;
				Notify("IsMemBanksReservedchecked");
			}
		}

		public bool? IsMemBanksUIIchecked
		{
			get { return m_IsMemBanksUIIchecked; }
			set
			{
				m_IsMemBanksUIIchecked = value;
				Notify("IsMemBanksUIIchecked");
			}
		}

		public bool? IsMemBanksTIDchecked
		{
			get { return m_IsMemBanksTIDchecked; }
			set
			{
				m_IsMemBanksTIDchecked = value;
				Notify("IsMemBanksTIDchecked");
			}
		}

		public bool? IsMemBanksUserchecked
		{
			get { return m_IsMemBanksUserchecked; }
			set
			{
				m_IsMemBanksUserchecked = value;
				Notify("IsMemBanksUserchecked");
			}
		}

		#endregion Properties

		#region Commands

		public ICommand Cmd_ICODEILTInventory
		{
			get
			{
				// The command is built lazily on the first get and then reused, so every binding
				// sees the same instance.
				return m_Cmd_ICODEILTInventory ?? (m_Cmd_ICODEILTInventory = new RelayCommand(ExecuteICODEILTInventory, CanExecuteCommand));
			}
		}

		#endregion Commands

		#region Abstract Methods

		/// <summary>
		/// Does nothing; the inventory runs only through Cmd_ICODEILTInventory.
		/// </summary>
		public override void Execute()
		{
		}

		#endregion

		#region IModel Members

		/// <summary>
		/// Writes nothing, so the flags are not saved to the stream, and a new instance starts from
		/// the field initial values.
		/// </summary>
		public override void Serialize(Stream stream, IFormatter formatter)
		{
		}

		public override void Deserialize(Stream stream, IFormatter formatter)
		{
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// RelayCommand calls this to enable or disable the command, and the answer depends
		/// entirely on the provider.
		/// </summary>
		private bool CanExecuteCommand(object arg)
		{
			return m_provider.CanExecuteICodeCommand();
		}

		private void ExecuteICODEILTInventory(object arg)
		{
			// BeginInvoke queues the delegate and returns at once. The body runs later on the
			// dispatcher's thread, and it reads the bound flags and calls the provider there.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart) delegate
			{
				var icodeData = new ICodeData();

				// Each argument starts empty; if no flag in its group is true, the empty string is
				// what gets sent.
				string Dr = "";
				string M = "";
				string Sel = "";//缺省为ALL
				string Session = "";//缺省为S0会话
				string Targets = "";

				string MemBanks = "";//待选择的内存区

				#region 选择操作码参数

				//选择射频频段
				if (IsLF_423KHZchecked == true)
				{
					Dr = "LF_423KHZ";
				}
				else if (IsLF_847KHZchecked == true)
				{
					Dr = "LF_847KHZ";
				}

				//选择编码方式
				if (IsManchester_2checked == true)
				{
					M = "Manchester_2";
				}
				else if (IsManchester_4checked == true)
				{
					M = "Manchester_4";
				}

				//选择Sel状态
				if (IsSelAll_00checked == true)
				{
					// Earlier branches win. For example, with ALL_00 and SL both true, only
					// "ALL_00" is sent.
					Sel = "ALL_00";
				}
				else if (IsSelAll_01checked == true)
				{
					Sel = "ALL_01";
				}
				else if (IsSelNot_Slchecked == true)
				{
					Sel = "NOT_SL";
				}
				else if (IsSelSlchecked == true)
				{
					Sel = "SL";
				}

				//选择会话
				if (IsSessionS0checked == true)
				{
					Session = "S0";
				}
				else if (IsSessionS1checked == true)
				{
					Session = "S1";
				}
				else if (IsSessionS2checked == true)
				{
					Session = "S2";
				}
				else if (IsSessionS3checked == true)
				{
					Session = "S3";
				}

				//选择目标状态
				if (IsTargetsInventoried_S0checked == true)
				{
					Targets = "Inventoried_S0";
				}
				else if (IsTargetsInventoried_S2checked == true)
				{
					Targets = "Inventoried_S2";
				}
				else if (IsTargetsSlchecked == true)
				{
					Targets = "SL";
				}

				#endregion

				#region 选择内存区参数

				// The order here is Reserved, TID, UII, User, which differs from the field order.
				// With the default UII flag and TID both true, "TID" is sent.
				if (IsMemBanksReservedchecked == true)
				{
					MemBanks = "Reserved";
				}

				else if (IsMemBanksTIDchecked == true)
				{
					MemBanks = "TID";
				}

				else if (IsMemBanksUIIchecked == true)
				{
					MemBanks = "UII";
				}

				else if (IsMemBanksUserchecked == true)
				{
					MemBanks = "User";
				}

				#endregion

				#region 对操作码的参数表赋值

				// A fresh ICodeData gets each key once. Each value is a two-item list holding the
				// chosen string and typeof(string).
				icodeData.ArgumentMap.Add("Dr", new List<object> { Dr, typeof(string) });
				icodeData.ArgumentMap.Add("M", new List<object> { M, typeof(string) });
				icodeData.ArgumentMap.Add("Sel", new List<object> { Sel, typeof(string) });
				icodeData.ArgumentMap.Add("Session", new List<object> { Session, typeof(string) });
				icodeData.ArgumentMap.Add("Targets", new List<object> { Targets, typeof(string) });
				icodeData.ArgumentMap.Add("MemBanks", new List<object> { MemBanks, typeof(string) });

				#endregion

				// This call runs inside the dispatcher callback. Its result carries a Status and
				// its own ArgumentMap with the reply values.
				var isCommandCompleted = m_provider.ExecuteICodeCommand("ILT Inventory", icodeData);

				// The && short-circuits, so the "UII" entry is read only when Status is 0. Success
				// here also requires that the entry's first element is not null.
				if (isCommandCompleted.Status == 0 && ((IDictionary<string, IList<object>>) isCommandCompleted.ArgumentMap)["UII"][0] != null)
				{
					// Clone copies the byte array, so the hex strings are built from a separate
					// copy rather than the reply's own buffer.
					var uii = (byte[]) ((((IDictionary<string, IList<object>>) isCommandCompleted.ArgumentMap)["UII"][0] as byte[]).Clone());
					// The uii bytes are formatted with MaskType.FreeForm, and the same conversion
					// is repeated for the memory model below.
					m_provider.SelUII = HexStringConverter.ByteArrayToString2(uii, MaskType.FreeForm);
					// The model resolved under the name "ICODE ILT Memory" receives the same hex
					// text that was just stored in SelUII.
					var m_ICODEILTMemoryModel = m_container.Resolve<ICodeILTMemoryModel>("ICODE ILT Memory");
					m_ICODEILTMemoryModel.UII = HexStringConverter.ByteArrayToString2(uii, MaskType.FreeForm);
				}

			});

		}

		#endregion

	}
}
