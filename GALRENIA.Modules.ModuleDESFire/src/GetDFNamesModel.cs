/*
 * View model behind a Get DF Names page: it reads the DF name list from a DESFire EV2 card through
 * the provider resolved from Unity and exposes the results as rows for a grid. Running the command
 * sends EV2GetDFNames, first with Option 0 and then with Option 2 for as long as the card answers
 * AdditionalFrameExpected, and turns each returned buffer into one row. The list is padded with
 * empty rows to at least nine, both at construction and after each read. Closing the profile,
 * going idle, an RF reset or field off reset it to nine empty rows, but only while the navigator's
 * current module name contains DESFIRE.
 */
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class GetDFNamesModel : BaseModel, IGetDFNamesModel
    {
        #region Declarartion Section

        readonly IUnityContainer m_container = null;
        private readonly IEventAggregator m_eventAggregator = null;

        //Provider instance
        readonly IProvider m_provider = null;

        private ObservableCollection<DESFirePICCData> m_DesPICCData;
        private List<DESFirePICCData> m_SelectedDesPICCData;
        private RelayCommand m_Cmd_GetDFNamesCommand;
        #endregion
        #region Constructor Section

        public GetDFNamesModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Get DF Names ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Resolved by the name Provider; the same instance serves both the card exchange and
            // the CanExecute check.
            m_provider = m_container.Resolve<IProvider>("Provider");

            m_DesPICCData = new ObservableCollection<DESFirePICCData>();
            // Nine empty rows give the grid a fixed-size table before any read.
            for (int i = 0; i < 9; i++)
            {
                m_DesPICCData.Add(new DESFirePICCData("", "", "", ""));
            }

            // The first empty row starts selected, so the selection list is never empty at start.
            m_SelectedDesPICCData = new List<DESFirePICCData>() { m_DesPICCData.First() };

            // The third argument keeps a strong reference, so the aggregator holds this model
            // alive; each handler runs on the UI thread.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesPiccData, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ClearDesPiccData, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesPiccData, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesPiccData, ThreadOption.UIThread, true);
        }
        #endregion
        #region Public Properties


        public ICommand Cmd_DESGetDFNamesCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance.
                return m_Cmd_GetDFNamesCommand ?? (m_Cmd_GetDFNamesCommand = new RelayCommand(ExecuteGetDFNamesCommand, CanExecuteCommand));
            }
        }
        public ObservableCollection<DESFirePICCData> DesPICCData
        {
            get { return m_DesPICCData; }
            set
            {
                m_DesPICCData = value;
                Notify("DesPICCData");
            }
        }

        public List<DESFirePICCData> SelectedDesPICCData
        {
            get { return m_SelectedDesPICCData; }
            set
            {
                m_SelectedDesPICCData = value;
                Notify("SelectedDesPICCData");
            }
        }

        private void ExecuteGetDFNamesCommand(object arg)
        {
            // BeginInvoke queues the work, so the command returns before the card is read, and
            // both the exchange and the collection changes run later on the dispatcher.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                var cmdDataIsoLess = new DesData();
                byte OptionIsoLess = 0;
                cmdDataIsoLess.ArgumentMap.Add("Option", new List<object> { OptionIsoLess, typeof(byte) });
                // i counts frames from 1 and is shown in hex as the row number, so the first row
                // reads 01.
                byte i = 1;
                // Cleared before the first frame, so a failed first frame leaves only the padding
                // rows.
                DesPICCData.Clear();
                DesData resultIsoLess;
                do
                {
                    resultIsoLess = m_provider.ExecuteDESFireCommand("EV2GetDFNames", cmdDataIsoLess);
                    // A frame is used only when the status is success or more frames expected and
                    // a buffer came back.
                    if ((resultIsoLess.Status == StatusCode.SuccessfulOperation || resultIsoLess.Status == StatusCode.AdditionalFrameExpected) && resultIsoLess.ArgumentMap["DFBuffer"][0] != null)
                    {
                        var dataArr = ((byte[])resultIsoLess.ArgumentMap["DFBuffer"][0]).Clone() as byte[];
                        // An empty buffer ends the read at once, even when more frames were
                        // flagged.
                        if (dataArr.Length <= 0)
                        {
                            break;
                        }

                        // Each buffer is split into 3 bytes shown as the file ID, 2 bytes as the
                        // FID and the remainder as the DF name; for example, a 9-byte buffer gives
                        // a 4-byte name taken from bytes 5 to 8.
                        byte[] fileIdArr = new byte[3];
                        byte[] fidArr = new byte[2];
                        Byte length = (byte)dataArr.Length;
                        byte[] dfnameArr = new byte[length - 5];

                        fileIdArr[0] = dataArr[0];
                        fileIdArr[1] = dataArr[1];
                        fileIdArr[2] = dataArr[2];
                        string fileId = HexStringConverter.ByteArrayToString2(fileIdArr, MaskType.None);

                        fidArr[0] = dataArr[3];
                        fidArr[1] = dataArr[4];
                        string fid = HexStringConverter.ByteArrayToString2(fidArr, MaskType.None);

                        for (int j = 0; j < length - 5; j++)
                        {
                            dfnameArr[j] = dataArr[j + 5];
                        }
                        string dfname = HexStringConverter.ByteArrayToString2(dfnameArr, MaskType.None);
                        string start = HexStringConverter.ByteToString(i, MaskType.Hex);

                        DesPICCData.Add(new DESFirePICCData(start, fileId, fid, dfname));
                    }

                    // Every frame after the first is requested with Option 2, and the Option entry
                    // is removed and added again to carry the new value.
                    OptionIsoLess = 2;

                    cmdDataIsoLess.ArgumentMap.Remove("Option");
                    cmdDataIsoLess.ArgumentMap.Add("Option", new List<object> { OptionIsoLess, typeof(byte) });
                    i++;

                } while (resultIsoLess.Status == StatusCode.AdditionalFrameExpected);

                // Pads back up to nine rows; a read with more than nine names leaves the list
                // longer with no padding.
                for (int j = DesPICCData.Count(); j < 9; j++)
                {
                    DesPICCData.Add(new DESFirePICCData("", "", "", ""));
                }
            });
        }

        private void ClearDesPiccData(Object arg)
        {
            // The null check guards the ToUpper call when no module has been recorded in the
            // navigator.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
            {
                DesPICCData.Clear();
                // Rebuilds the same nine empty rows and first-row selection as the constructor, so
                // the page looks as if it had just opened.
                for (int i = 0; i < 9; i++)
                {
                    DesPICCData.Add(new DESFirePICCData("", "", "", ""));
                }

                SelectedDesPICCData = new List<DESFirePICCData>() { m_DesPICCData.First() };
            }
        }

        #endregion

        #region Public Methods

        public override void Execute()
        {
        }

        private bool CanExecuteCommand(object arg)
        {
            // Polled by the relay command, so the bound button is enabled only while the provider
            // reports that an EV2 command can run.
            return m_provider.CanExecuteDESFireEV2Command();
        }
        #endregion

        #region Public Methods
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {

        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }
        #endregion
    }
}
