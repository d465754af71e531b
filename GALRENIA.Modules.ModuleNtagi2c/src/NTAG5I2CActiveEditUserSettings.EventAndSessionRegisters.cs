/*
 * Reads and writes the NTAG5 event detection, reset, clear-event and I2C master registers through
 * m_provider, and mirrors the bytes into bound text and checkbox properties. Most Execute_
 * handlers build an Ntagi2cData whose ArgumentMap holds a block address and a 4-byte ConfigValue
 * buffer. They run it as "NTAG5_Read Config" or "NTAG5_Write Config" and pass the result to
 * CheckSuccess. Reads copy bytes from the returned map into Txt properties, and some also derive
 * checkbox flags from them. Writes parse those same text properties, so a read fills the fields
 * that a following write sends. The key store properties keep a private clone of the presenter
 * model's key store and refresh it when the shared one changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows;
using System.Windows.Controls;
using ActionService;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using AvalonDock;
using GALRENIA.Modules.ModuleNtagi2c;

namespace GALRENIA.Modules.ModuleNtagi2c;

/// <summary>
/// Holds the data for the Edit Config Data need for NTAG5 event detection and I2C master
/// </summary>
public partial class NTAG5I2CActiveEditUserSettings : System.ComponentModel.INotifyPropertyChanged
{
    #region Implemented Interfaces
    #region INotifyPropertyChanged
    /// <summary>
    /// Raised through OnPropertyChanged so that WPF bindings on this settings object refresh.
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    #endregion // INotifyPropertyChanged
    #endregion //Implemented Interfaces


    #region Executing functions
    /// <summary>
    /// Writes the event detection mode. Null or blank text sends nothing. The other three bytes of
    /// the 4-byte block go out as zero to the session register and as read from the tag to the
    /// configuration block, which also holds the energy harvesting byte in byte 0.
    /// </summary>
    private void Execute_WriteEventDetectionConfig(object sender)
    {
        // Any exception thrown in this block is caught and dropped, so nothing reaches the caller
        // and no message is shown.
        try
        {

            // Blank or whitespace-only text is skipped: nothing is sent and no status is checked.
            if (TxtEventDetectionConfig != null && TxtEventDetectionConfig.Trim() != "")
            {
                ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
                byte[] configvalue = new byte[4];
                byte uCBlockAddress;
                // IsEDSessionRegister picks the target: the session register at block "168", where
                // the mode sits in byte 0, or the configuration block "61", where it sits in byte
                // 2.
                if (IsEDSessionRegister)
                {
                    uCBlockAddress = HexStringConverter.StringToByte("168", MaskType.Number);
                    // Each ArgumentMap entry is a list holding the value followed by its
                    // System.Type.
                    command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte)});
                    configvalue[0] =HexStringConverter.StringToByte(TxtEventDetectionConfig.ToString(), MaskType.Mask1);
                }
                else
                {
                    uCBlockAddress = HexStringConverter.StringToByte("61", MaskType.Number);
                    command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });
                    // The current configuration block is copied into configvalue first so that
                    // only byte 2 changes. Setting byte 2 has to come after this copy, or the copy
                    // would overwrite it.
                    ConfigMemory.ReadConfig("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", 1, value => Array.Copy(value, configvalue, 4));
                    configvalue[2] = HexStringConverter.StringToByte(TxtEventDetectionConfig.ToString(), MaskType.Mask1);
                }
                

                
                // The same array is sent for both targets; only its contents and the block address
                // differ.
                command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });

                var  ReturnValue = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", command);


                CheckSuccess(ReturnValue);
            }

        }
        catch (Exception ex)
        {

        }


    }

    /// <summary>
    /// Reads the event detection mode from the same register the write uses, shows it as text and
    /// checks the one matching option.
    /// </summary>
    private void Execute_ReadEventDetectionConfig(object sender)
    {

        try
        {



            ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
            byte[] configvalue = new byte[4];
            byte uCBlockAddress;
            if (IsEDSessionRegister)
            {

                uCBlockAddress = HexStringConverter.StringToByte("168", MaskType.Number);
                command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });
            }
            else
            {
                uCBlockAddress = HexStringConverter.StringToByte("61", MaskType.Number);
                command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });

            }
            // An empty 4-byte buffer goes with the read request; the bytes read come back in the
            // result's ArgumentMap.
            command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });

            var ReturnValue = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", command);

            CheckSuccess(ReturnValue);
            // The fields are updated only on status 0; any other status leaves them as they were.
            if(ReturnValue.Status==0)
            {
                // Clone gives a separate copy of the returned bytes.
                configvalue = (ReturnValue.ArgumentMap["ConfigValue"][0] as byte[]).Clone() as byte[];
                // Byte 0 for the session register and byte 2 for the configuration block, matching
                // where the write puts the mode.
                byte edConfig = IsEDSessionRegister ? configvalue[0] : configvalue[2];

                TxtEventDetectionConfig = HexStringConverter.ByteToString2(edConfig, MaskType.Mask1).ToString();

                // The fourteen flags below are mutually exclusive, one for each value from 0x00 to
                // 0x0d. For example, 0x03 checks only I2CtoNFC, and any value above 0x0d clears
                // all of them.
                if (0x00 == edConfig)
                {
                    DisableED = true;
                }
                else
                {
                    DisableED = false;
                }

                if (0x01 == edConfig)
                {
                    NFCFieldDetect = true;
                }
                else
                {
                    NFCFieldDetect = false;
                }

                if (0x02 == edConfig)
                {
                    PWMEnable = true;
                }
                else
                {
                    PWMEnable = false;
                }

                if (0x03 == edConfig)
                {
                    I2CtoNFC = true;
                }
                else
                {
                    I2CtoNFC = false;
                }

                if (0x04 == edConfig)
                {
                    NFCtoI2C = true;
                }
                else
                {
                    NFCtoI2C = false;
                }
                if (0x05 == edConfig)
                {
                    ArbiterLockEnable = true;
                }
                else
                {
                    ArbiterLockEnable = false;
                }

                if (0x06 == edConfig)
                {
                    NDEFMsg_TLV_Length = true;
                }
                else
                {
                    NDEFMsg_TLV_Length = false;
                }

                if (0x07 == edConfig)
                {
                    StandbyMode = true;
                }
                else
                {
                    StandbyMode = false;
                }
                if (0x08 == edConfig)
                {
                    WriteCmdIndication = true;
                }
                else
                {
                    WriteCmdIndication = false;
                }
                if (0x09 == edConfig)
                {
                    ReadCmdIndication = true;
                }
                else
                {
                    ReadCmdIndication = false;
                }
                if (0x0a == edConfig)
                {
                    StartOfCmdIndication = true;
                }
                else
                {
                    StartOfCmdIndication = false;
                }
                if (0x0b == edConfig)
                {
                    ReadFromSynchBlock = true;
                }
                else
                {
                    ReadFromSynchBlock = false;
                }
                if (0x0c == edConfig)
                {
                    WriteToSynchBlock = true;
                }
                else
                {
                    WriteToSynchBlock = false;
                }
                if (0x0d == edConfig)
                {
                    SoftwareInterrupt = true;
                }
                else
                {
                    SoftwareInterrupt = false;
                }
            }
        }
        catch (Exception ex)
        {
        }




    }

    /// <summary>
    /// Reads block "170" and shows its byte 0 in TxtResetReg; bytes 1 to 3 are not used.
    /// </summary>
    private void Execute_ReadResetReg(object sender)
    {

        try
        {



            ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
            byte[] configvalue = new byte[4];

            byte uCBlockAddress = HexStringConverter.StringToByte("170", MaskType.Number);
            command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });
            command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });

            var ReturnValue = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", command);

            CheckSuccess(ReturnValue);
                // The returned bytes are taken whatever Status is. If the entry is not a byte
                // array, Clone is called on null and the exception lands in the catch.
                configvalue = (ReturnValue.ArgumentMap["ConfigValue"][0] as byte[]).Clone() as byte[];
                byte xValue;
                // Checks for an empty returned array before reading byte 0.
                if (configvalue.Length > 0)
                {
                     xValue = configvalue[0];
                    TxtResetReg = HexStringConverter.ByteToString2(xValue, MaskType.Mask1);
                }
        }
        catch (Exception ex)
        {
        }




    }


    /// <summary>
    /// Writes TxtResetReg as byte 0 of block "170"; bytes 1 to 3 go out as zero.
    /// </summary>
    private void Execute_WriteResetReg(object sender)
    {
        try
        {

            if (TxtResetReg != null && TxtResetReg.Trim() != "")
            {
                ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
                // The text goes to an int, back to a string and then to a byte array, and the
                // element at index 3 of that array becomes the value written. Array.Copy throws if
                // the array has fewer than four elements, and the catch then drops the write.
                int n = HexStringConverter.StringToInt(TxtResetReg.ToString(), MaskType.Mask1);
                string longString = HexStringConverter.IntToString2(n, MaskType.Mask1);

                byte[] ActiveWriteTag = HexStringConverter.StringToByteArray(longString, MaskType.Mask2);
                byte[] subArray = new byte[1];
                Array.Copy(ActiveWriteTag, 3, subArray, 0, 1);
                byte[] configvalue = new byte[4];
                Array.Copy(subArray, 0, configvalue, 0, 1);
                byte uCBlockAddress = HexStringConverter.StringToByte("170", MaskType.Number);
                
                command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });

                command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });
                var ReturnValue = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", command);
                
                CheckSuccess(ReturnValue);

            }

        }
        catch (Exception ex)
        {

        }


    }


    /// <summary>
    /// Same read pattern as the reset register, for block "171" and TxtClearEventReg.
    /// </summary>
    private void Execute_ReadClearEventReg(object sender)
    {

        try
        {
            ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
            byte[] configvalue = new byte[4];
            byte uCBlockAddress = HexStringConverter.StringToByte("171", MaskType.Number);
            command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });
            command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });

            var ReturnValue = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", command);

            CheckSuccess(ReturnValue);
                configvalue = (ReturnValue.ArgumentMap["ConfigValue"][0] as byte[]).Clone() as byte[];
                byte xValue;
                if (configvalue.Length > 0)
                {
                     xValue = configvalue[0];
                    TxtClearEventReg = HexStringConverter.ByteToString2(xValue, MaskType.Mask1);
                }
        }

        catch (Exception ex)
        {
        }




    }


    /// <summary>
    /// Same conversion as the reset register write: index 3 of the converted array becomes byte 0
    /// of block "171".
    /// </summary>
    private void Execute_WriteClearEventReg(object sender)
    {
        try
        {

            if (TxtClearEventReg != null && TxtClearEventReg.Trim() != "")
            {
                ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
                int n = HexStringConverter.StringToInt(TxtClearEventReg.ToString(), MaskType.Mask1);
                string longString = HexStringConverter.IntToString2(n, MaskType.Mask1);

                byte[] ActiveWriteTag = HexStringConverter.StringToByteArray(longString, MaskType.Mask2);
                byte[] subArray = new byte[1];
                Array.Copy(ActiveWriteTag, 3, subArray, 0, 1);
                byte[] configvalue = new byte[4];
                Array.Copy(subArray, 0, configvalue, 0, 1);
                byte uCBlockAddress = HexStringConverter.StringToByte("171", MaskType.Number);
              
                command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });

                command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });
                var ReturnValue =m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", command);
                
                CheckSuccess(ReturnValue);

            }

        }
        catch (Exception ex)
        {

        }


    }




    /// <summary>
    /// Rebuilds the status byte from the checkboxes by OR-ing each flag's bits and only updates
    /// TxtI2CMasterStatus; nothing is sent to the tag. For example, with only Busy and WDT_Expired
    /// checked the result is 0x09.
    /// </summary>
    private void Execute_I2CMasterStatus(object sender)
    {
        // A one-element array, so that it can be passed to ByteArrayToString2.
        byte[] I2C_Master_Status = new byte[1];
        if (I2C_M_Busy)
            I2C_Master_Status[0] |= Convert.ToByte(0x01);
        if (I2C_M_T_Reset)
            I2C_Master_Status[0] |= Convert.ToByte(0x00);
        if (I2C_M_T_Addr_NAK)
            I2C_Master_Status[0] |= Convert.ToByte(0x02);
        if (I2C_M_T_Data_NAK)
            I2C_Master_Status[0] |= Convert.ToByte(0x04);
        if (I2C_M_T_Successful)
            I2C_Master_Status[0] |= Convert.ToByte(0x06);
        if (I2C_M_WDT_Expired)
            I2C_Master_Status[0] |= Convert.ToByte(0x08);


        TxtI2CMasterStatus = HexStringConverter.ByteArrayToString2(I2C_Master_Status, MaskType.Mask1).ToString();

    }


    /// <summary>
    /// Writes the parsed TxtI2CMasterStatus as byte 0 of block "173"; bytes 1 to 3 go out as zero.
    /// </summary>
    private void Execute_WriteI2CMasterStatus(object sender)
    {
        try
        {

            if (TxtI2CMasterStatus != null && TxtI2CMasterStatus.Trim() != "")
            {
                ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
                byte[] configvalue = new byte[4];

                configvalue[0] = HexStringConverter.StringToByte(TxtI2CMasterStatus.ToString(), MaskType.Mask1);
                byte uCBlockAddress = HexStringConverter.StringToByte("173", MaskType.Number);
              
                command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });

                command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });
                var ReturnValue = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", command);
             
                CheckSuccess(ReturnValue);

            }

        }
        catch (Exception ex)
        {

        }


    }


    /// <summary>
    /// Reads the status block and sets each checkbox from a mask on byte 0. For example, 0x09 sets
    /// Busy, Reset and WDT_Expired and clears the others.
    /// </summary>
    private void Execute_ReadI2CMasterStatus(object sender)
    {

        try
        {


            ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
            byte[] configvalue = new byte[4];
            byte uCBlockAddress = HexStringConverter.StringToByte("173", MaskType.Number);
           
            command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });
            command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });

            var ReturnValue =m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", command);

            CheckSuccess(ReturnValue);
            // The checkboxes change only on status 0.
            if(ReturnValue.Status==0)
            {
                configvalue = (ReturnValue.ArgumentMap["ConfigValue"][0] as byte[]).Clone() as byte[];
                byte status = configvalue[0];


                TxtI2CMasterStatus = HexStringConverter.ByteToString2(status, MaskType.Mask1).ToString();

                // Bit 0 is read on its own as Busy.
                if ((configvalue[0] & 0x01) != 0)
                {
                    I2C_M_Busy = true;
                }
                else
                {
                    I2C_M_Busy = false;
                }


                // Bits 1 and 2 form one two-bit field, so exactly one of Reset, Addr_NAK, Data_NAK
                // and Successful is set: 0 gives Reset, 0x02 Addr_NAK, 0x04 Data_NAK and 0x06
                // Successful. For example, 0x07 sets Busy and Successful and clears the other
                // three.
                if ((configvalue[0] & 0x06) == 0)
                {
                    I2C_M_T_Reset = true;
                }
                else
                {
                    I2C_M_T_Reset = false;
                }



                if ((configvalue[0] & 0x06) == 0x02)
                {
                    I2C_M_T_Addr_NAK = true;
                }
                else
                {
                    I2C_M_T_Addr_NAK = false;
                }


                if ((configvalue[0] & 0x06) == 0x04)
                {
                    I2C_M_T_Data_NAK = true;
                }
                else
                {
                    I2C_M_T_Data_NAK = false;
                }


                if ((configvalue[0] & 0x06) == 0x06)
                {
                    I2C_M_T_Successful = true;
                }
                else
                {
                    I2C_M_T_Successful = false;
                }

                // Bit 3 is read on its own as WDT_Expired; bits 4 to 7 affect no flag.
                if ((configvalue[0] & 0x08) != 0)
                {
                    I2C_M_WDT_Expired = true;
                }
                else
                {
                    I2C_M_WDT_Expired = false;
                }




            }
        }
        catch (Exception ex)
        {
        }




    }



    /// <summary>
    /// Reads block "172": byte 0 goes to TxtI2C_Master_Add_Reg and byte 1 to TxtI2C_Master_Len_Reg,
    /// and Status is not checked before the bytes are used.
    /// </summary>
    private void Execute_ReadI2CMasterConfig(object sender)
    {

        try
        {



            ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
            byte[] configvalue = new byte[4];

            byte uCBlockAddress = HexStringConverter.StringToByte("172", MaskType.Number);
            command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });
            command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });

            var ReturnValue = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", command);

            CheckSuccess(ReturnValue);
                configvalue = (ReturnValue.ArgumentMap["ConfigValue"][0] as byte[]).Clone() as byte[];
                byte xValue,xValue1;
                if (configvalue.Length > 0)
                {
                    xValue = configvalue[0];
                    xValue1 = configvalue[1];
                    TxtI2C_Master_Add_Reg = HexStringConverter.ByteToString2(xValue, MaskType.Mask1);
                    TxtI2C_Master_Len_Reg = HexStringConverter.ByteToString2(xValue1, MaskType.Mask1);
                }
 
        }
        catch (Exception ex)
        {
        }




    }


    /// <summary>
    /// Writes both text fields as bytes 0 and 1 of block "172", with bytes 2 and 3 zero. Only null
    /// is checked here, so blank text goes on to StringToByte.
    /// </summary>
    private void Execute_WriteI2CMasterConfig(object sender)
    {
        try
        {

            if (TxtI2C_Master_Add_Reg != null && TxtI2C_Master_Len_Reg != null)
            {
                ActionService.Ntagi2cData command = new ActionService.Ntagi2cData();
                byte[] configvalue = new byte[4];

                configvalue[0] = HexStringConverter.StringToByte(TxtI2C_Master_Add_Reg.ToString(), MaskType.Mask1);
                configvalue[1] = HexStringConverter.StringToByte(TxtI2C_Master_Len_Reg.ToString(), MaskType.Mask1);
                byte uCBlockAddress = HexStringConverter.StringToByte("172", MaskType.Number);
               
                command.ArgumentMap.Add("BlockAddr", new List<object>() { uCBlockAddress, typeof(System.Byte) });
                command.ArgumentMap.Add("ConfigValue", new List<object>() { configvalue, typeof(System.Byte[]) });
                var ReturnValue = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", command);
              
                CheckSuccess(ReturnValue);

            }

        }
        catch (Exception ex)
        {

        }


    }

    #endregion

   

    #region Public Properties

    /// <summary>
    /// Nullable, so the bound control can hold null as well as true and false.
    /// </summary>
    public System.Nullable<bool> SWKeyStore
    {
        get { return m_SWKeyStore; }
        set
        {
            m_SWKeyStore = value;
            OnPropertyChanged("SWKeyStore");
        }
    }
    public KeyValuePair<String,Byte> SelectedKeyNumber
    {
        get { return m_SelectedKeyNumber; }
        set 
        { 
            m_SelectedKeyNumber = value;
            OnPropertyChanged("SelectedKeyNumber");
        }
    }
    public KeyValuePair<String, Byte > SelectedKeyVersion
    {
        get { return m_SelectedKeyVersion; }
        set 
        { 
            m_SelectedKeyVersion = value;
            OnPropertyChanged("SelectedKeyVersion");
        }
    }
   
    /// <summary>
    /// Runs when the shared presenter model reports KeyStoreChanged. It replaces the local copy
    /// with a fresh clone first and only then raises m_KeyStoreChanged, so listeners receive the
    /// new copy.
    /// </summary>
    private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
    {
        var coreModel = m_container.Resolve<ModuleNtagi2cPresenterModel>();
        this.KeyStoreModel = coreModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
        if (this.m_KeyStoreChanged != null)
            this.m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
    }
    /// <summary>
    /// Clones the presenter model's key store on the first get, so edits made through this copy
    /// leave the shared model unchanged. The presenter model is resolved from the container on
    /// every get.
    /// </summary>
    public KeyStoreSwModelContainer KeyStoreModel
    {
        get
        {
            var coreModel = m_container.Resolve<ModuleNtagi2cPresenterModel>();
            if (m_KeyStoreModel == null)
            {
                m_KeyStoreModel = coreModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            }
            // The observer watches the shared model, not the clone, and is created only once.
            // Later changes to the shared model come in through KeyStoreItemChanged. The setter
            // below raises no PropertyChanged.
            if (m_observer == null)
            {//I change the object that is being observed
                m_observer = new PropertyObserver<KeyStoreSwModelContainer>(coreModel.KeyStoreSwModel)
                    .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
            }
            return m_KeyStoreModel;
        }
        set
        {
            m_KeyStoreModel = value;
        }
    }

    /// <summary>
    /// SelectedKey0 to SelectedKey2 each hold one chosen key-store entry and raise PropertyChanged
    /// under their own names.
    /// </summary>
    public IKeyStoreSWModel SelectedKey0
    {
        get { return m_SelectedKey0; }
        set { m_SelectedKey0 = value;
        OnPropertyChanged("SelectedKey0");
        
        }
    }
    public IKeyStoreSWModel SelectedKey1
    {
        get { return m_SelectedKey1 ; }
        set { 
            m_SelectedKey1 = value;
        OnPropertyChanged("SelectedKey1");
        }
    }
    public IKeyStoreSWModel SelectedKey2
    {
        get { return m_SelectedKey2 ; }
        set { 
            m_SelectedKey2 = value;
        OnPropertyChanged("SelectedKey2");
        }
    }
    #endregion





    

    #region OnPropertyChanged
    /// <summary>
    /// Raises PropertyChanged only when at least one handler is attached. The name must match the
    /// property name exactly, or bindings on that property will not refresh.
    /// </summary>
    private void OnPropertyChanged(string propertyName)
    {
        if (this.PropertyChanged != null)
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    #endregion
}
