/*
 * Keeps an editable list of initialization-vector strings, the currently selected entry and the
 * mask type used to read it, and sends the selected vector to a SAM provider as a
 * "SAM_LoadInitVector" command. The command is built lazily, and the provider decides whether it
 * can run. On execution the work is queued to the dispatcher: the selected string is converted to
 * bytes according to the mask and wrapped in a SamData argument map. Serialize and Deserialize
 * persist the list, the selection and the mask in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows;
using System.Windows.Input;
using ActionService;
using GALRENIA.Resources;
using GALRENIA.Log;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleSam
{
    public class LoadInitVectorModel : BaseModel, ILoadInitVectorModel
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadInitVectorModel"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public LoadInitVectorModel(IUnityContainer container)
            : base("LoadInitVector", container)
        {
            m_container = container;
            // The provider is resolved by the registration name "SAMProvider", and both
            // CanExecuteCommand and the execute handler call this same instance.
            m_provider = (IProvider)m_container.Resolve<IProvider>("SAMProvider");
            
            InitVectorMask = MaskType.Decimal;
            m_InitVectorList = new ObservableCollection<string>(){"0x00000000000000000000000000000000"};
            // The selection starts at the list's only default entry, so SelectedInitVector is not
            // null after construction.
            m_SelectedInitVector = m_InitVectorList.First();
        }
        #endregion
        #region Members

        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private ObservableCollection<string> m_InitVectorList;

        private string m_SelectedInitVector;

        #endregion

        #region Properties

        public ObservableCollection<string> InitVectorList
        {
            get
            {
                return m_InitVectorList;
            }
            set
            {
                // Replacing the whole collection raises its own notification, and Deserialize
                // relies on this setter to update bindings.
                m_InitVectorList = value;
                Notify("InitVectorList");
            }
        }

        public string SelectedInitVector
        {
            get
            {
                return m_SelectedInitVector;
            }

            set
            {
                m_SelectedInitVector = value;
                Notify("SelectedInitVector");
            }
        }

        /// <summary>
        /// Hex text box content type.
        /// </summary>
        public MaskType InitVectorMask { get; set; }
        
        #endregion

        #region Commands
        private RelayCommand m_Cmd_SAM_LoadInitVectorCommand;
        public ICommand Cmd_SAM_LoadInitVectorCommand
        {
            get
            {
                // The RelayCommand is created on first access and then reused, so every binding
                // shares one instance and one CanExecuteCommand check.
                return m_Cmd_SAM_LoadInitVectorCommand
                       ?? (m_Cmd_SAM_LoadInitVectorCommand = new RelayCommand(ExecuteCmd_SAM_LoadInitVectorCommand,
                       CanExecuteCommand));
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Execute the model.
        /// </summary>
        public override void Execute()
        {
            
        }

        /// <summary>
        /// Deserializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The reads must follow the same order as the writes in Serialize (list,
                // selection, mask); any mismatch makes a cast throw.
                InitVectorList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedInitVector = (string) formatter.Deserialize(stream);
                InitVectorMask = (MaskType) formatter.Deserialize(stream);
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Serializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, InitVectorList);
                formatter.Serialize(stream, SelectedInitVector);
                formatter.Serialize(stream, InitVectorMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Enabling the command depends entirely on the provider reporting that it can currently
        /// run SAM AV1/AV2 commands.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }
      
        private void ExecuteCmd_SAM_LoadInitVectorCommand(object arg)
        {
            // BeginInvoke queues the delegate and returns right away, so SelectedInitVector and
            // InitVectorMask are read when the delegate runs, not when the command fires.
            Dispatcher.BeginInvoke((Action)delegate
            {
                var bytes = HexStringConverter.StringToByteArray(SelectedInitVector, InitVectorMask);
                
                var data = new SamData();
                // The argument is stored under the key "InitVector" as a two-item list holding the
                // value followed by its type.
                data.ArgumentMap.Add("InitVector", new List<object>() { bytes, typeof(byte[]) });
                         
                m_provider.ExecuteSamCommand("SAM_LoadInitVector", data);
            });
        }
        #endregion
    }
}
