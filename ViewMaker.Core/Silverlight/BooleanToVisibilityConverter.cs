/*
 * Converts a boolean to Visible or Collapsed and back. An optional string parameter "True" inverts
 * the mapping in both directions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ViewMaker.Core.Silverlight
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a bool, including null, counts as false, so it yields Collapsed
            // unless inverted.
            bool boolean = false;
            if (value is bool)
            {
                boolean = (bool)value;
            }
            else if (value is bool?)
            {
                boolean = ((bool?)value).GetValueOrDefault();
            }

            // The parameter must be a string that bool.Parse accepts. For example, true with
            // "True" gives Collapsed.
            if (parameter != null && bool.Parse((string)parameter))
            {
                boolean = !boolean;
            }

            return boolean ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visible maps back to true; Collapsed and non-Visibility values give false
            // before inversion.
            bool boolean = (value is Visibility && (Visibility)value == Visibility.Visible);
            if (parameter != null && bool.Parse(parameter.ToString()))
            {
                boolean = !boolean;
            }

            return boolean;
        }

    }
}
