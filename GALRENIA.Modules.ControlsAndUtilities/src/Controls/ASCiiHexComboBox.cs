using System;
using System.Windows.Controls;

namespace GALRENIA.Modules.ControlsAndUtilities.Controls
{
    /// <summary>
    /// Editable combo box for hex values. m_textBox is its edit box (null until the template is
    /// applied), which the views read for a typed value that is not in the list.
    /// </summary>
    public class ASCiiHexComboBox : ComboBox
    {
        public TextBox m_textBox;

        public ASCiiHexComboBox()
        {
            IsEditable = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_textBox = GetTemplateChild("PART_EditableTextBox") as TextBox;
        }
    }
}
