using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// Load Key File and Save Key File of the page menus: asks for the key file as the profile
    /// dialog's Browse does and hands its path to the key store, which loads or saves it.
    /// </summary>
    public static class KeyFileDialog
    {
        #region Class Methods

        /// <summary>
        /// Cancel or close publishes nothing.
        /// </summary>
        public static void Ask(IUnityContainer container, bool save)
        {
            FileDialog dlg = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            dlg.Filter = "key files (*.key)|*.key|All files (*.*)|*.*";

            if (dlg.ShowDialog() == true)
            {
                Publish(container.Resolve<IEventAggregator>(), save, dlg.FileName);
            }
        }

        /// <summary>
        /// SaveKeyFileEvent for a save, else KeyFileSelectedEvent, with the file's path.
        /// </summary>
        public static void Publish(IEventAggregator eventAggregator, bool save, string path)
        {
            if (save)
            {
                eventAggregator.GetEvent<SaveKeyFileEvent>().Publish(path);
            }
            else
            {
                eventAggregator.GetEvent<KeyFileSelectedEvent>().Publish(path);
            }
        }

        #endregion
    }
}
