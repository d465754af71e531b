/*
 * WPF code-behind for an IMfpCommand control: it keeps the Unity container, builds its XAML
 * content, and exposes a fixed command name and a settable last-activation time.
 */
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleMfp
{
    public partial class CheckSecurityLevel : IMfpCommand
    {
        private readonly IUnityContainer m_container;

        public CheckSecurityLevel(IUnityContainer container)
        {
            m_container = container;

            InitializeComponent();

            var unused = DataContext;
        }

        #region IMfpCommand Members

        public string CommandName
        {
            get { return "Check Security Level"; }
        }

        public System.DateTime LastActivationTime
        {
            get;
            set;
        }

        #endregion
    }
}
