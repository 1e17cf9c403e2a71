using System;
using System.Globalization;
using System.Windows.Data;

namespace Velrifen.TeacherSimple.OtherApplication.Converters
{
    /// <summary>
    /// True gives 1 and false 0.4 (an opacity); a bool target gets the value itself.
    /// </summary>
    public class BoolToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool flag = value is bool && (bool)value;
            if (targetType == typeof(bool))
            {
                return flag;
            }
            return flag ? 1.0 : 0.4;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
