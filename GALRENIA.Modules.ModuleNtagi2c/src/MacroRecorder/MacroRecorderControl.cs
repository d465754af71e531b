/*
 * Records commands by name, each paired with the model it acts on, and replays them against the
 * module view. SetCommand looks the name up in a name-to-type map, builds a new instance of that
 * type with Fasterflect's Construct, and stores or replaces the pair under the name. Play resolves
 * the view from the Unity container. It then walks the recorded entries in the dictionary's
 * enumeration order, and for each one selects the tree item with that name and runs the command on
 * its model, pausing one second before each step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Fasterflect;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c;

namespace GALRENIA.Modules.ModuleNtagi2c.MacroRecorder
{
    public class MacroRecorderControl : IMacroRecorderControl
    {
        /// <summary>
        /// Counts distinct names, not SetCommand calls, because recording a name again replaces its
        /// entry.
        /// </summary>
        public int Count { get { return m_recordedCommands.Count; } }

        /// <summary>
        /// Pairs a command instance with the model that Play later passes to its Execute; neither
        /// value is checked for null.
        /// </summary>
        public class RecorderControlData
        {
            public BaseModel Ntagi2cControl { get; set; }
            public ICommand Command { get; set; }

            public RecorderControlData(BaseModel control, ICommand comand)
            {
                Ntagi2cControl = control;
                Command = comand;
            }
        }

        readonly IUnityContainer m_container;
        /// <summary>
        /// Maps each command name to the type built for it; the constructor leaves it empty, and
        /// SetCommand only reads it.
        /// </summary>
        readonly Dictionary<string, System.Type> m_Ntagi2cCommands;
        private Dictionary<string, RecorderControlData> m_recordedCommands = new Dictionary<string, RecorderControlData>();

        public MacroRecorderControl(IUnityContainer container)
        {
            m_container = container;
            m_Ntagi2cCommands = new Dictionary<string, System.Type>();
        }

        public void SetCommand(string Ntagi2cCommandName, BaseModel Ntagi2cControl)
        {
            // Scans the map for an exact, case-sensitive key match; FirstOrDefault gives null for
            // an unknown name, so that call records nothing.
            var command = m_Ntagi2cCommands.Where(cmd => cmd.Key == Ntagi2cCommandName).Select(cmd => cmd.Value).FirstOrDefault();
            if (command != null)
            {
                // Each call builds a fresh instance through the parameterless constructor; `as`
                // leaves the result null if the type does not implement ICommand.
                ICommand Ntagi2cCommand = command.Construct() as ICommand;

                // A name already recorded keeps one entry, now holding the latest model and a new
                // command instance, so each name is replayed at most once.
                if (m_recordedCommands.ContainsKey(Ntagi2cCommandName))
                {
                    m_recordedCommands[Ntagi2cCommandName] = new RecorderControlData(Ntagi2cControl, Ntagi2cCommand);
                }
                else
                {
                    m_recordedCommands.Add(Ntagi2cCommandName, new RecorderControlData(Ntagi2cControl, Ntagi2cCommand));
                }
            }
        }

        public void Play()
        {
            var view = m_container.Resolve<ModuleNtagi2cView>();
            // Play blocks the calling thread for one second up front and one more per entry, so
            // three entries take at least four seconds.
            Thread.Sleep(1000);
            foreach (KeyValuePair<string, RecorderControlData> entry in m_recordedCommands)
            {
                view.SelectItemInTree(entry.Key);
                // Selection of the named tree item comes first, then the pause, and only then the
                // command runs.
                Thread.Sleep(1000);

                RecorderControlData recorderData = entry.Value;

                ICommand Ntagi2cCommand = recorderData.Command;
                Ntagi2cCommand.Execute(recorderData.Ntagi2cControl);
            }
        }
    }
}
