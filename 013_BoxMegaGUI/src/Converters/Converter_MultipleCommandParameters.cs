/*
 * Packs every value of a MultiBinding into one object array, so several values can travel as a
 * single command parameter, and it converts one way only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace BoxMegaGUI.Converters
{
    public class Converter_MultipleCommandParameters : MarkupExtension, IMultiValueConverter
    {
        private static Converter_MultipleCommandParameters _converter;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // ToArray copies the array, so the result is a new array rather than the one the
            // binding passes in.
            return values.ToArray();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Lets XAML use the class as a markup extension: the first use creates one instance in the
        /// static field, and every later use gets that same instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
                _converter = new Converter_MultipleCommandParameters();

            return _converter;
        }
    }
}
