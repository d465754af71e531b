using System;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The Ultralight toolbar: reader and field commands and the UID of the card.
    /// </summary>
    public interface IUlcToolBarModel
    {
        ICommand ResetCommand { get; }
        ICommand FieldOffCommand { get; }
        ICommand FieldOnCommand { get; }
        ICommand ActivateIdleCommand { get; }
        String SelUIDtxt { get; set; }
    }
}
