/*
 * Holds the editable state of a DESFire EV2 create-application form and turns it into an
 * "EV2CreateApp" command for the provider that the Unity container resolves. Every property setter
 * stores its value and then raises Notify with the property name, so a bound view sees each
 * change. Two small commands keep mutually exclusive flag groups in step: the crypto mode and the
 * DF name format. The create command checks the key settings text, then, on the dispatcher, packs
 * flags and hex strings into key-setting bytes, an option code and byte arrays inside a DesData
 * argument map. The constructor fills the drop-down lists and defaults, and Serialize and
 * Deserialize save and restore 27 values in one fixed order that both must keep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Properties;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Threading;
using System.Threading;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// View model for the create-application form. Setters notify, commands act on the current
    /// property values, and the provider resolved in the constructor both gates the create command
    /// and carries it out.
    /// </summary>
    public class CreateApplicationModel : BaseModel, ICreateApplicationModel
    {
        #region NonSerialized objects
        /// <summary>
        /// Container passed to the constructor; it is used there only to resolve the provider.
        /// </summary>
        [NonSerialized]
        IUnityContainer m_container;

        /// <summary>
        /// Provider resolved under the name "Provider". CanExecuteCommand asks it whether EV2
        /// commands may run, and the create command hands it the finished DesData.
        /// </summary>
        [NonSerialized]
        IProvider m_provider;

        /// <summary>
        /// Hex strings "00" to "0E" built in the constructor; the chosen one is ORed into the low
        /// bits of the second key-settings byte.
        /// </summary>
        [NonSerialized]
        List<string> m_NoofKeysOption;

        /// <summary>
        /// Set to the first list entry, "00", by the constructor.
        /// </summary>
        string m_SelectedNoofKeysOption = "";
        /// <summary>
        /// Hex text for the key access option. The create command shifts its byte into the upper
        /// four bits of the first key-settings byte. The constructor sets it to "0E".
        /// </summary>
        [NonSerialized]
        string m_SelectedCreateAppKeyAccessOption = "";
        /// <summary>
        /// Four-character hex text. The constructor leaves it null, and the create command refuses
        /// to run until it holds exactly four characters.
        /// </summary>
        string m_SelectedKeySettingsByteValue;
        /// <summary>
        /// Hex text that becomes the last byte of the key set values array; the constructor sets it
        /// to "0E".
        /// </summary>
        string m_SelectedRollKeySetAccessOpt = "";

        //Unmanaged  fields
        List<string> m_MaxKeySizeList;
        /// <summary>
        /// Hex strings "02" through "10" (2 to 16 decimal), offered as the number of key sets.
        /// </summary>
        List<string> m_NoOfKeySets;
        /// <summary>
        /// Together with IsDFNameEnabled this picks the option code: file ID only gives 1, DF name
        /// only gives 2, and both give 3.
        /// </summary>
        bool? m_CreateAppUseISOFileID = false;
        bool? m_CreateAppUseISODFName = false;
        /// <summary>
        /// Hex DF name input is the default; the DF name command keeps this flag and
        /// CreateAppUseISODFName opposite each other.
        /// </summary>
        bool? m_CreateAppUseISODFHexName = true;
        bool? m_IsDFNameEnabled = false;

        #endregion

        #region Managed Fields
        /// <summary>
        /// Setting this to false through the property also clears the three key settings 3 bit
        /// flags.
        /// </summary>
        bool? m_IsKeySetPresent = false;
        bool? m_IsKeySett3Bit0Present = false;
        bool? m_IsKeySett3Bit1Present = false;
        bool? m_IsKeySett3Bit2Present = false;
        bool? m_CreateAppConfigChange = false;
        bool? m_CreateAppCreateDelWOMasterKey = false;
        bool? m_CreateAppFreeDirListWOMasterKey = false;
        bool? m_CreateAppAllowMasterKeyChange = false;
        bool? m_CreateAppAllowApptoCreateISOFileIDs = false;

        /// <summary>
        /// Hex text for the application ID, parsed into the AppID argument; the constructor sets it
        /// to "000000".
        /// </summary>
        string m_CreateAppAppID = "";
        string m_CreateAppISOFileID = "";
        string m_CreateAppISODFName = "";
        string m_CreateAppISODFHexName = "";
        /// <summary>
        /// One of the MaxKeySizeList strings, parsed as the third key set value byte.
        /// </summary>
        string m_MaxKeySize = "";
        string m_SelectedNoOfKeySets = "";
        /// <summary>
        /// Hex text for the first key set value byte; the constructor sets it to "00".
        /// </summary>
        string m_AKSVersion = "";
        bool? m_CreateAppISOFileIDsforFiles = false;
        /// <summary>
        /// Holds 0, 1 or 2, set together with the three selection flags below by the crypto mode
        /// command. It is shifted into the top two bits of the second key-settings byte.
        /// </summary>
        byte m_CreateAppCryptoMode;
        [NonSerialized]
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_CreateAppCryptoModeSelectCommand;
        [NonSerialized]
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_CreateAppDFNameSelectCommand;
        /// <summary>
        /// Matches the default crypto mode 0, so the 3DES flag starts selected.
        /// </summary>
        bool? m_Is3DESSelected = true;
        bool? m_Is3k3DESSelected = false;
        bool? m_IsAESSelected = false;
        [NonSerialized]
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_Cmd_DESEV2CreateAppCommand;


        #endregion

        #region Public Interface
        /// <summary>
        /// Created on first read and cached in its field, so every later read returns the same
        /// command instance. Its parameter picks the crypto mode.
        /// </summary>
        public ICommand CreateAppCryptoModeSelectCommand
        {
            get
            {
                return m_CreateAppCryptoModeSelectCommand = m_CreateAppCryptoModeSelectCommand ?? new RelayCommand(ExecuteEV2CreateAppCryptoModeCommand);
            }
        }

        /// <summary>
        /// Created lazily like the crypto mode command; its parameter picks hex or string DF name
        /// input.
        /// </summary>
        public ICommand CreateAppDFNameSelectCommand
        {
            get
            {
                return m_CreateAppDFNameSelectCommand = m_CreateAppDFNameSelectCommand ?? new RelayCommand(ExecuteCreateAppDFNameCommand);
            }
        }
        /// <summary>
        /// The only command here with a can-execute check, and that check defers to the provider.
        /// </summary>
        public ICommand Cmd_DESEV2CreateAppCommand
        {
            get
            {
                return m_Cmd_DESEV2CreateAppCommand = m_Cmd_DESEV2CreateAppCommand ?? new RelayCommand(ExecuteEV2CreateAppCommand, CanExecuteCommand);
            }
        }

        public List<string> NoofKeysOption
        {
            get { return m_NoofKeysOption; }
            set
            {
                m_NoofKeysOption = value;
                Notify("NoofKeysOption");
            }
        }

        /// <summary>
        /// Like every setter in this model, it assigns the field and then raises Notify with the
        /// property name; no validation happens at this point.
        /// </summary>
        public string SelectedNoofKeysOption
        {
            get { return m_SelectedNoofKeysOption; }
            set
            {
                m_SelectedNoofKeysOption = value;
                Notify("SelectedNoofKeysOption");
            }
        }

        public string SelectedCreateAppKeyAccessOption
        {
            get { return m_SelectedCreateAppKeyAccessOption; }
            set
            {
                m_SelectedCreateAppKeyAccessOption = value;
                Notify("SelectedCreateAppKeyAccessOption");
            }
        }
        public string SelectedKeySettingsByteValue
        {
            get { return m_SelectedKeySettingsByteValue; }
            set
            {
                m_SelectedKeySettingsByteValue = value;
                Notify("SelectedKeySettingsByteValue");
            }
        }

        public string SelectedRollKeySetAccessOpt
        {
            get { return m_SelectedRollKeySetAccessOpt; }
            set
            {
                m_SelectedRollKeySetAccessOpt = value;
                Notify("SelectedRollKeySetAccessOpt");
            }
        }

        public bool? CreateAppUseISOFileID
        {
            get { return m_CreateAppUseISOFileID; }
            set
            {
                m_CreateAppUseISOFileID = value;
                Notify("CreateAppUseISOFileID");
            }
        }
        public bool? CreateAppUseISODFName
        {
            get { return m_CreateAppUseISODFName; }
            set
            {
                m_CreateAppUseISODFName = value;
                Notify("CreateAppUseISODFName");
            }
        }
        public bool? IsDFNameEnabled
        {
            get { return m_IsDFNameEnabled; }
            set
            {
                m_IsDFNameEnabled = value;
                Notify("IsDFNameEnabled");
            }
        }
        public bool? CreateAppUseISODFHexName
        {
            get { return m_CreateAppUseISODFHexName; }
            set
            {
                m_CreateAppUseISODFHexName = value;
                Notify("CreateAppUseISODFHexName");
            }
        }
        public bool? CreateAppConfigChange
        {
            get { return m_CreateAppConfigChange; }
            set
            {
                m_CreateAppConfigChange = value;
                Notify("CreateAppConfigChange");
            }
        }
        public bool? CreateAppCreateDelWOMasterKey
        {
            get { return m_CreateAppCreateDelWOMasterKey; }
            set
            {
                m_CreateAppCreateDelWOMasterKey = value;
                Notify("CreateAppCreateDelWOMasterKey");
            }
        }

        public bool? CreateAppAllowApptoCreateISOFileIDs
        {
            get { return m_CreateAppAllowApptoCreateISOFileIDs; }
            set
            {
                m_CreateAppAllowApptoCreateISOFileIDs = value;
                Notify("CreateAppAllowApptoCreateISOFileIDs");
            }
        }
        public bool? CreateAppFreeDirListWOMasterKey
        {
            get { return m_CreateAppFreeDirListWOMasterKey; }
            set
            {
                m_CreateAppFreeDirListWOMasterKey = value;
                Notify("CreateAppFreeDirListWOMasterKey");
            }
        }
        public bool? CreateAppAllowMasterKeyChange
        {
            get { return m_CreateAppAllowMasterKeyChange; }
            set
            {
                m_CreateAppAllowMasterKeyChange = value;
                Notify("CreateAppAllowMasterKeyChange");
            }
        }
        /// <summary>
        /// A false value also resets the three bit flags through their own setters, so each one
        /// notifies before this property does. A null value leaves them alone, since null == false
        /// is false.
        /// </summary>
        public bool? IsKeySetPresent
        {
            get { return m_IsKeySetPresent; }
            set
            {
                m_IsKeySetPresent = value;
                if (m_IsKeySetPresent == false)
                {
                    IsKeySett3Bit0Present = false;
                    IsKeySett3Bit1Present = false;
                    IsKeySett3Bit2Present = false;
                }
                Notify("IsKeySetPresent");
            }
        }
        public bool? IsKeySett3Bit0Present
        {
            get { return m_IsKeySett3Bit0Present; }
            set
            {
                m_IsKeySett3Bit0Present = value;
                Notify("IsKeySett3Bit0Present");
            }
        }
        public bool? IsKeySett3Bit1Present
        {
            get { return m_IsKeySett3Bit1Present; }
            set
            {
                m_IsKeySett3Bit1Present = value;
                Notify("IsKeySett3Bit1Present");
            }
        }
        public bool? IsKeySett3Bit2Present
        {
            get { return m_IsKeySett3Bit2Present; }
            set
            {
                m_IsKeySett3Bit2Present = value;
                Notify("IsKeySett3Bit2Present");
            }
        }

        public string CreateAppAppID
        {
            get { return m_CreateAppAppID; }
            set
            {
                m_CreateAppAppID = value;
                Notify("CreateAppAppID");
            }
        }
        public string CreateAppISOFileID
        {
            get { return m_CreateAppISOFileID; }
            set
            {
                m_CreateAppISOFileID = value;
                Notify("CreateAppISOFileID");
            }
        }
        public string CreateAppISODFName
        {
            get { return m_CreateAppISODFName; }
            set
            {
                m_CreateAppISODFName = value;
                Notify("CreateAppISODFName");
            }
        }
        public string CreateAppISODFHexName
        {
            get { return m_CreateAppISODFHexName; }
            set
            {
                m_CreateAppISODFHexName = value;
                Notify("CreateAppISODFHexName");
            }
        }
        public bool? CreateAppISOFileIDsforFiles
        {
            get { return m_CreateAppISOFileIDsforFiles; }
            set
            {
                m_CreateAppISOFileIDsforFiles = value;
                Notify("CreateAppISOFileIDsforFiles");
            }
        }

        public string MaxKeySize
        {
            get { return m_MaxKeySize; }
            set
            {
                m_MaxKeySize = value;
                Notify("MaxKeySize");
            }
        }
        public List<string> MaxKeySizeList
        {
            get { return m_MaxKeySizeList; }
            set
            {
                m_MaxKeySizeList = value;
                Notify("MaxKeySizeList");
            }
        }
        public List<string> NoOfKeySets
        {
            get { return m_NoOfKeySets; }
            set
            {
                m_NoOfKeySets = value;
                Notify("NoOfKeySets");
            }
        }
        public string SelectedNoOfKeySets
        {
            get { return m_SelectedNoOfKeySets; }
            set
            {
                m_SelectedNoOfKeySets = value;
                Notify("SelectedNoOfKeySets");
            }
        }

        public string AKSVersion
        {
            get { return m_AKSVersion; }
            set
            {
                m_AKSVersion = value;
                Notify("AKSVersion");
            }
        }
        /// <summary>
        /// The crypto mode command keeps this consistent with the three selection flags; setting
        /// this property directly does not update them.
        /// </summary>
        public byte CreateAppCryptoMode
        {
            get { return m_CreateAppCryptoMode; }
            set
            {
                m_CreateAppCryptoMode = value;
                Notify("CreateAppCryptoMode");
            }
        }

        public bool? Is3DESSelected
        {
            get { return m_Is3DESSelected; }
            set
            {
                m_Is3DESSelected = value;
                Notify("Is3DESSelected");
            }
        }
        public bool? Is3k3DESSelected
        {
            get { return m_Is3k3DESSelected; }
            set
            {
                m_Is3k3DESSelected = value;
                Notify("Is3k3DESSelected");
            }
        }
        public bool? IsAESSelected
        {
            get { return m_IsAESSelected; }
            set
            {
                m_IsAESSelected = value;
                Notify("IsAESSelected");
            }
        }

        #endregion

        #region Private Methods
        #region CmdExecute
        /// <summary>
        /// Queues the update on the dispatcher, so the properties change only after the command
        /// call returns. "3DES", "3K3DES" and "AES" map to modes 0, 1 and 2, and null or any other
        /// string falls back to mode 0 with 3DES selected. A non-string parameter makes the cast
        /// throw inside the queued work.
        /// </summary>
        private void ExecuteEV2CreateAppCryptoModeCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {

                String commandParam;
                {
                    if ((commandParam = (string)arg) != null)
                    {
                        if (commandParam == "3DES")
                        {
                            CreateAppCryptoMode = 0;
                            Is3DESSelected = true;
                            Is3k3DESSelected = false;
                            IsAESSelected = false;
                        }
                        else if (commandParam == "3K3DES")
                        {
                            CreateAppCryptoMode = 1;
                            Is3DESSelected = false;
                            Is3k3DESSelected = true;
                            IsAESSelected = false;
                        }
                        else if (commandParam == "AES")
                        {
                            CreateAppCryptoMode = 2;
                            Is3DESSelected = false;
                            Is3k3DESSelected = false;
                            IsAESSelected = true;
                        }
                        else
                        {
                            // Unrecognised text ends in the same state as "3DES".
                            CreateAppCryptoMode = 0;
                            Is3DESSelected = true;
                            Is3k3DESSelected = false;
                            IsAESSelected = false;
                        }
                    }
                    else
                    {
                        CreateAppCryptoMode = 0;
                        Is3DESSelected = true;
                        Is3k3DESSelected = false;
                        IsAESSelected = false;
                    }
                }
            }));
        }

        /// <summary>
        /// "DFHEX" selects hex name input and "DFSTR" selects string input, each clearing the other
        /// flag. Null or any other text changes nothing, and IsDFNameEnabled is not touched here.
        /// </summary>
        private void ExecuteCreateAppDFNameCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                String commandParam;
                {
                    if ((commandParam = (string)arg) != null)
                    {
                        if (commandParam == "DFHEX")
                        {
                            CreateAppUseISODFHexName = true;
                            CreateAppUseISODFName = false;
                        }
                        else if (commandParam == "DFSTR")
                        {
                            CreateAppUseISODFName = true;
                            CreateAppUseISODFHexName = false;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Checks its input synchronously, then builds and sends the command in queued dispatcher
        /// work. The bytes come from the property values at the time that work runs, not at the
        /// time the command was invoked.
        /// </summary>
        private void ExecuteEV2CreateAppCommand(object arg)
        {
            // Captured by the queued lambda, which overwrites it with the parsed key settings
            // text.
            byte[] keySetsByteArray = new byte[0];

            // Null, or any length other than four characters, stops here with a message box, and
            // nothing is queued.
            if (SelectedKeySettingsByteValue == null || SelectedKeySettingsByteValue.Length != 4)
            {
                MessageBox.Show("Key Settings HEX value should be typed or selected from drop down or chosen using Check Boxes.");
                return;
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // A new DesData is built on each run, so arguments never carry over between sends.
                DesData commandData = new DesData();
                byte option = 0;
                byte[] ISOFileID = null;
                byte[] ISODFName = null;
                byte[] keysettings = new byte[4];
                byte KeyAccessRights;
                byte keySetting1;
                byte keySetting2;
                //Get KeyAccessRights
                KeyAccessRights = 0x00;
                // Moves the access option byte to the upper nibble; for example, the default "0E"
                // gives 0xE0. The byte cast drops any bits shifted past bit 7.
                KeyAccessRights = (byte)((HexStringConverter.StringToByte(SelectedCreateAppKeyAccessOption, MaskType.Hex)) << 4);

                keySetsByteArray = HexStringConverter.StringToByteArray(SelectedKeySettingsByteValue, MaskType.Hex);

                // A byte is never negative, so only the upper bound matters. A first parsed byte
                // above 15 ends the work silently, with no message and no command sent.
                if ((keySetsByteArray[0] >= 00) && (keySetsByteArray[0] <= 15))
                {
                    // ORs into the access rights byte whatever HexStringConverter.StringToByte
                    // yields for the same four-character text.
                    KeyAccessRights |= HexStringConverter.StringToByte(SelectedKeySettingsByteValue, MaskType.Hex);
                }
                else
                {
                    return;
                }

                //Get KeySettings1 Values
                keySetting1 = CreateAppCryptoMode;
                // The crypto mode takes bits 7 and 6; mode 2 (AES), for example, becomes 0x80.
                keySetting1 = (byte)((keySetting1) << 6);
                bool valueofCrAppAllowApptoCreateISOFileIDs = CreateAppAllowApptoCreateISOFileIDs == true;
                keysettings[0] = (byte)(valueofCrAppAllowApptoCreateISOFileIDs == true ? 0x01 : 0x00);
                // The ISO file ID permission goes to bit 5, using keysettings[0] as a scratch 0 or
                // 1.
                keySetting1 = (byte)(keySetting1 | (keysettings[0] << 5));
                keysettings[0] = (byte)((IsKeySetPresent == true) ? 0x01 : 0x00);
                // Key set presence goes to bit 4.
                keySetting1 = (byte)(keySetting1 | ((keysettings[0]) << 4));
                // The number-of-keys byte fills the low bits. For example, AES with ISO file IDs
                // allowed, a key set present and "05" gives 0x80 | 0x20 | 0x10 | 0x05 = 0xB5.
                keySetting1 = (byte)(keySetting1 | (HexStringConverter.StringToByte(SelectedNoofKeysOption, MaskType.Hex)));

                //Get Keysettings2 Values
                keySetting2 = 0x00;

                //Get Keysettings3 Values
                keysettings[0] = (byte)((IsKeySett3Bit0Present == true) ? 0x01 : 0x00);
                keysettings[1] = (byte)((IsKeySett3Bit1Present == true) ? 0x01 : 0x00);
                keysettings[2] = (byte)((IsKeySett3Bit2Present == true) ? 0x01 : 0x00);

                // The three flags land in bits 0, 1 and 2. All three set gives 0x07; only bit 1
                // set gives 0x02.
                keySetting2 |= keysettings[0];
                keySetting2 = (byte)((keySetting2) | ((keysettings[1]) << 1));
                keySetting2 = (byte)((keySetting2) | ((keysettings[2]) << 2));

                // The four branches cover every true/false pair. If either flag is null, no
                // comparison matches and the final else uses option 0.
                if (((CreateAppUseISOFileID == true) && (IsDFNameEnabled == true)) == true)
                {
                    option = 3;
                    // The file ID text is parsed as hex.
                    ISOFileID = HexStringConverter.StringToByteArray(CreateAppISOFileID, MaskType.Hex);
                    // CreateAppUseISODFName alone decides the format. String input is parsed with
                    // MaskType.None and hex input with MaskType.Hex, so a null or false value
                    // selects the hex text.
                    if ((CreateAppUseISODFName == true) == true)
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFName, MaskType.None);
                    else
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFHexName, MaskType.Hex);
                }
                else if (((CreateAppUseISOFileID == false) && (IsDFNameEnabled == false)) == true)
                {
                    // Neither identifier is sent; ISOFileID and ISODFName stay null.
                    option = 0;
                }
                else if (((CreateAppUseISOFileID == true) && (IsDFNameEnabled == false)) == true)
                {
                    option = 1;
                    ISOFileID = HexStringConverter.StringToByteArray(CreateAppISOFileID, MaskType.Hex);
                }
                else if (((CreateAppUseISOFileID == false) && (IsDFNameEnabled == true)) == true)
                {
                    option = 2;
                    if ((CreateAppUseISODFName == true) == true)
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFName, MaskType.None);
                    else
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFHexName, MaskType.Hex);
                }
                else
                    option = 0;

                // Zero when no DF name is sent; otherwise the array length cast to byte, which
                // keeps only the low eight bits.
                byte ISODFNameCount = 0;
                if (ISODFName != null)
                {
                    ISODFNameCount = (byte)(ISODFName.Count());
                }

                // Four bytes in a fixed order: AKS version, number of key sets, maximum key size
                // and roll key set access option. The constructor defaults give 00, 02, 10 and 0E.
                byte[] keySetValues = new byte[4];
                keySetValues[0] = HexStringConverter.StringToByte(AKSVersion, MaskType.Hex);
                keySetValues[1] = HexStringConverter.StringToByte(SelectedNoOfKeySets, MaskType.Hex);
                keySetValues[2] = HexStringConverter.StringToByte(MaxKeySize, MaskType.Hex);
                keySetValues[3] = HexStringConverter.StringToByte(SelectedRollKeySetAccessOpt, MaskType.Hex);

                byte[] appid = HexStringConverter.StringToByteArray(CreateAppAppID, MaskType.Hex);

                // Each entry maps an argument name to a two-item list holding the value and its
                // type. The computed bytes go in under offset names: the access rights byte as
                // KeySettings1, keySetting1 as KeySettings2 and keySetting2 as KeySettings3.
                commandData.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) }); ;
                commandData.ArgumentMap.Add("AppID", new List<object>() { appid, typeof(byte[]) });
                commandData.ArgumentMap.Add("KeySettings1", new List<object>() { KeyAccessRights, typeof(byte) });
                commandData.ArgumentMap.Add("KeySettings2", new List<object>() { keySetting1, typeof(byte) });
                commandData.ArgumentMap.Add("KeySettings3", new List<object>() { keySetting2, typeof(byte) });
                commandData.ArgumentMap.Add("KeySetValues", new List<object>() { keySetValues, typeof(byte[]) });
                // ISOFileID and ISODFName are added even when null, still paired with their type.
                commandData.ArgumentMap.Add("ISOFileID", new List<object>() { ISOFileID, typeof(byte[]) });
                commandData.ArgumentMap.Add("ISODFName", new List<object>() { ISODFName, typeof(byte[]) });
                commandData.ArgumentMap.Add("ISODFNameCount", new List<object>() { ISODFNameCount, typeof(byte) });

                // Runs on the dispatcher thread as the last step of the queued work.
                m_provider.ExecuteDESFireCommand("EV2CreateApp", commandData);
            }));
        }
        #endregion

        #endregion

        #region Base Overrides
        /// <summary>
        /// Empty; this model does its work through its commands.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// The create command's RelayCommand evaluates this, and it returns the provider's answer
        /// unchanged.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return (m_provider.CanExecuteDESFireEV2Command());
        }

        #endregion

        /// <summary>
        /// The base receives the title "Create Application ", with a trailing space.
        /// </summary>
        public CreateApplicationModel(IUnityContainer container)
            : base("Create Application ", container)
        {
            m_container = container;
            // Resolved by name; a failed resolution propagates out of the constructor before any
            // list is built.
            m_provider = m_container.Resolve<IProvider>("Provider", new ResolverOverride[] {});

            m_NoofKeysOption = new List<string>();
            // Fifteen entries, "00" to "0E", each formatted as two upper-case hex digits.
            for (Int32 jLoop = 0; jLoop <= 14; ++jLoop)
            {
                m_NoofKeysOption.Add(string.Format("{0:X2}", (byte)jLoop));
            }
            m_SelectedNoofKeysOption = m_NoofKeysOption.First();

            // Both access options start at "0E"; the key settings byte text stays unset.
            m_SelectedCreateAppKeyAccessOption = "0E";
            m_SelectedRollKeySetAccessOpt = "0E";
            m_NoOfKeySets = new List<string>();

            // Loop values 2 to 16 format as "02" through "0F" and then "10".
            for (Int32 jLoop = 2; jLoop <= 16; ++jLoop)
            {
                m_NoOfKeySets.Add(string.Format("{0:X2}", (byte)jLoop));
            }
            m_SelectedNoOfKeySets = m_NoOfKeySets.First();

            m_MaxKeySizeList = new List<string>();
            // The values 16 and 24 appear as "10" and "18", and "10" is selected.
            m_MaxKeySizeList.Add(string.Format("{0:X2}", (byte)16));
            m_MaxKeySizeList.Add(string.Format("{0:X2}", (byte)24));
            m_MaxKeySize = m_MaxKeySizeList.First();

            m_CreateAppAppID = "000000";
            m_CreateAppISOFileID = "";
            m_CreateAppISODFName = "";
            m_AKSVersion = "00";

        }


        #region Serialization/Deserialization

        /// <summary>
        /// Writes 27 values one after another. Deserialize reads them back in exactly this order
        /// and with matching types, so any change here must be mirrored there, and streams saved
        /// before the change will no longer read back correctly.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, CreateAppAppID);
                // A null selection is saved as the last list entry, "0E", rather than as null.
                formatter.Serialize(stream, (SelectedNoofKeysOption == null) ? NoofKeysOption.Last() : SelectedNoofKeysOption);
                // Likewise, a null access option is saved as the last entry of
                // StaticViewModel.Instance.AccessOptions.
                formatter.Serialize(stream, (SelectedCreateAppKeyAccessOption == null) ? StaticViewModel.Instance.AccessOptions.Last() : SelectedCreateAppKeyAccessOption);
                formatter.Serialize(stream, CreateAppConfigChange);
                formatter.Serialize(stream, CreateAppCreateDelWOMasterKey);
                formatter.Serialize(stream, CreateAppFreeDirListWOMasterKey);
                formatter.Serialize(stream, CreateAppAllowMasterKeyChange);
                formatter.Serialize(stream, CreateAppAllowApptoCreateISOFileIDs);
                formatter.Serialize(stream, CreateAppUseISOFileID);
                formatter.Serialize(stream, CreateAppUseISODFName);
                formatter.Serialize(stream, CreateAppUseISODFHexName);
                formatter.Serialize(stream, IsDFNameEnabled);
                formatter.Serialize(stream, CreateAppISOFileID);
                formatter.Serialize(stream, CreateAppISODFName);
                formatter.Serialize(stream, CreateAppISODFHexName);
                formatter.Serialize(stream, IsKeySetPresent);
                formatter.Serialize(stream, IsKeySett3Bit0Present);
                formatter.Serialize(stream, IsKeySett3Bit1Present);
                formatter.Serialize(stream, IsKeySett3Bit2Present);
                formatter.Serialize(stream, AKSVersion);
                formatter.Serialize(stream, SelectedNoOfKeySets);
                formatter.Serialize(stream, MaxKeySize);
                formatter.Serialize(stream, SelectedRollKeySetAccessOpt);
                // The crypto mode is a plain byte, and Deserialize unboxes it with a byte cast, so
                // the saved type must stay byte.
                formatter.Serialize(stream, CreateAppCryptoMode);
                formatter.Serialize(stream, Is3DESSelected);
                formatter.Serialize(stream, Is3k3DESSelected);
                formatter.Serialize(stream, IsAESSelected);
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Assigns through the properties, so every restored value raises Notify.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                CreateAppAppID = (string)formatter.Deserialize(stream);
                SelectedNoofKeysOption = (string)formatter.Deserialize(stream);
                SelectedCreateAppKeyAccessOption = (string)formatter.Deserialize(stream);
                CreateAppConfigChange = (bool?)formatter.Deserialize(stream);
                CreateAppCreateDelWOMasterKey = (bool?)formatter.Deserialize(stream);
                CreateAppFreeDirListWOMasterKey = (bool?)formatter.Deserialize(stream);
                CreateAppAllowMasterKeyChange = (bool?)formatter.Deserialize(stream);
                CreateAppAllowApptoCreateISOFileIDs = (bool?)formatter.Deserialize(stream);
                CreateAppUseISOFileID = (bool?)formatter.Deserialize(stream);
                CreateAppUseISODFName = (bool?)formatter.Deserialize(stream);
                CreateAppUseISODFHexName = (bool?)formatter.Deserialize(stream);
                IsDFNameEnabled = (bool?)formatter.Deserialize(stream);
                CreateAppISOFileID = (string)formatter.Deserialize(stream);
                CreateAppISODFName = (string)formatter.Deserialize(stream);
                CreateAppISODFHexName = (string)formatter.Deserialize(stream);
                // Read before the three bit flags, so a restored false clears them first and their
                // saved values are then applied on top.
                IsKeySetPresent = (bool?)formatter.Deserialize(stream);
                IsKeySett3Bit0Present = (bool?)formatter.Deserialize(stream);
                IsKeySett3Bit1Present = (bool?)formatter.Deserialize(stream);
                IsKeySett3Bit2Present = (bool?)formatter.Deserialize(stream);
                AKSVersion = (string)formatter.Deserialize(stream);
                SelectedNoOfKeySets = (string)formatter.Deserialize(stream);
                MaxKeySize = (string)formatter.Deserialize(stream);
                SelectedRollKeySetAccessOpt = (string)formatter.Deserialize(stream);
                // The mode and the three selection flags are restored independently; nothing
                // re-derives one from the other.
                CreateAppCryptoMode = (byte)formatter.Deserialize(stream);
                Is3DESSelected = (bool?)formatter.Deserialize(stream);
                Is3k3DESSelected = (bool?)formatter.Deserialize(stream);
                IsAESSelected = (bool?)formatter.Deserialize(stream);

            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
