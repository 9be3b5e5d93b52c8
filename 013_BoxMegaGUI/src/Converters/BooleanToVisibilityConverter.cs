/*
 * Turns a bool into a Visibility for WPF bindings, and the parameter picks which bool value shows
 * the element. The two converters differ only in what the non-matching value becomes: Collapsed or
 * Hidden.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Windows;

namespace BoxMegaGUI.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert is an explicit interface implementation, so it is reachable only through
        /// IValueConverter, while ConvertBack is public.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool f = true;
            // The expected value defaults to true, and a blank or unparsable parameter keeps that
            // default. Example: with parameter "False", a false value gives Visible and a true
            // value gives Collapsed.
            if (!string.IsNullOrWhiteSpace(parameter as string))
            {
                bool v = true;
                if (bool.TryParse(parameter as string, out v))
                {
                    f = v;
                }
            }

            // Null or non-bool values give UnsetValue, so the binding uses its fallback value or
            // the property's default.
            if (value != null && value is bool)
            {
                return (bool)value == f ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool && (bool)value)
            {
                // Returns the raw parameter object, not a parsed bool. A false input gives
                // UnsetValue, so nothing is written back to the source.
                return parameter;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }

    public class BooleanNotEqualToHiddenConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool f = true;
            if (!string.IsNullOrWhiteSpace(parameter as string))
            {
                bool v = true;
                if (bool.TryParse(parameter as string, out v))
                {
                    f = v;
                }
            }

            if (value != null && value is bool)
            {
                // Hidden keeps the element's layout space, unlike Collapsed in the converter
                // above.
                return (bool)value == f ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool && (bool)value)
            {
                return parameter;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }

    }
}
