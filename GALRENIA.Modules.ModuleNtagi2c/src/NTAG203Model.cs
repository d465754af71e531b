/*
 * Shows an NTAG203 tag's 42 pages as grid rows and reads and writes them through the provider
 * registered as "Ntagi2cProvider". Read and Write are queued on the dispatcher and handle every
 * selected row, taking the page number from the row's Block label. Read fills four consecutive
 * rows per selection and tints them gray. Write sends the row's Data and asks for confirmation on
 * the lock pages 02 and 28. The lock bytes dialog starts from the values the grid shows, and the
 * public LockBytes_WritePage02 and LockBytes_WritePage28 write lock bits through the same
 * WritePage the grid uses. Card and profile events replace the grid with zeroed rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;
using ActionService;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// View model for the NTAG203 page: its 42 pages in a grid, read four at a time and written
    /// one at a time, and the static (page 02) and dynamic (page 28) lock bytes through the lock
    /// bytes dialog.
    /// </summary>
    public class NTAG203Model : BaseModel, INTAG203Model
    {
        #region ==================================================== vars ====================================================

        /// <summary>
        /// Pages 00 to 29: the UID, static lock bytes, capability container, 144 bytes of user
        /// memory, the dynamic lock bytes (page 28) and the counter (page 29).
        /// </summary>
        private const int PAGE_COUNT = 0x2A;

        /// <summary>
        /// One CardData per page, indexed by page number, so row n is page n. Read, Write and the
        /// lock bytes dialog all index this list directly rather than searching it by Block.
        /// </summary>
        private ObservableCollection<CardData> m_MifareUltralightData;
        /// <summary>
        /// The selection is a view-bound list and is not serialized; only the rows go into the
        /// profile.
        /// </summary>
        [NonSerialized]
        private System.Collections.IList m_SelectedMifareUltralightData;

        /// <summary>
        /// The commands are built lazily by their properties, so they are not serialized either.
        /// </summary>
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGReadCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGWriteCommand;
        [NonSerialized]
        private RelayCommand m_Cmd_NTAGLockBytes;

        /// <summary>
        /// The shared provider that runs every card command and decides whether commands can run at
        /// all.
        /// </summary>
        private readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Public so the lock bytes dialog can share them: ExecuteCmd_NTAGLockBytes fills val[0]
        /// and val[1] before each opening.
        /// </summary>
        public LockByte02DataProvider lockBpage02_data;
        public LockByte40DataProvider lockBpage28_data;

        #endregion

        #region ==================================================== ctor ====================================================

        /// <summary>
        /// Subscribes to the card and profile events before the grid exists. This is harmless
        /// because the handlers only run later, on the UI thread.
        /// </summary>
        public NTAG203Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAG203 Product", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolved by name, so the NTAG i2c provider is the one used; the three other models
            // in this module resolve the same name.
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");

            // A new card or a closed profile empties the grid.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            // The final true asks the event aggregator to keep a strong reference to the handler.
            // The model's ClearAll therefore stays subscribed for the aggregator's lifetime.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);

            // Starts with 42 zeroed rows, so every page index from 0x00 to 0x29 is valid before
            // any read.
            m_MifareUltralightData = NewPages();
            // A one-row selection on page 00 means Read and Write have something to act on before
            // the user clicks the grid.
            m_SelectedMifareUltralightData = new List<CardData>() { m_MifareUltralightData.First() };

            // One data provider each for the static lock bytes (page 02) and the dynamic lock
            // bytes (page 28).
            lockBpage02_data = new LockByte02DataProvider();
            lockBpage28_data = new LockByte40DataProvider();
        }

        #endregion

        #region ==================================================== properties ====================================================

        /// <summary>
        /// Replacing the collection, as ClearAll and Deserialize do, notifies the view so the grid
        /// rebinds to the new rows.
        /// </summary>
        public ObservableCollection<CardData> MifareUltralightData
        {
            get { return m_MifareUltralightData; }
            set
            {
                m_MifareUltralightData = value;
                Notify("MifareUltralightData");
            }
        }

        /// <summary>
        /// The view sets this to the grid's selected rows. The commands enumerate it, so its order
        /// is the order in which pages are read or written.
        /// </summary>
        public System.Collections.IList SelectedMifareUltralightData
        {
            get { return m_SelectedMifareUltralightData; }
            set
            {
                m_SelectedMifareUltralightData = value;
                Notify("SelectedMifareUltralightData");
            }
        }

        public ICommand Cmd_NTAGReadCommand
        {
            // All three commands share CanExecuteCommand, so they are enabled only while the
            // provider accepts NTAG i2c commands.
            get { return m_Cmd_NTAGReadCommand ?? (m_Cmd_NTAGReadCommand = new RelayCommand(ExecuteCmd_NTAGReadCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_NTAGWriteCommand
        {
            get { return m_Cmd_NTAGWriteCommand ?? (m_Cmd_NTAGWriteCommand = new RelayCommand(ExecuteCmd_NTAGWriteCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_NTAGLockBytes
        {
            get { return m_Cmd_NTAGLockBytes ?? (m_Cmd_NTAGLockBytes = new RelayCommand(ExecuteCmd_NTAGLockBytes, CanExecuteCommand)); }
        }

        #endregion

        #region ==================================================== IPersistentData Members ====================================================

        public override void Execute()
        {
        }

        /// <summary>
        /// Only the page rows go into the profile; the selection and the lock byte providers are
        /// not stored.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            formatter.Serialize(stream, MifareUltralightData);
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // The loaded rows replace the grid as a whole through the property, so the view is
            // notified.
            MifareUltralightData = (ObservableCollection<CardData>)formatter.Deserialize(stream);
        }

        #endregion

        #region ==================================================== private ====================================================

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// One Read answers 16 bytes, the page asked for and the three after it; past page 29 the
        /// tag rolls over to page 00, and so do the grid rows.
        /// </summary>
        private void ExecuteCmd_NTAGReadCommand(object arg)
        {
            // Queued on the UI dispatcher, because the handler changes bound rows. The command
            // returns before any page has been read.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Clears earlier highlights so that only the rows filled by this Read end up gray.
                DataGridBackgroundColorTransparent();

                foreach (CardData item in SelectedMifareUltralightData)
                {
                    // The Block label is the page number as two hex digits, as written by
                    // NewPages, and is parsed back into the page number here.
                    byte pageNo = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                    Ntagi2cData argument = new Ntagi2cData();
                    argument.ArgumentMap.Add("PageNo", new List<object>() { pageNo, typeof(byte) });

                    // A failed Read leaves its rows as they were and moves on to the next selected
                    // page.
                    Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Read", argument);
                    if (rslt.Status != StatusCode.SUCCESS)
                        continue;

                    // Each group of four bytes belongs to one page, so bytes 4*i to 4*i+3 go to
                    // page pageNo+i.
                    byte[] data4Blks = (rslt.ArgumentMap["Data"][0] as byte[]).Clone() as byte[];
                    for (int i = 0; i < 4; i++)
                    {
                        // The modulo wraps the rows like the tag wraps its memory. For example,
                        // reading page 0x28 (40) fills rows 40, 41, 0 and 1.
                        CardData row = m_MifareUltralightData[(pageNo + i) % PAGE_COUNT];
                        row.Data = HexStringConverter.ByteArrayToString2(data4Blks.Skip(4 * i).Take(4).ToArray(), MaskType.BYTE);
                        // Gray marks the rows this Read answered; the next Read or Write resets
                        // every row to transparent first.
                        row.Color = Brushes.LightGray;
                    }
                }
            }));
        }

        private void ExecuteCmd_NTAGWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();

                foreach (CardData item in SelectedMifareUltralightData)
                {
                    // The row's Data string is what gets written, so edits made in the grid go to
                    // the card as typed.
                    byte pageNo = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                    byte[] blockData = HexStringConverter.StringToByteArray(item.Data, MaskType.BYTE);

                    // Writing a page of lock bits needs a Yes from the user; a No skips only
                    // that page.
                    if (pageNo == 0x02 || pageNo == 0x28)
                    {
                        // The message shows the page number in decimal, for example Page2 or
                        // Page40.
                        string message = "Do you really want to write to Page" + pageNo + "\ncontaining " + (pageNo == 0x02 ? "static" : "dynamic") + " lock bits?";
                        if (MessageBox.Show(message, "Lock Bits Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                            continue;
                    }

                    // The page is written through WritePage; a failed write leaves the row as it
                    // was and the loop continues.
                    WritePage(pageNo, blockData);
                }
            }));
        }

        /// <summary>
        /// Opens the lock bytes dialog with the static lock bytes (page 02, bytes 2 and 3) and the
        /// dynamic lock bytes (page 28, bytes 0 and 1) as the grid last showed them.
        /// </summary>
        private void ExecuteCmd_NTAGLockBytes(object arg)
        {
            // The values come from the grid, not the card, so a Read of pages 02 and 28 first
            // makes the dialog show the tag's lock bytes. Row 02's Data must hold at least four
            // bytes, since bytes 2 and 3 are taken.
            byte[] data_page02 = HexStringConverter.StringToByteArray(m_MifareUltralightData[0x02].Data, MaskType.BYTE);
            lockBpage02_data.val[0] = data_page02[2];
            lockBpage02_data.val[1] = data_page02[3];

            // Row 0x28 is page 40, the dynamic lock bytes; its bytes 0 and 1 are taken.
            byte[] data_page28 = HexStringConverter.StringToByteArray(m_MifareUltralightData[0x28].Data, MaskType.BYTE);
            lockBpage28_data.val[0] = data_page28[0];
            lockBpage28_data.val[1] = data_page28[1];

            // The null arguments are the dialog's inputs that this page does not use. The window
            // is owned by the main window and shown through ShowEV1LockBytes.
            new EV1LockBytes(m_container, lockBpage02_data, lockBpage28_data, null, null, null, null, null, WindowName.NTAG203Page) { Owner = Application.Current.MainWindow }.ShowEV1LockBytes();
        }

        /// <summary>
        /// Writes the static lock bits: bytes 0 and 1 of page 02 (UID and internal bytes) are
        /// sent as 00, which the tag ignores.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage02(object arg, byte[] lockBits)
        {
            // lockBits must hold at least two bytes; only the first two are sent.
            return WritePage(0x02, new byte[] { 0x00, 0x00, lockBits[0], lockBits[1] });
        }

        /// <summary>
        /// Writes the dynamic lock bits of page 28; bytes 2 and 3 are not used.
        /// </summary>
        public Ntagi2cData LockBytes_WritePage28(object arg, byte[] lockBits)
        {
            // Page 0x28 takes the two lock bytes first, followed by two zero bytes.
            return WritePage(0x28, new byte[] { lockBits[0], lockBits[1], 0x00, 0x00 });
        }

        /// <summary>
        /// The grid row shows the four bytes sent once the write succeeded.
        /// </summary>
        private Ntagi2cData WritePage(byte pageNo, byte[] data)
        {
            Ntagi2cData argument = new Ntagi2cData();
            argument.ArgumentMap.Add("PageNo", new List<object>() { pageNo, typeof(byte) });
            argument.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) });

            Ntagi2cData rslt = m_provider.ExecuteNtagi2cCommand("Write", argument);
            // The grid row changes only on success, so it never shows data the tag refused.
            // Because pageNo indexes the list directly, it must be below 0x2A.
            if (rslt.Status == StatusCode.SUCCESS)
                m_MifareUltralightData[pageNo].Data = HexStringConverter.ByteArrayToString2(data, MaskType.BYTE);
            return rslt;
        }

        /// <summary>
        /// Labels are two upper-case hex digits, for example 10 becomes "0A", and each Data starts
        /// as "00000000". The commands parse these labels back into page numbers.
        /// </summary>
        private static ObservableCollection<CardData> NewPages()
        {
            ObservableCollection<CardData> pages = new ObservableCollection<CardData>();
            for (int i = 0; i < PAGE_COUNT; i++)
                pages.Add(new CardData(String.Format("{0:X2}", i), "00000000", Brushes.Transparent, false));
            return pages;
        }

        /// <summary>
        /// Sets the Color of every row, including rows not selected, to transparent.
        /// </summary>
        private void DataGridBackgroundColorTransparent()
        {
            foreach (CardData row in m_MifareUltralightData)
                row.Color = Brushes.Transparent;
        }

        /// <summary>
        /// Handles all five card and profile events with one signature. The event payload is
        /// ignored.
        /// </summary>
        private void ClearAll(object arg)
        {
            // A new collection rather than cleared rows, so the view rebinds and any earlier
            // highlights go with the old rows.
            MifareUltralightData = NewPages();
            // Resets the selection to page 00 of the new rows; the old selection would refer to
            // rows that are no longer shown.
            SelectedMifareUltralightData = new List<CardData>() { MifareUltralightData.First() };
        }

        #endregion
    }
}
