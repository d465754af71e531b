using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for PCSC.xaml: APDU exchange and configuration of the PC/SC reader,
    /// bound to the PCSC model.
    /// </summary>
    public partial class PCSC : DocumentContent, IRwdCommand
    {
        public PCSC(IUnityContainer container)
        {
            InitializeComponent();
        }

        #region IRwdCommand Members
        public string CommandName
        {
            get { return "PCSC"; }
        }

        public System.DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
    }
}
