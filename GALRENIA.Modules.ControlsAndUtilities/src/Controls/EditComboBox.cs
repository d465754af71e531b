using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GALRENIA.Modules.ControlsAndUtilities.Controls
{
    /// <summary>
    /// The edit host that pops a ComboBoxAdorner up over an element: it shows or hides the
    /// adorner and keeps the value last chosen in its drop-down.
    /// </summary>
    public class EditComboBox
    {
        #region Private Fields

        private readonly ComboBoxAdorner m_adorner;
        private object m_value;

        #endregion

        #region Constructor

        public EditComboBox(UIElement adornedElement, ComboBox comboBox, object value)
        {
            // The value is set first: the adorner reads it while it builds its combo box.
            m_value = value;
            m_adorner = new ComboBoxAdorner(adornedElement, comboBox, this);

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(adornedElement);

            if (layer != null)
            {
                layer.Add(m_adorner);
            }
        }

        #endregion

        #region Public Members

        public bool IsVisible
        {
            set { m_adorner.UpdateVisibility(value); }
        }

        public object Value
        {
            get { return m_value; }
        }

        public void ValueChanged(object newValue)
        {
            m_value = newValue;
        }

        #endregion
    }
}
