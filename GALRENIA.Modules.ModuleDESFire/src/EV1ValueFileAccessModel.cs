/*
 * Backs a value-file view: it holds the selected file ID, the communication type text and a hex
 * value string as notifying properties, and exposes six lazily built commands that pass them to
 * the resolved provider as named DESFire commands. Each command body is queued on the Dispatcher,
 * reads the current properties, maps the communication type text to a byte and fills a DesData
 * argument map keyed by name. Only GetValue reads a result back, writing the returned bytes into
 * ValueFileValue as hex. Serialize and Deserialize store and restore the four properties in one
 * fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.IO;
using ActionService;
using GALRENIA.Resources;
namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1ValueFileAccessModel : BaseModel , IEV1ValueFileAccessModel
    {
        /// <summary>
        /// Resolved once in the constructor and shared by CanExecuteCommand and every command body.
        /// </summary>
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        /// <summary>
        /// File ID choices as two-digit hex strings; Deserialize replaces the whole collection
        /// rather than editing it.
        /// </summary>
        private ObservableCollection<string> m_ValueFileAccessFileID ; 
        private string m_SelectedValueFileAccessFileID;
        
        /// <summary>
        /// Hex text that serves as input for Credit, Debit and LimitedCredit and is overwritten by
        /// a successful GetValue.
        /// </summary>
        private string m_ValueFileValue;
        /// <summary>
        /// Expected to hold one of the StaticViewModel.Instance.FileCmdDataCommType strings, since
        /// the commands compare it by exact text.
        /// </summary>
        private string m_SelectedFileCmdValueCommType;

        
        #region Command Objects
        private RelayCommand m_Cmd_GetValueCommand;
        private RelayCommand m_Cmd_CreditCommand;
        private RelayCommand m_Cmd_DebitCommand;
        private RelayCommand m_Cmd_LimitedCreditCommand;
        private RelayCommand m_Cmd_CommitCommand;
        private RelayCommand m_Cmd_AbortCommand;
        #endregion

        public EV1ValueFileAccessModel(IUnityContainer container)
            : base("Value File Access", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            
            this.m_ValueFileAccessFileID = new ObservableCollection<string>() ; 
            // The loop runs only for i = 0, so the list holds just "00"; the X2 format gives two
            // uppercase hex digits, so 10 would become "0A".
            for (byte i = 0 ; i < 1 ; i++)
            {
                this.m_ValueFileAccessFileID.Add(string.Format("{0:X2}" , i)) ;  
            }

            // First() needs a non-empty list, which the loop above guarantees.
            this.m_SelectedValueFileAccessFileID = this.m_ValueFileAccessFileID.First() ; 
            // Default is eight zero hex digits.
            this.m_ValueFileValue = "00000000"; 
            // Enumerable.First throws InvalidOperationException if FileCmdDataCommType is empty.
            this.m_SelectedFileCmdValueCommType = StaticViewModel.Instance.FileCmdDataCommType.First() ; 
        }

        /// <summary>
        /// Does nothing; card operations run only through the command properties.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Write order is list, selected ID, communication type, then value; Deserialize
                // reads in the same order, so any added or moved field must change both methods
                // together.
                formatter.Serialize(stream, this.ValueFileAccessFileID ); 
                // A null selection is stored as the list's last entry, so a restored model always
                // has a selection; with the default list that is "00".
                formatter.Serialize(stream, this.SelectedValueFileAccessFileID == null ? this.ValueFileAccessFileID.Last()   : this.SelectedValueFileAccessFileID);
                formatter.Serialize(stream, this.SelectedFileCmdValueCommType == null ?  StaticViewModel.Instance.FileCmdDataCommType.Last()  : this.SelectedFileCmdValueCommType);
                // Stored as is, so a null value round-trips as null.
                formatter.Serialize(stream, this.ValueFileValue); 
                 
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace; the stream may already hold part of
                // the data.
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // If the stream's order does not match Serialize, these casts throw
                // InvalidCastException; each setter raises Notify, so bound views refresh after
                // loading.
                this.ValueFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream) ; 
                this.SelectedValueFileAccessFileID = (string)formatter.Deserialize(stream);
                this.SelectedFileCmdValueCommType = (string)formatter.Deserialize(stream); 
                this.ValueFileValue = (string)formatter.Deserialize(stream); 
            }
            catch (Exception )
            {
                throw;
            }

        }


        #region public porperties

        public ObservableCollection<string> ValueFileAccessFileID
        {
            get { 
                return this.m_ValueFileAccessFileID; 
            }

            set
            {
                this.m_ValueFileAccessFileID = value;
                Notify("ValueFileAccessFileID"); 
            }
        }

        public string SelectedValueFileAccessFileID
        {
            get { 
                return this.m_SelectedValueFileAccessFileID;
            }

            set
            {
                this.m_SelectedValueFileAccessFileID = value;
                this.Notify("SelectedValueFileAccessFileID"); 
            }
        }

        public  string ValueFileValue  
        {
            get { 
                return m_ValueFileValue;
            }
            set
            {
                m_ValueFileValue = value;  
                Notify("ValueFileValue"); 
            }
        }

        public string SelectedFileCmdValueCommType {
            get
            {
                return m_SelectedFileCmdValueCommType;
            }
            set
            {
                m_SelectedFileCmdValueCommType = value;
                Notify("SelectedFileCmdValueCommType"); 
            }
        }

        #endregion
        #region public commands
        /// <summary>
        /// Created on first read and reused afterwards; all six commands share CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_DESGetValueCommand
        {
            get
            {
                if (m_Cmd_GetValueCommand == null)
                    m_Cmd_GetValueCommand = new RelayCommand(ExecuteGetValueCommand, CanExecuteCommand);
                return m_Cmd_GetValueCommand;
            }
        }

        public ICommand Cmd_DESCreditCommand
        {
            get
            {
                if (m_Cmd_CreditCommand == null)
                    m_Cmd_CreditCommand = new RelayCommand(ExecuteCreditCommand, CanExecuteCommand);
                return m_Cmd_CreditCommand;
            }
        }

        public ICommand Cmd_DESDebitCommand
        {
            get
            {
                if (m_Cmd_DebitCommand == null)
                    m_Cmd_DebitCommand = new RelayCommand(ExecuteDebitCommand, CanExecuteCommand);
                return m_Cmd_DebitCommand;
            }
        }

        public ICommand Cmd_DESLimitedCreditCommand
        {
            get
            {
                if (m_Cmd_LimitedCreditCommand == null)
                    m_Cmd_LimitedCreditCommand = new RelayCommand(ExecuteLimitedCreditCommand, CanExecuteCommand);
                return m_Cmd_LimitedCreditCommand;
            }
        }

        public ICommand Cmd_DESCommitCommand
        {
            get
            {
                if (m_Cmd_CommitCommand == null)
                    m_Cmd_CommitCommand = new RelayCommand(ExecuteCommitCommand, CanExecuteCommand);
                return m_Cmd_CommitCommand;
            }
        }

        public ICommand Cmd_DESAbortCommand
        {
            get
            {
                if (m_Cmd_AbortCommand == null)
                    m_Cmd_AbortCommand = new RelayCommand(ExecuteAbortCommand, CanExecuteCommand);
                return m_Cmd_AbortCommand;
            }
        }
        #endregion
        #region private functions

        /// <summary>
        /// The argument is ignored, so all six commands are enabled or disabled together by the
        /// provider alone.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }

        void ExecuteGetValueCommand(object arg)
        {
            // BeginInvoke queues the lambda at Normal priority and returns at once, so the
            // properties are read when the lambda runs, not when the command fires.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               new System.Threading.ThreadStart(
                () =>
               {

                   DesData args = new DesData();
                   // Parses the selected hex text, e.g. "00" becomes 0.
                   byte FileID = HexStringConverter.StringToByte(this.SelectedValueFileAccessFileID );
                   // The 0x00 default also covers any text matching none of the three strings,
                   // including null, so such values go out with the same byte as "Plain".
                   byte commSetting = 0x00 ; 
                   if (this.SelectedFileCmdValueCommType == "Plain")
                   {
                       commSetting = 0x00 ; 
                   }
                   else if (this.SelectedFileCmdValueCommType == "Plain + Maced")
                   {
                       commSetting = 0x10 ; 
                   }
                   else if (this.SelectedFileCmdValueCommType == "Fully Encipherd")
                   {
                       commSetting = 0x30;
                   }
                   // Each map entry is a list of the value followed by its type; the provider
                   // looks entries up by these key names.
                   args.ArgumentMap.Add("CommMode", new List<object> { commSetting, typeof(byte) });
                   args.ArgumentMap.Add("FileID", new List<object> { FileID, typeof(byte) });  



                   DesData result = m_provider.ExecuteDESFireCommand("GetValue", args);
                   // On any non-zero status ValueFileValue keeps its previous text.
                   if (result.Status == 0)
                   {
                       // Cloning gives the model its own copy of the returned bytes before they
                       // are turned into hex text for the view.
                       byte[] out_Value = (byte[])(result.ArgumentMap["Value"][0] as byte[]).Clone();
                       this.ValueFileValue = HexStringConverter.ByteArrayToString2(out_Value);
                   }
               })); 
        }

        void ExecuteCreditCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               new System.Threading.ThreadStart(
                () =>
               {
                   DesData args = new DesData();
                   byte FileID = HexStringConverter.StringToByte(this.SelectedValueFileAccessFileID);
                   // Converts the current hex text, e.g. the default "00000000", into the bytes
                   // sent as the amount.
                   byte[] Value =HexStringConverter.StringToByteArray(this.ValueFileValue) ; 
                   byte commSetting = 0x00;
                   if (this.SelectedFileCmdValueCommType == "Plain")
                   {
                       commSetting = 0x00;
                   }
                   else if (this.SelectedFileCmdValueCommType == "Plain + Maced")
                   {
                       commSetting = 0x10;
                   }
                   else if (this.SelectedFileCmdValueCommType == "Fully Encipherd")
                   {
                       commSetting = 0x30;
                   }
                   args.ArgumentMap.Add("CommMode", new List<object> { commSetting, typeof(byte) });
                   args.ArgumentMap.Add("FileID", new List<object> { FileID, typeof(byte) });  
                   // The amount goes in as a byte array tagged with typeof(byte[]), unlike the
                   // single-byte entries above.
                   args.ArgumentMap.Add("Value", new List<Object> { Value, typeof(byte[]) });

                   // The returned DesData is ignored, so nothing on the model changes after a
                   // Credit.
                   m_provider.ExecuteDESFireCommand("Credit", args);
               })); 
        }

        void ExecuteDebitCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               new System.Threading.ThreadStart(
                () =>
               {
                   DesData args = new DesData();
                   byte FileID = HexStringConverter.StringToByte(this.SelectedValueFileAccessFileID);
                   byte[] Value = HexStringConverter.StringToByteArray(this.ValueFileValue);
                   byte commSetting = 0x00;
                   if (this.SelectedFileCmdValueCommType == "Plain")
                   {
                       commSetting = 0x00;
                   }
                   else if (this.SelectedFileCmdValueCommType == "Plain + Maced")
                   {
                       commSetting = 0x10;
                   }
                   else if (this.SelectedFileCmdValueCommType == "Fully Encipherd")
                   {
                       commSetting = 0x30;
                   }
                   args.ArgumentMap.Add("CommMode", new List<object> { commSetting, typeof(byte) });
                   args.ArgumentMap.Add("FileID", new List<object> { FileID, typeof(byte) });  
                   args.ArgumentMap.Add("Value", new List<Object> { Value, typeof(byte[]) });

                   // As with Credit, the result is not examined and no property is updated.
                   m_provider.ExecuteDESFireCommand("Debit", args);
               })); 
        }
        
        void ExecuteLimitedCreditCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               new System.Threading.ThreadStart(
                () =>
               {
                   DesData args = new DesData();
                   byte FileID = HexStringConverter.StringToByte(this.SelectedValueFileAccessFileID);
                   byte[] Value = HexStringConverter.StringToByteArray(this.ValueFileValue);
                   byte commSetting = 0x00;
                   if (this.SelectedFileCmdValueCommType == "Plain")
                   {
                       commSetting = 0x00;
                   }
                   else if (this.SelectedFileCmdValueCommType == "Plain + Maced")
                   {
                       commSetting = 0x10;
                   }
                   else if (this.SelectedFileCmdValueCommType == "Fully Encipherd")
                   {
                       commSetting = 0x30;
                   }
                   args.ArgumentMap.Add("CommMode", new List<object> { commSetting, typeof(byte) });
                   args.ArgumentMap.Add("FileID", new List<object> { FileID, typeof(byte) });
                   args.ArgumentMap.Add("Value", new List<Object> { Value, typeof(byte[]) });

                   // Sends the same three arguments as Credit; only the command name differs.
                   m_provider.ExecuteDESFireCommand("LimitedCredit", args);
               })); 
        }
        

        void ExecuteCommitCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               new System.Threading.ThreadStart(
                () =>
               {
                   DesData args = new DesData();
                   // Commit takes no file ID or communication mode, so an empty argument map is
                   // sent.
                   m_provider.ExecuteDESFireCommand("Commit", args); 
               }));
        }

        void ExecuteAbortCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               new System.Threading.ThreadStart(
                () =>
               {
                   DesData args = new DesData();
                   // Abort likewise sends an empty map and ignores the result.
                   m_provider.ExecuteDESFireCommand("Abort", args);
               })); 
        }
        #endregion 
    }
}
