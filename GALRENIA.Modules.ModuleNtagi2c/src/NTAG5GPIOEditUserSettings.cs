using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The DataContext of the NTAG5 GPIO configuration editor, holding the dialog it serves.
    /// </summary>
    public class NTAG5GPIOEditUserSettings
    {
        private readonly IUnityContainer m_container;
        private readonly NTAG5GPIOEditConfiguration m_window;

        public NTAG5GPIOEditUserSettings(IUnityContainer container, NTAG5GPIOEditConfiguration window)
        {
            m_container = container;
            m_window = window;
        }
    }
}
