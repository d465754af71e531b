/*
 * Turns a command name into one ICode service call and wraps that call with status-bar updates and
 * a history entry. ExecuteICodeCommand publishes a busy status and 50 percent. It looks the name
 * up in a delegate table that the constructor builds and runs the delegate unless PreviewMode is
 * set. It then stamps the reply with the RWD time mode, logs it and publishes "Ready" and 100.
 * Most entries pass sendData straight to one service method, while Select and ResetToReady also
 * store the tag's reversed UID and state for later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.History;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleICode
{
	/// <summary>
	/// Maps command names to ICode service calls and runs them one at a time. Each run publishes
	/// status and progress, keeps the selected tag's UID and state, and writes one history entry.
	/// </summary>
	public class Provider : IProvider
	{
		/// <summary>
		/// Publishes the status text and progress value around each command, and is handed to the
		/// history singleton before each entry is logged.
		/// </summary>
		private readonly IEventAggregator m_eventAggregator;
		/// <summary>
		/// Resolves the view and the RWD model on every ExecuteICodeCommand call, and is handed to
		/// the history singleton together with the aggregator.
		/// </summary>
		private readonly IUnityContainer m_container;
		/// <summary>
		/// Every delegate in m_ICodeCommands calls through this one instance. Because the field is
		/// readonly, the constructor's assignment is the only one it ever gets.
		/// </summary>
		private readonly IICodeDao m_ICodeService;
		/// <summary>
		/// This count and the three below start at 0. Each changes only through its matching
		/// property, whose setter returns early when given the current value.
		/// </summary>
		private int m_ReservedMemoryWordCount;
		private int m_EPCMemoryWordCount;
		private int m_TIDMemoryWordCount;
		private int m_UserMemoryWordCount;
		/// <summary>
		/// Starts empty; only the Select and ResetToReady handlers change it.
		/// </summary>
		private string m_selectedUid = "";
		/// <summary>
		/// Holds "Selected" before any command runs, even though no UID is set yet.
		/// </summary>
		private string m_selStatus = "Selected";
		/// <summary>
		/// Starts empty. Neither the Select handler nor the ResetToReady handler writes it, so it
		/// changes only through the SelUII setter.
		/// </summary>
		private string m_SelUII = "";
		/// <summary>
		/// When true, no service call is made and the history entry is logged with Preview status.
		/// Derived classes can set it.
		/// </summary>
		protected bool PreviewMode = false;
		/// <summary>
		/// Defaults to false. EnableButtonFlag writes it on every assignment, with no equality
		/// check.
		/// </summary>
		private bool m_enableButtonFlag;

		/// <summary>
		/// Keys are matched exactly and case-sensitively against the requested command name.
		/// Several tag families (SLIX, SLIX_S, SLIX_L, SLIX2, DNA) map their names to the same
		/// service method, so the name chooses the history label, not a different call.
		/// </summary>
		private Dictionary<string, Func<ICodeData, ICodeData>> m_ICodeCommands;

		/// <param name="container"></param>
		/// <param name="eventAggregator"></param>
		public Provider(IUnityContainer container, IEventAggregator eventAggregator)
		{
			// Neither argument is checked here. A null container or aggregator first fails inside
			// ExecuteICodeCommand, when the code resolves from it or publishes to it.
			m_container = container;
			m_eventAggregator = eventAggregator;
			// The service is created directly rather than resolved from the container. Every
			// Provider therefore owns its own service instance.
			m_ICodeService = new ActionService.ActionService();

			// This must run before any ExecuteICodeCommand call, because the lookup reads
			// m_ICodeCommands.
			InitProvider();
		}

		/// <summary>
		/// The tag UID from the last successful Select or ResetToReady, with its bytes reversed. A
		/// failed call sets it to an empty string.
		/// </summary>
		public string SelectedUid
		{
			get { return m_selectedUid; }
			set
			{
				// Assigning the current value does nothing. The setter raises no change
				// notification in either case.
				if (m_selectedUid == value)
					return;
				// The Select and ResetToReady handlers assign through this property rather than
				// the field, so their writes go through the same equality check.
				m_selectedUid = value;
			}
		}

		/// <summary>
		/// Holds "Selected" or "Ready" after a successful Select or ResetToReady, and an empty
		/// string after either one fails.
		/// </summary>
		public string SelStatus
		{
			get { return m_selStatus; }
			set
			{
				// The string comparison is ordinal and case-sensitive, and null differs from the
				// empty string. Assigning null after "" therefore stores the new value.
				if (m_selStatus == value)
					return;
				m_selStatus = value;
			}
		}

		/// <summary>
		/// Exposes m_SelUII. Unlike SelectedUid, no command handler in this class fills it in.
		/// </summary>
		public string SelUII
		{
			get { return m_SelUII; }
			set
			{
				if (m_SelUII == value)
					return;
				m_SelUII = value;
			}
		}

		/// <summary>
		/// A write of the current count returns early. Any other value, including a negative one,
		/// is stored as given.
		/// </summary>
		public int ReservedMemoryWordCount
		{
			get { return m_ReservedMemoryWordCount; }
			set
			{
				if (m_ReservedMemoryWordCount == value)
					return;
				m_ReservedMemoryWordCount = value;
			}
		}

		/// <summary>
		/// Backed by m_EPCMemoryWordCount, with the same early-return rule as
		/// ReservedMemoryWordCount.
		/// </summary>
		public int EPCMemoryWordCount
		{
			get { return m_EPCMemoryWordCount; }
			set
			{
				if (m_EPCMemoryWordCount == value)
					return;
				m_EPCMemoryWordCount = value;
			}
		}

		/// <summary>
		/// Backed by m_TIDMemoryWordCount, with the same early-return rule as the other word
		/// counts.
		/// </summary>
		public int TIDMemoryWordCount
		{
			get { return m_TIDMemoryWordCount; }
			set
			{
				if (m_TIDMemoryWordCount == value)
					return;
				m_TIDMemoryWordCount = value;
			}
		}

		/// <summary>
		/// Backed by m_UserMemoryWordCount, with the same early-return rule as the other word
		/// counts.
		/// </summary>
		public int UserMemoryWordCount
		{
			get { return m_UserMemoryWordCount; }
			set
			{
				if (m_UserMemoryWordCount == value)
					return;
				m_UserMemoryWordCount = value;
			}
		}

		/// <summary>
		/// Stores the value on every write. For a bool field, skipping an equal value would have no
		/// visible effect anyway.
		/// </summary>
		public bool EnableButtonFlag
		{
			get { return m_enableButtonFlag; }
			set { m_enableButtonFlag = value; }
		}
		/// <returns></returns>
		public bool CanExecuteICodeCommand()
		{
			// Both conditions must hold. The service must report that it can run commands, and the
			// profile's reader type must not contain "SAM" anywhere, matched case-sensitively, so
			// "XSAMY" also blocks. The service check runs first and short-circuits, so ReaderType
			// is read only after it passes, and it must then be non-null or Contains throws.
			return m_ICodeService.CanExecuteCommands() && (!ProfileModel.ReaderType.Contains("SAM"));
		}

		/// <param name="commandName"></param>
		/// <returns></returns>
		public ICodeData ExecuteICodeCommand(string commandName)
		{
			// Runs the command with no send data and showMessage set to true.
			return ExecuteICodeCommand(commandName, null);
		}

		/// <param name="commandName"></param>
		/// <param name="sendData"></param>
		/// <returns></returns>
		public ICodeData ExecuteICodeCommand(string commandName, ActionService.ICodeData sendData)
		{
			// Runs the command with showMessage set to true.
			return ExecuteICodeCommand(commandName, sendData, true);
		}

		/// <param name="commandName"></param>
		/// <param name="sendData"></param>
		/// <returns></returns>
		public ICodeData ExecuteICodeCommand(string commandName, ActionService.ICodeData sendData,
			bool showMessage)
		{
			// Status and progress are published before the command runs. The bar shows 50 while
			// the call is in flight and 100 once it returns.
			m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Processing data...");
			m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(50);

			// Stays null in preview mode, and also when a handler returns null. The history call
			// below handles both cases through its null branches, but the second one is logged as
			// Unknown rather than Preview.
			ICodeData rsp = null;
			
			// Assigned in both switch branches, so the later ToString compiles without an
			// initializer here.
			ReaderModelType readerModelType;
			// The view is resolved from the container on every call, so the mode label follows the
			// view's current product name.
			ModuleICodeView moduleIcodeViewResolve = m_container.Resolve<ModuleICodeView>();
			// Read once per call and used only for the history mode label. It has no effect on
			// which delegate runs.
			var readerMode = moduleIcodeViewResolve.productNameInhistory;
			// Only the exact string "ICODE" maps to ReaderModelType.ICODE. Any other value,
			// including null, gives UNKNOWN.
			switch (readerMode)
			{
				case "ICODE": 
					readerModelType = ReaderModelType.ICODE; break;
				default:
					readerModelType = ReaderModelType.UNKNOWN; break;
			}
			// The enum name ("ICODE" or "UNKNOWN") is passed to the history as the mode.
			string mode = readerModelType.ToString();

			// In preview mode rsp stays null. The history entry below then carries Preview status
			// and empty response fields.
			if (!PreviewMode)
			{
				// An unknown name throws before the history entry and the "Ready"/100 publish run.
				// Status stays at "Processing data..." and progress at 50 until something else
				// publishes.
				var cmd = m_ICodeCommands.Where(command => (command.Key == commandName)).Select
				(command => command.Value).FirstOrDefault();
				// FirstOrDefault returns null for a delegate type when no key matches, and every
				// registered value is a non-null delegate. Null here therefore means the name is
				// not in the table. Matching is exact, so "select" and "Select " both end up here.
				if (cmd == null)
					throw new ApplicationException("ExecuteMfcCommand: Command to execute not found.");
				// Exceptions from the handler also propagate from here, past the history and
				// status updates below.
				rsp = cmd(sendData);
			}

		        //history
			SingletonHistory.Instance.EventAggregator = m_eventAggregator;
			// Both references are assigned on every call, just before ShowMessage. The shared
			// history instance is therefore given this provider's aggregator and container for the
			// entry it logs.
			SingletonHistory.Instance.UnityContainer = m_container;
			// The RWD model is resolved on every call, so the label reflects its current
			// ModeOfTime.
			ModuleRwd.IMICOREModel _rwdModel = m_container.Resolve<ModuleRwd.IMICOREModel>();
			// The response's ProcessingLabel is replaced with the RWD time mode before logging.
			// Callers therefore see that value on the returned object.
			if (rsp != null)
				rsp.ProcessingLabel = _rwdModel.ModeOfTime;
			// With a null rsp, the status is Preview in preview mode and Unknown otherwise. The
			// error, time, label and response-argument fields then become empty strings. Send
			// arguments are empty when sendData is null. Otherwise the response's own Status is
			// cast straight to HistoryStatus.
			SingletonHistory.Instance.ShowMessage((HistoryStatus)(rsp == null ? (PreviewMode ? (int)HistoryStatus.Preview : (int)HistoryStatus.Unknown) : rsp.Status), rsp == null ? string.Empty : rsp.ErrorMessage, mode, commandName, rsp == null ? string.Empty : rsp.ProcessingTime, rsp == null ? string.Empty : rsp.ProcessingLabel, sendData == null ? string.Empty : sendData.ToArgumentsNameValuePairString(), rsp == null ? string.Empty : rsp.ToArgumentsNameValuePairString()); 

			//Update progress bar
			m_eventAggregator.GetEvent<AppStatusMessageEvent>().Publish("Ready");
			// This runs only when the call returns normally, because nothing here catches
			// exceptions.
			m_eventAggregator.GetEvent<AppProgressMessageEvent>().Publish(100);

			// Null is returned in preview mode. Otherwise the service's response is returned, with
			// its ProcessingLabel already overwritten.
			return rsp;
		}

		/// <summary>
		/// Inits provider with set of supported ICode commands.
		/// </summary>
		private void InitProvider()
		{
			// The collection initializer calls Add, so a repeated key throws ArgumentException
			// here, in the constructor. Each new command name must be unique.
			m_ICodeCommands = new Dictionary<string, Func<ICodeData, ICodeData>>
			{
				{"Inventory", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// The "Inventory" name runs ActivateCard, the same service
									// call as the "ActivateCard" entry below; only the command
									// name written to history differs. Delegates read
									// m_ICodeService when they are invoked, not when the table is
									// built.
									rspICode = m_ICodeService.ActivateCard(sendData);
									// A null reply passes straight through. ExecuteICodeCommand
									// then logs Unknown status and returns null.
									return rspICode;
								}},
				{"ActivateCard", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ActivateCard(sendData);
									return rspICode;
								}},
				{"ResetToReady", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// Status is read right after this call, so unlike the
									// pass-through entries this handler needs a non-null reply.
									// The UID is read only after a status-0 reply, so sendData
									// must then be non-null and hold a "UID" entry. If it does
									// not, the exception comes after the service call has already
									// run.
									rspICode = m_ICodeService.ResetToReady(sendData);
									// Status 0 counts as success. Any other status clears both the
									// UID and the selection state.
									if (rspICode.Status == 0)
									{
										// sendData must hold a byte[] as the first "UID" argument,
										// or the cast or lookup throws. The array is cloned so the
										// reverse below does not change the caller's argument.
										var uii = ((byte[])sendData.ArgumentMap["UID"][0]).Clone() as byte[];
										// An empty UID on success leaves the previous SelectedUid
										// and SelStatus unchanged.
										if (uii.Length > 0)
										{
											// The byte order is flipped before conversion, e.g.
											// {0x01, 0x02, 0x03} becomes {0x03, 0x02, 0x01}.
											Array.Reverse(uii);
											// Uses the same converter and mask as the Select
											// handler, so a tag reached by either command gets the
											// same SelectedUid string.
											SelectedUid = ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(uii, MaskType.NoMask);
											// ResetToReady marks the tag "Ready", while Select
											// marks it "Selected". Everything else in the two
											// handlers is the same.
											SelStatus = "Ready";
										}
									}
									else
									{
										// Clearing writes "" to both properties. If they already
										// hold "", the setters return early and nothing changes.
										SelectedUid = "";
										SelStatus = "";
									}

									// The reply is returned unchanged. ExecuteICodeCommand
									// overwrites its ProcessingLabel afterwards.
									return rspICode;
								}},
				{"StayQuietPersistent", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.StayQuietPersistent(sendData);
									return rspICode;
								}},
				{"SetConfig", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// SetConfig and GetConfig reach their own service calls. These
									// are separate from the AL_ pair below and from the "Read
									// Config" and "Write Config" entries near the end.
									rspICode = m_ICodeService.SetConfig(sendData);
									return rspICode;
								}},
				{"GetConfig", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetConfig(sendData);
									return rspICode;
								}},
				{"AL_GetConfig", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// The table key has an underscore ("AL_GetConfig") but the
									// service method has none (ALGetConfig). Callers must pass the
									// key form.
									rspICode = m_ICodeService.ALGetConfig(sendData);
									return rspICode;
								}},
				{"AL_SetConfig", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ALSetConfig(sendData);
									return rspICode;
								}},
				{"Select", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// Trace: status 0 with UID bytes {0xAA, 0xBB} sets SelectedUid
									// from {0xBB, 0xAA} and SelStatus to "Selected". Any non-zero
									// status sets both to "", whatever UID was sent.
									rspICode = m_ICodeService.Select(sendData);
									// Same rule as ResetToReady: status 0 with a non-empty UID
									// updates the selection, and any other status clears it.
									if (rspICode.Status == 0)
									{
										// The clone keeps the caller's UID bytes in their original
										// order after the reverse.
										var uii = ((byte[]) sendData.ArgumentMap["UID"][0]).Clone() as byte[];
										// On success, a zero-length UID array skips both
										// assignments. A previous selection therefore survives a
										// Select sent without UID bytes.
										if (uii.Length > 0)
										{
											Array.Reverse(uii);
											// SelectedUid is assigned before SelStatus. Both
											// writes happen only when the status is 0 and the UID
											// array is non-empty.
											SelectedUid = ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(uii, MaskType.NoMask);
											// Later commands read this through SelStatus and
											// SelectedUid.
											SelStatus = "Selected";
										}
									}
									else
									{
										SelectedUid = "";
										SelStatus = "";
									}

									return rspICode;
								}},
				{"ICode_InventoryRead", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// Each ICode_ inventory entry maps to the service method of
									// the same name without the prefix. None of them touch the
									// stored selection.
									rspICode = m_ICodeService.InventoryRead(sendData);
									return rspICode;
								}},
				{"ICode_InventoryPageRead", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.InventoryPageRead(sendData);
									return rspICode;
								}},
				{"ICode_FastInventoryRead", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.FastInventoryRead(sendData);
									return rspICode;
								}},
				{"ICode_FastInventoryPageRead", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.FastInventoryPageRead(sendData);
									return rspICode;
								}},
				{"ICode_InventoryReadExtended", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.InventoryReadExtended(sendData);
									return rspICode;
								}},
				{"ICode_FastInventoryReadExtended", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.FastInventoryReadExtended(sendData);
									return rspICode;
								}},
				{"SetSerialNo", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.SetSerialNo(sendData);
									return rspICode;
								}},
				{"GetSerialNo", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetSerialNo(sendData);
									return rspICode;
								}},
				{"StayQuiet", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// StayQuiet and StayQuietPersistent are separate service
									// calls. Neither clears SelectedUid or SelStatus, so both
									// still show the last Select or ResetToReady result
									// afterwards.
									rspICode = m_ICodeService.StayQuiet(sendData);
									return rspICode;
								}},
				{"Exchange",delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// The "Exchange" name is routed to the ISO15693 exchange call.
									rspICode = m_ICodeService.ISO15693_Exchange(sendData);
									return rspICode;
								}},
				{"SLIX_ReadBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// The SLIX, SLIX_S, SLIX_L, SLIX2 and DNA ReadBlock names all
									// reach this same ReadBlock call. The prefix changes only the
									// command name written to history.
									rspICode = m_ICodeService.ReadBlock(sendData);
									return rspICode;
								}},
				{"SLIX_ReadMultipleBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// Only the SLIX, SLIX2 and DNA groups register a
									// ReadMultipleBlock name. For an SLIX_S or SLIX_L prefix, the
									// lookup throws "not found".
									rspICode = m_ICodeService.ReadMultipleBlock(sendData);
									return rspICode;
								}},
				{"SLIX_WriteBlock", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteBlock(sendData);
									return rspICode;
								}},
				{"SLIX_LockBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockBlock(sendData);
									return rspICode;
								}},
				{"SLIX_WriteAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// WriteAFI and LockAFI, like the DSFID pair below, pass
									// through without looking at the reply. Its Status reaches
									// history as given.
									rspICode = m_ICodeService.WriteAFI(sendData);
									return rspICode;
								}},
				{"SLIX_LockAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockAFI(sendData);
									return rspICode;
								}},
				{"SLIX_WriteDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteDSFID(sendData);
									return rspICode;
								}},
				{"SLIX_LockDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockDSFID(sendData);
									return rspICode;
								}},
				{"SLIX_SetEAS", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.SetEAS(sendData);
									return rspICode;
								}},
				{"SLIX_ReSetEAS", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// SetEAS, ReSetEAS, LockEAS, WriteEASID and EASAlarm each map
									// to their own service method, and all five tag groups
									// register every one of them.
									rspICode = m_ICodeService.ReSetEAS(sendData);
									return rspICode;
								}},
				{"SLIX_LockEAS",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockEAS(sendData);
									return rspICode;
								}},
				{"SLIX_WriteEASID",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteEASID(sendData);
									return rspICode;
								}},
				{"SLIX_EASAlarm", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.EASAlarm(sendData);
									return rspICode;
								}},
				{"SLIX_GetSystemInformation", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// All five groups register GetSystemInformation. The returned
									// data reaches history through ToArgumentsNameValuePairString
									// on the reply.
									rspICode = m_ICodeService.GetSystemInformation(sendData);
									return rspICode;
								}},
				{"SLIX_GetMultiBlockSecurityStatus", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// SLIX, SLIX2 and DNA use GetMultiBlockSecurityStatus. The
									// SLIX_S group maps to a different call,
									// GetMultipleBlockProtStatus.
									rspICode = m_ICodeService.GetMultiBlockSecurityStatus(sendData);
									return rspICode;
								}},
				{"SLIX_GetRandomNumber", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// Every group's GetRandomNumber name reaches this call. The
									// reply goes back to the caller and the provider keeps none of
									// it.
									rspICode = m_ICodeService.GetRandomNumber(sendData);
									return rspICode;
								}},
				{"SLIX_SetPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.SetPassword(sendData);
									return rspICode;
								}},
				{"SLIX_WritePassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// SetPassword, WritePassword and LockPassword are three
									// separate service calls, and all five groups register each of
									// them.
									rspICode = m_ICodeService.WritePassword(sendData);
									return rspICode;
								}},
				{"SLIX_LockPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockPassword(sendData);
									return rspICode;
								}},
				{"SLIX_PasswordProtect", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// Each group's PasswordProtect name reaches this single
									// service call. Which group's name was used shows only in the
									// history entry.
									rspICode = m_ICodeService.PasswordProtect(sendData);
									return rspICode;
								}},
				// SLIX_S
				{"SLIX_S_ReadBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// The SLIX_S group starts here. Its block, AFI, DSFID, EAS and
									// password entries reuse the same service methods as the SLIX
									// group.
									rspICode = m_ICodeService.ReadBlock(sendData);
									return rspICode;
								}},
				{"SLIX_S_WriteBlock", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteBlock(sendData);
									return rspICode;
								}},
				{"SLIX_S_LockBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockBlock(sendData);
									return rspICode;
								}},
				{"SLIX_S_WriteAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteAFI(sendData);
									return rspICode;
								}},
				{"SLIX_S_LockAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockAFI(sendData);
									return rspICode;
								}},
				{"SLIX_S_WriteDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteDSFID(sendData);
									return rspICode;
								}},
				{"SLIX_S_LockDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockDSFID(sendData);
									return rspICode;
								}},
				{"SLIX_S_SetEAS", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.SetEAS(sendData);
									return rspICode;
								}},
				{"SLIX_S_ReSetEAS", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ReSetEAS(sendData);
									return rspICode;
								}},
				{"SLIX_S_LockEAS",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockEAS(sendData);
									return rspICode;
								}},
				{"SLIX_S_WriteEASID",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteEASID(sendData);
									return rspICode;
								}},
				{"SLIX_S_EASAlarm", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.EASAlarm(sendData);
									return rspICode;
								}},
				{"SLIX_S_GetSystemInformation", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetSystemInformation(sendData);
									return rspICode;
								}},
				{"SLIX_S_GetMultipleBlockProtStatus", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetMultipleBlockProtStatus(sendData);
									return rspICode;
								}},
				{"SLIX_S_GetRandomNumber", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetRandomNumber(sendData);
									return rspICode;
								}},
				{"SLIX_S_SetPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.SetPassword(sendData);
									return rspICode;
								}},
				{"SLIX_S_WritePassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WritePassword(sendData);
									return rspICode;
								}},
				{"SLIX_S_LockPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockPassword(sendData);
									return rspICode;
								}},
				// S_ProtectPage
				{"SLIX_S_ProtectPage", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// ProtectPage and LockPageProtection are registered for
									// SLIX_S, SLIX2 and DNA, and each group reaches the same two
									// service calls.
									rspICode = m_ICodeService.ProtectPage(sendData);
									return rspICode;
								}},
				// S_LockPageProtection
				{"SLIX_S_LockPageProtection", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockPageProtection(sendData);
									return rspICode;
								}},
				{"SLIX_S_PasswordProtect", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.PasswordProtect(sendData);
									return rspICode;
								}},
				{"SLIX_S_64BitProtection", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// SLIX_S_64BitProtection reaches the SLIX2_64BitProtection
									// service method, as do the SLIX2 and DNA 64BitProtection
									// entries further down.
									rspICode = m_ICodeService.SLIX2_64BitProtection(sendData);
									return rspICode;
								}},
				{"SLIX_S_EnablePrivacy", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// SLIX_S, SLIX_L, SLIX2 and DNA each register EnablePrivacy
									// and Destroy. These pass through like the others and leave
									// the stored selection as it was.
									rspICode = m_ICodeService.EnablePrivacy(sendData);
									return rspICode;
								}},
				{"SLIX_S_Destroy", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.Destroy(sendData);
									return rspICode;
								}},
				// SLIX_L
				{"SLIX_L_ReadBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// The SLIX_L group registers no ReadMultipleBlock,
									// GetMultiBlockSecurityStatus, ProtectPage, LockPageProtection
									// or 64BitProtection names, so those lookups throw.
									rspICode = m_ICodeService.ReadBlock(sendData);
									return rspICode;
								}},
				{"SLIX_L_WriteBlock", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteBlock(sendData);
									return rspICode;
								}},
				{"SLIX_L_LockBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockBlock(sendData);
									return rspICode;
								}},
				{"SLIX_L_WriteAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteAFI(sendData);
									return rspICode;
								}},
				{"SLIX_L_LockAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockAFI(sendData);
									return rspICode;
								}},
				{"SLIX_L_WriteDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteDSFID(sendData);
									return rspICode;
								}},
				{"SLIX_L_LockDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockDSFID(sendData);
									return rspICode;
								}},
				{"SLIX_L_SetEAS", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.SetEAS(sendData);
									return rspICode;
								}},
				{"SLIX_L_ReSetEAS", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ReSetEAS(sendData);
									return rspICode;
								}},
				{"SLIX_L_LockEAS",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockEAS(sendData);
									return rspICode;
								}},
				{"SLIX_L_WriteEASID",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteEASID(sendData);
									return rspICode;
								}},
				{"SLIX_L_EASAlarm", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.EASAlarm(sendData);
									return rspICode;
								}},
				{"SLIX_L_GetSystemInformation", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetSystemInformation(sendData);
									return rspICode;
								}},
				{"SLIX_L_GetRandomNumber", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetRandomNumber(sendData);
									return rspICode;
								}},
				{"SLIX_L_SetPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.SetPassword(sendData);
									return rspICode;
								}},
				{"SLIX_L_WritePassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WritePassword(sendData);
									return rspICode;
								}},
				{"SLIX_L_LockPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockPassword(sendData);
									return rspICode;
								}},
				{"SLIX_L_PasswordProtect", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.PasswordProtect(sendData);
									return rspICode;
								}},
				{"SLIX_L_EnablePrivacy", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.EnablePrivacy(sendData);
									return rspICode;
								}},
				{"SLIX_L_Destroy", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.Destroy(sendData);
									return rspICode;
								}},
				// SLIX2
				{"SLIX2_ReadBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// SLIX2 repeats the SLIX names. It also registers page
									// protection, 64-bit protection, privacy, destroy and the
									// three entries that close this group.
									rspICode = m_ICodeService.ReadBlock(sendData);
									return rspICode;
								}},
				{"SLIX2_ReadMultipleBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ReadMultipleBlock(sendData);
									return rspICode;
								}},
				{"SLIX2_WriteBlock", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteBlock(sendData);
									return rspICode;
								}},
				{"SLIX2_LockBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockBlock(sendData);
									return rspICode;
								}},
				{"SLIX2_WriteAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteAFI(sendData);
									return rspICode;
								}},
				{"SLIX2_LockAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockAFI(sendData);
									return rspICode;
								}},
				{"SLIX2_WriteDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteDSFID(sendData);
									return rspICode;
								}},
				{"SLIX2_LockDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockDSFID(sendData);
									return rspICode;
								}},
				{"SLIX2_SetEAS", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.SetEAS(sendData);
									return rspICode;
								}},
				{"SLIX2_ReSetEAS", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ReSetEAS(sendData);
									return rspICode;
								}},
				{"SLIX2_LockEAS",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockEAS(sendData);
									return rspICode;
								}},
				{"SLIX2_WriteEASID",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteEASID(sendData);
									return rspICode;
								}},
				{"SLIX2_EASAlarm", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.EASAlarm(sendData);
									return rspICode;
								}},
				{"SLIX2_GetSystemInformation", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetSystemInformation(sendData);
									return rspICode;
								}},
				{"SLIX2_GetMultiBlockSecurityStatus", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetMultiBlockSecurityStatus(sendData);
									return rspICode;
								}},
				{"SLIX2_GetRandomNumber", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetRandomNumber(sendData);
									return rspICode;
								}},
				{"SLIX2_SetPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.SetPassword(sendData);
									return rspICode;
								}},
				{"SLIX2_WritePassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WritePassword(sendData);
									return rspICode;
								}},
				{"SLIX2_LockPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockPassword(sendData);
									return rspICode;
								}},
				{"SLIX2_ProtectPage", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ProtectPage(sendData);
									return rspICode;
								}},
				{"SLIX2_LockPageProtection", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockPageProtection(sendData);
									return rspICode;
								}},
				{"SLIX2_64BitProtection", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// Same service call as SLIX_S_64BitProtection above, reached
									// here under the SLIX2 name.
									rspICode = m_ICodeService.SLIX2_64BitProtection(sendData);
									return rspICode;
								}},
				{"SLIX2_PasswordProtect", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.PasswordProtect(sendData);
									return rspICode;
								}},
				{"SLIX2_EnablePrivacy", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.EnablePrivacy(sendData);
									return rspICode;
								}},
				{"SLIX2_Destroy", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.Destroy(sendData);
									return rspICode;
								}},
				{"SLIX2_GetNXPSystemInformation", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetNXPSystemInformation(sendData);
									return rspICode;
								}},
				{"SLIX2_ReadSignature ", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// The key "SLIX2_ReadSignature " ends with a space and the
									// lookup is exact. Only a name with that trailing space
									// reaches ReadSignature; "SLIX2_ReadSignature" without it
									// throws.
									rspICode = m_ICodeService.ReadSignature(sendData);
									return rspICode;
								}},
				{"SLIX2_ValidationCheck", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// SLIX2 and DNA both register ValidationCheck, and neither
									// entry inspects the reply.
									rspICode = m_ICodeService.ValidationCheck(sendData);
									return rspICode;
								}},
				// TAM
				{"Authenticate TAM1", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// The TAM entries use names with spaces, such as "Authenticate
									// TAM1", and the caller's string must match them spaces
									// included.
									rspICode = m_ICodeService.AuthenticateTAM1(sendData);
									return rspICode;
								}},
				{"Authenticate MAM", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// "Authenticate MAM" and "Authenticate TAM1" map to distinct
									// service methods and carry no tag-group prefix, so one entry
									// serves every tag type.
									rspICode = m_ICodeService.AuthenticateMAM(sendData);
									return rspICode;
								}},
				{"Challenge", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.Challenge(sendData);
									return rspICode;
								}},
				{"Read Buffer",delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// "Read Buffer" reaches Read_Buffer. The key has a space where
									// the method name has an underscore, and callers pass the key
									// form.
									rspICode = m_ICodeService.Read_Buffer(sendData);
									return rspICode;
								}},
			
                {"Read Config", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// "Read Config" and "Write Config" reach Read_Config and
									// Write_Config. These are separate from GetConfig/SetConfig
									// and from the AL_ pair above.
									rspICode = m_ICodeService.Read_Config(sendData);
									return rspICode;
								}},
                {"Write Config", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.Write_Config(sendData);
									return rspICode;
								}},
                {"Pick_RandomID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// The key "Pick_RandomID" has an underscore, while the service
									// method is PickRandomID.
									rspICode = m_ICodeService.PickRandomID (sendData);
									return rspICode;
								}},
				{"DNA_ReadBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// The DNA group starts here and mirrors SLIX2 name for name,
									// with each entry reaching the same service method. Only the
									// command name written to history differs.
									rspICode = m_ICodeService.ReadBlock(sendData);
									return rspICode;
								}},
				{"DNA_ReadMultipleBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ReadMultipleBlock(sendData);
									return rspICode;
								}},
				{"DNA_WriteBlock", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteBlock(sendData);
									return rspICode;
								}},
				{"DNA_LockBlock", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockBlock(sendData);
									return rspICode;
								}},
				{"DNA_WriteAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteAFI(sendData);
									return rspICode;
								}},
				{"DNA_LockAFI", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockAFI(sendData);
									return rspICode;
								}},
				{"DNA_WriteDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteDSFID(sendData);
									return rspICode;
								}},
				{"DNA_LockDSFID", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockDSFID(sendData);
									return rspICode;
								}},
				{"DNA_SetEAS", delegate(ICodeData sendData)
								{
				    				ICodeData rspICode = null;
									rspICode = m_ICodeService.SetEAS(sendData);
									return rspICode;
								}},
				{"DNA_ReSetEAS", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ReSetEAS(sendData);
									return rspICode;
								}},
				{"DNA_LockEAS",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockEAS(sendData);
									return rspICode;
								}},
				{"DNA_WriteEASID",delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WriteEASID(sendData);
									return rspICode;
								}},
				{"DNA_EASAlarm", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.EASAlarm(sendData);
									return rspICode;
								}},
				{"DNA_GetSystemInformation", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetSystemInformation(sendData);
									return rspICode;
								}},
				{"DNA_GetMultiBlockSecurityStatus", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetMultiBlockSecurityStatus(sendData);
									return rspICode;
								}},
				{"DNA_GetRandomNumber", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetRandomNumber(sendData);
									return rspICode;
								}},
				{"DNA_SetPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.SetPassword(sendData);
									return rspICode;
								}},
				{"DNA_WritePassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.WritePassword(sendData);
									return rspICode;
								}},
				{"DNA_LockPassword", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockPassword(sendData);
									return rspICode;
								}},
				{"DNA_ProtectPage", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ProtectPage(sendData);
									return rspICode;
								}},
				{"DNA_LockPageProtection", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.LockPageProtection(sendData);
									return rspICode;
								}},
				{"DNA_64BitProtection", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									// DNA_64BitProtection reaches the SLIX2_64BitProtection
									// method, like its SLIX_S and SLIX2 counterparts.
									rspICode = m_ICodeService.SLIX2_64BitProtection(sendData);
									return rspICode;
								}},
				{"DNA_PasswordProtect", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.PasswordProtect(sendData);
									return rspICode;
								}},
				{"DNA_EnablePrivacy", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.EnablePrivacy(sendData);
									return rspICode;
								}},
				{"DNA_Destroy", delegate(ICodeData sendData)
								{	
									ICodeData rspICode = null;
									rspICode = m_ICodeService.Destroy(sendData);
									return rspICode;
								}},
				{"DNA_GetNXPSystemInformation", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.GetNXPSystemInformation(sendData);
									return rspICode;
								}},
				{"DNA_ReadSignature ", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									// Like the SLIX2 entry, this key ends with a space, so
									// "DNA_ReadSignature" without it is not found.
									rspICode = m_ICodeService.ReadSignature(sendData);
									return rspICode;
								}},
				{"DNA_ValidationCheck", delegate(ICodeData sendData)
								{
									ICodeData rspICode = null;
									rspICode = m_ICodeService.ValidationCheck(sendData);
									// This is the last entry. Any entry added after it needs a
									// comma after this one's closing brace, and a name that
									// repeats no existing key.
									return rspICode;
								}}
			};
		}
	}
}
