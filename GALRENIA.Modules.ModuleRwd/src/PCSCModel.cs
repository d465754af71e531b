/*
 * Builds command APDUs from six byte pickers plus a data string, and sends them to the reader
 * through the RwdProvider. It also sets the reader's PC/SC mode. Each header byte is a
 * KeyValuePair chosen from a 256-entry table whose key is the two-digit hex text, so the bound
 * lists show text while the command reads the byte. Both commands are enabled only while the
 * provider reports that it can run PC/SC commands. A successful Set Configuration updates the
 * shared CommObjects pcscMode.
 */
namespace GALRENIA.Modules.ModuleRwd
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows.Input;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Unity;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Resources;
    using ActionService;

    /// <summary>
    /// The PC/SC page: builds an APDU from the chosen header bytes, data and Le and exchanges it
    /// with the PC/SC reader ("Exchange"), and switches the reader between the normal and the
    /// transparent (direct) mode ("Set Configuration").
    /// </summary>
    public class PCSCModel : BaseModel, IPCSCModel
    {
        #region member variables

        /// <summary>
        /// The provider is resolved by the name RwdProvider; all reader traffic and the enable
        /// check go through it.
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// These flags are nullable to match three-state check boxes; the commands test them with
        /// == true, so null acts like false.
        /// </summary>
        private bool? m_useData = false;
        private bool? m_useLe = true;
        private bool? m_transparentMode = false;

        /// <summary>
        /// Each table maps two-digit hex text to its byte, and each Selected field below holds one
        /// entry of the matching table.
        /// </summary>
        private Dictionary<string, byte> m_cla;
        private Dictionary<string, byte> m_ins;
        private Dictionary<string, byte> m_p1;
        private Dictionary<string, byte> m_p2;
        private Dictionary<string, byte> m_lc;
        private Dictionary<string, byte> m_le;

        /// <summary>
        /// KeyValuePair is a struct, so an unset selection would be a null key with byte 0; the
        /// constructor sets all six.
        /// </summary>
        private KeyValuePair<string, byte> m_selectedCla;
        private KeyValuePair<string, byte> m_selectedIns;
        private KeyValuePair<string, byte> m_selectedP1;
        private KeyValuePair<string, byte> m_selectedP2;
        private KeyValuePair<string, byte> m_selectedLc;
        private KeyValuePair<string, byte> m_selectedLe;

        private ObservableCollection<string> m_dataList = new ObservableCollection<string>();
        /// <summary>
        /// This is the text of the data field, parsed with DataMask when the APDU is built;
        /// DataList keeps earlier values for reuse.
        /// </summary>
        private string m_selectedData = string.Empty;
        private MaskType m_dataMask = MaskType.Hex;

        private RelayCommand m_Cmd_PCSC_ExchangeDataCommand;
        private RelayCommand m_Cmd_PCSC_SetConfigurationCommand;

        #endregion

        #region constructors

        public PCSCModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("PCSC", container)
        {
            m_provider = container.Resolve<IProvider>("RwdProvider");

            // Every header byte offers the values 00 to FF, shown as two hex digits.
            m_cla = ByteValues();
            // Each call builds a separate dictionary, so replacing one table through its setter
            // leaves the others unchanged.
            m_ins = ByteValues();
            m_p1 = ByteValues();
            m_p2 = ByteValues();
            m_lc = ByteValues();
            m_le = ByteValues();

            // Default APDU: FF CA 00 00 00, the reader's Get UID.
            m_selectedCla = m_cla.First(k => k.Value == 0xFF);
            // First throws if no entry has that value, but the full tables contain both 0xFF and
            // 0xCA.
            m_selectedIns = m_ins.First(k => k.Value == 0xCA);
            m_selectedP1 = m_p1.First();
            m_selectedP2 = m_p2.First();
            m_selectedLc = m_lc.First();
            m_selectedLe = m_le.First();
        }

        private static Dictionary<string, byte> ByteValues()
        {
            var values = new Dictionary<string, byte>();
            // k runs from 0 to 255 inclusive, so each table has 256 entries; for example, k = 202
            // gives the key "CA" with the value 0xCA.
            for (var k = 0; k <= 0xff; k++)
                values.Add(string.Format("{0:X2}", k), (byte)k);
            return values;
        }

        #endregion

        #region properties

        public bool? UseData
        {
            get { return m_useData; }
            // The setters notify on every assignment, even when the value is unchanged.
            set { m_useData = value; Notify("UseData"); }
        }

        public bool? UseLe
        {
            get { return m_useLe; }
            set { m_useLe = value; Notify("UseLe"); }
        }

        /// <summary>
        /// The mode Set Configuration gives the reader: transparent (direct register and frame
        /// access) when true, normal when false.
        /// </summary>
        public bool? TransparentMode
        {
            get { return m_transparentMode; }
            set { m_transparentMode = value; Notify("TransparentMode"); }
        }

        public Dictionary<string, byte> CLA
        {
            get { return m_cla; }
            set { m_cla = value; Notify("CLA"); }
        }

        public KeyValuePair<string, byte> SelectedCLA
        {
            get { return m_selectedCla; }
            set { m_selectedCla = value; Notify("SelectedCLA"); }
        }

        public Dictionary<string, byte> INS
        {
            get { return m_ins; }
            set { m_ins = value; Notify("INS"); }
        }

        public KeyValuePair<string, byte> SelectedINS
        {
            get { return m_selectedIns; }
            set { m_selectedIns = value; Notify("SelectedINS"); }
        }

        public Dictionary<string, byte> P1
        {
            get { return m_p1; }
            set { m_p1 = value; Notify("P1"); }
        }

        public KeyValuePair<string, byte> SelectedP1
        {
            get { return m_selectedP1; }
            set { m_selectedP1 = value; Notify("SelectedP1"); }
        }

        public Dictionary<string, byte> P2
        {
            get { return m_p2; }
            set { m_p2 = value; Notify("P2"); }
        }

        public KeyValuePair<string, byte> SelectedP2
        {
            get { return m_selectedP2; }
            set { m_selectedP2 = value; Notify("SelectedP2"); }
        }

        public Dictionary<string, byte> Lc
        {
            get { return m_lc; }
            set { m_lc = value; Notify("Lc"); }
        }

        public KeyValuePair<string, byte> SelectedLc
        {
            get { return m_selectedLc; }
            set { m_selectedLc = value; Notify("SelectedLc"); }
        }

        public ObservableCollection<string> DataList
        {
            get { return m_dataList; }
            set { m_dataList = value; Notify("DataList"); }
        }

        public string SelectedData
        {
            get { return m_selectedData; }
            set { m_selectedData = value; Notify("SelectedData"); }
        }

        public MaskType DataMask
        {
            get { return m_dataMask; }
            set { m_dataMask = value; Notify("DataMask"); }
        }

        public Dictionary<string, byte> Le
        {
            get { return m_le; }
            set { m_le = value; Notify("Le"); }
        }

        public KeyValuePair<string, byte> SelectedLe
        {
            get { return m_selectedLe; }
            set { m_selectedLe = value; Notify("SelectedLe"); }
        }

        #endregion

        #region commands

        public ICommand Cmd_PCSC_ExchangeDataCommand
        {
            get
            {
                // The command is created on first read and then cached, so every binding gets the
                // same command instance.
                return m_Cmd_PCSC_ExchangeDataCommand ?? (m_Cmd_PCSC_ExchangeDataCommand = new RelayCommand(ExecuteCmd_PCSC_ExchangeDataCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_PCSC_SetConfigurationCommand
        {
            get
            {
                return m_Cmd_PCSC_SetConfigurationCommand ?? (m_Cmd_PCSC_SetConfigurationCommand = new RelayCommand(ExecuteCmd_PCSC_SetConfigurationCommand, CanExecuteCommand));
            }
        }

        private bool CanExecuteCommand(object arg)
        {
            // Both commands share this check, so they are enabled or disabled together.
            return m_provider.CanExecutePCSCCommands();
        }

        /// <summary>
        /// The APDU is CLA INS P1 P2, then Lc and the data when UseData is set, then Le when UseLe
        /// is set. The data sent is kept at the top of DataList.
        /// </summary>
        private void ExecuteCmd_PCSC_ExchangeDataCommand(object arg)
        {
            // With the defaults (UseLe true, UseData false), the APDU is FF CA 00 00 00. With
            // UseData true, Lc 02 and data "0102" in hex, it becomes FF CA 00 00 02 01 02 followed
            // by Le. Lc is sent as chosen and is not derived from the data length.
            var apdu = new List<byte> { SelectedCLA.Value, SelectedINS.Value, SelectedP1.Value, SelectedP2.Value };
            if (UseData == true)
            {
                apdu.Add(SelectedLc.Value);
                apdu.AddRange(HexStringConverter.StringToByteArray(SelectedData, DataMask));
                // The history skips empty text and duplicates, and a new value goes to index 0 so
                // the latest one is listed first.
                if (!string.IsNullOrEmpty(SelectedData) && !DataList.Contains(SelectedData))
                    DataList.Insert(0, SelectedData);
            }
            if (UseLe == true)
                apdu.Add(SelectedLe.Value);

            var rwdData = new RwdData();
            // The whole APDU is passed as one byte array under TxBuffer to the provider's Exchange
            // command; the result is not examined here.
            rwdData.ArgumentMap.Add("TxBuffer", new List<object>() { apdu.ToArray(), typeof(byte[]) });
            m_provider.ExecuteRwdCommand("Exchange", rwdData);
        }

        /// <summary>
        /// Value 0 sets the transparent mode, any other value the normal one; the PC/SC mode the
        /// other pages test follows once the reader took it.
        /// </summary>
        private void ExecuteCmd_PCSC_SetConfigurationCommand(object arg)
        {
            // A null TransparentMode counts as the normal mode.
            var transparent = TransparentMode == true;
            var rwdData = new RwdData();
            rwdData.ArgumentMap.Add("Value", new List<object>() { transparent ? 0 : 1, typeof(int) });
            var result = m_provider.ExecuteRwdCommand("Set Configuration", rwdData);
            // pcscMode changes only when a result comes back with Status 0; otherwise the shared
            // mode keeps its previous value, while TransparentMode already shows the new choice.
            if (result != null && result.Status == 0)
                CommObjects.Instance.pcscMode = transparent ? PCSC_MODE.TRANSPARENT : PCSC_MODE.NORMAL;
        }

        #endregion

        #region method overrides

        /// <summary>
        /// The PC/SC page does nothing on Execute, and its Serialize and Deserialize read and write
        /// nothing.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion
    }
}
