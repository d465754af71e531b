/*
 * WPF view offering the NTAG424DNA TagTamper read NFC counter command; it only stores the Unity
 * container and reports fixed title, command and product names.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using BraviNor;
using System.Windows;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public partial class NTAG424DNATT_GetFileCounters : INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;

        public NTAG424DNATT_GetFileCounters(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Read NFC Counter  ";
        }

        /// <summary>
        /// Kept identical to the Title set in the constructor, including the trailing spaces.
        /// </summary>
        public string CommandName => "Read NFC Counter  ";

        public DateTime LastActivationTime { get; set; }

        public string ProductName => "NTAG424DNA TagTamper";
    }
}
