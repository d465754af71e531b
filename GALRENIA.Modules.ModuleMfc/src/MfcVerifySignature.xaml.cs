/*
 * Document for the Classic originality check, opened by the page when that tree entry is chosen.
 */
using System;
using Microsoft.Practices.Unity;
using AvalonDock;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// Interaction logic for MfcVerifySignature.xaml: the Classic originality check.
    /// </summary>
    public partial class MfcVerifySignature : DocumentContent, IMfcCommand
    {
        public MfcVerifySignature(IUnityContainer container)
        {
            InitializeComponent();
            // The tab title is CommandName, the same string the page matches in CreateDocument and
            // the presenter uses as its model key.
            Title = CommandName;
        }

        public string CommandName
        {
            get { return "Originality Check ( MFC1C14_x )"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
