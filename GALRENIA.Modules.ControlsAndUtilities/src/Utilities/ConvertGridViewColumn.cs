/*
 * Shows a computed value per row in a GridView: the column acts as the value converter of its own
 * display binding, checks each row item against the type given at construction, and hands it to
 * the subclass's ConvertValue.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
	public abstract class ConvertGridViewColumn : GridViewColumn, IValueConverter
	{
		public Type BindingType { get { return m_bindingType; } }

		#region Constructors and Destructor

		protected ConvertGridViewColumn(Type bindingType)
		{
			if (bindingType == null)
				throw new ArgumentNullException("bindingType");

			m_bindingType = bindingType;

			//Initialize DisplayMemberBinding
			var b = new Binding();
			b.Mode = BindingMode.OneWay;
			// With no Path set, the binding passes the whole row item to Convert.
			b.Converter = this;

			DisplayMemberBinding = b;
		}

		#endregion

		#region Implementation of IValueConverter

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Items not assignable to the binding type, such as a base type, are rejected.
			if (!m_bindingType.IsAssignableFrom(value.GetType()))
				throw new InvalidOperationException();

			return ConvertValue(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion

		protected abstract object ConvertValue(object value);

		private readonly Type m_bindingType;
	}
}
