/*
 * Drives card commands at the ISO/IEC 14443-3 layer through a provider resolved from the Unity
 * container, and exposes the inputs and commands for binding. Pairs of option lists and selected
 * strings hold the user's hex inputs. The constructor fills them with defaults, and Serialize and
 * Deserialize save and restore them in one fixed order. Six lazily created relay commands share
 * one enable check on the provider. Each execute handler queues work on the dispatcher, converts
 * the current selections to bytes or ints, packs them into a SamData argument map under named keys
 * and passes it to the provider with a command name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Each public property setter stores its value and then raises Notify with the property's own
    /// name. A renamed property must keep that string in step, or bound controls stop refreshing.
    /// </summary>
    public class ISO14443_3Model : BaseModel, IISO14443_3Model
    {
        #region Fields

        /// <summary>
        /// Resolved once in the constructor under the name "SAMProvider". Every command handler and
        /// the shared CanExecute check call through this one instance.
        /// </summary>
        private readonly IProvider m_provider;

        private readonly IUnityContainer m_container;

        /// <summary>
        /// Fixed choices built in the constructor, with display text as the key and the byte to
        /// send as the value. Neither this nor CascadeTags is serialized, so both always come from
        /// the constructor.
        /// </summary>
        private Dictionary<string, byte> m_RequestWakeupTags;

        private KeyValuePair<string, byte> m_SelectedRequestWakeupTag;

        /// <summary>
        /// Maps display text to the byte sequence passed as "SelData", for example "0x93, 0x95" to
        /// a two-byte array. The SelectedCascadeTag setter looks its value up here by key.
        /// </summary>
        private Dictionary<string, byte[]> m_CascadeTags;

        private KeyValuePair<string, byte[]> m_SelectedCascadeTag;

        /// <summary>
        /// Each list below is paired with a Selected string. Handlers read only the selected string
        /// and parse it as hex, so a list only supplies choices and can be replaced wholesale by
        /// Deserialize.
        /// </summary>
        private ObservableCollection<string> m_NumberOfCardsList;

        private string m_SelectedNumberOfCards;

        private ObservableCollection<string> m_TimeFilterList;

        private string m_SelectedTimeFilter;

        private ObservableCollection<string> m_MaskList1;

        private string m_SelectedMask1;

        private ObservableCollection<string> m_MaskList2;

        private string m_SelectedMask2;

        private ObservableCollection<string> m_ValueList1;

        private string m_SelectedValue1;

        private ObservableCollection<string> m_ValueList2;

        private string m_SelectedValue2;

        private ObservableCollection<string> m_SAKList1;

        private string m_SelectedSAK1;

        private ObservableCollection<string> m_SAKList2;

        private string m_SelectedSAK2;

        private ObservableCollection<string> m_UIDList;

        private string m_SelectedUID;

        private ObservableCollection<string> m_IncompleteBitsList;

        private string m_SelectedIncompleteBits;

        private ObservableCollection<string> m_ExchangeDataList;

        private string m_SelectedExchangeData;

        /// <summary>
        /// These four flags are nullable so a binding can push null. Every reader calls
        /// GetValueOrDefault, so null acts the same as false.
        /// </summary>
        private bool? m_ApplyATQFilter = false;

        private bool? m_ApplySAKFilter = false;

        private bool? m_ApplyTimeFilter = false;

        private bool? m_UseIncompleteBytes = false;

        /// <summary>
        /// Backing fields for the lazily built commands; each is created on first access and then
        /// reused.
        /// </summary>
        private ICommand m_Cmd_X_ISO14443_3_RequestA_WakeupCommand;

        private ICommand m_Cmd_X_ISO14443_3_AnticollisionSelectCommand;

        private ICommand m_Cmd_X_ISO14443_3_ActivateIdleCommand;

        private ICommand m_Cmd_X_ISO14443_3_ActivateWakeUpCommand;

        private ICommand m_Cmd_X_ISO14443_3_HaltACommand;

        private ICommand m_Cmd_X_ISO14443_3_TransparentExchangeCommand;

        #endregion

        #region Properties

        public bool? ApplyATQFilter
        {
            get { return m_ApplyATQFilter; }
            set
            {
                m_ApplyATQFilter = value;
                Notify("ApplyATQFilter");
            }
        }

        public bool? ApplySAKFilter
        {
            get { return m_ApplySAKFilter; }
            set
            {
                m_ApplySAKFilter = value;
                Notify("ApplySAKFilter");
            }
        }

        public bool? ApplyTimeFilter
        {
            get { return m_ApplyTimeFilter; }
            set
            {
                m_ApplyTimeFilter = value;
                Notify("ApplyTimeFilter");
            }
        }

        public bool? UseIncompleteBytes
        {
            get { return m_UseIncompleteBytes; }
            set
            {
                m_UseIncompleteBytes = value;
                Notify("UseIncompleteBytes");
            }
        }

        public Dictionary<string, byte> RequestWakeupTags
        {
            get { return m_RequestWakeupTags; }
            set
            {
                m_RequestWakeupTags = value;
                Notify("RequestWakeupTags");
            }
        }

        /// <summary>
        /// Its Value byte is sent as "ReqaWakeupCode" by the request/wakeup handler; the Key is
        /// only the display text.
        /// </summary>
        public KeyValuePair<string, byte> SelectedRequestWakeupTag
        {
            get { return m_SelectedRequestWakeupTag; }
            set
            {
                m_SelectedRequestWakeupTag = value;
                Notify("SelectedRequestWakeupTag");
            }
        }

        public Dictionary<string, byte[]> CascadeTags
        {
            get
            {
                return m_CascadeTags;
            }
            set
            {
                m_CascadeTags = value;
                Notify("CascadeTags");
            }
        }

        public KeyValuePair<string, byte[]> SelectedCascadeTag
        {
            get
            {
                return m_SelectedCascadeTag;
            }
            // Keeps the pair taken from CascadeTags rather than the incoming one, so a
            // deserialized selection ends up holding the dictionary's own array for that key.
            // CascadeTags must already be set, because the lookup enumerates it.
            set
            {
                // Only the Key is compared; the incoming Value array is not used for matching.
                var item = CascadeTags.OfType<KeyValuePair<string, byte[]>>().Where(item1 => item1.Key == value.Key).FirstOrDefault();

                if (!ReferenceEquals(item, null))
                {
                    m_SelectedCascadeTag = item;
                }

                // Raised whether or not the stored selection changed, so the bound control
                // re-reads the value after every set.
                Notify("SelectedCascadeTag");
            }
        }

        public ObservableCollection<string> NumberOfCardsList
        {
            get { return m_NumberOfCardsList; }

            set
            {
                m_NumberOfCardsList = value;
                Notify("NumberOfCardsList");
            }
        }

        public string SelectedNumberOfCards
        {
            get { return m_SelectedNumberOfCards; }
            set
            {
                m_SelectedNumberOfCards = value;
                Notify("SelectedNumberOfCards");
            }
        }

        public ObservableCollection<string> TimeFilterList
        {
            get { return m_TimeFilterList; }

            set
            {
                m_TimeFilterList = value;
                Notify("TimeFilterList");
            }
        }

        public string SelectedTimeFilter
        {
            get { return m_SelectedTimeFilter; }
            set
            {
                m_SelectedTimeFilter = value;
                Notify("SelectedTimeFilter");
            }
        }

        public ObservableCollection<string> MaskList1
        {
            get { return m_MaskList1; }

            set
            {
                m_MaskList1 = value;
                Notify("MaskList1");
            }
        }

        public string SelectedMask1
        {
            get { return m_SelectedMask1; }
            set
            {
                m_SelectedMask1 = value;
                Notify("SelectedMask1");
            }
        }

        public ObservableCollection<string> MaskList2
        {
            get { return m_MaskList2; }

            set
            {
                m_MaskList2 = value;
                Notify("MaskList2");
            }
        }

        public string SelectedMask2
        {
            get { return m_SelectedMask2; }
            set
            {
                m_SelectedMask2 = value;
                Notify("SelectedMask2");
            }
        }

        public ObservableCollection<string> ValueList1
        {
            get { return m_ValueList1; }

            set
            {
                m_ValueList1 = value;
                Notify("ValueList1");
            }
        }

        public string SelectedValue1
        {
            get { return m_SelectedValue1; }
            set
            {
                m_SelectedValue1 = value;
                Notify("SelectedValue1");
            }
        }

        public ObservableCollection<string> ValueList2
        {
            get { return m_ValueList2; }

            set
            {
                m_ValueList2 = value;
                Notify("ValueList2");
            }
        }

        public string SelectedValue2
        {
            get { return m_SelectedValue2; }
            set
            {
                m_SelectedValue2 = value;
                Notify("SelectedValue2");
            }
        }

        public ObservableCollection<string> SAKList1
        {
            get { return m_SAKList1; }

            set
            {
                m_SAKList1 = value;
                Notify("SAKList1");
            }
        }

        public string SelectedSAK1
        {
            get { return m_SelectedSAK1; }
            set
            {
                m_SelectedSAK1 = value;
                Notify("SelectedSAK1");
            }
        }

        public ObservableCollection<string> SAKList2
        {
            get { return m_SAKList2; }

            set
            {
                m_SAKList2 = value;
                Notify("SAKList2");
            }
        }

        public string SelectedSAK2
        {
            get { return m_SelectedSAK2; }
            set
            {
                m_SelectedSAK2 = value;
                Notify("SelectedSAK2");
            }
        }

        public ObservableCollection<string> UIDList
        {
            get { return m_UIDList; }

            set
            {
                m_UIDList = value;
                Notify("UIDList");
            }
        }

        public string SelectedUID
        {
            get { return m_SelectedUID; }
            set
            {
                m_SelectedUID = value;
                Notify("SelectedUID");
            }
        }

        public ObservableCollection<string> IncompleteBitsList
        {
            get { return m_IncompleteBitsList; }

            set
            {
                m_IncompleteBitsList = value;
                Notify("IncompleteBitsList");
            }
        }

        public string SelectedIncompleteBits
        {
            get { return m_SelectedIncompleteBits; }
            set
            {
                m_SelectedIncompleteBits = value;
                Notify("SelectedIncompleteBits");
            }
        }

        public ObservableCollection<string> ExchangeDataList
        {
            get { return m_ExchangeDataList; }

            set
            {
                m_ExchangeDataList = value;
                Notify("ExchangeDataList");
            }
        }

        public string SelectedExchangeData
        {
            get { return m_SelectedExchangeData; }
            set
            {
                m_SelectedExchangeData = value;
                Notify("SelectedExchangeData");
            }
        }

        /// <summary>
        /// Each command getter uses ??= style caching so bindings always receive the same
        /// RelayCommand instance; all six share CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_X_ISO14443_3_RequestA_WakeupCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_3_RequestA_WakeupCommand ??
                       (m_Cmd_X_ISO14443_3_RequestA_WakeupCommand = new RelayCommand(ExecuteCmd_X_ISO14443_3_RequestA_WakeupCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_X_ISO14443_3_AnticollisionSelectCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_3_AnticollisionSelectCommand ??
                       (m_Cmd_X_ISO14443_3_AnticollisionSelectCommand = new RelayCommand(ExecuteCmd_X_ISO14443_3_AnticollisionSelectCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_X_ISO14443_3_ActivateIdleCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_3_ActivateIdleCommand ??
                       (m_Cmd_X_ISO14443_3_ActivateIdleCommand = new RelayCommand(ExecuteCmd_X_ISO14443_3_ActivateIdleCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_X_ISO14443_3_ActivateWakeUpCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_3_ActivateWakeUpCommand ??
                       (m_Cmd_X_ISO14443_3_ActivateWakeUpCommand = new RelayCommand(ExecuteCmd_X_ISO14443_3_ActivateWakeUpCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_X_ISO14443_3_HaltACommand
        {
            get
            {
                return m_Cmd_X_ISO14443_3_HaltACommand ??
                       (m_Cmd_X_ISO14443_3_HaltACommand = new RelayCommand(ExecuteCmd_X_ISO14443_3_HaltACommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_X_ISO14443_3_TransparentExchangeCommand
        {
            get
            {
                return m_Cmd_X_ISO14443_3_TransparentExchangeCommand ??
                       (m_Cmd_X_ISO14443_3_TransparentExchangeCommand = new RelayCommand(ExecuteCmd_X_ISO14443_3_TransparentExchangeCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The base class receives the display name "ISO14443A-3" and the container. The
        /// constructor writes the backing fields directly, so no change notifications fire while
        /// the defaults are set.
        /// </summary>
        public ISO14443_3Model(IUnityContainer container)
            : base("ISO14443A-3", container)
        {
            m_container = container;
            // Resolution by name means a registration under "SAMProvider" must exist before this
            // model is built, or construction fails here.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            m_RequestWakeupTags = new Dictionary<string, byte>() { { "0x26", 0x26 }, { "0x52", 0x52 } };

            // First() here and below depends on each collection having just been given at least
            // one item; an empty list would throw InvalidOperationException.
            m_SelectedRequestWakeupTag = m_RequestWakeupTags.First();

            m_CascadeTags = new Dictionary<string, byte[]>() { { "0x93", new byte[] { 0x93 } }, { "0x95", new byte[] { 0x95 } }, { "0x93, 0x95", new byte[] { 0x93, 0x95 } }, { "0x93, 0x95, 0x97", new byte[] { 0x93, 0x95, 0x97 } } };

            m_SelectedCascadeTag = m_CascadeTags.First();

            m_NumberOfCardsList = new ObservableCollection<string>();
            // A byte loop from 1 to 14 inclusive gives 14 entries, each formatted by
            // HexStringConverter. The first entry, for 1, becomes the default card count.
            for (byte i = 1; i <= 14; i++)
            {
                m_NumberOfCardsList.Add(HexStringConverter.ByteToString(i, GALRENIA.Resources.MaskType.Hex));
            }
            m_SelectedNumberOfCards = m_NumberOfCardsList.First();

            // Single-item defaults: the time filter, masks, values and SAKs all start at zero, and
            // each user edit is just another string parsed as hex later.
            m_TimeFilterList = new ObservableCollection<string> { "0x00000000" };
            m_SelectedTimeFilter = m_TimeFilterList.First();

            m_MaskList1 = new ObservableCollection<string> { "0x00" };
            m_SelectedMask1 = m_MaskList1.First();
            // Built as a copy of MaskList1's items, so the two lists start equal but are separate
            // collections; the same pattern is used for the value and SAK lists.
            m_MaskList2 = new ObservableCollection<string>(m_MaskList1);
            m_SelectedMask2 = m_MaskList2.First();

            m_ValueList1 = new ObservableCollection<string> { "0x00" };
            m_SelectedValue1 = m_ValueList1.First();
            m_ValueList2 = new ObservableCollection<string>(m_ValueList1);
            m_SelectedValue2 = m_ValueList2.First();

            m_SAKList1 = new ObservableCollection<string> { "0x00" };
            m_SelectedSAK1 = m_SAKList1.First();
            m_SAKList2 = new ObservableCollection<string>(m_SAKList1);
            m_SelectedSAK2 = m_SAKList2.First();

            // The default UID string holds fourteen hex digits after its prefix.
            m_UIDList = new ObservableCollection<string> { "0x00000000000000" };
            m_SelectedUID = m_UIDList.First();

            // Eight entries for the values 0 to 7. The transparent exchange sends the selected one
            // as its bit length when incomplete bytes are enabled.
            m_IncompleteBitsList = new ObservableCollection<string>();
            for (byte i = 0; i <= 0x07; i++)
            {
                m_IncompleteBitsList.Add(HexStringConverter.ByteToString(i, GALRENIA.Resources.MaskType.Hex));
            }
            m_SelectedIncompleteBits = m_IncompleteBitsList.First();

            // Appends "00" 256 times after "0x", giving a 514-character string of 512 zero digits.
            // That is a zero-filled default of 256 bytes if the converter reads two digits per
            // byte.
            string s = "0x";
            for (int i = 0; i < 256; i++)
            {
                s += "00";
            }

            m_ExchangeDataList = new ObservableCollection<string> { s };
            m_SelectedExchangeData = m_ExchangeDataList.First();
        }

        /// <summary>
        /// Empty override; in this model all work is done by the command handlers.
        /// </summary>
        public override void Execute() { }

        /// <summary>
        /// Writes a fixed sequence of values that Deserialize must read back in exactly the same
        /// order and with the same types. Adding or moving an item here needs the same change
        /// there, or later casts read the wrong object.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Nullable flags are written as they are; a null flag is read back as null, and
                // the handlers still treat it as false.
                formatter.Serialize(stream, ApplyATQFilter);
                formatter.Serialize(stream, ApplySAKFilter);
                formatter.Serialize(stream, ApplyTimeFilter);
                formatter.Serialize(stream, UseIncompleteBytes);

                // Only the selected request and cascade pairs are written, not their dictionaries.
                // The number-of-cards and incomplete-bits lists are also skipped because the
                // constructor rebuilds them.
                formatter.Serialize(stream, SelectedRequestWakeupTag);
                formatter.Serialize(stream, SelectedCascadeTag);
                formatter.Serialize(stream, SelectedNumberOfCards);
                // From here the editable lists are written before their selections, so a restored
                // selection can refer to an entry that the restored list contains.
                formatter.Serialize(stream, TimeFilterList);
                formatter.Serialize(stream, SelectedTimeFilter);
                formatter.Serialize(stream, MaskList1);
                formatter.Serialize(stream, SelectedMask1);
                formatter.Serialize(stream, MaskList2);
                formatter.Serialize(stream, SelectedMask2);
                formatter.Serialize(stream, ValueList1);
                formatter.Serialize(stream, SelectedValue1);
                formatter.Serialize(stream, ValueList2);
                formatter.Serialize(stream, SelectedValue2);
                formatter.Serialize(stream, SAKList1);
                formatter.Serialize(stream, SelectedSAK1);
                formatter.Serialize(stream, SAKList2);
                formatter.Serialize(stream, SelectedSAK2);
                formatter.Serialize(stream, UIDList);
                formatter.Serialize(stream, SelectedUID);
                formatter.Serialize(stream, SelectedIncompleteBits);
                formatter.Serialize(stream, ExchangeDataList);
                formatter.Serialize(stream, SelectedExchangeData);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads back the sequence written by Serialize through the public setters, so every
        /// restored property raises its change notification. An invalid cast or a short stream ends
        /// the restore partway, with the earlier properties already replaced.
        /// </summary>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                ApplyATQFilter = (bool?)formatter.Deserialize(stream);
                ApplySAKFilter = (bool?)formatter.Deserialize(stream);
                ApplyTimeFilter = (bool?)formatter.Deserialize(stream);
                UseIncompleteBytes = (bool?)formatter.Deserialize(stream);

                SelectedRequestWakeupTag = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                // Goes through the lookup setter, so the restored pair is swapped for the matching
                // entry of the constructor-built CascadeTags.
                SelectedCascadeTag = (KeyValuePair<string, byte[]>)formatter.Deserialize(stream);
                SelectedNumberOfCards = (string)formatter.Deserialize(stream);
                TimeFilterList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedTimeFilter = (string)formatter.Deserialize(stream);
                MaskList1 = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedMask1 = (string)formatter.Deserialize(stream);
                MaskList2 = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedMask2 = (string)formatter.Deserialize(stream);
                ValueList1 = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedValue1 = (string)formatter.Deserialize(stream);
                ValueList2 = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedValue2 = (string)formatter.Deserialize(stream);
                SAKList1 = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSAK1 = (string)formatter.Deserialize(stream);
                SAKList2 = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSAK2 = (string)formatter.Deserialize(stream);
                UIDList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedUID = (string)formatter.Deserialize(stream);
                SelectedIncompleteBits = (string)formatter.Deserialize(stream);
                ExchangeDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedExchangeData = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// One enable rule for all six commands: each is available only while the provider reports
        /// that it can run a command. Whether the UI requeries this depends on the RelayCommand
        /// implementation.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_X_ISO14443_3_RequestA_WakeupCommand(object arg)
        {
            // BeginInvoke returns at once; the selections are read when the queued delegate runs,
            // not when the command was clicked. Every handler below follows this pattern.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                // Only the byte is sent, for example 0x26 when the "0x26" entry is selected.
                byte reqTag = SelectedRequestWakeupTag.Value;

                ActionService.SamData samData = new ActionService.SamData();
                // Each argument is a two-item list of the value and its type. The key and the
                // command name below are plain strings, so a misspelling is not caught at compile
                // time.
                samData.ArgumentMap.Add("ReqaWakeupCode", new List<object> { reqTag, typeof(byte) });

                // The result is cast to SamData; a non-null result only has its Status read into a
                // local.
                ActionService.SamData result = (ActionService.SamData)m_provider.ExecuteSamCommand("X_ISO14443_3_RequestA_Wakeup", samData);
                if (!ReferenceEquals(result, null))
                {
                    int index = result.Status;
                }
            }));
        }

        private void ExecuteCmd_X_ISO14443_3_AnticollisionSelectCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                // Sends the whole byte array of the selected entry, so "0x93, 0x95, 0x97" passes
                // three bytes as one argument.
                var value = SelectedCascadeTag.Value;

                ActionService.SamData samData = new ActionService.SamData();
                // The argument is typed as byte[], matching the dictionary's value type.
                samData.ArgumentMap.Add("SelData", new List<object> { value, typeof(byte[]) });

                ActionService.SamData result = (ActionService.SamData)m_provider.ExecuteSamCommand("X_ISO14443_3_AnticollisionSelect", samData);
                if (!ReferenceEquals(result, null))
                {
                    int index = result.Status;
                }
            }));
        }

        private void ExecuteCmd_X_ISO14443_3_ActivateIdleCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                // The option flags follow the three checkboxes directly, with null read as false.
                BraviNor.Hal.SamAV2.ActivateIdle_Option option = new BraviNor.Hal.SamAV2.ActivateIdle_Option();
                option.applyAtqaFilter = ApplyATQFilter.GetValueOrDefault();
                option.applySakFilter = ApplySAKFilter.GetValueOrDefault();
                option.applyTime = ApplyTimeFilter.GetValueOrDefault();

                // The card count and time come from hex strings; with the defaults that gives 1
                // card and a time of 0.
                var numCardsToActivate = HexStringConverter.StringToByte(SelectedNumberOfCards, GALRENIA.Resources.MaskType.Hex);
                var time = HexStringConverter.StringToInt(SelectedTimeFilter, GALRENIA.Resources.MaskType.Hex);

                // The filter arrays stay null unless their checkbox is set, and the null is still
                // added to the argument map, so the provider receives the key either way.
                byte[] atqIn = null;
                if (ApplyATQFilter.GetValueOrDefault())
                {
                    // Fixed layout of four bytes: mask 1, value 1, mask 2, value 2. With the
                    // defaults all four are zero.
                    atqIn = new byte[4];
                    atqIn[0] = HexStringConverter.StringToByte(SelectedMask1, GALRENIA.Resources.MaskType.Hex);
                    atqIn[1] = HexStringConverter.StringToByte(SelectedValue1, GALRENIA.Resources.MaskType.Hex);
                    atqIn[2] = HexStringConverter.StringToByte(SelectedMask2, GALRENIA.Resources.MaskType.Hex);
                    atqIn[3] = HexStringConverter.StringToByte(SelectedValue2, GALRENIA.Resources.MaskType.Hex);
                }

                byte[] sakIn = null;
                if (ApplySAKFilter.GetValueOrDefault())
                {
                    // Two bytes in SAK 1, SAK 2 order.
                    sakIn = new byte[2];
                    sakIn[0] = HexStringConverter.StringToByte(SelectedSAK1, GALRENIA.Resources.MaskType.Hex);
                    sakIn[1] = HexStringConverter.StringToByte(SelectedSAK2, GALRENIA.Resources.MaskType.Hex);
                }

                // Five arguments, each paired with its type, including the possibly null filter
                // arrays typed as byte[].
                ActionService.SamData samData = new ActionService.SamData();
                samData.ArgumentMap.Add("Option", new List<object> { option, typeof(BraviNor.Hal.SamAV2.ActivateIdle_Option) });
                samData.ArgumentMap.Add("NumCardsToActivate", new List<object> { numCardsToActivate, typeof(byte) });
                samData.ArgumentMap.Add("Time", new List<object> { time, typeof(int) });
                samData.ArgumentMap.Add("AtqaIn", new List<object> { atqIn, typeof(byte[]) });
                samData.ArgumentMap.Add("SakIn", new List<object> { sakIn, typeof(byte[]) });

                // Uses the command name "X_ISO14443_3_Activate_Card", which differs from this
                // handler's own name.
                ActionService.SamData result = (ActionService.SamData)m_provider.ExecuteSamCommand("X_ISO14443_3_Activate_Card", samData);
                if (!ReferenceEquals(result, null))
                {
                    int index = result.Status;
                }
            }));
        }

        private void ExecuteCmd_X_ISO14443_3_ActivateWakeUpCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                // The whole UID string becomes one byte array; its length follows whatever the
                // user entered, so a UID of a different size is passed on unchanged.
                byte[] uid = HexStringConverter.StringToByteArray(SelectedUID, GALRENIA.Resources.MaskType.Hex);

                ActionService.SamData samData = new ActionService.SamData();
                samData.ArgumentMap.Add("UidIn", new List<object> { uid, typeof(byte[]) });

                // The provider's return value is not inspected here.
                m_provider.ExecuteSamCommand("X_ISO14443_3_ActivateWakeUp", samData);
            }));
        }

        private void ExecuteCmd_X_ISO14443_3_HaltACommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                // The halt command takes no arguments, so an empty SamData is sent.
                ActionService.SamData samData = new ActionService.SamData();

                m_provider.ExecuteSamCommand("X_ISO14443_3_HaltA", samData);
            }));
        }

        private void ExecuteCmd_X_ISO14443_3_TransparentExchangeCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                // The data is converted in full each time. The 256-byte default is sent unless the
                // user edits the selection.
                var txBuffer = HexStringConverter.StringToByteArray(SelectedExchangeData, GALRENIA.Resources.MaskType.Hex);
                // Zero is sent when incomplete bytes are off. Otherwise it is the selected value
                // from 0 to 7; for example, picking the entry for 3 sends 3.
                byte txBitLength = 0;
                if (UseIncompleteBytes.GetValueOrDefault())
                {
                    txBitLength = HexStringConverter.StringToByte(SelectedIncompleteBits, GALRENIA.Resources.MaskType.Hex);
                }

                ActionService.SamData samData = new ActionService.SamData();
                // Both arguments are always present, so the provider sees a bit length of 0 for
                // plain full-byte exchanges.
                samData.ArgumentMap.Add("TxBuffer", new List<Object> { txBuffer, typeof(byte[]) });
                samData.ArgumentMap.Add("TxBitLength", new List<Object> { txBitLength, typeof(byte) });

                // As in the other handlers, a non-null result only has its Status read into a
                // local.
                ActionService.SamData result = (ActionService.SamData)m_provider.ExecuteSamCommand("X_ISO14443_3_TransparentExchange", samData);
                if (!ReferenceEquals(result, null))
                {
                    int index = result.Status;
                }

            }));
        }

        #endregion
    }
}
