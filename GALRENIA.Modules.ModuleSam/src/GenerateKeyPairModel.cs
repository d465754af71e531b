/*
 * Collects the parameters for generating a PKI key pair on a SAM and sends them to the provider as
 * a "PKI_CreateKeyPair" command. The constructor fills hex-string option lists and selects the
 * first entry of each. Most setters also copy their value into an ImportKeyModel resolved from the
 * container, so that model follows the choices made here. The command parses the selected strings
 * into bytes and ints and packs them, with the flags, into a SamData argument map. Serialize and
 * Deserialize write and read the same values in one fixed order, and reading goes through the
 * setters, so the import model is updated as well.
 */
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.Serialization;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using ActionService;
using SamAV2 = BraviNor.Hal.SamAV2;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Bound view model: nullable-bool flags come from check boxes, each "Selected…" string is
    /// parsed with its matching Mask property, and the flags and parsed values become the
    /// generate-key arguments.
    /// </summary>
    public class GenerateKeyPairModel : BaseModel, IGenerateKeyPairModel
    {
        /// <summary>
        /// Resolved by the name "SAMProvider"; it runs the generate command and also decides
        /// whether the command can execute.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Receives the value of most setters below, so it must be resolved before any property is
        /// assigned.
        /// </summary>
        private ImportKeyModel importKeyModel;

        private string m_SelectedKeyNoCEK;
        private string m_SelectedPKIKeyNo;
        private string m_SelectedKeyNoVCEK;
        private string m_SelectedRefNoKUC;
        private string m_SelectedPKInLen;
        private string m_SelectedPKIeLen;
        private string m_SelectedPKIe;

        private ObservableCollection<string> m_KeyNoCEKList;
        private ObservableCollection<string> m_KeyNoVCEKList;
        private ObservableCollection<string> m_RefNoKUCList;
        private ObservableCollection<string> m_PKInLenList;
        private ObservableCollection<string> m_PKIeLenList;
        private ObservableCollection<string> m_PKIeList;
        private ObservableCollection<string> m_PKIKeyNoList;

        /// <summary>
        /// The flags start unchecked; m_IsPKIeEnabled starts true because it is the negation of
        /// m_PKIExponentIsRandom, which starts false.
        /// </summary>
        private bool? m_CRTRepresentation = false;
        private bool? m_AllowPrivateKeyExport = false;
        private bool? m_DisableKeyEntry = false;
        private bool? m_DisableEncHandling = false;
        private bool? m_DisableSigHandling = false;
        private bool? m_EnableUpdateKeyEntries = false;
        private bool? m_PrivateKeyIsIncluded = false;
        private bool? m_PKIExponentIsRandom = false;
        private bool? m_UpdateOnlyKeySettings = false;
        private bool? m_IsPKIeEnabled = true;

        public GenerateKeyPairModel(IUnityContainer container)
            : base("GenerateKeyPair", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("SAMProvider");
            importKeyModel = container.Resolve<ImportKeyModel>();

            // Only three key numbers are offered for the PKI key entry.
            m_PKIKeyNoList = new ObservableCollection<string> { "0x00", "0x01", "0x02" };

            m_KeyNoCEKList = new ObservableCollection<string>();
            // Yields the 127 strings "0x00" through "0x7E"; a byte counter works here because 0x7E
            // + 1 does not wrap.
            for (byte index = 0x00; index <= 0x7E; index++)
                m_KeyNoCEKList.Add(string.Format("0x{0:X2}", index));

            m_KeyNoVCEKList = new ObservableCollection<string>();
            // An int counter is needed for the full 0x00–0xFF range: a byte index would wrap from
            // 0xFF to 0x00 and the loop would never end.
            for (int index = 0x00; index <= 0xFF; index++)
                m_KeyNoVCEKList.Add(string.Format("0x{0:X2}", index));

            m_RefNoKUCList = new ObservableCollection<string>();
            for (byte index = 0x00; index <= 0x0F; index++)
                m_RefNoKUCList.Add(string.Format("0x{0:X2}", index));
            // The format string has no placeholder, so the argument is ignored and the literal
            // "0xFF" is added after 0x00–0x0F, giving 17 entries.
            m_RefNoKUCList.Add(string.Format("0xFF", 0xFF));

            // The length and exponent lists start with a single zero entry each.
            m_PKIeLenList = new ObservableCollection<string> { "0x0000" };
            m_PKInLenList = new ObservableCollection<string> { "0x0000" };
            m_PKIeList = new ObservableCollection<string> { "0x00" };

            // Selections are set through the properties, not the fields, so each value is also
            // pushed into importKeyModel and added to its matching list if absent;
            // importKeyModel's lists must already exist here.
            SelectedPKIKeyNo = PKIKeyNoList.First();
            SelectedKeyNoCEK = KeyNoCEKList.First();
            SelectedKeyNoVCEK = KeyNoVCEKList.First();
            SelectedRefNoKUC = RefNoKUCList.First();
            SelectedPKIeLen = PKIeLenList.First();
            SelectedPKIe = PKIeList.First();
            SelectedPKInLen = PKInLenList.First();

            // The masks are set after the selections but before any parsing, which only happens
            // when the command runs.
            PKIKeyNoMask = MaskType.HEX;
            KeyNoCEKMask = MaskType.HEX;
            KeyNoVCEKMask = MaskType.HEX;
            RefNoKUCMask = MaskType.HEX;
            PKIeLenMask = MaskType.HEX;
            PKIeMask = MaskType.HEX;
            PKInLenMask = MaskType.HEX;
        }

        /// <summary>
        /// The exponent is either random or entered by hand, so this setter also drives
        /// IsPKIeEnabled: true gives false, false gives true, and null gives null (lifted
        /// negation). Both property changes are raised. This value is not copied to importKeyModel.
        /// </summary>
        public bool? PKIExponentIsRandom
        {
            get { return m_PKIExponentIsRandom; }
            set
            {
                m_PKIExponentIsRandom = value;
                m_IsPKIeEnabled = !value;
                Notify("PKIExponentIsRandom");
                Notify("IsPKIeEnabled");
            }
        }
        /// <summary>
        /// Read-only; it changes only through the PKIExponentIsRandom setter.
        /// </summary>
        public bool? IsPKIeEnabled
        {
            get
            {
                return m_IsPKIeEnabled;
            }
        }

        /// <summary>
        /// Stored and serialized only; it is not copied to importKeyModel.
        /// </summary>
        public bool? UpdateOnlyKeySettings
        {
            get { return m_UpdateOnlyKeySettings; }
            set
            {
                m_UpdateOnlyKeySettings = value;
                Notify("UpdateOnlyKeySettings");
            }
        }

        /// <summary>
        /// Hands the same collection object to importKeyModel, so after a set both models hold one
        /// list and a later Add through either one shows in both.
        /// </summary>
        public ObservableCollection<string> PKIKeyNoList
        {
            get { return m_PKIKeyNoList; }
            set
            {
                m_PKIKeyNoList = value;
                importKeyModel.PKIKeyNoList = value;
                Notify("PKIKeyNoList");
            }
        }
        /// <summary>
        /// Adds the value to importKeyModel's list before selecting it there, so the import model
        /// never selects an entry its list lacks. The same pattern is used for the other mirrored
        /// selections below.
        /// </summary>
        public string SelectedPKIKeyNo
        {
            get { return m_SelectedPKIKeyNo; }
            set
            {
                m_SelectedPKIKeyNo = value;
                if (!importKeyModel.PKIKeyNoList.Contains(value))
                    importKeyModel.PKIKeyNoList.Add(value);
                importKeyModel.SelectedPKIKeyNo = value;
                Notify("SelectedPKIKeyNo");
            }
        }
        public MaskType PKIKeyNoMask{get; set;}

        /// <summary>
        /// Each flag setter below stores the value, copies it to importKeyModel, then raises the
        /// change.
        /// </summary>
        public bool? AllowPrivateKeyExport
        {
            get { return m_AllowPrivateKeyExport; }
            set
            {
                m_AllowPrivateKeyExport = value;
                importKeyModel.AllowPrivateKeyExport = value;
                Notify("AllowPrivateKeyExport");
            }
        }

        public bool? CRTRepresentation
        {
            get { return m_CRTRepresentation; }
            set
            {
                m_CRTRepresentation = value;
                importKeyModel.CRTRepresentation = value;
                Notify("CRTRepresentation");
            }
        }

        public bool? DisableEncHandling
        {
            get { return m_DisableEncHandling; }
            set
            {
                m_DisableEncHandling = value;
                importKeyModel.DisableEncHandling = value;
                Notify("DisableEncHandling");
            }
        }

        public bool? DisableKeyEntry
        {
            get { return m_DisableKeyEntry; }
            set
            {
                m_DisableKeyEntry = value;
                importKeyModel.DisableKeyEntry = value;
                Notify("DisableKeyEntry");
            }
        }

        public bool? DisableSigHandling
        {
            get { return m_DisableSigHandling; }
            set
            {
                m_DisableSigHandling = value;
                importKeyModel.DisableSigHandling = value;
                Notify("DisableSigHandling");
            }
        }

        public bool? EnableUpdateKeyEntries
        {
            get { return m_EnableUpdateKeyEntries; }
            set
            {
                m_EnableUpdateKeyEntries = value;
                importKeyModel.EnableUpdateKeyEntries = value;
                Notify("EnableUpdateKeyEntries");
            }
        }

        public bool? PrivateKeyIsIncluded
        {
            get { return m_PrivateKeyIsIncluded; }
            set
            {
                m_PrivateKeyIsIncluded = value;
                importKeyModel.PrivateKeyIsIncluded = value;
                Notify("PrivateKeyIsIncluded");
            }
        }

        public ObservableCollection<string> KeyNoCEKList
        {
            get { return m_KeyNoCEKList; }
            set
            {
                m_KeyNoCEKList = value;
                importKeyModel.KeyNoCEKList = value;
                Notify("KeyNoCEKList");
            }
        }
        public string SelectedKeyNoCEK
        {
            get { return m_SelectedKeyNoCEK; }
            set
            {
                m_SelectedKeyNoCEK = value;
                if (!importKeyModel.KeyNoCEKList.Contains(value))
                    importKeyModel.KeyNoCEKList.Add(value);
                importKeyModel.SelectedKeyNoCEK = value;
                Notify("SelectedKeyNoCEK");
            }
        }
        public MaskType KeyNoCEKMask { get; set; }

        /// <summary>
        /// Unlike the other lists, this one is not copied to importKeyModel.
        /// </summary>
        public ObservableCollection<string> KeyNoVCEKList
        {
            get { return m_KeyNoVCEKList; }
            set
            {
                m_KeyNoVCEKList = value;
                Notify("KeyNoVCEKList");
            }
        }
        /// <summary>
        /// Forwarded to importKeyModel without checking that its list contains the value.
        /// </summary>
        public string SelectedKeyNoVCEK
        {
            get { return m_SelectedKeyNoVCEK; }
            set
            {
                m_SelectedKeyNoVCEK = value;
                importKeyModel.SelectedKeyNoVCEK = value;
                Notify("SelectedKeyNoVCEK");
            }
        }
        public MaskType KeyNoVCEKMask { get; set; }

        public ObservableCollection<string> RefNoKUCList
        {
            get { return m_RefNoKUCList; }
            set
            {
                m_RefNoKUCList = value;
                importKeyModel.RefNoKUCList = value;
                Notify("RefNoKUCList");
            }
        }
        public string SelectedRefNoKUC
        {
            get { return m_SelectedRefNoKUC; }
            set
            {
                m_SelectedRefNoKUC = value;
                if (!importKeyModel.RefNoKUCList.Contains(value))
                    importKeyModel.RefNoKUCList.Add(value);
                importKeyModel.SelectedRefNoKUC = value;
                Notify("SelectedRefNoKUC");
            }
        }
        public MaskType RefNoKUCMask { get; set; }

        public ObservableCollection<string> PKInLenList
        {
            get
            {
                return m_PKInLenList;
            }
            set
            {
                m_PKInLenList = value;
                importKeyModel.PKInLenList = value;
                Notify("PKInLenList");
            }
        }
        public string SelectedPKInLen
        {
            get
            {
                return m_SelectedPKInLen;
            }
            set
            {
                m_SelectedPKInLen = value;
                if (!importKeyModel.PKInLenList.Contains(value))
                    importKeyModel.PKInLenList.Add(value);
                importKeyModel.SelectedPKInLen = value;
                Notify("SelectedPKInLen");
            }
        }
        public MaskType PKInLenMask { get; set; }

        public ObservableCollection<string> PKIeLenList
        {
            get
            {
                return m_PKIeLenList;
            }
            set
            {
                m_PKIeLenList = value;
                importKeyModel.PKIeLenList = value;
                Notify("PKIeLenList");
            }
        }
        public string SelectedPKIeLen
        {
            get
            {
                return m_SelectedPKIeLen;
            }
            set
            {
                m_SelectedPKIeLen = value;
                if (!importKeyModel.PKIeLenList.Contains(value))
                    importKeyModel.PKIeLenList.Add(value);
                importKeyModel.SelectedPKIeLen = value;
                Notify("SelectedPKIeLen");
            }
        }
        public MaskType PKIeLenMask { get; set; }

        public ObservableCollection<string> PKIeList
        {
            get
            {
                return m_PKIeList;
            }
            set
            {
                m_PKIeList = value;
                importKeyModel.PKIeList = value;
                Notify("PKIeList");
            }
        }
        public string SelectedPKIe
        {
            get
            {
                return m_SelectedPKIe;
            }
            set
            {
                m_SelectedPKIe = value;
                if (!importKeyModel.PKIeList.Contains(value))
                    importKeyModel.PKIeList.Add(value);
                importKeyModel.SelectedPKIe = value;
                Notify("SelectedPKIe");
            }
        }
        public MaskType PKIeMask { get; set; }

        /// <summary>
        /// Queued with BeginInvoke, so the method returns before the work runs on the dispatcher
        /// thread, and the properties are read at that later time.
        /// </summary>
        private void ExecuteCmd_PKI_CreateKeyPairCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                SamAV2.PKIGenerateKey_Option pkiGenKey = new SamAV2.PKIGenerateKey_Option();
                // A null PKIExponentIsRandom counts as not random, so the exponent is fixed; only
                // true gives fixedExponent = false.
                pkiGenKey.fixedExponent = PKIExponentIsRandom != true;
                byte keyNo = HexStringConverter.StringToByte(SelectedPKIKeyNo, PKIKeyNoMask);

                SamAV2.PKI_KeyEntry.PKI_Set pkiSet = new SamAV2.PKI_KeyEntry.PKI_Set();
                // "== true" maps both null and false to false for each key-entry flag.
                pkiSet.allowPrivateKeyExport = AllowPrivateKeyExport == true;
                pkiSet.CRTRepresentation = CRTRepresentation == true;
                pkiSet.disabledEncryptionHandling = DisableEncHandling == true;
                pkiSet.disabledKeyEntry = DisableKeyEntry == true;
                pkiSet.disabledSignatureHandling = DisableSigHandling == true;
                pkiSet.enabledUpdateKeyEntries = EnableUpdateKeyEntries == true;
                pkiSet.privateKeyIncluded = PrivateKeyIsIncluded == true;

                // The key version of the CEK is parsed from the VCEK selection with its own mask.
                byte keyNoCEK = HexStringConverter.StringToByte(SelectedKeyNoCEK, KeyNoCEKMask);
                byte keyVerCEK = HexStringConverter.StringToByte(SelectedKeyNoVCEK, KeyNoVCEKMask); 
                byte refNoKUC = HexStringConverter.StringToByte(SelectedRefNoKUC, RefNoKUCMask);

                // The modulus and exponent lengths are parsed as ints, and the exponent value as a
                // byte array.
                int rsaLengthN = HexStringConverter.StringToInt(SelectedPKInLen, PKInLenMask);
                int rsaLengthE = HexStringConverter.StringToInt(SelectedPKIeLen, PKIeLenMask);
                byte[] RSAKeyE = HexStringConverter.StringToByteArray(SelectedPKIe, PKIeMask);

                // Each entry maps an argument name to a two-item list: the value, then its
                // declared type.
                SamData samData = new SamData();
                samData.ArgumentMap.Add("Option", new List<object>() { pkiGenKey, typeof(SamAV2.PKIGenerateKey_Option) });
                samData.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });
                samData.ArgumentMap.Add("PKISet", new List<object>() { pkiSet, typeof(SamAV2.PKI_KeyEntry.PKI_Set) });
                samData.ArgumentMap.Add("KeyNoCEK", new List<object>() { keyNoCEK, typeof(byte) });
                samData.ArgumentMap.Add("KeyVerCEK", new List<object>() { keyVerCEK, typeof(byte) });
                samData.ArgumentMap.Add("RefNoKUC", new List<object>() { refNoKUC, typeof(byte) });
                samData.ArgumentMap.Add("RSAKeyLengthN", new List<object>() { rsaLengthN, typeof(int) });
                samData.ArgumentMap.Add("RSAKeyLengthE", new List<object>() { rsaLengthE, typeof(int) });
                samData.ArgumentMap.Add("RSAKeyE", new List<object>() { RSAKeyE, typeof(byte[]) });

                // Uses the SamData built above; the command name is a plain string.
                m_provider.ExecuteSamCommand("PKI_CreateKeyPair", samData);

            }));
        }


        #region ICommand

        private ICommand m_Cmd_PKI_CreateKeyPairCommand;

        /// <summary>
        /// The RelayCommand is created on the first read and reused after that.
        /// </summary>
        public ICommand Cmd_PKI_CreateKeyPairCommand
        {
            get { return m_Cmd_PKI_CreateKeyPairCommand ?? (m_Cmd_PKI_CreateKeyPairCommand = new GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand(ExecuteCmd_PKI_CreateKeyPairCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Enablement depends only on the provider, not on whether the selections parse.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        #endregion

        /// <summary>
        /// Nothing runs here; generation happens only through Cmd_PKI_CreateKeyPairCommand.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Positional format: Deserialize must read the same values in exactly this order and with
        /// the same types, or the casts there fail or values land in the wrong properties.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Serialize the input parameters.
                formatter.Serialize(stream, PrivateKeyIsIncluded);
                // Flag order here: CRT, export, key entry, encryption, signature, update entries.
                formatter.Serialize(stream, CRTRepresentation);
                formatter.Serialize(stream, AllowPrivateKeyExport);
                formatter.Serialize(stream, DisableKeyEntry);
                formatter.Serialize(stream, DisableEncHandling);
                formatter.Serialize(stream, DisableSigHandling);
                formatter.Serialize(stream, EnableUpdateKeyEntries);

                // IsPKIeEnabled is not written; it is rebuilt from PKIExponentIsRandom when
                // reading.
                formatter.Serialize(stream, PKIExponentIsRandom);
                formatter.Serialize(stream, UpdateOnlyKeySettings);


                // The whole lists are stored, not only the selections, so entries added at run
                // time survive a round trip.
                formatter.Serialize(stream, PKIKeyNoList);
                formatter.Serialize(stream, KeyNoCEKList);
                formatter.Serialize(stream, KeyNoVCEKList);
                formatter.Serialize(stream, RefNoKUCList);
                formatter.Serialize(stream, PKIeLenList);
                formatter.Serialize(stream, PKIeList);
                formatter.Serialize(stream, PKInLenList);

                formatter.Serialize(stream, SelectedPKIKeyNo);
                formatter.Serialize(stream, SelectedKeyNoCEK);
                formatter.Serialize(stream, SelectedKeyNoVCEK);
                formatter.Serialize(stream, SelectedRefNoKUC);
                formatter.Serialize(stream, SelectedPKIeLen);
                formatter.Serialize(stream, SelectedPKIe);
                formatter.Serialize(stream, SelectedPKInLen);
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace; nothing is handled here.
                throw;
            }
        }

        /// <summary>
        /// Assigns through the setters, so importKeyModel is updated and change notifications fire
        /// for each value read.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                PrivateKeyIsIncluded = (bool?)formatter.Deserialize(stream);
                CRTRepresentation = (bool?)formatter.Deserialize(stream);
                AllowPrivateKeyExport = (bool?)formatter.Deserialize(stream);
                DisableKeyEntry = (bool?)formatter.Deserialize(stream);
                DisableEncHandling = (bool?)formatter.Deserialize(stream);
                DisableSigHandling = (bool?)formatter.Deserialize(stream);
                EnableUpdateKeyEntries = (bool?)formatter.Deserialize(stream);

                // This setter also recomputes IsPKIeEnabled from the stored value.
                PKIExponentIsRandom = (bool?)formatter.Deserialize(stream);
                UpdateOnlyKeySettings = (bool?)formatter.Deserialize(stream);

                // Lists are read before selections, so each selection setter checks and adds to
                // the list just assigned to importKeyModel, which for mirrored lists is the same
                // object as this model's list.
                PKIKeyNoList = (ObservableCollection<string>)formatter.Deserialize(stream);
                KeyNoCEKList = (ObservableCollection<string>)formatter.Deserialize(stream);
                // KeyNoVCEKList's setter does not copy it to importKeyModel.
                KeyNoVCEKList = (ObservableCollection<string>)formatter.Deserialize(stream);
                RefNoKUCList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIeLenList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIeList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKInLenList = (ObservableCollection<string>)formatter.Deserialize(stream);

                // A stored selection missing from a restored list is added to it by the setter.
                SelectedPKIKeyNo = (string)formatter.Deserialize(stream);
                SelectedKeyNoCEK = (string)formatter.Deserialize(stream);
                SelectedKeyNoVCEK = (string)formatter.Deserialize(stream);
                SelectedRefNoKUC = (string)formatter.Deserialize(stream);
                SelectedPKIeLen = (string)formatter.Deserialize(stream);
                SelectedPKIe = (string)formatter.Deserialize(stream);
                SelectedPKInLen = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // Rethrows unchanged; properties set before the failure keep their new values.
                throw;
            }
        }
    }
}
