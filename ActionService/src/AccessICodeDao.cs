/*
 * Translates request objects into calls on the tag libraries held by the CommObjects singleton
 * (m_icode, m_alICode, m_keystore and m_hal), then packs their results back into a response
 * object. Each public command reads typed values from sendData.ArgumentMap and makes one library
 * call, or a short sequence of calls. It passes the returned status through CheckSuccess, which
 * builds a fresh ICodeData with Status 0, 1 or -1, and adds any outputs to that map as a
 * two-element list holding the value and then its Type. All state is shared through
 * CommObjects.Instance: the selected reader, reader type, logging switch, HAL poll mode and key
 * store entries. Some commands change that state, and the change stays in effect for every later
 * command. ValidationCheck is the exception to the pattern: it checks a signature by running an
 * external verifier executable and reading its console output.
 */
namespace ActionService
{
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BraviNor;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Log;
using BraviNor.alICode;
using BraviNor.KeyStore;
using BraviNor.palSli15693;
using Hal = BraviNor.Hal;

/// <summary>
/// The class holds no per-instance state apart from SUCCESS, so separate instances all act on the
/// same CommObjects.Instance reader objects.
/// </summary>
public class AccessICodeDao : IICodeDao
{
 /// <summary>
 /// The library's success status is rendered once as a string.
 /// </summary>
 private readonly string SUCCESS = new Status_t(Error_CompCode.rdlLib_ERR, Error_Gen.STATUS_SUCCESS).ToString();

 /// <summary>
 /// Commands are only allowed when a reader is selected and it is not the literal "Not Used" entry.
 /// An empty or null selection returns false.
 /// </summary>
 public bool CanExecuteCommands()
 {
  if (string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader))
  {
   return false;
  }
  else
  {
   // The != comparison on strings is ordinal and case-sensitive. A selection such as "not used"
   // differs from "Not Used", so it counts as a real reader and yields true.
   if (CommObjects.Instance.m_SelectedReader != "Not Used")
   {
    return true;
   }
   else
   {
    return false;
   }
  }
 }

 /// <summary>
 /// Activates a tag with the request's iFlags and AFIVal and no activation option. Returns the
 /// library status together with the UID and the More byte.
 /// </summary>
 public ICodeData ActivateCard(ICodeData sendData)
 {
  // This object is the result only if something throws before CheckSuccess replaces it. Once
  // CheckSuccess has run, rData holds the fresh object it built.
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  // The logging switch lives on the shared CommObjects instance. It stays in the state set here
  // for every later command until another activation or inventory call changes it.
  if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
  {
   CommObjects.Instance.m_disableLoging = true;
  }
  else
  {
   CommObjects.Instance.m_disableLoging = false;
  }

  try
  {
   OptionsActivate iOpt = OptionsActivate.OPT_NONE;
   // Casting an object to byte is an unboxing cast, so the map entry must be a boxed byte. A boxed
   // int such as 3 throws InvalidCastException here, and the handler turns that into Status -1
   // with the exception message.
   byte iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
   // Convert.ToByte accepts any convertible type, so an int or a decimal string like "7" both
   // work. A value above 255, for example 300, throws OverflowException and ends as Status -1.
   byte pInsertionFlag = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
   // The four zero bytes and the zero length are passed into the call as they are. Nothing in this
   // method reads them back afterwards.
   byte[] pResponseBuffer = new byte[4] { 0, 0, 0, 0 };
   byte pRxLength = 0x00;
   byte rxLength;
   byte[] mUID = null;
   byte more;

   // UID and More are added only after a status is returned. CheckSuccess returns a fresh
   // ICodeData, so any Status set before the call is discarded.
   rData = CheckSuccess(CommObjects.Instance.m_icode.ActivateCard(iOpt, iFlags, pInsertionFlag, pResponseBuffer, pRxLength, out rxLength, out mUID, out more));

   // UID and More are added whatever status CheckSuccess reported. A failed activation therefore
   // still carries both keys, holding whatever the library left in the out parameters.
   rData.ArgumentMap.Add("UID", new List<object>() { mUID, typeof(byte[]) });
   rData.ArgumentMap.Add("More", new List<object>() { more, typeof(byte) });
  }
  catch (ISO15693Exception isoEx)
  {
   // The ISO15693Exception handler has to come before the general Exception handler. C# rejects a
   // specific catch placed after a catch of its base type.
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.ErrorMessage = ex.Message;
  }
  return rData;
 }

 /// <summary>
 /// Runs an inventory with fixed flags and the request's AFIVal. Returns the status with the UID
 /// and More outputs, in the same way as ActivateCard.
 /// </summary>
 public ICodeData Inventory(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  // Same shared logging switch as ActivateCard, reset on every inventory call.
  if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
  {
   CommObjects.Instance.m_disableLoging = true;
  }
  else
  {
   CommObjects.Instance.m_disableLoging = false;
  }

  try
  {
   // The flags are fixed here and not taken from the request, unlike ActivateCard.
   byte iFlags = (byte)0x36;
   // AFIVal is the only request value this method reads apart from the optional DisableLoging key.
   byte pInsertionFlag = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
   byte[] pResponseBuffer = new byte[4] { 0, 0, 0, 0 };
   byte pRxLength = 0x00;
   byte more;
   byte[] mUID = null;

   // This overload has no rxLength out parameter, so only More and the UID come back from the
   // call.
   rData = CheckSuccess(CommObjects.Instance.m_icode.Inventory(iFlags, pInsertionFlag, pResponseBuffer, pRxLength, out more, out mUID));
   rData.ArgumentMap.Add("UID", new List<object>() { mUID, typeof(byte[]) });
   rData.ArgumentMap.Add("More", new List<object>() { more, typeof(byte) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  return rData;
 }

 /// <summary>
 /// Takes no values from the request. If the library reports that stay-quiet mode is unsupported,
 /// CheckSuccess maps that to Status 1 instead of -1.
 /// </summary>
 public ICodeData StayQuiet(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_icode.StayQuiet());
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Sends a raw frame from ExchangeBytes through m_icode.Exchange using the request's Option. On
 /// the listed reader types it first sets the exchange timeout (config id 2) to one of two values.
 /// Returns the received bytes under pRxBuffer.
 /// </summary>
 public ICodeData ISO15693_Exchange(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;
  // The larger of the two values given to SetConfig id 2 before the exchange. The units come from
  // the library.
  ushort timeOut = 20000;
  ushort otherTimeOut = 324;
  try
  {
   // Option must be a boxed int. A boxed byte or short here throws InvalidCastException.
   int option = (int)sendData.ArgumentMap["Option"][0];
   // On the listed reader types, sendBuff[0] is read before the call, so an empty array throws
   // IndexOutOfRangeException and yields Status -1. On other reader types the empty array reaches
   // the library as it is.
   byte[] sendBuff = (byte[])sendData.ArgumentMap["ExchangeBytes"][0];

   // The timeout is only reconfigured for these reader types. Other readers keep whatever timeout
   // was last set.
   if (CommObjects.Instance.cl_reader == CL_READER.PCR
    || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX
    || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode
    || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode
    || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701
    || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX)
   {
    // The first byte of the frame selects the timing. Frames starting 0xA1 or 0xB1 also change the
    // HAL poll mode and use the short timeout (324). All others use 20000.
    if ((sendBuff[0] == 0xA1) || (sendBuff[0] == 0xB1))
    {
     // The poll mode change is not reverted after the exchange, so it stays in effect for later
     // commands on the same HAL.
     CommObjects.Instance.m_hal.SetConfig(Hal.Config.PollMode, 15);
     // Both the poll mode and the timeout are set before Exchange, so the frame goes out under the
     // new settings.
     CommObjects.Instance.m_icode.SetConfig(2, otherTimeOut);
    }
    else
    {
     CommObjects.Instance.m_icode.SetConfig(2, timeOut);
    }
   }

   byte[] pRxBuffer;
   // pRxBuffer is added even when the status is not success, in which case it holds whatever the
   // library returned in the out parameter.
   rData = CheckSuccess(CommObjects.Instance.m_icode.Exchange(option, sendBuff, out pRxBuffer));
   rData.ArgumentMap.Add("pRxBuffer", new List<object>() { pRxBuffer, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Takes no request values and passes the library status straight to CheckSuccess.
 /// </summary>
 public ICodeData StayQuietPersistent(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_icode.StayQuietPersistent());
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Takes no request values. Status 1 comes back only for the two conditions CheckSuccess singles
 /// out.
 /// </summary>
 public ICodeData ResetToReady(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_icode.ResetToReady());
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Takes no request values. Which tag gets selected depends on the state the library already holds
 /// from earlier commands.
 /// </summary>
 public ICodeData Select(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_icode.Select());
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Writes a configuration value on m_icode. Both ConfigId and ConfigVal must be boxed ints.
 /// </summary>
 public ICodeData SetConfig(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;
  try
  {
   int pConfigId = (int)sendData.ArgumentMap["ConfigId"][0];
   int pConfigVal = (int)sendData.ArgumentMap["ConfigVal"][0];
   rData = CheckSuccess(CommObjects.Instance.m_icode.SetConfig(pConfigId, pConfigVal));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Reads a configuration value from m_icode and returns it under ConfigVal, tagged with
 /// typeof(int).
 /// </summary>
 public ICodeData GetConfig(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;
  try
  {
   int pConfigId = (int)sendData.ArgumentMap["ConfigId"][0];
   int pConfigVal;
   rData = CheckSuccess(CommObjects.Instance.m_icode.GetConfig(pConfigId, out pConfigVal));
   rData.ArgumentMap.Add("ConfigVal", new List<object>() { pConfigVal, typeof(int) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Writes a configuration value on m_alICode rather than m_icode. Both values must be boxed
 /// ushorts, so a boxed int such as 5 throws InvalidCastException and yields Status -1.
 /// </summary>
 public ICodeData ALSetConfig(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;
  try
  {
   ushort pConfigId = (ushort)sendData.ArgumentMap["ConfigId"][0];
   ushort pConfigVal = (ushort)sendData.ArgumentMap["ConfigVal"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.SetConfig(pConfigId, pConfigVal));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Reads a configuration value from m_alICode and returns it under ConfigVal, tagged with
 /// typeof(ushort) to match the ALSetConfig input type.
 /// </summary>
 public ICodeData ALGetConfig(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;
  try
  {
   ushort pConfigId = (ushort)sendData.ArgumentMap["ConfigId"][0];
   ushort pConfigVal;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.GetConfig(pConfigId, out pConfigVal));
   rData.ArgumentMap.Add("ConfigVal", new List<object>() { pConfigVal, typeof(ushort) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Passes the request's UID bytes to m_icode.SetSerialNo. The array must be a byte[] or null.
 /// </summary>
 public ICodeData SetSerialNo(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;
  try
  {
   byte[] pSerialNumber = (byte[])sendData.ArgumentMap["UID"][0];
   rData = CheckSuccess(CommObjects.Instance.m_icode.SetSerialNo(pSerialNumber));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Returns the serial number read from m_icode under the UID key.
 /// </summary>
 public ICodeData GetSerialNo(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;
  try
  {
   // The request's UID is cast here, but the out argument then overwrites it. The key must still
   // exist and hold a byte[] or null, or the lookup or cast throws and the result is Status -1.
   byte[] pSerialNumber = (byte[])sendData.ArgumentMap["UID"][0];
   rData = CheckSuccess(CommObjects.Instance.m_icode.GetSerialNo(out pSerialNumber));
   rData.ArgumentMap.Add("UID", new List<object>() { pSerialNumber, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Inventory-and-read through m_alICode. Uses the request's iFlags, AFIVal, first block, block
 /// count and UID, and returns the read bytes under mData.
 /// </summary>
 public ICodeData InventoryRead(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   // This default is immediately replaced by the request's iFlags, so the request must always
   // supply "iFlags".
   byte iFlags = (byte)0x22;                                            //0x22 High data rate
   iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
   byte pInsertionFlag = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
   byte[] mData;
   byte pRxLength = 0x00;
   byte[] pResponseBuffer = new byte[4] { 0, 0, 0, 0 };

   // The UID comes from the request. In InventoryReadExtended and the page-read variants it is an
   // output instead.
   byte[] mUID = (byte[])sendData.ArgumentMap["UID"][0];
   // InvFirstBlock and InvNoOfBlock go through Convert.ToByte, so ints and numeric strings are
   // accepted, but values over 255 throw OverflowException.
   byte pInvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
   byte pInvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
   // Nothing read from the tag is returned except mData. The UID is only an input here.
   rData = CheckSuccess(CommObjects.Instance.m_alICode.InventoryRead(iFlags, pInsertionFlag, pResponseBuffer, pRxLength, pInvFirstBlock, pInvNoOfBlock, mUID, out mData));
   rData.ArgumentMap.Add("mData", new List<object>() { mData, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Extended inventory-and-read through m_icode. Returns three outputs: mData, UID and ACNFlags.
 /// </summary>
 public ICodeData InventoryReadExtended(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte iFlags = (byte)0x22;                                            //0x22 High data rate
   iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
   byte pInsertionFlag = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
   byte[] pResponseBuffer = new byte[4] { 0, 0, 0, 0 };
   byte pRxLength = 0x00;
   byte[] mUID = null;
   // extOption is converted in the same way as the block values, and goes to the library
   // unchanged.
   byte extOption = Convert.ToByte(sendData.ArgumentMap["extOption"][0]);
   byte[] pNXPSystemInfo = new byte[4] { 0, 0, 0, 0 };
   byte pInvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
   byte pInvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
   byte[] pPayloadInventory = new byte[4] { 0, 0, 0, 0 };
   byte[] p402Payload = new byte[4] { 0, 0, 0, 0 };
   // The initial contents of p402Payload and pNXPSystemInfo are overwritten by the out arguments.
   // pPayloadInventory goes in as four zero bytes.
   rData = CheckSuccess(CommObjects.Instance.m_icode.InventoryReadExtended(iFlags,
                                                                           pInsertionFlag,
                                                                           pResponseBuffer,
                                                                           pRxLength,
                                                                           extOption,
                                                                           pPayloadInventory,
                                                                           pInvFirstBlock,
                                                                           (ushort)pInvNoOfBlock,
                                                                           out p402Payload,
                                                                           out mUID,
                                                                           out pNXPSystemInfo));
   // The response keys do not follow the variable names: the system-info output goes under mData
   // and the 402 payload under ACNFlags. Callers read by key.
   rData.ArgumentMap.Add("mData", new List<object>() { pNXPSystemInfo, typeof(byte[]) });
   rData.ArgumentMap.Add("UID", new List<object>() { mUID, typeof(byte[]) });
   rData.ArgumentMap.Add("ACNFlags", new List<object>() { p402Payload, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Fast variant of InventoryRead on m_alICode. It takes the same request keys, including an input
 /// UID, and returns mData.
 /// </summary>
 public ICodeData FastInventoryRead(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte iFlags = (byte)0x22;       //0x22 High data rate
   iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
   byte pInsertionFlag = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
   byte[] pResponseBuffer = new byte[4] { 0, 0, 0, 0 };
   byte pRxLength = 0x00;
   byte[] mUID = (byte[])sendData.ArgumentMap["UID"][0];
   byte pInvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
   byte pInvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
   byte[] mData;
   // The argument order matches InventoryRead, so the two methods differ only in the library
   // method called.
   rData = CheckSuccess(CommObjects.Instance.m_alICode.FastInventoryRead(iFlags, pInsertionFlag, pResponseBuffer, pRxLength, pInvFirstBlock, pInvNoOfBlock, mUID, out mData));
   rData.ArgumentMap.Add("mData", new List<object>() { mData, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Fast variant of InventoryReadExtended on m_icode, returning mData, UID and ACNFlags.
 /// </summary>
 public ICodeData FastInventoryReadExtended(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   // Unlike the other inventory reads, there is no 0x22 default here. The request value is used
   // directly.
   byte iFlags = (byte)sendData.ArgumentMap["iFlags"][0];

   byte pInsertionFlag = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
   byte pInvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
   byte pInvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
   byte extOption = Convert.ToByte(sendData.ArgumentMap["extOption"][0]);
   byte[] pCDIDOut, mUID, mData;
   // As InventoryReadExtended: no mask and no CID.
   rData = CheckSuccess(CommObjects.Instance.m_icode.FastInventoryReadExtended(iFlags, pInsertionFlag, new byte[4], 0x00, extOption, new byte[4], pInvFirstBlock, (ushort)pInvNoOfBlock, out pCDIDOut, out mUID, out mData));
   // Both extended reads map outputs by position in the same way: the first out goes to ACNFlags,
   // the second to UID and the third to mData.
   rData.ArgumentMap.Add("mData", new List<object>() { mData, typeof(byte[]) });
   rData.ArgumentMap.Add("UID", new List<object>() { mUID, typeof(byte[]) });
   rData.ArgumentMap.Add("ACNFlags", new List<object>() { pCDIDOut, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Page-based inventory read on m_icode. The UID produced by the library is received but not added
 /// to the response. Only mData is returned.
 /// </summary>
 public ICodeData InventoryPageRead(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte iFlags = (byte)sendData.ArgumentMap["iFlags"][0];        //0x22 High data rate   0x02 Lower
   byte pInsertionFlag = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
   byte[] pResponseBuffer = new byte[4] { 0, 0, 0, 0 };
   byte pRxLength = 0x00;
   byte[] mData;
   byte[] mUID = null;
   byte pInvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
   byte pInvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);

   // The block count is widened to ushort for this call, so the request still limits it to 0-255.
   rData = CheckSuccess(CommObjects.Instance.m_icode.InventoryPageRead(iFlags, pInsertionFlag, pResponseBuffer, pRxLength, pInvFirstBlock, (ushort)pInvNoOfBlock, out mUID, out mData));
   rData.ArgumentMap.Add("mData", new List<object>() { mData, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Fast variant of InventoryPageRead. It has the same request keys and the same single mData
 /// output.
 /// </summary>
 public ICodeData FastInventoryPageRead(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte iFlags = (byte)0x22;        //0x22 High data rate   0x02 Lower
   iFlags = (byte)sendData.ArgumentMap["iFlags"][0];
   byte pInsertionFlag = Convert.ToByte(sendData.ArgumentMap["AFIVal"][0]);
   byte[] pResponseBuffer = new byte[4] { 0, 0, 0, 0 };
   byte pRxLength = 0x00;
   byte[] mData;
   byte[] mUID = null;
   byte pInvFirstBlock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
   byte pInvNoOfBlock = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
   // As in InventoryPageRead, mUID is filled by the call and then left out of the response.
   rData = CheckSuccess(CommObjects.Instance.m_icode.FastInventoryPageRead(iFlags, pInsertionFlag, pResponseBuffer, pRxLength, pInvFirstBlock, (ushort)pInvNoOfBlock, out mUID, out mData));
   rData.ArgumentMap.Add("mData", new List<object>() { mData, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Reads one block, numbered by FirstBlock, through m_alICode with no option flags. The bytes come
 /// back under Data.
 /// </summary>
 public ICodeData ReadBlock(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   // Option.NONE is cast to byte because the library methods take the option as a raw byte.
   Option readOption = Option.NONE;
   // FirstBlock must be a boxed byte for this single-block read. The extended read below needs a
   // boxed ushort for the same key.
   byte pFirstBlockNo = (byte)sendData.ArgumentMap["FirstBlock"][0];
   byte[] pBlockData = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.ReadSingleBlock((byte)readOption, pFirstBlockNo, out pBlockData));
   // Data is only added when the library returned a buffer. Callers must check for the key rather
   // than for a null value.
   if (pBlockData != null)
   {
    // A clone is stored so later changes to the library's buffer do not alter the returned data.
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pBlockData.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Same as ReadBlock, but the block number is a ushort, so blocks above 255 can be addressed. A
 /// boxed byte under FirstBlock throws InvalidCastException here.
 /// </summary>
 public ICodeData ExtendedReadSingleBlock(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   Option readOption = Option.NONE;
   ushort pFirstBlockNo = (ushort)sendData.ArgumentMap["FirstBlock"][0];
   byte[] pBlockData = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.ExtendedReadSingleBlock((byte)readOption, pFirstBlockNo, out pBlockData));
   if (pBlockData != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pBlockData.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Reads NoofBlocks blocks starting at FirstBlock, with both values unboxed as bytes. The key
 /// spelling "NoofBlocks" must be matched exactly by callers.
 /// </summary>
 public ICodeData ReadMultipleBlock(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   Option readOption = Option.NONE;
   byte pFirstBlockNo = (byte)sendData.ArgumentMap["FirstBlock"][0];
   byte pNoOfBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
   byte[] pBlockData = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.ReadMultipleBlocks((byte)readOption, pFirstBlockNo, pNoOfBlocks, out pBlockData));
   if (pBlockData != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pBlockData.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Writes the Data bytes to one block. The block number is read from the "PageNo" key, not
 /// "BlockNo", and the variable named readOption is used as the write option.
 /// </summary>
 public ICodeData WriteBlock(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   Option readOption = Option.NONE;
   byte pBlockNo = (byte)sendData.ArgumentMap["PageNo"][0];
   byte[] pBlockData = (byte[])sendData.ArgumentMap["Data"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.WriteSingleBlock((byte)readOption, pBlockNo, pBlockData));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Locks the block given under "BlockNo", with no option flags.
 /// </summary>
 public ICodeData LockBlock(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   Option lockOption = Option.NONE;
   byte pBlockNo = (byte)sendData.ArgumentMap["BlockNo"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.LockBlock((byte)lockOption, pBlockNo));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Writes the AFI byte from the request. The value must be a boxed byte.
 /// </summary>
 public ICodeData WriteAFI(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   Option readOption = Option.NONE;
   byte pAFI = (byte)sendData.ArgumentMap["AFI"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.WriteAFI((byte)readOption, pAFI));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Locks the AFI with no option flags. No request values are read.
 /// </summary>
 public ICodeData LockAFI(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   Option readOption = Option.NONE;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.LockAFI((byte)readOption));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Writes the DSFID byte from the request with Option.NONE.
 /// </summary>
 public ICodeData WriteDSFID(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   Option readOption = Option.NONE;
   byte pDSFID = (byte)sendData.ArgumentMap["DSFID"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.WriteDSFID((byte)readOption, pDSFID));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Locks the DSFID using the Option value from the request, which must be a boxed byte.
 /// </summary>
 public ICodeData LockDSFID(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   // LockDSFID takes its option from the request, while WriteDSFID always uses Option.NONE.
   byte pOption = (byte)sendData.ArgumentMap["Option"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.LockDSFID(pOption));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 public ICodeData SetEAS(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  // EAS set, reset and lock always use option 0x00. The request carries no option for them.
  byte pOption = 0x00;
  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_alICode.SetEAS(pOption));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Resets EAS with the fixed option 0x00.
 /// </summary>
 public ICodeData ReSetEAS(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  byte pOption = 0x00;
  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_alICode.ResetEAS(pOption));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Locks EAS with the fixed option 0x00. Nothing else comes from the request.
 /// </summary>
 public ICodeData LockEAS(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  byte pOption = 0x00;
  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_alICode.LockEAS(pOption));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Writes the EASID bytes as given. The length is whatever array the caller put in the map.
 /// </summary>
 public ICodeData WriteEASID(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte[] pEASID = (byte[])sendData.ArgumentMap["EASID"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.WriteEASID(pEASID));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Runs the EAS alarm with a mask from the request and returns any response bytes under Data.
 /// </summary>
 public ICodeData EASAlarm(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte[] pEASData = null;
   // EASOption must be a boxed bool. Any other boxed type throws InvalidCastException before the
   // library is called.
   bool option = (bool)sendData.ArgumentMap["EASOption"][0];
   byte pOption = 0x00;

   // True selects the multiple-slot EAS alarm, false a single slot.
   if (option == true)
   {
    pOption = 0x01; //Allows multiple slots.
   }
   else
   {
    pOption = 0x00; //Allows single slot.
   }
   byte pEASMaskLength = (byte)sendData.ArgumentMap["EASMaskLength"][0];// Mask length + 1 = length of mask ex. In AN11440, Mask is 0x1000 and mask length is 0x03(assume mask length as 4)
   // The mask array and its length byte are passed separately, so the code does not check one
   // against the other.
   byte[] pEASMask = (byte[])sendData.ArgumentMap["EASMask"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.EASAlarm(pOption, pEASMask, pEASMaskLength, out pEASData));
   if (pEASData != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pEASData.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Returns the tag's system information bytes under Data when the library supplies them.
 /// </summary>
 public ICodeData GetSystemInformation(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {

   byte[] pSystemInfoData = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.GetSystemInformation(out pSystemInfoData));
   if (pSystemInfoData != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pSystemInfoData.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Returns per-block security status bytes for NoofBlocks blocks from FirstBlock, under Data.
 /// </summary>
 public ICodeData GetMultiBlockSecurityStatus(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte pFirstBlockNo = (byte)sendData.ArgumentMap["FirstBlock"][0];
   byte pNoOfBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
   byte[] pBlockSecurityStatus = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.GetMultipleBlockSecurityStatus(pFirstBlockNo, pNoOfBlocks, out pBlockSecurityStatus));
   if (pBlockSecurityStatus != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pBlockSecurityStatus.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Same request keys and output key as GetMultiBlockSecurityStatus, but calls the
 /// protection-status method.
 /// </summary>
 public ICodeData GetMultipleBlockProtStatus(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte pFirstBlockNo = (byte)sendData.ArgumentMap["FirstBlock"][0];
   byte pNoOfBlocks = (byte)sendData.ArgumentMap["NoofBlocks"][0];
   byte[] pBlockProtectionStatus = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.GetMultipleBlockProtectionStatus(pFirstBlockNo, pNoOfBlocks, out pBlockProtectionStatus));
   if (pBlockProtectionStatus != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pBlockProtectionStatus.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Returns the random number bytes under Data when present. The key is absent if the library gave
 /// null.
 /// </summary>
 public ICodeData GetRandomNumber(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte[] pRandomNo = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.GetRandomNumber(out pRandomNo));
   if (pRandomNo != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pRandomNo.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Passes the password id and the password bytes to the library's SetPassword.
 /// </summary>
 public ICodeData SetPassword(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   // SetPassword and WritePassword take the same PwdId and PwdData arguments. They differ only in
   // the library call made.
   byte pPasswordId = (byte)sendData.ArgumentMap["PwdId"][0];
   byte[] pPwd = (byte[])sendData.ArgumentMap["PwdData"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.SetPassword(pPasswordId, pPwd));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Passes the same two values to WritePassword.
 /// </summary>
 public ICodeData WritePassword(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte pPasswordId = (byte)sendData.ArgumentMap["PwdId"][0];
   byte[] pPwd = (byte[])sendData.ArgumentMap["PwdData"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.WritePassword(pPasswordId, pPwd));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Locks the password identified by PwdId. No password bytes are needed.
 /// </summary>
 public ICodeData LockPassword(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte pPasswordId = (byte)sendData.ArgumentMap["PwdId"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.LockPassword(pPasswordId));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Sets the protection status PStatus for page PageNo. Both values must be boxed bytes.
 /// </summary>
 public ICodeData ProtectPage(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte pPageNo = (byte)sendData.ArgumentMap["PageNo"][0];
   byte pProtStatus = (byte)sendData.ArgumentMap["PStatus"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.ProtectPage(pPageNo, pProtStatus));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Locks the page protection condition for PageNo.
 /// </summary>
 public ICodeData LockPageProtection(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte pPageNo = (byte)sendData.ArgumentMap["PageNo"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.LockPageProtectionCondition(pPageNo));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Takes no request values and calls the library's 64-bit password protection command.
 /// </summary>
 public ICodeData SLIX2_64BitProtection(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_alICode.PasswordProtection_64Bit());
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Despite the general name, this calls the library's EAS password-protect command. It takes no
 /// request values.
 /// </summary>
 public ICodeData PasswordProtect(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_alICode.PasswordProtectEAS());
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Calls the AFI password-protect command. It takes no request values.
 /// </summary>
 public ICodeData PasswordProtect_AFI(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   rData = CheckSuccess(CommObjects.Instance.m_alICode.PasswordProtectAFI());
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Passes the XPwd bytes to EnablePrivacy.
 /// </summary>
 public ICodeData EnablePrivacy(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte[] pXpwd = (byte[])sendData.ArgumentMap["XPwd"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.EnablePrivacy(pXpwd));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Passes the XPwd bytes to Destroy. It uses the same key as EnablePrivacy.
 /// </summary>
 public ICodeData Destroy(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte[] pXpwd = (byte[])sendData.ArgumentMap["XPwd"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.Destroy(pXpwd));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Returns the extended system information bytes under Data when present.
 /// </summary>
 public ICodeData GetNXPSystemInformation(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;
  try
  {
   byte[] pSysInfo = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.GetNXPSystemInformation(out pSysInfo));
   if (pSysInfo != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pSysInfo.Clone(), typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Reads the tag signature and returns it under Data.
 /// </summary>
 public ICodeData ReadSignature(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte[] pSig = null;
   rData = CheckSuccess(CommObjects.Instance.m_alICode.ReadSignature(out pSig));
   // Unlike the other reads, the "Data" key is always present here, with a null value when no
   // signature came back.
   if (pSig != null)
   {
    rData.ArgumentMap.Add("Data", new List<object>() { (byte[])pSig.Clone(), typeof(byte[]) });
   }
   else
   {
    rData.ArgumentMap.Add("Data", new List<object>() { null, typeof(byte[]) });
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Checks a UID signature against a public key by running verify_ecdsa_cli.exe from the
 /// application directory. No tag library call is made, so CheckSuccess is not used and Status and
 /// ErrorMessage are set directly.
 /// </summary>
 public ICodeData ValidationCheck(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   //Parameter checking
   byte[] mCrystalID = (byte[])sendData.ArgumentMap["UID"][0];
   // All three inputs must be byte[] values. A null array passed to the hex conversion on the next
   // lines is handled by that converter, not here.
   byte[] pCrystalSignature = (byte[])sendData.ArgumentMap["Signature"][0];
   byte[] PublicKey = (byte[])sendData.ArgumentMap["PublicKey"][0];

   // Each byte becomes two hex characters, so an 8-byte UID gives 16 characters.
   string hexCrystalUID = HexStringConverter.ByteArrayToString2(mCrystalID, MaskType.WITHOUT_MASK);
   string hexCrystalSignature = HexStringConverter.ByteArrayToString2(pCrystalSignature, MaskType.WITHOUT_MASK);
   string hexPublicKey = HexStringConverter.ByteArrayToString2(PublicKey, MaskType.WITHOUT_MASK);

   // The curve name is passed as-is to the external verifier on the command line.
   string curvetype = "secp128r1";

   //Execute verify_ecdsa_cli
   string codeBaseDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
   // CodeBase is a URI, so GetDirectoryName gives "file:\C:\..."; dropping the first 6 characters
   // leaves "C:\...". This assumes a local path in that exact form.
   string appDirectory = codeBaseDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);

   // The verifier executable is only started when this library sits beside it. Without it the
   // check reports "libeay32.dll not found".
   string libraryPath = appDirectory + @"\libeay32.dll";

   // File.Exists returns false both for a missing file and for a path it cannot check, and both
   // lead to the "libeay32.dll not found" result.
   if (File.Exists(libraryPath))
   {
    string verifierPath = appDirectory + @"\verify_ecdsa_cli.exe";
    // If the library exists but the executable does not, nothing is set and the method returns the
    // initial Status -1 with no message.
    if (File.Exists(verifierPath))
    {
     System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
     start.FileName = verifierPath;
     // Redirecting standard output only works with UseShellExecute set to false. Process.Start
     // throws otherwise.
     start.UseShellExecute = false;
     start.RedirectStandardOutput = true;
     start.CreateNoWindow = true;
     start.UseShellExecute = false;
     // The arguments are the UID hex, its length in bytes, the signature hex, the key hex and the
     // curve name. For an 8-byte UID (16 hex characters) the length passed is 8. The hex strings
     // must have no separators, hence WITHOUT_MASK.
     start.Arguments = hexCrystalUID + " " + (hexCrystalUID.Length / 2).ToString() + " " + hexCrystalSignature + " " + hexPublicKey + " " + curvetype;

     // Process.Start throws if the executable cannot be launched, and the general handler turns
     // that into Status -1 with the exception's message.
     using (Process process = Process.Start(start))
     {
      // The whole output is read only after the process exits. Only the word "success" anywhere in
      // that output counts as a pass.
      process.WaitForExit();
      using (StreamReader reader = process.StandardOutput)
      {
       string result = reader.ReadToEnd();

       // String.Contains is ordinal and case-sensitive, so output with "Success" or "SUCCESS" only
       // would count as a failure.
       if (result.Contains("success"))
       {
        // On a pass, ErrorMessage carries "PASS" rather than a library message, and ProcessingTime
        // is not set.
        rData.Status = 0;
        rData.ErrorMessage = "PASS";
       }
       else
       {
        rData.Status = -1;
        rData.ErrorMessage = "Verify Signature Failed";
        rData.ProcessingTime = "";
       }
      }

     }
    }
   }
   else
   {
    // This branch is reached only when the DLL check fails. The verifier is never started in that
    // case.
    rData.Status = -1;
    rData.ErrorMessage = "libeay32.dll not found";
    rData.ProcessingTime = "";
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  return rData;
 }

 /// <summary>
 /// Optionally loads an AES-128 key into the reader key store, then authenticates with the tag
 /// using the given key number, version, card key number and diversification input.
 /// </summary>
 public ICodeData AuthenticateTAM1(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte cardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
   byte pReaderKeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
   byte pReaderKeyVer = (byte)sendData.ArgumentMap["KeyVersion"][0];
   byte[] pDivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
   byte pDivInputLen = (byte)sendData.ArgumentMap["DivInputLen"][0];
   // The authentication option is fixed at zero. The request has no key for it.
   byte pOption = (byte)0x0;
   int keyStore = (int)sendData.ArgumentMap["KeyStore"][0];
   // KeyStore 0 means the software key from the request is loaded into the key store before
   // authenticating. Any other value uses whatever is already stored at KeyNo.
   if (keyStore == 0)
   {
    string keyType = (string)sendData.ArgumentMap["KeyType"][0];
    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];

    // The key type must be exactly "AES 128". Any other string skips loading with no error, and
    // authentication then uses whatever is already stored at KeyNo.
    if (keyType == "AES 128")
    {
     // The entry is formatted as AES-128 before the key is set at position 0, so the key type of
     // the slot matches. The reverse order would set the key into an entry of the old type.
     rData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(pReaderKeyNo, KeyType.AES128));
     // The key is cloned so the key store does not hold a reference to the caller's array.
     rData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(pReaderKeyNo, 0, KeyType.AES128, swKey.Clone() as byte[], pReaderKeyVer));
    }
   }
   // This overwrites the key store statuses, so a failed key load shows up only through a
   // subsequent authentication failure.
   rData = CheckSuccess(CommObjects.Instance.m_alICode.AuthenticateTAM1(pOption, pReaderKeyNo, pReaderKeyVer, cardKeyNo, pDivInput, pDivInputLen));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Works like AuthenticateTAM1, but calls the mutual authentication command. It also reads
 /// PurposeMAM2 from the request.
 /// </summary>
 public ICodeData AuthenticateMAM(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte cardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
   byte pReaderKeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
   byte pReaderKeyVer = (byte)sendData.ArgumentMap["KeyVersion"][0];
   byte[] pDivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
   byte pDivInputLen = (byte)sendData.ArgumentMap["DivInputLen"][0];
   // PurposeMAM2 must be present and a boxed byte even though it only reaches the last call.
   byte pPurposeMAM2 = (byte)sendData.ArgumentMap["PurposeMAM2"][0];

   int keyStore = (int)sendData.ArgumentMap["KeyStore"][0];
   // Same key-loading rule as in AuthenticateTAM1: 0 loads SWKey into slot KeyNo, otherwise the
   // stored key is used.
   if (keyStore == 0)
   {
    string keyType = (string)sendData.ArgumentMap["KeyType"][0];
    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];

    if (keyType == "AES 128")
    {
     // Format first, then set at position 0, so the entry type is AES-128 before the key is
     // written.
     rData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(pReaderKeyNo, KeyType.AES128));
     rData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(pReaderKeyNo, 0, KeyType.AES128, swKey.Clone() as byte[], pReaderKeyVer));
    }
   }
   // The first option argument is fixed at 0x00, and PurposeMAM2 is passed through unchanged from
   // the request.
   rData = CheckSuccess(CommObjects.Instance.m_alICode.AuthenticateMAM(0x00, pReaderKeyNo, pReaderKeyVer, cardKeyNo, pPurposeMAM2, pDivInput, pDivInputLen));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Sends a challenge for the card key number in the request. No response data is returned.
 /// </summary>
 public ICodeData Challenge(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte cardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
   rData = CheckSuccess(CommObjects.Instance.m_alICode.Challenge(cardKeyNo));
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Reads the tag buffer using the Verify flag and a reader key number and version, and returns the
 /// bytes under BufferVal.
 /// </summary>
 public ICodeData Read_Buffer(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte verify = (byte)sendData.ArgumentMap["Verify"][0];
   byte pReaderKeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
   byte pReaderKeyVer = (byte)sendData.ArgumentMap["KeyVersion"][0];
   byte[] buffer;

   // BufferVal is added as returned, without a null check or clone.
   rData = CheckSuccess(CommObjects.Instance.m_alICode.ReadBuffer(verify, pReaderKeyNo, pReaderKeyVer, out buffer));
   rData.ArgumentMap.Add("BufferVal", new List<object>() { buffer, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Reads configuration blocks starting at BlockAddr and returns them under ConfigValue.
 /// </summary>
 public ICodeData Read_Config(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   // "ConfigValue" must be present in the request even though its contents are replaced by the
   // read result.
   byte[] configVal = (byte[])sendData.ArgumentMap["ConfigValue"][0];
   // BlockAddr must be a boxed byte.
   byte blockAddr = (byte)sendData.ArgumentMap["BlockAddr"][0];

   // The caller's array only fixes the block count (length / 4, so 8 bytes request 2 blocks). It
   // is then replaced by the data actually read.
   rData = CheckSuccess(CommObjects.Instance.m_alICode.ReadConfig(blockAddr, (byte)(configVal.Length / 4), out configVal));
   rData.ArgumentMap.Add("ConfigValue", new List<object>() { configVal, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Writes the ConfigValue bytes as 4-byte configuration blocks from BlockAddr onward, with option
 /// 0x00.
 /// </summary>
 public ICodeData Write_Config(ICodeData sendData)
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   byte[] configVal = (byte[])sendData.ArgumentMap["ConfigValue"][0];
   byte blockAddr = (byte)sendData.ArgumentMap["BlockAddr"][0];
   byte option = 0x00;

   // i is a ushort counter, so i * 4 used as the copy offset stays within int range for any array
   // length.
   ushort i = 0x00;
   // With an empty ConfigValue, or one shorter than 4 bytes, the loop never runs. rData then stays
   // the initial object, with Status -1 and no message.
   byte[] bconfigVal = new byte[4];

   // Writes one 4-byte block per iteration at consecutive addresses. For example, 12 bytes at
   // BlockAddr 5 write blocks 5, 6 and 7. Trailing bytes beyond a multiple of 4 are not written,
   // so 10 bytes write only 2 blocks.
   for (i = 0; i != (configVal.Length / 4); ++i)
   {
    // The same 4-byte buffer is reused for every block, so each write must finish before the next
    // copy overwrites it.
    Array.Copy(configVal, i * 4, bconfigVal, 0, bconfigVal.Length);
    // Only the last block's status survives in rData. A failing write is turned into Status -1 by
    // CheckSuccess rather than thrown, so the loop keeps going after it.
    rData = CheckSuccess(CommObjects.Instance.m_alICode.WriteConfig(option, (byte)(blockAddr + i), bconfigVal));
   }
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 /// <summary>
 /// Calls the library's PickRandomID command and returns a RandomID entry alongside the status.
 /// </summary>
 public ICodeData PickRandomID(ICodeData sendData)   //AN11496 
 {
  ICodeData rData = new ICodeData();
  rData.Status = -1;

  try
  {
   // This array is added as RandomID unchanged, so it always holds two zero bytes.
   byte[] randomID = new byte[2];

   rData = CheckSuccess(CommObjects.Instance.m_alICode.PickRandomID());
   rData.ArgumentMap.Add("RandomID", new List<object>() { randomID, typeof(byte[]) });
  }
  catch (ISO15693Exception isoEx)
  {
   rData.Status = -1;
   rData.ErrorMessage = isoEx.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }

  return rData;
 }

 #region Private Methods

 /// <summary>
 /// Turns a library status into an ICodeData. Success gives Status 0 and the reader's timing
 /// result, for example "350us". The two multi-tag / stay-quiet conditions give Status 1 with no
 /// time. Anything else gives Status -1.
 /// </summary>
 private ICodeData CheckSuccess(Status_t status)
 {
  ICodeData rData = new ICodeData();
  try
  {
   rData.Status = -1;

   // The exception is built from the status up front so its message can serve both as ErrorMessage
   // and as the thrown exception.
   ICodeException err = new ICodeException(status);
   Status_t status1 = new Status_t();   
   // The message is filled in even on success, so ErrorMessage is never left unset when a status
   // is returned.
   rData.ErrorMessage = err.Message;

   // Only a status equal to the general success code takes this branch. Every other status,
   // including the two listed below, is compared by component and parameter.
   if (status.Equals(Error_Gen.STATUS_SUCCESS))
   {
    rData.Status = 0;

    int time;
    // The timing is read from m_hal, so it reflects the last operation the HAL timed.
    CommObjects.Instance.m_hal.GetConfig(Hal.Config.TimingResult, out time);
    // ProcessingTime starts empty on a new ICodeData, so this yields just the microsecond count
    // with a "us" suffix.
    rData.ProcessingTime = rData.ProcessingTime + time.ToString() + "us";
   }
   else if (status.Equals(Error_CompCode.rdlSli15693_ERR, Error_Param.STAY_QUIET_MODE_NOT_SUPPORTED))
   {
    // Status 1 sits between success (0) and failure (-1). Callers can tell these conditions apart
    // from a hard error. No timing is read for them.
    rData.Status = 1;
   }
   else if (status.Equals(Error_CompCode.rdlSli15693_ERR, Error_Param.MORE_THAN_ONE_TAG_DETECTED))
   {
    rData.Status = 1;
   }
   else
   {
    int time;
    CommObjects.Instance.m_hal.GetConfig(Hal.Config.TimingResult, out time);
    // ProcessingLabel is copied from the shared m_timeMode here. The catch below then clears
    // ProcessingTime but leaves this label.
    rData.ProcessingLabel = CommObjects.Instance.m_timeMode;
    // This is thrown and then caught by the catch below, so a failed status comes back as Status
    // -1 with the exception message and never propagates. The callers' own catch blocks only see
    // exceptions raised outside this method.
    throw err;
   }
  }
  catch (Exception ex)
  {
   rData.Status = -1;
   rData.ErrorMessage = ex.Message;
   rData.ProcessingTime = "";
   return rData;
  }
  return rData;
 }
 #endregion
}
}
