// Stand-in for Prism 2 (Composite Application Library), namespace
// Microsoft.Practices.Composite.Presentation.Commands: a command that runs the commands
// registered on it.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    /// <summary>
    /// Executes every registered command. It can execute when at least one command is registered
    /// and all of them can execute.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> m_commands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public virtual void RegisterCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            lock (m_commands)
            {
                m_commands.Add(command);
            }
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            ICommand[] commands = Snapshot();
            if (commands.Length == 0)
            {
                return false;
            }
            foreach (ICommand command in commands)
            {
                if (!command.CanExecute(parameter))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual void Execute(object parameter)
        {
            foreach (ICommand command in Snapshot())
            {
                command.Execute(parameter);
            }
        }

        private ICommand[] Snapshot()
        {
            lock (m_commands)
            {
                return m_commands.ToArray();
            }
        }
    }
}
