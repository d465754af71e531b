/*
 * Builds, reads and writes four register areas of an NTAG5 tag: general tag configuration,
 * GPIO/PWM configuration, energy harvesting and event detection. Each area has a compose method
 * that packs the current boolean settings into bytes and shows them as hex text. It also has a
 * write method that parses that text and sends it with "NTAG5_Write Config". Read methods for the
 * tag, PWM and energy-harvesting areas send "NTAG5_Read Config", show the returned bytes as text
 * and set the booleans back from their bits. The text property carries data from compose to write,
 * session-flag properties pick between two block address strings per area, and every device call
 * goes through m_provider with the address under "BlockAddr" and the data under "ConfigValue".
 */
using System;
using System.Linq;
using System.ComponentModel;
using GALRENIA.Log;
using GALRENIA.Resources;
using Fasterflect;
using ActionService;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using System.Windows;
using System.Collections.Generic;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CEditUserSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Packs the tag-configuration flags into a four-byte block. Byte 0 uses all eight bits,
        /// byte 1 uses 0x01, 0x02, 0x04, 0x10 and 0x40, byte 2 uses 0x01 to 0x20, and byte 3 uses
        /// only 0x80. Example: with only StandbyModeEnable and NFCWriteEnable set, byte 0 is 0x01 |
        /// 0x40 = 0x41 and the rest stay zero.
        /// </summary>
        private void Execute_TagConfig(object sender)
    {
        
        // Starting from all zeros means every flag left false, and every bit no flag maps to, is
        // sent as a clear bit. Each OR keeps the value within 0 to 0xFF, so Convert.ToByte cannot
        // overflow.
        byte[] dataContent1 = new byte[4];
       
        if(StandbyModeEnable)
            dataContent1[0] = Convert.ToByte( 0x01 | dataContent1[0]);

        if(ActiveNFCSenseEnable)
            dataContent1[0] = Convert.ToByte( 0x02 | dataContent1[0]);

        if(NFCWakeUpEnable)
            dataContent1[0] = Convert.ToByte( 0x04 | dataContent1[0]);

        if(I2CWakeupEnable)
            dataContent1[0] = Convert.ToByte( 0x08 | dataContent1[0]);

        if(StandbyAutoEnable)
            dataContent1[0] = Convert.ToByte( 0x10 | dataContent1[0]);

        if(NFCSilenceEnable)
            dataContent1[0] = Convert.ToByte( 0x20 | dataContent1[0]);

        if(NFCWriteEnable)
            dataContent1[0] = Convert.ToByte( 0x40 | dataContent1[0]);

        if(SRAMCopyEnable)
            dataContent1[0] = Convert.ToByte( 0x80 | dataContent1[0]);

       if(PTTransferEnable)
            dataContent1[1] = Convert.ToByte( 0x01 | dataContent1[1]);

        if(SRAMEnable)
            dataContent1[1] = Convert.ToByte( 0x02 | dataContent1[1]);

        if(ArbiterModeEnable)
            dataContent1[1] = Convert.ToByte( 0x04 | dataContent1[1]);

        if(UseCaseEnable)
            dataContent1[1] = Convert.ToByte( 0x10 | dataContent1[1]);

        if(ALMPLMEnable)
            dataContent1[1] = Convert.ToByte( 0x40 | dataContent1[1]);

        if(GPIO0SlewEnable)
            dataContent1[2] = Convert.ToByte( 0x01 | dataContent1[2]);

        if(GPIO1SlewEnable)
            dataContent1[2] = Convert.ToByte( 0x02 | dataContent1[2]);

        if(PadVoltageEnable)
            dataContent1[2] = Convert.ToByte( 0x04 | dataContent1[2]);

        if(LockBlockEnable)
            dataContent1[2] = Convert.ToByte( 0x08 | dataContent1[2]);

        if(ExtendedCmdEnable)
            dataContent1[2] = Convert.ToByte( 0x10 | dataContent1[2]);

        if(GPIO0PadEnable)
             dataContent1[2] = Convert.ToByte( 0x20 | dataContent1[2]);

        if(GPIO1PadEnable)
             dataContent1[3] = Convert.ToByte( 0x80 | dataContent1[3]);
        
            // Composing only updates the text; nothing reaches the tag until
            // Execute_WriteTagConfig parses this text and sends it.
            TxtTagConfig = HexStringConverter.ByteArrayToString2(dataContent1, MaskType.DataOnly).ToString();
    }

    /// <summary>
    /// Sends the hex text in TxtTagConfig to the tag-configuration block; the text may have been
    /// composed above, read from the tag or edited by hand.
    /// </summary>
    private void Execute_WriteTagConfig(object sender)
    {
        // Any exception from parsing or from the provider is caught and discarded by the catch
        // below, so a failed write changes no property.
        try
          {


        // Null, empty or whitespace-only text skips the write entirely, with no call to the
        // provider and no status check.
        if (TxtTagConfig != null && TxtTagConfig.Trim() != "")
         {

         Ntagi2cData data = new Ntagi2cData();
        
         byte[] receivebuffer = new byte[4];

         // The four-byte array allocated above is replaced by whatever the parser returns, so the
         // number of bytes sent follows the text rather than that allocation.
         receivebuffer = HexStringConverter.StringToByteArray((TxtTagConfig.ToString()), MaskType.DataOnly);
         byte nBlockAddr;
        // The session flag picks address string "161" instead of "55"; Execute_ReadTagConfig uses
        // the same pair, so a read after a write addresses the same block.
        if(IsSessionRegister)
         {
          nBlockAddr = HexStringConverter.StringToByte("161", MaskType.Number);      
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
         else
         {
          nBlockAddr = HexStringConverter.StringToByte("55", MaskType.Number);      
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        data.ArgumentMap.Add("ConfigValue", new List<object> { receivebuffer, typeof(byte[]) });

         // The reply only goes to CheckSuccess; the flags and text are not refreshed from the tag
         // after a write.
         Ntagi2cData recdata = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", data);

         CheckSuccess(recdata);
          }
     }
   catch (Exception)
       {
       }
    }

    /// <summary>
    /// Reads the tag-configuration block and mirrors it into TxtTagConfig and the tag flags; any
    /// exception is caught and discarded, as in the write.
    /// </summary>
    private void Execute_ReadTagConfig(object sender)
     {
      try
       {
        Ntagi2cData data = new Ntagi2cData();
        // This zero array is passed under "ConfigValue" as a placeholder; the decoded bytes come
        // from the reply's map, not from this local array.
        byte[] receivebuffer = new byte[4];
        byte nBlockAddr;
        if(IsSessionRegister)
         {
          nBlockAddr = HexStringConverter.StringToByte("161", MaskType.Number);           
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        else
         {
          nBlockAddr = HexStringConverter.StringToByte("55", MaskType.Number);                       
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        
        data.ArgumentMap.Add("ConfigValue", new List<object> { receivebuffer, typeof(byte[]) });

        Ntagi2cData recdata = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", data);
        // CheckSuccess runs on every reply, including failures, while the Status test below
        // decides whether the text and flags are updated at all.
        CheckSuccess(recdata);
        if (recdata.Status == 0x00)
         {
          // The first element of the reply's "ConfigValue" entry holds the returned bytes; cloning
          // gives this method its own copy to decode, separate from the array held by the reply.
          receivebuffer =(byte[]) recdata.ArgumentMap["ConfigValue"][0];
          receivebuffer=( byte[])receivebuffer.Clone();
          TxtTagConfig = HexStringConverter.ByteArrayToString2(receivebuffer, MaskType.DataOnly).ToString();

        // Each flag is set from one bit, mirroring the packing in Execute_TagConfig. Decoding
        // indexes bytes 0 to 3, so a reply shorter than four bytes throws partway: flags decoded
        // before the throw keep their new values and the rest keep their old ones.
        if ((receivebuffer[0] & 0x01) != 0x00)
          StandbyModeEnable = true;
        else
          StandbyModeEnable = false;

        if ((receivebuffer[0] & 0x02) != 00)
          ActiveNFCSenseEnable = true;
        else
          ActiveNFCSenseEnable = false;
      
          
        if ((receivebuffer[0] & 0x04) != 00)
          NFCWakeUpEnable = true;
        else
          NFCWakeUpEnable = false;

        if ((receivebuffer[0] & 0x08) != 00)
          I2CWakeupEnable = true;
        else
          I2CWakeupEnable = false;

        if ((receivebuffer[0] & 0x10) != 00)
          StandbyAutoEnable = true;
        else
          StandbyAutoEnable = false;

        if ((receivebuffer[0] & 0x20) != 00)
          NFCSilenceEnable = true;
        else
          NFCSilenceEnable = false;

        if ((receivebuffer[0] & 0x40) != 00)
          NFCWriteEnable = true;
        else
          NFCWriteEnable = false;

        if ((receivebuffer[0] & 0x80) != 00)
          SRAMCopyEnable = true;
        else
          SRAMCopyEnable = false;

         if ((receivebuffer[1] & 0x01) != 00)
          PTTransferEnable = true;
        else
          PTTransferEnable = false;

        if ((receivebuffer[1] & 0x02) != 00)
          SRAMEnable = true;
        else
          SRAMEnable = false;

        if ((receivebuffer[1] & 0x04) != 00)
          ArbiterModeEnable = true;
        else
          ArbiterModeEnable = false;

        if ((receivebuffer[1] & 0x10) != 00)
          UseCaseEnable = true;
        else
          UseCaseEnable = false;

        if ((receivebuffer[1] & 0x40) != 00)
          ALMPLMEnable = true;
        else
          ALMPLMEnable = false;

        if ((receivebuffer[2] & 0x01) != 00)
          GPIO0SlewEnable = true;
        else
          GPIO0SlewEnable = false;

        if ((receivebuffer[2] & 0x02) != 00)
          GPIO1SlewEnable = true;
        else
          GPIO1SlewEnable = false;

         if ((receivebuffer[2] & 0x04) != 00)
          PadVoltageEnable = true;
        else
          PadVoltageEnable = false;

          if ((receivebuffer[2] & 0x08) != 00)
          LockBlockEnable = true;
        else
          LockBlockEnable = false;

          if ((receivebuffer[2] & 0x10) != 00)
          ExtendedCmdEnable = true;
        else
          ExtendedCmdEnable = false;
       
      if ((receivebuffer[2] & 0x20) != 00)
          EnableGPIOPAD0 = true;
        else
          EnableGPIOPAD0 = false;
     
      if ((receivebuffer[3] & 0x80) != 00)
          EnableGPIOPAD1 = true;
        else
          EnableGPIOPAD1 = false;
         }
                   }
        catch (System.Exception)
        {
        }

    }
    
    /// <summary>
    /// Packs the GPIO/PWM settings. Byte 0 holds eight single-bit pad flags. Byte 1 holds two 2-bit
    /// fields: PWM0 in bits 0-1 with codes 0 to 3, and PWM1 in bits 2-3 with codes 0x00, 0x04, 0x08
    /// and 0x0C. Bytes 2 and 3 stay zero.
    /// </summary>
    private void Execute_PWMConfig(object sender)
    {
      
        byte[] dataContent1 = new byte[4];

      if(GPIO_PWM0_SCL_PADEnable)
            dataContent1[0] = Convert.ToByte( 0x01 | dataContent1[0]);

        if(GPIO_PWM1_SDA_PADEnable)
            dataContent1[0] = Convert.ToByte( 0x02 | dataContent1[0]);

        if(GPIO_SCL_PADEnable)
            dataContent1[0] = Convert.ToByte( 0x04 | dataContent1[0]);

        if(GPIO_SDA_PADEnable)
            dataContent1[0] = Convert.ToByte( 0x08 | dataContent1[0]);

        if(GPIO_SCL_PAD_INEnable)
            dataContent1[0] = Convert.ToByte( 0x10 | dataContent1[0]);

        if(GPIO_SDA_PAD_INEnable)
            dataContent1[0] = Convert.ToByte( 0x20 | dataContent1[0]);

        if(GPIO_SCL_PAD_OUTEnable)
            dataContent1[0] = Convert.ToByte( 0x40 | dataContent1[0]);

        if(GPIO_SDA_PAD_OUTEnable)
            dataContent1[0] = Convert.ToByte( 0x80 | dataContent1[0]);
       
      // The six-bit options OR in zero, so they are selected by leaving their field clear.
      // Example: PWM0_TenBit with PWM1_EightBit gives 0x02 | 0x04 = 0x06 in byte 1. Codes are
      // ORed, so if two options of one field are both set their codes combine; for PWM0, eight-bit
      // with ten-bit gives 0x03.
      if(PWM0_SixBit)
            dataContent1[1] = Convert.ToByte(0x00 | dataContent1[1]);

        if(PWM0_EightBit)
            dataContent1[1] = Convert.ToByte(0x01 | dataContent1[1]);

        if(PWM0_TenBit)
            dataContent1[1] = Convert.ToByte( 0x02 | dataContent1[1]);

        if(PWM0_TweleveBit)
            dataContent1[1] = Convert.ToByte(0x03 | dataContent1[1]);

       if(PWM1_SixBit)
            dataContent1[1] = Convert.ToByte( 0x00 |dataContent1[1]);

        if(PWM1_EightBit)
            dataContent1[1] = Convert.ToByte(0x04 | dataContent1[1]);

        if(PWM1_TenBit)
            dataContent1[1] = Convert.ToByte( 0x08 | dataContent1[1]);

        if(PWM1_TweleveBit)
            dataContent1[1] = Convert.ToByte( 0x0C | dataContent1[1]);
      
         TxtPWMConfig = HexStringConverter.ByteArrayToString2(dataContent1, MaskType.DataOnly).ToString();
    }

    /// <summary>
    /// Writes TxtPWMConfig to the GPIO/PWM block; null or blank text skips the write, and any
    /// exception is caught and discarded.
    /// </summary>
    private void Execute_WritePWMConfig(object sender)
    {
      try
          {

        if (TxtPWMConfig != null && TxtPWMConfig.Trim() != "")
         {
        
        Ntagi2cData data = new Ntagi2cData();
        // The text is parsed to an integer and formatted back to a string. That string is then
        // turned into bytes with MaskType.All, and only its first four bytes are used.
        String rData = HexStringConverter.IntToString2(HexStringConverter.StringToInt(TxtPWMConfig.ToString(), MaskType.DataOnly), MaskType.DataOnly);
        byte[] receivebuffer = new byte[4];
        byte[] receivebuffer1 = HexStringConverter.StringToByteArray((rData), MaskType.All);
        // If the parsed array has fewer than four bytes, Array.Copy throws and the catch ends the
        // method before any command is sent.
        Array.Copy(receivebuffer1, 0, receivebuffer, 0, 4);
        byte[] sendbuff = new byte[4];         
        // sendbuff is a second four-byte copy of the same data, and it is the array placed under
        // "ConfigValue".
        Array.Copy(receivebuffer, 0, sendbuff, 0, 4);
        byte nBlockAddr;
        // IsPWMSessionRegister chooses address string "163" over "57"; Execute_ReadPWMConfig uses
        // the same pair.
        if(IsPWMSessionRegister)
         {
          nBlockAddr = HexStringConverter.StringToByte("163", MaskType.Number);      
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        else
         {
          nBlockAddr = HexStringConverter.StringToByte("57", MaskType.Number);      
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        data.ArgumentMap.Add("ConfigValue", new List<object> { sendbuff, typeof(byte[]) });

         Ntagi2cData recdata = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", data);

         CheckSuccess(recdata);

                   }
            }
        catch (System.Exception)
        {
        }

    }

    /// <summary>
    /// Reads the GPIO/PWM block into TxtPWMConfig and the pad and PWM properties, decoding only
    /// when the reply's Status is 0x00.
    /// </summary>
    private void Execute_ReadPWMConfig(object sender)
    {
      try
           {
        
        Ntagi2cData data = new Ntagi2cData();
        byte[] receivebuffer = new byte[4];
        byte nBlockAddr;
        if(IsPWMSessionRegister)
         {
          nBlockAddr = HexStringConverter.StringToByte("163", MaskType.Number);      
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        else
         {
          nBlockAddr = HexStringConverter.StringToByte("57", MaskType.Number);       
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        data.ArgumentMap.Add("ConfigValue", new List<object> { receivebuffer, typeof(byte[]) });

        Ntagi2cData recdata = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", data);
        CheckSuccess(recdata);
        if (recdata.Status == 0x00)
         {
          receivebuffer =(byte[]) recdata.ArgumentMap["ConfigValue"][0];
          receivebuffer=( byte[])receivebuffer.Clone();
          // The text shows every returned byte, while only bytes 0 and 1 are decoded into
          // properties below.
          TxtPWMConfig = HexStringConverter.ByteArrayToString2(receivebuffer, MaskType.DataOnly).ToString();

        if ((receivebuffer[0] & 0x01) != 0x00)
          GPIO_PWM0_SCL_PADEnable = true;
        else
          GPIO_PWM0_SCL_PADEnable = false;

        if ((receivebuffer[0] & 0x02) != 00)
          GPIO_PWM1_SDA_PADEnable = true;
        else
          GPIO_PWM1_SDA_PADEnable = false;
      
          
        if ((receivebuffer[0] & 0x04) != 00)
          GPIO_SCL_PADEnable = true;
        else
          GPIO_SCL_PADEnable = false;

        if ((receivebuffer[0] & 0x08) != 00)
          GPIO_SDA_PADEnable = true;
        else
          GPIO_SDA_PADEnable = false;

        if ((receivebuffer[0] & 0x10) != 00)
          GPIO_SCL_PAD_INEnable = true;
        else
          GPIO_SCL_PAD_INEnable = false;

        if ((receivebuffer[0] & 0x20) != 00)
          GPIO_SDA_PAD_INEnable = true;
        else
          GPIO_SDA_PAD_INEnable = false;

        if ((receivebuffer[0] & 0x40) != 00)
          GPIO_SCL_PAD_OUTEnable = true;
        else
          GPIO_SCL_PAD_OUTEnable = false;

       if ((receivebuffer[0] & 0x80) != 00)
          GPIO_SDA_PAD_OUTEnable = true;
        else
          GPIO_SDA_PAD_OUTEnable = false;

         // Each resolution field is masked and compared as a whole, so exactly one of the four
         // PWM0 flags ends true, and likewise for PWM1. Example: byte 1 = 0x06 gives 0x06 & 0x03 =
         // 0x02, so PWM0_TenBit, and 0x06 & 0x0C = 0x04, so PWM1_EightBit.
         if ((receivebuffer[1] & 0x03) == 0x00)
          PWM0_SixBit = true;
        else
          PWM0_SixBit = false;

        if ((receivebuffer[1] & 0x03) == 0x01)
          PWM0_EightBit = true;
        else
          PWM0_EightBit = false;

        if ((receivebuffer[1] & 0x03) == 0x02)
          PWM0_TenBit = true;
        else
          PWM0_TenBit = false;

        if ((receivebuffer[1] & 0x03) == 0x03)
          PWM0_TweleveBit = true;
        else
          PWM0_TweleveBit = false;

          if ((receivebuffer[1] & 0x0C) == 0x00)
          PWM1_SixBit = true;
        else
          PWM1_SixBit = false;

          if ((receivebuffer[1] & 0x0C) == 0x04)
          PWM1_EightBit = true;
        else
          PWM1_EightBit = false;
       
      if ((receivebuffer[1] & 0x0C) == 0x08)
          PWM1_TenBit = true;
        else
          PWM1_TenBit = false;
     
      if ((receivebuffer[1] & 0x0C) == 0x0C)
          PWM1_TweleveBit = true;  
        else
          PWM1_TweleveBit = false;  
                   
         }
       }
        catch (System.Exception)
        {
        }

    }
 
    /// <summary>
    /// Packs the energy-harvesting settings into one byte. Bit 0 is EHEnable, bits 1-2 hold a code
    /// chosen by the three volt flags (0x00, 0x02, 0x04), and bits 4-6 hold a code from 0x00 to
    /// 0x70 in steps of 0x10 chosen by the GreaterThan flags.
    /// </summary>
    private void Execute_EHConfig(object sender)
    {

        byte[] dataContent1 = new byte[1];
      
      if(EHEnable)
            dataContent1[0] = Convert.ToByte( 0x01 | dataContent1[0]);

        // The 0x00 options leave their field clear. Example: EHEnable, ThreeVolt and
        // GreaterThanTwo give 0x01 | 0x04 | 0x30 = 0x35.
        if(OnepointEightVolt)
            dataContent1[0] = Convert.ToByte( 0x00| dataContent1[0]);

        if(TwoPointFourVolt)
            dataContent1[0] = Convert.ToByte( 0x02 | dataContent1[0]);

        if(ThreeVolt)
            dataContent1[0] = Convert.ToByte( 0x04 | dataContent1[0]);

       if(GreaterThanPointThree)
            dataContent1[0] = Convert.ToByte( 0x00 | dataContent1[0]);

        if(GreaterThanPointFive)
            dataContent1[0] = Convert.ToByte(0x10 | dataContent1[0]);

        if(GreaterThanOne)
            dataContent1[0] = Convert.ToByte( 0x20 | dataContent1[0]);

        if(GreaterThanTwo)
            dataContent1[0] = Convert.ToByte(0x30 | dataContent1[0]);

        if(GreaterThanThree)
            dataContent1[0] = Convert.ToByte( 0x40 | dataContent1[0]);

        if(GreaterThanFive)
            dataContent1[0] = Convert.ToByte( 0x50 | dataContent1[0]);
            
        if(GreaterThanSeven)
            dataContent1[0] = Convert.ToByte( 0x60 | dataContent1[0]);
          
        if(GreaterThanTen)
            dataContent1[0] = Convert.ToByte( 0x70 | dataContent1[0]);
      
         // Only one byte is produced; Execute_WriteEnergyHarvestingConfig places it at index 0 of
         // the four-byte block it sends.
         TxtEnergyHarvestingConfig = HexStringConverter.ByteArrayToString2(dataContent1, MaskType.DataOnly).ToString();
    }

    /// <summary>
    /// Writes the energy-harvesting byte into index 0 of a four-byte block. In the session area
    /// bytes 1 to 3 are sent as zero; in the configuration area they are sent as read from the tag.
    /// </summary>
    private void Execute_WriteEnergyHarvestingConfig(object sender)
    {
       try
           {

        if (TxtEnergyHarvestingConfig != null && TxtEnergyHarvestingConfig.Trim() != "")
          {
         Ntagi2cData data = new Ntagi2cData();
         byte[] receivebuffer = new byte[4];

         // The whole text is parsed into a single byte with MaskType.DataOnly and stored at index
         // 0.
         receivebuffer[0] = HexStringConverter.StringToByte((TxtEnergyHarvestingConfig.ToString()), MaskType.DataOnly);
         byte nBlockAddr;
        // IsEHSessionRegister picks address string "167"; otherwise "61" is used, the same string
        // Execute_WriteEventDetectionConfig sends for its configuration-area write.
        if(IsEHSessionRegister)
         {
          nBlockAddr = HexStringConverter.StringToByte("167", MaskType.Number);      
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        else
         {
          nBlockAddr = HexStringConverter.StringToByte("61", MaskType.Number);      
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
          // This block also holds the event-detection byte in index 2, so bytes 1 to 3 are read
          // first and written back unchanged.
          ConfigMemory.ReadConfig("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", 1, value => Array.Copy(value, 1, receivebuffer, 1, 3));
         }
             
         data.ArgumentMap.Add("ConfigValue", new List<object> { receivebuffer, typeof(byte[]) });

         // As with the other writes, the reply only goes to CheckSuccess and no property is
         // refreshed afterwards.
         Ntagi2cData recdata = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", data);

         CheckSuccess(recdata);
                   }
         }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Reads the energy-harvesting block but decodes only byte 0. TxtEnergyHarvestingConfig shows
    /// just that byte, so bytes 1 to 3 of the reply are not shown.
    /// </summary>
    private void Execute_ReadEnergyHarvestingConfig(object sender)
    {
     try
        {
        
        Ntagi2cData data = new Ntagi2cData();
        byte[] receivebuffer = new byte[4];
        byte nBlockAddr;
        if(IsEHSessionRegister)
         {
          nBlockAddr = HexStringConverter.StringToByte("167", MaskType.Number);           
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        else
         {
          nBlockAddr = HexStringConverter.StringToByte("61", MaskType.Number);         
          data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
         }
        data.ArgumentMap.Add("ConfigValue", new List<object> { receivebuffer, typeof(byte[]) });

        Ntagi2cData recdata = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", data);
        CheckSuccess(recdata);
        // With a nonzero Status the text and all flags keep their previous values.
        if (recdata.Status == 0x00)
         {
          receivebuffer =(byte[]) recdata.ArgumentMap["ConfigValue"][0];
          receivebuffer=( byte[])receivebuffer.Clone();
          TxtEnergyHarvestingConfig = HexStringConverter.ByteToString2(receivebuffer[0], MaskType.DataOnly).ToString();
         
        if ((receivebuffer[0] & 0x01) != 0x00)
          EHEnable = true;
        else
          EHEnable = false;

        // OnepointEightVolt is true only when both code bits are clear, while TwoPointFourVolt and
        // ThreeVolt each test one bit. A byte with 0x06 set therefore sets both of those and
        // clears OnepointEightVolt.
        if ((receivebuffer[0] & 0x06) == 0x00)
          OnepointEightVolt = true;
        else
          OnepointEightVolt = false;
      
          
        if ((receivebuffer[0] & 0x02) != 00)
          TwoPointFourVolt = true;
        else
          TwoPointFourVolt = false;

        if ((receivebuffer[0] & 0x04) != 00)
          ThreeVolt = true;
        else
          ThreeVolt = false;

        // The 0x70 field is compared as a whole, so exactly one of the eight GreaterThan flags
        // ends true. Example: 0x35 & 0x70 = 0x30 sets GreaterThanTwo. Bit 0x08 is not decoded.
        if ((receivebuffer[0] & 0x70) == 0x00)
          GreaterThanPointThree = true;
        else
          GreaterThanPointThree = false;

        if ((receivebuffer[0] & 0x70) == 0x10)
          GreaterThanPointFive = true;
        else
          GreaterThanPointFive = false;

        if ((receivebuffer[0] & 0x70) == 0x20)
          GreaterThanOne = true;
        else
          GreaterThanOne = false;

        if ((receivebuffer[0] & 0x70) == 0x30)
          GreaterThanTwo = true;
        else
          GreaterThanTwo = false;

        if ((receivebuffer[0] & 0x70) == 0x40)
          GreaterThanThree = true;
        else
          GreaterThanThree = false;

       if ((receivebuffer[0] & 0x70) == 0x50)
          GreaterThanFive = true;
        else
          GreaterThanFive = false;

         if ((receivebuffer[0] & 0x70) == 0x60)
          GreaterThanSeven = true;
        else
          GreaterThanSeven = false;

         if ((receivebuffer[0] & 0x70) == 0x70)
          GreaterThanTen = true;
        else
          GreaterThanTen =false;
                   
         }
       }
        catch (System.Exception)
        {
        }

    }
  
   /// <summary>
   /// Composes the event-detection byte. Unlike the other compose methods, each option contributes
   /// a whole code from 0x00 to 0x0D rather than one bit, so the byte equals the chosen code when
   /// exactly one option is set. Example: StartOfCmdIndication alone gives 0x0A.
   /// </summary>
   private void Execute_EDConfig(object sender)
    {

        byte[] dataContent1 = new byte[1];
           
        
         // DisableED ORs in zero, so it is represented by leaving the byte at 0x00.
         if(DisableED)
            dataContent1[0] = Convert.ToByte( 0x00 | dataContent1[0]);
             
        if(NFCFieldDetect)
            dataContent1[0] = Convert.ToByte( 0x01 | dataContent1[0]);

        if(PWMEnable)
            dataContent1[0] = Convert.ToByte( 0x02 | dataContent1[0]);

        // Because codes are ORed, two set options merge: NFCFieldDetect (0x01) with PWMEnable
        // (0x02) yields 0x03, the same value I2CtoNFC produces.
        if(I2CtoNFC)
            dataContent1[0] = Convert.ToByte( 0x03 | dataContent1[0]);
       
        if(NFCtoI2C)
            dataContent1[0] = Convert.ToByte( 0x04 | dataContent1[0]);

        if(ArbiterLockEnable)
            dataContent1[0] = Convert.ToByte( 0x05 | dataContent1[0]);

         if(NDEFMsg_TLV_Length)
            dataContent1[0] = Convert.ToByte(0x06 | dataContent1[0]);

        if(StandbyMode)
         dataContent1[0] = Convert.ToByte( 0x07 | dataContent1[0]);


        if(WriteCmdIndication)
         dataContent1[0] = Convert.ToByte( 0x08 | dataContent1[0]);

        if(ReadCmdIndication)
          dataContent1[0] = Convert.ToByte( 0x09| dataContent1[0]);

        if(StartOfCmdIndication)
          dataContent1[0] = Convert.ToByte(0x0A| dataContent1[0]);
         
        if(ReadFromSynchBlock)
          dataContent1[0] = Convert.ToByte( 0x0B| dataContent1[0]);

        if(WriteToSynchBlock)
        dataContent1[0] = Convert.ToByte( 0x0C| dataContent1[0]);
        
        if(SoftwareInterrupt)
         dataContent1[0] = Convert.ToByte( 0x0D| dataContent1[0]);
      
         TxtEventDetectionConfig = HexStringConverter.ByteArrayToString2(dataContent1, MaskType.DataOnly).ToString();
    }

    /// <summary>
    /// Writes TxtEventDetectionConfig, skipping null or blank text. Where the parsed byte lands in
    /// the four-byte block depends on IsEDSessionRegister, and any exception is caught and
    /// discarded.
    /// </summary>
    private void Execute_WriteEventDetectionConfig(object sender)
    {
      try
           {

        if (TxtEventDetectionConfig != null && TxtEventDetectionConfig.Trim() != "")
          {
           Ntagi2cData data = new Ntagi2cData();
           byte[] receivebuffer = new byte[4];

           byte nBlockAddr;
           if(IsEDSessionRegister)
            {
             // Session path: address string "168", with the event byte at index 0 and bytes 1 to 3
             // left zero.
             nBlockAddr = HexStringConverter.StringToByte("168", MaskType.Number);      
             data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
             receivebuffer[0] = HexStringConverter.StringToByte((TxtEventDetectionConfig.ToString()), MaskType.DataOnly);
            }
           else
            {
             nBlockAddr = HexStringConverter.StringToByte("61", MaskType.Number);     
             data.ArgumentMap.Add("BlockAddr", new List<object> { nBlockAddr, typeof(byte) });
             // In the configuration area the event-detection byte goes into index 2 of the block
             // addressed by "61", the same address string the energy-harvesting write uses; bytes
             // 0, 1 and 3 of that block are read first and written back unchanged.
             ConfigMemory.ReadConfig("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", 1, value => Array.Copy(value, receivebuffer, 4));
             receivebuffer[2] = HexStringConverter.StringToByte((TxtEventDetectionConfig.ToString()), MaskType.DataOnly);
            }
             
         // Both paths send a full four-byte block, and the reply only goes to CheckSuccess.
         data.ArgumentMap.Add("ConfigValue", new List<object> { receivebuffer, typeof(byte[]) });

         Ntagi2cData recdata = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", data);

         CheckSuccess(recdata);
                   }
         }
        catch (System.Exception)
        {
        }
    }
    }
}
