/*
 * Builds a raw SAM command buffer from header bytes and data chosen in the UI, and sends it
 * through the provider registered as "SAMProvider". The constructor fills one table of hex labels
 * 0x00 to 0xFF and copies it for every header field. Setting SelectedData picks the Lc entry that
 * matches the decoded data length. Serialize and Deserialize write and read the selections and
 * masks in one fixed order. The exchange command lays out CLA, INS, P1, P2, then optional Lc with
 * data, then optional Le, and hands the buffer to the provider under "TxBuffer".
 */
using System;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public class ExchangeModel : BaseModel, IExchangeModel
    {
        #region members
        /// <summary>
        /// Resolved once in the constructor and used both to decide whether the exchange command is
        /// enabled and to send it.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Each of these tables maps a label such as "0x1F" to the byte 0x1F, one entry per value 0
        /// to 255. Each Selected pair holds the current choice.
        /// </summary>
        private Dictionary<string, byte> m_CLA;
        private KeyValuePair<string, byte> m_SelectedCLA;
        private Dictionary<string, byte> m_INS;
        private KeyValuePair<string, byte> m_SelectedINS;
        private Dictionary<string, byte> m_P1;
        private KeyValuePair<string, byte> m_SelectedP1;
        private Dictionary<string, byte> m_P2;
        private KeyValuePair<string, byte> m_SelectedP2;
        private Dictionary<string, byte> m_Lc;
        private KeyValuePair<string, byte> m_SelectedLc;
        private ObservableCollection<string> m_DataList;
        private string m_SelectedData;
        private Dictionary<string, byte> m_Le;
        private KeyValuePair<string, byte> m_SelectedLe;
        private RelayCommand m_Cmd_SAM_ExchangeDataCommand;
        #endregion

        #region masks

        public MaskType CLAMask { get; set; }
        public MaskType INSMask { get; set; }
        public MaskType P1Mask { get; set; }
        public MaskType P2Mask { get; set; }
        public MaskType LcMask { get; set; }
        public MaskType LeMask { get; set; }
        public MaskType DataMask { get; set; }

        #endregion

        #region private members

        /// <summary>
        /// A null value is treated like false when the buffer is built, so only true adds the Lc
        /// and data bytes.
        /// </summary>
        private bool? m_UseData = true;

        private bool? m_UseLe = true;

        #endregion

        public ExchangeModel(IUnityContainer container)
            : base("Exchange", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            m_CLA = new Dictionary<string, byte>();
            // The counter is an int, so the loop ends after 0xFF. A byte counter would wrap to 0
            // and never pass 0xff.
            for (var i = 0x00; i <= 0xff; i++)
            {
                m_CLA.Add(String.Format("0x{0:X2}", i), (byte)i);
            }
            // Takes the first entry the dictionary enumerates, which is expected to be the "0x00"
            // entry added first.
            m_SelectedCLA = m_CLA.First();

            // The copy constructor gives each field its own dictionary, so replacing or editing
            // one table leaves the others untouched.
            m_INS = new Dictionary<string, byte>(m_CLA);
            m_SelectedINS = m_INS.First();

            m_P1 = new Dictionary<string, byte>(m_CLA);
            m_SelectedP1 = m_P1.First();

            m_P2 = new Dictionary<string, byte>(m_CLA);
            m_SelectedP2 = m_P2.First();

            m_Lc = new Dictionary<string, byte>(m_CLA);
            m_SelectedLc = m_Lc.First();

            // The data list starts with a single entry, which also becomes the initial selection.
            m_DataList = new ObservableCollection<string> {"0x00"};
            m_SelectedData = m_DataList.First();

            m_Le = new Dictionary<string, byte>(m_CLA);
            m_SelectedLe = m_Le.First();

            // Every field starts with Hex input, which also drives how SelectedData is decoded.
            CLAMask = MaskType.Hex;
            INSMask = MaskType.Hex;
            P1Mask = MaskType.Hex;
            P2Mask = MaskType.Hex;
            LcMask = MaskType.Hex;
            LeMask = MaskType.Hex;
            DataMask = MaskType.Hex;

        }

        public bool? UseData
        {
            get { return m_UseData; }
            set { m_UseData = value; Notify("UseData"); }
        }
        public bool? UseLe
        {
            get { return m_UseLe; }
            set { m_UseLe = value; Notify("UseLe"); }
        }

        public Dictionary<string, byte> CLA
        {
            get { return m_CLA; }
            set { m_CLA = value; Notify("CLA"); }
        }
        public KeyValuePair<string, byte> SelectedCLA
        {
            get { return m_SelectedCLA; }
            set { m_SelectedCLA = value; Notify("SelectedCLA"); }
        }

        public Dictionary<string, byte> INS
        {
            get { return m_INS; }
            set { m_INS = value; Notify("INS"); }
        }
        public KeyValuePair<string, byte> SelectedINS
        {
            get { return m_SelectedINS; }
            set { m_SelectedINS = value; Notify("SelectedINS"); }
        }

        public Dictionary<string, byte> P1
        {
            get { return m_P1; }
            set { m_P1 = value; Notify("P1"); }
        }
        public KeyValuePair<string, byte> SelectedP1
        {
            get { return m_SelectedP1; }
            set { m_SelectedP1 = value; Notify("SelectedP1"); }
        }

        public Dictionary<string, byte> P2
        {
            get { return m_P2; }
            set { m_P2 = value; Notify("P2"); }
        }
        public KeyValuePair<string, byte> SelectedP2
        {
            get { return m_SelectedP2; }
            set { m_SelectedP2 = value; Notify("SelectedP2"); }
        }

        public Dictionary<string, byte> Lc
        {
            get { return m_Lc; }
            set { m_Lc = value; Notify("Lc"); }
        }
        public KeyValuePair<string, byte> SelectedLc
        {
            get { return m_SelectedLc; }
            set { m_SelectedLc = value; Notify("SelectedLc"); }
        }

        public ObservableCollection<string> DataList
        {
            get { return m_DataList; }
            set { m_DataList = value; Notify("DataList"); }
        }
        /// <summary>
        /// Stores the text, then derives Lc from it. Null or empty text returns early, so no
        /// notification is raised and SelectedLc keeps its value.
        /// </summary>
        public string SelectedData
        {
            get { return m_SelectedData; }
            set
            {
                m_SelectedData = value;

                if (string.IsNullOrEmpty(m_SelectedData))
                    return;

                // Decodes the text with DataMask and keeps the entry whose byte equals the decoded
                // length. For example, text that decodes to 3 bytes selects "0x03". A length above
                // 255 matches nothing, and FirstOrDefault then yields the default pair.
                var selectedLc = Lc.OfType<KeyValuePair<string, byte>>()
                        .Where(item => item.Value == HexStringConverter.StringToByteArray(m_SelectedData, DataMask).Length)
                        .FirstOrDefault();

                // The default pair has a null key, so this test leaves SelectedLc unchanged when
                // no length matched.
                if (!string.IsNullOrEmpty(selectedLc.Key))
                {
                    SelectedLc = selectedLc;
                }
                Notify("SelectedData");
            }
        }

        public Dictionary<string, byte> Le
        {
            get { return m_Le; }
            set { m_Le = value; Notify("Le"); }
        }
        public KeyValuePair<string, byte> SelectedLe
        {
            get { return m_SelectedLe; }
            set { m_SelectedLe = value; Notify("SelectedLe"); }
        }

        /// <summary>
        /// The command is created on first access and cached, so bindings always receive the same
        /// instance.
        /// </summary>
        public ICommand Cmd_SAM_ExchangeDataCommand
        {
            get
            {
                return m_Cmd_SAM_ExchangeDataCommand ??
                    (m_Cmd_SAM_ExchangeDataCommand = new RelayCommand(ExecuteCmd_SAM_ExchangeDataCommand,
                        CanExecuteCommand));
            }
        }

        public override void Execute()
        {
        }

        /// <summary>
        /// Reads values in exactly the order Serialize writes them, so any change to one method
        /// must be mirrored in the other. Because SelectedData is assigned through its setter, it
        /// can replace the SelectedLc read just before it. In that case it decodes with whatever
        /// DataMask is set, since the masks are read afterwards.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each value is cast to the type written at the same position. A stream written in
                // another order throws an InvalidCastException, which the catch rethrows
                // unchanged.
                UseData = (bool?)formatter.Deserialize(stream);
                UseLe = (bool?)formatter.Deserialize(stream);
                SelectedCLA = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedINS = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedP1 = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedP2 = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedLc = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                DataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedData = (string)formatter.Deserialize(stream);
                SelectedLe = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                CLAMask = (MaskType) formatter.Deserialize(stream);
                INSMask = (MaskType)formatter.Deserialize(stream);
                P1Mask = (MaskType)formatter.Deserialize(stream);
                P2Mask = (MaskType)formatter.Deserialize(stream);
                LcMask = (MaskType)formatter.Deserialize(stream);
                LeMask = (MaskType)formatter.Deserialize(stream);
                DataMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The write order here defines the stream layout: the two flags, the selections with the
        /// data list, then the seven masks.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, UseData);
                formatter.Serialize(stream, UseLe);
                formatter.Serialize(stream, SelectedCLA);
                formatter.Serialize(stream, SelectedINS);
                formatter.Serialize(stream, SelectedP1);
                formatter.Serialize(stream, SelectedP2);
                formatter.Serialize(stream, SelectedLc);
                formatter.Serialize(stream, DataList);
                formatter.Serialize(stream, SelectedData);
                formatter.Serialize(stream, SelectedLe);

                formatter.Serialize(stream, CLAMask);
                formatter.Serialize(stream, INSMask);
                formatter.Serialize(stream, P1Mask);
                formatter.Serialize(stream, P2Mask);
                formatter.Serialize(stream, LcMask);                 
                formatter.Serialize(stream, LeMask);
                formatter.Serialize(stream, DataMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Enabling depends only on the provider's answer, not on any of the selections.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// The work is queued on the dispatcher, so the properties are read when the queued
        /// delegate runs, not at the moment the command fires.
        /// </summary>
        private void ExecuteCmd_SAM_ExchangeDataCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart) (() =>
                {
                    // Repeats the length match from the SelectedData setter, so Lc agrees with the
                    // data as it decodes at send time.
                    var selectedLc = Lc.OfType<KeyValuePair<string, byte>>()
                        .Where(item => item.Value == HexStringConverter.StringToByteArray(SelectedData, DataMask).Length)
                        .FirstOrDefault();

                    if (!string.IsNullOrEmpty(selectedLc.Key))
                    {
                        SelectedLc = selectedLc;
                    }

                    byte cla = SelectedCLA.Value;
                    byte ins = SelectedINS.Value;
                    byte p1 = SelectedP1.Value;
                    byte p2 = SelectedP2.Value;
                    byte lc = SelectedLc.Value;
                    byte le = SelectedLe.Value;


                    // Data stays null unless UseData is true, and it is read only under that same
                    // condition below.
                    byte[] data = null;
                    if (UseData != null && (bool)UseData)
                        data = HexStringConverter.StringToByteArray(SelectedData, DataMask);

                    // The length is 4 header bytes, plus 1 Lc byte and the data bytes when UseData
                    // is true, plus 1 when UseLe is true. For example, 3 data bytes with Le give 4
                    // + 4 + 1 = 9, and neither option gives 4.
                    var txBuf = new byte[4 + ((UseData != null && (bool)UseData) ? (1 + data.Length) : 0 ) + ((UseLe != null && (bool)UseLe) ? 1 : 0)];
                    // i tracks the next free slot as the fields are written in order.
                    var i = 0;
                    txBuf[i++] = cla;
                    txBuf[i++] = ins;
                    txBuf[i++] = p1;
                    txBuf[i++] = p2;
                    if (UseData != null && (bool)UseData)
                    {
                        // Lc comes from SelectedLc rather than from data.Length, so it reflects
                        // whichever entry the match above left selected.
                        txBuf[i++] = lc;
                        data.CopyTo(txBuf, i);
                        i += data.Length;
                    }
                    if (UseLe != null && (bool)UseLe)
                    {
                        // Le fills the last slot, so i is not advanced afterwards.
                        txBuf[i] = le;
                    }
                    var samData = new SamData();
                    // The argument entry pairs the buffer with its type in one list under the key
                    // "TxBuffer".
                    samData.ArgumentMap.Add("TxBuffer", new List<object> { txBuf, typeof(byte[]) });
                    // The provider receives the command name "ExchangeData" together with the
                    // argument map holding the buffer.
                    m_provider.ExecuteSamCommand("ExchangeData", samData);
                }));
        }
    }
}
