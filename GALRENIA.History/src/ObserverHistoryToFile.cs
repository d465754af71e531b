/*
 * Observer that appends every history entry to a text file as a four-line block. The constructor
 * opens the file, creating a missing directory first, and Dispose closes it; until then each
 * ShowMessage call writes and flushes at once, so the file on disk stays current.
 */
using System;
using System.IO;
namespace GALRENIA.History
{

    public class ObserverHistoryToFile
        : IHistory, IDisposable
    {
        #region Data Members

        private string m_fileName;
        private FileStream m_fileStream;
        private StreamWriter m_writer;
        private bool m_disposed;

        #endregion

        public ObserverHistoryToFile(string fileName)
        {
            m_fileName = fileName;
            try
            {
                // FileMode.Create truncates an existing file, so each instance starts a fresh log.
                m_fileStream = new FileStream(m_fileName, FileMode.Create);
            }
            catch (DirectoryNotFoundException)
            {
                Directory.CreateDirectory(new FileInfo(m_fileName).DirectoryName);
                m_fileStream = new FileStream(m_fileName, FileMode.Create);
            }

            m_writer = new StreamWriter(m_fileStream);
        }


        public void Dispose()
        {
            CleanUp(true);
            GC.SuppressFinalize(this);
        }
        ~ObserverHistoryToFile()
        {
            CleanUp(false);
        }

        #region IObserverHistory
        public void ShowMessage(object sender, HistoryEventArgs e)
        {
            // The block already ends in a newline and WriteLine adds another, so entries are
            // separated by a blank line.
            string output = "[" + e.Status + "]: Module, Command, " + e.ProcessingLabel + ":     " + e.ModuleName + "," + e.CommandName + ", " + e.ProcessingTime + Environment.NewLine +
                "      Status:      " + e.StatusInfo + Environment.NewLine +
                "      SndData:     " + e.DataIn + Environment.NewLine +
                "      RcvData:     " + e.DataOut + Environment.NewLine;

            // Write errors, including writes after Dispose has closed the writer, are swallowed
            // and never reach the caller.
            try
            {
                m_writer.WriteLine(output);
                m_writer.Flush();
            }
            catch
            {
                //Do nothing!
            }
        }
        #endregion

        #region Helper methods

        private void CleanUp(bool disposing)
        {
            if (!this.m_disposed)
            {
                // Only the dispose path closes the writer, which closes the stream too; the
                // finalizer path leaves managed objects alone.
                if (disposing)
                {
                    m_writer.Close();

                }
                m_disposed = true;
            }
        }
        #endregion

    }
}
