using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 424 DNA "CMAC Verification" pages: the 413 DNA page's verification in EV2 or LRP
    /// mode; a hardware key takes the RAM key the session key is derived into.
    /// </summary>
    public class NTAG424DNACMACVerificationModel : NTAG413DNACMACVerificationModel, INTAG424DNACMACVerificationModel
    {
        private bool? m_IsLRPMode = false;
        private KeyValuePair<string, byte> m_SelectedRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
        private KeyValuePair<string, byte> m_SelectedRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();

        public NTAG424DNACMACVerificationModel(IUnityContainer container)
            : base("CMAC Verification ", "NTAG424DNA Calculate MACSDM", container)
        {
        }

        public bool? IsLRPMode
        {
            get { return m_IsLRPMode; }
            set { m_IsLRPMode = value; Notify("IsLRPMode"); }
        }

        public KeyValuePair<string, byte> SelectedRamKeyNumber
        {
            get { return m_SelectedRamKeyNumber; }
            set { m_SelectedRamKeyNumber = value; Notify("SelectedRamKeyNumber"); }
        }

        public KeyValuePair<string, byte> SelectedRamKeyVersion
        {
            get { return m_SelectedRamKeyVersion; }
            set { m_SelectedRamKeyVersion = value; Notify("SelectedRamKeyVersion"); }
        }

        /// <summary>
        /// The 424 DNA command takes the counter in the card's order, least significant byte first.
        /// </summary>
        protected override byte[] CounterArgument(byte[] mostSignificantFirst)
        {
            return mostSignificantFirst.Reverse().ToArray();
        }

        protected override void AddArguments(Ntagi2cData inputData)
        {
            inputData.ArgumentMap.Add("AuthMode", new List<object>() { (ushort)(IsLRPMode == true ? 1 : 0), typeof(ushort) });
            inputData.ArgumentMap.Add("SDMFileReadRamKeyNum", new List<object>() { SelectedRamKeyNumber.Value, typeof(byte) });
            inputData.ArgumentMap.Add("SDMFileReadRamKeyVersion", new List<object>() { SelectedRamKeyVersion.Value, typeof(byte) });
        }
    }
}
