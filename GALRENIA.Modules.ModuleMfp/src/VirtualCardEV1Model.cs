/*
 * Builds the argument map for the EV1 proximity check from the page's current selections and hands
 * it to the provider under the command name "Proximity Check EV1 ". Each entry pairs a value with
 * its type, so the receiving side can read the value back as that type. The selected key is turned
 * into its number, version, type name and bytes through KeyNumber, KeyVersion, KeyType and
 * KeyBytes.
 */
using System.Collections.Generic;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Model of the MFP EV1 Virtual Card page (a Lite page, shown with the Virtual Card view): the
    /// EV1 proximity check with its key.
    /// </summary>
    public class VirtualCardEV1Model : VirtualCardModel, IVirtualCardEV1Model
    {
        public VirtualCardEV1Model(IUnityContainer container)
            : base("Virtual Card ", container)
        {
        }

        protected override void ProximityCheck()
        {
            var data = new MfpData();
            // True whenever a proximity key is selected, and false when none is.
            data.ArgumentMap.Add("UseSWKeystore", new List<object> { SelectedProximityKey != null, typeof(bool) });
            // Sent as a byte flag: 1 only when GenerateRndC is true, and 0 in every other case.
            data.ArgumentMap.Add("GenerateRndC", new List<object> { GenerateRndC == true ? (byte)1 : (byte)0, typeof(byte) });
            data.ArgumentMap.Add("RndC", new List<object> { SelectedRndC.StringToByteArray(MaskType.HexString), typeof(byte[]) });
            // byte.Parse throws when the iteration text is not a whole number from 0 to 255, for
            // example "256" or "abc".
            data.ArgumentMap.Add("NumSteps", new List<object> { byte.Parse(SelectedIterationsPC), typeof(byte) });
            data.ArgumentMap.Add("ProxKeyNo", new List<object> { (ushort)KeyNumber(SelectedProximityKey), typeof(ushort) });
            data.ArgumentMap.Add("ProxKeyVersion", new List<object> { (ushort)KeyVersion(SelectedProximityKey), typeof(ushort) });
            // Option and Pps1 are always sent as zero; no page setting changes them.
            data.ArgumentMap.Add("Option", new List<object> { (byte)0x00, typeof(byte) });
            data.ArgumentMap.Add("Pps1", new List<object> { (byte)0x00, typeof(byte) });
            data.ArgumentMap.Add("KeyType", new List<object> { KeyType(SelectedProximityKey), typeof(string) });
            data.ArgumentMap.Add("ProxKey", new List<object> { KeyBytes(SelectedProximityKey), typeof(byte[]) });
            m_provider.ExecuteMfpCommand("Proximity Check EV1 ", data);
        }
    }
}
