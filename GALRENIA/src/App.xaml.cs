/*
 * Starts the application: the constructor refuses a second running copy, checks that the reader
 * library files sit beside the executable, attaches a file logger, then shows a splash screen
 * while the bootstrapper builds and shows the shell. Each failed check shows a message box, asks
 * the application to shut down and returns, so no later step runs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

using GALRENIA.Log;
using GALRENIA.Resources;

namespace GALRENIA
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {            
            ShutdownMode = ShutdownMode.OnMainWindowClose;

            // We need to prevent multiple instances of the application. 
            // Hence check for existing instance of this app first. 
            // For this we get the current process list and check if any 
            // instance of this application already found.  
            var currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            var procByName = System.Diagnostics.Process.GetProcessesByName(currentProcess.ProcessName);

            // The returned list includes this process, so a count above one means another copy
            // with the same process name is already running.
            if (procByName.Length > 1)
            {
                MessageBox.Show("Application is already running.");
                Current.Shutdown();
                return;
            }
            

            String executable = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            string executablePath = executable.Remove(0, 6);

            string nxpRdLibPath = executablePath + "\\" + BraviNor.Common.IMPORT_LIBRARY_NAME;
            string braviNorPath = executablePath + "\\BraviNor.dll";

            // The library check runs only when that directory exists; otherwise startup goes on
            // without it.
            if (Directory.Exists(executablePath))
            {
                if (!File.Exists(nxpRdLibPath) || !File.Exists(braviNorPath))
                {
                    MessageBox.Show("Reader Library Not Found.\n" +
                                    "Seems you are using RFIDDiscoverLite version of the GUI.\n\n" +

                                    "Please place Reader Library to work with RFIDDiscoverLite at :\n" +
                                    executablePath + "\n\n" +
                                    "Application will Close now.", "RFIDDiscoverLite GUI.", MessageBoxButton.OK, MessageBoxImage.Warning);

                    Current.Shutdown();

                    return;
                }
            }

            var splashObject = new SplashScreen(Assembly.GetExecutingAssembly(), "Images/NXP-Logo.jpg");

            try
            {
                // The log file name depends on whether the application data path contains
                // NonExport.
                if (Strings.APP_DATA_PATH.Contains("NonExport"))
                {
                    SingletonLogger.Instance.Attach(new ObserverLogToFile(Strings.APP_DATA_PATH + "\\RFIDDiscoverLite.log"));
                }
                else
                {
                    SingletonLogger.Instance.Attach(new ObserverLogToFile(Strings.APP_DATA_PATH + "\\RFIDDiscover.log"));
                }

                SingletonLogger.Instance.Severity = LogSeverity.Debug;

                // Passing false keeps the splash open until the finally block closes it after the
                // bootstrapper has run, whether or not it threw.
                splashObject.Show(false);
                var bootstrapper = new Bootstrapper();
                bootstrapper.Run();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "\n\n" + "Application will exit now.",
                                "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                Current.Shutdown();
            }
            finally
            {
                try
                {
                    // A zero fade closes the splash at once; a failure here is reported but not
                    // rethrown.
                    splashObject.Close(TimeSpan.Zero);
                }
                catch (Exception e)
                {
                    MessageBox.Show("Problem closing splash screen. " + e, e.StackTrace);
                }
            }
        }
    }
            

}
