/*
 * A view model that lists an EV1 card's DF names in a grid. The send command calls the provider's
 * "GetDFNames" command repeatedly: first with option 0x00, then with 0x02 while the card reports
 * that more frames follow. Each returned buffer becomes one numbered row. The grid is cleared
 * before the run and padded afterwards to at least nine rows, like its blank starting state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1GetDFNamesModel : BaseModel, IEV1GetDFNamesModel
    {
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        #region DESFire GetDFName Command

        private RelayCommand m_Cmd_GetDFNamesCommand;
        /// <summary>
        /// Rows for the grid; the constructor fills in nine blank ones.
        /// </summary>
        private ObservableCollection<DESFirePICCData> m_DesPICCData1;
        /// <summary>
        /// Starts out holding the first blank row.
        /// </summary>
        private List<DESFirePICCData> m_SelectedDesPICCData1;
        private List<DESFirePICCData> m_CurSelectedDesPICCData1;

        #endregion DESFire GetDFName Command

        public EV1GetDFNamesModel(IUnityContainer container)
            : base("Get DF Names", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("Provider");


            m_DesPICCData1 = new ObservableCollection<DESFirePICCData>();
            // Nine blank rows give the grid a fixed height before any read.
            for (int i = 0; i < 9; i++)
            {
                m_DesPICCData1.Add(new DESFirePICCData("", "", "", ""));
            }
            m_SelectedDesPICCData1 = new List<DESFirePICCData> { m_DesPICCData1.First() };
            m_CurSelectedDesPICCData1 = null;
        }

   
        /// <summary>
        /// Execute the command.
        /// </summary>
        public override void Execute()
        {
        }

        public ObservableCollection<DESFirePICCData> DesPICCData1
        {
            get { return m_DesPICCData1; }
            set
            {
                m_DesPICCData1 = value;
                Notify("DesPICCData1");
            }
        }

        public List<DESFirePICCData> SelectedDesPICCData1
        {
            get { return m_SelectedDesPICCData1; }
            set
            {
                m_SelectedDesPICCData1 = value;
                Notify("SelectedDesPICCData1");
            }
        }

        public List<DESFirePICCData> CurSelectedDesPICCData1
        {
            get { return m_CurSelectedDesPICCData1; }
            set
            {
                m_CurSelectedDesPICCData1 = value;
                Notify("CurSelectedDesPICCData1");
            }
        }

        public override void Serialize(System.IO.Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(System.IO.Stream stream, IFormatter formatter)
        {
        }

        ///<summary> Commands
        ///</summary> 
        #region Commands

        #region DESFire GetDFName Command

        /// <summary>
        /// DESFire GetDFName Command
        /// </summary>
        public ICommand Cmd_DESGetDFNamesCommand
        {
            get
            {
                return m_Cmd_GetDFNamesCommand ?? (m_Cmd_GetDFNamesCommand =
                                                   new RelayCommand(ExecuteGetDFNamesCommand,
                                                                    CanExecuteCommand));
            }
        }

        /// <summary>
        /// wrapper for CanExecute of DESFire Window
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // The command is enabled only while the provider reports that a DESFire command can
            // run.
            return m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        /// asynchronusly execute Get DF Names command 
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteGetDFNamesCommand(object arg)
        {
            // Runs on the dispatcher, so the collection bound to the grid is changed on that
            // thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                DesData DesRequest = new DesData();
                DesData DesResult;


                byte Option = 0x00;
                // The first frame is requested with option 0x00.
                DesRequest.ArgumentMap.Add("Option", new List<object> {Option, typeof (byte)});

                

                // A running row number, starting at 1 and shown as hex.
                byte DFNr = (byte) (0x01);
                

                // Removes the placeholder rows, or rows from an earlier read, before new rows are
                // added.
                DesPICCData1.Clear();

                do
                {
                    // The same request object is sent each time; only its Option entry changes.
                    DesResult = m_provider.ExecuteDESFireCommand("GetDFNames", DesRequest);

                    // Additional-frame status is treated as valid data as well as success. Any
                    // other status adds no row and ends the loop.
                    if ((DesResult.Status == (ushort)StatusCode.Success) || (DesResult.Status == (ushort)StatusCode.AdditionalFrameExpected))
                    {
                        var FullBuffer = (byte[])((byte[])DesResult.ArgumentMap["DFBuffer"][0]).Clone();
                    
                        // An empty buffer ends the read at once, even when more frames were
                        // announced.
                        if (FullBuffer.Length <= 0)
                        {
                            break;
                        }
                        // Each buffer is expected to hold at least five bytes. Bytes 0 to 2 are
                        // the DF ID, bytes 3 and 4 the ISO DF name, and the rest the extra field.
                        // An 8-byte buffer gives 3 + 2 + 3 bytes.
                        byte[] DFid = new byte[3];
                        byte[] ISODFname = new byte[2];
                        byte FBLen = (byte)(FullBuffer.Length);
                        byte[] DFadd = new byte[FBLen - 5];
                       
                        DFid[0] = FullBuffer[0];
                        DFid[1] = FullBuffer[1];
                        DFid[2] = FullBuffer[2];
                        var sDFid = HexStringConverter.ByteArrayToString2(DFid, MaskType.Hex);

                        ISODFname[0] = FullBuffer[3];
                        ISODFname[1] = FullBuffer[4];
                        var sISODFname = HexStringConverter.ByteArrayToString2(ISODFname, MaskType.Hex);


                        // Copies the bytes after the first five into DFadd.
                        for (int i = 0; i < FBLen - 5; i++)
                        {
                            DFadd[i] = FullBuffer[i + 5];
                        }
                        var sDFadd = HexStringConverter.ByteArrayToString2(DFadd, MaskType.Hex);


                        var sDFNr = HexStringConverter.ByteToString(DFNr, MaskType.HexSpace);
                        DesPICCData1.Add(new DESFirePICCData(sDFNr, sDFid, sISODFname, sDFadd));
                    }
                    // The old Option entry is removed before the new one is added, so the map
                    // holds only one. Every later request uses 0x02.
                    DesRequest.ArgumentMap.Remove("Option");
                    Option = 0x02;
                    DesRequest.ArgumentMap.Add("Option", new List<object> {Option, typeof (byte)});
                    DFNr++;
                } while (DesResult.Status == (ushort)StatusCode.AdditionalFrameExpected);


                //final result min 9 in the list
                if (DesPICCData1.Count() < 9)
                {
                    // Pads with blank rows up to nine, so two DF names give seven blank rows after
                    // them.
                    for (int i = DesPICCData1.Count(); i < 9; i++)
                    {
                        DesPICCData1.Add(new DESFirePICCData("", "", "",""));
                    }
                }

                

                return;
            }));
        }

        #endregion DESFire GetDFName Command

        #endregion Commands
    }
}
