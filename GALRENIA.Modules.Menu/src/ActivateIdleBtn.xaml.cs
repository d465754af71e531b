using System.Windows.Controls;
namespace GALRENIA.Modules.Menu
{
    /// <summary>
    /// Interaction logic for ActivateIdleBtn.xaml
    /// </summary>
    public partial class ActivateIdleBtn : Button
    {
        /// <summary>
        /// Button subclass whose markup sets nothing, so it behaves as a plain Button.
        /// </summary>
        public ActivateIdleBtn()
        {
            InitializeComponent();
        }
    }
}
