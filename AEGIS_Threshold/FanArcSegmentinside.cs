/*
 * Converts a bound angle in degrees into arc geometry for WPF: one converter gives the arc's end
 * point on a circle of radius 46.5 centered at (46.5, 46.5), and the other says whether that arc
 * needs the large-arc flag. Both work on 360 minus the input and use 3.14 for pi, and neither
 * converts back.
 */
using System;
using System.Globalization;
using System.Windows;


namespace AEGIS_Threshold
{
    public class FanArcSegmentinside : System.Windows.Data.IValueConverter
    {
        public object Convert(object values,
            System.Type targetType,
            object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed double; any other type fails when it is unboxed.
            double va = 360 - (double)values;

            double vb = 46.5 + 46.5 * Math.Sin(va * 3.14 / 180);
            double vc = 46.5 + 46.5 * Math.Cos(va * 3.14 / 180);

            return new Point(vb, vc);
        }

        public object ConvertBack(object value,
            System.Type targetTypes,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class FanArcSegmentinsideIsLargeArc : System.Windows.Data.IValueConverter
    {
        public object Convert(object values,
            System.Type targetType,
            object parameter, CultureInfo culture)
        {
            double va = 360 - (double)values;

            double vb = 46.5 + 46.5 * Math.Sin(va * 3.14 / 180);

            // Returns true when the sine of (360 - input) is positive, roughly for inputs between
            // 180 and 360. For example, 270 gives true and 90 gives false.
            return vb > 46.5;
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
