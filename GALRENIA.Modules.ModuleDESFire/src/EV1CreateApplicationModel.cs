/*
 * Holds the editable parameters for creating an application on a DESFire EV1 card and turns them
 * into one provider call. Each property setter stores its value and raises change notification.
 * Two selector commands keep groups of flags consistent: the crypto mode with its three radio
 * flags, and string versus hex DF name input. The create command checks the key settings text,
 * then packs the fields into two key settings bytes, an option byte and an optional ISO file ID
 * and DF name, and sends them as "CreateApp". Serialize and Deserialize handle twenty values in
 * one fixed order, so the two lists must be changed together.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using System.Windows.Threading;
using GALRENIA.Resources;
using System.Windows;
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using System.Threading;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1CreateApplicationModel : BaseModel, IEV1CreateApplicationModel
    {
        /// <summary>
        /// Resolved in the constructor; used for the create command's CanExecute and for the
        /// CreateApp call.
        /// </summary>
        private IProvider m_provider;
        private IUnityContainer m_container;
        #region Field Declarations
        /// <summary>
        /// Written first in the serialized stream and read back first.
        /// </summary>
        private KeyValuePair<string, byte>m_SelectedKeyNumber;
      private ObservableCollection<string> m_AppIDs;
      private ICommand m_Cmd_CreateAppCommand;
      private ICommand m_CreateAppCryptoModeSelectCommand;
      private ICommand m_CreateAppDFNameSelectCommand;
      /// <summary>
      /// Hex text for the number of keys; parsed into the low bits of KeySettings2.
      /// </summary>
      private string m_SelectedNoofKeysOption;
      /// <summary>
      /// Hex text that becomes the upper nibble of KeySettings1; the constructor sets it to "0E".
      /// </summary>
      private string m_SelectedCreateAppKeyAccessOption;
      /// <summary>
      /// Key settings text; the create command refuses to run unless it is exactly four characters
      /// long.
      /// </summary>
      private string m_SelectedKeySettingsByteValue;

      /// <summary>
      /// These two flags, together with IsDFNameEnabled, choose the option byte and which optional
      /// fields the create command fills.
      /// </summary>
      private bool? m_CreateAppUseISOFileID = false;
      private bool? m_CreateAppUseISODFName = false;
      /// <summary>
      /// Hex DF name input is the default; the DF name selector command switches between this flag
      /// and CreateAppUseISODFName.
      /// </summary>
      private bool? m_CreateAppUseISODFHexName = true;
      private bool? m_IsDFNameEnabled = false;

      private bool? m_CreateAppConfigChange = false;
      private bool? m_CreateAppCreateDelWOMasterKey = false;
      private bool? m_CreateAppFreeDirListWOMasterKey = false;
      private bool? m_CreateAppAllowMasterKeyChange = false;
      /// <summary>
      /// When true, this sets bit 5 of KeySettings2.
      /// </summary>
      private bool? m_CreateAppAllowApptoCreateISOFileIDs = false;
      private bool? m_CreateAppISOFileIDsforFiles = false;


      /// <summary>
      /// The crypto mode selector command sets exactly one of these three to true; 3DES starts
      /// selected, matching the default CreateAppCryptoMode of 0.
      /// </summary>
      private bool? m_Is3DESSelected = true;
      private bool? m_Is3k3DESSelected = false;
      private bool? m_IsAESSelected = false;

      private string m_CreateAppAppID;
      private string m_CreateAppISOFileID;
      private string m_CreateAppISODFName;
      private string m_CreateAppISODFHexName;
      /// <summary>
      /// The selector command sets this to 0, 1 or 2; the create command shifts it into the top two
      /// bits of KeySettings2.
      /// </summary>
      private byte m_CreateAppCryptoMode;
        #endregion
        #region ~ctor

        public EV1CreateApplicationModel(IUnityContainer container)
          : base("Create Application",container)
      {
          m_container = container;
          // Resolved by registration name, so the container must hold an IProvider registered as
          // "Provider".
          m_provider = m_container.Resolve<IProvider>("Provider");
            m_AppIDs = new ObservableCollection<string>();

        // Defaults to the first entry of the shared EV1 key list; First throws if that list is
        // empty.
        m_SelectedNoofKeysOption = StaticViewModel.Instance.SecurityKeyListEV1.First();
        m_SelectedCreateAppKeyAccessOption = "0E";
        m_CreateAppAppID = "000000";
        m_CreateAppISOFileID = "";
        m_CreateAppISODFName = "";
        m_CreateAppISODFHexName = "" ;
      
      }

        #endregion

        #region Properties
        public ObservableCollection<string> AppIDs
      {
          get { return m_AppIDs; }
          set
          {
              m_AppIDs = value;
              Notify("AppIDs");
          }
      }

      public KeyValuePair<string, byte> SelectedKeyNumber
      {
          get { return m_SelectedKeyNumber; }
          set
          {
              m_SelectedKeyNumber = value;
              Notify("SelectedKeyNumber");
          }
      }

      public override void Execute()
      {

      }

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
         get{return m_SelectedKeySettingsByteValue;} 
          set
          {
              m_SelectedKeySettingsByteValue = value;
              Notify("SelectedKeySettingsByteValue");
          }
      }


      /// <summary>
      /// Read with IsDFNameEnabled when the create command chooses the option byte.
      /// </summary>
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

      /// <summary>
      /// Read with CreateAppUseISOFileID when the create command chooses the option byte.
      /// </summary>
      public bool? IsDFNameEnabled
      {
         get{return m_IsDFNameEnabled;} 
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

      /// <summary>
      /// Only the low two bits survive the shift into KeySettings2.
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
        #region Command

        #region IModel

        /// <summary>
        /// Writes twenty values in the same order Deserialize reads them. Adding, removing or
        /// reordering one here without the same change there misaligns every later read.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream,SelectedKeyNumber);
                formatter.Serialize(stream,CreateAppAppID);
                // A null selection is saved as the last entry of its shared list, so these two
                // strings are stored as list values, not null.
                formatter.Serialize(stream, SelectedNoofKeysOption == null?StaticViewModel.Instance.SecurityKeyListEV1.Last():SelectedNoofKeysOption);
                formatter.Serialize(stream,SelectedCreateAppKeyAccessOption == null ? StaticViewModel.Instance.AccessOptions.Last() : SelectedCreateAppKeyAccessOption);
                formatter.Serialize(stream, CreateAppConfigChange);
                formatter.Serialize(stream, CreateAppCreateDelWOMasterKey);
                formatter.Serialize(stream, CreateAppFreeDirListWOMasterKey);
                formatter.Serialize(stream, CreateAppAllowMasterKeyChange);
                formatter.Serialize(stream, CreateAppAllowApptoCreateISOFileIDs);
                formatter.Serialize(stream, CreateAppUseISOFileID);
                formatter.Serialize(stream, CreateAppUseISODFName);
                formatter.Serialize(stream, CreateAppUseISODFHexName);
                formatter.Serialize(stream, CreateAppISOFileID);
                formatter.Serialize(stream, CreateAppISODFName);
                formatter.Serialize(stream, CreateAppISODFHexName);
                formatter.Serialize(stream, IsDFNameEnabled);
                formatter.Serialize(stream, Is3DESSelected);
                formatter.Serialize(stream, Is3k3DESSelected);
                formatter.Serialize(stream, IsAESSelected);
                // Stored as a byte; Deserialize unboxes it with a byte cast, which needs the same
                // stored type.
                formatter.Serialize(stream, CreateAppCryptoMode);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Restores through the property setters, so each value raises its change notification.
        /// Each cast must match the type written, for example a bool? flag unboxes from a boxed
        /// bool or from null.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The stored pair must be a KeyValuePair<string, byte> or the unboxing cast
                // throws.
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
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
                CreateAppISOFileID = (string)formatter.Deserialize(stream);
                CreateAppISODFName = (string)formatter.Deserialize(stream);
                CreateAppISODFHexName = (string)formatter.Deserialize(stream);
                IsDFNameEnabled = (bool?)formatter.Deserialize(stream);
                Is3DESSelected = (bool?)formatter.Deserialize(stream);
                Is3k3DESSelected = (bool?)formatter.Deserialize(stream);
                IsAESSelected = (bool?)formatter.Deserialize(stream);
                CreateAppCryptoMode = (byte)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
      

        public ICommand CreateAppCryptoModeSelectCommand
        {
            // Created once and cached. It has no CanExecute, so it stays enabled whatever the
            // provider state.
            get { return m_CreateAppCryptoModeSelectCommand ?? (m_CreateAppCryptoModeSelectCommand = new RelayCommand(ExecuteCreateAppCryptoModeCommand)); }
        }

        public ICommand CreateAppDFNameSelectCommand
        {
            // Cached like the crypto mode command and also always enabled.
            get { return m_CreateAppDFNameSelectCommand ?? (m_CreateAppDFNameSelectCommand = new RelayCommand(ExecuteCreateAppDFNameCommand)); }
        }
      

       

        /// <summary>
        /// Gets the Create Application Command.
        /// </summary>
        /// <value>
        /// The Create Application Command.
        /// </value>
        public ICommand Cmd_DESCreateAppCommand
        {
            get
            {
                // Cached; CanExecuteCommand makes its enabled state follow the provider.
                return m_Cmd_CreateAppCommand ?? (m_Cmd_CreateAppCommand =
                    new RelayCommand(ExecuteCreateAppCommand, CanExecuteCommand));
            }
        }

        #region Helper Methods

        /// <summary>
        /// Used by the create command; enabled while the provider reports that DESFire commands can
        /// run.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }

       
      


        /// <summary>
        /// Maps the command parameter to the mode byte and sets exactly one of the three flags. For
        /// example, "AES" gives CreateAppCryptoMode 0x02 with only IsAESSelected true.
        /// </summary>
        private void ExecuteCreateAppCryptoModeCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                                                               {
                                                                                   // The argument must be a string or null. A
                                                                                   // non-string argument makes the cast throw. Null or
                                                                                   // unrecognised text takes the default branch, which
                                                                                   // resets to 3DES (0x00).
                                                                                   switch ((string)arg)
                                                                                   {
                                                                                       case "3DES":
                                                                                           CreateAppCryptoMode = 0X00;
                                                                                           Is3DESSelected = true;
                                                                                           Is3k3DESSelected = false;
                                                                                           IsAESSelected = false;
                                                                                           break;
                                                                                       case "3K3DES":
                                                                                           CreateAppCryptoMode = 0X01;
                                                                                           Is3DESSelected = false;
                                                                                           Is3k3DESSelected = true;
                                                                                           IsAESSelected = false;
                                                                                           break;
                                                                                       case "AES":
                                                                                           CreateAppCryptoMode = 0X02;
                                                                                           Is3DESSelected = false;
                                                                                           Is3k3DESSelected = false;
                                                                                           IsAESSelected = true;
                                                                                           break;
                                                                                       default:
                                                                                           CreateAppCryptoMode = 0X00;
                                                                                           Is3DESSelected = true;
                                                                                           Is3k3DESSelected = false;
                                                                                           IsAESSelected = false;
                                                                                           break;
                                                                                   }
                                                                               }));
        }
        /// <summary>
        /// Keeps the two DF name input flags mutually exclusive; any other argument leaves both
        /// unchanged.
        /// </summary>
        private void ExecuteCreateAppDFNameCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "DFHEX":
                        CreateAppUseISODFHexName = true;
                        CreateAppUseISODFName = false;
                        break;
                    case "DFSTR":
                        CreateAppUseISODFName = true;
                        CreateAppUseISODFHexName = false;
                        break;
                    default:
                        break;
                }       
            }));
        }
      
       
        /// <summary>
        /// Validation runs synchronously before anything is queued, so a bad key settings value
        /// shows a message box and nothing is sent.
        /// </summary>
        private void ExecuteCreateAppCommand(object arg)
        {
           // Null or any length other than four is rejected: "0F" fails, "0F00" passes.
           if (SelectedKeySettingsByteValue == null || SelectedKeySettingsByteValue.Length !=4)
           {
               MessageBox.Show("Key Settings HEX value should be typed or selected from drop down or chosen using Check Boxes.");
               return;
           }

            // Packing and the provider call are queued on the dispatcher, so they read the
            // property values as they are when the queued work runs.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var daInputData = new ActionService.DesData();
                byte option = 0x00;
                byte[] appIDBytes = null;
                byte[] fileIDBytes = null;
                byte[] dFNameBytes = null;
                byte dfNameCount = 0;
                // The upper nibble of KeySettings1 comes from the access option: "0E" gives 0x0E
                // << 4 = 0xE0. The byte cast keeps only the low 8 bits, so "1E" would also give
                // 0xE0.
                var keyCryptoMode = (byte)(HexStringConverter.StringToByte(SelectedCreateAppKeyAccessOption, MaskType.F) << 4);
                // This array is used only to check the range of its first byte below.
                byte[] keySetsByteArray = HexStringConverter.StringToByteArray(SelectedKeySettingsByteValue,MaskType.F);
                // Continues only when the first key settings byte is at most 0x0F. Otherwise the
                // queued work returns without calling the provider.
                if (keySetsByteArray[0] >= 0X00 && keySetsByteArray[0] <= 0x0F)
                {
                    // The key settings value is ORed into the low nibble. With access option "0E",
                    // a parsed value of 0x05 would give 0xE5.
                    keyCryptoMode |= HexStringConverter.StringToByte(SelectedKeySettingsByteValue, MaskType.F);
                }
                else
                {
                    return;
                }
                // KeySettings2 holds the crypto mode in bits 7–6, the ISO file ID permission in
                // bit 5 and the number of keys in the low bits. For example, AES (2) with the
                // permission on and a key count that parses to 0x05 gives 0x80 | 0x20 | 0x05 =
                // 0xA5.
                var appCryptoMode = CreateAppCryptoMode ;
                // The compound shift stays within a byte, so only mode values 0–3 keep all their
                // bits.
                appCryptoMode <<= 6;
                // A null flag counts as off, the same as false.
                appCryptoMode |= (byte)((CreateAppAllowApptoCreateISOFileIDs == true ? 1 : 0) << 5);
                appCryptoMode |= HexStringConverter.StringToByte(SelectedNoofKeysOption, MaskType.F);
                appIDBytes = HexStringConverter.StringToByteArray(CreateAppAppID, MaskType.F);
                // The option byte records which optional fields are sent: 0x01 for the ISO file
                // ID, 0x02 for the DF name, 0x03 for both and 0x00 for neither.
                if (CreateAppUseISOFileID == true && IsDFNameEnabled == true)
                {
                    option = 0x03;
                    fileIDBytes = HexStringConverter.StringToByteArray(CreateAppISOFileID,MaskType.F);
                    // String input is converted with MaskType.A. Otherwise the hex field is
                    // converted with MaskType.F.
                    if (CreateAppUseISODFName == true)
                    {
                        dFNameBytes = HexStringConverter.StringToByteArray(CreateAppISODFName,MaskType.A);
                    }
                    else
                    {
                        dFNameBytes = HexStringConverter.StringToByteArray(CreateAppISODFHexName, MaskType.F);
                    }
                }
                else if (CreateAppUseISOFileID == false && IsDFNameEnabled == false)
                    option = 0x00;
                else if(CreateAppUseISOFileID == true && IsDFNameEnabled == false)
                {
                    // Only the file ID is filled; dFNameBytes stays null, so the count stays 0.
                    option = 0x01;
                    fileIDBytes = HexStringConverter.StringToByteArray(CreateAppISOFileID,MaskType.F);
                }  
                else if(CreateAppUseISOFileID == false && IsDFNameEnabled == true)
                {
                    // Only the DF name is filled; fileIDBytes stays null.
                    option = 0x02;
                    if (CreateAppUseISODFName == true)
                    {
                        dFNameBytes = HexStringConverter.StringToByteArray(CreateAppISODFName,MaskType.A);
                    }
                    else
                    {
                        dFNameBytes = HexStringConverter.StringToByteArray(CreateAppISODFHexName,MaskType.F);
                    }
                }

                // If either flag is null, none of the four branches matches, so the option stays
                // 0x00 and no file ID or DF name is built. The count is the DF name length cast to
                // a byte, so a length of 256 or more keeps only its low 8 bits.
                if(dFNameBytes!= null)
                dfNameCount = (byte)dFNameBytes.Count();
                // Each argument is a value followed by its type. ISOFileID and ISODFName are added
                // even when null, so the provider receives all seven keys on every call.
                daInputData.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                daInputData.ArgumentMap.Add("AppID", new List<object> { appIDBytes, typeof(byte[]) });
                daInputData.ArgumentMap.Add("KeySettings1", new List<object> { keyCryptoMode, typeof(byte) });
                daInputData.ArgumentMap.Add("KeySettings2", new List<object> { appCryptoMode, typeof(byte) });
                daInputData.ArgumentMap.Add("ISOFileID", new List<object> { fileIDBytes, typeof(byte[]) });
                daInputData.ArgumentMap.Add("ISODFName", new List<object> { dFNameBytes, typeof(byte[]) });
                daInputData.ArgumentMap.Add("ISODFNameCount", new List<object> { dfNameCount, typeof(byte) });
               
                // The command name "CreateApp" together with the seven argument names above forms
                // the whole request handed to the provider.
                m_provider.ExecuteDESFireCommand("CreateApp", daInputData);
            }));
        }
            

        #endregion

     #endregion

       

    }
}
