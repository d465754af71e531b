/*
 * WPF view that implements ISamCommand under the name "ISO14443A-4". After loading its XAML it
 * replaces all content with a text block built from its Title, and it keeps the container passed
 * to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ISO14443_4.xaml
    /// </summary>
    public partial class ISO14443_4 : ISamCommand
    {
        private readonly IUnityContainer m_container;
        public ISO14443_4(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Content = null;

            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get { return "ISO14443A-4"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
