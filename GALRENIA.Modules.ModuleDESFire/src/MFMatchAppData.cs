namespace GALRENIA.Modules.ModuleDESFire
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Describes the file ID of an application.
	/// </summary>
	public class MFMatchAppData : INotifyPropertyChanged
	{
		const string DEFAULT_FILEID = "000000";

		// Private attributes.
		private string m_fileID;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public MFMatchAppData()
			: this(DEFAULT_FILEID)
		{ }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="fileID">File ID.</param>
		public MFMatchAppData(string fileID)
		{
			// Sets the field directly, so construction raises no PropertyChanged.
			m_fileID = fileID;
		}

		/// <summary>
		/// Sets the default values.
		/// </summary>
		public void SetDefaultValues()
		{
			// Goes through the property so listeners see the reset.
			FileID = DEFAULT_FILEID;
		}

		// --------------------------------------------------------------------
		// Properties.
		// --------------------------------------------------------------------

		/// <summary>
		/// Gets or sets the file ID.
		/// </summary>
		public string FileID
		{
			get { return m_fileID; }
			set
			{
				// Equal values return early, so no change event is raised.
				if (m_fileID == value)
				{
					return;
				}
				m_fileID = value;
				// Copy the handler first so a listener removed between the check and the call
				// cannot cause a null reference.
				PropertyChangedEventHandler handler = PropertyChanged;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs("FileID"));
				}
			}
		}

		/// <summary>
		/// Notifies when a property has been changed.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
