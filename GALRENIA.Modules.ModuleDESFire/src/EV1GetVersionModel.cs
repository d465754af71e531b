/*
 * Requests version data through the provider and lays the returned bytes out as a fixed table of
 * labelled rows. The constructor adds 22 rows: a hardware section and a software section, each
 * opened by a heading row and closed by a blank spacer, followed by four production rows. The
 * single command queues the request on the dispatcher. On success it copies the response into the
 * rows' Value1 fields by byte offset, formatting each byte or byte group through
 * HexStringConverter. Row positions are fixed, so the Add order in the constructor and the indexes
 * written in ExecuteGetVersionCommand must stay in step.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Has one command and one collection. The command fills the collection's row values in place
    /// and never adds or removes rows.
    /// </summary>
    public class EV1GetVersionModel : BaseModel, IEV1GetVersionModel
    {
        #region Private fields

        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once under the name "Provider" and used both to run the command and to decide
        /// whether it can run.
        /// </summary>
        private IProvider m_provider;
        /// <summary>
        /// Rows are addressed only by index: 1 to 7 hold hardware values, 10 to 16 software values
        /// and 18 to 21 production values. Rows 0 and 9 are headings, and 8 and 17 are blank
        /// spacers that ExecuteGetVersionCommand never writes.
        /// </summary>
        private ObservableCollection<DESFirePICCData> m_GetVerData;
        private RelayCommand m_Cmd_GetVersionCommand;
       
        #endregion

        /// <summary>
        /// Passes "GetVersion", with no spaces, to BaseModel, then builds every row with an empty
        /// value so the table shows its labels before any card is read.
        /// </summary>
        public EV1GetVersionModel(IUnityContainer container)
            : base("GetVersion", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");

            // HW information
            m_GetVerData = new ObservableCollection<DESFirePICCData>();
            // Index 1. Hardware rows 1 to 7 receive response bytes 0 to 6 in this order.
            m_GetVerData.Add(new DESFirePICCData("Hardware Information", ""));
            m_GetVerData.Add(new DESFirePICCData("Vendor ID", ""));
            m_GetVerData.Add(new DESFirePICCData("Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Sub-Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Major Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Minor Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Storage Size", ""));
            m_GetVerData.Add(new DESFirePICCData("Communication Protocol Type", ""));
            // Index 8, a spacer that puts the software heading at index 9.
            m_GetVerData.Add(new DESFirePICCData("", ""));

            // SW information
            m_GetVerData.Add(new DESFirePICCData("Software Information", ""));
            // Index 10. Software rows 10 to 16 receive response bytes 7 to 13.
            m_GetVerData.Add(new DESFirePICCData("Vendor ID", ""));
            m_GetVerData.Add(new DESFirePICCData("Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Sub-Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Major Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Minor Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Storage Size", ""));
            m_GetVerData.Add(new DESFirePICCData("Communication Protocol Type", ""));
            // Index 17, the second spacer.
            m_GetVerData.Add(new DESFirePICCData("", ""));

            // Production Information
            m_GetVerData.Add(new DESFirePICCData("Unique Serial Number", ""));
            // Index 19. The serial number row just above, at index 18, takes seven bytes as one
            // string, while this row takes five.
            m_GetVerData.Add(new DESFirePICCData("Production Batch Number", ""));
            m_GetVerData.Add(new DESFirePICCData("Calendar Week of Production (Decimal)", ""));
            // Index 21, the last row. Inserting or removing any Add call above shifts the indexes
            // that the execute method writes to.
            m_GetVerData.Add(new DESFirePICCData("Year of Production (Decimal)", ""));
            
        }

        #region "Command Handling"

        /// <summary>
        /// Created on the first read and reused afterwards. Its availability follows
        /// CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_DESGetVersionCommand
        {
            get
            {
                return m_Cmd_GetVersionCommand ??
                       (m_Cmd_GetVersionCommand = new RelayCommand(ExecuteGetVersionCommand, CanExecuteCommand));
            }
        }

        #endregion

        public ObservableCollection<DESFirePICCData> GetVerData
        {
            get { return m_GetVerData; }
            // Replacing the collection raises Notify. The execute method writes through
            // m_GetVerData, so later results go into whichever collection was last assigned, and a
            // replacement needs at least 22 rows in the same order.
            set
            {
                m_GetVerData = value;
                Notify("GetVerData");
            }
        }

        #region PrivateMethods
        /// <summary>
        /// Queues the request on the dispatcher, then maps the response by byte offset onto fixed
        /// rows. Each block is guarded by a length check, so a short response fills only the
        /// earlier sections.
        /// </summary>
        private void ExecuteGetVersionCommand(object arg)
        {
            // Do this in a dispatcher thread since it might take some time to execute
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new ThreadStart(
                                       () =>
                                           {
                                               DesData desData = new DesData();
                                               // The command name passed to the provider ends in a
                                               // space, and the provider receives this exact
                                               // string.
                                               DesData result = m_provider.ExecuteDESFireCommand("GetVersion ", desData);

                                               // Nothing is written unless Status is 0 and
                                               // VersionInfo holds a value, so a failed call leaves
                                               // the previous row values in place.
                                               if ((0 == result.Status) &&
                                                   (null != result.ArgumentMap["VersionInfo"][0]))
                                               {
                                                   // Clone gives a separate copy of the returned bytes
                                                   // before they are sliced below.
                                                   byte[] arr = (byte[]) ((result.ArgumentMap["VersionInfo"][0] as byte[]).Clone());

                                                   if (arr != null)
                                                   {
                                                       // Entered for any non-empty response but reads
                                                       // offsets 0 to 7, so it relies on at least 8 bytes.
                                                       if (arr.Length > 0)
                                                       {
                                                           // Hardware Information

                                                           byte[] data = new byte[1] {arr[0]};
                                                           // Each single byte is wrapped in a one-element array
                                                           // because the converter takes an array. Byte 0 goes
                                                           // to row 1, and each following byte goes to the next
                                                           // row.
                                                           m_GetVerData[1].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[1]};
                                                           m_GetVerData[2].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[2]};
                                                           m_GetVerData[3].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[3]};
                                                           m_GetVerData[4].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[4]};
                                                           m_GetVerData[5].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[5]};
                                                           m_GetVerData[6].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[6]};
                                                           m_GetVerData[7].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           // Byte 7 skips the spacer at 8 and the heading at 9
                                                           // and lands at row 10. From here on the row index
                                                           // equals the byte offset plus 3, up to byte 13 at
                                                           // row 16.
                                                           data = new byte[1] {arr[7]};
                                                           m_GetVerData[10].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                       }

                                                       // Entered for 9 or more bytes and reads offsets 8 to
                                                       // 13, so it relies on at least 14.
                                                       if (arr.Length > 8)
                                                       {
                                                           byte[] data = new byte[1] {arr[8]};
                                                           m_GetVerData[11].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[9]};
                                                           m_GetVerData[12].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[10]};
                                                           m_GetVerData[13].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[11]};
                                                           m_GetVerData[14].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[12]};
                                                           m_GetVerData[15].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);

                                                           data = new byte[1] {arr[13]};
                                                           m_GetVerData[16].Value1 =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);
                                                       }

                                                       // Entered for 15 or more bytes. Offsets 14 to 20,
                                                       // seven bytes, become one string for row 18, so this
                                                       // block relies on at least 21 bytes.
                                                       if (arr.Length > 14)
                                                       {
                                                           byte[] data = new byte[7]
                                                                             {
                                                                                 arr[14], arr[15], arr[16], arr[17],
                                                                                 arr[18], arr[19], arr[20]
                                                                             };
                                                           string strSerialNumber =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);
                                                           m_GetVerData[18].Value1 = strSerialNumber;
                                                       }

                                                       // Entered for 22 or more bytes and reads offsets 21
                                                       // to 27, so a 28-byte response fills every value
                                                       // row.
                                                       if (arr.Length > 21)
                                                       {
                                                           // Five bytes, offsets 21 to 25, form the string for
                                                           // row 19.
                                                           byte[] data = new byte[5]
                                                                             {arr[21], arr[22], arr[23], arr[24], arr[25]};
                                                           string strBatchNumber =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);
                                                           m_GetVerData[19].Value1 = strBatchNumber;

                                                           data = new byte[1] {arr[26]};
                                                           string strProductionWeek =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);
                                                           // Pads a one-character result to two, so a converter
                                                           // output of "5" is shown as "05". Longer results are
                                                           // kept as they are.
                                                           if (strProductionWeek.Length == 1)
                                                           {
                                                               strProductionWeek = "0" + strProductionWeek;
                                                           }
                                                           m_GetVerData[20].Value1 = strProductionWeek;

                                                           data = new byte[1] {arr[27]};
                                                           string strProductionYear =
                                                               HexStringConverter.ByteArrayToString2(data,
                                                                                                     MaskType.
                                                                                                         MaskAlphaNumeric);
                                                           // The same two-character padding applies to the byte
                                                           // at offset 27, which is written to row 21.
                                                           if (strProductionYear.Length == 1)
                                                           {
                                                               strProductionYear = "0" + strProductionYear;
                                                           }
                                                           m_GetVerData[21].Value1 = strProductionYear;
                                                       }
                                                   }
                                               }
                                           }));
        }

        /// <summary>
        /// Does nothing; the table is refreshed only through Cmd_DESGetVersionCommand.
        /// </summary>
        public override void Execute()
        {

        }

        /// <summary>
        /// Uses the provider's general DESFire check, not the Light-specific one that
        /// DESLightTransactionModel calls.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }
        #endregion

        /// <summary>
        /// Writes nothing, so the version table is not saved with the model.
        /// </summary>
        public override void Serialize(global::System.IO.Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Reads nothing, so the rows keep the empty values the constructor gave them.
        /// </summary>
        public override void Deserialize(global::System.IO.Stream stream, IFormatter formatter)
        {
        }
    }
}
