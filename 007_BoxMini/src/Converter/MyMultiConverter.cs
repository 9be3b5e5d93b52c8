/*
 * A WPF multi-binding converter that passes the bound values on as a shallow copy of their array;
 * converting back always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BoxMini.Converter
{
    public class MyMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }    
}
