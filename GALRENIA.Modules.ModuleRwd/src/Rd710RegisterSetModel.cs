/*
 * Builds a fixed table of 64 register descriptions and keeps it with a selected row, both of which
 * can be written to and read back from a stream. The constructor first resolves its services from
 * the Unity container and then fills the collection through LoadRegisterValues. That method gives
 * each entry a page number, a byte address taken from a running counter, a name, and two parallel
 * lists: bit-field labels and their 1-based bit ranges. RegisterCollection and SelectedRow raise
 * change notifications through the base model's Notify. Serialize and Deserialize write and read
 * those two values in one fixed order. CanExecuteCommand answers from the ReaderOpen flag of the
 * container's NewProfileModel.
 */
namespace GALRENIA.Modules.ModuleRwd
{
    using ActionService;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Unity;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Documents;
    using GALRENIA.Modules.PageManager.Core;

    /// <summary>
    /// Derives from BaseModel, which receives a display title and the container in the constructor
    /// below. All register data lives in one ObservableCollection that is built once at
    /// construction and swapped out wholesale by Deserialize.
    /// </summary>
    public class Rd710RegisterSetModel : BaseModel, IRd710RegisterSetModel
    {
        #region Fields
        /// <summary>
        /// Instance of IProvider.
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// Instance of IUnityContainer.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Instance of EventAggregator.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Stores the collection of registers.
        /// </summary>
        private ObservableCollection<RegisterModel> m_RegisterCollection;

        /// <summary>
        /// Holds the selected row value.
        /// </summary>
        private int m_SelectedRow;
        #endregion

        /// <summary>
        /// Constructor for Rd710RegisterSetModel
        /// </summary>
        /// <param name="container">Contains IUnityContainer.</param>
        /// <param name="eventAggregator">Contains IEventAggregator.</param>
        public Rd710RegisterSetModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("RD710 Register Set (RC523)", container)
        {
            // Both references are stored before anything else runs, so CanExecuteCommand can use
            // m_container later. The event aggregator is only stored here.
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Resolves the named registration "RwdProvider", so construction fails with the
            // container's resolution error if no IProvider is registered under exactly that name.
            m_provider = container.Resolve<IProvider>("RwdProvider");
            // The collection must exist before LoadRegisterValues runs, because that method adds
            // straight to the field and would hit a null reference otherwise.
            m_RegisterCollection = new ObservableCollection<RegisterModel>();

            // Adds to the field rather than assigning the property, so no RegisterCollection
            // notification is raised while the table is built. Listeners only see the finished
            // collection.
            LoadRegisterValues();

            // Assigned through the property, so Notify fires for SelectedRow. Read as a zero-based
            // position in RegisterCollection, 1 is the CommandReg entry at address 0x01, just
            // after the reserved entry at index 0.
            SelectedRow = 1;
        }

        #region IProfileModel Methods
        /// <summary>
        /// Executes RegisterSetModel.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// To serialize the files in RegisterSetModel.
        /// </summary>
        /// <param name="stream">File opened in stream.</param>
        /// <param name="formatter">File stored in IFormatter.</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // The write order is collection first, then the row. Deserialize reads back in the
            // same order, so the two methods must be changed together or old streams will be read
            // into the wrong types.
            formatter.Serialize(stream, RegisterCollection);
            // The int is boxed and written as its own object graph after the collection, giving
            // two consecutive records in the stream.
            formatter.Serialize(stream, SelectedRow);
        }

        /// <summary>
        /// To deserialize the files in RegisterSetModel.
        /// </summary>
        /// <param name="stream">File opened in stream.</param>
        /// <param name="formatter">Serialized file.</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // Replaces the whole 64-entry table built in the constructor with the stored one and
            // notifies through the property setter. If the first record is not an
            // ObservableCollection of RegisterModel, the cast throws InvalidCastException. A
            // stored null passes the cast and leaves RegisterCollection null.
            RegisterCollection = (ObservableCollection<RegisterModel>)formatter.Deserialize(stream);
            // Unboxing requires the second record to be a boxed int exactly. Any other type throws
            // InvalidCastException, and a null record throws NullReferenceException. The
            // collection has already been replaced by then if this step fails.
            SelectedRow = (int)formatter.Deserialize(stream);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the collection of registers.
        /// </summary>
        public ObservableCollection<RegisterModel> RegisterCollection
        {
            get
            {
                // Hands out the live collection rather than a copy. Items added or removed by a
                // caller change this model's table directly and raise the collection's own change
                // events, not the RegisterCollection property notification.
                return m_RegisterCollection;
            }

            set
            {
                // No equality check is made, so assigning the same instance again still raises the
                // notification below.
                m_RegisterCollection = value;
                // The property name is passed as a literal string. If the property is renamed,
                // this text must change too, or the notification will name a property that no
                // longer exists.
                Notify("RegisterCollection");
            }
        }

        /// <summary>
        /// Gets or sets the selected row value.
        /// </summary>
        public int SelectedRow
        {
            get
            {
                return m_SelectedRow;
            }
            set
            {
                // Any int is accepted, including negative values or values past the last entry. No
                // range check ties it to the collection's count of 64.
                m_SelectedRow = value;
                // Raised on every assignment, even when the value is unchanged. Both the
                // constructor and Deserialize therefore always produce one SelectedRow
                // notification.
                Notify("SelectedRow");
            }
        }
        #endregion
        /// <summary>
        /// Determines whether the command can be executed.
        /// </summary>
        /// <param name="arg">Object to be passed.</param>
        /// <returns>True if the reader is not open.</returns>
        private bool CanExecuteCommand(object arg)
        {
            // Resolves NewProfileModel from the container on every call, rather than holding a
            // reference. The answer therefore follows whatever instance the container hands back
            // at that moment.
            NewProfileModel newProfileModel = m_container.Resolve<NewProfileModel>();

            // Returns true only while ReaderOpen is false, so any command guarded by this check is
            // disabled for as long as that flag is true.
            return !newProfileModel.ReaderOpen;
        }

        /// <summary>
        /// To load the register value.
        /// </summary>
        private void LoadRegisterValues()
        {
            // Running address counter shared by every entry below. Each Add uses the
            // post-increment address++, so an entry receives the current value and the counter
            // then moves on. The first entry gets 0x00 and leaves the counter at 0x01. After all
            // 64 entries it stands at 0x40, far below the byte limit of 255.
            byte address = 0x00;
            // Address 0x00, the first of the sixteen page-0 entries (0x00 to 0x0F). Addresses come
            // only from list position, so inserting or removing any entry shifts the address of
            // every entry after it. PageNumber equals Address divided by 16 for every entry in
            // this method. It only stays that way while each page keeps exactly sixteen entries.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = false
            });

            // Entries that have bit fields are built from two lists filled in lockstep. The label
            // at index i names the range at index i, so a pair must always be added together or
            // the names and ranges will misalign. Ranges are 1-based and inclusive. Here "Command"
            // covers positions 1 to 4, a width of 4 - 1 + 1 = 4, and the four ranges together
            // cover positions 1 to 8 with no gap.
            List<string> commandListValue1 = new List<string>();
            List<Range> commandRangeValue1 = new List<Range>();
            commandListValue1.Add("Command");
            commandRangeValue1.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue1.Add("PowerDown");
            commandRangeValue1.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue1.Add("RCVOff");
            commandRangeValue1.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue1.Add("Reserved (must be 0)");
            commandRangeValue1.Add(new Range() { StartBit = 7, EndBit = 8 });

            // Address 0x01. The numeric suffix on these local list names is only a sequence
            // counter (1 to 51) across all entries that have fields. It does not match the
            // address: commandListValue1 lands at 0x01, but commandListValue15 lands at 0x11.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CommandReg Register",
                BitRangeLabel = commandListValue1,
                BitRangeValue = commandRangeValue1,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = false
            });

            // Address 0x02 gets eight single-position fields. Each range has StartBit equal to
            // EndBit, so every label here covers exactly one of positions 1 to 8.
            List<string> commandListValue2 = new List<string>();
            List<Range> commandRangeValue2 = new List<Range>();
            commandListValue2.Add("TimerIEn");
            commandRangeValue2.Add(new Range() { StartBit = 1, EndBit = 1 });
            commandListValue2.Add("ErrIEn");
            commandRangeValue2.Add(new Range() { StartBit = 2, EndBit = 2 });
            commandListValue2.Add("LoAlertIEn");
            commandRangeValue2.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue2.Add("HiAlertIEn");
            commandRangeValue2.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue2.Add("IdleIEn");
            commandRangeValue2.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue2.Add("RxIEn");
            commandRangeValue2.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue2.Add("TxIEn");
            commandRangeValue2.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue2.Add("IRqInv");
            commandRangeValue2.Add(new Range() { StartBit = 8, EndBit = 8 });

            // This entry and most after it omit IsShowBitNamesChecked, so it keeps whatever value
            // RegisterModel gives it by default. Only some entries, such as those at 0x00, 0x01,
            // 0x08 and 0x10, set it to false explicitly.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ComIEnReg Register",
                BitRangeLabel = commandListValue2,
                BitRangeValue = commandRangeValue2,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });


            // Address 0x03. The label "Reserved (must be 0)" appears three times in this one list
            // (positions 1–2, 4 and 6–7). Labels are therefore not unique, and code matching a
            // field by label text would find the first occurrence only.
            List<string> commandListValue3 = new List<string>();
            List<Range> commandRangeValue3 = new List<Range>();
            commandListValue3.Add("Reserved (must be 0)");
            commandRangeValue3.Add(new Range() { StartBit = 1, EndBit = 2 });
            commandListValue3.Add("CRCIEn");
            commandRangeValue3.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue3.Add("Reserved (must be 0)");
            commandRangeValue3.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue3.Add("MfinActIEn");
            commandRangeValue3.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue3.Add("Reserved (must be 0)");
            commandRangeValue3.Add(new Range() { StartBit = 6, EndBit = 7 });
            commandListValue3.Add("IRQPushPull");
            commandRangeValue3.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "DevIEnReg Register",
                BitRangeLabel = commandListValue3,
                BitRangeValue = commandRangeValue3,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x04 mirrors the layout at 0x02: eight single-position fields, ending with
            // "Set1" at position 8.
            List<string> commandListValue4 = new List<string>();
            List<Range> commandRangeValue4 = new List<Range>();
            commandListValue4.Add("TimerIRq");
            commandRangeValue4.Add(new Range() { StartBit = 1, EndBit = 1 });
            commandListValue4.Add("ErrIRq");
            commandRangeValue4.Add(new Range() { StartBit = 2, EndBit = 2 });
            commandListValue4.Add("LoAlertIRq");
            commandRangeValue4.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue4.Add("HiAlertIRq");
            commandRangeValue4.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue4.Add("IdleIRq");
            commandRangeValue4.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue4.Add("RxIRq");
            commandRangeValue4.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue4.Add("TxIRq");
            commandRangeValue4.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue4.Add("Set1");
            commandRangeValue4.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ComIrqReg Register",
                BitRangeLabel = commandListValue4,
                BitRangeValue = commandRangeValue4,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x05 repeats the exact range layout of 0x03 (1–2, 3, 4, 5, 6–7, 8), with
            // "Set2" in place of the top field.
            List<string> commandListValue5 = new List<string>();
            List<Range> commandRangeValue5 = new List<Range>();
            commandListValue5.Add("Reserved (must be 0)");
            commandRangeValue5.Add(new Range() { StartBit = 1, EndBit = 2 });
            commandListValue5.Add("CRCIRq");
            commandRangeValue5.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue5.Add("Reserved (must be 0)");
            commandRangeValue5.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue5.Add("MfinActIRq");
            commandRangeValue5.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue5.Add("Reserved (must be 0)");
            commandRangeValue5.Add(new Range() { StartBit = 6, EndBit = 7 });
            commandListValue5.Add("Set2");
            commandRangeValue5.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "DivIrqReg Register",
                BitRangeLabel = commandListValue5,
                BitRangeValue = commandRangeValue5,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x06 has eight one-position fields. The single reserved label sits at
            // position 6, between BufferOvfl and TempErr.
            List<string> commandListValue6 = new List<string>();
            List<Range> commandRangeValue6 = new List<Range>();
            commandListValue6.Add("ProtocolErr");
            commandRangeValue6.Add(new Range() { StartBit = 1, EndBit = 1 });
            commandListValue6.Add("ParityErr");
            commandRangeValue6.Add(new Range() { StartBit = 2, EndBit = 2 });
            commandListValue6.Add("CRCErr");
            commandRangeValue6.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue6.Add("CollErr");
            commandRangeValue6.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue6.Add("BufferOvfl");
            commandRangeValue6.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue6.Add("Reserved (must be 0)");
            commandRangeValue6.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue6.Add("TempErr");
            commandRangeValue6.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue6.Add("WrErr");
            commandRangeValue6.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ErrorReg Register",
                BitRangeLabel = commandListValue6,
                BitRangeValue = commandRangeValue6,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x07 also has eight one-position fields, with reserved labels at positions 3
            // and 8.
            List<string> commandListValue7 = new List<string>();
            List<Range> commandRangeValue7 = new List<Range>();
            commandListValue7.Add("LoAlert");
            commandRangeValue7.Add(new Range() { StartBit = 1, EndBit = 1 });
            commandListValue7.Add("HiAlert");
            commandRangeValue7.Add(new Range() { StartBit = 2, EndBit = 2 });
            commandListValue7.Add("Reserved (must be 0)");
            commandRangeValue7.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue7.Add("TRunning");
            commandRangeValue7.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue7.Add("IRq");
            commandRangeValue7.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue7.Add("CRCReady");
            commandRangeValue7.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue7.Add("CRCOk");
            commandRangeValue7.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue7.Add("Reserved (must be 0)");
            commandRangeValue7.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Status1Reg Register",
                BitRangeLabel = commandListValue7,
                BitRangeValue = commandRangeValue7,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x08 has five fields: ModemState takes three positions (1–3), the reserved
            // range takes two (5–6), and the others take one each, adding up to 3 + 1 + 2 + 1 + 1
            // = 8.
            List<string> commandListValue8 = new List<string>();
            List<Range> commandRangeValue8 = new List<Range>();
            commandListValue8.Add("ModemState");
            commandRangeValue8.Add(new Range() { StartBit = 1, EndBit = 3 });
            commandListValue8.Add("MFCrypto1On");
            commandRangeValue8.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue8.Add("Reserved (must be 0)");
            commandRangeValue8.Add(new Range() { StartBit = 5, EndBit = 6 });
            commandListValue8.Add("I2CForceHS");
            commandRangeValue8.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue8.Add("TempSensClear");
            commandRangeValue8.Add(new Range() { StartBit = 8, EndBit = 8 });

            // This entry sets IsShowBitNamesChecked to false explicitly, unlike its neighbours at
            // 0x07 and 0x09, which leave it at the default.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Status2Reg Register",
                BitRangeLabel = commandListValue8,
                BitRangeValue = commandRangeValue8,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = false
            });

            // Address 0x09 has a single label spanning all eight positions (1–8), so the whole
            // byte is treated as one field.
            List<string> commandListValue9 = new List<string>();
            List<Range> commandRangeValue9 = new List<Range>();
            commandListValue9.Add("FIFOData");
            commandRangeValue9.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "FIFODataReg Register",
                BitRangeLabel = commandListValue9,
                BitRangeValue = commandRangeValue9,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x0A splits into a seven-position field (1–7) and a one-position field (8).
            List<string> commandListValue10 = new List<string>();
            List<Range> commandRangeValue10 = new List<Range>();
            commandListValue10.Add("FIFOLevel");
            commandRangeValue10.Add(new Range() { StartBit = 1, EndBit = 7 });
            commandListValue10.Add("FlushBuffer");
            commandRangeValue10.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "FIFOLevelReg Register",
                BitRangeLabel = commandListValue10,
                BitRangeValue = commandRangeValue10,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x0B: WaterLevel covers six positions (1–6) and the reserved range covers
            // the remaining two (7–8).
            List<string> commandListValue11 = new List<string>();
            List<Range> commandRangeValue11 = new List<Range>();
            commandListValue11.Add("WaterLevel");
            commandRangeValue11.Add(new Range() { StartBit = 1, EndBit = 6 });
            commandListValue11.Add("Reserved (must be 0)");
            commandRangeValue11.Add(new Range() { StartBit = 7, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "WaterLevelReg Register",
                BitRangeLabel = commandListValue11,
                BitRangeValue = commandRangeValue11,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x0C: widths 3, 3, 1 and 1, in the order RxLastBits, reserved, TStartNow,
            // TStopNow.
            List<string> commandListValue12 = new List<string>();
            List<Range> commandRangeValue12 = new List<Range>();
            commandListValue12.Add("RxLastBits");
            commandRangeValue12.Add(new Range() { StartBit = 1, EndBit = 3 });
            commandListValue12.Add("Reserved (must be 0)");
            commandRangeValue12.Add(new Range() { StartBit = 4, EndBit = 6 });
            commandListValue12.Add("TStartNow");
            commandRangeValue12.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue12.Add("TStopNow");
            commandRangeValue12.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ControlReg Register",
                BitRangeLabel = commandListValue12,
                BitRangeValue = commandRangeValue12,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x0D: widths 3, 1, 3 and 1. The two three-position fields, TxLastBits (1–3)
            // and RxAlign (5–7), are separated by a one-position reserved range.
            List<string> commandListValue13 = new List<string>();
            List<Range> commandRangeValue13 = new List<Range>();
            commandListValue13.Add("TxLastBits");
            commandRangeValue13.Add(new Range() { StartBit = 1, EndBit = 3 });
            commandListValue13.Add("Reserved (must be 0)");
            commandRangeValue13.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue13.Add("RxAlign");
            commandRangeValue13.Add(new Range() { StartBit = 5, EndBit = 7 });
            commandListValue13.Add("StartSend");
            commandRangeValue13.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "BitFramingReg Register",
                BitRangeLabel = commandListValue13,
                BitRangeValue = commandRangeValue13,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x0E: CollPos takes five positions (1–5), followed by three one-position
            // fields at 6, 7 and 8.
            List<string> commandListValue14 = new List<string>();
            List<Range> commandRangeValue14 = new List<Range>();
            commandListValue14.Add("CollPos");
            commandRangeValue14.Add(new Range() { StartBit = 1, EndBit = 5 });
            commandListValue14.Add("CollPosNotValid");
            commandRangeValue14.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue14.Add("Reserved (must be 0)");
            commandRangeValue14.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue14.Add("ValuesAfterColl");
            commandRangeValue14.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CollReg Register",
                BitRangeLabel = commandListValue14,
                BitRangeValue = commandRangeValue14,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x0F closes page 0. Reserved entries carry null label and range lists, not
            // empty lists, so anything reading BitRangeLabel or BitRangeValue has to allow for
            // null on these entries.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false
            });

            // Address 0x10 opens page 1. The counter is not reset per page, so page 1 runs from
            // 0x10 to 0x1F. Unlike most reserved entries, this one has IsReadEnabled set to true.
            // The same is true of the reserved entries at 0x1B and 0x30; every other reserved
            // entry sets it to false.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = false
            });

            // Address 0x11: CRCPreset takes two positions (1–2), and six one-position entries
            // follow, three of them reserved (at 3, 5 and 7).
            List<string> commandListValue15 = new List<string>();
            List<Range> commandRangeValue15 = new List<Range>();
            commandListValue15.Add("CRCPreset");
            commandRangeValue15.Add(new Range() { StartBit = 1, EndBit = 2 });
            commandListValue15.Add("Reserved (must be 0)");
            commandRangeValue15.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue15.Add("PolMFin");
            commandRangeValue15.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue15.Add("Reserved (must be 0)");
            commandRangeValue15.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue15.Add("TxWaitRF");
            commandRangeValue15.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue15.Add("Reserved (must be 0)");
            commandRangeValue15.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue15.Add("MSBFirst");
            commandRangeValue15.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ModeReg Register",
                BitRangeLabel = commandListValue15,
                BitRangeValue = commandRangeValue15,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x12: widths 3, 1, 3 and 1. TxSpeed covers positions 5–7 and TxCRCEn covers
            // 8.
            List<string> commandListValue16 = new List<string>();
            List<Range> commandRangeValue16 = new List<Range>();
            commandListValue16.Add("TxFraming");
            commandRangeValue16.Add(new Range() { StartBit = 1, EndBit = 3 });
            commandListValue16.Add("InvMod");
            commandRangeValue16.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue16.Add("TxSpeed");
            commandRangeValue16.Add(new Range() { StartBit = 5, EndBit = 7 });
            commandListValue16.Add("TxCRCEn");
            commandRangeValue16.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TxModeReg Register",
                BitRangeLabel = commandListValue16,
                BitRangeValue = commandRangeValue16,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x13 follows the 0x12 pattern in its upper half (RxSpeed 5–7, RxCRCEn 8).
            // Its lower half is split 2, 1 and 1.
            List<string> commandListValue17 = new List<string>();
            List<Range> commandRangeValue17 = new List<Range>();
            commandListValue17.Add("RxFraming");
            commandRangeValue17.Add(new Range() { StartBit = 1, EndBit = 2 });
            commandListValue17.Add("RxMultiple");
            commandRangeValue17.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue17.Add("RxNoErr");
            commandRangeValue17.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue17.Add("RxSpeed");
            commandRangeValue17.Add(new Range() { StartBit = 5, EndBit = 7 });
            commandListValue17.Add("RxCRCEn");
            commandRangeValue17.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "RxModeReg Register",
                BitRangeLabel = commandListValue17,
                BitRangeValue = commandRangeValue17,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x14 has eight one-position fields, with a single reserved position at 3.
            List<string> commandListValue18 = new List<string>();
            List<Range> commandRangeValue18 = new List<Range>();
            commandListValue18.Add("Tx1RFEn");
            commandRangeValue18.Add(new Range() { StartBit = 1, EndBit = 1 });
            commandListValue18.Add("Tx2RFEn");
            commandRangeValue18.Add(new Range() { StartBit = 2, EndBit = 2 });
            commandListValue18.Add("Reserved (must be 0)");
            commandRangeValue18.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue18.Add("Tx2CW");
            commandRangeValue18.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue18.Add("InvTx1RFOff");
            commandRangeValue18.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue18.Add("InvTx2RFOff");
            commandRangeValue18.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue18.Add("InvTx1RFOn");
            commandRangeValue18.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue18.Add("InvTx2RFOn");
            commandRangeValue18.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TxControlReg Register",
                BitRangeLabel = commandListValue18,
                BitRangeValue = commandRangeValue18,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x15 puts a six-position reserved range first (1–6), then Force100ASK at 7
            // and another reserved position at 8.
            List<string> commandListValue19 = new List<string>();
            List<Range> commandRangeValue19 = new List<Range>();
            commandListValue19.Add("Reserved (must be 0)");
            commandRangeValue19.Add(new Range() { StartBit = 1, EndBit = 6 });
            commandListValue19.Add("Force100ASK");
            commandRangeValue19.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue19.Add("Reserved (must be 0)");
            commandRangeValue19.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TxASKReg Register",
                BitRangeLabel = commandListValue19,
                BitRangeValue = commandRangeValue19,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x16: MFOutSel takes four positions (1–4), DriverSel two (5–6), and the
            // reserved range the last two (7–8).
            List<string> commandListValue20 = new List<string>();
            List<Range> commandRangeValue20 = new List<Range>();
            commandListValue20.Add("MFOutSel");
            commandRangeValue20.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue20.Add("DriverSel");
            commandRangeValue20.Add(new Range() { StartBit = 5, EndBit = 6 });
            commandListValue20.Add("Reserved (must be 0)");
            commandRangeValue20.Add(new Range() { StartBit = 7, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TxSelReg Register",
                BitRangeLabel = commandListValue20,
                BitRangeValue = commandRangeValue20,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x17 has two fields: RxWait covers six positions (1–6) and UARTSel covers
            // two (7–8).
            List<string> commandListValue21 = new List<string>();
            List<Range> commandRangeValue21 = new List<Range>();
            commandListValue21.Add("RxWait");
            commandRangeValue21.Add(new Range() { StartBit = 1, EndBit = 6 });
            commandListValue21.Add("UARTSel");
            commandRangeValue21.Add(new Range() { StartBit = 7, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "RxSelReg Register",
                BitRangeLabel = commandListValue21,
                BitRangeValue = commandRangeValue21,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x18: CollLevel covers 1–3 and MinLevel covers 5–8, a width of 4, with one
            // reserved position between them.
            List<string> commandListValue22 = new List<string>();
            List<Range> commandRangeValue22 = new List<Range>();
            commandListValue22.Add("CollLevel");
            commandRangeValue22.Add(new Range() { StartBit = 1, EndBit = 3 });
            commandListValue22.Add("Reserved (must be 0)");
            commandRangeValue22.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue22.Add("MinLevel");
            commandRangeValue22.Add(new Range() { StartBit = 5, EndBit = 8 });

            // This entry sets IsShowBitNamesChecked to false explicitly, like 0x08 and 0x28, while
            // its neighbours leave the default.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "RxThresholdReg Register",
                BitRangeLabel = commandListValue22,
                BitRangeValue = commandRangeValue22,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = false
            });

            // Address 0x19 has five fields of widths 2, 2, 1, 1 and 2, which add up to 8.
            List<string> commandListValue23 = new List<string>();
            List<Range> commandRangeValue23 = new List<Range>();
            commandListValue23.Add("TauSync");
            commandRangeValue23.Add(new Range() { StartBit = 1, EndBit = 2 });
            commandListValue23.Add("TauRcv");
            commandRangeValue23.Add(new Range() { StartBit = 3, EndBit = 4 });
            commandListValue23.Add("TPrescalEven");
            commandRangeValue23.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue23.Add("FixIQ");
            commandRangeValue23.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue23.Add("AddIQ");
            commandRangeValue23.Add(new Range() { StartBit = 7, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "DemodReg Register",
                BitRangeLabel = commandListValue23,
                BitRangeValue = commandRangeValue23,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Addresses 0x1A and 0x1B are both reserved with null field lists. The first has
            // IsReadEnabled false and the second true.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false
            });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x1C: TxWait covers two positions (1–2) and one reserved range takes the
            // remaining six (3–8).
            List<string> commandListValue24 = new List<string>();
            List<Range> commandRangeValue24 = new List<Range>();
            commandListValue24.Add("TxWait");
            commandRangeValue24.Add(new Range() { StartBit = 1, EndBit = 2 });
            commandListValue24.Add("Reserved (must be 0)");
            commandRangeValue24.Add(new Range() { StartBit = 3, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "MfTxReg Register",
                BitRangeLabel = commandListValue24,
                BitRangeValue = commandRangeValue24,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x1D: reserved ranges of four positions (1–4) and three positions (6–8) sit
            // on either side of the single ParityDisable position at 5.
            List<string> commandListValue25 = new List<string>();
            List<Range> commandRangeValue25 = new List<Range>();
            commandListValue25.Add("Reserved (must be 0)");
            commandRangeValue25.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue25.Add("ParityDisable");
            commandRangeValue25.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue25.Add("Reserved (must be 0)");
            commandRangeValue25.Add(new Range() { StartBit = 6, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "MfRxReg Register",
                BitRangeLabel = commandListValue25,
                BitRangeValue = commandRangeValue25,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x1E: TxEGT covers two positions (1–2), and six one-position fields fill 3
            // to 8, one of them reserved at 6.
            List<string> commandListValue26 = new List<string>();
            List<Range> commandRangeValue26 = new List<Range>();
            commandListValue26.Add("TxEGT");
            commandRangeValue26.Add(new Range() { StartBit = 1, EndBit = 2 });
            commandListValue26.Add("NoTxEOF");
            commandRangeValue26.Add(new Range() { StartBit = 3, EndBit = 3 });
            commandListValue26.Add("NoTxSOF");
            commandRangeValue26.Add(new Range() { StartBit = 4, EndBit = 4 });
            commandListValue26.Add("EOFSOFWidth");
            commandRangeValue26.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue26.Add("Reserved (must be 0)");
            commandRangeValue26.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue26.Add("RxEOFReq");
            commandRangeValue26.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue26.Add("RxSOFReq");
            commandRangeValue26.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TypeBReg Register",
                BitRangeLabel = commandListValue26,
                BitRangeValue = commandRangeValue26,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x1F, the last entry on page 1: BR_T1 covers five positions (1–5) and BR_T0
            // covers three (6–8).
            List<string> commandListValue27 = new List<string>();
            List<Range> commandRangeValue27 = new List<Range>();
            commandListValue27.Add("BR_T1");
            commandRangeValue27.Add(new Range() { StartBit = 1, EndBit = 5 });
            commandListValue27.Add("BR_T0");
            commandRangeValue27.Add(new Range() { StartBit = 6, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "SerialSpeedReg Register",
                BitRangeLabel = commandListValue27,
                BitRangeValue = commandRangeValue27,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x20 opens page 2, which runs to 0x2F. This reserved entry also sets
            // IsShowBitNamesChecked to false explicitly.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = false
            });

            // Addresses 0x21 and 0x22 share the name "CRCResultReg Register" and differ only in
            // their label, MSB first and LSB second. The name alone therefore does not identify an
            // entry; the address does.
            List<string> commandListValue28 = new List<string>();
            List<Range> commandRangeValue28 = new List<Range>();
            commandListValue28.Add("CRCResultMSB");
            commandRangeValue28.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CRCResultReg Register",
                BitRangeLabel = commandListValue28,
                BitRangeValue = commandRangeValue28,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            List<string> commandListValue29 = new List<string>();
            List<Range> commandRangeValue29 = new List<Range>();
            commandListValue29.Add("CRCResultLSB");
            commandRangeValue29.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CRCResultReg Register",
                BitRangeLabel = commandListValue29,
                BitRangeValue = commandRangeValue29,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x23 is a reserved gap between the two CRC result entries and ModWidthReg,
            // which follows at 0x24.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false
            });

            // Address 0x24 has one label spanning all eight positions.
            List<string> commandListValue30 = new List<string>();
            List<Range> commandRangeValue30 = new List<Range>();
            commandListValue30.Add("ModWidth");
            commandRangeValue30.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ModWidthReg Register",
                BitRangeLabel = commandListValue30,
                BitRangeValue = commandRangeValue30,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x25 is another reserved gap, before RFCfgReg at 0x26.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false
            });

            // Address 0x26: RxGain covers three positions (5–7), with reserved ranges of four
            // positions below it (1–4) and one above (8).
            List<string> commandListValue31 = new List<string>();
            List<Range> commandRangeValue31 = new List<Range>();
            commandListValue31.Add("Reserved (must be 0)");
            commandRangeValue31.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue31.Add("RxGain");
            commandRangeValue31.Add(new Range() { StartBit = 5, EndBit = 7 });
            commandListValue31.Add("Reserved (must be 0)");
            commandRangeValue31.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "RFCfgReg Register",
                BitRangeLabel = commandListValue31,
                BitRangeValue = commandRangeValue31,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x27 splits into two four-position halves: ModGsN covers 1–4 and CWGsN
            // covers 5–8.
            List<string> commandListValue32 = new List<string>();
            List<Range> commandRangeValue32 = new List<Range>();
            commandListValue32.Add("ModGsN");
            commandRangeValue32.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue32.Add("CWGsN");
            commandRangeValue32.Add(new Range() { StartBit = 5, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "GsNReg Register",
                BitRangeLabel = commandListValue32,
                BitRangeValue = commandRangeValue32,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x28: CWGsP covers six positions (1–6) and a two-position reserved range
            // covers 7–8.
            List<string> commandListValue33 = new List<string>();
            List<Range> commandRangeValue33 = new List<Range>();
            commandListValue33.Add("CWGsP");
            commandRangeValue33.Add(new Range() { StartBit = 1, EndBit = 6 });
            commandListValue33.Add("Reserved (must be 0)");
            commandRangeValue33.Add(new Range() { StartBit = 7, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CWGsPReg Register",
                BitRangeLabel = commandListValue33,
                BitRangeValue = commandRangeValue33,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = false
            });

            // Address 0x29 uses the same 6 + 2 split as 0x28, with ModGsP in the lower six
            // positions.
            List<string> commandListValue34 = new List<string>();
            List<Range> commandRangeValue34 = new List<Range>();
            commandListValue34.Add("ModGsP");
            commandRangeValue34.Add(new Range() { StartBit = 1, EndBit = 6 });
            commandListValue34.Add("Reserved (must be 0)");
            commandRangeValue34.Add(new Range() { StartBit = 7, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ModGsPReg Register",
                BitRangeLabel = commandListValue34,
                BitRangeValue = commandRangeValue34,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x2A: TPrescaler_Hi covers four positions (1–4), TAutoRestart one, TGated
            // two (6–7) and TAuto one, adding up to 8. The entry's name covers two registers,
            // while the next entry uses only the second of them.
            List<string> commandListValue35 = new List<string>();
            List<Range> commandRangeValue35 = new List<Range>();
            commandListValue35.Add("TPrescaler_Hi");
            commandRangeValue35.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue35.Add("TAutoRestart");
            commandRangeValue35.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue35.Add("TGated");
            commandRangeValue35.Add(new Range() { StartBit = 6, EndBit = 7 });
            commandListValue35.Add("TAuto");
            commandRangeValue35.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TModeReg and TPrescalerReg Register",
                BitRangeLabel = commandListValue35,
                BitRangeValue = commandRangeValue35,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x2B has a single eight-position field, TPrescaler_Lo. Together with the
            // four-position TPrescaler_Hi at 0x2A, it is split across two consecutive addresses.
            List<string> commandListValue36 = new List<string>();
            List<Range> commandRangeValue36 = new List<Range>();
            commandListValue36.Add("TPrescaler_Lo");
            commandRangeValue36.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TPrescalerReg Register",
                BitRangeLabel = commandListValue36,
                BitRangeValue = commandRangeValue36,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Addresses 0x2C and 0x2D share the name "TReloadReg Register" and are told apart only
            // by their _Hi and _Lo labels. Each has one field spanning positions 1–8.
            List<string> commandListValue37 = new List<string>();
            List<Range> commandRangeValue37 = new List<Range>();
            commandListValue37.Add("TReloadVal_Hi");
            commandRangeValue37.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TReloadReg Register",
                BitRangeLabel = commandListValue37,
                BitRangeValue = commandRangeValue37,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            List<string> commandListValue38 = new List<string>();
            List<Range> commandRangeValue38 = new List<Range>();
            commandListValue38.Add("TReloadVal_Lo");
            commandRangeValue38.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TReloadReg Register",
                BitRangeLabel = commandListValue38,
                BitRangeValue = commandRangeValue38,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Addresses 0x2E and 0x2F share the name "TCounterValReg Register", each with a single
            // eight-position field. Their label texts are the same as those at 0x2C and 0x2D, so
            // labels cannot tell these four entries apart; only the address can.
            List<string> commandListValue39 = new List<string>();
            List<Range> commandRangeValue39 = new List<Range>();
            commandListValue39.Add("TReloadVal_Hi");
            commandRangeValue39.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TCounterValReg Register",
                BitRangeLabel = commandListValue39,
                BitRangeValue = commandRangeValue39,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            List<string> commandListValue40 = new List<string>();
            List<Range> commandRangeValue40 = new List<Range>();
            commandListValue40.Add("TReloadVal_Lo");
            commandRangeValue40.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TCounterValReg Register",
                BitRangeLabel = commandListValue40,
                BitRangeValue = commandRangeValue40,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x30 opens page 3, which runs to 0x3F. This is the third reserved entry with
            // IsReadEnabled true, and it also sets IsShowBitNamesChecked to false explicitly.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = false
            });

            // Address 0x31: TstBusBitSel covers three positions (1–3) and a five-position reserved
            // range covers the rest (4–8).
            List<string> commandListValue41 = new List<string>();
            List<Range> commandRangeValue41 = new List<Range>();
            commandListValue41.Add("TstBusBitSel");
            commandRangeValue41.Add(new Range() { StartBit = 1, EndBit = 3 });
            commandListValue41.Add("Reserved (must be 0)");
            commandRangeValue41.Add(new Range() { StartBit = 4, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestSel1Reg Register",
                BitRangeLabel = commandListValue41,
                BitRangeValue = commandRangeValue41,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x32: TestBusSel covers five positions (1–5), followed by three one-position
            // fields at 6, 7 and 8.
            List<string> commandListValue42 = new List<string>();
            List<Range> commandRangeValue42 = new List<Range>();
            commandListValue42.Add("TestBusSel");
            commandRangeValue42.Add(new Range() { StartBit = 1, EndBit = 5 });
            commandListValue42.Add("PRBS15");
            commandRangeValue42.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue42.Add("PRBS9");
            commandRangeValue42.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue42.Add("TstBusFlip");
            commandRangeValue42.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestSel2Reg Register",
                BitRangeLabel = commandListValue42,
                BitRangeValue = commandRangeValue42,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x33: a one-position reserved range at 1, TestPinEn across six positions
            // (2–7), and RS232LineEn at 8.
            List<string> commandListValue43 = new List<string>();
            List<Range> commandRangeValue43 = new List<Range>();
            commandListValue43.Add("Reserved (must be 0)");
            commandRangeValue43.Add(new Range() { StartBit = 1, EndBit = 1 });
            commandListValue43.Add("TestPinEn");
            commandRangeValue43.Add(new Range() { StartBit = 2, EndBit = 7 });
            commandListValue43.Add("RS232LineEn");
            commandRangeValue43.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestPinEnReg Register",
                BitRangeLabel = commandListValue43,
                BitRangeValue = commandRangeValue43,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x34 uses the same 1 + 6 + 1 split as 0x33, with TestPinValue in the middle
            // six positions and UseIO at position 8.
            List<string> commandListValue44 = new List<string>();
            List<Range> commandRangeValue44 = new List<Range>();
            commandListValue44.Add("Reserved (must be 0)");
            commandRangeValue44.Add(new Range() { StartBit = 1, EndBit = 1 });
            commandListValue44.Add("TestPinValue");
            commandRangeValue44.Add(new Range() { StartBit = 2, EndBit = 7 });
            commandListValue44.Add("UseIO");
            commandRangeValue44.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestPinValueReg Register",
                BitRangeLabel = commandListValue44,
                BitRangeValue = commandRangeValue44,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x35 has a single field covering all eight positions.
            List<string> commandListValue45 = new List<string>();
            List<Range> commandRangeValue45 = new List<Range>();
            commandListValue45.Add("TestBus");
            commandRangeValue45.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestBusReg Register",
                BitRangeLabel = commandListValue45,
                BitRangeValue = commandRangeValue45,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x36: SelfTest covers four positions (1–4), followed by four one-position
            // entries, two of them reserved (6 and 8).
            List<string> commandListValue46 = new List<string>();
            List<Range> commandRangeValue46 = new List<Range>();
            commandListValue46.Add("SelfTest");
            commandRangeValue46.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue46.Add("EOFSOFAdjust");
            commandRangeValue46.Add(new Range() { StartBit = 5, EndBit = 5 });
            commandListValue46.Add("Reserved (must be 0)");
            commandRangeValue46.Add(new Range() { StartBit = 6, EndBit = 6 });
            commandListValue46.Add("AmpRcv");
            commandRangeValue46.Add(new Range() { StartBit = 7, EndBit = 7 });
            commandListValue46.Add("Reserved (must be 0)");
            commandRangeValue46.Add(new Range() { StartBit = 8, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "AutoTestReg Register",
                BitRangeLabel = commandListValue46,
                BitRangeValue = commandRangeValue46,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });
            // Address 0x37 has a single eight-position field labelled Version.
            List<string> commandListValue47 = new List<string>();
            List<Range> commandRangeValue47 = new List<Range>();
            commandListValue47.Add("Version");
            commandRangeValue47.Add(new Range() { StartBit = 1, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "VersionReg Register",
                BitRangeLabel = commandListValue47,
                BitRangeValue = commandRangeValue47,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x38 splits into two four-position fields, AnalogSelAux2 at 1–4 and
            // AnalogSelAux1 at 5–8.
            List<string> commandListValue48 = new List<string>();
            List<Range> commandRangeValue48 = new List<Range>();
            commandListValue48.Add("AnalogSelAux2");
            commandRangeValue48.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue48.Add("AnalogSelAux1");
            commandRangeValue48.Add(new Range() { StartBit = 5, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "AnalogTestReg Register",
                BitRangeLabel = commandListValue48,
                BitRangeValue = commandRangeValue48,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Addresses 0x39 and 0x3A share the same 6 + 2 layout. A six-position TestDAC field
            // sits below a two-position reserved range.
            List<string> commandListValue49 = new List<string>();
            List<Range> commandRangeValue49 = new List<Range>();
            commandListValue49.Add("TestDAC1");
            commandRangeValue49.Add(new Range() { StartBit = 1, EndBit = 6 });
            commandListValue49.Add("Reserved (must be 0)");
            commandRangeValue49.Add(new Range() { StartBit = 7, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestDAC1Reg Register",
                BitRangeLabel = commandListValue49,
                BitRangeValue = commandRangeValue49,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            List<string> commandListValue50 = new List<string>();
            List<Range> commandRangeValue50 = new List<Range>();
            commandListValue50.Add("TestDAC2");
            commandRangeValue50.Add(new Range() { StartBit = 1, EndBit = 6 });
            commandListValue50.Add("Reserved (must be 0)");
            commandRangeValue50.Add(new Range() { StartBit = 7, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestDAC2Reg Register",
                BitRangeLabel = commandListValue50,
                BitRangeValue = commandRangeValue50,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });

            // Address 0x3B splits into ADC__Q at 1–4 and ADC__I at 5–8, four positions each.
            List<string> commandListValue51 = new List<string>();
            List<Range> commandRangeValue51 = new List<Range>();
            commandListValue51.Add("ADC__Q");
            commandRangeValue51.Add(new Range() { StartBit = 1, EndBit = 4 });
            commandListValue51.Add("ADC__I");
            commandRangeValue51.Add(new Range() { StartBit = 5, EndBit = 8 });

            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestADCReg Register",
                BitRangeLabel = commandListValue51,
                BitRangeValue = commandRangeValue51,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = false
            });
            // Addresses 0x3C through 0x3F are four reserved entries that fill page 3 up to its
            // sixteenth slot. They keep the rule that the page number equals the address divided
            // by 16, and leave the counter at 0x40 when this method returns.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false
            });

            // Address 0x3D is reserved, with null field lists and IsReadEnabled false.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false
            });

            // Address 0x3E is reserved like its neighbours. Removing any one of these four entries
            // would not shift earlier addresses, but it would leave page 3 with fewer than sixteen
            // entries.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false
            });

            // Address 0x3F is the last entry, bringing the collection to 64 items at indices 0 to
            // 63. For every entry in this method, the index equals the Address value.
            m_RegisterCollection.Add(new RegisterModel
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false
            });
        }
    }
}
