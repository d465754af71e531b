/*!
 * \addtogroup alp40 ALP40 Library
 * \weakgroup alp40cmdpub
 * @{ */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alP40CmdPub {
    /// <summary>
    /// <para>
    /// This is the base abstract class for a collection of functions used to perform things on the chip during several different stages of it's lifetime.  Commands are prepended with general names to help the user determine the order and manner in which to use the commands.  <i>MaintainanceReqa</i> refers to commands that can be used in any stage of the chip's life cycle.
    /// </para>
    /// </summary>
    public abstract class Generic {
        /// <summary>
        /// This is subtracted from every current-lifecycle argument before it reaches the native
        /// side. For example, 3 becomes 0 and 5 becomes 2. A value below 3 wraps when cast to byte,
        /// so 2 becomes 255.
        /// </summary>
        protected const byte AppMgmtLifecycle = 0x03;

        /// <summary>
        /// The member variable storing the unmanaged dataparams.
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        /// <summary>
        /// The property to get the unmanaged dataparams.
        /// </summary>
        public IntPtr m_pDataParams {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_GetVersion(IntPtr pDataParams, byte bLifeCycleId, ref VersionInfo.VersionInfo_t pVersionData);

        /// <summary>
        /// This command allows for the retrieval of the chip's version information.  Version information can be retreived in all stages of the application's lifecycle.
        /// </summary>
        /// <param name="bLc">The current lifecycle stage.  This may be Rom, Loader, or Application.</param>
        /// <param name="Ver">An output parameter returned from the function.  This is the actual version information.</param>
        /// <returns>Status</returns>
        public Status_t GetVersion(int bLc, out VersionInfo Ver) {
            // Ver is always non-null, even when the call fails. vi starts zeroed, so fields the
            // native call did not write remain 0.
            Ver = new VersionInfo();
            Status_t wStatus;
            VersionInfo.VersionInfo_t vi = new VersionInfo.VersionInfo_t();
            // The lifecycle is shifted by AppMgmtLifecycle before the call.
            wStatus = (Status_t)phalP40CmdPub_GetVersion(m_pDataParams, (byte)(bLc - AppMgmtLifecycle), ref vi);
            Ver.Data = vi;
            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_DownloadCode(IntPtr pDataParams, ushort wAddr, byte[] pCode, ushort wCodeLength);

        /// <summary>
        /// Download loader code, verify it's integrity and switch to loader - only possible in RomId Lifecycle.
        /// </summary>
        /// <param name="wAddr">Address</param>
        /// <param name="pCode">Code</param>
        /// <returns></returns>
        public Status_t DownloadCode(int wAddr, byte[] pCode) {
            // pCode must not be null. Its length and wAddr are cast to ushort, as in the other
            // Download methods.
            return (Status_t)phalP40CmdPub_DownloadCode(m_pDataParams, (ushort)wAddr, pCode, (ushort)pCode.Length);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_DownloadConst(IntPtr pDataParams, ushort wAddr, byte[] pConst, ushort wConstLength);

        /// <summary>
        /// Download const and verify it's integrity only possible in Loader and Application Lifecycle.
        /// </summary>
        /// <param name="wAddr">Address</param>
        /// <param name="pConst">Const data to download into chip</param>
        /// <returns></returns>
        public Status_t DownloadConst(int wAddr, byte[] pConst) {
            return (Status_t)phalP40CmdPub_DownloadConst(m_pDataParams, (ushort)wAddr, pConst, (ushort)pConst.Length);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_DownloadEE(IntPtr pDataParams, ushort wAddr, byte[] pEEData, ushort wEEDataLength);

        /// <summary>
        /// Download EEPROM data - only possible in Loader and Application Lifecycle.
        /// </summary>
        /// <param name="wAddr">Address</param>
        /// <param name="pEEData">EEPROM data to download into Chip</param>
        /// <returns></returns>
        public Status_t DownloadEE(int wAddr, byte[] pEEData) {
            return (Status_t)phalP40CmdPub_DownloadEE(m_pDataParams, (ushort)wAddr, pEEData, (ushort)pEEData.Length);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_DownloadPatch(IntPtr pDataParams, byte bPatchNr, ushort wPatchAddress, byte[] pPatch, ushort wPatchLength);

        /// <summary>
        /// Download Patch - only possible in Loader Lifecycle.
        /// </summary>
        /// <param name="bPatchNr">Nr</param>
        /// <param name="wPatchAddress">Address</param>
        /// <param name="pPatch">Patch</param>
        /// <returns></returns>
        public Status_t DownloadPatch(int bPatchNr, int wPatchAddress, byte[] pPatch) {
            // bPatchNr is cast to byte, so only 0..255 is sent unchanged.
            return (Status_t)phalP40CmdPub_DownloadPatch(m_pDataParams, (byte)bPatchNr, (ushort)wPatchAddress, pPatch, (ushort)pPatch.Length);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_DownloadFlash(IntPtr pDataParams, ushort wAddr, byte[] pFlashData, ushort wFlashDataLength);

        /// <summary>
        /// Download FlashData - only possible in Application Lifecycle.
        /// </summary>
        /// <param name="wAddr">Address</param>
        /// <param name="pFlashData">Flash Data</param>
        /// <returns></returns>
        public Status_t DownloadFlash(int wAddr, byte[] pFlashData) {
            return (Status_t)phalP40CmdPub_DownloadFlash(m_pDataParams, (ushort)wAddr, pFlashData, (ushort)pFlashData.Length);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_LockApplication(IntPtr pDataParams);

        /// <summary>
        /// Verify Const and Code intergity, link Apps and Abort Flashing
        /// </summary>
        /// <returns></returns>
        public Status_t LockApplication() {
            return (Status_t)phalP40CmdPub_LockApplication(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_FormatApplication(IntPtr pDataParams, byte bApplicationId);

        /// <summary>
        /// Format application
        /// </summary>
        /// <param name="bApplicationId"></param>
        /// <returns></returns>
        public Status_t FormatApplication(int bApplicationId) {
            return (Status_t)phalP40CmdPub_FormatApplication(m_pDataParams, (byte)bApplicationId);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_SwitchLifeCycle(IntPtr pDataParams, byte bLifeCycleId, byte bLcType);

        /// <summary>
        /// Switch Lifecycle from current to target
        /// </summary>
        /// <param name="bLcCurrent"></param>
        /// <param name="bLcTo"></param>
        /// <returns></returns>
        public Status_t SwitchLifeCycle(int bLcCurrent, int bLcTo) {
            // Only the current lifecycle is shifted by AppMgmtLifecycle. The target bLcTo is sent
            // as given.
            return (Status_t)phalP40CmdPub_SwitchLifeCycle(m_pDataParams, (byte)(bLcCurrent - AppMgmtLifecycle), (byte)bLcTo);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_ExecuteTrapdoor(IntPtr pDataParams, byte bLifeCycleId);

        /// <summary>
        /// Execute the trapdoor during the specified lifecycle.
        /// </summary>
        /// <param name="bLcCurrent">Lifecycle enum for current life cycle.</param>
        /// <returns>Trapdoor execution success / failure</returns>
        public Status_t ExecuteTrapdoor(int bLcCurrent) {
            // The lifecycle is shifted by AppMgmtLifecycle.
            return (Status_t)phalP40CmdPub_ExecuteTrapdoor(m_pDataParams, (byte)(bLcCurrent - AppMgmtLifecycle));
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_SetConfiguration(IntPtr pDataParams, byte bDisableCmdTestFuse, byte bDisableTPTestFuse, byte bUseExtendedConfig,
                                            ushort wApp1CodeSize, ushort wApp1ConstSize, ushort wApp2CodeSize, ushort wApp2ConstSize, ushort wCommBufferSize,
                                            byte bNumKeys, byte bDefaultApp
        );

        /// <summary>
        /// Overwrite configuration
        /// </summary>
        /// <param name="bDisableCmdTestFuse"></param>
        /// <param name="bDisableTPTestFuse"></param>
        /// <param name="bUseExtendedConfig"></param>
        /// <param name="wApp1CodeSize"></param>
        /// <param name="wApp1ConstSize"></param>
        /// <param name="wApp2CodeSize"></param>
        /// <param name="wApp2ConstSize"></param>
        /// <param name="wCommBufferSize"></param>
        /// <param name="bNumKeys"></param>
        /// <param name="bDefaultApp"></param>
        /// <returns></returns>
        public Status_t SetConfiguration(
            int bDisableCmdTestFuse,
            int bDisableTPTestFuse,
            int bUseExtendedConfig,
            int wApp1CodeSize,
            int wApp1ConstSize,
            int wApp2CodeSize,
            int wApp2ConstSize,
            int wCommBufferSize,
            int bNumKeys,
            int bDefaultApp
        ) {
            // Every argument is narrowed to byte or ushort, so out-of-range ints wrap. For
            // example, a code size of 70000 is sent as 4464.
            return (Status_t)phalP40CmdPub_SetConfiguration(m_pDataParams, (byte)bDisableCmdTestFuse, (byte)bDisableTPTestFuse, (byte)bUseExtendedConfig,
                          (ushort)wApp1CodeSize, (ushort)wApp1ConstSize, (ushort)wApp2CodeSize, (ushort)wApp2ConstSize, (ushort)wCommBufferSize,
                          (byte)bNumKeys, (byte)bDefaultApp);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_GetConfiguration(IntPtr pDataParams, ref byte pDisableCmdTestFuse, ref byte pDisableTPTestFuse,
                                          ref ushort pApp1CodeSize, ref ushort pApp1ConstSize, ref ushort pApp2CodeSize, ref ushort pApp2ConstSize, ref ushort pCommBufferSize,
                                          ref byte pNumKeys, ref byte pDefaultApp);

        /// <summary>
        /// Get Configuration - Only possible in Loader Lifecycle
        /// </summary>
        /// <param name="pDisableCmdTestFuse"></param>
        /// <param name="pDisableTPTestFuse"></param>
        /// <param name="pApp1CodeSize"></param>
        /// <param name="pApp1ConstSize"></param>
        /// <param name="pApp2CodeSize"></param>
        /// <param name="pApp2ConstSize"></param>
        /// <param name="pCommBufferSize"></param>
        /// <param name="pNumKeys"></param>
        /// <param name="pDefaultApp"></param>
        /// <returns></returns>
        public Status_t GetConfiguration(
            out byte pDisableCmdTestFuse,
            out byte pDisableTPTestFuse,
            out ushort pApp1CodeSize,
            out ushort pApp1ConstSize,
            out ushort pApp2CodeSize,
            out ushort pApp2ConstSize,
            out ushort pCommBufferSize,
            out byte pNumKeys,
            out byte pDefaultApp
        ) {
            // The outputs are zeroed because ref arguments must be definitely assigned before the
            // call.
            pDisableCmdTestFuse = 0;
            pDisableTPTestFuse = 0;
            pApp1CodeSize = 0;
            pApp1ConstSize = 0;
            pApp2CodeSize = 0;
            pApp2ConstSize = 0;
            pCommBufferSize = 0;
            pNumKeys = 0;
            pDefaultApp = 0;
            return (Status_t)phalP40CmdPub_GetConfiguration(m_pDataParams, ref pDisableCmdTestFuse, ref pDisableTPTestFuse, ref pApp1CodeSize, ref pApp1ConstSize,
                                                            ref pApp2CodeSize, ref pApp2ConstSize, ref pCommBufferSize, ref pNumKeys, ref pDefaultApp);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_FastTest(IntPtr pDataParams, byte bLifeCycleId, byte bFastTestType);

        /// <summary>
        /// Execute Fast Test
        /// </summary>
        /// <param name="bLcCurrent"></param>
        /// <param name="bFastTestType"></param>
        /// <returns></returns>
        public Status_t FastTest(int bLcCurrent, int bFastTestType) {
            // The lifecycle is shifted by AppMgmtLifecycle. The test type is sent as a byte.
            return (Status_t)phalP40CmdPub_FastTest(m_pDataParams, (byte)(bLcCurrent - AppMgmtLifecycle), (byte)bFastTestType);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_GetChallenge(IntPtr pDataParams, byte bLifeCycleId, byte bChallengeLen, byte[] pChallenge);

        /// <summary>
        /// Get (random) Challenge - only possible in Loader and Application Lifecycle.
        /// </summary>
        /// <param name="bLcCurrent"></param>
        /// <param name="bLen"></param>
        /// <param name="pOut"></param>
        /// <returns></returns>
        public Status_t GetChallenge(int bLcCurrent, int bLen, out byte[] pOut) {
            Status_t wStatus;
            // The buffer holds bLen bytes, but the length sent is (byte)bLen. For example, 256 is
            // sent as 0.
            byte[] pChallenge = new byte[bLen];
            wStatus = (Status_t)phalP40CmdPub_GetChallenge(m_pDataParams, (byte)(bLcCurrent - AppMgmtLifecycle), (byte)bLen, pChallenge);
            // On any status other than success the caller gets an empty array, never a partly
            // written buffer.
            if (!wStatus.Equals(Error_Gen.SUCCESS)) {
                pOut = new byte[0];
            } else {
                pOut = pChallenge;
            }
            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_ExternalAuthenticate(IntPtr pDataParams, byte bLifeCycleId, byte bCryptoMethod, byte bKeyId, byte[] pEdata, byte bEdataLen);

        /// <summary>
        /// Perform external Authentication - only possible in Loader and Application Lifecycle.
        /// </summary>
        /// <param name="bLcCurrent"></param>
        /// <param name="bCryptoMethod"></param>
        /// <param name="bKeyId"></param>
        /// <param name="pEdata"></param>
        /// <returns></returns>
        public Status_t ExternalAuthenticate(int bLcCurrent, int bCryptoMethod, int bKeyId, byte[] pEdata) {
            // pEdata must not be null, and its length is sent as a byte. The lifecycle is shifted
            // by AppMgmtLifecycle.
            Status_t wStatus = (Status_t)phalP40CmdPub_ExternalAuthenticate(m_pDataParams, (byte)(bLcCurrent - AppMgmtLifecycle), (byte)bCryptoMethod, (byte)bKeyId, pEdata, (byte)pEdata.Length);
            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_InternalAuthenticate(IntPtr pDataParams, byte bLifeCycleId, byte bCryptoMethod, byte bKeyId, byte[] pEdata, byte bEdataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_Authenticate(IntPtr pDataParams, byte bLifeCycleId, byte bKeyId, ushort wKeyNumber, ushort wKeyVersion);

        /// <summary>
        /// Authenticate against a key with specified keyId.
        /// </summary>
        /// <param name="bLcCurrent">The current Lifecycle</param>
        /// <param name="bKeyId">The key to check</param>
        /// <param name="wKeyNumber"></param>
        /// <param name="wKeyVersion"></param>
        /// <returns></returns>
        public Status_t Authenticate(int bLcCurrent, int bKeyId, int wKeyNumber, int wKeyVersion) {
            // The lifecycle is shifted by AppMgmtLifecycle. The key number and key version are
            // sent as ushort.
            return (Status_t)phalP40CmdPub_Authenticate(m_pDataParams, (byte)(bLcCurrent - AppMgmtLifecycle), (byte)bKeyId, (ushort)wKeyNumber, (ushort)wKeyVersion);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalP40CmdPub_MaintainanceReqa(IntPtr pDataParams);

        /// <summary>
        /// Like normal REQA but command is available in all Lifecycles.
        /// </summary>
        /// <returns></returns>
        public Status_t MaintainanceReqa() {
            return (Status_t)phalP40CmdPub_MaintainanceReqa(m_pDataParams);
        }
    }
}

/*! @} */
