using System;
using System.Reflection;

namespace BraviNor
{
    /// <summary>
    /// Status word of every reader library call: the component code (Error_CompCode) in the high
    /// byte and the error code in the low byte. A default Status_t (0x0000) means success.
    /// </summary>
    public class Status_t
    {
        #region Globals

        /// <summary>
        /// The 16-bit status word as the native call returned it.
        /// </summary>
        private UInt16 m_wStatus;

        #endregion

        #region Constructors

        public Status_t()
        {
        }

        /// <summary>
        /// Builds the status from a status word, e.g. (pData[0] &lt;&lt; 8) | pData[1] of a log entry.
        /// </summary>
        public Status_t(int wStatus)
        {
            m_wStatus = (UInt16)wStatus;
        }

        public Status_t(Error_CompCode wComp, Error_Param wError) : this(((int)wComp << 8) | (int)wError)
        {
        }

        public Status_t(Error_CompCode wComp, Error_Gen wError) : this(((int)wComp << 8) | (int)wError)
        {
        }

        public static explicit operator Status_t(UInt16 wStatus)
        {
            return new Status_t(wStatus);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The error part (low byte) of the status.
        /// </summary>
        public Error_Gen Error
        {
            get { return (Error_Gen)(m_wStatus & 0xFF); }
        }

        /// <summary>
        /// Compares the error part only, so success or chaining from any component matches.
        /// </summary>
        public bool Equals(Error_Gen wError)
        {
            return Error == wError;
        }

        /// <summary>
        /// Compares the whole status with the component and the error of any error enum.
        /// </summary>
        public bool Equals<T>(Error_CompCode wComp, T wError) where T : struct, Enum
        {
            return m_wStatus == (((int)wComp << 8) | Convert.ToInt32(wError));
        }

        /// <summary>
        /// A Status_t or a number compares the whole status; an error enum compares the error part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Status_t)
                return ((Status_t)obj).m_wStatus == m_wStatus;
            if (obj is Enum)
                return (m_wStatus & 0xFF) == Convert.ToInt32(obj);
            if (obj is IConvertible)
                return m_wStatus == Convert.ToInt32(obj);
            return false;
        }

        public override int GetHashCode()
        {
            return m_wStatus;
        }

        public static bool operator ==(Status_t a, Status_t b)
        {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null);
            return a.Equals((object)b);
        }

        public static bool operator !=(Status_t a, Status_t b)
        {
            return !(a == b);
        }

        /// <summary>
        /// "COMP,ERROR" with the enum names, e.g. "HAL,SUCCESS_INCOMPLETE_BYTE"; 0x0000 is "SUCCESS".
        /// A number without a name is written in hex.
        /// </summary>
        public override string ToString()
        {
            if (m_wStatus == 0)
                return GetName(typeof(Error_Gen), 0);
            string sError = GetName(typeof(Error_Param), m_wStatus & 0xFF);
            if (sError == null)
                sError = GetName(typeof(Error_Gen), m_wStatus & 0xFF);
            string sComp = GetName(typeof(Error_CompCode), m_wStatus >> 8);
            return (sComp ?? ("0x" + (m_wStatus >> 8).ToString("X2"))) + "," +
                (sError ?? ("0x" + (m_wStatus & 0xFF).ToString("X2")));
        }

        /// <summary>
        /// The first declared member of the enum with this value: aliases print one name.
        /// </summary>
        private static string GetName(Type tEnum, int wValue)
        {
            foreach (FieldInfo field in tEnum.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Convert.ToInt32(field.GetValue(null)) == wValue)
                    return field.Name;
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Component part (high byte) of a Status_t. Names that stand for the same component share
    /// its value; the first name of a value is the one Status_t.ToString prints.
    /// </summary>
    public enum Error_CompCode : byte
    {
        CC_NONE = 0x00,
        ERR_COMPCODE_SUCCESS = 0x00,
        BAL = 0x01,
        STATUS_CODE_1 = 0x01,
        HAL = 0x02,
        PARAMETER = 0x02,
        PARAMETER_ERROR = 0x02,
        COMPLETION_ERROR = 0x02,
        NX_COMP_ERROR = 0x02,
        Error = 0x02,
        PAL_MIFARE = 0x03,
        PERSISTENT = 0x03,
        PROCTOCOL_ERROR = 0x04,
        rdlSli15693_ERR = 0x04,
        ERR_PROTOCOL = 0x05,
        WRONG_STATE = 0x06,
        alMfdfComponent = 0x07,
        NX_COMP_IRRECOVERABLE_ERROR = 0x08,
        rdlLib_ERR = 0x09,
        PH_COMP_AL_NFCFORUM = 0x0A
    }

    /// <summary>
    /// Generic error part (low byte) of a Status_t: the success codes.
    /// </summary>
    public enum Error_Gen : byte
    {
        SUCCESS = 0x00,
        Success = 0x00,
        OK = 0x00,
        OPERATION_OK = 0x00,
        STATUS_SUCCESS = 0x00,
        NX_STATUS_SUCCESS = 0x00,
        ERR_NONE = 0x00,
        ERR_GENERIC_NO_ERROR = 0x00,
        PH_ERR_SUCCESS = 0x00,
        /// <summary>The component that serves the HAL timing (cast to Error_CompCode).</summary>
        ComServerErr = 0x02,
        SUCCESS_CHAINING = 0x71,
        E_MFX_MORE_DATA = 0x71,
        MemoryErr = 0x71,
        NX_STATUS_EEPROM_SIGN_ERR = 0x71,
        E_MFX_MORE_FRAGMENTS = 0x72,
        SUCCESS_INCOMPLETE_BYTE = 0x73
    }

    /// <summary>
    /// Error part (low byte) of a Status_t below the component specific codes (0x80 and up).
    /// </summary>
    public enum Error_Param : byte
    {
        PARAM_ISO18000_ERR_NO_TAGFOUND = 0x01,
        /// <summary>More than one card answered (a collision).</summary>
        MORE_THAN_ONE_TAG_DETECTED = 0x02,
        UNEXPECTED_RESPONSE = 0x02,
        PARAM_ISO18000_ERR_COLLISION = 0x02,
        RESPONSE_BUFFER_OVERFLOW = 0x03,
        STAY_QUIET_MODE_NOT_SUPPORTED = 0x03,
        PROTOCOL_ERROR = 0x04,
        INTERFACE_ERROR = 0x05,
        WRONG_STATE_MFPLUS = 0x06,
        INVALID_DATA_PARAMS = 0x20,
        INVALID_PARAMETER = 0x21,
        /// <summary>A value, such as the microsecond timer, does not fit: read it in milliseconds.</summary>
        PARAMETER_OVERFLOW = 0x22,
        UNSUPPORTED_PARAMETER = 0x22,
        TIMEOUT = 0x22,
        NX_E_PARAMETER_RANGE = 0x22
    }

    /// <summary>
    /// Error part of the HAL timing component (Error_Gen.ComServerErr).
    /// </summary>
    public enum Error_ComSrv : byte
    {
        CommandNotExecuted = Error_Param.PARAMETER_OVERFLOW
    }

    public enum PH_ERR : byte
    {
        SUCCESS = Error_Gen.SUCCESS
    }

    namespace Comp
    {
        public enum Error : byte
        {
            SUCCESS = Error_Gen.SUCCESS
        }
    }
}
