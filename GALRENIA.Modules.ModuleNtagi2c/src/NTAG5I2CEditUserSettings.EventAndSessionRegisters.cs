/*
 * Reads and writes device configuration blocks for event detection, reset, clear-event and I2C
 * master settings, and holds the key-store selection properties of the editing view. Each device
 * method builds an Ntagi2cData whose ArgumentMap holds a "BlockAddr" byte and a four-byte
 * "ConfigValue" buffer. It runs that through m_provider.ExecuteNtagi2cCommand as "NTAG5_Read
 * Config" or "NTAG5_Write Config", then moves bytes between the buffer and the bound Txt* strings
 * and bool flags. Reads turn one register byte into hex text plus flags, and writes parse the hex
 * text back into the buffer. Any exception is caught and dropped, leaving properties as they were.
 * The key-store part lazily clones a shared key-store model and replaces the clone whenever the
 * shared model reports a change.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using ActionService;
using GALRENIA.Modules.ModuleNtagi2c;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Modules.KeyStore;
using Microsoft.Practices.Unity;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CEditUserSettings : System.ComponentModel.INotifyPropertyChanged
    {
        #region Methods

        /// <summary>
        /// Reads the event detection configuration from one of two blocks, chosen by
        /// IsEDSessionRegister. It shows the register byte as hex in TxtEventDetectionConfig and
        /// sets the bool flag that matches that byte, so a bound radio-button style group shows one
        /// selection. Nothing changes unless the command reports Status 0.
        /// </summary>
        private void Execute_ReadEventDetectionConfig(object sender)
        {
            try
            {
                // Each ArgumentMap entry is a list of [value, type], and the provider reads both.
                // The four-byte Temp array is the buffer sent under "ConfigValue".
                Ntagi2cData ndef = new Ntagi2cData();
                byte[] Temp = new byte[4];
                byte Address;

                // Session mode reads block "168" and the other mode reads block "61". The value
                // byte then comes from byte 0 or byte 2 of the returned block, in the branches
                // below.
                if (IsEDSessionRegister)
                {
                    Address = HexStringConverter.StringToByte("168", MaskType.Number);
                    ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });

                }
                else
                {
                    Address = HexStringConverter.StringToByte("61", MaskType.Number);
                    ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                }
                ndef.ArgumentMap.Add("ConfigValue", new List<object>() { Temp, typeof(byte[]) });
                // The command name and the "BlockAddr"/"ConfigValue" keys are shared with every
                // other read in this file, so they must match what the provider expects.
                Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ndef);
                this.CheckSuccess(ndef_result);
                // CheckSuccess's result is not used here. Only Status 0 leads to decoding, so on
                // failure the text and flags keep their previous values.
                if (ndef_result.Status == 0)
                {
                    // The returned buffer is cast and cloned, so later changes to the array held
                    // in ndef_result cannot change Temp.
                    Temp = (((byte[])(ndef_result.ArgumentMap["ConfigValue"][0])) as byte[]).Clone() as byte[];
                    if (IsEDSessionRegister)
                    {
                        {
                            // In session mode the event byte is byte 0 of the block.
                            TxtEventDetectionConfig = HexStringConverter.ByteToString2(Temp[0], MaskType.NonNegHexLong).ToString();
                            Byte data = Temp[0];

                            // Each value from 0x00 to 0x0D selects exactly one flag, and all the
                            // others are set false. For example, a byte of 0x05 sets
                            // ArbiterLockEnable true and the other thirteen flags false. A byte
                            // above 0x0D leaves every flag false but still shows its hex value in
                            // TxtEventDetectionConfig.
                            if (data == 0x00)
                            {
                                DisableED = true;
                            }
                            else
                            {
                                DisableED = false;
                            }
                            if (Temp[0] == 0x01)
                            {
                                NFCFieldDetect = true;
                            }
                            else
                            {
                                NFCFieldDetect = false;
                            }
                            if (Temp[0] == 0x02)
                            {
                                PWMEnable = true;
                            }
                            else
                            {
                                PWMEnable = false;
                            }
                            if (Temp[0] == 0x03)
                            {
                                I2CtoNFC = true;
                            }
                            else
                            {
                                I2CtoNFC = false;
                            }
                            if (Temp[0] == 0x04)
                            {
                                NFCtoI2C = true;
                            }
                            else
                            {
                                NFCtoI2C = false;
                            }
                            if (Temp[0] == 0x05)
                            {
                                ArbiterLockEnable = true;
                            }
                            else
                            {
                                ArbiterLockEnable = false;
                            }
                            if (Temp[0] == 0x06)
                            {
                                NDEFMsg_TLV_Length = true;
                            }
                            else
                            {
                                NDEFMsg_TLV_Length = false;
                            }
                            if (Temp[0] == 0x07)
                            {
                                StandbyMode = true;
                            }
                            else
                            {
                                StandbyMode = false;
                            }

                            // Values 0x08 to 0x0D follow the same one-value-per-flag pattern as
                            // 0x00 to 0x07.
                            if (Temp[0] == 0x08)
                            {
                                WriteCmdIndication = true;
                            }
                            else
                            {
                                WriteCmdIndication = false;
                            }
                            if (Temp[0] == 0x09)
                            {
                                ReadCmdIndication = true;
                            }
                            else
                            {
                                ReadCmdIndication = false;
                            }
                            if (Temp[0] == 0x0A)
                            {
                                StartOfCmdIndication = true;
                            }
                            else
                            {
                                StartOfCmdIndication = false;
                            }
                            if (Temp[0] == 0x0B)
                            {
                                ReadFromSynchBlock = true;
                            }
                            else
                            {
                                ReadFromSynchBlock = false;
                            }
                            if (Temp[0] == 0x0C)
                            {
                                WriteToSynchBlock = true;
                            }
                            else
                            {
                                WriteToSynchBlock = false;
                            }
                            if (Temp[0] == 0x0D)
                            {
                                SoftwareInterrupt = true;
                            }
                            else
                            {
                                SoftwareInterrupt = false;
                            }
                        }
                    }
                    else
                    {
                        // In the other mode the event byte is byte 2 of the block, and it is
                        // decoded with the same table of values 0x00 to 0x0D as the session
                        // branch.
                        TxtEventDetectionConfig = HexStringConverter.ByteToString2(Temp[2], MaskType.NonNegHexLong).ToString();
                        Byte data = Temp[2];

                        if (data == 0x00)
                        {
                            DisableED = true;
                        }
                        else
                        {
                            DisableED = false;
                        }
                        if (Temp[2] == 0x01)
                        {
                            NFCFieldDetect = true;
                        }
                        else
                        {
                            NFCFieldDetect = false;
                        }
                        if (Temp[2] == 0x02)
                        {
                            PWMEnable = true;
                        }
                        else
                        {
                            PWMEnable = false;
                        }
                        if (Temp[2] == 0x03)
                        {
                            I2CtoNFC = true;
                        }
                        else
                        {
                            I2CtoNFC = false;
                        }
                        if (Temp[2] == 0x04)
                        {
                            NFCtoI2C = true;
                        }
                        else
                        {
                            NFCtoI2C = false;
                        }
                        if (Temp[2] == 0x05)
                        {
                            ArbiterLockEnable = true;
                        }
                        else
                        {
                            ArbiterLockEnable = false;
                        }
                        if (Temp[2] == 0x06)
                        {
                            NDEFMsg_TLV_Length = true;
                        }
                        else
                        {
                            NDEFMsg_TLV_Length = false;
                        }
                        if (Temp[2] == 0x07)
                        {
                            StandbyMode = true;
                        }
                        else
                        {
                            StandbyMode = false;
                        }

                        if (Temp[2] == 0x08)
                        {
                            WriteCmdIndication = true;
                        }
                        else
                        {
                            WriteCmdIndication = false;
                        }
                        if (Temp[2] == 0x09)
                        {
                            ReadCmdIndication = true;
                        }
                        else
                        {
                            ReadCmdIndication = false;
                        }
                        if (Temp[2] == 0x0A)
                        {
                            StartOfCmdIndication = true;
                        }
                        else
                        {
                            StartOfCmdIndication = false;
                        }
                        if (Temp[2] == 0x0B)
                        {
                            ReadFromSynchBlock = true;
                        }
                        else
                        {
                            ReadFromSynchBlock = false;
                        }
                        if (Temp[2] == 0x0C)
                        {
                            WriteToSynchBlock = true;
                        }
                        else
                        {
                            WriteToSynchBlock = false;
                        }
                        if (Temp[2] == 0x0D)
                        {
                            SoftwareInterrupt = true;
                        }
                        else
                        {
                            SoftwareInterrupt = false;
                        }

                    }
                
                       

                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads block "170" and shows byte 0 as hex in TxtResetReg. Unlike the event detection
        /// read, it does not test Status before using the returned "ConfigValue" bytes.
        /// </summary>
        private void Execute_ReadResetReg(object sender)
        {
            try
            {
                Ntagi2cData ndef = new Ntagi2cData();
                byte[] ResetTemp = new byte[4];

                byte Address = HexStringConverter.StringToByte("170", MaskType.Number);
                ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                ndef.ArgumentMap.Add("ConfigValue", new List<object>() { ResetTemp, typeof(byte[]) });
                Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ndef);
                this.CheckSuccess(ndef_result);
                // If the map entry is missing or not a byte array, the cast or Clone throws and
                // the catch leaves TxtResetReg unchanged.
                ResetTemp = (((byte[])(ndef_result.ArgumentMap["ConfigValue"][0])) as byte[]).Clone() as byte[];
                // The guard stops an empty returned array from throwing on index 0. Only byte 0 is
                // shown, and bytes 1 to 3 are ignored.
                if (ResetTemp.Length > 0)
                {
                    Byte ResetResData = ResetTemp[0];
                    TxtResetReg = HexStringConverter.ByteToString2(ResetResData, MaskType.NonNegHexLong);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes the hex value in TxtResetReg to byte 0 of block "170". Bytes 1 to 3 are sent as
        /// zero.
        /// </summary>
        private void Execute_WriteResetReg(object sender)
        {
            try
            {
                // A null or blank text sends nothing.
                if ((TxtResetReg != null) && (TxtResetReg.Trim() != ""))
                {
                    Ntagi2cData ndef = new Ntagi2cData();
                    // The text is parsed to an int and formatted back to a hex string before it is
                    // split into bytes. The byte array built from that string must have at least
                    // four entries for the copy below.
                    int ResetVal = HexStringConverter.StringToInt(TxtResetReg.ToString(), MaskType.NonNegHexLong);
                    string ResetVal2 = HexStringConverter.IntToString2(ResetVal, MaskType.NonNegHexLong);
                    byte[] Address1 = HexStringConverter.StringToByteArray(ResetVal2, MaskType.NonNegHexShort);
                    byte[] Address2 = new byte[1];

                    // Only the byte at index 3 of the converted array is kept. If the array is
                    // shorter than four, Array.Copy throws ArgumentException and the catch skips
                    // the write.
                    Array.Copy(Address1, 3, Address2, 0, 1);

                    // The chosen byte goes into slot 0 of a fresh four-byte block, matching the
                    // read side, which shows byte 0.
                    byte[] ResetTemp = new byte[4];
                    Array.Copy(Address2, 0, ResetTemp, 0, 1);
                    byte Address = HexStringConverter.StringToByte("170", MaskType.Number);
                    ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                    ndef.ArgumentMap.Add("ConfigValue", new List<object>() { ResetTemp, typeof(byte[]) });
                    Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", ndef);
                    this.CheckSuccess(ndef_result);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads block "171" and shows byte 0 as hex in TxtClearEventReg. Like the reset read, it
        /// uses the returned bytes without testing Status.
        /// </summary>
        private void Execute_ReadClearEventReg(object sender)
        {
            try
            {
                Ntagi2cData ndef = new Ntagi2cData();
                byte[] ClearEventTemp = new byte[4];

                byte Address = HexStringConverter.StringToByte("171", MaskType.Number);
                ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                ndef.ArgumentMap.Add("ConfigValue", new List<object>() { ClearEventTemp, typeof(byte[]) });
                Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ndef);
                this.CheckSuccess(ndef_result);
                // The cast, clone and length guard work as in Execute_ReadResetReg. Any exception
                // leaves TxtClearEventReg unchanged.
                ClearEventTemp = (((byte[])(ndef_result.ArgumentMap["ConfigValue"][0])) as byte[]).Clone() as byte[];
                if (ClearEventTemp.Length > 0)
                {
                    Byte ClearEventResData = ClearEventTemp[0];

                    TxtClearEventReg = HexStringConverter.ByteToString2(ClearEventResData, MaskType.NonNegHexLong);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes the hex value in TxtClearEventReg to byte 0 of block "171", with bytes 1 to 3
        /// zero. It uses the same parse, reformat and index-3 copy steps as Execute_WriteResetReg.
        /// </summary>
        private void Execute_WriteClearEventReg(object sender)
        {
            try
            {
                if ((TxtClearEventReg != null) && (TxtClearEventReg.Trim() != ""))
                {
                    Ntagi2cData ndef = new Ntagi2cData();
                    int ClearEventVal = HexStringConverter.StringToInt(TxtClearEventReg.ToString(), MaskType.NonNegHexLong);
                    string ClearEventVal2 = HexStringConverter.IntToString2(ClearEventVal, MaskType.NonNegHexLong);
                    byte[] Address1 = HexStringConverter.StringToByteArray(ClearEventVal2, MaskType.NonNegHexShort);
                    byte[] Address2 = new byte[1];

                    // A converted array shorter than four bytes makes Array.Copy throw, and no
                    // write is sent.
                    Array.Copy(Address1, 3, Address2, 0, 1);

                    byte[] ClearEventTemp = new byte[4];
                    Array.Copy(Address2, 0, ClearEventTemp, 0, 1);
                    byte Address = HexStringConverter.StringToByte("171", MaskType.Number);
                    ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                    ndef.ArgumentMap.Add("ConfigValue", new List<object>() { ClearEventTemp, typeof(byte[]) });
                    Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", ndef);
                    this.CheckSuccess(ndef_result);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Builds the I2C master status byte from the bound flags and puts only the hex text into
        /// TxtI2CMasterStatus. Nothing is sent here, so Execute_WriteI2CMasterStatus must run
        /// afterwards to store the value.
        /// </summary>
        private void Execute_I2CMasterStatus(object sender)
        {
            byte[] status;
            // status and value point to the same one-byte array, which starts at 0x00. Each set
            // flag ORs its bits into that byte.
            byte[] value = new byte[1];

            status = value;
            // Bit 0x01 matches the busy test in Execute_ReadI2CMasterStatus.
            if (I2C_M_Busy == true)
                status[0] = Convert.ToByte(0x01 | status[0]);
            // The reset case adds no bits. This matches the read side, where 0x00 in bits 0x06
            // decodes as reset.
            if (I2C_M_T_Reset == true)
                status[0] = Convert.ToByte(status[0]);
            if (I2C_M_T_Addr_NAK == true)
                status[0] = Convert.ToByte(0x02 | status[0]);
            if (I2C_M_T_Data_NAK == true)
                status[0] = Convert.ToByte(0x04 | status[0]);
            // The success case sets both 0x02 and 0x04, giving 0x06 in the two-bit field, as the
            // read side expects. For example, busy plus success gives 0x07.
            if (I2C_M_T_Successful == true)
                status[0] = Convert.ToByte(0x06 | status[0]);
            if (I2C_M_WDT_Expired == true)
                status[0] = Convert.ToByte(0x08 | status[0]);
            // The one-byte array is shown as hex, and this text becomes the input of
            // Execute_WriteI2CMasterStatus.
            TxtI2CMasterStatus = HexStringConverter.ByteArrayToString2(status, MaskType.NonNegHexLong).ToString();
        }
        /// <summary>
        /// Parses TxtI2CMasterStatus and writes it to byte 0 of block "173". Bytes 1 to 3 are sent
        /// as zero.
        /// </summary>
        private void Execute_WriteI2CMasterStatus(object sender)
        {
            try
            {
                if ((TxtI2CMasterStatus != null) && (TxtI2CMasterStatus.Trim() != ""))
                {
                    Ntagi2cData ndef = new Ntagi2cData();
                    byte[] ResetTemp = new byte[4];
                    // The whole text is parsed as one byte. Text that cannot be parsed ends in the
                    // catch, and no write is sent.
                    ResetTemp[0] = HexStringConverter.StringToByte(TxtI2CMasterStatus.ToString(), MaskType.NonNegHexLong);
                    byte Address = HexStringConverter.StringToByte("173", MaskType.Number);
                    ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                    ndef.ArgumentMap.Add("ConfigValue", new List<object>() { ResetTemp, typeof(byte[]) });
                    Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", ndef);
                    this.CheckSuccess(ndef_result);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads block "173" and decodes byte 0 into the I2C master status flags and
        /// TxtI2CMasterStatus. This is the reverse of Execute_I2CMasterStatus. Nothing changes
        /// unless the command reports Status 0.
        /// </summary>
        private void Execute_ReadI2CMasterStatus(object sender)
        {
            try
            {
                Ntagi2cData ndef = new Ntagi2cData();
                byte[] I2CMasterStatusTemp = new byte[4];

                byte Address = HexStringConverter.StringToByte("173", MaskType.Number);
                ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                ndef.ArgumentMap.Add("ConfigValue", new List<object>() { I2CMasterStatusTemp, typeof(byte[]) });
                Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ndef);
                this.CheckSuccess(ndef_result);
                if (ndef_result.Status == 0)
                {
                    I2CMasterStatusTemp = (((byte[])(ndef_result.ArgumentMap["ConfigValue"][0])) as byte[]).Clone() as byte[];
                    TxtI2CMasterStatus = HexStringConverter.ByteToString2(I2CMasterStatusTemp[0], MaskType.NonNegHexLong).ToString();

                    // Bit 0x01 and bit 0x08 are single flags. The bits under mask 0x06 form a
                    // two-bit field with four exclusive values.
                    if ((I2CMasterStatusTemp[0] & 0x01) != 0)
                    {
                        I2C_M_Busy = true;
                    }
                    else
                    {
                        I2C_M_Busy = false;
                    }
                    Byte data = I2CMasterStatusTemp[0];

                    // A masked value of 0 means reset, 0x02 address NAK, 0x04 data NAK and 0x06
                    // success. Exactly one of these four flags is true after a read. For example,
                    // 0x0B gives busy true, address NAK true and watchdog true.
                    if ((data & 0x06) == 0)
                    {
                        I2C_M_T_Reset = true;
                    }
                    else
                    {
                        I2C_M_T_Reset = false;
                    }
                    if ((I2CMasterStatusTemp[0] & 0x06) == 0x02)
                    {
                        I2C_M_T_Addr_NAK = true;
                    }
                    else
                    {
                        I2C_M_T_Addr_NAK = false;
                    }
                    if ((I2CMasterStatusTemp[0] & 0x06) == 0x04)
                    {
                        I2C_M_T_Data_NAK = true;
                    }
                    else
                    {
                        I2C_M_T_Data_NAK = false;
                    }
                    // Both bits of the field must be set, so success is not reported for 0x02 or
                    // 0x04 alone.
                    if ((I2CMasterStatusTemp[0] & 0x06) == 0x06)
                    {
                        I2C_M_T_Successful = true;
                    }
                    else
                    {
                        I2C_M_T_Successful = false;
                    }
                    // The watchdog flag is tested separately from the two-bit field, so it can be
                    // true together with any of the four result flags.
                    if ((I2CMasterStatusTemp[0] & 0x08) != 0)
                    {
                        I2C_M_WDT_Expired = true;
                    }
                    else
                    {
                        I2C_M_WDT_Expired = false;
                    }
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads block "172" and shows byte 0 in TxtI2C_Master_Add_Reg and byte 1 in
        /// TxtI2C_Master_Len_Reg, both as hex. It does not test Status before using the returned
        /// bytes.
        /// </summary>
        private void Execute_ReadI2CMasterConfig(object sender)
        {
            try
            {
                Ntagi2cData ndef = new Ntagi2cData();
                byte[] I2CMasterConfigTemp = new byte[4];

                byte Address = HexStringConverter.StringToByte("172", MaskType.Number);
                ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                ndef.ArgumentMap.Add("ConfigValue", new List<object>() { I2CMasterConfigTemp, typeof(byte[]) });
                Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ndef);
                this.CheckSuccess(ndef_result);
                I2CMasterConfigTemp = (((byte[])(ndef_result.ArgumentMap["ConfigValue"][0])) as byte[]).Clone() as byte[];
                // The guard only checks for a non-empty array, but byte 1 is read as well. A
                // one-byte result throws before either property is set, and the catch leaves both
                // unchanged.
                if (I2CMasterConfigTemp.Length > 0)
                {
                    Byte I2CMasterAdd = I2CMasterConfigTemp[0];
                    Byte I2CMasterLenth = I2CMasterConfigTemp[1];
                    TxtI2C_Master_Add_Reg = HexStringConverter.ByteToString2(I2CMasterAdd, MaskType.NonNegHexLong);
                    TxtI2C_Master_Len_Reg = HexStringConverter.ByteToString2(I2CMasterLenth, MaskType.NonNegHexLong);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes the address text to byte 0 and the length text to byte 1 of block "172". Bytes 2
        /// and 3 are sent as zero.
        /// </summary>
        private void Execute_WriteI2CMasterConfig(object sender)
        {
            try
            {
                // Only null is tested here, not blank text. Text that fails to parse ends in the
                // catch, and no write is sent.
                if ((TxtI2C_Master_Add_Reg != null) && (TxtI2C_Master_Len_Reg != null))
                {
                    Ntagi2cData ndef = new Ntagi2cData();
                    // Both bytes are parsed before anything is sent, so a bad length text blocks
                    // the address write too.
                    byte[] I2CMasterConfigTemp = new byte[4];
                    I2CMasterConfigTemp[0] = HexStringConverter.StringToByte(TxtI2C_Master_Add_Reg.ToString(), MaskType.NonNegHexLong);
                    I2CMasterConfigTemp[1] = HexStringConverter.StringToByte(TxtI2C_Master_Len_Reg.ToString(), MaskType.NonNegHexLong);
                    byte Address = HexStringConverter.StringToByte("172", MaskType.Number);
                    ndef.ArgumentMap.Add("BlockAddr", new List<object>() { Address, typeof(byte) });
                    ndef.ArgumentMap.Add("ConfigValue", new List<object>() { I2CMasterConfigTemp, typeof(byte[]) });
                    Ntagi2cData ndef_result = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", ndef);
                    this.CheckSuccess(ndef_result);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The nullable flag raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public Boolean? SWKeyStore
        {
            get
            {
                return m_SWKeyStore;
            }
            set
            {
                m_SWKeyStore = value;
                OnPropertyChanged("SWKeyStore");
            }
        }

        /// <summary>
        /// The key number and version pairs hold a display string and a byte. Setting either one
        /// notifies bindings through OnPropertyChanged.
        /// </summary>
        public KeyValuePair<String, Byte> SelectedKeyNumber
        {
            get
            {
                return m_SelectedKeyNumber;
            }
            set
            {
                m_SelectedKeyNumber = value;
                OnPropertyChanged("SelectedKeyNumber");
            }
        }
        public KeyValuePair<String, Byte> SelectedKeyVersion
        {
            get
            {
                return m_SelectedKeyVersion;
            }
            set
            {
                m_SelectedKeyVersion = value;
                OnPropertyChanged("SelectedKeyVersion");
            }
        }
        /// <summary>
        /// Runs when the shared key-store model raises KeyStoreChanged. It replaces the local clone
        /// with a fresh copy and then raises m_KeyStoreChanged carrying that copy, so listeners see
        /// the new data rather than the old clone.
        /// </summary>
        private void KeyStoreItemChanged(GALRENIA.Modules.KeyStore.KeyStoreSwModelContainer container)
        {
            // The presenter model is resolved from the Unity container on each call instead of
            // being kept in a field.
            var modelKeyStore = m_container.Resolve<ModuleNtagi2cPresenterModel>();
            this.KeyStoreModel = modelKeyStore.KeyStoreSwModel.Clone() as GALRENIA.Modules.KeyStore.KeyStoreSwModelContainer;
            // The handler is read and checked for null before it is invoked, so having no
            // subscribers is not an error.
            if (this.m_KeyStoreChanged != null)
                this.m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(this.m_KeyStoreModel));
        }
        /// <summary>
        /// Gives a local clone of the shared key-store model, so edits made through this view do
        /// not touch the shared instance until something copies them back.
        /// </summary>
        public GALRENIA.Modules.KeyStore.KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                var modelKeyStore = m_container.Resolve<ModuleNtagi2cPresenterModel>();
                // The clone is made on first access only. Later reads return the same object until
                // KeyStoreItemChanged or the setter replaces it.
                if (this.m_KeyStoreModel == null)
                {
                    this.m_KeyStoreModel = modelKeyStore.KeyStoreSwModel.Clone() as GALRENIA.Modules.KeyStore.KeyStoreSwModelContainer;
                }

                // The observer is registered once and kept in m_observer. It watches the shared
                // model's KeyStoreChanged and calls KeyStoreItemChanged, which keeps the clone up
                // to date.
                if (m_observer == null)
                {
                    m_observer = new GALRENIA.Modules.ControlsAndUtilities.Utilities.PropertyObserver<GALRENIA.Modules.KeyStore.KeyStoreSwModelContainer>(modelKeyStore.KeyStoreSwModel).RegisterHandler(n => n.KeyStoreChanged, this.KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            // The setter neither notifies bindings nor re-registers the observer. It only replaces
            // the clone that the getter returns.
            set
            {
                m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// SelectedKey0, SelectedKey1 and SelectedKey2 each hold one chosen key-store entry and
        /// notify bindings when set.
        /// </summary>
        public GALRENIA.Modules.KeyStore.IKeyStoreSWModel SelectedKey0
        {
            get
            {
                return this.m_SelectedKey0;
            }
            set
            {
                this.m_SelectedKey0 = value;
                this.OnPropertyChanged("SelectedKey0");
            }
        }

        public GALRENIA.Modules.KeyStore.IKeyStoreSWModel SelectedKey1
        {
            get
            {
                return this.m_SelectedKey1;
            }
            set
            {
                this.m_SelectedKey1 = value;
                this.OnPropertyChanged("SelectedKey1");
            }
        }

        public GALRENIA.Modules.KeyStore.IKeyStoreSWModel SelectedKey2
        {
            get
            {
                return this.m_SelectedKey2;
            }
            set
            {
                this.m_SelectedKey2 = value;
                this.OnPropertyChanged("SelectedKey2");
            }
        }

        /// <summary>
        /// Raises PropertyChanged with the given name so that WPF bindings refresh. The name must
        /// match the property's spelling exactly, or the binding will not update.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// This event implements INotifyPropertyChanged for the partial class, and
        /// OnPropertyChanged is the only place here that raises it.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion


    }


}
