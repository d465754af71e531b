/*
 * A dockable AvalonDock document panel for ISO14443A layer 4 commands, exposing a fixed command
 * name and product name through its interfaces. It also keeps a last-activation timestamp that
 * other code reads and writes.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using Microsoft.Practices.Unity;

using AvalonDock;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Implements ISO14443A CLT Command Controls
    /// </summary>
    public partial class ISO14443AL4 : DocumentContent, INtagi2cCommand, INtagProductName
    {

        /// <summary>
        /// Holds DateTime's default (MinValue) until a caller assigns LastActivationTime.
        /// </summary>
        private DateTime lastActivationTime;

        public ISO14443AL4(IUnityContainer container)
        {
            // Builds the controls declared in this partial class's XAML, so it must run before any
            // named element is used.
            InitializeComponent();
        }

        #region INtagi2cCommand Members

        /// <summary>
        /// Returns the name of this Command
        /// </summary>
        public string CommandName
        {
            get { return "ISO14443A Layer 4"; }
        }

        #endregion


        #region INtagiCommand Members



        public DateTime LastActivationTime
        {
            get
            {
                return lastActivationTime;
            }
            set
            {
                // Stored as given, with no validation or time-zone conversion.
                lastActivationTime = value;
            }           
        }

        #endregion

        #region INtagProductName Members

        /// <summary>
        /// Returns the ProductName string of this command
        /// </summary>
        public string ProductName
        {
            get { return "NTAG"; }
        }

        #endregion

    }
}
