/*
 * Reads an NTAG 413 DNA tag's version data through the provider and shows it as a fixed table of
 * label and value rows bound through GetVerData. The constructor resolves the provider by name and
 * builds 22 rows in fixed positions: hardware fields at 1 to 7, software fields at 10 to 16, and
 * serial number, batch, week and year at 18 to 21, with header and blank rows between them. The
 * command is created lazily and is enabled only while the provider reports it can run. When run,
 * it queues work on the dispatcher that sends the command with an empty argument map and writes
 * each returned byte, as hex, into the Value1 of its row. Execute, Serialize and Deserialize do no
 * work.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using System.Collections.ObjectModel;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;

using GALRENIA.Resources;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using ActionService;
using GALRENIA.Modules.ModuleDESFire;
using GALRENIA.Modules.ModuleICode;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    class NTAG413DNAGetVersionModel : BaseModel, INTAG413DNAGetVersionModel
    {
        #region Declarations

        /// <summary>
        /// Created on the first read of Cmd_GetVersionCommand and reused after that.
        /// </summary>
        private RelayCommand m_Cmd_GetVersionCommand;

        private IUnityContainer m_container;
        /// <summary>
        /// Resolved under the name "Ntagi2cProvider". It both runs the tag command and decides
        /// whether the command is enabled.
        /// </summary>
        private IProvider m_provider;

        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Row positions are fixed. ExecuteGetVersionCommand writes by index, so inserting,
        /// removing or reordering rows here would put values under the wrong labels.
        /// </summary>
        private ObservableCollection<DESFirePICCData> m_GetVerData;

        #endregion

        #region Constructor
        public NTAG413DNAGetVersionModel(IUnityContainer container, IEventAggregator eventAggregator)
                : base("Get Version ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // The name must match the provider's registration in the container.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            // Initializes Get Version Data
            m_GetVerData = new ObservableCollection<DESFirePICCData>();
            // Index 0 is a header row. Its value is never written, and neither is the value of any
            // other header or blank row.
            m_GetVerData.Add(new DESFirePICCData(@"Hardware Information", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Vendor ID", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Type", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Sub-Type", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Major Version", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Minor Version", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Storage Size", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Communication Protocol Type", @""));
            // Index 8, a blank separator row between the hardware and software groups.
            m_GetVerData.Add(new DESFirePICCData(@"", @""));
            // Index 9, the software header. The software fields follow at indexes 10 to 16.
            m_GetVerData.Add(new DESFirePICCData(@"Software Information", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Vendor ID", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Type", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Sub-Type", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Major Version", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Minor Version", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Storage Size", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Communication Protocol Type", @""));
            // Index 17 is a blank separator. The production rows that follow take indexes 18 to
            // 21.
            m_GetVerData.Add(new DESFirePICCData(@"", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Unique Serial Number", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Production Batch Number", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Calendar Week of Production (Decimal)", @""));
            m_GetVerData.Add(new DESFirePICCData(@"Year of Production (Decimal)", @""));
        }
        #endregion

        #region Commands
        /// <summary>
        /// Gets the command to execute NTAG 413 DNA Get Version.
        /// </summary>
        public ICommand Cmd_GetVersionCommand
        {
            // The ?? operator creates the RelayCommand once and returns the same instance on later
            // reads. CanExecuteCommand decides whether it is enabled.
            get { return m_Cmd_GetVersionCommand ?? (m_Cmd_GetVersionCommand = new RelayCommand(ExecuteGetVersionCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// The setter replaces the whole collection and raises a change notification. Results are
        /// written through this property, so any replacement collection must keep the same 22-row
        /// layout.
        /// </summary>
        public ObservableCollection<DESFirePICCData> GetVerData
        {
            get { return m_GetVerData; }
            set
            {
                m_GetVerData = value;
                Notify("GetVerData");
            }
        }
        #endregion

        #region Execute Commands
        /// <summary>
        /// Issue get version command to the NTAG413DNA tag
        /// </summary> 
        private void ExecuteGetVersionCommand(object arg)
        {
            // BeginInvoke queues the work and returns at once. The provider call and all Value1
            // updates then run on the dispatcher's thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Ntagi2cData ntagi2cDataIn = new Ntagi2cData();
                Ntagi2cData ntagi2cDataOut;
                byte[] getVersionData;

                // The input carries no arguments. Status 0 means success. With any other status
                // nothing is written, and the rows keep their earlier values.
                ntagi2cDataOut = m_provider.ExecuteNtagi2cCommand(@"NTAG413DNA Get Version", ntagi2cDataIn);

                if (ntagi2cDataOut.Status == 0)
                {
                    // The entry is a list whose element 0 holds the response bytes. When it is
                    // null, the rows are left as they are.
                    if (ntagi2cDataOut.ArgumentMap[@"VersionInfo"][0] != null)
                    {
                        // Clone gives a separate array, so later changes to the provider's buffer
                        // do not affect the bytes read below.
                        getVersionData = (byte[])(ntagi2cDataOut.ArgumentMap[@"VersionInfo"][0] as byte[]).Clone();

                        if (getVersionData != null)
                        {
                            int dataLength = getVersionData.Length;
                            // Reads bytes 0 to 7. Bytes 0 to 6 fill hardware rows 1 to 7, and byte
                            // 7 fills the software vendor row at index 10.
                            if (dataLength > 0)
                            {
                                byte[] viHWVendor;
                                viHWVendor = new byte[1] { getVersionData[0] };
                                GetVerData[1].Value1 = HexStringConverter.ByteArrayToString2(viHWVendor, MaskType.HEX);

                                byte[] viHWType;
                                viHWType = new byte[1] { getVersionData[1] };
                                GetVerData[2].Value1 = HexStringConverter.ByteArrayToString2(viHWType, MaskType.HEX);

                                byte[] viHWSubType;
                                viHWSubType = new byte[1] { getVersionData[2] };
                                GetVerData[3].Value1 = HexStringConverter.ByteArrayToString2(viHWSubType, MaskType.HEX);

                                byte[] viHWMajor;
                                viHWMajor = new byte[1] { getVersionData[3] };
                                GetVerData[4].Value1 = HexStringConverter.ByteArrayToString2(viHWMajor, MaskType.HEX);

                                byte[] viHWMinor;
                                viHWMinor = new byte[1] { getVersionData[4] };
                                GetVerData[5].Value1 = HexStringConverter.ByteArrayToString2(viHWMinor, MaskType.HEX);

                                byte[] viHWStorage;
                                viHWStorage = new byte[1] { getVersionData[5] };
                                GetVerData[6].Value1 = HexStringConverter.ByteArrayToString2(viHWStorage, MaskType.HEX);

                                byte[] viHWProtocol;
                                viHWProtocol = new byte[1] { getVersionData[6] };
                                GetVerData[7].Value1 = HexStringConverter.ByteArrayToString2(viHWProtocol, MaskType.HEX);

                                byte[] viSWVendor;
                                viSWVendor = new byte[1] { getVersionData[7] };
                                GetVerData[10].Value1 = HexStringConverter.ByteArrayToString2(viSWVendor, MaskType.HEX);
                            }

                            // With more than 8 bytes, bytes 8 to 13 fill software rows 11 to 16.
                            // For example, byte 9 goes to the software sub-type row at index 12.
                            if (dataLength > 8)
                            {
                                byte[] viSWType;
                                viSWType = new byte[1] { getVersionData[8] };
                                GetVerData[11].Value1 = HexStringConverter.ByteArrayToString2(viSWType, MaskType.HEX);

                                byte[] viSWSubType;
                                viSWSubType = new byte[1] { getVersionData[9] };
                                GetVerData[12].Value1 = HexStringConverter.ByteArrayToString2(viSWSubType, MaskType.HEX);

                                byte[] viSWMajor;
                                viSWMajor = new byte[1] { getVersionData[10] };
                                GetVerData[13].Value1 = HexStringConverter.ByteArrayToString2(viSWMajor, MaskType.HEX);

                                byte[] viSWMinor;
                                viSWMinor = new byte[1] { getVersionData[11] };
                                GetVerData[14].Value1 = HexStringConverter.ByteArrayToString2(viSWMinor, MaskType.HEX);

                                byte[] viSWSTORAGE;
                                viSWSTORAGE = new byte[1] { getVersionData[12] };
                                GetVerData[15].Value1 = HexStringConverter.ByteArrayToString2(viSWSTORAGE, MaskType.HEX);

                                byte[] viSWProtocol;
                                viSWProtocol = new byte[1] { getVersionData[13] };
                                GetVerData[16].Value1 = HexStringConverter.ByteArrayToString2(viSWProtocol, MaskType.HEX);
                            }

                            // With more than 14 bytes, bytes 14 to 20 are converted together into
                            // one hex string for the serial number row at index 18.
                            if (dataLength > 14)
                            {
                                byte[] usn;
                                usn = new byte[7] { getVersionData[14], getVersionData[15], getVersionData[16], getVersionData[17], getVersionData[18], getVersionData[19], getVersionData[20] };

                                string result4 = HexStringConverter.ByteArrayToString2(usn, MaskType.HEX);
                                                                
                                GetVerData[18].Value1 = result4;
                            }

                            // With more than 21 bytes, bytes 21 to 25 form the batch value at
                            // index 19, byte 26 the week at index 20, and byte 27 the year at
                            // index 21.
                            if (dataLength > 21)
                            {
                                byte[] batchNo;
                                batchNo = new byte[5] { getVersionData[21], getVersionData[22], getVersionData[23], getVersionData[24], getVersionData[25] };

                                string result5 = HexStringConverter.ByteArrayToString2(batchNo, MaskType.HEX);
                                GetVerData[19].Value1 = result5;
                                    
                                byte[] week;
                                week = new byte[1] { getVersionData[26] };

                                string result6 = HexStringConverter.ByteArrayToString2(week, MaskType.HEX);
                                // When the converter returns a single character, it is padded to
                                // two, so "7" is shown as "07".
                                if (result6.Length == 1)
                                {
                                    result6 = "0" + result6;
                                }
                                GetVerData[20].Value1 = result6;

                                byte[] year;
                                year = new byte[1] { getVersionData[27] };

                                string result7 = HexStringConverter.ByteArrayToString2(year, MaskType.HEX);
                                // Uses the same two-character padding as the week value above.
                                if (result7.Length == 1)
                                {
                                    result7 = "0" + result7;
                                }
                                GetVerData[21].Value1 = result7;
                            }
                        }
                    }
                }
            }));
        }

        #endregion

        #region Utility Methods
        /// <summary>
        /// Has no body. The tag is read only through Cmd_GetVersionCommand.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// The enabled state comes entirely from the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Writes nothing to the stream. The catch only rethrows.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads nothing from the stream. The catch only rethrows.
        /// </summary>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
