/*
 * File observer that opens its log file once at construction, truncating any existing content and
 * creating the directory if it is missing. It then appends each message as a line and flushes it.
 * Dispose closes the writer.
 */
using System;
using System.IO;

namespace GALRENIA.Log
{
    public class ObserverLogToFile : ILog, IDisposable
    {
        private string m_fileName;
        private StreamWriter m_writer;
        private bool m_disposed;

        public ObserverLogToFile(string fielName)
        {
            m_fileName = fielName;
            FileStream stream;

            try
            {
                // Open log file, it destroys log content if LogFile already exists
                stream = new FileStream(m_fileName, FileMode.Create);
            }
            catch (DirectoryNotFoundException)
            {
                // Only a missing directory is retried; other open errors propagate from the
                // constructor.
                Directory.CreateDirectory(new FileInfo(m_fileName).DirectoryName);
                stream = new FileStream(m_fileName, FileMode.Create);
            }

            m_writer = new StreamWriter(stream);
        }

        public void Dispose()
        {
            CleanUp(true);
            GC.SuppressFinalize(this);
        }

        ~ObserverLogToFile()
        {
            CleanUp(false);
        }

        public void Log(object sender, LogEventArgs e)
        {
            string message = e.Message;

            try
            {
                // Flushing after the write pushes each line to the file at once; any write error
                // is swallowed.
                m_writer.Flush();
                m_writer.WriteLine(message);
                m_writer.Flush();
            }
            catch
            {
            }
        }

        private void CleanUp(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // Only Dispose closes the writer, not the finalizer; later calls find
                    // m_disposed set and do nothing.
                    m_writer.Close();
                }
            }
            m_disposed = true;
        }
    }
}
