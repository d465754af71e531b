/*
 * Reads the version information of an NTAG 424 DNA tag through a named provider and shows it as
 * label/value rows for binding. The constructor fills a fixed list of 23 rows, and the Get Version
 * command later writes hex strings into those rows by index, so row order and byte offsets must
 * stay in step. The command runs on the model's Dispatcher and asks the provider whether it can
 * execute before it is offered. A small static helper turns byte arrays into uppercase hex text.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public static class Utilities
    {
        /// <summary>
        /// Each byte becomes two characters, high nibble first: 0x3C gives 3 from B &gt;&gt; 4 and
        /// C from B &amp; 0xF (12), so { 0x04, 0x3C } returns "043C". An empty array returns an
        /// empty string.
        /// </summary>
        public static string ByteArrayToHexString(byte[] Bytes)
        {
            StringBuilder Result = new StringBuilder();
            string HexAlphabet = "0123456789ABCDEF";
            Result = new StringBuilder();
            foreach (byte B in Bytes)
            {
                Result.Append(HexAlphabet[(int)(B >> 4)]);
                Result.Append(HexAlphabet[(int)(B & 0xF)]);
            }
            return Result.ToString();
        }
    }
    /// <summary>
    /// Holds the rows shown in the table and the command that fills them. Values are written into
    /// rows already created in the constructor, so no rows are added or removed after construction.
    /// </summary>
    public class NTAG424DNAGetVersionModel : BaseModel, INTAG424DNAGetVersionModel
    {
        /// <summary>
        /// Resolved from the container under the name "Ntagi2cProvider". Both running and enabling
        /// the command depend on this provider.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// The row index is the contract with ExecuteGetVersionCommand. Index 0 is the hardware
        /// header, 1 to 7 are hardware fields, 8 is blank, 9 is the software header, 10 to 16 are
        /// software fields, 17 is blank, and 18 to 22 are serial number, batch, week, year and
        /// FabKey ID.
        /// </summary>
        private ObservableCollection<DESFirePICCData> m_GetVerData;
        private RelayCommand m_Cmd_GetVersionCommand;
        #region constructors
        /// <summary>
        /// The eventAggregator argument is accepted but not stored. All 23 rows start with empty
        /// values, which is how the table looks before the first read.
        /// </summary>
        public NTAG424DNAGetVersionModel(IUnityContainer container
            , IEventAggregator eventAggregator)
            : base("Get Version", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            m_GetVerData = new System.Collections.ObjectModel.ObservableCollection<DESFirePICCData>();
            m_GetVerData.Add(new DESFirePICCData("Hardware Information", ""));
            m_GetVerData.Add(new DESFirePICCData("Vendor ID", ""));
            m_GetVerData.Add(new DESFirePICCData("Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Sub-Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Major Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Minor Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Storage Size", ""));
            m_GetVerData.Add(new DESFirePICCData("Communication Protocol Type", ""));
            m_GetVerData.Add(new DESFirePICCData("", ""));
            m_GetVerData.Add(new DESFirePICCData("Software Information", ""));
            m_GetVerData.Add(new DESFirePICCData("Vendor ID", ""));
            m_GetVerData.Add(new DESFirePICCData("Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Sub-Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Major Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Minor Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Storage Size", ""));
            m_GetVerData.Add(new DESFirePICCData("Communication Protocol Type", ""));
            m_GetVerData.Add(new DESFirePICCData("", ""));
            m_GetVerData.Add(new DESFirePICCData("Unique Serial Number", ""));
            m_GetVerData.Add(new DESFirePICCData("Production Batch Number", ""));
            m_GetVerData.Add(new DESFirePICCData("Calendar Week of Production", ""));
            m_GetVerData.Add(new DESFirePICCData("Year of Production", ""));
            m_GetVerData.Add(new DESFirePICCData("FabKey ID", ""));
        }

        #endregion constructors
        public ICommand Cmd_DESGetVersionCommand
        {
            get
            {
                // The RelayCommand is created on first access and then reused, so every binding
                // shares one instance and one CanExecute check.
                return m_Cmd_GetVersionCommand ?? (
                    m_Cmd_GetVersionCommand =
                        new RelayCommand((args) =>
                        ExecuteGetVersionCommand(args)
                        , (args) =>
                        CanExecuteCommand(args)
                        ));
            }
        }

        public ObservableCollection<DESFirePICCData> GetVerData
        {
            get
            {
                return m_GetVerData;
            }
            // A replacement collection must keep the same 23-row layout, because the command
            // writes to fixed indexes 1 to 22 of whatever GetVerData holds.
            set
            {
                m_GetVerData = value;
                Notify("GetVerData");
            }
        }

        /// <summary>
        /// Queued through Dispatcher.BeginInvoke at Normal priority, so the call returns at once.
        /// The provider call and all row updates run later on the dispatcher's thread.
        /// </summary>
        private void ExecuteGetVersionCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        new ThreadStart(() =>
                        {

                            // An empty Ntagi2cData is sent. The command name alone selects the
                            // operation, and the reply carries Status and ArgumentMap.
                            Ntagi2cData ndata = new Ntagi2cData();
                            // This call is outside the try block, so an exception from the
                            // provider is not caught by the handler below.
                            Ntagi2cData funcRetVal = m_provider.ExecuteNtagi2cCommand("NTAG424DNA Get Version", ndata);
                            try
                            {
                                // Only a zero Status updates rows. Any other status leaves every
                                // value as it was.
                                if (funcRetVal.Status == 0)
                                {
                                    if (funcRetVal.ArgumentMap["VersionInfo"][0] != null)
                                    {
                                        // Parsing works on a copy of the reply buffer, not on the
                                        // array held in the ArgumentMap.
                                        byte[] temp2 = (byte[])(funcRetVal.ArgumentMap["VersionInfo"][0] as byte[]).Clone();
                                        if (temp2 != null)
                                        {
                                            // The count checks split the buffer into groups. Bytes
                                            // 0 to 6 go to hardware rows 1 to 7. Byte 7 starts the
                                            // software group at row 10, which skips the blank row
                                            // 8 and the header row 9.
                                            int count = temp2.Length;
                                            if (count > 0)
                                            {
                                                byte[] uid0 = new byte[1] { temp2[0] };
                                                GetVerData[1].Value1 = HexStringConverter.ByteArrayToString2(uid0, MaskType.HexString);
                                                byte[] uid1 = new byte[1] { temp2[1] };
                                                GetVerData[2].Value1 = HexStringConverter.ByteArrayToString2(uid1, MaskType.HexString);
                                                byte[] uid2 = new byte[1] { temp2[2] };
                                                GetVerData[3].Value1 = HexStringConverter.ByteArrayToString2(uid2, MaskType.HexString);
                                                byte[] uid3 = new byte[1] { temp2[3] };
                                                GetVerData[4].Value1 = HexStringConverter.ByteArrayToString2(uid3, MaskType.HexString);
                                                byte[] uid4 = new byte[1] { temp2[4] };
                                                GetVerData[5].Value1 = HexStringConverter.ByteArrayToString2(uid4, MaskType.HexString);
                                                byte[] uid5 = new byte[1] { temp2[5] };
                                                GetVerData[6].Value1 = HexStringConverter.ByteArrayToString2(uid5, MaskType.HexString);
                                                byte[] uid6 = new byte[1] { temp2[6] };
                                                GetVerData[7].Value1 = HexStringConverter.ByteArrayToString2(uid6, MaskType.HexString);
                                                byte[] uid7 = new byte[1] { temp2[7] };
                                                GetVerData[10].Value1 = HexStringConverter.ByteArrayToString2(uid7, MaskType.HexString);
                                            }
                                            // Bytes 8 to 13 fill software rows 11 to 16. Together
                                            // with byte 7 they give the seven software fields.
                                            if (count > 8)
                                            {
                                                byte[] uid8 = new byte[1] { temp2[8] };
                                                GetVerData[11].Value1 = HexStringConverter.ByteArrayToString2(uid8, MaskType.HexString);
                                                byte[] uid9 = new byte[1] { temp2[9] };
                                                GetVerData[12].Value1 = HexStringConverter.ByteArrayToString2(uid9, MaskType.HexString);
                                                byte[] uid10 = new byte[1] { temp2[10] };
                                                GetVerData[13].Value1 = HexStringConverter.ByteArrayToString2(uid10, MaskType.HexString);
                                                byte[] uid11 = new byte[1] { temp2[11] };
                                                GetVerData[14].Value1 = HexStringConverter.ByteArrayToString2(uid11, MaskType.HexString);
                                                byte[] uid12 = new byte[1] { temp2[12] };
                                                GetVerData[15].Value1 = HexStringConverter.ByteArrayToString2(uid12, MaskType.HexString);
                                                byte[] uid13 = new byte[1] { temp2[13] };
                                                GetVerData[16].Value1 = HexStringConverter.ByteArrayToString2(uid13, MaskType.HexString);
                                            }
                                            // Bytes 14 to 20 are joined into one seven-byte value
                                            // for the Unique Serial Number row (18). Row 17 is the
                                            // blank spacer.
                                            if (count > 14)
                                            {
                                                byte[] uid14 = new byte[7] { temp2[14], temp2[15], temp2[16], temp2[17], temp2[18], temp2[19], temp2[20] };
                                                string str = HexStringConverter.ByteArrayToString2(uid14, MaskType.HexString);
                                                GetVerData[18].Value1 = str;
                                            }
                                            // Bytes 21 to 25 form the five-byte batch number in
                                            // row 19. Bytes 26 and 27 go to the week (row 20) and
                                            // year (row 21) rows.
                                            if (count > 21)
                                            {
                                                byte[] uid15 = new byte[5] { temp2[21], temp2[22], temp2[23], temp2[24], temp2[25] };
                                                string str = HexStringConverter.ByteArrayToString2(uid15, MaskType.HexString);
                                                GetVerData[19].Value1 = str;

                                                byte[] uid16 = new byte[1] { temp2[26] };
                                                string temp3 = HexStringConverter.ByteArrayToString2(uid16, MaskType.HexString);
                                                // If the converter returns a single character, a
                                                // leading zero is added so week and year always show
                                                // two digits. For example, "7" becomes "07".
                                                if (temp3.Length == 1)
                                                {
                                                    temp3 = "0" + temp3;
                                                }
                                                GetVerData[20].Value1 = temp3;
                                                byte[] uid17 = new byte[1] { temp2[27] };
                                                temp3 = HexStringConverter.ByteArrayToString2(uid17, MaskType.HexString);
                                                if (temp3.Length == 1)
                                                {
                                                    temp3 = "0" + temp3;
                                                }
                                                GetVerData[21].Value1 = temp3;
                                            }
                                            // Byte 28 is the last field read and fills the FabKey
                                            // ID row (22). It uses the single-byte converter
                                            // instead of a one-element array.
                                            if (count > 28)
                                            {
                                                byte ch2 = temp2[28];
                                                string str = HexStringConverter.ByteToString2(ch2, MaskType.HexString);
                                                GetVerData[22].Value1 = str;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }));
        }
         
    
        /// <summary>
        /// No work is done here. Reading the version happens only through Cmd_DESGetVersionCommand.
        /// </summary>
        public override void Execute()
        {

        }

        /// <summary>
        /// Asks the provider every time the command checks whether it may run, so the button's
        /// enabled state follows the provider's state.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return  m_provider.CanExecuteNtagi2cCommand();
        }
        /// <summary>
        /// Nothing is written to the stream, so the row values are not saved by this model.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Nothing is read from the stream, so the rows keep their current values after a load.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
