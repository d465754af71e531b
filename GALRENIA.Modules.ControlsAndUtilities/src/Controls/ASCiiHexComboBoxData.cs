using System;
using System.Windows.Controls;

namespace GALRENIA.Modules.ControlsAndUtilities.Controls
{
    /// <summary>
    /// Editable combo box for hex or ASCII data; the views read the entered data from Text.
    /// </summary>
    public class ASCiiHexComboBoxData : ComboBox
    {
        public ASCiiHexComboBoxData()
        {
            IsEditable = true;
        }
    }
}
