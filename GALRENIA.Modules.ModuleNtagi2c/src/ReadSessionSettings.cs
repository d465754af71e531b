/*
 * A bindable view model that reads an NFC tag's session register and exposes each field as display
 * text. ReadSessionCommand runs ExecuteReadSession_NFC when the resolved provider allows it. That
 * method first asks NTAGI2CModel for the version and selected sector. The version picks which
 * model to read from and which pages hold the register. It formats the raw pages into configdata,
 * and when the selected sector matches it decodes the bytes through ReadSession. Results reach the
 * screen in two ways: properties raise PropertyChanged, and the shared ReadSessionRegister view
 * gets a new header, enablement and group box visibility.
 */
using System;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

using System.Windows.Controls;
using System.Windows;

using Microsoft.Practices.Unity;
using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public class ReadSessionSettings : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Resolved under the name "Ntagi2cProvider". Here it only decides whether the read command
        /// may run.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// The owning view. A read rewrites its SessionRegister header and enablement and shows its
        /// gbReadSession group box.
        /// </summary>
        private ReadSessionRegister m_parent;
        
        /// <summary>
        /// Built lazily by the ReadSessionCommand getter, which returns the same instance on every
        /// later access.
        /// </summary>
        private RelayCommand m_ReadSessionCommand;
        /// <summary>
        /// Outcome of the last read. It is ReadSession's result, or false when the device read
        /// fails, and stays unchanged when the selected sector does not match.
        /// </summary>
        private bool m_ReadSuccessful = false;

        /// <summary>
        /// Backing fields for the bound properties below. They hold display text rather than raw
        /// bits and stay null until the first successful decode.
        /// </summary>
        private string m_I2c_ResetOnOff;
        private string m_FD_Off;
        private string m_FD_On;
        private string m_PTHRU_OnOff;
        private string m_PTHRU_Dir;
        private string m_SRAM_MirrorOnOff;
        private string m_Ndef_Data_Read;
        private string m_I2c_Locked;
        private string m_Rf_Locked;
        private string m_Sram_I2c_Ready;
        private string m_Sram_Rf_Ready;
        private string m_Eeprom_Wr_Err;
        private string m_Eeprom_Wr_Busy;
        private string m_Rf_Field_Present;
        private string m_Last_Ndef_Block;
        private string m_Sram_Mirror_Block;
        private string m_Wdt_Ls;
        private string m_Wdt_Ms;
        private string m_I2c_Clock_Str;
        private string m_I2c_Clock_Str_WDT_MS;
        private string m_config_data;


        public string I2c_ResetOnOff
        {
            get { return m_I2c_ResetOnOff; }
            set { m_I2c_ResetOnOff = value; OnPropertyChanged("I2c_ResetOnOff"); }
        }

        public string FD_Off
        {
            get { return m_FD_Off; }
            set { m_FD_Off = value; OnPropertyChanged("FD_Off"); }
        }

        public string FD_On
        {
            get { return m_FD_On; }
            set { m_FD_On = value; OnPropertyChanged("FD_On"); }
        }

        public string PTHRU_OnOff
        {
            get { return m_PTHRU_OnOff; }
            set { m_PTHRU_OnOff = value; OnPropertyChanged("PTHRU_OnOff"); }
        }

        public string PTHRU_Dir
        {
            get { return m_PTHRU_Dir; }
            set { m_PTHRU_Dir = value; OnPropertyChanged("PTHRU_Dir"); }
        }

        public string SRAM_MirrorOnOff
        {
            get { return m_SRAM_MirrorOnOff; }
            set { m_SRAM_MirrorOnOff = value; OnPropertyChanged("SRAM_MirrorOnOff"); }
        }

        public string Ndef_Data_Read
        {
            get { return m_Ndef_Data_Read; }
            set { m_Ndef_Data_Read = value; OnPropertyChanged("Ndef_Data_Read"); }
        }

        public string I2c_Locked
        {
            get { return m_I2c_Locked; }
            set { m_I2c_Locked = value; OnPropertyChanged("I2c_Locked"); }
        }

        public string Rf_Locked
        {
            get { return m_Rf_Locked; }
            set { m_Rf_Locked = value; OnPropertyChanged("Rf_Locked"); }
        }

        public string Sram_I2c_Ready
        {
            get { return m_Sram_I2c_Ready; }
            set { m_Sram_I2c_Ready = value; OnPropertyChanged("Sram_I2c_Ready"); }
        }

        public string Sram_Rf_Ready
        {
            get { return m_Sram_Rf_Ready; }
            set { m_Sram_Rf_Ready = value; OnPropertyChanged("Sram_Rf_Ready"); }
        }

        public string Eeprom_Wr_Err
        {
            get { return m_Eeprom_Wr_Err; }
            set { m_Eeprom_Wr_Err = value; OnPropertyChanged("Eeprom_Wr_Err"); }
        }

        public string Eeprom_Wr_Busy
        {
            get { return m_Eeprom_Wr_Busy; }
            set { m_Eeprom_Wr_Busy = value; OnPropertyChanged("Eeprom_Wr_Busy"); }
        }

        public string Last_Ndef_Block
        {
            get { return m_Last_Ndef_Block; }
            set { m_Last_Ndef_Block = value; OnPropertyChanged("Last_Ndef_Block"); }
        }

        public string Sram_Mirror_Block
        {
            get { return m_Sram_Mirror_Block; }
            set { m_Sram_Mirror_Block = value; OnPropertyChanged("Sram_Mirror_Block"); }
        }

        public string Wdt_Ls
        {
            get { return m_Wdt_Ls; }
            set { m_Wdt_Ls = value; OnPropertyChanged("Wdt_Ls"); }
        }

        public string Wdt_Ms
        {
            get { return m_Wdt_Ms; }
            set { m_Wdt_Ms = value; OnPropertyChanged("Wdt_Ms"); }
        }

        public string I2c_Clock_Str
        {
            get { return m_I2c_Clock_Str; }
            set { m_I2c_Clock_Str = value; OnPropertyChanged("I2c_Clock_Str"); }
        }

        public string Rf_Field_Present
        {
            get { return m_Rf_Field_Present; }
            set { m_Rf_Field_Present = value; OnPropertyChanged("Rf_Field_Present"); }
        }

        public string I2c_Clock_Str_WDT_MS
        {
            get { return m_I2c_Clock_Str_WDT_MS; }
            set { m_I2c_Clock_Str_WDT_MS = value; OnPropertyChanged("I2c_Clock_Str_WDT_MS"); }
        }

        /// <summary>
        /// Raw text of both register pages as eight hex digits each. For example, a read starting
        /// 01 02 03 04 05 06 07 08 on the sector 3 path gives " [F8: 01020304] [F9: 05060708]".
        /// </summary>
        public string configdata
        {
            get { return m_config_data; }
            set { m_config_data = value; OnPropertyChanged("configdata"); }
        }

        public System.Windows.Input.ICommand ReadSessionCommand
        {
            get
            {
                // The execute delegate passes the command parameter through as the sender for
                // every device call. The can-execute delegate defers to the provider.
                if (m_ReadSessionCommand == null)
                    m_ReadSessionCommand = new RelayCommand(p => this.ExecuteReadSession_NFC(p), p => this.CanExecuteCommand(p));
                return m_ReadSessionCommand;
            }
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// The provider is resolved here, once, so the command's can-execute check needs no
        /// container lookup.
        /// </summary>
        public ReadSessionSettings(IUnityContainer container, ReadSessionRegister obj)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            m_parent = obj;
            
         }

        /// <summary>
        /// Runs the read in a fixed order: the version query comes first, and only then do the
        /// version and selected sector exist to pick the read path.
        /// </summary>
        private void ExecuteReadSession_NFC(object sender)
        {
            try
            {
                string val = "";
                //To get the segment
                NTAGI2CModel ntag = m_container.Resolve<NTAGI2CModel>();
                ntag.EditUserConfig_NTAG_GetVersion(sender);
                string s = ntag.ShareVersionInfo;
                val = ntag.valSelectedSector;
                // An empty version array skips both read paths, so nothing on the view changes.
                byte[] NTVersion = HexStringConverter.StringToByteArray(s, MaskType.NTAG);

                if (NTVersion.Length != 0)
                {
                    //For handling I2C slaves with 2 pages of NTM memory 
                    // like NTAG_I2C_1K

                    if (NTVersion[5] == 0x02)
                    {
                        m_parent.SessionRegister.Header = "Session Register: Sector[00] : Page[ECh][EDh]";
                        // On this path the selected sector comes from the second model, and it
                        // replaces the value taken from the first one.
                        var ntag2 = m_container.Resolve<NTAGI2CV2Model>();
                        val = ntag2.valSelectedSector;

                        ActionService.Ntagi2cData tempNtag2Read = ntag2.Session_NTAG_Read(sender);

                        string datastringhigh = "";
                        string datastringLow;

                        // A read counts only with status Ok and a non-null first data entry.
                        // Anything else marks the read failed and leaves the decoded fields as
                        // they were.
                        if (tempNtag2Read.Status == (int)ActionService.Status.Ok && tempNtag2Read.ArgumentMap["Data"][0] != null)
                        {
                            // Decoding works on a copy of the returned buffer, not the array held
                            // in the argument map.
                            byte[] data = ((tempNtag2Read.ArgumentMap["Data"][0]) as byte[]).Clone() as byte[];
                            // The first 16 hex characters cover bytes 0 to 7. They are split into
                            // two 4-byte pages. Data shorter than 8 bytes makes Substring throw,
                            // which the catch below handles.
                            datastringhigh = Utilities.ByteArrayToHexString(data).Substring(0, 16);

                            datastringLow = datastringhigh.Substring(0, 8);
                            datastringhigh = datastringhigh.Substring(8, 8);
                            configdata = " [EC: " + datastringLow + "] [ED: " + datastringhigh + "]";

                            // Only when sector "00" is selected are the bytes decoded and the
                            // group box shown. With any other sector, configdata still updates
                            // while the decoded fields keep older values.
                            if (val=="00")
                            {
                                m_parent.SessionRegister.IsEnabled = true;
                                m_ReadSuccessful = ReadSession(data);

                                //To make a wash to happen
                                m_parent.gbReadSession.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            m_ReadSuccessful = false;
                        }
                    }
                    else
                    {
                        // Same flow as the branch above, but the header, page labels and required
                        // sector "03" match the second register location.
                        m_parent.SessionRegister.Header = "Session Register: Sector[03] : Page[F8h][F9h]";
                        ActionService.Ntagi2cData tempNtag2Read = ntag.Session_NTAG_Read(sender);

                        string datastringhigh = "";
                        string datastringLow;

                        if (tempNtag2Read.Status == (int)ActionService.Status.Ok && tempNtag2Read.ArgumentMap["Data"][0] != null)
                        {
                            byte[] data = ((tempNtag2Read.ArgumentMap["Data"][0]) as byte[]).Clone() as byte[];
                            datastringhigh = Utilities.ByteArrayToHexString(data).Substring(0, 16);

                            datastringLow = datastringhigh.Substring(0, 8);
                            datastringhigh = datastringhigh.Substring(8, 8);
                            configdata = " [F8: " + datastringLow + "] [F9: " + datastringhigh + "]";

                            // The decode is gated on sector "03" here, the counterpart of the "00"
                            // check on the other path.
                            if (val == "03")
                            {
                                m_parent.SessionRegister.IsEnabled = true;
                                m_ReadSuccessful = ReadSession(data);

                                //To make a wash to happen
                                m_parent.gbReadSession.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            m_ReadSuccessful = false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
               // Any exception, such as a failed resolve or short data, is written to the console.
               // Properties set before the failure keep their new values and the rest keep their
               // old ones.
               Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Decodes bytes 0 to 6 of the register into the display properties. Byte 0 holds mode and
        /// configuration bits, byte 6 status flags, byte 5 a flag bit plus seven further bits, and
        /// bytes 1 to 4 are shown as plain hex. It returns true after the last field is set. If
        /// data has fewer than 7 bytes, an index throws and the method returns false, with earlier
        /// fields already updated.
        /// </summary>
        private bool ReadSession(byte[] data)
        {
            // manage responses
            try
            {

                bool isSet = (data[0] & 0x80) == 0x80;
                updateI2c_ResetOnOff(m_parent, isSet);

                isSet = (data[0] & 0x40) == 0x40;
                updatePthru_OnOff(m_parent, isSet);

                // Bits 5 and 4 become a two-character binary string. The 0x30 test must come
                // first, or a value with both bits set would match the single-bit tests. Example:
                // 0x24 & 0x30 is 0x20, so the result is "10".
                if ((data[0] & 0x30) == 0x30)
                {
                    updateFd_Off(m_parent, "11");
                }
                else if ((data[0] & 0x20) == 0x20)
                {
                    updateFd_Off(m_parent, "10");
                }
                else if ((data[0] & 0x10) == 0x10)
                {
                    updateFd_Off(m_parent, "01");
                }
                else
                {
                    updateFd_Off(m_parent, "00");
                }

                // Bits 3 and 2 use the same pattern. Example: 0x24 & 0x0C is 0x04, which fails the
                // 0x0C and 0x08 tests and gives "01".
                if ((data[0] & 0x0C) == 0x0C)
                {
                    updateFd_On(m_parent, "11");
                }
                else if ((data[0] & 0x08) == 0x08)
                {
                    updateFd_On(m_parent, "10");
                }
                else if ((data[0] & 0x04) == 0x04)
                {
                    updateFd_On(m_parent, "01");
                }
                else
                {
                    updateFd_On(m_parent, "00");
                }

                isSet = (data[0] & 0x02) == 0x02;
                updateSRAM_MirrorOnOff(m_parent, isSet);

                isSet = (data[0] & 0x01) == 0x01;
                updatePthru_Dir(m_parent, isSet);

                // Each bit of byte 6, from bit 7 down to bit 0, drives one status flag, in the
                // order of the calls below.
                isSet = (data[6] & 0x80) == 0x80;
                updateNdef_Data_Read(m_parent, isSet);

                isSet = (data[6] & 0x40) == 0x40;
                updateI2c_Locked(m_parent, isSet);

                isSet = (data[6] & 0x20) == 0x20;
                updateRf_Locked(m_parent, isSet);

                isSet = (data[6] & 0x10) == 0x10;
                updateSram_I2c_Ready(m_parent, isSet);

                isSet = (data[6] & 0x08) == 0x08;
                updateSram_Rf_Ready(m_parent, isSet);

                isSet = (data[6] & 0x04) == 0x04;
                updateEeprom_Wr_Err(m_parent, isSet);

                isSet = (data[6] & 0x02) == 0x02;
                updateEeprom_Wr_Busy(m_parent, isSet);

                isSet = (data[6] & 0x01) == 0x01;
                updateRf_Field_Present(m_parent, isSet);

                // Bit 0 of byte 5 alone drives I2c_Clock_Str.
                isSet = (data[5] & 0x01) == 0x01;
                updateI2c_Clock_Str(m_parent, isSet);

                // The other seven bits of byte 5 are masked but not shifted, so the hex keeps
                // their original positions. Example: 0x0B becomes 0x0A, shown as "0A".
                I2c_Clock_Str_WDT_MS = (data[5] & 0xFE).ToString("X2");

                // Bytes 1 to 4 are shown as two-digit uppercase hex with no further decoding.
                Sram_Mirror_Block = data[2].ToString("X2");

                Wdt_Ls = data[3].ToString("X2");

                Wdt_Ms = data[4].ToString("X2");

                Last_Ndef_Block = data[1].ToString("X2");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// This helper and those below turn one bit, or a ready-made two-bit string, into the label
        /// text shown for that field. Each writes through its property setter, so the view
        /// refreshes.
        /// </summary>
        private void updateI2c_ResetOnOff(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                    I2c_ResetOnOff = "1 : Enable";
            }
            else
            {
                I2c_ResetOnOff = "0 : Disable";
            }
        }

        private void updateFd_Off(ReadSessionRegister m_parent, string val)
        {
            FD_Off = val;
        }

        private void updateFd_On(ReadSessionRegister m_parent, string val)
        {
            FD_On = val;
        }

        private void updateSRAM_MirrorOnOff(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                SRAM_MirrorOnOff = "1 : On";
            }
            else
            {
                SRAM_MirrorOnOff = "0 : Off";
            }
        }

        private void updatePthru_Dir(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                PTHRU_Dir = "1 : Rf->I2c";
            }
            else
            {
                PTHRU_Dir = "0 : I2c->Rf";
            }
        }

        private void updatePthru_OnOff(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                PTHRU_OnOff = "1 : On";
            }
            else
            {
                PTHRU_OnOff = "0 : Off";
            }
        }

        private void updateNdef_Data_Read(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {         
                // The NDEF and lock flags read "True"/"False", while the other flags read as a bit
                // value followed by a label.
                Ndef_Data_Read = "True";
            }
            else
            {
                Ndef_Data_Read = "False";
            }
        }

        private void updateI2c_Locked(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                I2c_Locked = "True";
            }
            else
            {
                I2c_Locked = "False";
            }
        }

        private void updateRf_Locked(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                Rf_Locked = "True";
            }
            else
            {
                Rf_Locked = "False";
            }
        }

        private void updateSram_I2c_Ready(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                Sram_I2c_Ready = "1 : Ready";
            }
            else
            {
                Sram_I2c_Ready = "0 : Not ready";
            }
        }

        private void updateSram_Rf_Ready(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                Sram_Rf_Ready = "1 : Ready";
            }
            else
            {
                Sram_Rf_Ready = "0 : Not ready";
            }
        }

        private void updateEeprom_Wr_Err(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                Eeprom_Wr_Err = "1 : Error";
            }
            else
            {
                Eeprom_Wr_Err = "0 : No error";
            }
        }

        private void updateEeprom_Wr_Busy(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                Eeprom_Wr_Busy = "1 : Access disabled";
            }
            else
            {
                Eeprom_Wr_Busy = "0 : Access enabled";
            }
        }

        private void updateRf_Field_Present(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                Rf_Field_Present = "1 : True";
            }
            else
            {
                Rf_Field_Present = "0 : False";
            }
        }

        private void updateI2c_Clock_Str(ReadSessionRegister m_parent, bool isSet)
        {
            if (isSet)
            {
                I2c_Clock_Str = "1 : Enable";
            }
            else
            {
                I2c_Clock_Str = "0 : Disable";
            }
        }


        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed here must match the property name exactly, or bound controls will not
        /// refresh. The null check covers the case where nothing is subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
