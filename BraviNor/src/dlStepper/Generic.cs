/*
 * Forwards motion and configuration calls to a native library, passing m_pDataParams and returning
 * the 16-bit result as Status_t. The class keeps no handle field. m_pDataParams is abstract, so
 * each derived class decides how the parameter address is produced and must keep it valid during
 * calls. ClassInterface(AutoDual) makes COM clients see an automatically generated dual interface
 * for this class.
 */
using BraviNor.dlStepper;
using System;
using System.Runtime.InteropServices;

namespace BraviNor.dlStepper
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public abstract class Generic
    {
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlStepper_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);
        public Status_t SetConfig(UInt16 wConfig, UInt16 wValue)
        {
            return (Status_t)phdlStepper_SetConfig(m_pDataParams, wConfig, wValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlStepper_SetConfig32(IntPtr pDataParams, UInt16 wConfig, UInt32 dwValue);
        /// <summary>
        /// The 32-bit counterpart of SetConfig, for values that do not fit in 16 bits, such as
        /// 70000, under the same wConfig identifier scheme.
        /// </summary>
        public Status_t SetConfig32(UInt16 wConfig, UInt32 dwValue)
        {
            return (Status_t)phdlStepper_SetConfig32(m_pDataParams, wConfig, dwValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlStepper_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 pValue);
        /// <summary>
        /// pValue is set to 0 first because an out parameter must be assigned before it can be
        /// passed by ref; if the native side writes nothing, the caller receives 0.
        /// </summary>
        public Status_t GetConfig(UInt16 wConfig, out UInt16 pValue)
        {
            pValue = 0;
            return (Status_t)phdlStepper_GetConfig(m_pDataParams, wConfig, ref pValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlStepper_GetConfig32(IntPtr pDataParams, UInt16 wConfig, ref UInt32 pValue);
        /// <summary>
        /// Same zero-before-ref rule as GetConfig, for a 32-bit value.
        /// </summary>
        public Status_t GetConfig32(UInt16 wConfig, out UInt32 pValue)
        {
            pValue = 0;
            return (Status_t)phdlStepper_GetConfig32(m_pDataParams, wConfig, ref pValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlStepper_MoveSteps(IntPtr pDataParams, UInt16 wSpeed, byte bDirection, UInt32 wSteps, byte bBlocking);
        /// <summary>
        /// All arguments, including bBlocking, pass through unchanged, so whether the call waits
        /// for the move to finish is decided natively.
        /// </summary>
        public Status_t MoveSteps(UInt16 wSpeed, byte bDirection, UInt32 wSteps, byte bBlocking)
        {
            return (Status_t)phdlStepper_MoveSteps(m_pDataParams, wSpeed, bDirection, wSteps, bBlocking);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlStepper_MoveDistance(IntPtr pDataParams, UInt16 wSpeed, byte bDirection, UInt32 wDistance, byte bBlocking);
        public Status_t MoveDistance(UInt16 wSpeed, byte bDirection, UInt32 wDistance, byte bBlocking)
        {
            return (Status_t)phdlStepper_MoveDistance(m_pDataParams, wSpeed, bDirection, wDistance, bBlocking);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlStepper_GoToPosition(IntPtr pDataParams, UInt16 wSpeed, UInt32 wPosition, byte bBlocking);
        /// <summary>
        /// The target position is forwarded unchanged with no managed range check.
        /// </summary>
        public Status_t GoToPosition(UInt16 wSpeed, UInt32 wPosition, byte bBlocking)
        {
            return (Status_t)phdlStepper_GoToPosition(m_pDataParams, wSpeed, wPosition, bBlocking);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phdlStepper_Initialize(IntPtr pDataParams);
        public Status_t Initialize()
        {
            return (Status_t)phdlStepper_Initialize(m_pDataParams);
        }

        /// <summary>
        /// Read once per wrapper call; the returned address must stay valid for the duration of
        /// each native call.
        /// </summary>
        public abstract IntPtr m_pDataParams
        {
            get;
        }
    }
}
