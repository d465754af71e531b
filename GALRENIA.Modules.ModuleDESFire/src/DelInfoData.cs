/*
 * Holds four string values and raises PropertyChanged, naming the property, whenever one is set
 * through its property. Constructors chain down to the five-argument one, which assigns the fields
 * directly without raising events.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleDESFire
{
    #region Classes used to exchange information between UIs

	[Serializable]
	public class DelInfoData : INotifyPropertyChanged
	{
		private const string DEFAULT_APP_ID = "";
		private const string DEFAULT_DAM_SLOT_VER = "";
		private const string DEFAULT_QUOTA_LIMIT = "";
		private const string DEFAULT_FREE_BLOCKS = "";

		private string m_AppId;
		private string m_DamSlotVer;
		private string m_QuotaLimit;
		private string m_freeBlocks;

		/// <summary>
		/// Chains through the four-argument constructor with the class defaults.
		/// </summary>
		public DelInfoData() : this(DEFAULT_APP_ID, DEFAULT_DAM_SLOT_VER,
			DEFAULT_QUOTA_LIMIT, DEFAULT_FREE_BLOCKS) {
		}
		public DelInfoData(string appId, string damSlotVer, 
			string quotaLimit, string freeBlocks) : this(appId, damSlotVer,
				quotaLimit, freeBlocks, false) {
		}
		public DelInfoData(string appId, string damSlotVer,
			string quotaLimit, string freeBlocks, bool lockBytes) {
			m_AppId = appId;
			m_DamSlotVer = damSlotVer;
			m_QuotaLimit = quotaLimit;
			m_freeBlocks = freeBlocks;
		}


        /// <summary>
        /// Marking the event's backing field non-serialized keeps subscribers out of serialized
        /// data, so a deserialized instance starts with no handlers.
        /// </summary>
        [field:NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		public string AppId {
			get { return m_AppId; }
			// Fires on every set, even when the value is unchanged, and is skipped when nothing is
			// subscribed.
			set {
				m_AppId = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("AppId"));
			}
		}
		public string DamSlotVer {
			get { return m_DamSlotVer; }
			set {
				m_DamSlotVer = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("DamSlotVer"));
			}
		}
		public string QuotaLimit {
			get { return m_QuotaLimit; }
			set {
				m_QuotaLimit = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("QuotaLimit"));
			}
		}
		/// <summary>
		/// Same notify-on-set pattern as the other properties.
		/// </summary>
		public string FreeBlocks {
			get
			{
				return m_freeBlocks;
			}
			set
			{
				m_freeBlocks = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("FreeBlocks"));
			}
		}
	}

	#endregion
}
