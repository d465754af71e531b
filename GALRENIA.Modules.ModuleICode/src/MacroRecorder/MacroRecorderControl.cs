/*
 * Records ICODE commands by name and replays them against the main module view. SetCommand turns a
 * registered name into a new command object and stores it together with the control to run it on.
 * Play then selects each recorded name in the view's tree and executes its command, pausing
 * between steps. The generated command classes only forward to the control's own Execute.
 */
using System.Collections.Generic;
using System.Threading;
using Fasterflect;
using Microsoft.Practices.Unity;
using System.Linq;

namespace GALRENIA.Modules.ModuleICode.MacroRecorder
{
    public class MacroRecorderControl : IMacroRecorderControl
    {
        readonly IUnityContainer m_container;
        /// <summary>
        /// Name-to-type table that SetCommand looks up; a name that is not a key here is silently
        /// ignored.
        /// </summary>
        readonly Dictionary<string, System.Type> m_ICodeCommands;
        /// <summary>
        /// One entry per command name, so recording the same name again replaces its earlier
        /// control and command instead of adding a step.
        /// </summary>
        Dictionary<string, RecorderControlData> m_recordedCommands = new Dictionary<string, RecorderControlData>();

        public MacroRecorderControl(IUnityContainer container)
        {
            m_container = container;
            m_ICodeCommands = new Dictionary<string, System.Type>();
        }
        public int Count
        {
            get { return m_recordedCommands.Count; }
        }

        public class RecorderControlData
        {
            public BaseModel ICodeControl { get; set; }
            public ICommand Command { get; set; }
            public RecorderControlData(BaseModel control, ICommand comand)
            {
                ICodeControl = control;
                Command = comand;
            }
        }
        public void SetCommand(string ICodeCommandName, BaseModel ICodeControl)
        {
            var CommandType = (from cmd in m_ICodeCommands
                               where cmd.Key == ICodeCommandName
                               select cmd.Value).FirstOrDefault();

            if (CommandType != null)
            {
                // Fasterflect builds the type through its parameterless constructor, so every call
                // makes a fresh command object.
                ICommand Command = CommandType.Construct() as ICommand;
                if (m_recordedCommands.ContainsKey(ICodeCommandName))
                {
                    m_recordedCommands[ICodeCommandName] = new RecorderControlData(ICodeControl, Command);
                }
                else
                {
                    m_recordedCommands.Add(ICodeCommandName, new RecorderControlData(ICodeControl, Command));
                }
            }
        }

        public void Play()
        {
            var icodemodeview = m_container.Resolve<ModuleICodeView>();

            // This blocks the calling thread for one second before the loop and one more per step,
            // so three recorded commands take about four seconds plus their own run time.
            Thread.Sleep(1000);
            foreach (var Command in m_recordedCommands)
            {
                // Steps run in the dictionary's enumeration order, and each one selects its tree
                // item by the recorded name before executing.
                icodemodeview.SelectItemInTree(Command.Key);
                Thread.Sleep(1000);
                RecorderControlData cmdData = Command.Value;
                ICommand command = cmdData.Command;
                command.Execute(cmdData.ICodeControl);
            }
        }
    }

    ///Generated Class of ICode Command 'Disable Crypto' of type 'SAM'.
    public class Cmd_SAM_DisableCryptoCommand : ICommand
    {
        #region ICommand Members
        /// <summary>
        /// Replay calls this with the recorded control, and that control does the actual work.
        /// </summary>
        public void Execute(BaseModel ICodeControl)
        {
            ICodeControl.Execute();
        }
        #endregion //ICommand Members
    }

    ///Generated Class of ICode Command 'Change Authent key entry' of type 'SAM'.
    public class Cmd_SAM_ChangeKeyEntryCommand : ICommand
    {
        #region ICommand Members
        public void Execute(BaseModel ICodeControl)
        {
            ICodeControl.Execute();
        }
        #endregion //ICommand Members
    }

    ///Generated Class of ICode Command 'Cmd_SAM_GetVersion' of type 'SAM'.
    public class Cmd_SAM_Cmd_SAM_GetVersionCommand : ICommand
    {
        #region ICommand Members
        public void Execute(BaseModel ICodeControl)
        {
            ICodeControl.Execute();
        }
        #endregion //ICommand Members
    }
}
