/*
 * Records macro steps under command names and replays them. SetCommand looks up the name in a
 * name-to-type map, builds a new ICommand of that type with Fasterflect's Construct, and stores it
 * together with the given model. Play resolves the module view from the Unity container. For each
 * recorded entry, it selects the name in the view's tree, waits, and then runs the command against
 * its stored model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fasterflect;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleMfp.MacroRecorder
{


    public class MacroRecorderControl : IMacroRecorderControl
    {
        public class RecorderControlData
        {
            public BaseModel MfpControl {get; set;}
            public ICommand Command { get; set; }

            public RecorderControlData(BaseModel control, ICommand comand)
            {
                this.MfpControl = control;
                this.Command = comand;
            }
        }

        readonly IUnityContainer m_container;
        /// <summary>
        /// Maps command names to the ICommand types that SetCommand instantiates. A name missing
        /// from this map is ignored and nothing is recorded.
        /// </summary>
        readonly Dictionary<string, Type> m_mfpCommands;
        /// <summary>
        /// Holds at most one entry per command name, so a sequence cannot contain the same command
        /// twice. Play walks this dictionary in its enumeration order.
        /// </summary>
        private Dictionary<string, RecorderControlData> m_recordedCommands = new Dictionary<string, RecorderControlData>();


        public MacroRecorderControl(IUnityContainer container)
        {
            m_container = container;
            m_mfpCommands = new Dictionary<string, Type>();
        }

        public int Count
        {
            get
            {
                return m_recordedCommands.Count;
            }
        }

        /// <summary>
        /// Store a Command in sequence and it's controls
        /// </summary>
        /// <param name="mfpCommandName">Mfp command</param>
        /// <param name="mfpControl"></param>
            public void SetCommand(string mfpCommandName, BaseModel mfpControl)
            {
                // FirstOrDefault gives null when no key matches, and the check below relies on
                // that.
                var cmds = (from cmd in m_mfpCommands
                            where cmd.Key == mfpCommandName
                            select cmd.Value).FirstOrDefault();

                // found ?
                if (cmds != null)
                {
                    // create a instance of the corresponding command
                    ICommand command = cmds.Construct() as ICommand;

                    // if already recorded then only update the control data
                    if (m_recordedCommands.ContainsKey(mfpCommandName))
                    {
                        // A repeated name replaces both the model and the command object, leaving
                        // a single entry.
                        m_recordedCommands[mfpCommandName] = new RecorderControlData(mfpControl, command);
                    }
                    else
                    {
                        m_recordedCommands.Add(mfpCommandName, new RecorderControlData(mfpControl, command));
                    }
                }
            }

            /// <summary>
            /// Run the commands of the recorded sequence with there stored controles
            /// by the right order
            /// </summary>
            public void Play()
            {
                // The view is resolved on every call because its tree selection drives each
                // replayed step.
                var mfpModule = m_container.Resolve<ModuleMfpView>();

                // Thread.Sleep blocks the calling thread. With n recorded commands, playback takes
                // at least n+1 seconds, for example 4 seconds for 3 commands.
                System.Threading.Thread.Sleep(1000);

                foreach (var cmd in m_recordedCommands)
                {
                    // The tree item is selected by the recorded name before the command runs on
                    // its model.
                    mfpModule.SelectItemInTree(cmd.Key);
                    System.Threading.Thread.Sleep(1000);
                    var rd = cmd.Value;
                    var command = rd.Command;
                    command.Execute(rd.MfpControl);
                }
            }
     }
}
