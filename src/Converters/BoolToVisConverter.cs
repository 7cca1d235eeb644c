/*
 * Maps a bool to a Visibility in reverse: true collapses the element and false makes it visible. A
 * null or non-bool value fails the unboxing cast and throws.
 */
using System;
using System.Windows;

namespace Converters
{
    public class BoolToVisConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (((bool)value) == true) return Visibility.Collapsed; else return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
