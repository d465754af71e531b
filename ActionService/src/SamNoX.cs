/*
 * Opens and closes a combined setup of one SAM reader with one or more non-X contactless readers,
 * by driving the shared NoSam and SamX stacks in turn. Opening starts the non-X side first, with a
 * "NonX" flag added to its arguments. If that open fails, the SAM is left unopened. If the SAM
 * open throws NoAntennaException, the non-X side is closed again. Closing runs the SAM side first
 * and then the non-X side, and both results come back as one pair.
 */
using System.Collections.Generic;
using BraviNor;
using BraviNor.CryptoRng;
using BraviNor.CryptoSym;
using BraviNor.KeyStore;
using BraviNor.Bal;
using BraviNor.Hal;
using BraviNor.alMful;
using BraviNor.alMfc;
using BraviNor.alMfdf;
using BraviNor.alMfdfEv2;
using BraviNor.alMfdfLight;
using BraviNor.alMfpEv1;
using BraviNor.alVca;
using BraviNor.palMifare;
using GALRENIA.Log;

namespace ActionService
{
    /// <summary>
    /// Sam mode reader stack
    /// </summary>
    public class SamNoX : ISamNonXReaderStack
    {
        /// <summary>
        /// Single Sam and 1 or multiple NonX readers (provided configured for non contact use)
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public KeyValuePair<SamData, RwdData> OpenReader(KeyValuePair<SamData, RwdData> data)
        {
            SamData samData;
            RwdData nonXData;

            var samReader = data.Key;
            var rwdData = data.Value;
            //Open NonX reader(s)
            samData = new SamData();
            nonXData = new RwdData();

            // The "NonX" entry carries the value true together with its type.
            rwdData.ArgumentMap.Add("NonX", new List<object> { true, typeof(bool) });
            nonXData = m_NoSam.OpenReader(rwdData);

            // If the non-X open fails, a fresh SamData is returned next to the error and the SAM
            // side is never opened.
            if (nonXData.Status == -1)
            {
                return new KeyValuePair<SamData, RwdData>(samData, nonXData);
            }

            //Open Sam reader
            samReader.ArgumentMap.Add("NonX", new List<object> { true, typeof(bool) });
            try
            {
                samData = m_SamX.OpenReader(samReader);
                CommObjects.Instance.m_samX_Pegoda2 = false;
            }
            catch(NoAntennaException e)
            {
                m_NoSam.CloseReader(rwdData);
                nonXData.ErrorMessage = e.Message;
                nonXData.Status = -1;
                samData.ErrorMessage = e.Message;
                samData.Status = -1;
                return new KeyValuePair<SamData, RwdData>(samData, nonXData);
            }

            if (samData.Status == -1)
            {
                return new KeyValuePair<SamData, RwdData>(samData, nonXData);
            }

            // Reached only when both sides opened; this re-initialises this class's own key store
            // with 65535 as its last argument.
            m_keystoreSw.Init(256, 3, 65535);

            return new KeyValuePair<SamData, RwdData>(samData, nonXData);
        }

        /// <summary>
        /// Close sam reader(s)
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public KeyValuePair<SamData, RwdData> CloseReader(KeyValuePair<SamData, RwdData> data)
        {
            SamData samData;
            RwdData nonXData;
            var samReader = data.Key;
            var rwdData = data.Value;
            //Close Sam reader(s)
            samData = new SamData();
            // The SAM side closes first, the reverse of the open order; the non-X side is closed
            // whatever the SAM result.
            samData = m_SamX.CloseReader(samReader);

            //Close NonX reader(s)
            nonXData = new RwdData();
            nonXData = m_NoSam.CloseReader(rwdData);

            return new KeyValuePair<SamData, RwdData>(samData, nonXData);
        }

        /// <summary>
        /// Both stacks are read from the shared CommObjects singleton when a SamNoX is constructed.
        /// </summary>
        SamX m_SamX = CommObjects.Instance.SamX;
        NoSam m_NoSam = CommObjects.Instance.NoSam;
        private readonly BraviNor.KeyStore.Sw m_keystoreSw = new BraviNor.KeyStore.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptRng = new BraviNor.CryptoSym.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptPPEnc = new BraviNor.CryptoSym.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptPPMac = new BraviNor.CryptoSym.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptPPDiv = new BraviNor.CryptoSym.Sw();
        private readonly BraviNor.CryptoRng.Sw m_cryptPPRng = new BraviNor.CryptoRng.Sw();
        private readonly BraviNor.CryptoRng.Sw m_cryptICODERng = new BraviNor.CryptoRng.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptICODEEnc = new BraviNor.CryptoSym.Sw();
        private readonly BraviNor.CryptoSym.Sw m_cryptoSymRng = new BraviNor.CryptoSym.Sw();
    }
}
