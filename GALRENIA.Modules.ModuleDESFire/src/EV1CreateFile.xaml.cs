/*
 * Command view for the DES EV1 product named Create File: the constructor loads the XAML-defined
 * controls and sets the title, and once the template is applied the view trims that layout by
 * collapsing two group boxes and one button and hiding a tooltip.
 */
using System;
using System.CodeDom;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1CreateFile.xaml
    /// </summary>
    public partial class EV1CreateFile : IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        
        public EV1CreateFile(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;
            Title = "Create File";
        }

        public string CommandName
        {
            get
            {
                return "Create File";
            }
        }

        public DateTime LastActivationTime { get; set; }
        public string ProductName { get { return "DES EV1"; } }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            groupBox12.Visibility = Visibility.Collapsed;
            groupBox13.Visibility = Visibility.Collapsed;
            // button9's margin is copied before button9 is collapsed, so button5 takes over the
            // position button9 held.
            button5.Margin = button9.Margin;
            button9.Visibility = Visibility.Collapsed;
            // Hidden, unlike Collapsed, keeps the tooltip's layout space, so the controls around
            // it do not shift.
            stdFileToolTip.Visibility = Visibility.Hidden;
        }
    }
}
