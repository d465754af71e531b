/*
 * Exposes eight version strings of the unit, each read anew on every get from its own field of the
 * first entry of the parameter array and turned into text by ByteArrayToString with
 * GET_UNIT_INFO_BUFFER_SIZE as the length, so a value shows whatever that field holds at the
 * moment of the call.
 */
using System;

namespace BraviNor.Bal
{
    /// <summary>
    /// The unit information strings of the parameter block, as VersionString lists them.
    /// </summary>
    public partial class Ps6000Usb
    {
        /// <summary>
        /// The other seven getters differ from this one only in the field they read, so a change to
        /// how a string is read has to be made in all eight.
        /// </summary>
        public unsafe string DriverVersion
        {
            get { DataParams_t dataParams = m_DataParamsInt[0]; return ByteArrayToString(dataParams.pDriverVersion, GET_UNIT_INFO_BUFFER_SIZE); }
        }

        public unsafe string USBVersion
        {
            get { DataParams_t dataParams = m_DataParamsInt[0]; return ByteArrayToString(dataParams.pUSBVersion, GET_UNIT_INFO_BUFFER_SIZE); }
        }

        public unsafe string HardwareVersion
        {
            get { DataParams_t dataParams = m_DataParamsInt[0]; return ByteArrayToString(dataParams.pHardwareVersion, GET_UNIT_INFO_BUFFER_SIZE); }
        }

        public unsafe string KernelVersion
        {
            get { DataParams_t dataParams = m_DataParamsInt[0]; return ByteArrayToString(dataParams.pKernelVersion, GET_UNIT_INFO_BUFFER_SIZE); }
        }

        public unsafe string DigitalHardwareVersion
        {
            get { DataParams_t dataParams = m_DataParamsInt[0]; return ByteArrayToString(dataParams.pDigitalHardwareVersion, GET_UNIT_INFO_BUFFER_SIZE); }
        }

        public unsafe string AnalogueHardwareVersion
        {
            get { DataParams_t dataParams = m_DataParamsInt[0]; return ByteArrayToString(dataParams.pAnalogueHardwareVersion, GET_UNIT_INFO_BUFFER_SIZE); }
        }

        public unsafe string FirmwareVersion1
        {
            get { DataParams_t dataParams = m_DataParamsInt[0]; return ByteArrayToString(dataParams.pFirmwareVersion1, GET_UNIT_INFO_BUFFER_SIZE); }
        }

        public unsafe string FirmwareVersion2
        {
            get { DataParams_t dataParams = m_DataParamsInt[0]; return ByteArrayToString(dataParams.pFirmwareVersion2, GET_UNIT_INFO_BUFFER_SIZE); }
        }
    }
}
