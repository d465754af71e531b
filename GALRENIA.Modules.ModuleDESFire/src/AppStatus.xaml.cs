using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for AppStatus.xaml
    /// </summary>
    public partial class AppStatus : UserControl
    {
        public AppStatus()
        {
            // Builds the two label rows; the value blocks stay empty until filled in code.
            InitializeComponent();
        }
    }
}
