/*
 * Formats a bound double for display by truncating it to an integer and appending a space and a
 * mark; converting back is unsupported.
 */
using System;

using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;


namespace AEGIS_Threshold
{
    public class temperayureConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object values,
            System.Type targetType,
            object parameter, CultureInfo culture)
        {
            double temp = (double)values;
            // The cast truncates toward zero, so 23.9 shows as 23 and -0.5 shows as 0.
            int temp_output = (int)temp;
            string output = temp_output.ToString() + " ﾟ";
            return output;
        }

        public object ConvertBack(object value,
            System.Type targetTypes,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
