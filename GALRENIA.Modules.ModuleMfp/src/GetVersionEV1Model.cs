/*
 * Sends a "GetVersion EV1" request through the Mfp provider and turns the returned bytes into a
 * tab-aligned text report, exposed through the TxtVersionInfo property. The command is created on
 * first access and is enabled while m_provider.CanExecuteMfpPCSCCommand returns true. Its handler
 * queues the work on the dispatcher. The response is read as seven hardware bytes, then seven
 * software bytes, then a UID, a five-byte batch number, a week and a year. The UID's length comes
 * from SelectedUid on the separately resolved "Provider" instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Resources;


namespace GALRENIA.Modules.ModuleMfp
{

    public class GetVersionEV1Model : BaseModel, IGetVersionEV1Model
    {
        /// <summary>
        /// Resolved once under the name "Mfp Provider". It is typed with the IProvider of this
        /// module's own namespace, which is distinct from the ISO layers IProvider resolved in the
        /// handler.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private string m_TxtVersionInfo = string.Empty;
        private RelayCommand m_Cmd_GetVersion;

        public byte[] UID;
        
        public GetVersionEV1Model(IUnityContainer container)
            : base("Get Version", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");
        }

        public string TxtVersionInfo
        {
            get
            {
                return m_TxtVersionInfo;
            }
            set
            {
                m_TxtVersionInfo = value;
                // Raises the change notification so that bound views show the new report text.
                Notify("TxtVersionInfo");
            }
        }

        public ICommand Cmd_GetVersion
        {
            get
            {
                // Creates the RelayCommand on the first read and returns that same instance on
                // every later read.
                return m_Cmd_GetVersion ?? (m_Cmd_GetVersion = new RelayCommand(ExecuteCmd_GetVersionCommand, CanExecuteCommand));
            }
        }

        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        private void ExecuteCmd_GetVersionCommand(object arg)
        {
            // BeginInvoke queues the lambda on the dispatcher's thread, so the provider call and
            // the TxtVersionInfo update both run there.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                MfpData Md = new MfpData();
                // Resolved on every execution only to read the length of SelectedUid, which
                // decides the layout of the manufacturer data.
                GALRENIA.Modules.ModuleISOlayers.IProvider g_NetProx = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider"); 
               
                byte ConcurrentRW = 0x01; //true
                // Each argument map entry pairs the value with its type; bState is sent as the
                // byte 0x01.
                Md.ArgumentMap.Add("bState", new List<object> { ConcurrentRW, typeof(byte) });


                MfpData Md2 = m_provider.ExecuteMfpCommand("GetVersion EV1", Md);

                // The report is updated only when Status is 0 and VersionInfo is non-null; in any
                // other case the previous text stays displayed.
                if (Md2.Status == 0 && Md2.ArgumentMap["VersionInfo"][0] != null)
                {
                    var VersionInfo = (byte[])Md2.ArgumentMap["VersionInfo"][0];
                    StringBuilder SB = new StringBuilder();
                    
                    SB.AppendFormat("HW Version\n\n");
                    SB.AppendFormat("\tHW Vendor ID \t\t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[0], MaskType.HEADER));
                    SB.AppendFormat("\tHW Product Type \t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[1], MaskType.HEADER));
                    SB.AppendFormat("\tHW Product Sub-Type \t{0}\n", HexStringConverter.ByteToString2(VersionInfo[2], MaskType.HEADER));
                    SB.AppendFormat("\tHW Major Version \t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[3], MaskType.HEADER));
                    SB.AppendFormat("\tHW Minor Version \t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[4], MaskType.HEADER));
                    SB.AppendFormat("\tHW Storage Size \t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[5], MaskType.HEADER));
                    SB.AppendFormat("\tHW Protocol  \t\t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[6], MaskType.HEADER));
                    SB.AppendFormat("\nSW Version\n\n");
                    SB.AppendFormat("\tSW Vendor ID \t\t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[7], MaskType.HEADER));
                    SB.AppendFormat("\tSW Product Type \t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[8], MaskType.HEADER));
                    SB.AppendFormat("\tSW Product Sub-Type \t{0}\n", HexStringConverter.ByteToString2(VersionInfo[9], MaskType.HEADER));
                    SB.AppendFormat("\tSW Major Version \t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[10], MaskType.HEADER));
                    SB.AppendFormat("\tSW Minor Version \t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[11], MaskType.HEADER));
                    SB.AppendFormat("\tSW Storage Size \t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[12], MaskType.HEADER));
                    SB.AppendFormat("\tSW Protocol  \t\t\t{0}\n", HexStringConverter.ByteToString2(VersionInfo[13], MaskType.HEADER));
                    SB.AppendFormat("\nManufacturer data\n\n");

                    int UidSize = g_NetProx.SelectedUid.Length;
                    byte[] UidBytes = new byte[UidSize];

                    // For 4- and 10-byte UIDs, the UID starts at index 16, so bytes 14 and 15 are
                    // skipped. Any other length starts at index 14, for example 7 bytes read from
                    // indexes 14 to 20.
                    if (UidSize == 4 || UidSize == 10)
                        Array.Copy(VersionInfo, 16, UidBytes, 0, UidSize);
                    else
                        Array.Copy(VersionInfo, 14, UidBytes, 0, UidSize);

                    int OffSet;
                    // OffSet places the batch number directly after the UID. A 4-byte UID gives
                    // OffSet 6, so the batch starts at 20. A 7-byte UID gives OffSet 7, so the
                    // batch starts at 21. A 10-byte UID gives OffSet 12, so the batch starts at
                    // 26.
                    if (UidSize == 4 || UidSize == 10)
                        OffSet = UidSize + 2;
                    else
                        OffSet = UidSize;

                    SB.AppendFormat("\tVCUID \t\t\t\t{0}", HexStringConverter.ByteArrayToString2(UidBytes, MaskType.HEADER));
                    byte[] BatchBytes = new byte[5];
                    Array.Copy(VersionInfo, 14 + OffSet, BatchBytes, 0, 5);
                    SB.AppendFormat("\n\tProduction Batch Number \t{0}", HexStringConverter.ByteArrayToString2(BatchBytes, MaskType.HEADER));
                    // 13 + OffSet + 6 equals 14 + OffSet + 5, which is the byte right after the
                    // batch number. With a 7-byte UID, the week is read at index 26 and the year
                    // at index 27.
                    SB.AppendFormat("\n\tProduction Calendar Week \t{0}\n", HexStringConverter.ByteToString2(VersionInfo[13 + OffSet + 6], MaskType.HEADER));
                    SB.AppendFormat("\tProduction Calendar Year \t{0}\n", HexStringConverter.ByteToString2(VersionInfo[13 + OffSet + 7], MaskType.HEADER));

                    TxtVersionInfo = SB.ToString();
                }
            }));
        }
    }
}
