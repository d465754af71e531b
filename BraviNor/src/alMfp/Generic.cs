/*
 * Forwards each public method to the native phalMfp function of the same name through P/Invoke,
 * passing m_pDataParams as the first argument and casting the returned ushort to Status_t.
 * m_pDataParams is read from m_pDataParamsInt on every call, so a derived class must allocate that
 * handle as pinned on its parameter object before any method here is used. Methods with outputs
 * allocate managed byte arrays of fixed size first and let the native side fill them during the
 * call. Variable-length inputs get their length derived from the array, with null giving 0. The Dw
 * variants turn an int into the four-byte value buffer, or back, with the two protected converters
 * at the end.
 */
using System.Runtime.InteropServices;

namespace BraviNor.alMfp {
  /// <summary>  
  /// Generic mifare plus application layer component of Reader Library Framework.  
  /// </summary>

  public abstract class Generic {
    /// <summary>Datastructure for GCHandle.</summary>
    protected GCHandle m_pDataParamsInt;

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_WritePerso")]
    private static extern ushort phalMfp_WritePerso(
      nint pDataParams,
      byte bLayer4Comm,
      ushort wBlockNr,
      byte[] pValue
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_CommitPerso")]
    private static extern ushort phalMfp_CommitPerso(
      nint pDataParams,
      byte bLayer4Comm
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_AuthenticateClassicSL2")]
    private static extern ushort phalMfp_AuthenticateClassicSL2(
      nint pDataParams,
      byte bBlockNo,
      byte bKeyType,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte[] pUid,
      byte bUidLength
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_AuthenticateSL0")]
    private static extern ushort phalMfp_AuthenticateSL0(
      nint pDataParams,
      byte bLayer4Comm,
      byte bFirstAuth,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte bLenDivInput,
      byte[] pDivInput,
      byte bLenPcdCap2,
      byte[] pPcdCap2In,
      byte[] pPcdCap2Out,
      byte[] pPdCap2
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_AuthenticateSL1")]
    private static extern ushort phalMfp_AuthenticateSL1(
      nint pDataParams,
      byte bLayer4Comm,
      byte bFirstAuth,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte bLenDivInput,
      byte[] pDivInput,
      byte bLenPcdCap2,
      byte[] pPcdCap2In,
      byte[] pPcdCap2Out,
      byte[] pPdCap2
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_AuthenticateSL2")]
    private static extern ushort phalMfp_AuthenticateSL2(
      nint pDataParams,
      byte bLayer4Comm,
      byte bFirstAuth,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte bLenDivInput,
      byte[] pDivInput,
      byte bLenPcdCap2,
      byte[] pPcdCap2In,
      byte[] pPcdCap2Out,
      byte[] pPdCap2,
      byte[] pKmf
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_AuthenticateSL3")]
    private static extern ushort phalMfp_AuthenticateSL3(
      nint pDataParams,
      byte bFirstAuth,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte bLenDivInput,
      byte[] pDivInput,
      byte bLenPcdCap2,
      byte[] pPcdCap2In,
      byte[] pPcdCap2Out,
      byte[] pPdCap2
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_MultiBlockWrite")]
    private static extern ushort phalMfp_MultiBlockWrite(
      nint pDataParams,
      byte bBlockNr,
      byte bNumBlocks,
      byte[] pBlocks
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_MultiBlockRead")]
    private static extern ushort phalMfp_MultiBlockRead(
      nint pDataParams,
      byte bBlockNr,
      byte bNumBlocks,
      byte[] pBlocks
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_Write")]
    private static extern ushort phalMfp_Write(
      nint pDataParams,
      byte bEncrypted,
      byte bWriteMaced,
      ushort wBlockNr,
      byte bNumBlocks,
      byte[] pBlocks
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_Read")]
    private static extern ushort phalMfp_Read(
      nint pDataParams,
      byte bEncrypted,
      byte bReadMaced,
      byte bMacOnCmd,
      ushort wBlockNr,
      byte bNumBlocks,
      byte[] pBlocks
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_WriteValue")]
    private static extern ushort phalMfp_WriteValue(
      nint pDataParams,
      byte bEncrypted,
      byte bWriteMaced,
      ushort wBlockNr,
      byte[] pValue,
      byte bAddrData
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_ReadValue")]
    private static extern ushort phalMfp_ReadValue(
      nint pDataParams,
      byte bEncrypted,
      byte bReadMaced,
      byte bMacOnCmd,
      ushort wBlockNr,
      byte[] pValue,
      ref byte pAddrData
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_Increment")]
    private static extern ushort phalMfp_Increment(
      nint pDataParams,
      byte bIncrementMaced,
      ushort wBlockNr,
      byte[] pValue
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_Decrement")]
    private static extern ushort phalMfp_Decrement(
      nint pDataParams,
      byte bDecrementMaced,
      ushort wBlockNr,
      byte[] pValue
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_IncrementTransfer")]
    private static extern ushort phalMfp_IncrementTransfer(
      nint pDataParams,
      byte bIncrementTransferMaced,
      ushort wSourceBlockNr,
      ushort wDestinationBlockNr,
      byte[] pValue
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_DecrementTransfer")]
    private static extern ushort phalMfp_DecrementTransfer(
      nint pDataParams,
      byte bDecrementTransferMaced,
      ushort wSourceBlockNr,
      ushort wDestinationBlockNr,
      byte[] pValue
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_Transfer")]
    private static extern ushort phalMfp_Transfer(
      nint pDataParams,
      byte bTransferMaced,
      ushort wBlockNr
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_Restore")]
    private static extern ushort phalMfp_Restore(
      nint pDataParams,
      byte bRestoreMaced,
      ushort wBlockNr
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_ResetAuth")]
    private static extern ushort phalMfp_ResetAuth(
      nint pDataParams
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_ResetSecMsgState")]
    private static extern ushort phalMfp_ResetSecMsgState(
      nint pDataParams
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_ProximityCheck")]
    private static extern ushort phalMfp_ProximityCheck(
      nint pDataParams,
      byte bGenerateRndC,
      byte[] pRndC,
      byte bPps1,
      byte bNumSteps,
      byte[] pUsedRndC
    );

    /// namespace="BraviNor::alMfp" id="API_CPP_CLI_GENERAL_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    [DllImport(Common.IMPORT_LIBRARY_NAME,
    EntryPoint="phalMfp_ChangeKey")]
    private static extern ushort phalMfp_ChangeKey(
      nint pDataParams,
      byte bChangeKeyMaced,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte bLenDivInput,
      byte[] pDivInput
    );

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_PERSONALZATION_CMD"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t WritePerso(
      byte bLayer4Comm,
      int wBlockNr,
      byte[] pValue
    ) {
      // The int block number is cast to ushort, so only its low 16 bits reach the native call;
      // 70000 becomes 4464.
      return (Status_t)phalMfp_WritePerso(
        m_pDataParams,
        bLayer4Comm,
        (ushort)wBlockNr,
        pValue
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_PERSONALZATION_CMD"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t CommitPerso(
      byte bLayer4Comm
    ) {
      // Uses the same data parameter address as every other call, so it acts on whatever state
      // earlier WritePerso calls left in the native layer.
      return (Status_t)phalMfp_CommitPerso(
        m_pDataParams,
        bLayer4Comm
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_AUTHENTICATION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t AuthenticateClassicSL2(
      byte bBlockNo,
      byte bKeyType,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte[] pUid
    ) {
      // pUid is read for its Length with no null check, so it must not be null; the byte cast
      // keeps only the low 8 bits of the length, so a 300-byte array would be reported as 44.
      return (Status_t)phalMfp_AuthenticateClassicSL2(
        m_pDataParams,
        bBlockNo,
        bKeyType,
        wKeyNumber,
        wKeyVersion,
        pUid,
        (byte)pUid.Length
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_AUTHENTICATION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t AuthenticateSL0(
      byte bLayer4Comm,
      byte bFirstAuth,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte[] pDivInput,
      byte[] pPcdCap2In,
      out byte[] pPcdCap2Out,
      out byte[] pPdCap2
    ) {
      // Both outputs are created before the call because byte arrays are pinned and passed by
      // address; the native code writes its six bytes into them directly, and they stay zeroed if
      // it writes nothing.
      pPcdCap2Out = new byte[6];
      // Same six-byte output as pPcdCap2Out; the caller always gets non-null arrays, even on a
      // failed status.
      pPdCap2 = new byte[6];

      // A null pDivInput or pPcdCap2In is sent as a null pointer with length 0 instead of
      // throwing; a non-null array's length is cast to byte, so only the low 8 bits are kept.
      return (Status_t)phalMfp_AuthenticateSL0(
        m_pDataParams,
        bLayer4Comm,
        bFirstAuth,
        wBlockNr,
        wKeyNumber,
        wKeyVersion,
        (byte)(pDivInput == null ? 0 : pDivInput.Length),
        pDivInput,
        (byte)(pPcdCap2In == null ? 0 : pPcdCap2In.Length),
        pPcdCap2In,
        pPcdCap2Out,
        pPdCap2
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_AUTHENTICATION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t AuthenticateSL1(
      byte bLayer4Comm,
      byte bFirstAuth,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte[] pDivInput,
      byte[] pPcdCap2In,
      out byte[] pPcdCap2Out,
      out byte[] pPdCap2
    ) {
      // Output buffers follow the same six-byte layout as AuthenticateSL0 and are filled in place
      // by the native call.
      pPcdCap2Out = new byte[6];
      // Allocated even when the call fails, so callers must check the returned status before
      // trusting the contents.
      pPdCap2 = new byte[6];

      // Passes the same arguments in the same order as the SL0 variant; only the native entry
      // point differs.
      return (Status_t)phalMfp_AuthenticateSL1(
        m_pDataParams,
        bLayer4Comm,
        bFirstAuth,
        wBlockNr,
        wKeyNumber,
        wKeyVersion,
        (byte)(pDivInput == null ? 0 : pDivInput.Length),
        pDivInput,
        (byte)(pPcdCap2In == null ? 0 : pPcdCap2In.Length),
        pPcdCap2In,
        pPcdCap2Out,
        pPdCap2
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_AUTHENTICATION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t AuthenticateSL2(
      byte bLayer4Comm,
      byte bFirstAuth,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte[] pDivInput,
      byte[] pPcdCap2In,
      out byte[] pPcdCap2Out,
      out byte[] pPdCap2,
      out byte[] pKmf
    ) {
      // SL2 adds a third output, pKmf, so three six-byte arrays are prepared here instead of two.
      pPcdCap2Out = new byte[6];
      // Filled in place by the native call like pPcdCap2Out.
      pPdCap2 = new byte[6];
      // pKmf is also sized at six bytes and passed last, matching the extra final parameter of the
      // SL2 import.
      pKmf = new byte[6];

      // Lengths for the optional inputs are derived the same way as in the other authenticate
      // methods: null maps to 0 and a pointer of zero.
      return (Status_t)phalMfp_AuthenticateSL2(
        m_pDataParams,
        bLayer4Comm,
        bFirstAuth,
        wBlockNr,
        wKeyNumber,
        wKeyVersion,
        (byte)(pDivInput == null ? 0 : pDivInput.Length),
        pDivInput,
        (byte)(pPcdCap2In == null ? 0 : pPcdCap2In.Length),
        pPcdCap2In,
        pPcdCap2Out,
        pPdCap2,
        pKmf
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_AUTHENTICATION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t AuthenticateSL3(
      byte bFirstAuth,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte[] pDivInput,
      byte[] pPcdCap2In,
      out byte[] pPcdCap2Out,
      out byte[] pPdCap2
    ) {
      // SL3 takes no bLayer4Comm argument, but its six-byte outputs are prepared the same way.
      pPcdCap2Out = new byte[6];
      // Left zeroed if the native call writes nothing, since new arrays start at zero.
      pPdCap2 = new byte[6];

      // Argument order matches the SL3 import, which begins with bFirstAuth directly after the
      // data parameter pointer.
      return (Status_t)phalMfp_AuthenticateSL3(
        m_pDataParams,
        bFirstAuth,
        wBlockNr,
        wKeyNumber,
        wKeyVersion,
        (byte)(pDivInput == null ? 0 : pDivInput.Length),
        pDivInput,
        (byte)(pPcdCap2In == null ? 0 : pPcdCap2In.Length),
        pPcdCap2In,
        pPcdCap2Out,
        pPdCap2
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_MIFARE_PLUS_MANAGEMENT"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t MultiBlockWrite(
      byte bBlockNr,
      byte bNumBlocks,
      byte[] pBlocks
    ) {
      // pBlocks is passed as is with no length check; the native side is told only bNumBlocks.
      return (Status_t)phalMfp_MultiBlockWrite(
        m_pDataParams,
        bBlockNr,
        bNumBlocks,
        pBlocks
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_MIFARE_PLUS_MANAGEMENT"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t MultiBlockRead(
      byte bBlockNr,
      byte bNumBlocks,
      out byte[] pBlocks
    ) {
      // Sixteen bytes are reserved per requested block; for bNumBlocks 3 this is 48 bytes, and 0
      // gives an empty array.
      pBlocks = new byte[16 * bNumBlocks];

      // The native call fills pBlocks in place through the pinned array.
      return (Status_t)phalMfp_MultiBlockRead(
        m_pDataParams,
        bBlockNr,
        bNumBlocks,
        pBlocks
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_MIFARE_PLUS_CMD"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t Write(
      byte bEncrypted,
      byte bWriteMaced,
      ushort wBlockNr,
      byte bNumBlocks,
      byte[] pBlocks
    ) {
      // The buffer length is not derived here; bNumBlocks is passed separately from pBlocks and
      // the two are not checked against each other.
      return (Status_t)phalMfp_Write(
        m_pDataParams,
        bEncrypted,
        bWriteMaced,
        wBlockNr,
        bNumBlocks,
        pBlocks
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_MIFARE_PLUS_CMD"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t Read(
      byte bEncrypted,
      byte bReadMaced,
      byte bMacOnCmd,
      ushort wBlockNr,
      byte bNumBlocks,
      out byte[] pBlocks
    ) {
      // The buffer gets eight bytes beyond the 16 per block for the native call to write into; for
      // bNumBlocks 2 it is 40 bytes.
      pBlocks = new byte[16 * bNumBlocks + 8];

      // The status is kept in a local so the buffer can be trimmed before returning.
      Status_t status = (Status_t)phalMfp_Read(
        m_pDataParams,
        bEncrypted,
        bReadMaced,
        bMacOnCmd,
        wBlockNr,
        bNumBlocks,
        pBlocks
      );

      // Trims to exactly 16 bytes per block, so for 2 blocks the 40-byte buffer becomes 32 and the
      // last eight bytes are dropped; Resize builds a new array and runs whatever status came
      // back.
      System.Array.Resize<byte>(ref pBlocks, 16 * bNumBlocks);

      // Returns the native status unchanged; the trim above does not depend on it.
      return status;
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t WriteValue(
      byte bEncrypted,
      byte bWriteMaced,
      ushort wBlockNr,
      byte[] pValue,
      byte bAddrData
    ) {
      // pValue is passed as given with no length check, unlike WriteValueDw, which always builds a
      // four-byte buffer.
      return (Status_t)phalMfp_WriteValue(
        m_pDataParams,
        bEncrypted,
        bWriteMaced,
        wBlockNr,
        pValue,
        bAddrData
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t WriteValueDw(
      byte bEncrypted,
      byte bWriteMaced,
      ushort wBlockNr,
      int dwValue,
      byte bAddrData
    ) {
      // Builds the four-byte little-endian buffer the native call expects from the int; 1000
      // becomes E8 03 00 00.
      byte[] value = ConvertIntToByteArray(dwValue);

      // Calls the same native function as WriteValue, so both methods share one code path after
      // conversion.
      return (Status_t)phalMfp_WriteValue(
        m_pDataParams,
        bEncrypted,
        bWriteMaced,
        wBlockNr,
        value,
        bAddrData
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t ReadValue(
      byte bEncrypted,
      byte bReadMaced,
      byte bMacOnCmd,
      ushort wBlockNr,
      out byte[] pValue,
      out byte pAddrData
    ) {
      // Four bytes are reserved for the value, and the native call fills them in place.
      pValue = new byte[4];
      // Out parameters must be assigned before they can be passed by ref; the zero stays if the
      // native call does not write the address byte.
      pAddrData = 0;

      // pAddrData is passed by ref, so the native call writes straight into the caller's out
      // variable.
      return (Status_t)phalMfp_ReadValue(
        m_pDataParams,
        bEncrypted,
        bReadMaced,
        bMacOnCmd,
        wBlockNr,
        pValue,
        ref pAddrData
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t ReadValueDw(
      byte bEncrypted,
      byte bReadMaced,
      byte bMacOnCmd,
      ushort wBlockNr,
      out int dwValue,
      out byte pAddrData
    ) {
      // Set first so dwValue is defined on every path, including a failed status.
      dwValue = 0;

      // Scratch buffer for the raw four bytes; it is not returned to the caller.
      byte[] value = new byte[4];
      // Must be assigned before the by-ref pass below, like in ReadValue.
      pAddrData = 0;

      // Same native read as ReadValue, but into the local buffer so it can be decoded afterwards.
      Status_t wStatus = (Status_t)phalMfp_ReadValue(
        m_pDataParams,
        bEncrypted,
        bReadMaced,
        bMacOnCmd,
        wBlockNr,
        value,
        ref pAddrData
      );

      // The bytes are decoded only when the status equals a default-constructed Status_t; any
      // other status leaves dwValue at 0.
      if(wStatus.Equals(new Status_t())) {
        // Decodes little-endian, so bytes 10 27 00 00 give 10000.
        dwValue = ConvertByteArrayToInt(value);
      }

      // The caller sees the raw native status whether or not dwValue was decoded.
      return wStatus;
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t Increment(
      byte bIncrementMaced,
      ushort wBlockNr,
      byte[] pValue
    ) {
      // pValue goes to the native call as is, with no length check.
      return (Status_t)phalMfp_Increment(
        m_pDataParams,
        bIncrementMaced,
        wBlockNr,
        pValue
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t IncrementDw(
      byte bIncrementMaced,
      ushort wBlockNr,
      int dwValue
    ) {
      // Same little-endian conversion as the other Dw methods; 1 becomes 01 00 00 00.
      byte[] value = ConvertIntToByteArray(dwValue);

      // Shares the native call with Increment after conversion.
      return (Status_t)phalMfp_Increment(
        m_pDataParams,
        bIncrementMaced,
        wBlockNr,
        value
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t Decrement(
      byte bDecrementMaced,
      ushort wBlockNr,
      byte[] pValue
    ) {
      // pValue is passed directly, with its length left to the native side.
      return (Status_t)phalMfp_Decrement(
        m_pDataParams,
        bDecrementMaced,
        wBlockNr,
        pValue
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t DecrementDw(
      byte bDecrementMaced,
      ushort wBlockNr,
      int dwValue
    ) {
      // A negative amount still converts to four bytes; -1 becomes FF FF FF FF.
      byte[] value = ConvertIntToByteArray(dwValue);

      // Same native call as Decrement with the converted buffer.
      return (Status_t)phalMfp_Decrement(
        m_pDataParams,
        bDecrementMaced,
        wBlockNr,
        value
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t IncrementTransfer(
      byte bIncrementTransferMaced,
      ushort wSourceBlockNr,
      ushort wDestinationBlockNr,
      byte[] pValue
    ) {
      // Source and destination block numbers are passed separately, in source-then-destination
      // order as in the import.
      return (Status_t)phalMfp_IncrementTransfer(
        m_pDataParams,
        bIncrementTransferMaced,
        wSourceBlockNr,
        wDestinationBlockNr,
        pValue
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t IncrementTransferDw(
      byte bIncrementTransferMaced,
      ushort wSourceBlockNr,
      ushort wDestinationBlockNr,
      int dwValue
    ) {
      // Converts the amount little-endian, as the other Dw methods do.
      byte[] value = ConvertIntToByteArray(dwValue);

      // Shares the native call with IncrementTransfer.
      return (Status_t)phalMfp_IncrementTransfer(
        m_pDataParams,
        bIncrementTransferMaced,
        wSourceBlockNr,
        wDestinationBlockNr,
        value
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t DecrementTransfer(
      byte bDecrementTransferMaced,
      ushort wSourceBlockNr,
      ushort wDestinationBlockNr,
      byte[] pValue
    ) {
      // Argument order mirrors IncrementTransfer, with source before destination.
      return (Status_t)phalMfp_DecrementTransfer(
        m_pDataParams,
        bDecrementTransferMaced,
        wSourceBlockNr,
        wDestinationBlockNr,
        pValue
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t DecrementTransferDw(
      byte bDecrementTransferMaced,
      ushort wSourceBlockNr,
      ushort wDestinationBlockNr,
      int dwValue
    ) {
      // Four-byte little-endian conversion of the amount.
      byte[] value = ConvertIntToByteArray(dwValue);

      // Shares the native call with DecrementTransfer.
      return (Status_t)phalMfp_DecrementTransfer(
        m_pDataParams,
        bDecrementTransferMaced,
        wSourceBlockNr,
        wDestinationBlockNr,
        value
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t Transfer(
      byte bTransferMaced,
      ushort wBlockNr
    ) {
      // Takes no value buffer; only the MAC flag and block number are sent.
      return (Status_t)phalMfp_Transfer(
        m_pDataParams,
        bTransferMaced,
        wBlockNr
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_VALUE_BLOCKS"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t Restore(
      byte bRestoreMaced,
      ushort wBlockNr
    ) {
      // Like Transfer, it sends only the MAC flag and block number.
      return (Status_t)phalMfp_Restore(
        m_pDataParams,
        bRestoreMaced,
        wBlockNr
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_UTILITY_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t ResetAuth(
    ) {
      // Takes only the data parameter address, so it acts on whatever state the native layer holds
      // for this instance.
      return (Status_t)phalMfp_ResetAuth(
        m_pDataParams
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_UTILITY_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t ResetSecMsgState(
    ) {
      // Also takes only the data parameter address, with no other arguments.
      return (Status_t)phalMfp_ResetSecMsgState(
        m_pDataParams
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_UTILITY_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t ChangeKey(
      byte bChangeKeyMaced,
      ushort wBlockNr,
      ushort wKeyNumber,
      ushort wKeyVersion,
      byte[] pDivInput
    ) {
      // A null pDivInput is sent as a zero length and null pointer; otherwise its length is cast
      // to byte, keeping only the low 8 bits.
      return (Status_t)phalMfp_ChangeKey(
        m_pDataParams,
        bChangeKeyMaced,
        wBlockNr,
        wKeyNumber,
        wKeyVersion,
        (byte)(pDivInput == null ? 0 : pDivInput.Length),
        pDivInput
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_UTILITY_FUNCTION"
    /// <summary>See Native API documentation for details.</summary>
    public Status_t ProximityCheck(
      byte bGenerateRndC,
      byte[] pRndC,
      byte bPps1,
      byte bNumSteps,
      out byte[] pUsedRndRC
    ) {
      // Fourteen bytes are reserved for the used random value, filled in place by the native call;
      // pRndC is passed unchanged and may be null.
      pUsedRndRC = new byte[14];

      // The caller's pRndC is not length-checked here; bGenerateRndC, pRndC and the output go to
      // the native call in import order.
      return (Status_t)phalMfp_ProximityCheck(
        m_pDataParams,
        bGenerateRndC,
        pRndC,
        bPps1,
        bNumSteps,
        pUsedRndRC
      );
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_UTILITY_FUNCTION"
    /// <summary>Converts Int to byte Array</summary>
    protected byte[] ConvertIntToByteArray(
      int dwValue
    ) {
      // Always four bytes, least significant first, matching what ConvertByteArrayToInt reads
      // back.
      byte[] value = new byte[4];

      // The cast keeps only the low 8 bits; for 0x01020304 this stores 04.
      value[0] = (byte)(dwValue);
      // Shifting by 8 brings the next byte down; 0x01020304 gives 03 here.
      value[1] = (byte)(dwValue >> 8);
      // 0x01020304 gives 02 here.
      value[2] = (byte)(dwValue >> 16);
      // The arithmetic shift keeps the sign, but the byte cast drops it, so -1 still gives FF in
      // every position.
      value[3] = (byte)(dwValue >> 24);

      // Round-tripping through ConvertByteArrayToInt returns the original int, negative values
      // included.
      return value;
    }

    /// namespace="BraviNor::alMfP" id="API_CPP_CLI_UTILITY_FUNCTION"
    /// <summary>Converts byte Array to Int</summary>
    protected int ConvertByteArrayToInt(
      byte[] pValue
    ) {
      // pValue must hold at least four bytes, or the indexing below throws
      // IndexOutOfRangeException; extra bytes are ignored.
      int value = 0;

      // The lowest byte comes first, mirroring ConvertIntToByteArray.
      value = pValue[0];
      // Each byte is promoted to int before shifting, so no bits are lost.
      value += pValue[1] << 8;
      // Third byte, shifted into bits 16 to 23.
      value += pValue[2] << 16;
      // A top byte of 0x80 or more lands in the sign bit and makes the result negative; FF FF FF
      // FF sums to 16777215 plus -16777216, which is -1.
      value += pValue[3] << 24;

      // Because the shifted bytes do not overlap, the additions behave like a bitwise OR.
      return value;
    }

    /// <summary>
    /// Used as the first argument of every native call in this class.
    /// </summary>
    public nint m_pDataParams {
      // The address is recomputed on each read instead of being stored.
      get {
        // AddrOfPinnedObject throws InvalidOperationException if the handle was never allocated or
        // is not pinned, so every public method depends on a derived class having set up
        // m_pDataParamsInt first.
        return m_pDataParamsInt.AddrOfPinnedObject();
      }
    }


  }

}
