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
        /// SaveKeyFileEvent for a save, else KeyFileSelectedEvent, with the file's path; Cancel or
        /// close publishes nothing.
        /// </summary>
        public static void Ask(IUnityContainer container, bool save)
        {
            FileDialog dlg = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            dlg.Filter = "key files (*.key)|*.key|All files (*.*)|*.*";

            if (dlg.ShowDialog() != true)
            {
                return;
            }
            if (save)
            {
                container.Resolve<IEventAggregator>().GetEvent<SaveKeyFileEvent>().Publish(dlg.FileName);
            }
            else
            {
                container.Resolve<IEventAggregator>().GetEvent<KeyFileSelectedEvent>().Publish(dlg.FileName);
            }
        }

        #endregion
    }
}
