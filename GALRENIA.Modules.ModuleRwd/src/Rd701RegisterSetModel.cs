/*
 * Builds, holds and persists an observable table of 56 register descriptors for a reader: eight
 * per page for pages 0 to 5 and for page 7, and none for page 6. Each descriptor has a byte
 * address, a page number, parallel lists of field labels and bit ranges, and flags that
 * RegisterModel consumers read. The constructor resolves its collaborators from the Unity
 * container, fills the collection once through LoadRegisterValues and then selects row 0.
 * Serialize and Deserialize write and read the collection followed by the selected row, so the two
 * must keep that order. Assigning either public property raises a notification through the base
 * class Notify.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// A view model whose public state is the register collection and the selected row index. The
    /// base constructor receives a fixed display title and the container. Both property setters
    /// call Notify with their own property name, so replacing the whole collection is announced the
    /// same way as a row change.
    /// </summary>
    public class Rd701RegisterSetModel : BaseModel, IRd701RegisterSetModel
    {
        /// <summary>
        /// Resolved once in the constructor under the registration name RwdProvider and then held
        /// for the model's lifetime. A registration with that exact name must exist in the
        /// container before this model is built, or the Resolve call fails and the constructor does
        /// not complete.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept after construction because CanExecuteCommand resolves NewProfileModel from it at
        /// every call, rather than holding one instance taken at construction time.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Backing store for RegisterCollection. LoadRegisterValues adds to this field directly,
        /// not through the property, so filling the table raises no property-change notification.
        /// The collection is created in the same constructor, so no outside handler can be attached
        /// to its collection-changed events while it is being filled.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RegisterModel> m_RegisterCollection;
        /// <summary>
        /// Index of the selected row in RegisterCollection. The setter stores any int without a
        /// range check, so -1 or a value past the last index (55 for the table built here) is kept
        /// as given.
        /// </summary>
        private int m_SelectedRow;

        /// <summary>
        /// Order matters here. The collection must exist before LoadRegisterValues adds to it.
        /// SelectedRow is set last, so its notification reports row 0 only after all 56 entries are
        /// in place.
        /// </summary>
        public Rd701RegisterSetModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("RD701 Register Set (RC632)", container)
        {
            m_container = container;
            // Hands the same container to RegisterControl through its Container member before any
            // register entry is created.
            RegisterControl.Container = container;
            m_eventAggregator = eventAggregator;
            // This is a named resolution: Unity looks up the IProvider registration keyed by the
            // string RwdProvider, not the default unnamed registration.
            m_provider = container.Resolve<IProvider>("RwdProvider");
            
            // Each construction starts with a new, empty collection. A later Deserialize replaces
            // this instance through the RegisterCollection setter.
            m_RegisterCollection = new System.Collections.ObjectModel.ObservableCollection<RegisterModel>();

            // Adds the 56 fixed entries in address order; LoadRegisterValues describes the address
            // layout.
            LoadRegisterValues();

            // Assigned through the property so that Notify for SelectedRow fires. Row 0 is the
            // first entry, the page 0 Page Register at address 0x00.
            SelectedRow = 0;
        }
        /// <summary>
        /// Empty override of the BaseModel hook; calling it leaves the collection and the selection
        /// unchanged.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            formatter.Serialize(stream, RegisterCollection);
            // Written after the collection; Deserialize reads the two objects back in exactly this
            // order.
            formatter.Serialize(stream, SelectedRow);
        }

        /// <summary>
        /// Reads the two objects in the order Serialize wrote them. Each result is cast. A stream
        /// that does not hold an ObservableCollection of RegisterModel followed by a boxed int
        /// throws InvalidCastException. A null collection in the stream passes the cast and is
        /// stored as it is.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // Assigned through the property so the view is told the collection instance changed.
            // The entries built in the constructor are dropped, and the stream's entries replace
            // them, whatever their count or addresses.
            RegisterCollection = (System.Collections.ObjectModel.ObservableCollection<RegisterModel>)formatter.Deserialize(stream);
            // Unboxes the second object. Setting the row after the collection means the row index
            // is announced only once the new collection is already in place; a row value saved
            // against a longer table is not checked against the new count.
            SelectedRow = (int)formatter.Deserialize(stream);
        }

        /// <summary>
        /// The setter replaces the reference and notifies every time, even when the same instance
        /// or null is assigned; there is no equality or null check.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<RegisterModel> RegisterCollection
        {
            get { return m_RegisterCollection; }
            set 
            {
                m_RegisterCollection = value;
                Notify("RegisterCollection");
            }
        }

        /// <summary>
        /// The setter stores the value and notifies unconditionally, including when the new value
        /// equals the current one.
        /// </summary>
        public int SelectedRow
        {
            get { return m_SelectedRow; }
            set 
            {
                m_SelectedRow = value;
                Notify("SelectedRow");
            }
        }

        /// <summary>
        /// Command guard: it returns true only while the reader is open (ReaderOpen reads back
        /// inverted).
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // Resolved afresh on every call. How the container registers NewProfileModel decides
            // whether this is one shared instance or a new one each time, and so decides whose
            // ReaderOpen flag the guard sees.
            NewProfileModel newProfileModel = m_container.Resolve<NewProfileModel>();
            // The arg parameter is ignored; the result depends only on ReaderOpen.
            return !newProfileModel.ReaderOpen;
        }

        /// <summary>
        /// Builds every register descriptor in ascending address order. Each block creates two
        /// parallel lists in which index i of the label list and index i of the range list describe
        /// the same field, and then passes both lists to a new RegisterModel. Because the byte
        /// address is post-incremented once per entry, each Address equals PageNumber * 8 plus the
        /// entry's slot within the page. For example, the Control Register is slot 1 of page 1 and
        /// gets 1 * 8 + 1 = 0x09.
        /// </summary>
        private void LoadRegisterValues()
        {
            // Starts at 0x00 and advances by one at each Address = address++ below. The value
            // stored is the one before the increment, so the first entry gets 0x00 and address
            // then holds 0x01.
            byte address = 0x00;

            //Page Register
            List<string> pageRegLabel = new List<string>();
            // Bit numbers run from 1 to 8. In every block that has ranges, the fields follow one
            // another from bit 1 up to bit 8 with no gap or overlap, so the field widths of one
            // register always add up to 8. Here PageSelect is 3 bits (1-3, values 0 to 7), the
            // reserved field is 4 bits (4-7) and UsePageSelect is 1 bit (8): 3 + 4 + 1 = 8.
            List<Range> pageRegValue = new List<Range>();
            pageRegLabel.Add("PageSelect");
            pageRegValue.Add(new Range { StartBit = 1, EndBit = 3 });
            pageRegLabel.Add("Reserved (must be 0)");
            pageRegValue.Add(new Range { StartBit = 4, EndBit = 7 });
            pageRegLabel.Add("UsePageSelect");
            pageRegValue.Add(new Range { StartBit = 8, EndBit = 8});

            // Page 0, address 0x00. Every page 0 and page 1 entry has IsEEPROMAccessEnabled false.
            // Only the seven Page Register entries set IsShowBitNamesChecked explicitly, each to
            // false; every other entry leaves it at RegisterModel's default.
            RegisterModel pageRegModel = new RegisterModel()
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Page Register",
                BitRangeLabel = pageRegLabel,
                BitRangeValue = pageRegValue,                
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = true,
            };

            // Entries are appended in address order, so for indexes 0 to 47 an entry's position in
            // the collection equals its Address (0x00 to 0x2F).
            m_RegisterCollection.Add(pageRegModel);


            //Command Register
            List<string> commandRegLabel = new List<string>();
            // A field's width is EndBit - StartBit + 1. Command spans bits 1 to 6, so it is 6 bits
            // wide and holds 0 to 63; bit 7 is reserved and bit 8 is a single flag.
            List<Range> commandRegValue = new List<Range>();
            commandRegLabel.Add("Command");
            commandRegValue.Add(new Range { StartBit = 1, EndBit = 6 });
            commandRegLabel.Add("Reserved (must be 0)");
            commandRegValue.Add(new Range { StartBit = 7, EndBit = 7 });
            commandRegLabel.Add("InterfaceDetectBusy");
            commandRegValue.Add(new Range { StartBit = 8, EndBit = 8 });

            // Page 0, address 0x01. The flags match the Page Register entry: read enabled, EEPROM
            // access disabled, EEPROM shown.
            RegisterModel commandRegModel = new RegisterModel()
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Command Register",
                BitRangeLabel = commandRegLabel,
                BitRangeValue = commandRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(commandRegModel);

            //FIFO Data Register
            List<string> fifoDataRegLabel = new List<string>();
            // A single field spans all eight bits (1-8), so the whole byte is one value from 0 to
            // 255. The same one-field pattern is used for CollPos, TimerValue, both CRCResult
            // bytes, ModWidth, ModWidthSOF, BitPhase, RxWait, both CRCPreset bytes, TimeSlotPeriod
            // and TimerReload.
            List<Range> fifoDataRegValue = new List<Range>();
            fifoDataRegLabel.Add("FIFOData");
            fifoDataRegValue.Add(new Range { StartBit = 1, EndBit = 8 });

            // Page 0, address 0x02. This entry and the later non-page entries do not set
            // IsShowBitNamesChecked.
            RegisterModel fifoDataRegModel = new RegisterModel()
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "FIFOData Register",
                BitRangeLabel = fifoDataRegLabel,
                BitRangeValue = fifoDataRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(fifoDataRegModel);

            //PrimaryStatus Register
            List<string> primStatusRegLabel = new List<string>();
            // Six fields: four single-bit flags in bits 1 to 4, a 3-bit ModemState in bits 5 to 7
            // (values 0 to 7) and a reserved bit 8, for 1 + 1 + 1 + 1 + 3 + 1 = 8.
            List<Range> primStatusRegValue = new List<Range>();
            primStatusRegLabel.Add("LoAlert");
            primStatusRegValue.Add(new Range { StartBit = 1, EndBit = 1});
            primStatusRegLabel.Add("HiAlert");
            primStatusRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            primStatusRegLabel.Add("Err");
            primStatusRegValue.Add(new Range { StartBit = 3, EndBit = 3 });
            primStatusRegLabel.Add("Irq");
            primStatusRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            primStatusRegLabel.Add("ModemState");
            primStatusRegValue.Add(new Range { StartBit = 5, EndBit = 7 });
            primStatusRegLabel.Add("Reserved (must be 0)");
            primStatusRegValue.Add(new Range { StartBit = 8, EndBit = 8 });

            // Page 0, address 0x03.
            RegisterModel primStatusRegModel = new RegisterModel()
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "PrimaryStatus Register",
                BitRangeLabel = primStatusRegLabel,
                BitRangeValue = primStatusRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(primStatusRegModel);

            //FIFOLength Register
            List<string> fifoLengthRegLabel = new List<string>();
            // FIFOLength takes seven bits (1-7), so it holds 0 to 127; bit 8 is a one-bit reserved
            // field.
            List<Range> fifoLengthRegValue = new List<Range>();
            fifoLengthRegLabel.Add("FIFOLength");
            fifoLengthRegValue.Add(new Range { StartBit = 1, EndBit = 7 });
            fifoLengthRegLabel.Add("Reserved (must be 0)");
            fifoLengthRegValue.Add(new Range { StartBit = 8, EndBit = 8 });


            // Page 0, address 0x04. It is read enabled and has no EEPROM access, like the other
            // page 0 entries.
            RegisterModel  fifoLengthRegModel = new RegisterModel()
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "FIFOLength Register",
                BitRangeLabel = fifoLengthRegLabel,
                BitRangeValue = fifoLengthRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(fifoLengthRegModel);

            //SecondaryStatus Register
            List<string> secStatusRegLabel = new List<string>();
            // RxLastBits is 3 bits (values 0 to 7). Bits 4 and 5 form a single 2-bit reserved
            // field, so one reserved label covers two bits here. The last three bits are separate
            // single-bit flags.
            List<Range> secStatusRegValue = new List<Range>();
            secStatusRegLabel.Add("RxLastBits");
            secStatusRegValue.Add(new Range { StartBit = 1, EndBit = 3 });
            secStatusRegLabel.Add("Reserved (must be 0)");
            secStatusRegValue.Add(new Range { StartBit = 4, EndBit = 5 });
            secStatusRegLabel.Add("CRCReady");
            secStatusRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            secStatusRegLabel.Add("E2Ready");
            secStatusRegValue.Add(new Range { StartBit = 7, EndBit = 7 });
            secStatusRegLabel.Add("TRunning");
            secStatusRegValue.Add(new Range { StartBit = 8, EndBit = 8 });


            // Page 0, address 0x05.
            RegisterModel secStatusRegModel = new RegisterModel()
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "SecondaryStatus Register",
                BitRangeLabel = secStatusRegLabel,
                BitRangeValue = secStatusRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(secStatusRegModel);

            //InterruptEn Register
            List<string> interruptEnRegLabel = new List<string>();
            // Eight single-bit fields, one per bit number, with bit 7 reserved. The InterruptRq
            // entry that follows repeats this layout with different labels.
            List<Range> interruptEnRegValue = new List<Range>();
            interruptEnRegLabel.Add("LoAlertIEn");
            interruptEnRegValue.Add(new Range { StartBit = 1, EndBit = 1 });
            interruptEnRegLabel.Add("HiAlertIEn");
            interruptEnRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            interruptEnRegLabel.Add("IdleIEn");
            interruptEnRegValue.Add(new Range { StartBit = 3, EndBit = 3 });
            interruptEnRegLabel.Add("RxIEn");
            interruptEnRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            interruptEnRegLabel.Add("TxIEn");
            interruptEnRegValue.Add(new Range { StartBit = 5, EndBit = 5 });
            interruptEnRegLabel.Add("TimerIEn");
            interruptEnRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            interruptEnRegLabel.Add("Reserved (must be 0)");
            interruptEnRegValue.Add(new Range { StartBit = 7, EndBit = 7 });
            interruptEnRegLabel.Add("SetIEn");
            interruptEnRegValue.Add(new Range { StartBit = 8, EndBit = 8 });


            // Page 0, address 0x06.
            RegisterModel interruptEnRegModel = new RegisterModel()
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "InterruptEn Register",
                BitRangeLabel = interruptEnRegLabel,
                BitRangeValue = interruptEnRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(interruptEnRegModel);

            //InterruptRq Register
            List<string> interruptRqRegLabel = new List<string>();
            // Uses the same bit positions as InterruptEn, so label i in both lists refers to the
            // same bit number. For example, index 3 is RxIEn in one list and RxIRq in the other,
            // and both are bit 4.
            List<Range> interruptRqRegValue = new List<Range>();
            interruptRqRegLabel.Add("LoAlertIRq");
            interruptRqRegValue.Add(new Range { StartBit = 1, EndBit = 1 });
            interruptRqRegLabel.Add("HiAlertIRq");
            interruptRqRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            interruptRqRegLabel.Add("IdleIRq");
            interruptRqRegValue.Add(new Range { StartBit = 3, EndBit = 3 });
            interruptRqRegLabel.Add("RxIRq");
            interruptRqRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            interruptRqRegLabel.Add("TxIRq");
            interruptRqRegValue.Add(new Range { StartBit = 5, EndBit = 5 });
            interruptRqRegLabel.Add("TimerIRq");
            interruptRqRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            interruptRqRegLabel.Add("Reserved (must be 0)");
            interruptRqRegValue.Add(new Range { StartBit = 7, EndBit = 7 });
            interruptRqRegLabel.Add("SetIRq");
            interruptRqRegValue.Add(new Range { StartBit = 8, EndBit = 8 });


            // Address 0x07, the last slot of page 0. The next entry, at 0x08, starts page 1.
            RegisterModel interruptRqRegModel = new RegisterModel()
            {
                PageNumber = 0,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "InterruptRq Register",
                BitRangeLabel = interruptRqRegLabel,
                BitRangeValue = interruptRqRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(interruptRqRegModel);

            //Page Register
            List<string> pageReg2Label = new List<string>();
            // Same layout as the page 0 Page Register. A fresh pair of lists is built here rather
            // than reusing the earlier ones, so no two entries share a list instance.
            List<Range> pageReg2Value = new List<Range>();
            pageReg2Label.Add("PageSelect");
            pageReg2Value.Add(new Range { StartBit = 1, EndBit = 3 });
            pageReg2Label.Add("Reserved (must be 0)");
            pageReg2Value.Add(new Range { StartBit = 4, EndBit = 7 });
            pageReg2Label.Add("UsePageSelect");
            pageReg2Value.Add(new Range { StartBit = 8, EndBit = 8 });

            // Address 0x08 = page 1 * 8 + slot 0. Every populated page starts with a Page Register
            // in slot 0, at 0x00, 0x08, 0x10, 0x18, 0x20, 0x28 and 0x38.
            RegisterModel pageReg2Model = new RegisterModel()
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Page Register",
                BitRangeLabel = pageReg2Label,
                BitRangeValue = pageReg2Value,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(pageReg2Model);

            //Control Register
            List<string> controlRegLabel = new List<string>();
            // Six single-bit fields in bits 1 to 6, followed by one 2-bit reserved field covering
            // bits 7 and 8.
            List<Range> controlRegValue = new List<Range>();
            controlRegLabel.Add("FlushFIFO");
            controlRegValue.Add(new Range { StartBit = 1, EndBit = 1 });
            controlRegLabel.Add("TStartNow");
            controlRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            controlRegLabel.Add("TStopNow");
            controlRegValue.Add(new Range { StartBit = 3, EndBit = 3 });
            controlRegLabel.Add("Crypto1On");
            controlRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            controlRegLabel.Add("PowerDown");
            controlRegValue.Add(new Range { StartBit = 5, EndBit = 5 });
            controlRegLabel.Add("StandBy");
            controlRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            controlRegLabel.Add("Reserved (must be 0)");
            controlRegValue.Add(new Range { StartBit = 7, EndBit = 8 });

            // Page 1, address 0x09. Like page 0, page 1 keeps EEPROM access disabled on every
            // entry.
            RegisterModel controlRegModel = new RegisterModel()
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Control Register",
                BitRangeLabel = controlRegLabel,
                BitRangeValue = controlRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(controlRegModel);

            //ErrorFlag Register
            List<string> errorFlagRegLabel = new List<string>();
            // Seven single-bit flags in bits 1 to 7 and a reserved bit 8; each field has a width
            // of exactly one.
            List<Range> errorFlagRegValue = new List<Range>();
            errorFlagRegLabel.Add("CollErr");
            errorFlagRegValue.Add(new Range { StartBit = 1, EndBit = 1 });
            errorFlagRegLabel.Add("ParityErr");
            errorFlagRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            errorFlagRegLabel.Add("FramingErr");
            errorFlagRegValue.Add(new Range { StartBit = 3, EndBit = 3 });
            errorFlagRegLabel.Add("CRCErr");
            errorFlagRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            errorFlagRegLabel.Add("FIFOOvfl");
            errorFlagRegValue.Add(new Range { StartBit = 5, EndBit = 5 });
            errorFlagRegLabel.Add("AccessErr");
            errorFlagRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            errorFlagRegLabel.Add("KeyErr");
            errorFlagRegValue.Add(new Range { StartBit = 7, EndBit = 7 });
            errorFlagRegLabel.Add("Reserved (must be 0)");
            errorFlagRegValue.Add(new Range { StartBit = 8, EndBit = 8 });

            // Page 1, address 0x0A.
            RegisterModel errorFlagRegModel = new RegisterModel()
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ErrorFlag Register",
                BitRangeLabel = errorFlagRegLabel,
                BitRangeValue = errorFlagRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(errorFlagRegModel);

            //CollPos Register
            List<string> collPosRegLabel = new List<string>();
            List<Range> collPosRegValue = new List<Range>();
            collPosRegLabel.Add("CollPos");
            collPosRegValue.Add(new Range { StartBit = 1, EndBit = 8 });

            // Page 1, address 0x0B; a single full-byte field.
            RegisterModel collPosRegModel = new RegisterModel()
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CollPos Register",
                BitRangeLabel = collPosRegLabel,
                BitRangeValue = collPosRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(collPosRegModel);

            //TimerValue Register
            List<string> timerValRegLabel = new List<string>();
            List<Range> timerValRegValue = new List<Range>();
            timerValRegLabel.Add("TimerValue");
            timerValRegValue.Add(new Range { StartBit = 1, EndBit = 8 });
            

            // Page 1, address 0x0C.
            RegisterModel timerValRegModel = new RegisterModel()
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TimerValue Register",
                BitRangeLabel = timerValRegLabel,
                BitRangeValue = timerValRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(timerValRegModel);

            //CRCResultLSB Register
            List<string> crcResultLsbRegLabel = new List<string>();
            List<Range> crcResultLsbRegValue = new List<Range>();
            crcResultLsbRegLabel.Add("CRCResultLSB");
            crcResultLsbRegValue.Add(new Range { StartBit = 1, EndBit = 8 });
            
            // Page 1, address 0x0D. This is the low byte of a pair whose high byte follows at the
            // next address.
            RegisterModel crcResultLsbRegModel = new RegisterModel()
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CRCResultLSB Register",
                BitRangeLabel = crcResultLsbRegLabel,
                BitRangeValue = crcResultLsbRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(crcResultLsbRegModel);

            //CRCResultMSB Register
            List<string> crcResultMsbRegLabel = new List<string>();
            List<Range> crcResultMsbRegValue = new List<Range>();
            crcResultMsbRegLabel.Add("CRCResultMSB");
            crcResultMsbRegValue.Add(new Range { StartBit = 1, EndBit = 8 });
            
            // Address 0x0E. The LSB and MSB bytes are separate single-byte entries at consecutive
            // addresses; nothing here combines them into one 16-bit value.
            RegisterModel crcResultMsbRegModel = new RegisterModel()
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CRCResultMSB Register",
                BitRangeLabel = crcResultMsbRegLabel,
                BitRangeValue = crcResultMsbRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(crcResultMsbRegModel);


            //BitFraming Register
            List<string> bitFramingRegLabel = new List<string>();
            // Two 3-bit fields, TXLastBits (1-3) and RxAlign (5-7), each holding 0 to 7, are
            // separated by the single reserved bits 4 and 8.
            List<Range> bitFramingRegValue = new List<Range>();
            bitFramingRegLabel.Add("TXLastBits");
            bitFramingRegValue.Add(new Range { StartBit = 1, EndBit = 3 });
            bitFramingRegLabel.Add("Reserved (must be 0)");
            bitFramingRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            bitFramingRegLabel.Add("RxAlign");
            bitFramingRegValue.Add(new Range { StartBit = 5, EndBit = 7 });
            // The trailing space makes this label differ, as a string, from the reserved label at
            // index 1 of the same list.
            bitFramingRegLabel.Add("Reserved (must be 0) ");
            bitFramingRegValue.Add(new Range { StartBit = 8, EndBit = 8 });

            // Page 1, address 0x0F, the last slot of page 1.
            RegisterModel bitFrmaingRegModel = new RegisterModel()
            {
                PageNumber = 1,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "BitFraming Register",
                BitRangeLabel = bitFramingRegLabel,
                BitRangeValue = bitFramingRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(bitFrmaingRegModel);

            //Page Register
            List<string> pageReg3Label = new List<string>();
            List<Range> pageReg3Value = new List<Range>();
            pageReg3Label.Add("PageSelect");
            pageReg3Value.Add(new Range { StartBit = 1, EndBit = 3 });
            pageReg3Label.Add("Reserved (must be 0)");
            pageReg3Value.Add(new Range { StartBit = 4, EndBit = 7 });
            pageReg3Label.Add("UsePageSelect");
            pageReg3Value.Add(new Range { StartBit = 8, EndBit = 8 });


            // Page 2, address 0x10. From here through page 5, IsEEPROMAccessEnabled is true for
            // every entry except the reserved placeholders.
            RegisterModel pageReg3Model = new RegisterModel()
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Page Register",
                BitRangeLabel = pageReg3Label,
                BitRangeValue = pageReg3Value,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(pageReg3Model);

            //TxControl Register
            List<string> txControlRegLabel = new List<string>();
            // Five single-bit fields (1-5), a 2-bit ModulatorSource (6-7, values 0 to 3) and a
            // reserved bit 8: 5 + 2 + 1 = 8.
            List<Range> txControlRegValue = new List<Range>();
            txControlRegLabel.Add("Tx1RFEn");
            txControlRegValue.Add(new Range { StartBit = 1, EndBit = 1 });
            txControlRegLabel.Add("Tx2RFEn");
            txControlRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            txControlRegLabel.Add("Tx2CW");
            txControlRegValue.Add(new Range { StartBit = 3, EndBit = 3 });
            txControlRegLabel.Add("Tx2Inv");
            txControlRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            txControlRegLabel.Add("Force100ASK");
            txControlRegValue.Add(new Range { StartBit = 5, EndBit = 5 });
            txControlRegLabel.Add("ModulatorSource");
            txControlRegValue.Add(new Range { StartBit = 6, EndBit = 7 });
            txControlRegLabel.Add("Reserved (must be 0)");
            txControlRegValue.Add(new Range { StartBit = 8, EndBit = 8 });

            // Page 2, address 0x11.
            RegisterModel txControlRegModel = new RegisterModel()
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TxControl Register",
                BitRangeLabel = txControlRegLabel,
                BitRangeValue = txControlRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(txControlRegModel);

            //CWConductance Register
            List<string> cwConductanceRegLabel = new List<string>();
            // GsCfgCW is 6 bits (1-6), holding 0 to 63; bits 7 and 8 form a 2-bit reserved field.
            List<Range> cwConductanceRegValue = new List<Range>();
            cwConductanceRegLabel.Add("GsCfgCW");
            cwConductanceRegValue.Add(new Range { StartBit = 1, EndBit = 6 });
            cwConductanceRegLabel.Add("Reserved (must be 0)");
            cwConductanceRegValue.Add(new Range { StartBit = 7, EndBit = 8 });
         

            // Page 2, address 0x12.
            RegisterModel cwConductanceRegModel = new RegisterModel()
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CWConductance Register",
                BitRangeLabel = cwConductanceRegLabel,
                BitRangeValue = cwConductanceRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(cwConductanceRegModel);

            //ModConductance Register
            List<string> modConductanceRegLabel = new List<string>();
            // Same shape as the CWConductance entry: a 6-bit field (0 to 63) followed by two
            // reserved bits.
            List<Range> modConductanceRegValue = new List<Range>();
            modConductanceRegLabel.Add("GsCfgMod");
            modConductanceRegValue.Add(new Range { StartBit = 1, EndBit = 6});
            modConductanceRegLabel.Add("Reserved (must be 0)");
            modConductanceRegValue.Add(new Range { StartBit = 7, EndBit = 8 });


            // Page 2, address 0x13.
            RegisterModel modConductanceRegModel = new RegisterModel()
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ModConductance Register",
                BitRangeLabel = modConductanceRegLabel,
                BitRangeValue = modConductanceRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(modConductanceRegModel);

            //CoderControl Register
            List<string> coderControlRegLabel = new List<string>();
            // TxCoding and CoderRate are 3 bits each (bits 1-3 and 4-6), each holding 0 to 7. Bit
            // 7 is reserved and bit 8 is a single flag.
            List<Range> coderControlRegValue = new List<Range>();
            coderControlRegLabel.Add("TxCoding");
            coderControlRegValue.Add(new Range { StartBit = 1, EndBit = 3});
            coderControlRegLabel.Add("CoderRate");
            coderControlRegValue.Add(new Range { StartBit = 4, EndBit = 6});
            coderControlRegLabel.Add("Reserved (must be 0)");
            coderControlRegValue.Add(new Range { StartBit = 7, EndBit = 7});
            coderControlRegLabel.Add("SendOnePulse");
            coderControlRegValue.Add(new Range { StartBit = 8, EndBit = 8 });
           

            // Page 2, address 0x14.
            RegisterModel coderControlRegModel = new RegisterModel()
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CoderControl Register",
                BitRangeLabel = coderControlRegLabel,
                BitRangeValue = coderControlRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(coderControlRegModel);

            //ModWidth Register
            List<string> modWidthRegLabel = new List<string>();
            List<Range> modWidthRegValue = new List<Range>();
            modWidthRegLabel.Add("ModWidth");
            modWidthRegValue.Add(new Range { StartBit = 1, EndBit = 8 });
          
            // Page 2, address 0x15; a single full-byte field.
            RegisterModel modWidthRegModel = new RegisterModel()
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ModWidth Register",
                BitRangeLabel = modWidthRegLabel,
                BitRangeValue = modWidthRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(modWidthRegModel);

            //ModWidthSOF Register
            List<string> modWidthSofRegLabel = new List<string>();
            List<Range> modWidthSofRegValue = new List<Range>();
            modWidthSofRegLabel.Add("ModWidthSOF");
            modWidthSofRegValue.Add(new Range { StartBit = 1, EndBit = 8 });
           
            // Page 2, address 0x16.
            RegisterModel modWidthSofRegModel = new RegisterModel()
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ModWidthSOF Register",
                BitRangeLabel = modWidthSofRegLabel,
                BitRangeValue = modWidthSofRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(modWidthSofRegModel);

            //TypeBFraming Register
            List<string> typeBFramingRegLabel = new List<string>();
            // Five fields with no reserved bits: SOFWidth is 2 bits, CharSpacing is 3 bits, then
            // three single bits, for 2 + 3 + 1 + 1 + 1 = 8.
            List<Range> typeBFramingRegValue = new List<Range>();
            typeBFramingRegLabel.Add("SOFWidth");
            typeBFramingRegValue.Add(new Range { StartBit = 1, EndBit = 2});
            typeBFramingRegLabel.Add("CharSpacing");
            typeBFramingRegValue.Add(new Range { StartBit = 3, EndBit = 5});
            typeBFramingRegLabel.Add("EOFWidth");
            typeBFramingRegValue.Add(new Range { StartBit = 6, EndBit = 6});
            typeBFramingRegLabel.Add("NoTxEOF");
            typeBFramingRegValue.Add(new Range { StartBit = 7, EndBit = 7});
            typeBFramingRegLabel.Add("NoTxSOF");
            typeBFramingRegValue.Add(new Range { StartBit = 8, EndBit = 8});


            // Address 0x17, the last slot of page 2.
            RegisterModel typeBFramingRegModel = new RegisterModel()
            {
                PageNumber = 2,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TypeBFraming Register",
                BitRangeLabel = typeBFramingRegLabel,
                BitRangeValue = typeBFramingRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(typeBFramingRegModel);

            //Page Register
            List<string> pageReg4Label = new List<string>();
            List<Range> pageReg4Value = new List<Range>();
            pageReg4Label.Add("PageSelect");
            pageReg4Value.Add(new Range { StartBit = 1, EndBit = 3 });
            pageReg4Label.Add("Reserved (must be 0)");
            pageReg4Value.Add(new Range { StartBit = 4, EndBit = 7 });
            pageReg4Label.Add("UsePageSelect");
            pageReg4Value.Add(new Range { StartBit = 8, EndBit = 8 });

            // Page 3, address 0x18 = 3 * 8.
            RegisterModel pageReg4Model = new RegisterModel()
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Page Register",
                BitRangeLabel = pageReg4Label,
                BitRangeValue = pageReg4Value,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(pageReg4Model);

            //RxControl1 Register
            List<string> rxControl1RegLabel = new List<string>();
            // No reserved field: Gain is 2 bits, LPOff 1 bit, ISOSelection 2 bits and SubCPulses 3
            // bits (values 0 to 7), for 2 + 1 + 2 + 3 = 8.
            List<Range> rxControl1RegValue = new List<Range>();
            rxControl1RegLabel.Add("Gain");
            rxControl1RegValue.Add(new Range { StartBit = 1, EndBit = 2 });
            rxControl1RegLabel.Add("LPOff");
            rxControl1RegValue.Add(new Range { StartBit = 3, EndBit = 3});
            rxControl1RegLabel.Add("ISOSelection");
            rxControl1RegValue.Add(new Range { StartBit = 4, EndBit = 5 });
            rxControl1RegLabel.Add("SubCPulses");
            rxControl1RegValue.Add(new Range { StartBit = 6, EndBit = 8 });
           
            // Page 3, address 0x19.
            RegisterModel rxControl1RegModel = new RegisterModel()
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "RxControl1 Register",
                BitRangeLabel = rxControl1RegLabel,
                BitRangeValue = rxControl1RegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(rxControl1RegModel);

            //DecoderControl Register
            List<string> decoderControlRegLabel = new List<string>();
            // Bits 2 and 8 are both reserved, and both use the identical label string, so labels
            // are not unique within this list. Only the shared index pairs a label with its range.
            List<Range> decoderControlRegValue = new List<Range>();
            decoderControlRegLabel.Add("RxCoding");
            decoderControlRegValue.Add(new Range { StartBit = 1, EndBit = 1});
            decoderControlRegLabel.Add("Reserved (must be 0)");
            decoderControlRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            decoderControlRegLabel.Add("RxInvert");
            decoderControlRegValue.Add(new Range { StartBit = 3, EndBit = 3 });
            decoderControlRegLabel.Add("RxFraming");
            decoderControlRegValue.Add(new Range { StartBit = 4, EndBit = 5 });
            decoderControlRegLabel.Add("ZeroAfterColl");
            decoderControlRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            decoderControlRegLabel.Add("RxMultiple");
            decoderControlRegValue.Add(new Range { StartBit = 7, EndBit = 7 });
            decoderControlRegLabel.Add("Reserved (must be 0)");
            decoderControlRegValue.Add(new Range { StartBit = 8, EndBit = 8 });
    

            // Page 3, address 0x1A.
            RegisterModel decoderControlRegModel = new RegisterModel()
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "DecoderControl Register",
                BitRangeLabel = decoderControlRegLabel,
                BitRangeValue = decoderControlRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(decoderControlRegModel);

            //BitPhase Register
            List<string> bitPhaseRegLabel = new List<string>();
            List<Range> bitPhaseRegValue = new List<Range>();
            bitPhaseRegLabel.Add("BitPhase");
            bitPhaseRegValue.Add(new Range { StartBit = 1, EndBit = 8 });

            // Page 3, address 0x1B; a single full-byte field.
            RegisterModel bitPhaseRegModel = new RegisterModel()
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "BitPhase Register",
                BitRangeLabel = bitPhaseRegLabel,
                BitRangeValue = bitPhaseRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(bitPhaseRegModel);

            //RxThreshold Register
            List<string> rxThresholdRegLabel = new List<string>();
            // Two 4-bit fields, CollLevel (1-4) and MinLevel (5-8), each holding 0 to 15.
            List<Range> rxThresholdRegValue = new List<Range>();
            rxThresholdRegLabel.Add("CollLevel");
            rxThresholdRegValue.Add(new Range { StartBit = 1, EndBit = 4});
            rxThresholdRegLabel.Add("MinLevel");
            rxThresholdRegValue.Add(new Range { StartBit = 5, EndBit = 8});

            // Page 3, address 0x1C.
            RegisterModel rxThresholdRegModel = new RegisterModel()
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "RxThreshold Register",
                BitRangeLabel = rxThresholdRegLabel,
                BitRangeValue = rxThresholdRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(rxThresholdRegModel);

            //BPSKDemodulation Register
            List<string> bpskDemodulationRegLabel = new List<string>();
            // TauB and TauD are 2 bits each (values 0 to 3), followed by four single-bit fields.
            // No bit is reserved.
            List<Range> bpskDemodulationRegValue = new List<Range>();
            bpskDemodulationRegLabel.Add("TauB");
            bpskDemodulationRegValue.Add(new Range { StartBit = 1, EndBit = 2});
            bpskDemodulationRegLabel.Add("TauD");
            bpskDemodulationRegValue.Add(new Range { StartBit = 3, EndBit = 4});
            bpskDemodulationRegLabel.Add("FilterAmpDet");
            bpskDemodulationRegValue.Add(new Range { StartBit = 5, EndBit = 5 });
            bpskDemodulationRegLabel.Add("NoRxEOF");
            bpskDemodulationRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            bpskDemodulationRegLabel.Add("NoRxEGT");
            bpskDemodulationRegValue.Add(new Range { StartBit = 7, EndBit = 7 });
            bpskDemodulationRegLabel.Add("NoRxSOF");
            bpskDemodulationRegValue.Add(new Range { StartBit = 8, EndBit = 8});

            // Page 3, address 0x1D.
            RegisterModel bpskDemodulationRegModel = new RegisterModel()
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "BPSKDemodulation Register",
                BitRangeLabel = bpskDemodulationRegLabel,
                BitRangeValue = bpskDemodulationRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(bpskDemodulationRegModel);

            //RxControl2 Register
            List<string> rxControl2RegLabel = new List<string>();
            // DecoderSource is 2 bits (values 0 to 3), a 4-bit reserved field covers bits 3 to 6,
            // and RxAutoPd and RxClkSell are single bits 7 and 8.
            List<Range> rxControl2RegValue = new List<Range>();
            rxControl2RegLabel.Add("DecoderSource");
            rxControl2RegValue.Add(new Range { StartBit = 1, EndBit = 2});
            rxControl2RegLabel.Add("Reserved (must be 0)");
            rxControl2RegValue.Add(new Range { StartBit = 3, EndBit = 6});
            rxControl2RegLabel.Add("RxAutoPd");
            rxControl2RegValue.Add(new Range { StartBit = 7, EndBit = 7 });
            rxControl2RegLabel.Add("RxClkSell");
            rxControl2RegValue.Add(new Range { StartBit = 8, EndBit = 8 });


            // Page 3, address 0x1E.
            RegisterModel rxControl2RegModel = new RegisterModel()
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "RxControl2 Register",
                BitRangeLabel = rxControl2RegLabel,
                BitRangeValue = rxControl2RegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(rxControl2RegModel);

            //ClockQControl Register
            List<string> clockQControlRegLabel = new List<string>();
            // ClkQDelay is 5 bits (1-5), holding 0 to 31. The trailing comma inside this
            // initializer is allowed by C# and has no effect.
            List<Range> clockQControlRegValue = new List<Range>();
            clockQControlRegLabel.Add("ClkQDelay");
            clockQControlRegValue.Add(new Range { StartBit = 1, EndBit = 5, });
            clockQControlRegLabel.Add("Reserved (must be 0)");
            clockQControlRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            clockQControlRegLabel.Add("ClkQCalib");
            clockQControlRegValue.Add(new Range { StartBit = 7, EndBit = 7});
            clockQControlRegLabel.Add("ClkQ180Deg");
            clockQControlRegValue.Add(new Range { StartBit = 8, EndBit = 8});

            // Address 0x1F, the last slot of page 3.
            RegisterModel clockQControlRegModel = new RegisterModel()
            {
                PageNumber = 3,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ClockQControl Register",
                BitRangeLabel = clockQControlRegLabel,
                BitRangeValue = clockQControlRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(clockQControlRegModel);

            //Page Register
            List<string> pageReg5Label = new List<string>();
            List<Range> pageReg5Value = new List<Range>();
            pageReg5Label.Add("PageSelect");
            pageReg5Value.Add(new Range { StartBit = 1, EndBit = 3 });
            pageReg5Label.Add("Reserved (must be 0)");
            pageReg5Value.Add(new Range { StartBit = 4, EndBit = 7 });
            pageReg5Label.Add("UsePageSelect");
            pageReg5Value.Add(new Range { StartBit = 8, EndBit = 8});

            // Page 4, address 0x20 = 4 * 8.
            RegisterModel pageReg5Model = new RegisterModel()
            {
                PageNumber = 4,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Page Register",
                BitRangeLabel = pageReg5Label,
                BitRangeValue = pageReg5Value,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(pageReg5Model);

            //RxWait Register
            List<string> rxWaitRegLabel = new List<string>();
            List<Range> rxWaitRegValue = new List<Range>();
            rxWaitRegLabel.Add("RxWait");
            rxWaitRegValue.Add(new Range { StartBit = 1, EndBit = 8 });
        
            // Page 4, address 0x21; a single full-byte field.
            RegisterModel rxWaitRegModel = new RegisterModel()
            {
                PageNumber = 4,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "RxWait Register",
                BitRangeLabel = rxWaitRegLabel,
                BitRangeValue = rxWaitRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(rxWaitRegModel);

            //ChannelRedundancy Register
            List<string> channelRedundancyRegLabel = new List<string>();
            // Six single-bit fields in bits 1 to 6, followed by a 2-bit reserved field covering
            // bits 7 and 8.
            List<Range> channelRedundancyRegValue = new List<Range>();
            channelRedundancyRegLabel.Add("ParityEn");
            channelRedundancyRegValue.Add(new Range { StartBit = 1, EndBit = 1});
            channelRedundancyRegLabel.Add("ParityOdd");
            channelRedundancyRegValue.Add(new Range { StartBit = 2, EndBit = 2});
            channelRedundancyRegLabel.Add("TxCRCEn");
            channelRedundancyRegValue.Add(new Range { StartBit = 3, EndBit = 3});
            channelRedundancyRegLabel.Add("RxCRCEn");
            channelRedundancyRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            channelRedundancyRegLabel.Add("CRC8");
            channelRedundancyRegValue.Add(new Range { StartBit = 5, EndBit = 5 });
            channelRedundancyRegLabel.Add("CRC3309");
            channelRedundancyRegValue.Add(new Range { StartBit = 6, EndBit = 6 });
            channelRedundancyRegLabel.Add("Reserved (must be 0)");
            channelRedundancyRegValue.Add(new Range { StartBit = 7, EndBit = 8});

            // Page 4, address 0x22.
            RegisterModel channelRedundancyRegModel = new RegisterModel()
            {
                PageNumber = 4,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "ChannelRedundancy Register",
                BitRangeLabel = channelRedundancyRegLabel,
                BitRangeValue = channelRedundancyRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,               
            };

            m_RegisterCollection.Add(channelRedundancyRegModel);

            //CRCPresetLSB Register
            List<string> crcPresetLsbRegLabel = new List<string>();
            List<Range> crcPresetLsbRegValue = new List<Range>();
            crcPresetLsbRegLabel.Add("CRCPresetLSB");
            crcPresetLsbRegValue.Add(new Range { StartBit = 1, EndBit = 8 });

            // Page 4, address 0x23; the low byte of the CRC preset pair.
            RegisterModel crcPresetLsbRegModel = new RegisterModel()
            {
                PageNumber = 4,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CRCPresetLSB Register",
                BitRangeLabel = crcPresetLsbRegLabel,
                BitRangeValue = crcPresetLsbRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(crcPresetLsbRegModel);

            //CRCPresetMSB Register
            List<string> crcPresetMsbRegLabel = new List<string>();
            List<Range> crcPresetMsbRegValue = new List<Range>();
            crcPresetMsbRegLabel.Add("CRCPresetMSB");
            crcPresetMsbRegValue.Add(new Range { StartBit = 1, EndBit = 8});

            // Address 0x24; the high byte, kept as its own entry like the CRCResult pair on page
            // 1.
            RegisterModel crcPresetMsbRegModel = new RegisterModel()
            {
                PageNumber = 4,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "CRCPresetMSB Register",
                BitRangeLabel = crcPresetMsbRegLabel,
                BitRangeValue = crcPresetMsbRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(crcPresetMsbRegModel);

            //TimeSlotPeriod Register
            List<string> timeslotPeriodRegLabel = new List<string>();
            List<Range> timeslotPeriodRegValue = new List<Range>();
            timeslotPeriodRegLabel.Add("TimeSlotPeriod");
            timeslotPeriodRegValue.Add(new Range { StartBit = 1, EndBit = 8 });

            // Page 4, address 0x25. The MFOutSelect entry that follows carries a separately
            // labelled TimeSlotPeriodMSB field in its bit 5.
            RegisterModel timeslotPeriodRegModel = new RegisterModel()
            {
                PageNumber = 4,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TimeSlotPeriod Register",
                BitRangeLabel = timeslotPeriodRegLabel,
                BitRangeValue = timeslotPeriodRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(timeslotPeriodRegModel);

            //MFOutSelect Register
            List<string> mfOutSelectRegLabel = new List<string>();
            // MFOutSelect is 3 bits (values 0 to 7), bit 4 is reserved, TimeSlotPeriodMSB is bit
            // 5, and bits 6 to 8 form a second, 3-bit reserved field.
            List<Range> mfOutSelectRegValue = new List<Range>();
            mfOutSelectRegLabel.Add("MFOutSelect");
            mfOutSelectRegValue.Add(new Range { StartBit = 1, EndBit = 3 });
            mfOutSelectRegLabel.Add("Reserved (must be 0)");
            mfOutSelectRegValue.Add(new Range { StartBit = 4, EndBit = 4 });
            mfOutSelectRegLabel.Add("TimeSlotPeriodMSB");
            mfOutSelectRegValue.Add(new Range { StartBit = 5, EndBit = 5 });
            // As in the BitFraming entry, the trailing space makes this reserved label differ, as
            // a string, from the one at index 1.
            mfOutSelectRegLabel.Add("Reserved (must be 0) ");
            mfOutSelectRegValue.Add(new Range { StartBit = 6, EndBit = 8 });


            // Page 4, address 0x26.
            RegisterModel mfOutSelectRegModel = new RegisterModel()
            {
                PageNumber = 4,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "MFOutSelect Register",
                BitRangeLabel = mfOutSelectRegLabel,
                BitRangeValue = mfOutSelectRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(mfOutSelectRegModel);

            //(Reserved)
            RegisterModel reserve35RegModel = new RegisterModel()
            {
                PageNumber = 4,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            // This placeholder still uses up an address, 0x27, which keeps page 4 at eight slots.
            // Its BitRangeLabel is null and its BitRangeValue is not assigned in the initializer,
            // so anything that walks an entry's lists must allow for that. IsControlsVisible,
            // IsReadEnabled and IsEEPROMAccessEnabled are all false.
            m_RegisterCollection.Add(reserve35RegModel);

            //Page Register
            List<string> pageReg6Label = new List<string>();
            List<Range> pageReg6Value = new List<Range>();
            pageReg6Label.Add("PageSelect");
            pageReg6Value.Add(new Range { StartBit = 1, EndBit = 3});
            pageReg6Label.Add("Reserved (must be 0)");
            pageReg6Value.Add(new Range { StartBit = 4, EndBit = 7 });
            pageReg6Label.Add("UsePageSelect");
            pageReg6Value.Add(new Range { StartBit = 8, EndBit = 8 });


            // Page 5, address 0x28 = 5 * 8.
            RegisterModel pageReg6Model = new RegisterModel()
            {
                PageNumber = 5,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Page Register",
                BitRangeLabel = pageReg6Label,
                BitRangeValue = pageReg6Value,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(pageReg6Model);

            //FIFOLevel Register
            List<string> fifoLevelRegLabel = new List<string>();
            // WaterLevel is 6 bits (1-6), holding 0 to 63; bits 7 and 8 are reserved.
            List<Range> fifoLevelRegValue = new List<Range>();
            fifoLevelRegLabel.Add("WaterLevel");
            fifoLevelRegValue.Add(new Range { StartBit = 1, EndBit = 6 });
            fifoLevelRegLabel.Add("Reserved (must be 0)");
            fifoLevelRegValue.Add(new Range { StartBit = 7, EndBit = 8});

            // Page 5, address 0x29.
            RegisterModel fifoLevelRegModel = new RegisterModel()
            {
                PageNumber = 5,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "FIFOLevel Register",
                BitRangeLabel = fifoLevelRegLabel,
                BitRangeValue = fifoLevelRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(fifoLevelRegModel);

            //TimerClock Register
            List<string> timerClockRegLabel = new List<string>();
            // TPreScaler is 5 bits (1-5, values 0 to 31), TAutoRestart is bit 6, and bits 7 and 8
            // are reserved.
            List<Range> timerClockRegValue = new List<Range>();
            timerClockRegLabel.Add("TPreScaler");
            timerClockRegValue.Add(new Range { StartBit = 1, EndBit = 5});
            timerClockRegLabel.Add("TAutoRestart");
            timerClockRegValue.Add(new Range { StartBit = 6, EndBit = 6});
            timerClockRegLabel.Add("Reserved (must be 0)");
            timerClockRegValue.Add(new Range { StartBit = 7, EndBit = 8 });

            // Page 5, address 0x2A.
            RegisterModel timerClockRegModel = new RegisterModel()
            {
                PageNumber = 5,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TimerClock Register",
                BitRangeLabel = timerClockRegLabel,
                BitRangeValue = timerClockRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(timerClockRegModel);

            //TimerControl Register
            List<string> timerControlRegLabel = new List<string>();
            // Four single-bit fields in bits 1 to 4, followed by a 4-bit reserved field covering
            // bits 5 to 8.
            List<Range> timerControlRegValue = new List<Range>();
            timerControlRegLabel.Add("TStartTxBegin");
            timerControlRegValue.Add(new Range { StartBit = 1, EndBit = 1});
            timerControlRegLabel.Add("TStartTxEnd");
            timerControlRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            timerControlRegLabel.Add("TStopRxBegin");
            timerControlRegValue.Add(new Range { StartBit = 3, EndBit = 3});
            timerControlRegLabel.Add("TStopRxEnd");
            timerControlRegValue.Add(new Range { StartBit = 4, EndBit = 4});
            timerControlRegLabel.Add("Reserved (must be 0)");
            timerControlRegValue.Add(new Range { StartBit = 5, EndBit = 8 });


            // Page 5, address 0x2B.
            RegisterModel timerControlRegModel = new RegisterModel()
            {
                PageNumber = 5,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TimerControl Register",
                BitRangeLabel = timerControlRegLabel,
                BitRangeValue = timerControlRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(timerControlRegModel);

            //TimerReload Register
            List<string> timerReloadRegLabel = new List<string>();
            List<Range> timerReloadRegValue = new List<Range>();
            timerReloadRegLabel.Add("TReloadValue");
            timerReloadRegValue.Add(new Range { StartBit = 1, EndBit = 8});
            
            // Page 5, address 0x2C; a single full-byte field.
            RegisterModel timerReloadRegModel = new RegisterModel()
            {
                PageNumber = 5,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TimerReload Register",
                BitRangeLabel = timerReloadRegLabel,
                BitRangeValue = timerReloadRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(timerReloadRegModel);

            //IRQPinConfig Register
            List<string> irqPinConfigRegLabel = new List<string>();
            // Two single-bit fields followed by a 6-bit reserved field covering bits 3 to 8, the
            // widest reserved field in the table.
            List<Range> irqPinConfigRegValue = new List<Range>();
            irqPinConfigRegLabel.Add("IRQPushPull");
            irqPinConfigRegValue.Add(new Range { StartBit = 1, EndBit = 1});
            irqPinConfigRegLabel.Add("IRQInv");
            irqPinConfigRegValue.Add(new Range { StartBit = 2, EndBit = 2 });
            irqPinConfigRegLabel.Add("Reserved (must be 0)");
            irqPinConfigRegValue.Add(new Range { StartBit = 3, EndBit = 8});


            // Page 5, address 0x2D.
            RegisterModel irqPinConfigRegModel = new RegisterModel()
            {
                PageNumber = 5,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "IRQPinConfig Register",
                BitRangeLabel = irqPinConfigRegLabel,
                BitRangeValue = irqPinConfigRegValue,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(irqPinConfigRegModel);

            //(Reserved)
            RegisterModel reserve57RegModel = new RegisterModel()
            {
                PageNumber = 5,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            // Placeholder at address 0x2E. This one sets both BitRangeLabel and BitRangeValue to
            // null explicitly, and has no controls, no reads and no EEPROM access.
            m_RegisterCollection.Add(reserve57RegModel);

            //(Reserved)
            RegisterModel reserve58RegModel = new RegisterModel()
            {
                PageNumber = 5,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            // Placeholder at address 0x2F, the last slot of page 5. After it, address holds 0x30.
            m_RegisterCollection.Add(reserve58RegModel);

            // Jumps from 0x30 to 0x38, so addresses 0x30 to 0x37 (page 6) get no entries and page
            // 7 starts at its own base, 7 * 8 = 56. From here on, an entry's collection index is
            // eight less than its Address; for example, index 48 holds 0x38.
            address = 0x38;

            //Page Register
            List<string> pageReg7Label = new List<string>();
            List<Range> pageReg7Value = new List<Range>();
            pageReg7Label.Add("PageSelect");
            pageReg7Value.Add(new Range { StartBit = 1, EndBit = 3});
            pageReg7Label.Add("Reserved (must be 0)");
            pageReg7Value.Add(new Range { StartBit = 4, EndBit = 7 });
            pageReg7Label.Add("UsePageSelect");
            pageReg7Value.Add(new Range { StartBit = 8, EndBit = 8 });

            // Page 7, address 0x38, and 0x38 / 8 = 7 agrees with PageNumber. Every entry on page 7
            // has IsEEPROMAccessEnabled false.
            RegisterModel pageReg7Model = new RegisterModel()
            {
                PageNumber = 7,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "Page Register",
                BitRangeLabel = pageReg7Label,
                BitRangeValue = pageReg7Value,
                IsEEPROMAccessEnabled = true,
                IsReadEnabled = true,
                IsShowBitNamesChecked = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(pageReg7Model);

            //(Reserved)
            RegisterModel reserve61RegModel = new RegisterModel()
            {
                PageNumber = 7,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            // Placeholder at address 0x39.
            m_RegisterCollection.Add(reserve61RegModel);

            //TestAnaSelect Register
            List<string> testAnaSelectRegLabel = new List<string>();
            // TestAnaOutSel is 4 bits (1-4), holding 0 to 15; bits 5 to 8 form a reserved field.
            List<Range> testAnaSelectRegValue = new List<Range>();
            testAnaSelectRegLabel.Add("TestAnaOutSel");
            testAnaSelectRegValue.Add(new Range { StartBit = 1, EndBit = 4});
            testAnaSelectRegLabel.Add("Reserved (must be 0)");
            testAnaSelectRegValue.Add(new Range { StartBit = 5, EndBit = 8 });

            // Page 7, address 0x3A. This and the TestDigiSelect entry are the only named registers
            // with IsReadEnabled false, while IsControlsVisible stays true.
            RegisterModel testAnaSelectRegModel = new RegisterModel()
            {
                PageNumber = 7,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestAnaSelect Register",
                BitRangeLabel = testAnaSelectRegLabel,
                BitRangeValue = testAnaSelectRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(testAnaSelectRegModel);

            //(Reserved)
            RegisterModel reserve63RegModel = new RegisterModel()
            {
                PageNumber = 7,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            // Placeholder at address 0x3B.
            m_RegisterCollection.Add(reserve63RegModel);

            
            //(Reserved)
            RegisterModel reserve64RegModel = new RegisterModel()
            {
                PageNumber = 7,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            // Placeholder at address 0x3C.
            m_RegisterCollection.Add(reserve64RegModel);

            //TestDigiSelect Register
            List<string> testDigiSelectRegLabel = new List<string>();
            // TestDigiSignalSel is 7 bits (1-7), holding 0 to 127; SignalToMFOut is the single bit
            // 8.
            List<Range> testDigiSelectRegValue = new List<Range>();
            testDigiSelectRegLabel.Add("TestDigiSignalSel");
            testDigiSelectRegValue.Add(new Range { StartBit = 1, EndBit = 7 });
            testDigiSelectRegLabel.Add("SignalToMFOut");
            testDigiSelectRegValue.Add(new Range { StartBit = 8, EndBit = 8});

            // Page 7, address 0x3D; it is not read enabled, like TestAnaSelect.
            RegisterModel testDigiSelectRegModel = new RegisterModel()
            {
                PageNumber = 7,
                Address = address++,
                IsControlsVisible = true,
                ReaderRegisterName = "TestDigiSelect Register",
                BitRangeLabel = testDigiSelectRegLabel,
                BitRangeValue = testDigiSelectRegValue,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            m_RegisterCollection.Add(testDigiSelectRegModel);

            //(Reserved)
            RegisterModel reserve66RegModel = new RegisterModel()
            {
                PageNumber = 7,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = true,
            };

            // Placeholder at address 0x3E.
            m_RegisterCollection.Add(reserve66RegModel);

            //(Reserved)
            RegisterModel reserve67RegModel = new RegisterModel()
            {
                PageNumber = 7,
                Address = address++,
                IsControlsVisible = false,
                ReaderRegisterName = "Reserved Register",
                BitRangeLabel = null,
                BitRangeValue = null,
                IsEEPROMAccessEnabled = false,
                IsReadEnabled = false,
                IsEEPROMVisible = false,
            };

            // The last entry, at address 0x3F, which leaves address at 0x40 when the method
            // returns. It is the only entry in the table with IsEEPROMVisible false; all 55 others
            // set it to true.
            m_RegisterCollection.Add(reserve67RegModel);
        }
    }
}
