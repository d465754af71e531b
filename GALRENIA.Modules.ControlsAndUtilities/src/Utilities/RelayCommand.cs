using System;
using System.Windows.Input;

namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
    /// <summary>
    /// A command that hands Execute and CanExecute to the delegates it is built with. The
    /// CommandManager asks again for CanExecute whenever it suggests a requery.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Private Fields

        private readonly Action<object> m_execute;
        private readonly Predicate<object> m_canExecute;

        #endregion

        #region Constructors

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            m_execute = execute;
            m_canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return m_canExecute == null || m_canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            m_execute(parameter);
        }

        #endregion
    }
}
