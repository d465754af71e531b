/*
 * Carries out reader-level requests (RF field control, register access, key loading, PC/SC
 * exchanges and timing-mode switching) by reading typed arguments from an RwdData argument map and
 * calling the HAL, keystore or card-layer objects held by the shared CommObjects singleton. Most
 * request methods start from a Status of -1 and pass the Status_t of each library call through
 * CheckSuccess or CheckSuccess_PCSC. Those helpers throw on failure, and the method's catch turns
 * the exception into an RwdData with the exception text in ErrorMessage and an empty
 * ProcessingTime. When timing logging is on, CheckSuccess also reads the last command's timing,
 * and SetFDT and SetOT switch that logging on. Which hardware object is used depends on
 * CommObjects.Instance.cl_reader, so that value must be set before these methods are called.
 */
namespace ActionService
{
    using System;
    using GALRENIA.Log;
    using BraviNor;
    using BraviNor.palMifare;
    using BraviNor.Hal;
    using System.Collections.Generic;
    using BraviNor.KeyStore;
    using System.Security.Cryptography;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Resources;
    using Config = BraviNor.Hal.Config;
    using KeyType = BraviNor.KeyStore.KeyType;

    /// <summary>
    /// The class keeps no state of its own apart from the read-only SUCCESS string; every method
    /// reads and writes CommObjects.Instance, so calls made through different instances share the
    /// same reader state.
    /// </summary>
    public class AccessRwdDao : IRwdDao
    {

        /// <summary>
        /// True when m_SelectedReader holds anything other than the exact text "Not Used"; the
        /// string comparison is ordinal and case-sensitive.
        /// </summary>
        public bool CanExecuteCommands()
        {
            if (CommObjects.Instance.m_SelectedReader != "Not Used")
                return true;
            return false;
        }

        /// <summary>
        /// Same test as CanExecuteCommands, applied to the PC/SC reader selection.
        /// </summary>
        public bool CanExecutePCSCCommands()
        {
            if (CommObjects.Instance.m_SelectedPCSCReader != "Not Used")
                return true;
            return false;
        }



        /// <summary>
        /// Resets the RF field and returns the per-card transaction trackers to their starting
        /// values, so the next card command does not inherit state from an earlier card.
        /// </summary>
        public RwdData RFReset(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            // Only the presence of the DisableLoging key matters, not its value; its absence
            // clears the shared flag, so each reset decides logging anew for the calls that
            // follow.
            if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
            {
                CommObjects.Instance.m_disableLoging = true;
            }
            else
            {
                CommObjects.Instance.m_disableLoging = false;
            }
            SingletonLog.Instance.printATQA = false;
            try
            {
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
                // Pegoda2 X-mode and X-mode readers are reset through the SAM HAL's
                // Cmd_RC_RFControl with argument 0x10; every other reader type uses the HAL's
                // FieldReset.
                if (CommObjects.Instance.cl_reader != CL_READER.Pegoda2_X_Mode && CommObjects.Instance.cl_reader != CL_READER.X_Mode_Reader)
                {
                    /* Reset the RF Field */
                    receiveData = CheckSuccess(CommObjects.Instance.m_hal.FieldReset());
                }
                else
                {
                    receiveData = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_RC_RFControl(0x10));
                }
                // This line runs only after the reset call succeeded, because CheckSuccess throws
                // on a failing status; in Pegoda2 S-mode with a SAM HAL present, m_mfdf's
                // authentication status is reset as well.
                if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode && CommObjects.Instance.m_halSam != null)
                    CommObjects.Instance.m_mfdf.ResetAuthStatus();
            }
            catch (RwdException ex)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = ex.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Turns the RF field off. Like RFReset it sets the MIFARE Plus tracker back to SL1_DECR,
        /// but it leaves the Ultralight tracker and the logging flag unchanged.
        /// </summary>
        public RwdData RFFieldOff(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            SingletonLog.Instance.printATQA = false;
            try
            {
                CommObjects.Instance.mfp_current_transaction = MFP_CURRENT_TRANSACTION.SL1_DECR;
                receiveData = CheckSuccess(CommObjects.Instance.m_hal.FieldOff());
            }
            catch (RwdException ex)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = ex.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Turns the RF field on without touching any transaction tracker or logging flag.
        /// </summary>
        public RwdData RFFieldOn(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            try
            {
                receiveData = CheckSuccess(CommObjects.Instance.m_hal.FieldOn());
            }
            catch (RwdException ex)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = ex.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        public RwdData ReadRegister(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            try
            {
                byte value;
                // Address must be a boxed byte: a different boxed type makes the cast throw
                // InvalidCastException, and a missing key throws KeyNotFoundException; both end in
                // the catch with Status -1.
                receiveData = CheckSuccess(CommObjects.Instance.m_hal.ReadRegister(
                    (byte)sendData.ArgumentMap["Address"][0],
                    out value
                ));
                // Result entries use the same pair layout as requests: element 0 is the value and
                // element 1 its Type, which ISO15693Data.ToArgumentsNameValuePairString reads back
                // when formatting.
                receiveData.ArgumentMap.Add("Value", new List<object>() { value, typeof(byte) });
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Writes one register through the HAL; Address and Value must both be boxed bytes, or the
        /// casts throw and the catch reports Status -1.
        /// </summary>
        public RwdData WriteRegister(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            try
            {
                receiveData = CheckSuccess(CommObjects.Instance.m_hal.WriteRegister(
                    (byte)sendData.ArgumentMap["Address"][0],
                    (byte)sendData.ArgumentMap["Value"][0]
                ));
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /** 4.1.1.1.	WriteKeyToReader
            KeyNo:      optional
            KeyA:       required
            KeyB:       required

            Load the provided key(s) to the reader and SW keystore. If the command is 
            used with KeyNo - the key id's are set in the given keyNo. If the command 
            is used without KeyNo - the All flag decides whether all 16 key id's are 
            set to the given value. 
        */
        public RwdData WriteKeyToReader(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            try
            {
                // keyNo defaults to 0 and is used only when All is false, so a request without
                // KeyNo and with All false writes key entry 0.
                byte keyNo = 0x00;
                bool AllKey = false;
                if (sendData.ArgumentMap.ContainsKey("KeyNo"))
                {
                    keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                }

                byte[] keyA = (byte[])sendData.ArgumentMap["KeyA"][0];
                byte[] keyB = (byte[])sendData.ArgumentMap["KeyB"][0];


                // All is read only when KeyNo is absent. A request carrying KeyNo never needs All,
                // and one lacking both keys throws KeyNotFoundException.
                if (!sendData.ArgumentMap.ContainsKey("KeyNo"))
                {
                    AllKey = (bool)sendData.ArgumentMap["All"][0];
                }



                // keyAB is KeyA followed by KeyB. For example, two 6-byte keys give a 12-byte
                // buffer with KeyB starting at index 6. Lengths are passed on to the keystores as
                // given.
                byte[] keyAB = new byte[keyA.Length + keyB.Length];
                Array.ConstrainedCopy(keyA, 0, keyAB, 0, keyA.Length);
                Array.ConstrainedCopy(keyB, 0, keyAB, keyA.Length, keyB.Length);

                // With All set, entries 0 to 15 are written. For a reader type that matches none
                // of the branches below, nothing is written and the initial Status -1 is returned.
                if (AllKey)
                {
                    // Write  keys in Aand B
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701)
                    {
                        for (byte keyNoCount = 0; keyNoCount <= 15; keyNoCount++)
                        {
                            // Each entry is formatted and then filled with keyAB, first in the
                            // RD70x keystore and then in the software keystore. If any call fails,
                            // CheckSuccess throws and the loop stops, so entries already written
                            // stay written and later ones keep their old contents.
                            receiveData = CheckSuccess(CommObjects.Instance.m_keystoreRd70x.FormatKeyEntry(keyNoCount, KeyType.KEY_MIFARE_AB));
                            receiveData = CheckSuccess(CommObjects.Instance.m_keystoreRd70x.SetKey(keyNoCount, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));

                            receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.FormatKeyEntry(keyNoCount, KeyType.KEY_MIFARE_AB));
                            receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.SetKey(keyNoCount, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));

                        }
                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.USB_AND_ENET || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                    {
                        // On USB/Ethernet and Pegoda2 S-mode readers, only entries 0 and 1 go to
                        // the RD71x keystore, while all 16 go to the software keystore.
                        for (byte keyNoCount = 0; keyNoCount <= 15; keyNoCount++)
                        {
                            if (keyNoCount == 0 || keyNoCount == 1)
                            {
                                receiveData = CheckSuccess(CommObjects.Instance.m_keystoreRd71x.FormatKeyEntry(keyNoCount, KeyType.KEY_MIFARE_AB));
                                receiveData = CheckSuccess(CommObjects.Instance.m_keystoreRd71x.SetKey(keyNoCount, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));
                            }

                            receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.FormatKeyEntry(keyNoCount, KeyType.KEY_MIFARE_AB));
                            receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.SetKey(keyNoCount, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));
                        }
                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.Simulator)
                    {
                        // The simulated reader keeps its keys in the software keystore it was
                        // opened with, so all 16 entries go there.
                        for (byte keyNoCount = 0; keyNoCount <= 15; keyNoCount++)
                        {
                            receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.FormatKeyEntry(keyNoCount, KeyType.KEY_MIFARE_AB));
                            receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.SetKey(keyNoCount, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));
                        }
                    }

                }
                else
                {
                    // Write keys

                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701)
                    {
                        // The single-entry path uses the same format-then-set order as the All
                        // path, into the reader keystore and then the software keystore, at keyNo
                        // only.
                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreRd70x.FormatKeyEntry(keyNo, KeyType.KEY_MIFARE_AB));
                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreRd70x.SetKey(keyNo, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));

                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.FormatKeyEntry(keyNo, KeyType.KEY_MIFARE_AB));
                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.SetKey(keyNo, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));


                    }

                    else if (CommObjects.Instance.cl_reader == CL_READER.USB_AND_ENET || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                    {
                        // Unlike the All path, keyNo is written to the RD71x keystore whatever its
                        // value, not only for entries 0 and 1.
                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreRd71x.FormatKeyEntry(keyNo, KeyType.KEY_MIFARE_AB));
                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreRd71x.SetKey(keyNo, 0, KeyType.KEY_MIFARE_AB,
                        keyAB, 0));


                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.FormatKeyEntry(keyNo, KeyType.KEY_MIFARE_AB));
                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.SetKey(keyNo, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));


                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.Simulator)
                    {
                        // The simulated reader's keystore is the software one.
                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.FormatKeyEntry(keyNo, KeyType.KEY_MIFARE_AB));
                        receiveData = CheckSuccess(CommObjects.Instance.m_keystoreSw.SetKey(keyNo, 0, KeyType.KEY_MIFARE_AB, keyAB, 0));
                    }



                }
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }


        /// <summary>
        /// Sends TxBuffer through the HAL's Exchange with a first argument of 0 and returns the
        /// reply as RxBuffer. CheckSuccess_PCSC reads no timing, so ProcessingTime is not set on
        /// success.
        /// </summary>
        public RwdData PCSCExchange(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            try
            {
                byte[] rxbuffer = null;
                receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_hal.Exchange(
                    (int)0x00,
                    (byte[])sendData.ArgumentMap["TxBuffer"][0],
                    out rxbuffer
                ));
                receiveData.ArgumentMap.Add("RxBuffer", new List<object>() { rxbuffer, typeof(byte[]) });
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// A Value of 0 sets DIRECT_MIF_CMD and CURRENT_IS_14443_4_HEADER to 0 and then re-applies
        /// the ISO 14443-4 protocol settings with the HAL's current values; any non-zero Value only
        /// sets both flags to 1.
        /// </summary>
        public RwdData PCSCSetConfiguration(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            try
            {
                // Value must be a boxed int. Unboxing needs the exact type, so a boxed byte here
                // makes the cast throw.
                int value = (int)sendData.ArgumentMap["Value"][0];
                if (value == 0)
                {
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_mifare.SetConfig(BraviNor.palMifare.Config.DIRECT_MIF_CMD, 0));
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_hal.SetConfig(Config.CURRENT_IS_14443_4_HEADER, 0));

                    // The five current settings are read back from the HAL so that SetProtocol is
                    // called with the values the HAL already holds.
                    int CURRENT_RIGHT_SHIFT;
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_hal.GetConfig(Config.CURRENT_RIGHT_SHIFT, out CURRENT_RIGHT_SHIFT));
                    int CURRENT_IS_CC_COMPLIANT;
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_hal.GetConfig(Config.CURRENT_IS_CC_COMPLIANT, out CURRENT_IS_CC_COMPLIANT));
                    int CURRENT_CID;
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_hal.GetConfig(Config.CURRENT_CID, out CURRENT_CID));
                    int CURRENT_LAYER4_TYPEB_FSDI;
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_hal.GetConfig(Config.CURRENT_LAYER4_TYPEB_FSDI, out CURRENT_LAYER4_TYPEB_FSDI));
                    int CURRENT_LAYER4_TYPEB_FWI;
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_hal.GetConfig(Config.CURRENT_LAYER4_TYPEB_FWI, out CURRENT_LAYER4_TYPEB_FWI));

                    // Each int is narrowed to a byte and keeps only its low 8 bits, so 0x1FF would
                    // become 0xFF. receiveData ends up holding this last call's result, because
                    // every earlier call either succeeded or threw.
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_iso4.SetProtocol(
                        (byte)0x00,
                        (byte)CURRENT_RIGHT_SHIFT,
                        (byte)0x00,
                        (byte)CURRENT_IS_CC_COMPLIANT,
                        (byte)CURRENT_CID,
                        (byte)CURRENT_LAYER4_TYPEB_FSDI,
                        (byte)CURRENT_LAYER4_TYPEB_FWI
                        ));
                }
                else
                {
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_mifare.SetConfig(BraviNor.palMifare.Config.DIRECT_MIF_CMD, 1));
                    receiveData = CheckSuccess_PCSC(CommObjects.Instance.m_hal.SetConfig(Config.CURRENT_IS_14443_4_HEADER, 1));

                }
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Reads through Cmd_PcdReadE2 on the first RD70x HAL. The request's Address byte is passed
        /// as the first argument and a fixed 1 as the second, and only the first response byte is
        /// returned as Value.
        /// </summary>
        public RwdData LoadRegister(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            try
            {
                // Address must be a boxed byte; it is widened to ushort for the call.
                ushort rxlength = (byte)sendData.ArgumentMap["Address"][0];
                byte address = 0x01;
                byte[] response;
                receiveData = CheckSuccess(CommObjects.Instance.m_halRd70x[0].Cmd_PcdReadE2(rxlength, address, out response));
                // An empty or null response makes this index throw, and the catch reports that
                // with Status -1.
                byte value = response[0];
                receiveData.ArgumentMap.Add("Value", new List<object>() { value, typeof(byte) });
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }


        /// <summary>
        /// Writes the single Value byte through Cmd_PcdWriteE2 on the first RD70x HAL, using the
        /// same argument layout as LoadRegister.
        /// </summary>
        public RwdData StoreRegister(RwdData sendData)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;

            try
            {
                ushort rxlength = (byte)sendData.ArgumentMap["Address"][0];
                byte address = 0x01;
                byte[] response = new Byte[] { (byte)sendData.ArgumentMap["Value"][0] };

                receiveData = CheckSuccess(CommObjects.Instance.m_halRd70x[0].Cmd_PcdWriteE2(rxlength, address, response));
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }




        /// <summary>
        /// Turns a library status into an RwdData. OPERATION_OK gives Status 0, a timeout gives
        /// Status -1 with the millisecond timing, and anything else is thrown as an RwdException.
        /// The error text is built before the status is checked, so even successful results carry
        /// the RwdException message for their status.
        /// </summary>
        public static RwdData CheckSuccess(Status_t status)
        {
            int iprocessingTime;
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;
            RwdException ex = new RwdException(status);
            receiveData.ErrorMessage = ex.Message;

            if (status.Equals(Error_Gen.OPERATION_OK))
            {
                receiveData.Status = 0;
                // Timing is read only when a HAL exists and timing logging is on; otherwise
                // ProcessingTime stays unset.
                if (CommObjects.Instance.m_hal != null && CommObjects.Instance.m_EnableTimingLog)
                {
                    Status_t ret = new Status_t();
                    // On Pegoda2 X-mode readers the time comes from a raw frame exchanged on
                    // m_Bal. In a 10-byte reply, bytes 6 to 9 form the value through BitConverter
                    // in host byte order. For example, E8 03 00 00 on a little-endian host gives
                    // 1000, shown as "1000us". Any other reply length leaves ProcessingTime unset.
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                    {
                        uint itime;
                        byte[] bytes = new byte[4];

                        byte[] data = new Byte[]
                            {
                                    0x00,0x31,0x20,0x08,0xA0,0x0C,0x04,0x00,0x01,0x00,0x00,0xCC
                            };
                        byte[] response=null;
                        ushort rxlength = 16;
                        CommObjects.Instance.m_Bal.Exchange(0x10, data, rxlength, out response);
                        if (response.Length == 10)
                        {
                            bytes[0] = response[6];
                            bytes[1] = response[7];
                            bytes[2] = response[8];
                            bytes[3] = response[9];
                            itime = BitConverter.ToUInt32(bytes, 0);
                            receiveData.ProcessingTime = itime.ToString() + "us";
                        }
                    }
                    else
                    {
                        // Other readers are asked for microseconds first. When that query itself
                        // returns a timeout status, the millisecond value is read and shown
                        // instead, for example "12ms".
                        ret = CommObjects.Instance.m_hal.GetConfig(Config.TIMING_US, out iprocessingTime);
                        if (ret.Equals(Error_CompCode.COMPLETION_ERROR, Error_Param.TIMEOUT))
                        {
                            CommObjects.Instance.m_hal.GetConfig(Config.TIMING_MS, out iprocessingTime);
                            receiveData.ProcessingTime = iprocessingTime.ToString() + "ms";
                        }
                        else
                        {
                            receiveData.ProcessingTime = iprocessingTime.ToString() + "us";
                        }
                    }
                }
            }
            else if (status.Equals(Error_CompCode.COMPLETION_ERROR, Error_Param.TIMEOUT))
            {
                CommObjects.Instance.m_hal.GetConfig(Config.TIMING_MS, out iprocessingTime);
                receiveData.ProcessingTime = iprocessingTime.ToString() + "ms";
            }
            else
            {
                if (CommObjects.Instance.m_hal != null)
                {
                    CommObjects.Instance.m_hal.GetConfig(Config.TIMING_US, out iprocessingTime);
                }
                // The thrown RwdException reaches each calling method's catch, which copies its
                // Message into ErrorMessage.
                throw ex;
            }
            return receiveData;
        }


        /// <summary>
        /// Splits success from failure like CheckSuccess, but reads no timing and has no timeout
        /// case, so any status other than OPERATION_OK, a timeout included, is thrown.
        /// </summary>
        public static RwdData CheckSuccess_PCSC(Status_t status)
        {
            RwdData receiveData = new RwdData();
            receiveData.Status = -1;
            RwdException ex = new RwdException(status);
            receiveData.ErrorMessage = ex.Message;

            if (status.Equals(Error_Gen.OPERATION_OK))
            {
                receiveData.Status = 0;
            }
            else
            {
                throw ex;
            }
            return receiveData;
        }


        /// <summary>
        /// Switches measurement to FDT mode and turns on timing logging, after which CheckSuccess
        /// fills ProcessingTime. Pegoda2 X-mode readers get a raw frame on m_Bal, and other readers
        /// get TIMING_MODE 1 on the HAL.
        /// </summary>
        public static RwdData SetFDT()
        {
            RwdData receiveData = new RwdData();
            try
            {
                if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                {
                    byte[] data = new Byte[]
                    {
                    0x00,0x31,0x20,0x08,0xA0,0x05,0x05,0x00,0x01,0x00,0x00,0xCB,0x02
                    };
                    byte[] response;
                    ushort rxlength = 16;
                    receiveData = CheckSuccess(CommObjects.Instance.m_Bal.Exchange(0x10, data, rxlength, out response));
                }
                else
                {
                    // The logging flag is set before SetConfig runs, so the CheckSuccess for this
                    // very call already reads timing, and the flag stays true even if the call
                    // fails and the catch returns.
                    CommObjects.Instance.m_EnableTimingLog = true;
                    receiveData = CheckSuccess(CommObjects.Instance.m_hal.SetConfig(Config.TIMING_MODE, 1));
                    CommObjects.Instance.m_timeMode = "FDT";
                }
                // m_timing_mode changes only after the reader call succeeded; a failure jumps to
                // the catch and leaves it as it was. On the X-mode path m_timeMode is not updated.
                CommObjects.Instance.m_timing_mode = TIMING_MODE.FDT;
                CommObjects.Instance.m_EnableTimingLog = true;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }


        /// <summary>
        /// The same as SetFDT except for the last frame byte, m_timeMode and the TIMING_MODE value
        /// on non-X-mode readers: 2 (OT) here, 1 (FDT) there.
        /// </summary>
        public static RwdData SetOT()
        {
            RwdData receiveData = new RwdData();
            try
            {
                if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                {
                    byte[] data = new Byte[]
                    {
                    0x00,0x31,0x20,0x08,0xA0,0x05,0x05,0x00,0x01,0x00,0x00,0xCB,0x01
                    };
                    byte[] response;
                    ushort rxlength = 16;
                    receiveData = CheckSuccess(CommObjects.Instance.m_Bal.Exchange(0x10, data, rxlength, out response));
                }
                else
                {
                    // Unlike SetFDT, logging is switched on only after this call succeeds, so this
                    // call's own CheckSuccess reports timing only if logging was already on.
                    receiveData = CheckSuccess(CommObjects.Instance.m_hal.SetConfig(Config.TIMING_MODE, 2));
                    CommObjects.Instance.m_timeMode = "OT";
                }
                CommObjects.Instance.m_timing_mode = TIMING_MODE.OT;
                CommObjects.Instance.m_EnableTimingLog = true;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        private readonly String SUCCESS = (new Status_t(Error_CompCode.STATUS_CODE_1, Error_Gen.OPERATION_OK)).ToString();
    }
}
