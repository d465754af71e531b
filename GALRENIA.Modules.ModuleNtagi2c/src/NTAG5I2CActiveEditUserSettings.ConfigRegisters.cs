/*
 * Translates between the tag's 4-byte configuration blocks and the check-box properties and text
 * fields of the settings view. The compose methods pack the current booleans into bytes and only
 * set a Txt property. The write methods parse that text into bytes and send them through
 * m_provider as "NTAG5_Write Config"; the read methods send "NTAG5_Read Config" and put the
 * returned bytes back into the text and the booleans. For the tag, PWM and energy-harvesting
 * registers, an Is...SessionRegister flag picks one of two block addresses, and reads and writes
 * of the same register share that choice. Every device call sits in an empty catch, so a failure
 * ends the method quietly and leaves any property not yet assigned as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Security;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using GALRENIA.Resources;
using ActionService;
using Microsoft.Win32;
using System.Timers;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.ComponentModel;
using GALRENIA.Log;
using System.Xml.Serialization;
using Fasterflect;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CActiveEditUserSettings : INotifyPropertyChanged
    {
        #region BlockAddr

        /// <summary>
        /// Reads the block whose address is parsed from "62" and shows bytes 2 and 3 of the reply
        /// as the SCL low and high text. Execute_WriteMasterConfig uses the same address string, so
        /// the read and the write always address one block. Unlike the other reads here, the reply
        /// is used without a Status test.
        /// </summary>
        private void Execute_ReadMasterConfig(object sender)
        {
            try
            {
                Ntagi2cData ntagi2c = new Ntagi2cData();
                byte[] configvalue;
                byte[] result = new byte[4];
                byte BlockAddr = HexStringConverter.StringToByte("62", MaskType.Number);


                ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                // Each ArgumentMap entry is a list holding the value and then its type. The zeroed
                // 4-byte buffer fills the ConfigValue slot, and the reply returns the block under
                // the same key at index 0.
                ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });


                Ntagi2cData RecievedData = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ntagi2c);
                CheckSuccess(RecievedData);

                // The reply's array is cloned, so the bytes used below do not share storage with
                // the buffer held in RecievedData.
                configvalue = (byte[])(RecievedData.ArgumentMap["ConfigValue"][0] as byte[]).Clone();


                // Only bytes 2 and 3 are used, and bytes 0 and 1 are ignored. A reply of one to
                // three bytes passes this test but fails at the indexing; the empty catch absorbs
                // that and leaves both text fields unchanged.
                if (configvalue.Length > 0)
                {
                    byte SCLLow = configvalue[2];
                    byte SCLHigh = configvalue[3];
                    TxtI2C_Master_SCL_Low = HexStringConverter.ByteToString2(SCLLow, MaskType.Standard);
                    TxtI2C_Master_SCL_High = HexStringConverter.ByteToString2(SCLHigh, MaskType.Standard);

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Writes the two SCL text values into bytes 2 and 3 of the block parsed from "62". Bytes 0
        /// and 1 go out as zero, not as last read.
        /// </summary>
        private void Execute_WriteMasterConfig(object sender)
        {
            try
            {
                // Both texts must be non-null, but they are not checked for content. If
                // StringToByte throws on either one, the catch ends the method before anything is
                // sent.
                if (TxtI2C_Master_SCL_Low != null && TxtI2C_Master_SCL_High != null)
                {
                    Ntagi2cData ntagi2c = new Ntagi2cData();


                    byte[] result = new byte[4];

                    result[2] = HexStringConverter.StringToByte(TxtI2C_Master_SCL_Low.ToString(), MaskType.Standard);
                    result[3] = HexStringConverter.StringToByte(TxtI2C_Master_SCL_High.ToString(), MaskType.Standard);

                    byte BlockAddr = HexStringConverter.StringToByte("62", MaskType.Number);


                    ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });

                    Ntagi2cData RecievedData = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", ntagi2c);
                    CheckSuccess(RecievedData);

                }
            }

            catch (Exception)
            {

            }
        }
        #endregion
        #region TagConfig

        /// <summary>
        /// Packs the tag configuration check boxes into four bytes and shows them in TxtTagConfig.
        /// Byte 0 holds eight single-bit flags. Byte 1 holds single bits 0, 1 and 6, plus two 2-bit
        /// fields. Byte 2 holds single bits 0 to 5, and byte 3 uses only bit 7. Nothing is sent to
        /// the tag here.
        /// </summary>
        private void Execute_TagConfig(object sender)
        {
            byte[] Bytedata = new byte[4];


            if (StandbyModeEnable)
            {
                Bytedata[0] = Convert.ToByte(1 | Bytedata[0]);
            }
            if (ActiveNFCSenseEnable)
            {
                Bytedata[0] = Convert.ToByte(2 | Bytedata[0]);
            }
            if (NFCWakeUpEnable)
            {
                Bytedata[0] = Convert.ToByte(4 | Bytedata[0]);
            }
            if (I2CWakeupEnable)
            {
                Bytedata[0] = Convert.ToByte(8 | Bytedata[0]);
            }
            if (StandbyAutoEnable)
            {
                Bytedata[0] = Convert.ToByte(16 | Bytedata[0]);
            }
            if (NFCSilenceEnable)
            {
                Bytedata[0] = Convert.ToByte(32 | Bytedata[0]);
            }
            if (NFCWriteEnable)
            {
                Bytedata[0] = Convert.ToByte(64 | Bytedata[0]);
            }
            if (SRAMCopyEnable)
            {
                Bytedata[0] = Convert.ToByte(128 | Bytedata[0]);
            }

            if (PTTransferEnable)
            {
                Bytedata[1] = Convert.ToByte(1 | Bytedata[1]);
            }
            if (SRAMEnable)
            {
                Bytedata[1] = Convert.ToByte(2 | Bytedata[1]);
            }
            // Bits 2-3 of byte 1 form one field with codes 4, 8 and 12, and 0 means none of the
            // three is set. SRAM_PHDC_Enable alone gives byte 1 = 0x0C. Because 12 contains both
            // bits of 4 and 8, the field is meaningful only when at most one of these flags is
            // true.
            if (ArbiterModeEnable)
            {
                Bytedata[1] = Convert.ToByte(4 | Bytedata[1]);
            }
            if (SRAM_PassthroughMode_Enable)
            {
                Bytedata[1] = Convert.ToByte(8 | Bytedata[1]);
            }
            if (SRAM_PHDC_Enable)
            {
                Bytedata[1] = Convert.ToByte(12 | Bytedata[1]);
            }
            // Bits 4-5 of byte 1 form a second field with codes 16, 32 and 48 (0x10, 0x20, 0x30),
            // built by the same OR and decoded by equality in Execute_ReadTagConfig.
            if (UseCaseEnable)
            {
                Bytedata[1] = Convert.ToByte(16 | Bytedata[1]);
            }
            if (UseCase_GPIO_Enable)
            {
                Bytedata[1] = Convert.ToByte(32 | Bytedata[1]);
            }
            if (UseCase_TriState_Enable)
            {
                Bytedata[1] = Convert.ToByte(48 | Bytedata[1]);
            }
            if (ALMPLMEnable)
            {
                Bytedata[1] = Convert.ToByte(64 | Bytedata[1]);
            }

            if (GPIO0SlewEnable)
            {
                Bytedata[2] = Convert.ToByte(1 | Bytedata[2]);
            }
            if (GPIO1SlewEnable)
            {
                Bytedata[2] = Convert.ToByte(2 | Bytedata[2]);
            }
            if (PadVoltageEnable)
            {
                Bytedata[2] = Convert.ToByte(4 | Bytedata[2]);
            }
            if (LockBlockEnable)
            {
                Bytedata[2] = Convert.ToByte(8 | Bytedata[2]);
            }
            if (ExtendedCmdEnable)
            {
                Bytedata[2] = Convert.ToByte(16 | Bytedata[2]);
            }
            if (GPIO0PadEnable)
            {
                Bytedata[2] = Convert.ToByte(32 | Bytedata[2]);
            }
            // Byte 3 receives only bit 7 (0x80). Its other bits always stay zero here.
            if (GPIO1PadEnable)
            {
                Bytedata[3] = Convert.ToByte(128 | Bytedata[3]);
            }

            // The result exists only as text. Execute_WriteTagConfig parses TxtTagConfig again, so
            // a user edit to the text between compose and write is what reaches the tag.
            TxtTagConfig = HexStringConverter.ByteArrayToString2(Bytedata, MaskType.Standard).ToString();
        }
        #endregion


        #region writeConfigTagConfig

        /// <summary>
        /// Parses TxtTagConfig into bytes and writes them to the tag configuration block or to its
        /// session register. A null or whitespace-only text sends nothing.
        /// </summary>
        private void Execute_WriteTagConfig(object sender)
        {


            try
            {
                if ((TxtTagConfig != null) && (TxtTagConfig.Trim() != ""))
                {
                    Ntagi2cData ntagi2c = new Ntagi2cData();
                    byte[] result = new byte[4];

                    // The byte[4] allocated above is replaced by the parse result. The block
                    // therefore receives exactly the bytes parsed from the text, however many
                    // there are.
                    result = HexStringConverter.StringToByteArray(TxtTagConfig.ToString(), MaskType.Standard);


                    byte BlockAddr;

                    // When IsSessionRegister is true, the address is parsed from "161", and
                    // otherwise from "55". Both branches add the same two arguments, so only the
                    // address differs. Execute_ReadTagConfig makes the same choice.
                    if (IsSessionRegister == true)
                    {
                        BlockAddr = HexStringConverter.StringToByte("161", MaskType.Number);


                        ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                        ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                    }
                    else
                    {
                        BlockAddr = HexStringConverter.StringToByte("55", MaskType.Number);


                        ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                        ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                    }
                    Ntagi2cData RecievedData = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", ntagi2c);
                    CheckSuccess(RecievedData);
                }
            }

            catch (Exception)
            {

            }
        }
        #endregion


        #region readConfigTagConfig
        /// <summary>
        /// Reads the tag configuration block or its session register, chosen as in
        /// Execute_WriteTagConfig, and updates TxtTagConfig and every tag configuration flag from
        /// the reply.
        /// </summary>
        private void Execute_ReadTagConfig(object sender)
        {
            try
            {

                Ntagi2cData ntagi2c = new Ntagi2cData();
                byte[] result = new byte[4];
                byte[] configvalue;


                byte BlockAddr;

                if (IsSessionRegister == true)
                {
                    BlockAddr = HexStringConverter.StringToByte("161", MaskType.Number);


                    ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                }
                else
                {
                    BlockAddr = HexStringConverter.StringToByte("55", MaskType.Number);


                    ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                }
                Ntagi2cData RecievedData = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ntagi2c);
                // The decode below runs only when Status is 0. Any other status leaves the text
                // and every flag as they were, whatever CheckSuccess does.
                CheckSuccess(RecievedData); if (RecievedData.Status == 0)
                {
                    configvalue = (byte[])(RecievedData.ArgumentMap["ConfigValue"][0] as byte[]).Clone();

                    // The text shows all returned bytes, while the flags below use only bytes 0 to
                    // 3.
                    TxtTagConfig = HexStringConverter.ByteArrayToString2(configvalue, MaskType.Standard).ToString();

                    if ((configvalue[0] & 0x1) != 0)
                    {
                        StandbyModeEnable = true;
                    }
                    else
                    {
                        StandbyModeEnable = false;
                    }
                    if ((configvalue[0] & 0x2) != 0)
                    {
                        ActiveNFCSenseEnable = true;
                    }
                    else
                    {
                        ActiveNFCSenseEnable = false;
                    }
                    if ((configvalue[0] & 0x4) != 0)
                    {
                        NFCWakeUpEnable = true;
                    }
                    else
                    {
                        NFCWakeUpEnable = false;
                    }
                    if ((configvalue[0] & 0x8) != 0)
                    {
                        I2CWakeupEnable = true;
                    }
                    else
                    {
                        I2CWakeupEnable = false;
                    }
                    if ((configvalue[0] & 0x10) != 0)
                    {
                        StandbyAutoEnable = true;
                    }
                    else
                    {
                        StandbyAutoEnable = false;
                    }

                    if ((configvalue[0] & 0x20) != 0)
                    {
                        NFCSilenceEnable = true;
                    }
                    else
                    {
                        NFCSilenceEnable = false;
                    }
                    if ((configvalue[0] & 0x40) != 0)
                    {
                        NFCWriteEnable = true;
                    }
                    else
                    {
                        NFCWriteEnable = false;
                    }
                    if ((configvalue[0] & 0x80) != 0)
                    {
                        SRAMCopyEnable = true;
                    }
                    else
                    {
                        SRAMCopyEnable = false;
                    }


                    if ((configvalue[1] & 0x1) != 0)
                    {
                        PTTransferEnable = true;
                    }
                    else
                    {
                        PTTransferEnable = false;
                    }
                    if ((configvalue[1] & 0x2) != 0)
                    {
                        SRAMEnable = true;
                    }
                    else
                    {
                        SRAMEnable = false;
                    }
                    // The two-bit fields are tested by equality on the masked value, so at most
                    // one flag per field ends up true. For byte 1 = 0x2E: 0x2E & 0xC = 0xC sets
                    // only SRAM_PHDC_Enable, 0x2E & 0x2 sets SRAMEnable, and 0x2E & 0x1 = 0 clears
                    // PTTransferEnable.
                    if ((configvalue[1] & 0xc) == 0x4)
                    {
                        ArbiterModeEnable = true;
                    }
                    else
                    {
                        ArbiterModeEnable = false;
                    }
                    if ((configvalue[1] & 0xc) == 0x8)
                    {
                        SRAM_PassthroughMode_Enable = true;
                    }
                    else
                    {
                        SRAM_PassthroughMode_Enable = false;
                    }
                    if ((configvalue[1] & 0xc) == 0xc)
                    {
                        SRAM_PHDC_Enable = true;
                    }
                    else
                    {
                        SRAM_PHDC_Enable = false;
                    }
                    // For the same 0x2E, 0x2E & 0x30 = 0x20, so only UseCase_GPIO_Enable becomes
                    // true. A field value of 0 clears all three use-case flags.
                    if ((configvalue[1] & 0x30) == 0x10)
                    {
                        UseCaseEnable = true;
                    }
                    else
                    {
                        UseCaseEnable = false;
                    }
                    if ((configvalue[1] & 0x30) == 0x20)
                    {
                        UseCase_GPIO_Enable = true;
                    }
                    else
                    {
                        UseCase_GPIO_Enable = false;
                    }
                    if ((configvalue[1] & 0x30) == 0x30)
                    {
                        UseCase_TriState_Enable = true;
                    }
                    else
                    {
                        UseCase_TriState_Enable = false;
                    }
                    if ((configvalue[1] & 0x40) != 0)
                    {
                        ALMPLMEnable = true;
                    }
                    else
                    {
                        ALMPLMEnable = false;
                    }

                    if ((configvalue[2] & 0x1) != 0)
                    {
                        GPIO0SlewEnable = true;
                    }
                    else
                    {
                        GPIO0SlewEnable = false;
                    }
                    if ((configvalue[2] & 0x2) != 0)
                    {
                        GPIO1SlewEnable = true;
                    }
                    else
                    {
                        GPIO1SlewEnable = false;
                    }
                    if ((configvalue[2] & 0x4) != 0)
                    {
                        PadVoltageEnable = true;
                    }
                    else
                    {
                        PadVoltageEnable = false;
                    }
                    if ((configvalue[2] & 0x8) != 0)
                    {
                        LockBlockEnable = true;
                    }
                    else
                    {
                        LockBlockEnable = false;
                    }
                    if ((configvalue[2] & 0x10) != 0)
                    {
                        ExtendedCmdEnable = true;
                    }
                    else
                    {
                        ExtendedCmdEnable = false;
                    }
                    if ((configvalue[2] & 0x20) != 0)
                    {
                        EnableGPIOPAD0 = true;
                    }
                    else
                    {
                        EnableGPIOPAD0 = false;
                    }
                    // Indexing byte 3 needs a reply of at least four bytes. With a shorter reply
                    // the flags set earlier keep their new values, and the exception is swallowed
                    // before this one changes.
                    if ((configvalue[3] & 0x80) != 0)
                    {
                        EnableGPIOPAD1 = true;
                    }
                    else
                    {
                        EnableGPIOPAD1 = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region PWMConfig
        /// <summary>
        /// Packs the PWM and GPIO check boxes into four bytes and shows them in TxtPWMConfig. Byte
        /// 0 holds eight single-bit pad flags. Byte 1 holds the PWM0 resolution in bits 0-1 and the
        /// PWM1 resolution in bits 2-3. Bytes 2 and 3 always stay zero.
        /// </summary>
        private void Execute_PWMConfig(object sender)
        {


            byte[] Bytedata = new byte[4];


            if (GPIO_PWM0_SCL_PADEnable)
            {
                Bytedata[0] = Convert.ToByte(1 | Bytedata[0]);
            }
            if (GPIO_PWM1_SDA_PADEnable)
            {
                Bytedata[0] = Convert.ToByte(2 | Bytedata[0]);
            }
            if (GPIO_SCL_PADEnable)
            {
                Bytedata[0] = Convert.ToByte(4 | Bytedata[0]);
            }
            if (GPIO_SDA_PADEnable)
            {
                Bytedata[0] = Convert.ToByte(8 | Bytedata[0]);
            }
            if (GPIO_SCL_PAD_INEnable)
            {
                Bytedata[0] = Convert.ToByte(16 | Bytedata[0]);
            }
            if (GPIO_SDA_PAD_INEnable)
            {
                Bytedata[0] = Convert.ToByte(32 | Bytedata[0]);
            }
            if (GPIO_SCL_PAD_OUTEnable)
            {
                Bytedata[0] = Convert.ToByte(64 | Bytedata[0]);
            }
            if (GPIO_SDA_PAD_OUTEnable)
            {
                Bytedata[0] = Convert.ToByte(128 | Bytedata[0]);
            }


            // The six-bit options have code 0, so they add nothing: the field reads as six-bit
            // whenever no other option of that channel is set. For example, PWM0_TenBit with
            // PWM1_EightBit gives byte 1 = 2 | 4 = 0x06.
            if (PWM0_SixBit)
            {
                Bytedata[1] = Convert.ToByte(0 | Bytedata[1]);
            }
            if (PWM0_EightBit)
            {
                Bytedata[1] = Convert.ToByte(1 | Bytedata[1]);
            }
            if (PWM0_TenBit)
            {
                Bytedata[1] = Convert.ToByte(2 | Bytedata[1]);
            }
            if (PWM0_TweleveBit)
            {
                Bytedata[1] = Convert.ToByte(3 | Bytedata[1]);
            }
            if (PWM1_SixBit)
            {
                Bytedata[1] = Convert.ToByte(0 | Bytedata[1]);
            }
            if (PWM1_EightBit)
            {
                Bytedata[1] = Convert.ToByte(4 | Bytedata[1]);
            }
            if (PWM1_TenBit)
            {
                Bytedata[1] = Convert.ToByte(8 | Bytedata[1]);
            }
            if (PWM1_TweleveBit)
            {
                Bytedata[1] = Convert.ToByte(12 | Bytedata[1]);
            }



            TxtPWMConfig = HexStringConverter.ByteArrayToString2(Bytedata, MaskType.Standard).ToString();

        }


        #endregion

        #region writeConfigPWMConfig

        /// <summary>
        /// Parses TxtPWMConfig and writes its first four bytes to the PWM configuration block or
        /// its session register. A null or whitespace-only text sends nothing.
        /// </summary>
        private void Execute_WritePWMConfig(object sender)
        {


            try
            {
                if ((TxtPWMConfig != null) && (TxtPWMConfig.Trim() != ""))
                {
                    Ntagi2cData ntagi2c = new Ntagi2cData();

                    // The text goes to an int, back to a string through IntToString2, and then to
                    // bytes with MaskType.AsIs, before it is cut to four bytes.
                    int PWMValue = HexStringConverter.StringToInt(TxtPWMConfig.ToString(), MaskType.Standard);

                    string PWMString = HexStringConverter.IntToString2(PWMValue, MaskType.Standard);
                    byte[] PWMByte = HexStringConverter.StringToByteArray(PWMString, MaskType.AsIs);

                    byte[] PWMFirstByte = new byte[4];
                    // Array.Copy throws ArgumentException when PWMByte has fewer than four bytes.
                    // The catch then ends the method without sending. Bytes beyond the fourth are
                    // dropped.
                    Array.Copy(PWMByte, 0, PWMFirstByte, 0, 4);

                    byte[] getValues = new byte[4];
                    // getValues is a second copy of the same four bytes, and it is the array that
                    // goes out as ConfigValue.
                    Array.Copy(PWMFirstByte, 0, getValues, 0, 4);

                    byte BlockAddr;

                    // IsPWMSessionRegister picks the address parsed from "163" when true and from
                    // "57" otherwise. Execute_ReadPWMConfig uses the same choice.
                    if (IsPWMSessionRegister == true)
                    {
                        BlockAddr = HexStringConverter.StringToByte("163", MaskType.Number);


                        ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                        ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { getValues, typeof(byte[]) });
                    }
                    else
                    {
                        BlockAddr = HexStringConverter.StringToByte("57", MaskType.Number);


                        ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                        ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { getValues, typeof(byte[]) });
                    }
                    Ntagi2cData RecievedData = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", ntagi2c);
                    CheckSuccess(RecievedData);
                }
            }

            catch (Exception)
            {

            }
        }
        #endregion


        #region readConfigPWMConfig
        /// <summary>
        /// Reads the PWM configuration block or its session register. When Status is 0, it
        /// refreshes TxtPWMConfig from all returned bytes and sets the PWM and GPIO flags from
        /// bytes 0 and 1.
        /// </summary>
        private void Execute_ReadPWMConfig(object sender)
        {
            try
            {

                Ntagi2cData ntagi2c = new Ntagi2cData();
                byte[] result = new byte[4];
                byte[] configvalue;


                byte BlockAddr;

                if (IsPWMSessionRegister == true)
                {
                    BlockAddr = HexStringConverter.StringToByte("163", MaskType.Number);


                    ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                }
                else
                {
                    BlockAddr = HexStringConverter.StringToByte("57", MaskType.Number);


                    ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                }
                Ntagi2cData RecievedData = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ntagi2c);
                CheckSuccess(RecievedData);
                if (RecievedData.Status == 0)
                {
                    configvalue = (byte[])(RecievedData.ArgumentMap["ConfigValue"][0] as byte[]).Clone();

                    TxtPWMConfig = HexStringConverter.ByteArrayToString2(configvalue, MaskType.Standard).ToString();

                    if ((configvalue[0] & 0x1) != 0)
                    {
                        GPIO_PWM0_SCL_PADEnable = true;
                    }
                    else
                    {
                        GPIO_PWM0_SCL_PADEnable = false;
                    }
                    if ((configvalue[0] & 0x2) != 0)
                    {
                        GPIO_PWM1_SDA_PADEnable = true;
                    }
                    else
                    {
                        GPIO_PWM1_SDA_PADEnable = false;
                    }
                    if ((configvalue[0] & 0x4) != 0)
                    {
                        GPIO_SCL_PADEnable = true;
                    }
                    else
                    {
                        GPIO_SCL_PADEnable = false;
                    }
                    if ((configvalue[0] & 0x8) != 0)
                    {
                        GPIO_SDA_PADEnable = true;
                    }
                    else
                    {
                        GPIO_SDA_PADEnable = false;
                    }
                    if ((configvalue[0] & 0x10) != 0)
                    {
                        GPIO_SCL_PAD_INEnable = true;
                    }
                    else
                    {
                        GPIO_SCL_PAD_INEnable = false;
                    }

                    if ((configvalue[0] & 0x20) != 0)
                    {
                        GPIO_SDA_PAD_INEnable = true;
                    }
                    else
                    {
                        GPIO_SDA_PAD_INEnable = false;
                    }
                    if ((configvalue[0] & 0x40) != 0)
                    {
                        GPIO_SCL_PAD_OUTEnable = true;
                    }
                    else
                    {
                        GPIO_SCL_PAD_OUTEnable = false;
                    }
                    if ((configvalue[0] & 0x80) != 0)
                    {
                        GPIO_SDA_PAD_OUTEnable = true;
                    }
                    else
                    {
                        GPIO_SDA_PAD_OUTEnable = false;
                    }


                    // The PWM0 resolution is decoded by comparing bits 0-1 with 0 to 3, so exactly
                    // one of the four PWM0 flags is true. For byte 1 = 0x06: 0x06 & 0x3 = 2 sets
                    // PWM0_TenBit, and 0x06 & 0xC = 4 sets PWM1_EightBit.
                    if ((configvalue[1] & 0x3) == 0x0)
                    {
                        PWM0_SixBit = true;
                    }
                    else
                    {
                        PWM0_SixBit = false;
                    }
                    if ((configvalue[1] & 0x3) == 0x1)
                    {
                        PWM0_EightBit = true;
                    }
                    else
                    {
                        PWM0_EightBit = false;
                    }
                    if ((configvalue[1] & 0x3) == 0x2)
                    {
                        PWM0_TenBit = true;
                    }
                    else
                    {
                        PWM0_TenBit = false;
                    }
                    if ((configvalue[1] & 0x3) == 0x3)
                    {
                        PWM0_TweleveBit = true;
                    }
                    else
                    {
                        PWM0_TweleveBit = false;
                    }
                    // PWM1 uses bits 2-3 in the same way, with values 0, 4, 8 and 12 (0xC).
                    if ((configvalue[1] & 0xc) == 0x0)
                    {
                        PWM1_SixBit = true;
                    }
                    else
                    {
                        PWM1_SixBit = false;
                    }
                    if ((configvalue[1] & 0xc) == 0x4)
                    {
                        PWM1_EightBit = true;
                    }
                    else
                    {
                        PWM1_EightBit = false;
                    }
                    if ((configvalue[1] & 0xc) == 0x8)
                    {
                        PWM1_TenBit = true;
                    }
                    else
                    {
                        PWM1_TenBit = false;
                    }
                    if ((configvalue[1] & 0xc) == 0xc)
                    {
                        PWM1_TweleveBit = true;
                    }
                    else
                    {
                        PWM1_TweleveBit = false;
                    }






                }


            }
            catch (Exception)
            {
            }
        }

        #endregion  


        #region EHConfig
        /// <summary>
        /// Packs the energy-harvesting options into one byte and shows it in
        /// TxtEnergyHarvestingConfig. Bit 0 is the enable, bits 1-2 hold the voltage code, and bits
        /// 4-6 hold the threshold code.
        /// </summary>
        private void Execute_EHConfig(object sender)
        {

            byte[] Bytedata1 = new byte[1];

            Bytedata1[0] = 0;


            if (EHEnable)
            {
                Bytedata1[0] = Convert.ToByte(1 | Bytedata1[0]);
            }

            // The 1.8 V option has code 0 and adds nothing; 2.4 V sets bit 1 and 3 V sets bit 2.
            if (OnepointEightVolt)
            {
                Bytedata1[0] = Convert.ToByte(0 | Bytedata1[0]);
            }
            if (TwoPointFourVolt)
            {
                Bytedata1[0] = Convert.ToByte(2 | Bytedata1[0]);
            }
            if (ThreeVolt)
            {
                Bytedata1[0] = Convert.ToByte(4 | Bytedata1[0]);
            }
            // The threshold options step by 16, giving codes 0 to 112 (0x00 to 0x70). EHEnable
            // with ThreeVolt and GreaterThanFive gives 1 | 4 | 80 = 85 (0x55).
            if (GreaterThanPointThree)
            {
                Bytedata1[0] = Convert.ToByte(0 | Bytedata1[0]);
            }
            if (GreaterThanPointFive)
            {
                Bytedata1[0] = Convert.ToByte(16 | Bytedata1[0]);
            }
            if (GreaterThanOne)
            {
                Bytedata1[0] = Convert.ToByte(32 | Bytedata1[0]);
            }
            if (GreaterThanTwo)
            {
                Bytedata1[0] = Convert.ToByte(48 | Bytedata1[0]);
            }
            if (GreaterThanThree)
            {
                Bytedata1[0] = Convert.ToByte(64 | Bytedata1[0]);
            }
            if (GreaterThanFive)
            {
                Bytedata1[0] = Convert.ToByte(80 | Bytedata1[0]);
            }
            if (GreaterThanSeven)
            {
                Bytedata1[0] = Convert.ToByte(96 | Bytedata1[0]);
            }
            if (GreaterThanTen)
            {
                Bytedata1[0] = Convert.ToByte(112 | Bytedata1[0]);
            }

            // Only one byte is rendered, which matches Execute_WriteEnergyHarvestingConfig parsing
            // the text with StringToByte.
            TxtEnergyHarvestingConfig = HexStringConverter.ByteArrayToString2(Bytedata1, MaskType.Standard).ToString();

        }
        #endregion


        #region writeConfigEHConfig

        /// <summary>
        /// Writes the energy-harvesting byte to the configuration block or its session register. A
        /// null or whitespace-only text sends nothing, and a text that StringToByte rejects ends
        /// the method in the catch.
        /// </summary>
        private void Execute_WriteEnergyHarvestingConfig(object sender)
        {


            try
            {
                if ((TxtEnergyHarvestingConfig != null) && (TxtEnergyHarvestingConfig.Trim() != ""))
                {

                    Ntagi2cData ntagi2c = new Ntagi2cData();
                    byte[] result = new byte[4];

                    // Only byte 0 comes from the text. Bytes 1 to 3 go out as zero to the session
                    // register and as read from the tag to the configuration block.
                    result[0] = HexStringConverter.StringToByte(TxtEnergyHarvestingConfig.ToString(), MaskType.Standard);

                    byte BlockAddr;

                    // IsEHSessionRegister picks the address parsed from "167" when true and from
                    // "61" otherwise, the same choice that Execute_ReadEnergyHarvestingConfig
                    // makes.
                    if (IsEHSessionRegister == true)
                    {
                        BlockAddr = HexStringConverter.StringToByte("167", MaskType.Number);


                        ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                        ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                    }
                    else
                    {
                        BlockAddr = HexStringConverter.StringToByte("61", MaskType.Number);

                        // This block also holds the event detection mode in byte 2.
                        ConfigMemory.ReadConfig("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", 1, value => Array.Copy(value, 1, result, 1, 3));

                        ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                        ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                    }
                    Ntagi2cData RecievedData = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", ntagi2c);
                    CheckSuccess(RecievedData);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion


        #region readConfigEHConfig
        /// <summary>
        /// Reads the energy-harvesting block or its session register. When Status is 0, it
        /// refreshes the text and the flags from byte 0 only.
        /// </summary>
        private void Execute_ReadEnergyHarvestingConfig(object sender)
        {
            try
            {

                Ntagi2cData ntagi2c = new Ntagi2cData();
                byte[] result = new byte[4];
                byte[] configvalue;


                byte BlockAddr;

                if (IsEHSessionRegister == true)
                {
                    BlockAddr = HexStringConverter.StringToByte("167", MaskType.Number);


                    ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                }
                else
                {
                    BlockAddr = HexStringConverter.StringToByte("61", MaskType.Number);


                    ntagi2c.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    ntagi2c.ArgumentMap.Add("ConfigValue", new List<object>() { result, typeof(byte[]) });
                }
                Ntagi2cData RecievedData = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", ntagi2c);
                CheckSuccess(RecievedData);
                if (RecievedData.Status == 0)
                {
                    configvalue = (byte[])(RecievedData.ArgumentMap["ConfigValue"][0] as byte[]).Clone();

                    // Only byte 0 becomes text, so writing this text back changes only byte 0 of
                    // the block.
                    TxtEnergyHarvestingConfig = HexStringConverter.ByteToString2(configvalue[0], MaskType.Standard).ToString();

                    if ((configvalue[0] & 0x1) != 0)
                    {
                        EHEnable = true;
                    }
                    else
                    {
                        EHEnable = false;
                    }


                    if ((configvalue[0] & 0x6) == 0x0)
                    {
                        OnepointEightVolt = true;
                    }
                    else
                    {
                        OnepointEightVolt = false;
                    }
                    if ((configvalue[0] & 0x2) != 0)
                    {
                        TwoPointFourVolt = true;
                    }
                    else
                    {
                        TwoPointFourVolt = false;
                    }

                    if ((configvalue[0] & 0x4) != 0)
                    {
                        ThreeVolt = true;
                    }
                    else
                    {
                        ThreeVolt = false;
                    }

                    // Bits 4-6 are compared with each code from 0x00 to 0x70, so exactly one
                    // threshold flag becomes true. For 0x55: 0x55 & 0x1 sets EHEnable, 0x55 & 0x70
                    // = 0x50 sets GreaterThanFive, and 0x55 & 0x4 sets ThreeVolt.
                    if ((configvalue[0] & 0x70) == 0x0)
                    {
                        GreaterThanPointThree = true;
                    }
                    else
                    {
                        GreaterThanPointThree = false;
                    }
                    if ((configvalue[0] & 0x70) == 0x10)
                    {
                        GreaterThanPointFive = true;
                    }
                    else
                    {
                        GreaterThanPointFive = false;
                    }
                    if ((configvalue[0] & 0x70) == 0x20)
                    {
                        GreaterThanOne = true;
                    }
                    else
                    {
                        GreaterThanOne = false;
                    }
                    if ((configvalue[0] & 0x70) == 0x30)
                    {
                        GreaterThanTwo = true;
                    }
                    else
                    {
                        GreaterThanTwo = false;
                    }
                    if ((configvalue[0] & 0x70) == 0x40)
                    {
                        GreaterThanThree = true;
                    }
                    else
                    {
                        GreaterThanThree = false;
                    }
                    if ((configvalue[0] & 0x70) == 0x50)
                    {
                        GreaterThanFive = true;
                    }
                    else
                    {
                        GreaterThanFive = false;
                    }

                    if ((configvalue[0] & 0x70) == 0x60)
                    {
                        GreaterThanSeven = true;
                    }
                    else
                    {
                        GreaterThanSeven = false;
                    }
                    if ((configvalue[0] & 0x70) == 0x70)
                    {
                        GreaterThanTen = true;
                    }
                    else
                    {
                        GreaterThanTen = false;
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        #endregion


        #region EDConfig
        /// <summary>
        /// Packs the event-detection choice into one byte and shows it in TxtEventDetectionConfig.
        /// The options carry consecutive codes from 0 to 13 rather than separate bits.
        /// </summary>
        private void Execute_EDConfig(object sender)
        {

        byte[] Bytedata1 = new byte[1];

            Bytedata1[0] = 0;
             

             if(DisableED)
             {
            Bytedata1[0] = Convert.ToByte(0 | Bytedata1[0]);
             }
            
           
            // Because the codes overlap bitwise, the OR gives a meaningful value only when a
            // single option is set. StartOfCmdIndication alone gives 10 (0x0A), and DisableED
            // alone leaves 0.
            if (NFCFieldDetect)
            {
                Bytedata1[0] = Convert.ToByte(1 | Bytedata1[0]);
            }
            
           
            if (PWMEnable)
            {
                Bytedata1[0] = Convert.ToByte(2 | Bytedata1[0]);
            }
           
            if (I2CtoNFC)
            {
                Bytedata1[0] = Convert.ToByte(3 | Bytedata1[0]);
            }

           
            if (NFCtoI2C)
            {
                Bytedata1[0] = Convert.ToByte(4 | Bytedata1[0]);
            }
            
            if (ArbiterLockEnable)
            {
                Bytedata1[0] = Convert.ToByte(5 | Bytedata1[0]);
            }
            if (NDEFMsg_TLV_Length)
            {
                Bytedata1[0] = Convert.ToByte(6 | Bytedata1[0]);
            }
            
                if (StandbyMode)
                {
                    Bytedata1[0] = Convert.ToByte(7 | Bytedata1[0]);
                }
             
           
            if (WriteCmdIndication)
            {
                Bytedata1[0] = Convert.ToByte(8 | Bytedata1[0]);
            }
           
            if (ReadCmdIndication)
            {
                Bytedata1[0] = Convert.ToByte(9 | Bytedata1[0]);
            }
            
            if (StartOfCmdIndication)
            {
                Bytedata1[0] = Convert.ToByte(10 | Bytedata1[0]);
            }
            if (ReadFromSynchBlock)
            {
                Bytedata1[0] = Convert.ToByte(11 | Bytedata1[0]);
            }
            
            
            if (WriteToSynchBlock)
            {
                Bytedata1[0] = Convert.ToByte(12 | Bytedata1[0]);
            }
            if (SoftwareInterrupt)
            {
                Bytedata1[0] = Convert.ToByte(13 | Bytedata1[0]);
            }
            


            // Like the other compose methods, this only updates the text and sends nothing to the
            // tag.
            TxtEventDetectionConfig = HexStringConverter.ByteArrayToString2(Bytedata1, MaskType.Standard).ToString();

        }
        #endregion
    }
}
