/*
 * Backs a view of card-level DESFire operations: listing, selecting, creating and deleting
 * applications, formatting the card, and reading free memory, the card UID, version data and DF
 * names. Each command handler queues a delegate on the Dispatcher. The delegate fills an
 * ActionService.DesData argument map, passes it with a command name to the resolved IProvider,
 * and, when the returned Status is 0, writes the reply into bound properties or into one of three
 * observable tables. The constructor seeds the application table, the DF-name table and the fixed
 * 22-row version table, so the view has rows to show before any card command runs. Command
 * availability comes from the provider. The create-application form is persisted by Serialize and
 * Deserialize, which must write and read the same fields in the same order.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

#endregion

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Announces property changes through Notify from BaseModel and reaches the card only through
    /// m_provider, so this class holds view state and argument packing but no transport logic.
    /// </summary>
    public class PICCModel : BaseModel, IPICCModel
    {
        #region Private Fields

        /// <summary>
        /// Resolved once in the constructor from the container's "Provider" registration. Every
        /// command handler and CanExecuteCommand use this one instance, so changing the
        /// registration after construction has no effect on an existing model.
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// Used by the constructor to resolve the provider; the same container is also passed to
        /// the base class.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Read and written only by Serialize and Deserialize in this class; no command handler
        /// uses it.
        /// </summary>
        private KeyValuePair<String, Byte> m_SelectedKeyNumber;

        /// <summary>
        /// Backs AppIDs. The command handlers here write application IDs into DesPICCData instead,
        /// and nothing in this class adds items to this collection.
        /// </summary>
        private ObservableCollection<String> m_AppIDs;

        #endregion;

        #region Commands

        /// <summary>
        /// Backing fields for the command properties. Each stays null until its property is first
        /// read; after that the created RelayCommand is reused for every later read.
        /// </summary>
        private RelayCommand m_CreateAppCryptoModeSelectCommand;

        private RelayCommand m_Cmd_GetAppIDsCommand;

        private RelayCommand m_Cmd_SelectAppCommand;

        private RelayCommand m_Cmd_DeleteAppCommand;

        private RelayCommand m_Cmd_CreateAppCommand;

        private RelayCommand m_Cmd_FormatPICCCommand;

        private RelayCommand m_Cmd_FreeMemCommand;

        private RelayCommand m_Cmd_GetCardUIDCommand;

        private RelayCommand m_Cmd_GetVersionCommand;

        private RelayCommand m_Cmd_GetDFNamesCommand;
        #endregion

        #region Constructor

        /// <summary>
        /// Seeds every bound collection with placeholder rows and every form field with a default,
        /// so bindings have items to show before the card answers. The provider is resolved here,
        /// so a container without a "Provider" registration makes construction fail rather than the
        /// first command.
        /// </summary>
        public PICCModel(IUnityContainer container)
            : base("PICC Commands", container)
        {
            m_container = container;

            m_provider = m_container.Resolve<IProvider>("Provider");

            m_AppIDs = new ObservableCollection<String>();

            // Application table: one "000000" row flagged "NO" followed by eleven "??????"
            // placeholder rows, twelve rows in all. ExecuteGetAppIDsCommand clears and rebuilds it
            // from the card.
            m_DesPICCData = new ObservableCollection<DESFirePICCData>();
            m_DesPICCData.Add(new DESFirePICCData("000000", "NO"));
            for (Int32 i = 1; i < 12; i++)
            {
                String header = String.Format("{0:X6}", i);
                m_DesPICCData.Add(new DESFirePICCData("??????", "???"));
            }
            // Starts with the first row selected, so Select and Delete have a single-row selection
            // to act on. A null CurSelectedDesPICCData means no application has been selected on
            // the card yet.
            m_SelectedDesPICCData = new List<DESFirePICCData> { m_DesPICCData.First() };
            m_CurSelectedDesPICCData = null;

            // DF-name table: ten blank four-column rows. ExecuteGetDFNamesCommand clears it and
            // then pads its result back up to at least seven rows.
            m_DesPICCData1 = new ObservableCollection<DESFirePICCData>();
            for (Int32 i = 0; i < 10; i++)
            {
                String header = String.Format("{0:X6}", i);
                m_DesPICCData1.Add(new DESFirePICCData("", "", "", ""));
            }
            // The first blank row starts selected, and no DF entry counts as current until
            // something assigns CurSelectedDesPICCData1.
            m_SelectedDesPICCData1 = new List<DESFirePICCData> { m_DesPICCData1.First() };
            m_CurSelectedDesPICCData1 = null;

            // Number-of-keys choices run from "0x0" to "0xD", fourteen entries. The chosen text
            // becomes the low bits of KeySettings2 in ExecuteCreateAppCommand. When nothing is
            // selected, Serialize saves the last entry, "0xD".
            m_NoofKeysOption = new List<String>();

            for (Byte i = 00; i <= 0x0D; i++)
            {
                m_NoofKeysOption.Add(String.Format("0x{0:X1}", i));
            }
            m_SelectedNoofKeysOption = m_NoofKeysOption.First();



            // Key-access choices are the sixteen single hex digits "0" to "F". The chosen digit
            // becomes the high nibble of KeySettings1; the default "E" gives 0xE0 before the flag
            // bits are added.
            m_CreateAppKeyAccessOptions = new List<String>();

            for (Byte i = 00; i <= 0x0F; i++)
            {
                m_CreateAppKeyAccessOptions.Add(String.Format("{0:X1}", i));
            }
            m_SelectedCreateAppKeyAccessOption = "E";

            // Six hex digits, which ExecuteCreateAppCommand converts into the three-byte
            // application ID.
            m_CreateAppAppID = "000000";

            // ISO file ID and DF name start empty. They are converted and sent only when their
            // matching Use flag is true.
            m_CreateAppISOFileID = "";

            m_CreateAppISODFName = "";

            // Writes the backing fields directly, so no change notifications fire during
            // construction. FreeMemFieldDis ends true, the same final state the FreeMem and
            // CardUID setters leave after each update.
            m_FreeMemFieldDis = false;
            m_FreeMem = "000000";
            m_CardUID = "00000000000000000000";
            m_FreeMemFieldDis = true;

            // Version table in three groups separated by blank rows: rows 1-7 hold hardware
            // values, rows 10-16 software values and rows 18-21 production values, with headings
            // at rows 0 and 9. ExecuteGetVersionCommand writes by these fixed indexes, so
            // inserting, removing or reordering rows here shifts every value into the wrong row.
            m_DesPICCData2 = new ObservableCollection<DESFirePICCData>();
            m_DesPICCData2.Add(new DESFirePICCData("Hardware Information", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Vendor ID", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Type", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Sub-Type", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Major Version", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Minor Version", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Storage Size", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Communication Protocol Type", ""));
            m_DesPICCData2.Add(new DESFirePICCData("", ""));

            m_DesPICCData2.Add(new DESFirePICCData("Software Information", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Vendor ID", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Type", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Sub-Type", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Major Version", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Minor Version", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Storage Size", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Communication Protocol Type", ""));
            m_DesPICCData2.Add(new DESFirePICCData("", ""));

            m_DesPICCData2.Add(new DESFirePICCData("Unique Serial Number", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Production Batch Number", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Calendar Week of Production", ""));
            m_DesPICCData2.Add(new DESFirePICCData("Year of Production", ""));
            // The "Hardware Information" heading row starts selected. Selection in this table does
            // not affect any command.
            m_SelectedDesPICCData2 = new List<DESFirePICCData> { m_DesPICCData2.First() };
        }

        #endregion //Constructor;

        #region Properties

        /// <summary>
        /// The setter replaces the whole collection and raises AppIDs, so bindings switch to the
        /// new instance instead of watching the old one.
        /// </summary>
        public ObservableCollection<String> AppIDs
        {
            get
            {
                return m_AppIDs;
            }
            set
            {
                m_AppIDs = value;
                Notify("AppIDs");
            }
        }
        /// <summary>
        /// A name-and-byte pair. It is the first value Serialize writes, so its position in the
        /// saved stream is fixed.
        /// </summary>
        public KeyValuePair<String, Byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        #endregion //Properties;

        #region Serialize/Deserialize

        /// <summary>
        /// Writes thirteen values in a fixed order that Deserialize reads back with matching casts.
        /// Adding, removing or reordering a field here without the same change there shifts every
        /// value that follows. A null number-of-keys or key-access selection is saved as the last
        /// option, "0xD" or "F", so a reload never restores null for those two. CreateAppCryptoMode
        /// is not among the saved values, so after a reload it keeps its current value.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, CreateAppAppID);
                // Last() on the option list needs the list to be non-empty whenever the selection
                // is null at save time.
                formatter.Serialize(stream, (SelectedNoofKeysOption == null) ? NoofKeysOption.Last() : SelectedNoofKeysOption);
                formatter.Serialize(stream, (SelectedCreateAppKeyAccessOption == null) ? CreateAppKeyAccessOptions.Last() : SelectedCreateAppKeyAccessOption);
                formatter.Serialize(stream, CreateAppConfigChange);
                formatter.Serialize(stream, CreateAppCreateDelWOMasterKey);
                formatter.Serialize(stream, CreateAppFreeDirListWOMasterKey);
                formatter.Serialize(stream, CreateAppAllowMasterKeyChange);
                formatter.Serialize(stream, CreateAppAllowApptoCreateISOFileIDs);
                formatter.Serialize(stream, CreateAppUseISOFileID);
                formatter.Serialize(stream, CreateAppUseISODFName);
                formatter.Serialize(stream, CreateAppISOFileID);
                formatter.Serialize(stream, CreateAppISODFName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Assigns through the public setters, so each value raises its change notification and
        /// bound controls refresh as it arrives. The stream must hold exactly what Serialize wrote,
        /// in that order. A stream written with a different layout either fails a cast or puts
        /// values into the wrong fields. Nullable flags come back null only when null was saved.
        /// </summary>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Unboxes straight into KeyValuePair<String, Byte>, so the first stored object
                // must be exactly that pair type.
                SelectedKeyNumber = (KeyValuePair<String, Byte>)formatter.Deserialize(stream);
                CreateAppAppID = (String)formatter.Deserialize(stream);
                SelectedNoofKeysOption = (String)formatter.Deserialize(stream);
                SelectedCreateAppKeyAccessOption = (String)formatter.Deserialize(stream);
                CreateAppConfigChange = (Boolean?)formatter.Deserialize(stream);
                CreateAppCreateDelWOMasterKey = (Boolean?)formatter.Deserialize(stream);
                CreateAppFreeDirListWOMasterKey = (Boolean?)formatter.Deserialize(stream);
                CreateAppAllowMasterKeyChange = (Boolean?)formatter.Deserialize(stream);
                CreateAppAllowApptoCreateISOFileIDs = (Boolean?)formatter.Deserialize(stream);
                CreateAppUseISOFileID = (Boolean?)formatter.Deserialize(stream);
                CreateAppUseISODFName = (Boolean?)formatter.Deserialize(stream);
                CreateAppISOFileID = (String)formatter.Deserialize(stream);
                CreateAppISODFName = (String)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region BaseModel members

        /// <summary>
        /// Left empty. This model does all of its card work through the command properties rather
        /// than through the base Execute entry point.
        /// </summary>
        override public void Execute()
        {
        }

        #endregion

        #region Commands

        /// <summary>
        /// Created without a CanExecute delegate, unlike the provider-gated commands, so its
        /// availability does not follow the provider. It only changes the CreateAppCryptoMode byte
        /// that the next create will use.
        /// </summary>
        public ICommand CreateAppCryptoModeSelectCommand
        {
            get
            {
                return m_CreateAppCryptoModeSelectCommand ?? (m_CreateAppCryptoModeSelectCommand = new RelayCommand(ExecuteCreateAppCryptoModeCommand));
            }
        }
        /// <summary>
        /// Created on first read and cached, so repeated binding reads get the same instance. Its
        /// enabled state comes from CanExecuteCommand, the same check used by every DESFire command
        /// below.
        /// </summary>
        public ICommand Cmd_DESGetAppIDsCommand
        {
            get
            {
                return m_Cmd_GetAppIDsCommand ?? (m_Cmd_GetAppIDsCommand = new RelayCommand(ExecuteGetAppIDsCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESSelectAppCommand
        {
            get
            {
                return m_Cmd_SelectAppCommand ?? (m_Cmd_SelectAppCommand = new RelayCommand(ExecuteSelectAppCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESDeleteAppCommand
        {
            get
            {
                return m_Cmd_DeleteAppCommand ?? (m_Cmd_DeleteAppCommand = new RelayCommand(ExecuteDeleteAppCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESCreateAppCommand
        {
            get
            {
                return m_Cmd_CreateAppCommand ?? (m_Cmd_CreateAppCommand = new RelayCommand(ExecuteCreateAppCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESFormatPICCCommand
        {
            get
            {
                // Runs ExecuteFormatPICCCommand, which sends the format request as soon as its
                // queued delegate runs. No step inside this model asks for confirmation.
                return m_Cmd_FormatPICCCommand ?? (m_Cmd_FormatPICCCommand = new RelayCommand(ExecuteFormatPICCCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESFreeMemCommand
        {
            get
            {
                return m_Cmd_FreeMemCommand ?? (m_Cmd_FreeMemCommand = new RelayCommand(ExecuteFreeMemCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESGetCardUIDCommand
        {
            get
            {
                return m_Cmd_GetCardUIDCommand ?? (m_Cmd_GetCardUIDCommand = new RelayCommand(ExecuteGetCardUIDCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESGetVersionCommand
        {
            get
            {
                return m_Cmd_GetVersionCommand ?? (m_Cmd_GetVersionCommand = new RelayCommand(ExecuteGetVersionCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESGetDFNamesCommand
        {
            get
            {
                return m_Cmd_GetDFNamesCommand ?? (m_Cmd_GetDFNamesCommand = new RelayCommand(ExecuteGetDFNamesCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region Command Implementations

        /// <summary>
        /// Ignores its argument and asks the provider each time WPF re-queries, so all
        /// provider-gated commands are enabled or disabled together.
        /// </summary>
        private Boolean CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        /// Maps the command parameter to the value later shifted into the top two bits of
        /// KeySettings2: "3DES" gives 0x00, "3K3DES" 0x01 and "AES" 0x02. Any other string, or
        /// null, matches no case and leaves the current mode unchanged. A non-string parameter
        /// fails the cast inside the queued delegate on the dispatcher thread, not at the call.
        /// </summary>
        private void ExecuteCreateAppCryptoModeCommand(Object arg)
        {
            // BeginInvoke queues the delegate and returns at once, so the mode changes after this
            // method has exited, on the thread that owns Dispatcher.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                            {
                                                                                String scheme = (String)arg;
                                                                                switch (scheme)
                                                                                {
                                                                                    case "3DES":
                                                                                        CreateAppCryptoMode = 0x00;
                                                                                        break;
                                                                                    case "3K3DES":
                                                                                        CreateAppCryptoMode = 0x01;
                                                                                        break;
                                                                                    case "AES":
                                                                                        CreateAppCryptoMode = 0x02;
                                                                                        break;
                                                                                }
                                                                            }));
        }

        /// <summary>
        /// Rebuilds DesPICCData from the provider's "AppIDs" reply, read as a flat byte array with
        /// three bytes per application. On success the table gets a leading "000000" row, one row
        /// per returned ID, then "??????" placeholders until the ID rows number ten; two IDs give 1
        /// + 2 + 8 = 11 rows. On a nonzero status numBytes stays 0, the leading row is skipped, and
        /// the table holds ten placeholders.
        /// </summary>
        private void ExecuteGetAppIDsCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        // The request carries no arguments. Everything this
                                                                                                        // handler needs comes back in the reply's
                                                                                                        // ArgumentMap under "AppIDs".
                                                                                                        ActionService.DesData desData = new ActionService.DesData();
                                                                                                        ActionService.DesData returnDesData = m_provider.ExecuteDESFireCommand("GetAppIDs", desData);
                                                                                                        Int32 numBytes = 0;
                                                                                                        // Cleared before the status check, so a failed read
                                                                                                        // never leaves the previous card's IDs on screen.
                                                                                                        DesPICCData.Clear();
                                                                                                        if (returnDesData.Status == 0)
                                                                                                        {
                                                                                                            // Clone copies the reply bytes, so the table is
                                                                                                            // built from its own array rather than from the
                                                                                                            // buffer held in the reply map.
                                                                                                            byte[] tuidBytes = (byte[])(returnDesData.ArgumentMap["AppIDs"][0] as byte[]).Clone();
                                                                                                            byte[] tuids = tuidBytes;
                                                                                                            numBytes = tuidBytes.Count();
                                                                                                            Int32 ndx = 0;
                                                                                                            Int32 blockCount = 0;
                                                                                                            DesPICCData.Add(new DESFirePICCData("000000", "NO"));
                                                                                                            ndx = 0;
                                                                                                            blockCount = 1;
                                                                                                            // Walks the buffer three bytes at a time. For
                                                                                                            // example, the six bytes 01 02 03 0A 0B 0C give two
                                                                                                            // rows, built from {01,02,03} and {0A,0B,0C} and
                                                                                                            // converted with the MifareUID mask.
                                                                                                            while (ndx < numBytes)
                                                                                                            {
                                                                                                                byte[] array = new byte[3];
                                                                                                                array[0] = tuids[ndx];
                                                                                                                array[1] = tuids[ndx + 1];
                                                                                                                array[2] = tuids[ndx + 2];
                                                                                                                String appID = HexStringConverter.ByteArrayToString2(array, MaskType.MifareUID);
                                                                                                                DesPICCData.Add(new DESFirePICCData(appID, "NO"));
                                                                                                                ndx += 3;
                                                                                                                blockCount++;
                                                                                                            }
                                                                                                        }
                                                                                                        // Integer division turns the byte count into an
                                                                                                        // application count, for example 6 bytes into 2.
                                                                                                        // That count decides how many placeholders are added
                                                                                                        // below.
                                                                                                        numBytes /= 3;
                                                                                                        if (numBytes < 10)
                                                                                                        {
                                                                                                            for (Int32 i = numBytes; i < 10; i++)
                                                                                                            {
                                                                                                                DesPICCData.Add(new DESFirePICCData("??????", "??"));
                                                                                                            }
                                                                                                        }
                                                                                                    }));
        }

        /// <summary>
        /// Acts only when exactly one row is selected and its Block1 text converts to three bytes.
        /// Text containing "?", as in the "??????" rows, is sent as the string itself, typed
        /// String; otherwise the three bytes are sent, typed Byte[]. On Status 0 the previously
        /// selected row, if any, is flagged "NO" and the selected row "YES". A failed select
        /// changes no flags.
        /// </summary>
        private void ExecuteSelectAppCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        ActionService.DesData desData = new ActionService.DesData();

                                                                                                        // SelectedDesPICCData is read when the queued
                                                                                                        // delegate runs, not when the command was invoked,
                                                                                                        // so a selection change in between decides which row
                                                                                                        // is used.
                                                                                                        if (SelectedDesPICCData.Count == 1)
                                                                                                        {
                                                                                                            byte[] selectedAppID = HexStringConverter.StringToByteArray(SelectedDesPICCData[0].Block1, MaskType.MifareUID);
                                                                                                            String selectedAppID1 = SelectedDesPICCData[0].Block1;
                                                                                                            if ((selectedAppID.Length) == 3)
                                                                                                            {
                                                                                                                if (selectedAppID1.Contains("?"))
                                                                                                                {
                                                                                                                    desData.ArgumentMap.Add("AppID", new List<Object> { selectedAppID1, typeof(String) });
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    desData.ArgumentMap.Add("AppID", new List<Object> { selectedAppID, typeof(Byte[]) });
                                                                                                                }

                                                                                                                // Only the AppID entry is sent. The provider
                                                                                                                // receives the same map instance that was built
                                                                                                                // here.
                                                                                                                ActionService.DesData returnDesData = m_provider.ExecuteDESFireCommand("SelectApp", desData);
                                                                                                                if (returnDesData.Status == 0)
                                                                                                                {
                                                                                                                    if (CurSelectedDesPICCData != null)
                                                                                                                    {
                                                                                                                        // Resets the first row of the remembered list, so
                                                                                                                        // only one row carries "YES" as long as selections
                                                                                                                        // go through this handler.
                                                                                                                        CurSelectedDesPICCData[0].Value1 = "NO";
                                                                                                                    }
                                                                                                                    SelectedDesPICCData[0].Value1 = "YES";
                                                                                                                    // Stores the same list instance that
                                                                                                                    // SelectedDesPICCData holds, not a copy, so the next
                                                                                                                    // successful select clears the flag on this row.
                                                                                                                    CurSelectedDesPICCData = SelectedDesPICCData;
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }));
        }

        /// <summary>
        /// Builds the AppID argument exactly as ExecuteSelectAppCommand does, with the same one-row
        /// and three-byte conditions, but sends "DeleteApp". On Status 0 the row is removed from
        /// DesPICCData and no placeholder takes its place, so the table shrinks by one.
        /// CurSelectedDesPICCData is not touched.
        /// </summary>
        private void ExecuteDeleteAppCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        ActionService.DesData desData = new ActionService.DesData();

                                                                                                        if (SelectedDesPICCData.Count == 1)
                                                                                                        {
                                                                                                            byte[] selectedAppID = HexStringConverter.StringToByteArray(SelectedDesPICCData[0].Block1, MaskType.MifareUID);
                                                                                                            String selectedAppID1 = SelectedDesPICCData[0].Block1;
                                                                                                            if ((selectedAppID.Length) == 3)
                                                                                                            {
                                                                                                                if (selectedAppID1.Contains("?"))
                                                                                                                {
                                                                                                                    desData.ArgumentMap.Add("AppID", new List<Object> { selectedAppID1, typeof(String) });
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    desData.ArgumentMap.Add("AppID", new List<Object> { selectedAppID, typeof(Byte[]) });
                                                                                                                }

                                                                                                                ActionService.DesData returnDesData = m_provider.ExecuteDESFireCommand("DeleteApp", desData);
                                                                                                                if (returnDesData.Status == 0)
                                                                                                                {
                                                                                                                    // Remove matches the row object taken from the
                                                                                                                    // selection, so the row must still belong to
                                                                                                                    // DesPICCData when the delegate runs.
                                                                                                                    DesPICCData.Remove(SelectedDesPICCData[0]);
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }));

        }

        /// <summary>
        /// Packs the create-application form into the "CreateApp" arguments: Option, AppID,
        /// KeySettings1, KeySettings2, ISOFileID, ISODFName and ISODFNameCount. All seven keys are
        /// always added; null arrays and a zero count stand for the parts the option leaves out.
        /// The reply is not inspected, so neither success nor failure updates DesPICCData.
        /// ExecuteGetAppIDsCommand has to run to show the new application.
        /// </summary>
        private void ExecuteCreateAppCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        ActionService.DesData desData = new ActionService.DesData();
                                                                                                        Byte option = 0x00;

                                                                                                        Byte[] isoFileId = null;
                                                                                                        Byte[] isoDFName = null;
                                                                                                        Byte numChars = 0;
                                                                                                        Byte keySettings1 = 0x00;
                                                                                                        // KeySettings1 layout: the key-access digit in bits
                                                                                                        // 4-7, allowMasterKeyChange in bit 0,
                                                                                                        // freeDirListWOMasterKey in bit 1,
                                                                                                        // createDelWOMasterKey in bit 2 and configChange in
                                                                                                        // bit 3. With access "E" and all four boxes checked
                                                                                                        // this gives 0xE0 | 0x01 | 0x02 | 0x04 | 0x08 =
                                                                                                        // 0xEF; with none checked it stays 0xE0.
                                                                                                        keySettings1 = (Byte)(HexStringConverter.StringToByte(SelectedCreateAppKeyAccessOption, MaskType.MifareUID) << 4);
                                                                                                        // A null flag compares unequal to true, so an
                                                                                                        // indeterminate checkbox packs as 0, the same as
                                                                                                        // unchecked.
                                                                                                        Byte configChange = (Byte)(CreateAppConfigChange == true ? 0x01 : 0x00);
                                                                                                        Byte createDelWOMasterKey = (Byte)(CreateAppCreateDelWOMasterKey == true ? 0x01 : 0x00);
                                                                                                        Byte freeDirListWOMasterKey = (Byte)(CreateAppFreeDirListWOMasterKey == true ? 0x01 : 0x00);
                                                                                                        Byte allowMasterKeyChange = (Byte)(CreateAppAllowMasterKeyChange == true ? 0x01 : 0x00);
                                                                                                        keySettings1 |= allowMasterKeyChange;
                                                                                                        keySettings1 = (Byte)(keySettings1 | (freeDirListWOMasterKey << 1));
                                                                                                        keySettings1 = (Byte)(keySettings1 | (createDelWOMasterKey << 2));
                                                                                                        keySettings1 = (Byte)(keySettings1 | (configChange << 3));

                                                                                                        // KeySettings2 layout: crypto mode in bits 6-7, the
                                                                                                        // allow-ISO-file-IDs flag in bit 5 and the key count
                                                                                                        // in the low bits. For AES (0x02) with the flag set
                                                                                                        // and a key count of 5 this gives 0x80 | 0x20 | 0x05
                                                                                                        // = 0xA5. The offered key counts stop at 0x0D, which
                                                                                                        // fits below bit 5.
                                                                                                        Byte keySettings2 = CreateAppCryptoMode;
                                                                                                        keySettings2 <<= 6;
                                                                                                        Byte AllowApptoCreateISOFileIDs = (Byte)(CreateAppAllowApptoCreateISOFileIDs == true ? 0x01 : 0x00);
                                                                                                        keySettings2 = (Byte)(keySettings2 | (AllowApptoCreateISOFileIDs << 5));
                                                                                                        keySettings2 |= HexStringConverter.StringToByte(SelectedNoofKeysOption, MaskType.MifareUID);

                                                                                                        // Option records which ISO parts are sent: bit 0 for
                                                                                                        // the ISO file ID and bit 1 for the DF name, giving
                                                                                                        // 0x00 to 0x03. If either Use flag is null, no
                                                                                                        // branch matches. Option then stays 0x00 and no ISO
                                                                                                        // data is sent, even when the other flag is true.
                                                                                                        byte[] appID = HexStringConverter.StringToByteArray(CreateAppAppID, MaskType.MifareUID);
                                                                                                        if ((CreateAppUseISOFileID == true) && (CreateAppUseISODFName == true))
                                                                                                        {
                                                                                                            option = 0x03;
                                                                                                            isoFileId = HexStringConverter.StringToByteArray(CreateAppISOFileID, MaskType.MifareUID);
                                                                                                            isoDFName = HexStringConverter.StringToByteArray(CreateAppISODFName, MaskType.Signed);
                                                                                                        }
                                                                                                        else if ((CreateAppUseISOFileID == false) && (CreateAppUseISODFName == false))
                                                                                                        {
                                                                                                            option = 0x00;
                                                                                                        }
                                                                                                        else if ((CreateAppUseISOFileID == true) && (CreateAppUseISODFName == false))
                                                                                                        {
                                                                                                            option = 0x01;
                                                                                                            isoFileId = HexStringConverter.StringToByteArray(CreateAppISOFileID, MaskType.MifareUID);
                                                                                                        }
                                                                                                        else if ((CreateAppUseISOFileID == false) && (CreateAppUseISODFName == true))
                                                                                                        {
                                                                                                            option = 0x02;
                                                                                                            isoDFName = HexStringConverter.StringToByteArray(CreateAppISODFName, MaskType.Signed);
                                                                                                        }
                                                                                                        // ISODFNameCount is the byte length of the converted
                                                                                                        // DF name, or 0 when no name is sent. The cast to
                                                                                                        // Byte keeps only the low eight bits of that length.
                                                                                                        if (isoDFName != null)
                                                                                                        {
                                                                                                            numChars = (Byte)(isoDFName.Count());
                                                                                                        }
                                                                                                        // Keys are added once each to a freshly created
                                                                                                        // DesData, so each key is present exactly once in
                                                                                                        // the map the provider reads.
                                                                                                        desData.ArgumentMap.Add("Option", new List<Object> { option, typeof(Byte) });
                                                                                                        desData.ArgumentMap.Add("AppID", new List<Object> { appID, typeof(Byte[]) });
                                                                                                        desData.ArgumentMap.Add("KeySettings1", new List<Object> { keySettings1, typeof(Byte) });
                                                                                                        desData.ArgumentMap.Add("KeySettings2", new List<Object> { keySettings2, typeof(Byte) });
                                                                                                        desData.ArgumentMap.Add("ISOFileID", new List<Object> { isoFileId, typeof(Byte[]) });
                                                                                                        desData.ArgumentMap.Add("ISODFName", new List<Object> { isoDFName, typeof(Byte[]) });
                                                                                                        desData.ArgumentMap.Add("ISODFNameCount", new List<Object> { numChars, typeof(Byte) });

                                                                                                        m_provider.ExecuteDESFireCommand("CreateApp", desData);
                                                                                                    }));
        }

        /// <summary>
        /// Sends "FormatPICC" with an empty argument map and ignores the reply. The application and
        /// DF-name tables are not cleared, so they keep showing data from before the format until
        /// they are refreshed.
        /// </summary>
        private void ExecuteFormatPICCCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        ActionService.DesData desData = new ActionService.DesData();
                                                                                                        m_provider.ExecuteDESFireCommand("FormatPICC", desData);
                                                                                                    }));
        }

        /// <summary>
        /// Reads the "FreeMemory" bytes and reverses them before conversion, so the last byte
        /// received is shown first; received 40 1E 00 is converted in the order 00 1E 40. On a
        /// nonzero status FreeMem keeps its previous text.
        /// </summary>
        private void ExecuteFreeMemCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        ActionService.DesData desData = new ActionService.DesData();

                                                                                                        ActionService.DesData returnDesData = m_provider.ExecuteDESFireCommand("FreeMem", desData);
                                                                                                        if (returnDesData.Status == 0)
                                                                                                        {
                                                                                                            byte[] freeMem = (byte[])(returnDesData.ArgumentMap["FreeMemory"][0] as byte[]).Clone();
                                                                                                            byte[] freeMemory = freeMem.Reverse().ToArray();

                                                                                                            // Assigning through the property runs the setter,
                                                                                                            // which toggles FreeMemFieldDis around the value
                                                                                                            // notification.
                                                                                                            FreeMem = HexStringConverter.ByteArrayToString2(freeMemory, MaskType.MifareData);
                                                                                                        }
                                                                                                    }));
        }

        /// <summary>
        /// Copies the "CardUID" bytes in the order received, unlike FreeMem, and shows them through
        /// CardUID with the MifareUID mask. On a nonzero status the previous UID stays on screen.
        /// </summary>
        private void ExecuteGetCardUIDCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        ActionService.DesData desData = new ActionService.DesData();

                                                                                                        ActionService.DesData returnDesData = m_provider.ExecuteDESFireCommand("GetCardUID", desData);
                                                                                                        if (returnDesData.Status == 0)
                                                                                                        {
                                                                                                            byte[] cardUID = (byte[])(returnDesData.ArgumentMap["CardUID"][0] as byte[]).Clone();
                                                                                                            CardUID = HexStringConverter.ByteArrayToString2(cardUID, MaskType.MifareUID);
                                                                                                        }
                                                                                                    }));
        }

        /// <summary>
        /// Copies values from the "VersionInfo" buffer into the Value1 column of the fixed
        /// DesPICCData2 rows. Bytes 0-6 go to rows 1-7, byte 7 to row 10, bytes 8-13 to rows 11-16,
        /// bytes 14-20 as one value to row 18, bytes 21-25 to row 19, byte 26 to row 20 and byte 27
        /// to row 21. A group is written only when the length passes its guard; rows of skipped
        /// groups keep their earlier values. Row labels are never rewritten.
        /// </summary>
        private void ExecuteGetVersionCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        ActionService.DesData desData = new ActionService.DesData();

                                                                                                        ActionService.DesData returnDesData = m_provider.ExecuteDESFireCommand("GetVersion", desData);
                                                                                                        if (returnDesData.Status == 0)
                                                                                                        {

                                                                                                            byte[] btConfigBytes = (byte[])(returnDesData.ArgumentMap["VersionInfo"][0] as byte[]).Clone();
                                                                                                            if (btConfigBytes != null)
                                                                                                            {
                                                                                                                int count = btConfigBytes.Length;
                                                                                                                if (count > 0)
                                                                                                                {
                                                                                                                    // Each single byte goes into its own one-element
                                                                                                                    // array because the converter takes arrays; the mask
                                                                                                                    // is MifareUID for each of these rows.
                                                                                                                    byte[] rssi = new byte[] { btConfigBytes[0] };
                                                                                                                    DesPICCData2[1].Value1 = HexStringConverter.ByteArrayToString2(rssi, MaskType.MifareUID);
                                                                                                                    byte[] lastRSSI = new byte[] { btConfigBytes[1] };
                                                                                                                    DesPICCData2[2].Value1 = HexStringConverter.ByteArrayToString2(lastRSSI, MaskType.MifareUID);
                                                                                                                    byte[] lastLQI = new byte[] { btConfigBytes[2] };
                                                                                                                    DesPICCData2[3].Value1 = HexStringConverter.ByteArrayToString2(lastLQI, MaskType.MifareUID);
                                                                                                                    byte[] retryCount = new byte[] { btConfigBytes[3] };
                                                                                                                    DesPICCData2[4].Value1 = HexStringConverter.ByteArrayToString2(retryCount, MaskType.MifareUID);
                                                                                                                    byte[] txBytes = new byte[] { btConfigBytes[4] };
                                                                                                                    DesPICCData2[5].Value1 = HexStringConverter.ByteArrayToString2(txBytes, MaskType.MifareUID);
                                                                                                                    byte[] TimeoutCount0 = new byte[] { btConfigBytes[5] };
                                                                                                                    DesPICCData2[6].Value1 = HexStringConverter.ByteArrayToString2(TimeoutCount0, MaskType.MifareUID);
                                                                                                                    byte[] Andac_Option = new byte[] { btConfigBytes[6] };
                                                                                                                    DesPICCData2[7].Value1 = HexStringConverter.ByteArrayToString2(Andac_Option, MaskType.MifareUID);
                                                                                                                    byte[] channel = new byte[] { btConfigBytes[7] };
                                                                                                                    DesPICCData2[10].Value1 = HexStringConverter.ByteArrayToString2(channel, MaskType.MifareUID);
                                                                                                                }

                                                                                                                // This guard and the two below test the buffer
                                                                                                                // length against 8, 14 and 21, so a reply only as
                                                                                                                // long as the first group updates rows 1-7 and row
                                                                                                                // 10 alone.
                                                                                                                if (count > 8)
                                                                                                                {
                                                                                                                    byte[] TimeoutCount1 = new byte[] { btConfigBytes[8] };
                                                                                                                    DesPICCData2[11].Value1 = HexStringConverter.ByteArrayToString2(TimeoutCount1, MaskType.MifareUID);

                                                                                                                    byte[] txPower = new byte[] { btConfigBytes[9] };
                                                                                                                    DesPICCData2[12].Value1 = HexStringConverter.ByteArrayToString2(txPower, MaskType.MifareUID);

                                                                                                                    byte[] adc0 = new byte[] { btConfigBytes[10] };
                                                                                                                    DesPICCData2[13].Value1 = HexStringConverter.ByteArrayToString2(adc0, MaskType.MifareUID);

                                                                                                                    byte[] adc7 = new byte[] { btConfigBytes[11] };
                                                                                                                    DesPICCData2[14].Value1 = HexStringConverter.ByteArrayToString2(adc7, MaskType.MifareUID);

                                                                                                                    byte[] aio2 = new byte[] { btConfigBytes[12] };
                                                                                                                    DesPICCData2[15].Value1 = HexStringConverter.ByteArrayToString2(aio2, MaskType.MifareUID);

                                                                                                                    byte[] aio3 = new byte[] { btConfigBytes[13] };
                                                                                                                    DesPICCData2[16].Value1 = HexStringConverter.ByteArrayToString2(aio3, MaskType.MifareUID);
                                                                                                                }

                                                                                                                if (count > 14)
                                                                                                                {
                                                                                                                    // Bytes 14 through 20 form one seven-byte value. The
                                                                                                                    // first two characters of its converted text are
                                                                                                                    // dropped before it is shown in row 18.
                                                                                                                    byte[] deviceMAC = new byte[] { btConfigBytes[14], btConfigBytes[15], btConfigBytes[16], btConfigBytes[17], btConfigBytes[18], btConfigBytes[19], btConfigBytes[20] };
                                                                                                                    String str = HexStringConverter.ByteArrayToString2(deviceMAC, MaskType.MifareUID);
                                                                                                                    str = str.Substring(2, (str.Length - 2));
                                                                                                                    DesPICCData2[18].Value1 = str;
                                                                                                                }

                                                                                                                if (count > 21)
                                                                                                                {
                                                                                                                    // Bytes 21 through 25 form one five-byte value,
                                                                                                                    // trimmed the same way as the seven-byte value
                                                                                                                    // above.
                                                                                                                    byte[] hostMAC = new byte[] { btConfigBytes[21], btConfigBytes[22], btConfigBytes[23], btConfigBytes[24], btConfigBytes[25] };
                                                                                                                    String str1 = HexStringConverter.ByteArrayToString2(hostMAC, MaskType.MifareUID);
                                                                                                                    str1 = str1.Substring(2, (str1.Length - 2));
                                                                                                                    DesPICCData2[19].Value1 = str1;

                                                                                                                    byte[] deviceMode = new byte[] { btConfigBytes[26] };
                                                                                                                    // Byte 26 is converted with MaskType.MifareData and
                                                                                                                    // also loses its first two characters.
                                                                                                                    String str2 = HexStringConverter.ByteArrayToString2(deviceMode, MaskType.MifareData);
                                                                                                                    str2 = str2.Substring(2, (str2.Length - 2));
                                                                                                                    DesPICCData2[20].Value1 = str2;

                                                                                                                    byte[] hostMode = new byte[] { btConfigBytes[27] };
                                                                                                                    // Byte 27 keeps its full converted text, unlike byte
                                                                                                                    // 26. A one-character result is left-padded with
                                                                                                                    // "0", so a single digit shows as two characters.
                                                                                                                    String str3 = HexStringConverter.ByteArrayToString2(hostMode, MaskType.MifareData);
                                                                                                                    if (str3.Length == 1)
                                                                                                                    {
                                                                                                                        str3 = "0" + str3;
                                                                                                                    }
                                                                                                                    DesPICCData2[21].Value1 = str3;
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }));
        }

        /// <summary>
        /// Reads the card's DF names in a loop. The first request carries Option 0x00 and every
        /// repeat carries 0x02. A reply with Status 0 or 0x71 and a non-empty "DFBuffer" adds one
        /// row. Status 0x71 repeats the request, and any other status ends the loop after that
        /// call. Each row holds a running index, the three-byte DF ID, the two-byte ISO file ID and
        /// the remaining bytes as ASCII text. The table is then padded to at least seven rows.
        /// </summary>
        private void ExecuteGetDFNamesCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
                                                                                                    {
                                                                                                        ActionService.DesData desData = new ActionService.DesData();

                                                                                                        Byte option = 0x00;
                                                                                                        desData.ArgumentMap.Add("Option", new List<Object> { option, typeof(Byte) });

                                                                                                        ActionService.DesData returnDesData;
                                                                                                        Int32 option4Count = 0;
                                                                                                        Byte blockIndex = 1;
                                                                                                        // Cleared before the first request, so entries from
                                                                                                        // an earlier card never mix with the new list, even
                                                                                                        // when the first request fails.
                                                                                                        DesPICCData1.Clear();

                                                                                                        do
                                                                                                        {
                                                                                                            // The same desData instance is reused on every pass;
                                                                                                            // only its Option entry changes between requests.
                                                                                                            returnDesData = m_provider.ExecuteDESFireCommand("GetDFNames", desData);
                                                                                                            // The non-short-circuit | gives the same result as
                                                                                                            // || here, because both sides are plain comparisons.
                                                                                                            if ((returnDesData.Status == 0) | (returnDesData.Status == 0x71))
                                                                                                            {
                                                                                                                byte[] dfBuffer = (byte[])(returnDesData.ArgumentMap["DFBuffer"][0] as byte[]).Clone();
                                                                                                                // An empty buffer ends the loop at once, even under
                                                                                                                // Status 0x71, and skips the option change below.
                                                                                                                if (dfBuffer.Length <= 0)
                                                                                                                {
                                                                                                                    break;
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    // Buffer layout: bytes 0-2 hold the DF ID, bytes 3-4
                                                                                                                    // the ISO file ID and bytes 5 onward the name. For
                                                                                                                    // 01 02 03 E1 10 followed by the ASCII bytes of
                                                                                                                    // "ABC", the row gets a DF ID from {01,02,03}, an
                                                                                                                    // ISO file ID from {E1,10} and the name "ABC".
                                                                                                                    // lenMask is the whole buffer length, so the name
                                                                                                                    // takes lenMask - 5 bytes.
                                                                                                                    byte[] dfID = new byte[3];
                                                                                                                    byte[] isoFileID = new byte[2];
                                                                                                                    byte lenMask = (byte)(dfBuffer.Length);
                                                                                                                    byte[] debug = new byte[lenMask - 5];
                                                                                                                    dfID[0] = dfBuffer[0];
                                                                                                                    dfID[1] = dfBuffer[1];
                                                                                                                    dfID[2] = dfBuffer[2];
                                                                                                                    String dfid = HexStringConverter.ByteArrayToString2(dfID, MaskType.MifareUID);
                                                                                                                    isoFileID[0] = dfBuffer[3];
                                                                                                                    isoFileID[1] = dfBuffer[4];
                                                                                                                    String isofileid = HexStringConverter.ByteArrayToString2(isoFileID, MaskType.MifareUID);
                                                                                                                    for (int i = 0; i < (lenMask - 5); i++)
                                                                                                                    {
                                                                                                                        debug[i] = dfBuffer[i + 5];
                                                                                                                    }
                                                                                                                    // Encoding.ASCII turns any byte above 0x7F into '?',
                                                                                                                    // so names using such bytes show question marks.
                                                                                                                    String str = System.Text.Encoding.ASCII.GetString(debug);
                                                                                                                    // The first column is blockIndex, the number of the
                                                                                                                    // request that returned this entry, counted from 1.
                                                                                                                    // It is formatted with the MifareData mask and is
                                                                                                                    // not taken from the buffer.
                                                                                                                    String appID = HexStringConverter.ByteToString(blockIndex, MaskType.MifareData);
                                                                                                                    // The four constructor arguments fill the table's
                                                                                                                    // four columns in the order index, DF ID, ISO file
                                                                                                                    // ID, name.
                                                                                                                    DesPICCData1.Add(new DESFirePICCData(appID, dfid, isofileid, str));
                                                                                                                }
                                                                                                            }

                                                                                                            // The Option entry is removed before being re-added,
                                                                                                            // so the key appears only once in the map. From the
                                                                                                            // second request on, Option is 0x02.
                                                                                                            desData.ArgumentMap.Remove("Option");
                                                                                                            option = 0x02;
                                                                                                            desData.ArgumentMap.Add("Option", new List<Object> { option, typeof(Byte) });
                                                                                                            option4Count++;
                                                                                                            blockIndex++;
                                                                                                        } while (returnDesData.Status == 0x71);

                                                                                                        // Pads with blank four-column rows until seven rows
                                                                                                        // exist. Three names get four blank rows; seven or
                                                                                                        // more names get none.
                                                                                                        if (DesPICCData1.Count() < 7)
                                                                                                        {
                                                                                                            for (Int32 ndx = DesPICCData1.Count(); ndx < 7; ndx++)
                                                                                                            {
                                                                                                                DesPICCData1.Add(new DESFirePICCData("", "", "", ""));
                                                                                                            }
                                                                                                        }
                                                                                                    }));
        }
        #endregion

        #region Notif_Members

        /// <summary>
        /// Application table. Select and Delete read the ID text from Block1, and Value1 holds the
        /// "YES" or "NO" selected flag.
        /// </summary>
        private ObservableCollection<DESFirePICCData> m_DesPICCData;

        /// <summary>
        /// Rows currently selected in the view. Select and Delete act only when it holds exactly
        /// one row.
        /// </summary>
        private List<DESFirePICCData> m_SelectedDesPICCData;

        /// <summary>
        /// List from the last successful select, or null before any. Its first row is set back to
        /// "NO" on the next successful select.
        /// </summary>
        private List<DESFirePICCData> m_CurSelectedDesPICCData;

        /// <summary>
        /// DF-name table with four text columns, rebuilt by ExecuteGetDFNamesCommand.
        /// </summary>
        private ObservableCollection<DESFirePICCData> m_DesPICCData1;

        private List<DESFirePICCData> m_SelectedDesPICCData1;

        private List<DESFirePICCData> m_CurSelectedDesPICCData1;

        /// <summary>
        /// Version table. The constructor fixes its row positions, and ExecuteGetVersionCommand
        /// writes values by those positions.
        /// </summary>
        private ObservableCollection<DESFirePICCData> m_DesPICCData2;

        private List<DESFirePICCData> m_SelectedDesPICCData2;

        private List<String> m_NoofKeysOption;

        /// <summary>
        /// Text such as "0x5", converted into the low bits of KeySettings2.
        /// </summary>
        private String m_SelectedNoofKeysOption;

        private List<String> m_CreateAppKeyAccessOptions;

        /// <summary>
        /// A single hex digit from "0" to "F", shifted into the high nibble of KeySettings1. It
        /// defaults to "E".
        /// </summary>
        private String m_SelectedCreateAppKeyAccessOption;

        /// <summary>
        /// Nullable so a three-state checkbox can bind. ExecuteCreateAppCommand treats null as
        /// neither true nor false when choosing the option byte.
        /// </summary>
        private Boolean? m_CreateAppUseISOFileID = false;

        private Boolean? m_CreateAppUseISODFName = false;

        /// <summary>
        /// This flag and the next three fill KeySettings1 bits 3, 2, 1 and 0: ConfigChange,
        /// CreateDelWOMasterKey, FreeDirListWOMasterKey and AllowMasterKeyChange. A null value
        /// packs as 0.
        /// </summary>
        private Boolean? m_CreateAppConfigChange = false;

        private Boolean? m_CreateAppCreateDelWOMasterKey = false;

        private Boolean? m_CreateAppFreeDirListWOMasterKey = false;

        private Boolean? m_CreateAppAllowMasterKeyChange = false;

        /// <summary>
        /// Packed into bit 5 of KeySettings2.
        /// </summary>
        private Boolean? m_CreateAppAllowApptoCreateISOFileIDs = false;

        /// <summary>
        /// Hex text converted into the three-byte AppID argument.
        /// </summary>
        private String m_CreateAppAppID;

        /// <summary>
        /// Hex text sent as ISOFileID only when CreateAppUseISOFileID is true.
        /// </summary>
        private String m_CreateAppISOFileID;

        /// <summary>
        /// DF name text, converted with MaskType.Signed and sent with its byte count only when
        /// CreateAppUseISODFName is true.
        /// </summary>
        private String m_CreateAppISODFName;

        /// <summary>
        /// 0x00, 0x01 or 0x02, as set by the crypto-mode command. It starts at 0x00, the "3DES"
        /// value, and ends up in bits 6-7 of KeySettings2 after the shift.
        /// </summary>
        private Byte m_CreateAppCryptoMode;

        /// <summary>
        /// Not read by ExecuteCreateAppCommand; bit 5 of KeySettings2 comes from
        /// m_CreateAppAllowApptoCreateISOFileIDs.
        /// </summary>
        private Boolean? m_CreateAppISOFileIDsforFiles = false;

        /// <summary>
        /// Flag that the FreeMem and CardUID setters set to false and back to true around each
        /// value change.
        /// </summary>
        private Boolean? m_FreeMemFieldDis = true;
        
        private String m_FreeMem;

        private String m_CardUID;

        public Boolean? CreateAppUseISOFileID
        {
            get
            {
                return m_CreateAppUseISOFileID;
            }
            set
            {
                m_CreateAppUseISOFileID = value;
                Notify("CreateAppUseISOFileID");
            }
        }

        public Boolean? CreateAppUseISODFName
        {
            get
            {
                return m_CreateAppUseISODFName;
            }
            set
            {
                m_CreateAppUseISODFName = value;
                Notify("CreateAppUseISODFName");
            }
        }

        public Boolean? CreateAppConfigChange
        {
            get
            {
                return m_CreateAppConfigChange;
            }
            set
            {
                m_CreateAppConfigChange = value;
                Notify("CreateAppConfigChange");
            }
        }

        public Boolean? CreateAppCreateDelWOMasterKey
        {
            get
            {
                return m_CreateAppCreateDelWOMasterKey;
            }
            set
            {
                m_CreateAppCreateDelWOMasterKey = value;
                Notify("CreateAppCreateDelWOMasterKey");
            }
        }

        public Boolean? CreateAppAllowApptoCreateISOFileIDs
        {
            get
            {
                return m_CreateAppAllowApptoCreateISOFileIDs;
            }
            set
            {
                m_CreateAppAllowApptoCreateISOFileIDs = value;
                Notify("CreateAppAllowApptoCreateISOFileIDs");
            }
        }

        public Boolean? CreateAppFreeDirListWOMasterKey
        {
            get
            {
                return m_CreateAppFreeDirListWOMasterKey;
            }
            set
            {
                m_CreateAppFreeDirListWOMasterKey = value;
                Notify("CreateAppFreeDirListWOMasterKey");
            }
        }

        public Boolean? CreateAppAllowMasterKeyChange
        {
            get
            {
                return m_CreateAppAllowMasterKeyChange;
            }
            set
            {
                m_CreateAppAllowMasterKeyChange = value;
                Notify("CreateAppAllowMasterKeyChange");
            }
        }

        public String CreateAppAppID
        {
            get
            {
                return m_CreateAppAppID;
            }
            set
            {
                m_CreateAppAppID = value;
                Notify("CreateAppAppID");
            }
        }

        public String CreateAppISOFileID
        {
            get
            {
                return m_CreateAppISOFileID;
            }
            set
            {
                m_CreateAppISOFileID = value;
                Notify("CreateAppISOFileID");
            }
        }

        public String CreateAppISODFName
        {
            get
            {
                return m_CreateAppISODFName;
            }
            set
            {
                m_CreateAppISODFName = value;
                Notify("CreateAppISODFName");
            }
        }

        public Boolean? CreateAppISOFileIDsforFiles
        {
            get
            {
                return m_CreateAppISOFileIDsforFiles;
            }
            set
            {
                m_CreateAppISOFileIDsforFiles = value;
                Notify("CreateAppISOFileIDsforFiles");
            }
        }

        public Byte CreateAppCryptoMode
        {
            get
            {
                return m_CreateAppCryptoMode;
            }
            set
            {
                m_CreateAppCryptoMode = value;
                Notify("CreateAppCryptoMode");
            }
        }

        public Boolean? FreeMemFieldDis
        {
            get
            {
                return m_FreeMemFieldDis;
            }
            set
            {
                m_FreeMemFieldDis = value;
                Notify("FreeMemFieldDis");
            }
        }
        /// <summary>
        /// Raises FreeMemFieldDis as false, then the new value, then FreeMemFieldDis as true, all
        /// on the calling thread. A binding on the flag therefore sees a false-then-true pulse with
        /// each update, and the flag always ends true.
        /// </summary>
        public String FreeMem
        {
            get
            {
                return m_FreeMem;
            }
            set
            {
                FreeMemFieldDis = false;
                m_FreeMem = value;
                Notify("FreeMem");
                FreeMemFieldDis = true;
            }
        }

        /// <summary>
        /// Uses the same FreeMemFieldDis pulse as FreeMem, so a CardUID update also toggles the
        /// flag bound to the free-memory field.
        /// </summary>
        public String CardUID
        {
            get
            {
                return m_CardUID;
            }
            set
            {
                FreeMemFieldDis = false;
                m_CardUID = value;
                Notify("CardUID");
                FreeMemFieldDis = true;
            }
        }

        /// <summary>
        /// The handlers change this collection's contents instead of assigning a new one, so this
        /// setter's notification fires only when the whole collection is replaced from outside.
        /// </summary>
        public ObservableCollection<DESFirePICCData> DesPICCData
        {
            get
            {
                return m_DesPICCData;
            }
            set
            {
                m_DesPICCData = value;
                Notify("DesPICCData");
            }
        }

        /// <summary>
        /// Replacing the list raises SelectedDesPICCData. Select and Delete use whatever list is
        /// current when their queued delegate runs.
        /// </summary>
        public List<DESFirePICCData> SelectedDesPICCData
        {
            get
            {
                return m_SelectedDesPICCData;
            }
            set
            {
                m_SelectedDesPICCData = value;
                Notify("SelectedDesPICCData");
            }
        }

        public List<DESFirePICCData> CurSelectedDesPICCData
        {
            get
            {
                return m_CurSelectedDesPICCData;
            }
            set
            {
                m_CurSelectedDesPICCData = value;
                Notify("SelectedMifareData");
            }
        }

        /// <summary>
        /// ExecuteGetDFNamesCommand clears and refills the existing collection, so bindings follow
        /// its item changes rather than this setter.
        /// </summary>
        public ObservableCollection<DESFirePICCData> DesPICCData1
        {
            get
            {
                return m_DesPICCData1;
            }
            set
            {
                m_DesPICCData1 = value;
                Notify("DesPICCData1");
            }
        }

        public List<DESFirePICCData> SelectedDesPICCData1
        {
            get
            {
                return m_SelectedDesPICCData1;
            }
            set
            {
                m_SelectedDesPICCData1 = value;
                Notify("SelectedDesPICCData1");
            }
        }

        public List<DESFirePICCData> CurSelectedDesPICCData1
        {
            get
            {
                return m_CurSelectedDesPICCData1;
            }
            set
            {
                m_CurSelectedDesPICCData1 = value;
                Notify("CurSelectedDesPICCData1");
            }
        }

        /// <summary>
        /// ExecuteGetVersionCommand writes into items of this collection by index. A replacement
        /// collection needs at least 22 rows laid out in the constructor's order.
        /// </summary>
        public ObservableCollection<DESFirePICCData> DesPICCData2
        {
            get
            {
                return m_DesPICCData2;
            }
            set
            {
                m_DesPICCData2 = value;
                Notify("MifareData2");
            }
        }

        public List<DESFirePICCData> SelectedDesPICCData2
        {
            get
            {
                return m_SelectedDesPICCData2;
            }
            set
            {
                m_SelectedDesPICCData2 = value;
                Notify("SelectedMifareData2");
            }
        }

        /// <summary>
        /// When no selection is set, Serialize saves this list's last entry, so the list must not
        /// be empty at save time.
        /// </summary>
        public List<String> NoofKeysOption
        {
            get
            {
                return m_NoofKeysOption;
            }
            set
            {
                m_NoofKeysOption = value;
                Notify("NoofKeysOption");
            }
        }

        /// <summary>
        /// Deserialize assigns the stored text here without checking that it appears in
        /// NoofKeysOption.
        /// </summary>
        public String SelectedNoofKeysOption
        {
            get
            {
                return m_SelectedNoofKeysOption;
            }
            set
            {
                m_SelectedNoofKeysOption = value;
                Notify("SelectedNoofKeysOption");
            }
        }

        /// <summary>
        /// Serialize falls back to this list's last entry when the selection is null, so the list
        /// must not be empty at save time.
        /// </summary>
        public List<String> CreateAppKeyAccessOptions
        {
            get
            {
                return m_CreateAppKeyAccessOptions;
            }
            set
            {
                m_CreateAppKeyAccessOptions = value;
                Notify("CreateAppKeyAccessOptions");
            }
        }

        /// <summary>
        /// Can be null after the view clears it. Serialize then saves "F" in its place.
        /// </summary>
        public String SelectedCreateAppKeyAccessOption
        {
            get
            {
                return m_SelectedCreateAppKeyAccessOption;
            }
            set
            {
                m_SelectedCreateAppKeyAccessOption = value;
                Notify("SelectedCreateAppKeyAccessOption");
            }
        }
        #endregion
    }
}
