using AvalonDock;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for RegisterSet.xaml: the register table of one reader IC (RD701 /
    /// RC632 or RD710 / RC523), whose register set model is the DataContext.
    /// </summary>
    public partial class RegisterSet : DocumentContent, IRwdCommand
    {
        private readonly string m_commandName;

        public RegisterSet(string commandName)
        {
            m_commandName = commandName;
            InitializeComponent();
            Title = commandName;
        }

        #region IRwdCommand Members
        public string CommandName
        {
            get { return m_commandName; }
        }

        public System.DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
    }
}
