using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GartaNo.Util;

namespace BoxMegaGUI.Converters
{
    /// <summary>
    /// Icons of the file list: an image is shown as it is, a breadcrumb flag shows the folder image.
    /// </summary>
    public class IconToSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ImageSource)
                return value;
            if (value is bool)
                return new BitmapImage(FileICon.GetResourceURI(string.Empty, "Resources/ImageAll/Common/folder.png"));
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
