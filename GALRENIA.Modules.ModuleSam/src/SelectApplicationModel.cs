/*
 * View model for the SAM "SelectApplication" command: it holds an editable list of DESFire AID hex
 * strings and the one selected. Its command converts the selection to bytes using the AID mask and
 * sends it to the provider registered as "SAMProvider". Whether the command may run is asked of
 * that provider each time. Serialize and Deserialize write and read the list, the selection and
 * the mask in the same order, so the two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using BraviNor;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public class SelectApplicationModel : BaseModel, ISelectApplicationModel
    {
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        ObservableCollection<string> m_DESFireAIDList;
        string m_SelectedDESFireAID;
        public SelectApplicationModel(IUnityContainer container)
            : base("SelectApplication", container)
        {
            m_container = container;
            // Resolved by the name "SAMProvider", so that named registration must exist before
            // this model is built.
            m_provider = (IProvider)container.Resolve<IProvider>("SAMProvider");

            DESFireAIDMask = MaskType.DESFireAID;

            // Starts with one entry so a new model has a selection; First() would throw on an
            // empty list.
            m_DESFireAIDList = new ObservableCollection<string> { "0x000000"};
            m_SelectedDESFireAID = m_DESFireAIDList.First();
        }

        public ObservableCollection<string> DESFireAIDList
        {
            get
            {
                return m_DESFireAIDList;
            }
            set
            {
                m_DESFireAIDList = value;
                // Replacing the list does not reset SelectedDESFireAID, which may then name a
                // value not in the new list.
                Notify("DESFireAIDList");
            }
        }

        public string SelectedDESFireAID
        {
            get
            {
                return m_SelectedDESFireAID;
            }
            set
            {
                m_SelectedDESFireAID = value;
                Notify("SelectedDESFireAID");
            }
        }

        /// <summary>
        /// Tells HexStringConverter how to read the AID text; set to DESFireAID here and restored
        /// by Deserialize.
        /// </summary>
        public MaskType DESFireAIDMask { get; set; }

        RelayCommand m_Cmd_SAM_SelectApplicationCommand;
        public ICommand Cmd_SAM_SelectApplicationCommand
        {
            get
            {
                // Created on first read and reused afterwards, so bindings always see the same
                // command instance.
                return m_Cmd_SAM_SelectApplicationCommand ?? (m_Cmd_SAM_SelectApplicationCommand =
                    new RelayCommand(x => ExecuteCmd_SAM_SelectApplicationCommand(x), x => CanExecuteCommand(x)));
            }
        }

        bool CanExecuteCommand(object arg)
        {
            // The button stays disabled unless the provider reports it can run SAM AV1/AV2
            // commands.
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        void ExecuteCmd_SAM_SelectApplicationCommand(object arg)
        {
            // Queued on the dispatcher, so SelectedDESFireAID is read when the work runs, not when
            // the command was invoked.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                byte[] ba = HexStringConverter.StringToByteArray(SelectedDESFireAID, DESFireAIDMask);
                ActionService.SamData samDataIn = new ActionService.SamData();
                // Argument "DF_AID" holds a two-item list: the AID bytes followed by their type.
                samDataIn.ArgumentMap.Add("DF_AID", new List<object>() { ba, typeof(byte[]) });
                m_provider.ExecuteSamCommand("SAM_SelectApplication", samDataIn);
            }));
        }

        public override void Execute()
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Reads follow the write order in Serialize; setting through the properties raises
                // change notifications for bound views.
                DESFireAIDList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDESFireAID = (string)formatter.Deserialize(stream);
                DESFireAIDMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Write order (list, selection, mask) must match the reads in Deserialize.
                formatter.Serialize(stream, DESFireAIDList);
                formatter.Serialize(stream, SelectedDESFireAID);
                formatter.Serialize(stream, DESFireAIDMask);
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}
