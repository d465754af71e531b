/*
 * A view-model for a screen that reads and changes one key usage counter (KUC) entry on a SAM. It
 * builds lists of hex choices and copies some of its selections into a separate
 * OfflineChangeKUCModel. It can save its settings to a stream and load them back in a fixed order.
 * Two commands pack the selected values into a SamData argument map and run them through the
 * provider. The "get" command writes the entry it reads back into the selections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ActionService;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Runtime.Serialization;
using System.IO;
using static BraviNor.Hal.SamAV2;
using ErrorCode = ActionService.Status;

namespace GALRENIA.Modules.ModuleSam
{
	public class ChangeKUCEntryModel : BaseModel, IChangeKUCEntryModel
	{
		private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Taken from the container. The setters of UpdateLimit, UpdateKeyNoCKUC, UpdateKeyVCKUC,
        /// IsPlain, SamUidList, SelectedSamUid and SelectedRefNoKUC copy their value into it. The
        /// limit, key, cryptogram and CurVal selections are not copied.
        /// </summary>
        private OfflineChangeKUCModel changeKUCModel;

		private ObservableCollection<string>    m_SamUidList;
		private string					        m_SelectedSamUid;

		private ObservableCollection<string>	m_RefNoKUC;
		private string					        m_SelectedRefNoKUC;

		private ObservableCollection<string>	m_Limit;
		private string							m_SelectedLimit;
        /// <summary>
        /// Parses SelectedLimit when a change is sent and formats the limit read back by the get
        /// command. It is set to Hexa here and restored by Deserialize.
        /// </summary>
        public MaskType LimitMask { get; set; }

		private ObservableCollection<string>	m_KeyNoCKUC;
		private string							m_SelectedKeyNoCKUC;

		private ObservableCollection<string>	m_KeyVCKUC;
		private string							m_SelectedKeyVCKUC;

		private string m_CurVal;
        /// <summary>
        /// Not assigned in the constructor, so it holds the enum's default member until Deserialize
        /// sets it. It parses and formats CurVal.
        /// </summary>
        public MaskType CurValMask { get; set; }
        
		private ObservableCollection<string> m_OfflineCryptogramList;
		private string m_SelectedOfflineCryptogram;
        public MaskType OfflineCryptogramMask { get; set; }

        /// <summary>
        /// These flags start as false. The change command counts only true as set, so null and
        /// false both mean off.
        /// </summary>
        private bool? m_UpdateLimit = false;
        private bool? m_UpdateKeyNoCKUC = false;
        private bool? m_UpdateKeyVCKUC = false;
        private bool? m_IsPlain = false;
        
        public ChangeKUCEntryModel(IUnityContainer container)
          : base("KUCEntryManagement", container)
		{
            m_container = container;
			// Resolved by the name "SAMProvider". It decides whether the commands are enabled and
			// runs both SAM commands.
			m_provider = m_container.Resolve<IProvider>("SAMProvider");
            changeKUCModel = m_container.Resolve<OfflineChangeKUCModel>();

			// A single placeholder UID. The field is assigned directly rather than through the
			// setter, so the placeholder is not pushed into changeKUCModel here.
			m_SamUidList = new ObservableCollection<string>() { "0x00000000000000" };
			m_SelectedSamUid = m_SamUidList.First();
			
			// kUC number
			m_RefNoKUC = new ObservableCollection<string>();
			// Yields "0x00" through "0x0F", then "0xFF" is appended, giving 17 entries. A byte
			// counter works here because the loop stops at 0x0F.
			for (byte i = 0; i <= (byte)0x0F; i++)
			{
				m_RefNoKUC.Add(string.Format("0x{0:X2}", i));
			}
			m_RefNoKUC.Add("0xFF");

            LimitMask = MaskType.Hexa;
            m_Limit = new ObservableCollection<string> { "0x00000000", "0xFFFFFFFF" };

			m_KeyNoCKUC = new ObservableCollection<string>();
			// 128 entries from "0x00" to "0x7F", plus "0xFE" and "0xFF", for 130 in all.
			for (int i = 0x00; i <= 0x7F; i++)
			{
				m_KeyNoCKUC.Add(string.Format("0x{0:X2}", i));
			}
			m_KeyNoCKUC.Add("0xFE");
			m_KeyNoCKUC.Add("0xFF");

			m_KeyVCKUC = new ObservableCollection<string>();
			// 256 entries. The counter must be an int: a byte can never exceed 0xFF, so the
			// condition would stay true and the loop would never end.
			for (int i = 0x00; i <= 0xFF; i++)
			{
				m_KeyVCKUC.Add(string.Format("0x{0:X2}", i));
			}

			m_OfflineCryptogramList = new ObservableCollection<string> { "0x00" };
			SelectedOfflineCryptogram = m_OfflineCryptogramList.First();
            OfflineCryptogramMask = MaskType.Hexa;

			// These assignments run after every list exists and go through the setters. For
			// example, "0x00" for the KUC number reaches changeKUCModel, and the limit starts at
			// "0x00000000".
			SelectedRefNoKUC = m_RefNoKUC.First();
			SelectedLimit = m_Limit.First();
			SelectedKeyNoCKUC = m_KeyNoCKUC.First();
			SelectedKeyVCKUC = m_KeyVCKUC.First();
		}

		public bool? UpdateLimit
        {
			get { return m_UpdateLimit; }
			set { m_UpdateLimit = value; changeKUCModel.UpdateLimit = value; Notify("UpdateLimit"); }
        }

        public bool? UpdateKeyNoCKUC
        {
			get { return m_UpdateKeyNoCKUC; }
			set { m_UpdateKeyNoCKUC = value; changeKUCModel.UpdateKeyNoCKUC = value; Notify("UpdateKeyNoCKUC"); }
        }

        public bool? UpdateKeyVCKUC
        {
			get { return m_UpdateKeyVCKUC; }
			set { m_UpdateKeyVCKUC = value; changeKUCModel.UpdateKeyVCKUC = value; Notify("UpdateKeyVCKUC"); }
        }

        public bool? IsPlain
        {
			get { return m_IsPlain; }
			set { m_IsPlain = value; changeKUCModel.IsPlain = value; Notify("IsPlain"); }
        }

		public ObservableCollection<string> SamUidList 
		{
			get { return m_SamUidList; }
			set { m_SamUidList = value; changeKUCModel.SamUidList = value; Notify("SamUidList"); }
		}

		public string SelectedSamUid
		{
			get { return m_SelectedSamUid; }
			set 
			{ 
				m_SelectedSamUid = value;
				// Adds a new UID to changeKUCModel's list only if that list is not null and lacks
				// the UID. This model's own SamUidList is not changed.
				if (changeKUCModel.SamUidList != null && !changeKUCModel.SamUidList.Contains(value))
                {
                    changeKUCModel.SamUidList.Add(value);
                }
				changeKUCModel.SelectedSamUid = value;
				Notify("SelectedSamUid"); 
			}
		}

		public ObservableCollection<string> RefNoKUC
		{
			get { return m_RefNoKUC; }
			set { m_RefNoKUC = value; Notify("RefNoKUC"); }
		}

		public string SelectedRefNoKUC
		{
			get { return m_SelectedRefNoKUC; }
			set 
			{ 
				m_SelectedRefNoKUC = value;
				changeKUCModel.SelectedRefNoKUC = value;
				Notify("SelectedRefNoKUC"); 
			}
		}

		public ObservableCollection<string> Limit
		{
			get { return m_Limit; }
			set { m_Limit = value; Notify("Limit"); }
		}

		public string SelectedLimit
		{
			get { return m_SelectedLimit; }
			set { m_SelectedLimit = value; Notify("SelectedLimit"); }
		}

		public ObservableCollection<string> KeyNoCKUC
		{
			get { return m_KeyNoCKUC; }
			set { m_KeyNoCKUC = value; Notify("KeyNoCKUC"); }
		}

		public string SelectedKeyNoCKUC
		{
			get { return m_SelectedKeyNoCKUC; }
			set { m_SelectedKeyNoCKUC = value; Notify("SelectedKeyNoCKUC"); }
		}

		public ObservableCollection<string> KeyVCKUC
		{
			get { return m_KeyVCKUC; }
			set { m_KeyVCKUC = value; Notify("KeyVCKUC"); }
		}

		public string SelectedKeyVCKUC
		{
			get { return m_SelectedKeyVCKUC; }
			set { m_SelectedKeyVCKUC = value; Notify("SelectedKeyVCKUC"); }
		}

		public ObservableCollection<string> OfflineCryptogramList
		{
			get { return m_OfflineCryptogramList; }
			set { m_OfflineCryptogramList = value; Notify("OfflineCryptogramList"); }
		}

		public string SelectedOfflineCryptogram
		{
			get { return m_SelectedOfflineCryptogram; }
			set { m_SelectedOfflineCryptogram = value; Notify("SelectedOfflineCryptogram"); }
		}

		public string CurVal
		{
			get { return m_CurVal; }
			set { m_CurVal = value; Notify("CurVal"); }
		}

        private ICommand m_Cmd_SAM_ChangeKeyUsageCounterCommand;
        public ICommand Cmd_SAM_ChangeKeyUsageCounterCommand
        {
            // Created once on first access. Both commands share CanExecuteCommand, so they are
            // enabled or disabled together.
            get { return m_Cmd_SAM_ChangeKeyUsageCounterCommand ?? (m_Cmd_SAM_ChangeKeyUsageCounterCommand = new RelayCommand(ExecuteCmd_SAM_ChangeKeyUsageCounterCommand, CanExecuteCommand)); }
        }

        private ICommand m_Cmd_SAM_GetKeyUsageCounterCommand;
        public ICommand Cmd_SAM_GetKeyUsageCounterCommand
        {
            get { return m_Cmd_SAM_GetKeyUsageCounterCommand ?? (m_Cmd_SAM_GetKeyUsageCounterCommand = new RelayCommand(ExecuteCmd_SAM_GetKeyUsageCounterCommand, CanExecuteCommand)); }
        }

		public override void Execute()
		{
		}

		/// <summary>
		/// Reads the 16 values in exactly the order Serialize writes them, so any change to one
		/// method must be made to the other. Values are assigned through the properties, so the
		/// copied ones reach changeKUCModel and each raises its notification.
		/// </summary>
		public override void Deserialize(Stream stream, IFormatter formatter)
		{
			try
			{
				UpdateLimit = (bool?)formatter.Deserialize(stream);
				UpdateKeyNoCKUC = (bool?)formatter.Deserialize(stream);
				UpdateKeyVCKUC = (bool?)formatter.Deserialize(stream);
                IsPlain = (bool?)formatter.Deserialize(stream);
				// SamUidList is restored first, and its setter gives changeKUCModel the same
				// collection. The SelectedSamUid setter then checks against the restored list.
				SamUidList = (ObservableCollection<string>)formatter.Deserialize(stream);
				SelectedSamUid = (string)formatter.Deserialize(stream);
				SelectedRefNoKUC = (string)formatter.Deserialize(stream);
				Limit = (ObservableCollection<string>)formatter.Deserialize(stream);
				SelectedLimit = (string)formatter.Deserialize(stream);
				SelectedKeyNoCKUC = (string)formatter.Deserialize(stream);
				SelectedKeyVCKUC = (string)formatter.Deserialize(stream);
				LimitMask = (MaskType)formatter.Deserialize(stream);
                CurValMask = (MaskType)formatter.Deserialize(stream);
				OfflineCryptogramList = (ObservableCollection<string>)formatter.Deserialize(stream);
				SelectedOfflineCryptogram = (string)formatter.Deserialize(stream);
                OfflineCryptogramMask = (MaskType)formatter.Deserialize(stream);

			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Writes 16 values. CurVal itself is not stored, only its mask. The RefNoKUC, KeyNoCKUC
		/// and KeyVCKUC lists are not stored either, because the constructor rebuilds them.
		/// </summary>
		public override void Serialize(System.IO.Stream stream, IFormatter formatter)
		{
			try
			{
				formatter.Serialize(stream, UpdateLimit);
                formatter.Serialize(stream, UpdateKeyNoCKUC);
                formatter.Serialize(stream, UpdateKeyVCKUC);
                formatter.Serialize(stream, IsPlain);

				formatter.Serialize(stream, SamUidList);
				formatter.Serialize(stream, SelectedSamUid);

				formatter.Serialize(stream, SelectedRefNoKUC);

				formatter.Serialize(stream, Limit);
				formatter.Serialize(stream, SelectedLimit);

				formatter.Serialize(stream, SelectedKeyNoCKUC);
				formatter.Serialize(stream, SelectedKeyVCKUC);

				formatter.Serialize(stream, LimitMask);
				formatter.Serialize(stream, CurValMask);

				formatter.Serialize(stream, OfflineCryptogramList);
				formatter.Serialize(stream, SelectedOfflineCryptogram);
				formatter.Serialize(stream, OfflineCryptogramMask);
			}
			catch (Exception)
			{
				throw;
			}
		}

       private bool CanExecuteCommand(object arg)
       {
           // Depends only on the provider's state and ignores the command argument.
           return m_provider.CanExecuteSamAV1AV2Command();
       }


       private void ExecuteCmd_SAM_ChangeKeyUsageCounterCommand(object arg)
       {
           // The work is queued on the Dispatcher at Normal priority. The properties are read when
           // the queued delegate runs, not when the command is triggered.
           Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
           {
               ChangeKUCEntry_Option option = new ChangeKUCEntry_Option();

               // Only true sends the entry in plain. A null value counts as false.
               option.sentPlain = IsPlain == true;

               byte kucNo = HexStringConverter.StringToByte(SelectedRefNoKUC, MaskType.Hexa);
               ChangeKUCEntry_ProMas proMas = new ChangeKUCEntry_ProMas();
               proMas.updateKeyNoCKUC = UpdateKeyNoCKUC == true;
               proMas.updateKeyVCKUC = UpdateKeyVCKUC == true;
               proMas.updateLimit = UpdateLimit == true;

               KucEntry entry = new KucEntry(null);
               entry.KeyNoCKUC = HexStringConverter.StringToByte(SelectedKeyNoCKUC, MaskType.Hexa);
               entry.KeyVCKUC = HexStringConverter.StringToByte(SelectedKeyVCKUC, MaskType.Hexa);
               // The limit uses LimitMask and the current value uses CurValMask, so each is parsed
               // in its own format. CurVal has no initial value in this class.
               entry.Limit = HexStringConverter.StringToLong(SelectedLimit, LimitMask);
               entry.Value = HexStringConverter.StringToLong(CurVal, CurValMask);

               // A UID is parsed only in plain mode. In any other mode null is still added under
               // "SamUid", so the argument map always holds five keys.
               byte[] samUid = null;
               if (IsPlain == true)
               {
                   samUid = HexStringConverter.StringToByteArray(SelectedSamUid, MaskType.Hexa);
               }

               SamData data = new SamData();
               // Each argument is a two-item list: the value, then its Type.
               data.ArgumentMap.Add("Option", new List<object>() { option, typeof(ChangeKUCEntry_Option) });
               data.ArgumentMap.Add("KucNo", new List<object>() { kucNo, typeof(byte) });
               data.ArgumentMap.Add("ProMas", new List<object>() { proMas, typeof(ChangeKUCEntry_ProMas) });
               data.ArgumentMap.Add("KucEntry", new List<object>() { entry, typeof(KucEntry) });
               data.ArgumentMap.Add("SamUid", new List<object>() { samUid, typeof(byte[]) });

               // The returned SamData is not used, so nothing on screen changes after a change is
               // sent.
               m_provider.ExecuteSamCommand("SAM_ChangeKeyUsageCounter", data);
           }));
       }

	   private void ExecuteCmd_SAM_GetKeyUsageCounterCommand(object arg)
       {
           Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
           {
               // Only the KUC number is sent. The reply supplies the rest under the "KucEntry"
               // key.
               byte kucNo = HexStringConverter.StringToByte(SelectedRefNoKUC, MaskType.Hexa);

               SamData data = new SamData();
               data.ArgumentMap.Add("KucNo", new List<object>() { kucNo, typeof(byte) });
               
               SamData result = m_provider.ExecuteSamCommand("SAM_GetKeyUsageCounter", data);
               // A null or failed result leaves every selection as it was.
               if (result != null && result.Status == ErrorCode.Success)
               {
                   KucEntry entry = (KucEntry)result.ArgumentMap["KucEntry"][0];
                   // The limit is cast to uint and formatted with LimitMask. A value that matches
                   // neither "0x00000000" nor "0xFFFFFFFF" is inserted as the first item, so the
                   // selection has a matching entry.
                   string limitValue = HexStringConverter.UIntToString((uint)entry.Limit, LimitMask);
                   if (!Limit.Contains(limitValue))
                   {
                       Limit.Insert(0, limitValue);
                   }
                   SelectedLimit = limitValue;

                   // Unlike the limit, these strings are not added to their lists when absent.
                   SelectedKeyNoCKUC = HexStringConverter.ByteToString(entry.KeyNoCKUC, MaskType.Hexa);
                   SelectedKeyVCKUC = HexStringConverter.ByteToString(entry.KeyVCKUC, MaskType.Hexa);
                   // Formatted with CurValMask, the same mask the change command uses to parse
                   // CurVal back.
                   CurVal = HexStringConverter.UIntToString((uint)entry.Value, CurValMask);
               }
           }));
       }
	}
}
