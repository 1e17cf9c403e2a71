using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Velrifen.TeacherSimple.OtherApplication.Converters
{
    /// <summary>
    /// A selected app gets a border, others none.
    /// </summary>
    public class IsSelectedToBorderThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? new Thickness(2) : new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
