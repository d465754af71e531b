/*
 * Shows each row's value as an image in a GridView column. The cell template is an Image whose
 * Source is bound, with no path, to the row item, and the column itself acts as the converter, so
 * the subclass's GetImageSource turns each item into its picture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace GALRENIA.Modules.ControlsAndUtilities.Utilities
{
	public abstract class ImageGridViewColumn : GridViewColumn, IValueConverter
	{
		protected abstract ImageSource GetImageSource(object value);

		protected ImageGridViewColumn()
			: this(Stretch.None)
		{
		}

		protected ImageGridViewColumn(Stretch imageStretch)
		{
			var imageFactory = new FrameworkElementFactory(typeof(Image));

			var sourceBinding = new Binding
				{
					Converter = this,
					Mode = BindingMode.OneWay
				};

			imageFactory.SetBinding(Image.SourceProperty, sourceBinding);

			// The stretch mode is bound as a fixed source value, so every cell uses the
			// constructor's choice.
			var stretchBinding = new Binding
				{
					Source = imageStretch
				};

			imageFactory.SetBinding(Image.StretchProperty, stretchBinding);

			CellTemplate = new DataTemplate
				{
					VisualTree = imageFactory
				};
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return GetImageSource(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
