using System;
using System.IO;

namespace GALRENIA.Resources
{
    /// <summary>
    /// Strings shared by the modules.
    /// </summary>
    public static class Strings
    {
        #region Public Fields

        /// <summary>
        /// The per-user data folder (no trailing separator) that the log, the history, the
        /// module caches and the user configuration are written to. It is created on first use.
        /// </summary>
        public static readonly string APP_DATA_PATH = CreateAppDataPath();

        #endregion

        #region Private Methods

        private static string CreateAppDataPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GALRENIA");

            Directory.CreateDirectory(path);

            return path;
        }

        #endregion
    }
}
