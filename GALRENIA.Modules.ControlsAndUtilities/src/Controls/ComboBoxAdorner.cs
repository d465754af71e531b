using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Input;

namespace GALRENIA.Modules.ControlsAndUtilities.Controls
{
	public class ComboBoxAdorner : Adorner
	{
		private VisualCollection m_visualChildren;
		private ComboBox m_comboBox;
		private bool m_isVisible;
		private Canvas m_canvas;
		private System.Collections.IEnumerable m_valueList;
		private EditComboBox m_editComboBox;
		private object m_currentValue;
		private double m_extraWidth = 30;

		public static readonly RoutedEvent DropDownOpenedOrClosedEvent;

		static ComboBoxAdorner()
		{
			DropDownOpenedOrClosedEvent = EventManager.RegisterRoutedEvent("DropDownOpenedOrClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ComboBoxAdorner));
		}

		public event RoutedEventHandler DropDownOpenedOrClosed
		{
			add { this.AddHandler( DropDownOpenedOrClosedEvent, value ); }
			remove { this.RemoveHandler( DropDownOpenedOrClosedEvent, value ); }
		}

		public ComboBoxAdorner(UIElement adornedElement, UIElement adorningElement, EditComboBox editComboBox)
			: base(adornedElement)
		{
			// The adorning element must be a ComboBox; any other type leaves this null and the
			// next line throws.
			m_comboBox = adorningElement as ComboBox;
			m_editComboBox = editComboBox;
			m_comboBox.DropDownOpened += new EventHandler(m_comboBox_DropDownOpened);
			m_visualChildren = new VisualCollection(this);
			BuildComboBox();
		}

		private void m_comboBox_DropDownOpened(object sender, EventArgs e)
		{
			// Raise the bubbled DropDownOpenedOrClosed event
			DropDownOpenedOrClosedRoutedEventArgs args = new DropDownOpenedOrClosedRoutedEventArgs(true, this);
			// Only opening is raised here, so DropDownOpen is always true.
			this.RaiseEvent(args);
		}


		/// <summary>
		/// Update the visibility of the Adornment
		/// </summary>
		/// <param name="isVisible"></param>
		public void UpdateVisibility( bool isVisible )
		{
			m_isVisible = isVisible;
			this.InvalidateMeasure();
		}


		public System.Collections.IEnumerable ValueList
		{
			get
			{
				return m_valueList;
			}

			set
			{
				// Setting the same collection again leaves ItemsSource untouched.
				if ( m_valueList != value )
				{
					m_valueList = value;
					m_comboBox.ItemsSource = m_valueList;
				}
			}
		}

		/// <summary>
		/// Called when the user Releases the Mouse
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreviewMouseUp( System.Windows.Input.MouseButtonEventArgs e )
		{
			base.OnPreviewMouseUp( e );

			// Redraw the Adornment
			this.InvalidateVisual();
		}

		/// <summary>
		/// Called when the Mouse is Pressed Down
		/// R or Middle Mouse Button will hide the Drop Down Dialog
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreviewMouseDown( MouseButtonEventArgs e )
		{
			base.OnPreviewMouseDown( e );

			// Either the right or the middle button hides the editor.
			if ( e.RightButton == MouseButtonState.Pressed || e.MiddleButton == MouseButtonState.Pressed )
			{
				// Hide the Adorner
				m_editComboBox.IsVisible = false;
			}
		}

		/// <summary>
		/// the Mouse Has left this Adorner
		/// Hide the Drop Down Menu
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave( MouseEventArgs e )
		{
			base.OnMouseLeave( e );

			// Hide the Adorner
			m_editComboBox.IsVisible = false;
		}
		
		/// <summary>
		/// Measure the Adornment
		/// </summary>
		/// <param name="constraint"></param>
		/// <returns></returns>
		protected override Size MeasureOverride( Size constraint )
		{
			// The combo box is disabled while hidden, so the zero-size box cannot take input.
			m_comboBox.IsEnabled = m_isVisible;
			if ( m_isVisible )
			{
				AdornedElement.Measure( constraint );
				m_comboBox.Measure( constraint );

				Size size = AdornedElement.DesiredSize;
				// Width is the adorned element's width plus m_extraWidth, and height is the combo
				// box's own height; a 120-wide element gives a 150-wide adorner.
				return ( new System.Windows.Size( size.Width + m_extraWidth, m_comboBox.DesiredSize.Height ) );
			}
			// A hidden adorner takes no space.
			return ( new System.Windows.Size( 0, 0 ) );
		}

		/// <summary>
		/// Arrange the Adornment
		/// </summary>
		/// <param name="finalSize"></param>
		/// <returns></returns>
		protected override Size ArrangeOverride( Size finalSize )
		{
			if ( m_isVisible )
			{
				m_comboBox.Arrange( new Rect( 0, 0, finalSize.Width, finalSize.Height ) );
				// The editor hears about a new selection on the next arrange pass, and only while
				// the adorner is visible.
				CheckIfValueChanged();
			}
			else
			{
				m_comboBox.Arrange( new Rect( 0, 0, 0, 0 ) );
			}
			return finalSize;
		}

		/// <summary>
		/// Returns the Child Count of the Adornment
		/// There should be 1.
		/// This is the Canvas
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return m_visualChildren.Count; }
		}

		/// <summary>
		/// Returns children at the specified index.
		/// This Should be the Canvas
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		protected override System.Windows.Media.Visual GetVisualChild( int index )
		{
			return m_visualChildren[ index ];
		}

		/// <summary>
		/// Create our Combo Box.
		/// </summary>
		private void BuildComboBox()
		{
			m_canvas = new Canvas();

			m_canvas.Children.Add( m_comboBox );

			m_visualChildren.Add( m_canvas );

			// SelectedValue is bound both ways to the adorned element's Text, and the source is
			// updated on every change.
			Binding binding = new Binding( "Text" );
			binding.Mode = BindingMode.TwoWay;
			binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			binding.Source = AdornedElement;
			m_comboBox.SetBinding( ComboBox.SelectedValueProperty, binding );

			m_comboBox.LayoutUpdated += new EventHandler( OnComboBoxLayoutUpdated );

			// Seeded from the editor so that the first arrange reports a change only when the
			// selection differs from this value.
			m_currentValue = m_editComboBox.Value;
		}

		private void CheckIfValueChanged()
		{
			if ( m_currentValue != m_comboBox.SelectedValue )
			{
				m_currentValue = m_comboBox.SelectedValue;
				m_editComboBox.ValueChanged( m_currentValue );
			}
		}

		private void OnComboBoxLayoutUpdated( object sender, EventArgs e )
		{
			// Give focus to the Combo Box
			if ( m_isVisible )
			{
				// ItemsSource is restored from the value list if it was cleared, before focus is
				// taken.
				if ( m_comboBox.ItemsSource == null )
				{
					m_comboBox.ItemsSource = m_valueList;
				}
				// Focus is taken again on every layout update while the adorner is visible.
				m_comboBox.Focus();
			}
		}
	}

	/// <summary>
	/// Internal Event to send Drop Down Open or Closed event
	/// </summary>
	public class DropDownOpenedOrClosedRoutedEventArgs : RoutedEventArgs
	{
		private readonly bool m_isDropDownOpen;

		public DropDownOpenedOrClosedRoutedEventArgs( bool isDropDownOpen, object sender )
			: base( ComboBoxAdorner.DropDownOpenedOrClosedEvent, sender )
		{
			m_isDropDownOpen = isDropDownOpen;
		}

		public bool DropDownOpen
		{
			get { return m_isDropDownOpen; }
		}
	}
}
