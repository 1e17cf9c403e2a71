/*
 * One-way converter that maps a number to the text "normal" or "max", with no reverse conversion.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Velrifen.TeacherSimple.RecordScreen.Converters
{
    public class MaxOrNormalConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value that converts to 2 gives "normal"; every other number, including 0,
            // gives "max".
            if (System.Convert.ToInt32(value) == 2)
            {
                return "normal";
            }
            else
            {
                return "max";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
