using System.Windows.Input;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// The Classic toolbar: RF reset, field off and on, activate idle, and the selected card's UID.
    /// </summary>
    public interface IMfcToolBarModel
    {
        ICommand ResetCommand { get; }

        ICommand FieldOffCommand { get; }

        ICommand FieldOnCommand { get; }

        ICommand ActivateIdleCommand { get; }

        string SelUIDtxt { get; set; }
    }
}
