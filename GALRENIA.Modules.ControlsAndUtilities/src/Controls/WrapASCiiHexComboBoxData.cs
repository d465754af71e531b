using System;
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ControlsAndUtilities.Controls
{
    /// <summary>
    /// ASCiiHexComboBoxData whose edit box wraps long data onto further lines.
    /// </summary>
    public class WrapASCiiHexComboBoxData : ASCiiHexComboBoxData
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            TextBox textBox = GetTemplateChild("PART_EditableTextBox") as TextBox;

            if (textBox != null)
            {
                textBox.TextWrapping = TextWrapping.Wrap;
            }
        }
    }
}
