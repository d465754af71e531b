using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

using Microsoft.Practices.Unity;

using Fasterflect;




namespace GALRENIA.Modules.ModuleRwd.MacroRecorder
{
    /// <summary>
    /// Implements interface IMacroRecorderControl: Operates the Macro Recorder with different commands.
    /// Recorded reader commands are replayed by selecting them in the main tree and executing them.
    /// </summary>
    public class MacroRecorderControl : IMacroRecorderControl
    {
        /// <summary>
        /// Pairs the view model a recorded command acts on with the command object that runs it
        /// during replay.
        /// </summary>
        public class RecorderControlData {
            public BaseModel RwdControl { set; get; }
            public ICommand Command { set; get; }
            public RecorderControlData(BaseModel control, ICommand comand) {
                this.RwdControl = control;
                this.Command = comand;
                
            }
        }

        private readonly IUnityContainer m_container;
        private Dictionary<string, RecorderControlData> m_recordedCommands = new Dictionary<string,RecorderControlData>();
        private readonly Dictionary<string, Type> m_rwdCommands;

        public MacroRecorderControl(IUnityContainer container)
        {
            this.m_container = container;

            // Only these two names can be recorded; SetCommand silently ignores any other name.
            // The keys are also the names passed to SelectItemInTree on replay.
            this.m_rwdCommands = new Dictionary<string, Type>
            {
                { "DisableCrypto", Assembly.GetExecutingAssembly().GetType(typeof(Cmd_SAM_DisableCryptoCommand).ToString()) },
                { "KeyEntryManagement", Assembly.GetExecutingAssembly().GetType(typeof(Cmd_SAM_ChangeKeyEntryCommand).ToString()) },
            };
    
        }

        public int Count { get { return m_recordedCommands.Count; } }

        // Interface: Needed for automatic opening and executing the commands which were performed within the last session
        public void SetCommand(string rwdCommandName, BaseModel rwdControl)
        {
            //get current commands
            //if command is already in list replace with actual
            //else add to list
            Type actRwdCommandType = ( from cmd in this.m_rwdCommands
                                     where cmd.Key == rwdCommandName
                                     select cmd.Value).FirstOrDefault();
      
            if (actRwdCommandType != null)
            {
                // The Construct call needs a parameterless constructor; a type that does not
                // implement ICommand yields null here and fails later in Play.
                ICommand actCommand = actRwdCommandType.Construct() as ICommand;

                // One entry per command name: recording the same name again replaces the earlier
                // control and command rather than adding a second run.
                if (m_recordedCommands.ContainsKey(rwdCommandName))
                    m_recordedCommands[rwdCommandName] = new RecorderControlData(rwdControl, actCommand);
                else
                    m_recordedCommands.Add(rwdCommandName, new RecorderControlData(rwdControl, actCommand));
            }
        }
        
        public void Play()
        {
            // The view is resolved from the container, so replay acts on whatever instance the
            // container hands back for ModuleRwdView.
            ModuleRwdView rwdView = this.m_container.Resolve<ModuleRwdView>();
            

            // Blocks the calling thread; if this runs on the UI thread, the tree selection cannot
            // render during the waits.
            Thread.Sleep(1000);
            foreach (KeyValuePair<string, MacroRecorderControl.RecorderControlData> kVal in m_recordedCommands)
            {
                // The command is selected in the tree first so its view is open before it runs;
                // the one-second pause between selecting and executing gives that selection time
                // to take effect.
                rwdView.SelectItemInTree(kVal.Key);
                Thread.Sleep(1000);
                RecorderControlData recordData = kVal.Value;
                ICommand actCommand = recordData.Command;
                actCommand.Execute(recordData.RwdControl);
            }
        }
    }
}
