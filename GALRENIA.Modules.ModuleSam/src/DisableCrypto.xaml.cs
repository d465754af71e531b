/*
 * WPF view that implements ISamCommand under the name "DisableCrypto", the same name its model
 * passes to BaseModel; after loading its XAML it replaces all content with a text block built from
 * its Title.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for DisableCrypto.xaml
    /// </summary>
    public partial class DisableCrypto : ISamCommand
    {
        public DisableCrypto(IUnityContainer container)
        {
            InitializeComponent();
            Content = null;

            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get { return "DisableCrypto"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
