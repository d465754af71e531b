/*
 * Backs a bound view of tag memory: it holds a grid of 256 rows of 16-bit words, plus the bank,
 * word pointer, word count, passwords and option checkboxes the view edits, and turns each bound
 * command into a named call on a provider resolved from the container. Every command queues its
 * work on the Dispatcher, builds an ICodeData whose ArgumentMap pairs each value with its type,
 * and passes it to ExecuteICodeCommand under a name such as "ILT Read". Read fills grid rows from
 * the returned bytes, and Write and Block Write send the words already held in the grid. Both
 * treat the row index as the word address, counting from the selected word pointer. Kill, Lock and
 * Access send only password, option and bit settings and ignore the reply, and all six commands
 * share one enablement test that asks the provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleICode {
    /// <summary>
    /// View model for the memory page. The grid rows, the selection count and the pointer and bank
    /// strings are shared state that every command reads when it runs, not when it is queued.
    /// </summary>
    public class ICodeILTMemoryModel : BaseModel, IICodeILTMemoryModel {
        /// <summary>
        /// Named registration "ICodeProvider"; every command and the CanExecute test go through
        /// this one instance.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Grid of word rows. The commands index it by word pointer plus offset, so row n holds the
        /// word at address n.
        /// </summary>
        private ObservableCollection<ILTData> m_ILTData;
        /// <summary>
        /// The commands use only the Count of this list, never its items. Rows are always taken
        /// from SelectedWordPtr onward.
        /// </summary>
        private IList m_SelectedILTData;
        private string m_UII;
        private string m_UserMemorySize;
        /// <summary>
        /// Fixed display names; each command maps them to bank codes 0x00 to 0x03 by exact string
        /// match.
        /// </summary>
        private List<string> m_MemBankList;
        private string m_SelectedMemBank;
        private ObservableCollection<string> m_WordPtrList;
        private string m_SelectedWordPtr;
        /// <summary>
        /// A byte, so counts above 255 wrap when set from a selection size.
        /// </summary>
        private byte m_WordCount;
        private string m_AccessPassword;
        private string m_KillPassword;
        private bool m_IsRecomBit1Checked;
        private bool m_IsRecomBit2Checked;
        private bool m_IsRecomBit3Checked;
        /// <summary>
        /// Starts true. The commands read only this flag to choose between "No_Cover_Coding" and
        /// "Use_Cover_Coding"; m_IsUseCoverCodingChecked below is never consulted by them.
        /// </summary>
        private bool m_IsNoCoverCodingChecked = true;
        private bool m_IsUseCoverCodingChecked;
        /// <summary>
        /// Bits 0 to 9 feed the Lock "Action" bytes and bits 10 to 19 feed the "Mask" bytes; see
        /// ExecuteILT_LockCommand for the packing.
        /// </summary>
        private bool m_IsBit0Checked;
        private bool m_IsBit1Checked;
        private bool m_IsBit2Checked;
        private bool m_IsBit3Checked;
        private bool m_IsBit4Checked;
        private bool m_IsBit5Checked;
        private bool m_IsBit6Checked;
        private bool m_IsBit7Checked;
        private bool m_IsBit8Checked;
        private bool m_IsBit9Checked;
        private bool m_IsBit10Checked;
        private bool m_IsBit11Checked;
        private bool m_IsBit12Checked;
        private bool m_IsBit13Checked;
        private bool m_IsBit14Checked;
        private bool m_IsBit15Checked;
        private bool m_IsBit16Checked;
        private bool m_IsBit17Checked;
        private bool m_IsBit18Checked;
        private bool m_IsBit19Checked;
        /// <summary>
        /// Built lazily on first access by the matching getter below, then reused.
        /// </summary>
        private RelayCommand m_Cmd_ILT_ReadCommand;
        private RelayCommand m_Cmd_ILT_WriteCommand;
        private RelayCommand m_Cmd_ILT_KillCommand;
        private RelayCommand m_Cmd_ILT_LockCommand;
        private RelayCommand m_Cmd_ILT_AccessCommand;
        private RelayCommand m_Cmd_ILT_BlockWriteCommand;

        public ICodeILTMemoryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE ILT Memory", container) {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Resolution happens once here, so a missing named registration fails construction
            // rather than a later command.
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");

            m_ILTData = new ObservableCollection<ILTData>();

            // Produces 256 rows (0, 16, ... 4080). The label is i in hex, padded to two digits, so
            // row 1 is labelled "10" and the last row "FF0". Each row starts as word "0000" with a
            // transparent background.
            for (int i = 0; i <= 4095; i += 16) {
                string offset = string.Format("{0:X2}", i);
                m_ILTData.Add(new ILTData(offset, "0000", Brushes.Transparent));
            }
            // Assigns the field directly, bypassing the SelectedILTData setter, so WordCount is
            // not set to 1 here and stays 0 from below.
            m_SelectedILTData = new List<ILTData>() { m_ILTData.First() };

            m_UII = "";
            m_UserMemorySize = "";

            m_MemBankList = new List<string>();
            m_MemBankList.Add("Reserved Memory");
            m_MemBankList.Add("EPC Memory");
            m_MemBankList.Add("TID Memory");
            m_MemBankList.Add("User Memory");
            m_SelectedMemBank = m_MemBankList.First();

            m_WordPtrList = new ObservableCollection<string>();
            // 256 entries "00" to "FF"; each one is parsed back to a byte by the commands, so the
            // pointer can never exceed 0xFF.
            for (int i = 0; i <= 255; i++) {
                string tmp = String.Format("{0:X2}", i);
                m_WordPtrList.Add(tmp);
            }
            m_SelectedWordPtr = m_WordPtrList.First();

            m_WordCount = 0;

            // Eight hex digits each, which StringToByteArray turns into the four bytes the Kill
            // and Access commands send.
            m_KillPassword = "00000000";
            m_AccessPassword = "00000000";
        }

        #region Implementation of IICodeILTMemoryModel

        #region ILT

        /// <summary>
        /// Replacing the grid also reselects its first row through the SelectedILTData setter,
        /// which sets WordCount to 1. An empty new collection leaves the old selection in place.
        /// </summary>
        public ObservableCollection<ILTData> ILTData {
            get { return m_ILTData; }
            set {
                m_ILTData = value;
                Notify("ILTData");
                if (ILTData.Count != 0) {
                    SelectedILTData = new List<ILTData>() { ILTData.First() };
                }
            }
        }

        /// <summary>
        /// Sets WordCount from the selection size: one row gives 1 and n rows give (byte)n, so 300
        /// rows give 44. An empty selection leaves WordCount unchanged. The notification fires
        /// after WordCount's own.
        /// </summary>
        public IList SelectedILTData {
            get { return m_SelectedILTData; }
            set {
                m_SelectedILTData = value;

                if (m_SelectedILTData.Count == 1) {
                    ILTData ilt = (ILTData)m_SelectedILTData[0];
                    WordCount = 1;
                }
                else if (m_SelectedILTData.Count > 1) {
                    WordCount = (byte)m_SelectedILTData.Count;
                }
                Notify("SelectedILTData");
            }
        }

        public string UII {
            get { return m_UII; }
            set {
                m_UII = value;
                Notify("UII");
            }
        }

        public string UserMemorySize {
            get { return m_UserMemorySize; }
            set
            {
                m_UserMemorySize = value;
                Notify("UserMemorySize");
            }
        }

        public List<string> MemBankList {
            get { return m_MemBankList; }
        }

        public string SelectedMemBank {
            get { return m_SelectedMemBank; }
            set {
                m_SelectedMemBank = value;
                Notify("SelectedMemBank");
            }
        }

        public ObservableCollection<string> WordPtrList {
            get { return m_WordPtrList; }
            set {
                m_WordPtrList = value;
                Notify("WordPtrList");
            }
        }

        public string SelectedWordPtr {
            get { return m_SelectedWordPtr; }
            set {
                m_SelectedWordPtr = value;
                Notify("SelectedWordPtr");
            }
        }

        /// <summary>
        /// Set both by the selection setter and directly by the view. Read and Block Write send
        /// whatever value is current, which can differ from the selection size if the user edited
        /// it afterwards.
        /// </summary>
        public byte WordCount {
            get { return m_WordCount; }
            set {
                m_WordCount = value;
                Notify("WordCount");
            }
        }

        /// <summary>
        /// Filled from grid rows 2 and 3 after a Reserved Memory read, and sent as hex bytes by the
        /// Access command.
        /// </summary>
        public string AccessPassword {
            get { return m_AccessPassword; }
            set {
                m_AccessPassword = value;
                Notify("AccessPassword");
            }
        }

        /// <summary>
        /// Filled from grid rows 0 and 1 after a Reserved Memory read, and sent as hex bytes by the
        /// Kill command.
        /// </summary>
        public string KillPassword {
            get { return m_KillPassword; }
            set {
                m_KillPassword = value;
                Notify("KillPassword");
            }
        }

        public bool IsRecomBit1Checked {
            get { return m_IsRecomBit1Checked; }
            set {
                m_IsRecomBit1Checked = value;
                Notify("IsRecomBit1Checked");
            }
        }

        public bool IsRecomBit2Checked {
            get { return m_IsRecomBit2Checked; }
            set {
                m_IsRecomBit2Checked = value;
                Notify("IsRecomBit2Checked");
            }
        }

        public bool IsRecomBit3Checked {
            get { return m_IsRecomBit3Checked; }
            set {
                m_IsRecomBit3Checked = value;
                Notify("IsRecomBit3Checked");
            }
        }

        public bool IsNoCoverCodingChecked {
            get { return m_IsNoCoverCodingChecked; }
            set {
                m_IsNoCoverCodingChecked = value;
                Notify("IsNoCoverCodingChecked");
            }
        }

        public bool IsUseCoverCodingChecked {
            get { return m_IsUseCoverCodingChecked; }
            set {
                m_IsUseCoverCodingChecked = value;
                Notify("IsUseCoverCodingChecked");
            }
        }

        public bool IsBit0Checked {
            get { return m_IsBit0Checked; }
            set {
                m_IsBit0Checked = value;
                Notify("IsBit0Checked");
            }
        }

        public bool IsBit1Checked {
            get { return m_IsBit1Checked; }
            set {
                m_IsBit1Checked = value;
                Notify("IsBit1Checked");
            }
        }

        public bool IsBit2Checked {
            get { return m_IsBit2Checked; }
            set {
                m_IsBit2Checked = value;
                Notify("IsBit2Checked");
            }
        }

        public bool IsBit3Checked {
            get { return m_IsBit3Checked; }
            set {
                m_IsBit3Checked = value;
                Notify("IsBit3Checked");
            }
        }

        public bool IsBit4Checked {
            get { return m_IsBit4Checked; }
            set {
                m_IsBit4Checked = value;
                Notify("IsBit4Checked");
            }
        }

        public bool IsBit5Checked {
            get { return m_IsBit5Checked; }
            set {
                m_IsBit5Checked = value;
                Notify("IsBit5Checked");
            }
        }

        public bool IsBit6Checked {
            get { return m_IsBit6Checked; }
            set {
                m_IsBit6Checked = value;
                Notify("IsBit6Checked");
            }
        }

        public bool IsBit7Checked {
            get { return m_IsBit7Checked; }
            set {
                m_IsBit7Checked = value;
                Notify("IsBit7Checked");
            }
        }

        public bool IsBit8Checked {
            get { return m_IsBit8Checked; }
            set {
                m_IsBit8Checked = value;
                Notify("IsBit8Checked");
            }
        }

        public bool IsBit9Checked {
            get { return m_IsBit9Checked; }
            set {
                m_IsBit9Checked = value;
                Notify("IsBit9Checked");
            }
        }

        public bool IsBit10Checked {
            get { return m_IsBit10Checked; }
            set {
                m_IsBit10Checked = value;
                Notify("IsBit10Checked");
            }
        }

        public bool IsBit11Checked {
            get { return m_IsBit11Checked; }
            set {
                m_IsBit11Checked = value;
                Notify("IsBit11Checked");
            }
        }

        public bool IsBit12Checked {
            get { return m_IsBit12Checked; }
            set {
                m_IsBit12Checked = value;
                Notify("IsBit12Checked");
            }
        }

        public bool IsBit13Checked {
            get { return m_IsBit13Checked; }
            set {
                m_IsBit13Checked = value;
                Notify("IsBit13Checked");
            }
        }

        public bool IsBit14Checked {
            get { return m_IsBit14Checked; }
            set {
                m_IsBit14Checked = value;
                Notify("IsBit14Checked");
            }
        }

        public bool IsBit15Checked {
            get { return m_IsBit15Checked; }
            set {
                m_IsBit15Checked = value;
                Notify("IsBit15Checked");
            }
        }

        public bool IsBit16Checked {
            get { return m_IsBit16Checked; }
            set {
                m_IsBit16Checked = value;
                Notify("IsBit16Checked");
            }
        }

        public bool IsBit17Checked {
            get { return m_IsBit17Checked; }
            set {
                m_IsBit17Checked = value;
                Notify("IsBit17Checked");
            }
        }

        public bool IsBit18Checked {
            get { return m_IsBit18Checked; }
            set {
                m_IsBit18Checked = value;
                Notify("IsBit18Checked");
            }
        }

        public bool IsBit19Checked {
            get { return m_IsBit19Checked; }
            set {
                m_IsBit19Checked = value;
                Notify("IsBit19Checked");
            }
        }

        /// <summary>
        /// Each command getter caches its RelayCommand in the backing field, so bindings always see
        /// the same instance, and all six pass CanExecuteCommand as the enablement test.
        /// </summary>
        public ICommand Cmd_ILT_ReadCommand {
            get { return m_Cmd_ILT_ReadCommand ?? (m_Cmd_ILT_ReadCommand = new RelayCommand(ExecuteILT_ReadCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_ILT_WriteCommand {
            get { return m_Cmd_ILT_WriteCommand ?? (m_Cmd_ILT_WriteCommand = new RelayCommand(ExecuteILT_WriteCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_ILT_KillCommand {
            get { return m_Cmd_ILT_KillCommand ?? (m_Cmd_ILT_KillCommand = new RelayCommand(ExecuteILT_KillCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_ILT_LockCommand {
            get { return m_Cmd_ILT_LockCommand ?? (m_Cmd_ILT_LockCommand = new RelayCommand(ExecuteILT_LockCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_ILT_AccessCommand {
            get { return m_Cmd_ILT_AccessCommand ?? (m_Cmd_ILT_AccessCommand = new RelayCommand(ExecuteILT_AccessCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_ILT_BlockWriteCommand {
            get { return m_Cmd_ILT_BlockWriteCommand ?? (m_Cmd_ILT_BlockWriteCommand = new RelayCommand(ExecuteILT_BlockWriteCommand, CanExecuteCommand)); }
        }

        #endregion
        #endregion

        /// <summary>
        /// Empty override; running the model through the base entry point performs no tag
        /// operation, which happens only through the commands.
        /// </summary>
        public override void Execute() {
        }

        /// <summary>
        /// Empty override, so none of the bound settings or grid words are written to the stream.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter) {
        }

        /// <summary>
        /// Empty override; deserializing leaves the current settings and grid untouched.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter) {
        }

        #region Commom Bodies

        /// <summary>
        /// Enablement is delegated entirely to the provider, so all six commands are enabled or
        /// disabled together.
        /// </summary>
        private bool CanExecuteCommand(object arg) {
            return m_provider.CanExecuteICodeCommand();
        }

        /// <summary>
        /// Reads WordCount words from the selected bank, starting at the selected word pointer,
        /// into the grid rows at the same indexes.
        /// </summary>
        private void ExecuteILT_ReadCommand(object arg) {
            // ThreadStart serves only as a parameterless delegate type; no thread is started. The
            // work runs later on the Dispatcher's thread at Normal priority, after this handler
            // has returned.
            Dispatcher.BeginInvoke(
                   DispatcherPriority.Normal,
                   new ThreadStart(() =>
                   {
                       // Any exception is caught and discarded below, so a failure ends the read
                       // silently, and rows already written keep their new values.
                       try
                       {
                           //init.
                           this.DataGridBackgroundColorTransparent();

                           ICodeData data = new ICodeData();
                           byte banks = 0;
                           byte[] wordPStr = new byte[1];

                           // Bank code by exact name: Reserved 0x00, EPC 0x01, TID 0x02, User
                           // 0x03. An unmatched name falls back to 0x00.
                           if (this.SelectedMemBank == "Reserved Memory")
                           {
                               banks = 0x00;
                           }
                           else if (this.SelectedMemBank == "EPC Memory")
                           {
                               banks = 0x01;
                           }
                           else if (this.SelectedMemBank == "TID Memory")
                           {
                               banks = 0x02;
                           }
                           else if (this.SelectedMemBank == "User Memory")
                           {
                               banks = 0x03;
                           }
                           else
                           {
                               banks = 0x00;
                           }

                           // Parses the two-digit hex pointer, for example "1A" to 0x1A (26), and
                           // sends it as a one-byte array.
                           wordPStr[0] = HexStringConverter.StringToByte(this.SelectedWordPtr, MaskType.MaskNone);
                           data.ArgumentMap.Add("MemBank", new List<object>() { banks, typeof(byte) });
                           data.ArgumentMap.Add("WordPtr", new List<object>() { wordPStr, typeof(byte[]) });
                           data.ArgumentMap.Add("WordCount", new List<object>() { this.WordCount, typeof(byte) });

                           ICodeData res = m_provider.ExecuteICodeCommand("ILT Read", data);

                           // A non-zero status or a null "Data" entry leaves the grid as it was,
                           // apart from the first four rows already reset to transparent above.
                           if (res.Status == 0)
                           {
                               if (res.ArgumentMap["Data"][0] != null)
                               {
                                   byte[] tmpData = (byte[])((byte[])res.ArgumentMap["Data"][0]).Clone();
                                   // Runs WordCount + 1 times, and steps whose byte offset is past
                                   // the end of the data are skipped. For example, pointer "04",
                                   // WordCount 2 and 4 returned bytes fill row 4 from bytes 0-1
                                   // and row 5 from bytes 2-3, and step 2 (offset 4) is skipped.
                                   for (int index = 0; index <= this.WordCount; index++)
                                   {
                                       int offset = index * 2;
                                       if (offset < tmpData.Count())
                                       {
                                           ILTData dataItem = this.ILTData[HexStringConverter.StringToInt(this.SelectedWordPtr, MaskType.MaskNone) + index];
                                           byte[] value = { tmpData[offset], tmpData[offset + 1] };
                                           dataItem.Word = HexStringConverter.ByteArrayToString2(value, MaskType.MaskNone);
                                           // Light gray marks the rows this read has just updated.
                                           dataItem.Color = Brushes.LightGray;
                                       }
                                   }

                                   #region if Reserved Memory, show Access Password and Kill Password.

                                   // The kill password is built from rows 0 and 1 and the access
                                   // password from rows 2 and 3, in byte order. Those rows are
                                   // always read regardless of the pointer, so they hold this
                                   // read's words only when it started at "00" and covered four
                                   // words.
                                   if (banks == 0x00)
                                   {
                                       byte[] passBytes = new byte[4];
                                       byte[] killBtyes = new byte[4];
                                       byte[] temp = new byte[2];

                                       // Each row word must convert to at least two bytes; a
                                       // shorter one throws and ends the read through the catch
                                       // below.
                                       temp = HexStringConverter.StringToByteArray(this.ILTData[0].Word, MaskType.MaskNone);
                                       killBtyes[0] = temp[0];
                                       killBtyes[1] = temp[1];

                                       temp = HexStringConverter.StringToByteArray(this.ILTData[1].Word, MaskType.MaskNone);
                                       killBtyes[2] = temp[0];
                                       killBtyes[3] = temp[1];

                                       temp = HexStringConverter.StringToByteArray(this.ILTData[2].Word, MaskType.MaskNone);
                                       passBytes[0] = temp[0];
                                       passBytes[1] = temp[1];

                                       temp = HexStringConverter.StringToByteArray(this.ILTData[3].Word, MaskType.MaskNone);
                                       passBytes[2] = temp[0];
                                       passBytes[3] = temp[1];

                                       this.AccessPassword = HexStringConverter.ByteArrayToString2(passBytes, MaskType.MaskNone);
                                       this.KillPassword = HexStringConverter.ByteArrayToString2(killBtyes, MaskType.MaskNone);
                                   }

                                   #endregion
                               }
                           }
                       }
                       catch (Exception)
                       {
                       }
                   }));
        }

        /// <summary>
        /// Writes the selected number of words one per provider call, each taken from the grid row
        /// at pointer + index and sent with its own word address.
        /// </summary>
        private void ExecuteILT_WriteCommand(object arg) {
            Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new ThreadStart(() => {
                    try {
                        //init
                        this.DataGridBackgroundColorTransparent();

                        byte banks = 0;
                        byte[] wordPStr = new byte[1];
                        // The initial value is overwritten by the checkbox test below; only
                        // IsNoCoverCodingChecked decides which string is sent.
                        string coverCoding = "No_Cover_Coding";

                        #region get data from GUI.

                        if (this.SelectedMemBank == "Reserved Memory") {
                            banks = 0x00;
                        }
                        else if (this.SelectedMemBank == "EPC Memory") {
                            banks = 0x01;
                        }
                        else if (this.SelectedMemBank == "TID Memory") {
                            banks = 0x02;
                        }
                        else if (this.SelectedMemBank == "User Memory") {
                            banks = 0x03;
                        }
                        else {
                            banks = 0x00;
                        }

                        if (IsNoCoverCodingChecked) {
                            coverCoding = "No_Cover_Coding";
                        }
                        else {
                            coverCoding = "Use_Cover_Coding";
                        }

                        #endregion

                        // The selected rows themselves are not used; only their count is. For
                        // example, a selection of three rows with pointer "10" writes rows 16, 17
                        // and 18 at addresses 0x10, 0x11 and 0x12.
                        for (int index = 0; index < this.SelectedILTData.Count; index++) {
                            ICodeData data = new ICodeData();
                            ILTData ilt = this.ILTData[HexStringConverter.StringToByte(this.SelectedWordPtr, MaskType.MaskNone) + index];
                            byte[] value = HexStringConverter.StringToByteArray(ilt.Word, MaskType.MaskNone);
                            byte[] tmp = new byte[2];

                            // The address is cast to byte, so it wraps past 0xFF, while the row
                            // index on the line above is not wrapped.
                            wordPStr[0] = (byte)((byte)HexStringConverter.StringToByte(this.SelectedWordPtr, MaskType.MaskNone) + index);
                            tmp[0] = value[0];
                            tmp[1] = value[1];

                            data.ArgumentMap.Add("MemBank", new List<object>() { banks, typeof(byte) });
                            // The same wordPStr array is placed into every call's ArgumentMap and
                            // is overwritten on the next pass of the loop.
                            data.ArgumentMap.Add("WordPtr", new List<object>() { wordPStr, typeof(byte[]) });
                            data.ArgumentMap.Add("CoverCoding", new List<object>() { coverCoding, typeof(string) });
                            // Only the first two bytes of the row word are sent, so each call
                            // writes exactly one 16-bit word.
                            data.ArgumentMap.Add("Data", new List<object>() { tmp, typeof(byte[]) });   

                            ICodeData res = m_provider.ExecuteICodeCommand("ILT Write", data);
                            // The loop goes on after a non-zero status, so one failed word does
                            // not stop later words. Only the rows that succeed turn light gray.
                            if (res.Status == 0) {
                                ILTData dataItem = this.ILTData[HexStringConverter.StringToInt(this.SelectedWordPtr, MaskType.MaskNone) + index];
                                dataItem.Color = Brushes.LightGray;
                            }
                        }
                    }
                    catch (Exception) {
                    }
                }));
        }

        /// <summary>
        /// Sends a kill request with the current kill password, cover-coding choice and
        /// recommissioning bits, and discards the reply.
        /// </summary>
        private void ExecuteILT_KillCommand(object arg) {
            Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new ThreadStart(() => {
                    try {
                        ICodeData data = new ICodeData();
                        byte recom = 0;
                        string coverCoding = "No_Cover_Coding";

                        if (IsNoCoverCodingChecked) {
                            coverCoding = "No_Cover_Coding";
                        }
                        else {
                            coverCoding = "Use_Cover_Coding";
                        }

                        // The three recommissioning checkboxes map to bits 0x01, 0x02 and 0x04.
                        // For example, boxes 1 and 3 checked give 0x05, and none checked gives 0.
                        if (IsRecomBit1Checked) {
                            recom |= 0x01;
                        }

                        if (IsRecomBit2Checked) {
                            recom |= 0x02;
                        }

                        if (IsRecomBit3Checked) {
                            recom |= 0x04;
                        }

                        data.ArgumentMap.Add("CoverCoding", new List<object>() { coverCoding, typeof(string) });
                        // The kill password hex string is converted as it stands; its length
                        // decides how many bytes are sent.
                        data.ArgumentMap.Add("KillPassword", new List<object>() { HexStringConverter.StringToByteArray(KillPassword, MaskType.MaskNone), typeof(byte[]) });
                        data.ArgumentMap.Add("Recom", new List<object>() { recom, typeof(byte) });

                        m_provider.ExecuteICodeCommand("ILT Kill", data);
                    }
                    catch (Exception) {
                    }
                }));
        }

        /// <summary>
        /// Packs twenty checkboxes into two 10-bit values and sends them as the "Mask" and "Action"
        /// byte pairs. The reply is ignored.
        /// </summary>
        private void ExecuteILT_LockCommand(object arg) {
            Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new ThreadStart(() => {
                    try {
                        ICodeData data = new ICodeData();
                        // Index 0 is the high byte and index 1 the low byte: only bits 0 and 1 of
                        // index 0 are ever set, giving 10 usable bits per value.
                        byte[] mask = new byte[2];
                        byte[] act = new byte[2];

                        // Bits 0 to 7 fill the low Action byte and bits 8 and 9 the low two bits
                        // of the high byte. For example, Bit0 and Bit9 checked give act {0x02,
                        // 0x01}.
                        if (IsBit0Checked) {
                            act[1] |= 0x01;
                        }

                        if (IsBit1Checked) {
                            act[1] |= 0x02;
                        }

                        if (IsBit2Checked) {
                            act[1] |= 0x04;
                        }

                        if (IsBit3Checked) {
                            act[1] |= 0x08;
                        }

                        if (IsBit4Checked) {
                            act[1] |= 0x10;
                        }

                        if (IsBit5Checked) {
                            act[1] |= 0x20;
                        }

                        if (IsBit6Checked) {
                            act[1] |= 0x40;
                        }

                        if (IsBit7Checked) {
                            act[1] |= 0x80;
                        }

                        if (IsBit8Checked) {
                            act[0] |= 0x01;
                        }

                        if (IsBit9Checked) {
                            act[0] |= 0x02;
                        }

                        // Bits 10 to 17 fill the low Mask byte and bits 18 and 19 the high byte,
                        // so Bit10 and Bit19 checked give mask {0x02, 0x01}.
                        if (IsBit10Checked) {
                            mask[1] |= 0x01;
                        }

                        if (IsBit11Checked) {
                            mask[1] |= 0x02;
                        }

                        if (IsBit12Checked) {
                            mask[1] |= 0x04;
                        }

                        if (IsBit13Checked) {
                            mask[1] |= 0x08;
                        }

                        if (IsBit14Checked) {
                            mask[1] |= 0x10;
                        }

                        if (IsBit15Checked) {
                            mask[1] |= 0x20;
                        }

                        if (IsBit16Checked) {
                            mask[1] |= 0x40;
                        }

                        if (IsBit17Checked) {
                            mask[1] |= 0x80;
                        }

                        if (IsBit18Checked) {
                            mask[0] |= 0x01;
                        }

                        if (IsBit19Checked) {
                            mask[0] |= 0x02;
                        }

                        data.ArgumentMap.Add("Mask", new List<object>() { mask, typeof(byte[]) });
                        data.ArgumentMap.Add("Action", new List<object>() { act, typeof(byte[]) });

                        m_provider.ExecuteICodeCommand("ILT Lock", data);
                    }
                    catch (Exception) {
                    }
                }));
        }

        /// <summary>
        /// Sends the access password with the current cover-coding choice. The reply is ignored, so
        /// nothing in the view changes on success or failure.
        /// </summary>
        private void ExecuteILT_AccessCommand(object arg) {
            Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new ThreadStart(() => {
                    try {
                        string coverCoding = "No_Cover_Coding";

                        if (IsNoCoverCodingChecked) {
                            coverCoding = "No_Cover_Coding";
                        }
                        else {
                            coverCoding = "Use_Cover_Coding";
                        }

                        ICodeData data = new ICodeData();
                        data.ArgumentMap.Add("CoverCoding", new List<object>() { coverCoding, typeof(string) });
                        data.ArgumentMap.Add("AccessPassword", new List<object>() { HexStringConverter.StringToByteArray(AccessPassword, MaskType.MaskNone), typeof(byte[]) });

                        m_provider.ExecuteICodeCommand("ILT Access", data);
                    }
                    catch (Exception) {
                    }
                }));
        }

        /// <summary>
        /// Sends all selected words in a single provider call, as one byte array starting at the
        /// selected word pointer.
        /// </summary>
        private void ExecuteILT_BlockWriteCommand(object arg) {
            Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new ThreadStart(() => {
                    try {
                        //init
                        this.DataGridBackgroundColorTransparent();
                        ICodeData data = new ICodeData();
                        byte banks = 0;
                        byte[] wordPStr = new byte[1];
                        // Two bytes per selected row; an empty selection sends an empty array.
                        byte[] tmpData = new byte[SelectedILTData.Count * 2];

                        #region get parameters.

                        if (this.SelectedMemBank == "Reserved Memory") {
                            banks = 0x00;
                        }
                        else if (this.SelectedMemBank == "EPC Memory") {
                            banks = 0x01;
                        }
                        else if (this.SelectedMemBank == "TID Memory") {
                            banks = 0x02;
                        }
                        else if (this.SelectedMemBank == "User Memory") {
                            banks = 0x03;
                        }
                        else {
                            banks = 0x00;
                        }

                        wordPStr[0] = HexStringConverter.StringToByte(this.SelectedWordPtr, MaskType.MaskNone);
                        // Steps two bytes at a time, so row pointer + i/2 fills bytes i and i+1.
                        // With pointer "02" and three rows selected, rows 2, 3 and 4 fill bytes
                        // 0-1, 2-3 and 4-5.
                        for (int i=0; i < SelectedILTData.Count*2; i+=2) {
                            ILTData ilt = this.ILTData[HexStringConverter.StringToByte(this.SelectedWordPtr, MaskType.MaskNone)+i/2];
                            byte[] values = HexStringConverter.StringToByteArray(ilt.Word, MaskType.MaskNone);
                            tmpData[i] = values[0];
                            tmpData[i + 1] = values[1];
                        }
                        
                        data.ArgumentMap.Add("MemBank", new List<object>() { banks, typeof(byte) });
                        data.ArgumentMap.Add("WordPtr", new List<object>() { wordPStr, typeof(byte[]) });
                        // WordCount is sent as it stands; it matches the data length only when it
                        // was last set by the selection.
                        data.ArgumentMap.Add("WordCount", new List<object>() { this.WordCount, typeof(byte) });
                        data.ArgumentMap.Add("Data", new List<object>() { tmpData, typeof(byte[]) });

                        #endregion

                        ICodeData res = m_provider.ExecuteICodeCommand("ILT Block Write", data);

                        #region change color.

                        // On success every row written is marked light gray; on failure no row is
                        // marked, since the whole block was one call.
                        if (res.Status == 0) {
                            for (int index = 0; index < SelectedILTData.Count; index++) {
                                ILTData ilt = this.ILTData[HexStringConverter.StringToInt(this.SelectedWordPtr, MaskType.MaskNone) + index];
                                ilt.Color = Brushes.LightGray;
                            }
                        }
                        #endregion
                    }
                    catch (Exception) {
                    }
                }));
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Only rows 0 to 3 are reset to transparent; rows from index 4 onward keep the light gray
        /// from earlier actions.
        /// </summary>
        private void DataGridBackgroundColorTransparent() {
            for (int i = 0; i <= 3; i++) {
                this.m_ILTData[i].Color = System.Drawing.Brushes.Transparent;
            }
        }

        #endregion
    }
}
