/*
 * Turns a total width and a share into a bar width, e.g. 300 and 0.25 give 75. Both inputs must be
 * boxed doubles, and converting back is not supported.
 */
using System;
using System.Windows.Data;

using System.Globalization;

namespace GarlaVo.View
{
    public class RateToWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double totalWidth = (double)values[0];
            double rate = (double)values[1];
            return rate * totalWidth;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
