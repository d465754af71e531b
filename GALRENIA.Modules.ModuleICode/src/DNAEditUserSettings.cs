using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The DataContext of the DNA configuration editor, holding the dialog it serves.
    /// </summary>
    public class DNAEditUserSettings
    {
        private readonly IUnityContainer m_container;
        private readonly DNAEditConfiguration m_window;

        public DNAEditUserSettings(IUnityContainer container, DNAEditConfiguration window)
        {
            m_container = container;
            m_window = window;
        }
    }
}
